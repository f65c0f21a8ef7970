// Replacement written for this project for Autofac's ASP.NET SignalR integration, a library that no registry here serves.
using System.Reflection;
using Autofac.Builder;
using Autofac.Features.Scanning;
using Microsoft.AspNet.SignalR.Hubs;

namespace Autofac.Integration.SignalR
{
    /// <summary>
    /// Registrations for SignalR: the hubs.
    /// </summary>
    public static class RegistrationExtensions
    {
        /// <summary>
        /// Registers every concrete hub (IHub) of the assemblies, a new instance for each use; the
        /// hub's caller disposes it, not the container.
        /// </summary>
        public static IRegistrationBuilder<object, ScanningActivatorData, DynamicRegistrationStyle> RegisterHubs(this ContainerBuilder builder, params Assembly[] assemblies)
        {
            return builder.RegisterAssemblyTypes(assemblies)
                .Where(t => typeof(IHub).IsAssignableFrom(t) && !t.IsAbstract)
                .ExternallyOwned();
        }
    }
}
