// Replacement written for this project for Autofac's ASP.NET SignalR integration, a library that no registry here serves.
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNet.SignalR;

namespace Autofac.Integration.SignalR
{
    /// <summary>
    /// SignalR's dependency resolver on an Autofac container: services (hubs among them) come from
    /// the container.
    /// </summary>
    public class AutofacDependencyResolver : IDependencyResolver
    {
        private readonly ILifetimeScope lifetimeScope;

        public AutofacDependencyResolver(ILifetimeScope lifetimeScope)
        {
            if (lifetimeScope == null)
            {
                throw new ArgumentNullException("lifetimeScope");
            }

            this.lifetimeScope = lifetimeScope;
        }

        public object GetService(Type serviceType)
        {
            return lifetimeScope.ResolveOptional(serviceType);
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            var enumerableType = typeof(IEnumerable<>).MakeGenericType(serviceType);
            return ((IEnumerable<object>)lifetimeScope.Resolve(enumerableType)).ToList();
        }
    }
}
