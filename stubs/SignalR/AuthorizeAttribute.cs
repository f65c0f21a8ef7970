// Plain stand-in written for this project for ASP.NET SignalR, which needs Owin, which no registry
// here serves. It holds no connections and pushes nothing to browsers: each message that would be
// pushed is written to System.Diagnostics.Trace instead.
using System;

namespace Microsoft.AspNet.SignalR
{
    /// <summary>
    /// Marks a hub or hub method as open to signed-in users only. This stand-in accepts no
    /// connections, so there is nothing for it to check.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, Inherited = true, AllowMultiple = true)]
    public class AuthorizeAttribute : Attribute
    {
    }
}
