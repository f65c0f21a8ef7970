// Replacement written for this project for Autofac's ASP.NET Web API integration, a library that no registry here serves.
using System;
using System.Collections.Generic;
using System.Web.Http.Dependencies;

namespace Autofac.Integration.WebApi
{
    /// <summary>
    /// Web API's dependency resolver on an Autofac container; each request gets its own lifetime
    /// scope from <see cref="BeginScope"/>.
    /// </summary>
    public class AutofacWebApiDependencyResolver : IDependencyResolver
    {
        private readonly ILifetimeScope container;
        private readonly AutofacWebApiDependencyScope rootScope;

        public AutofacWebApiDependencyResolver(ILifetimeScope container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            this.container = container;
            rootScope = new AutofacWebApiDependencyScope(container);
        }

        public object GetService(Type serviceType)
        {
            return rootScope.GetService(serviceType);
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            return rootScope.GetServices(serviceType);
        }

        public IDependencyScope BeginScope()
        {
            return new AutofacWebApiDependencyScope(container.BeginLifetimeScope(RegistrationExtensions.RequestTag));
        }

        /// <summary>
        /// The container is the application's; it is not disposed here.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
