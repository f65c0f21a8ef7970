// Plain stand-in written for this project for ASP.NET SignalR, which needs Owin, which no registry
// here serves. It holds no connections and pushes nothing to browsers: each message that would be
// pushed is written to System.Diagnostics.Trace instead.
using System.Diagnostics;

namespace Owin
{
    /// <summary>
    /// Maps SignalR on an OWIN application.
    /// </summary>
    public static class OwinExtensions
    {
        /// <summary>
        /// Maps the hubs at the default path /signalr. This stand-in serves no connections there and
        /// only records that the mapping was asked for.
        /// </summary>
        public static IAppBuilder MapSignalR(this IAppBuilder builder)
        {
            Trace.TraceInformation("SignalR stand-in: hubs would be mapped at /signalr; no connections are served.");
            return builder;
        }
    }
}
