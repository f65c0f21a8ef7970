// Plain stand-in written for this project for ASP.NET SignalR, which needs Owin, which no registry
// here serves. It holds no connections and pushes nothing to browsers: each message that would be
// pushed is written to System.Diagnostics.Trace instead.
using Microsoft.AspNet.SignalR.Hubs;

namespace Microsoft.AspNet.SignalR
{
    /// <summary>
    /// A hub as seen from server code outside a hub call: the clients to push to.
    /// </summary>
    public interface IHubContext
    {
        IHubConnectionContext<dynamic> Clients { get; }
    }
}
