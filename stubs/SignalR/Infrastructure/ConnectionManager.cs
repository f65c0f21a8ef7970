// Plain stand-in written for this project for ASP.NET SignalR, which needs Owin, which no registry
// here serves. It holds no connections and pushes nothing to browsers: each message that would be
// pushed is written to System.Diagnostics.Trace instead.
using Microsoft.AspNet.SignalR.Hubs;

namespace Microsoft.AspNet.SignalR.Infrastructure
{
    /// <summary>
    /// Connection manager of this stand-in: a hub's context is named after the hub class and logs
    /// what it is asked to push.
    /// </summary>
    public class ConnectionManager : IConnectionManager
    {
        public IHubContext GetHubContext<T>() where T : IHub
        {
            return GetHubContext(typeof(T).Name);
        }

        public IHubContext GetHubContext(string hubName)
        {
            return new HubContext(hubName);
        }

        private class HubContext : IHubContext
        {
            public HubContext(string hubName)
            {
                Clients = new HubConnectionContext(hubName);
            }

            public IHubConnectionContext<dynamic> Clients { get; private set; }
        }
    }
}
