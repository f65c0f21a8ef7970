// Plain stand-in written for this project for ASP.NET SignalR, which needs Owin, which no registry
// here serves. It holds no connections and pushes nothing to browsers: each message that would be
// pushed is written to System.Diagnostics.Trace instead.

namespace Owin
{
    /// <summary>
    /// The OWIN application being built at start; SignalR maps its hubs on it.
    /// </summary>
    public interface IAppBuilder
    {
    }
}
