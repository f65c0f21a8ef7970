// Replacement written for this project for Autofac's ASP.NET Web API integration, a library that no registry here serves.
using System;
using System.Linq;
using System.Reflection;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;
using Autofac.Builder;
using Autofac.Features.Scanning;

namespace Autofac.Integration.WebApi
{
    /// <summary>
    /// Registrations for ASP.NET Web API: API controllers and the filter provider.
    /// </summary>
    public static class RegistrationExtensions
    {
        /// <summary>
        /// The tag of a Web API request's lifetime scope; the same as MVC's request scope, so
        /// InstancePerHttpRequest services live in either.
        /// </summary>
        internal const string RequestTag = "AutofacWebRequest";

        /// <summary>
        /// Registers every concrete API controller (IHttpController, name ending in "Controller")
        /// of the assemblies, a new instance for each use.
        /// </summary>
        public static IRegistrationBuilder<object, ScanningActivatorData, DynamicRegistrationStyle> RegisterApiControllers(this ContainerBuilder builder, params Assembly[] controllerAssemblies)
        {
            return builder.RegisterAssemblyTypes(controllerAssemblies)
                .Where(t => typeof(IHttpController).IsAssignableFrom(t) && !t.IsAbstract && t.Name.EndsWith("Controller", StringComparison.Ordinal))
                .InstancePerDependency();
        }

        /// <summary>
        /// Replaces Web API's filter attribute provider of the configuration with one that fills
        /// the filter attributes' properties from the container.
        /// </summary>
        public static void RegisterWebApiFilterProvider(this ContainerBuilder builder, HttpConfiguration configuration)
        {
            if (configuration == null)
            {
                throw new ArgumentNullException("configuration");
            }

            configuration.Services.RemoveAll(typeof(IFilterProvider), provider => provider is ActionDescriptorFilterProvider);
            builder.Register(c => new AutofacWebApiFilterProvider(c.Resolve<ILifetimeScope>())).As<IFilterProvider>().SingleInstance();
        }
    }
}
