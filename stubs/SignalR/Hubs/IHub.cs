// Plain stand-in written for this project for ASP.NET SignalR, which needs Owin, which no registry
// here serves. It holds no connections and pushes nothing to browsers: each message that would be
// pushed is written to System.Diagnostics.Trace instead.
using System;

namespace Microsoft.AspNet.SignalR.Hubs
{
    /// <summary>
    /// What every hub is; the container registers the types that implement it.
    /// </summary>
    public interface IHub : IDisposable
    {
    }
}
