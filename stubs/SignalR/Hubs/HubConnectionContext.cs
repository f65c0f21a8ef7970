// Plain stand-in written for this project for ASP.NET SignalR, which needs Owin, which no registry
// here serves. It holds no connections and pushes nothing to browsers: each message that would be
// pushed is written to System.Diagnostics.Trace instead.

namespace Microsoft.AspNet.SignalR.Hubs
{
    /// <summary>
    /// The clients of one hub; each choice of clients is a ClientProxy that logs the calls made on
    /// it. (Declared on object, as a class cannot name dynamic as its interface's argument; the two
    /// are the same type to the runtime.)
    /// </summary>
    public class HubConnectionContext : IHubConnectionContext<object>
    {
        private readonly string hubName;

        public HubConnectionContext(string hubName)
        {
            this.hubName = hubName;
        }

        public object All
        {
            get { return new ClientProxy(hubName, "all clients"); }
        }

        public object User(string userId)
        {
            return new ClientProxy(hubName, "user '" + userId + "'");
        }
    }
}
