// Plain stand-in written for this project for ASP.NET SignalR, which needs Owin, which no registry
// here serves. It holds no connections and pushes nothing to browsers: each message that would be
// pushed is written to System.Diagnostics.Trace instead.
using Microsoft.AspNet.SignalR.Hubs;

namespace Microsoft.AspNet.SignalR
{
    /// <summary>
    /// Base class of the site's hubs, the targets that server code pushes to through
    /// GlobalHost.ConnectionManager.GetHubContext.
    /// </summary>
    public abstract class Hub : IHub
    {
        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }
}
