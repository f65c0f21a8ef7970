// Plain stand-in written for this project for ASP.NET SignalR, which needs Owin, which no registry
// here serves. It holds no connections and pushes nothing to browsers: each message that would be
// pushed is written to System.Diagnostics.Trace instead.

namespace Microsoft.AspNet.SignalR.Hubs
{
    /// <summary>
    /// The clients of a hub that a message can be sent to: all of them, or one user's.
    /// </summary>
    public interface IHubConnectionContext<T>
    {
        T All { get; }

        T User(string userId);
    }
}
