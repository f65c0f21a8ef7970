// Plain stand-in written for this project for ASP.NET SignalR, which needs Owin, which no registry
// here serves. It holds no connections and pushes nothing to browsers: each message that would be
// pushed is written to System.Diagnostics.Trace instead.
using System.Diagnostics;
using System.Dynamic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace Microsoft.AspNet.SignalR.Hubs
{
    /// <summary>
    /// Some clients of a hub: a method called on it (dynamically, by the name of the browser-side
    /// handler) is the message that would be pushed; this stand-in writes it to the trace.
    /// </summary>
    public class ClientProxy : DynamicObject
    {
        private readonly string hubName;
        private readonly string target;

        public ClientProxy(string hubName, string target)
        {
            this.hubName = hubName;
            this.target = target;
        }

        public override bool TryInvokeMember(InvokeMemberBinder binder, object[] args, out object result)
        {
            result = Invoke(binder.Name, args);
            return true;
        }

        /// <summary>
        /// Logs the call of the client method <paramref name="method"/> with its arguments.
        /// </summary>
        public Task Invoke(string method, params object[] args)
        {
            string arguments = string.Join(", ", (args ?? new object[0]).Select(FormatArgument));
            Trace.TraceInformation("SignalR stand-in, not sent: {0} to {1}: {2}({3})", hubName, target, method, arguments);
            return Task.FromResult<object>(null);
        }

        private static string FormatArgument(object arg)
        {
            if (arg == null)
            {
                return "null";
            }
            if (arg is string)
            {
                return "\"" + ((string)arg).Replace("\"", "\\\"") + "\"";
            }
            return System.Convert.ToString(arg, CultureInfo.InvariantCulture);
        }
    }
}
