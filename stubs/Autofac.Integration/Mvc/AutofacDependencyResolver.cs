// Replacement written for this project for Autofac's ASP.NET MVC integration, a library that no registry here serves.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;

namespace Autofac.Integration.Mvc
{
    /// <summary>
    /// MVC's dependency resolver on an Autofac container: services come from the current
    /// request's lifetime scope (outside a request, from the container).
    /// </summary>
    public class AutofacDependencyResolver : IDependencyResolver
    {
        private readonly ILifetimeScope container;

        public AutofacDependencyResolver(ILifetimeScope container)
        {
            if (container == null)
            {
                throw new ArgumentNullException("container");
            }

            this.container = container;
        }

        /// <summary>
        /// The container the resolver was made with.
        /// </summary>
        public ILifetimeScope ApplicationContainer
        {
            get { return container; }
        }

        /// <summary>
        /// The lifetime scope of the current request.
        /// </summary>
        public ILifetimeScope RequestLifetimeScope
        {
            get { return Mvc.RequestLifetimeScope.GetScope(container); }
        }

        public object GetService(Type serviceType)
        {
            return RequestLifetimeScope.ResolveOptional(serviceType);
        }

        public IEnumerable<object> GetServices(Type serviceType)
        {
            Type enumerableType = typeof(IEnumerable<>).MakeGenericType(serviceType);
            return ((IEnumerable<object>)RequestLifetimeScope.Resolve(enumerableType)).ToList();
        }
    }
}
