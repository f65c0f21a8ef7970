// Plain stand-in written for this project for ASP.NET SignalR, which needs Owin, which no registry
// here serves. It holds no connections and pushes nothing to browsers: each message that would be
// pushed is written to System.Diagnostics.Trace instead.
using System;
using System.Collections.Generic;

namespace Microsoft.AspNet.SignalR
{
    /// <summary>
    /// Where SignalR takes its services (hubs among them) from.
    /// </summary>
    public interface IDependencyResolver
    {
        object GetService(Type serviceType);

        IEnumerable<object> GetServices(Type serviceType);
    }
}
