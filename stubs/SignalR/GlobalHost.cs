// Plain stand-in written for this project for ASP.NET SignalR, which needs Owin, which no registry
// here serves. It holds no connections and pushes nothing to browsers: each message that would be
// pushed is written to System.Diagnostics.Trace instead.
using Microsoft.AspNet.SignalR.Infrastructure;

namespace Microsoft.AspNet.SignalR
{
    /// <summary>
    /// The site-wide SignalR host: its dependency resolver and its connection manager.
    /// </summary>
    public static class GlobalHost
    {
        private static readonly IConnectionManager connectionManager = new ConnectionManager();

        /// <summary>
        /// The resolver that hubs would be created by; set by the application at start.
        /// </summary>
        public static IDependencyResolver DependencyResolver { get; set; }

        public static IConnectionManager ConnectionManager
        {
            get { return connectionManager; }
        }
    }
}
