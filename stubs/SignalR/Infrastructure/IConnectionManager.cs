// Plain stand-in written for this project for ASP.NET SignalR, which needs Owin, which no registry
// here serves. It holds no connections and pushes nothing to browsers: each message that would be
// pushed is written to System.Diagnostics.Trace instead.
using Microsoft.AspNet.SignalR.Hubs;

namespace Microsoft.AspNet.SignalR.Infrastructure
{
    /// <summary>
    /// Gives the context of a hub, through which server code pushes to the hub's clients.
    /// </summary>
    public interface IConnectionManager
    {
        IHubContext GetHubContext<T>() where T : IHub;

        IHubContext GetHubContext(string hubName);
    }
}
