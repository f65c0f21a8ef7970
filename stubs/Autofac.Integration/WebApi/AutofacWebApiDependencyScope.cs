// Replacement written for this project for Autofac's ASP.NET Web API integration, a library that no registry here serves.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Http.Dependencies;

namespace Autofac.Integration.WebApi
{
    /// <summary>
    /// One Web API dependency scope over an Autofac lifetime scope; disposing it disposes the
    /// lifetime scope, except the application's own container.
    /// </summary>
    public class AutofacWebApiDependencyScope : IDependencyScope
    {
        private readonly ILifetimeScope lifetimeScope;

        public AutofacWebApiDependencyScope(ILifetimeScope lifetimeScope)
        {
            this.lifetimeScope = lifetimeScope;
        }

        public ILifetimeScope LifetimeScope
        {
            get { return lifetimeScope; }
        }

        public object GetService(Type serviceType)
        {
            return lifetimeScope.ResolveOptional(serviceType);
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            if (!lifetimeScope.IsRegistered(serviceType))
            {
                return Enumerable.Empty<object>();
            }

            Type enumerableType = typeof(IEnumerable<>).MakeGenericType(serviceType);
            return ((IEnumerable<object>)lifetimeScope.Resolve(enumerableType)).ToList();
        }

        public void Dispose()
        {
            if (!(lifetimeScope is IContainer) && lifetimeScope.Tag as string == RegistrationExtensions.RequestTag)
            {
                lifetimeScope.Dispose();
            }
        }
    }
}
