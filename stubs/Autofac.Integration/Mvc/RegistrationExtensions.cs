// Replacement written for this project for Autofac's ASP.NET MVC integration, a library that no registry here serves.
using System;
using System.Linq;
using System.Reflection;
using System.Web.Mvc;
using Autofac.Builder;
using Autofac.Features.Scanning;

namespace Autofac.Integration.Mvc
{
    /// <summary>
    /// Registrations for ASP.NET MVC: controllers, model binders, the filter provider and the
    /// per-request lifetime.
    /// </summary>
    public static class RegistrationExtensions
    {
        /// <summary>
        /// Registers every concrete controller (IController, name ending in "Controller") of the
        /// assemblies, a new instance for each use.
        /// </summary>
        public static IRegistrationBuilder<object, ScanningActivatorData, DynamicRegistrationStyle> RegisterControllers(this ContainerBuilder builder, params Assembly[] controllerAssemblies)
        {
            return builder.RegisterAssemblyTypes(controllerAssemblies)
                .Where(t => typeof(IController).IsAssignableFrom(t) && !t.IsAbstract && t.Name.EndsWith("Controller", StringComparison.Ordinal))
                .InstancePerDependency();
        }

        /// <summary>
        /// Registers the model binders of the assemblies that carry <see cref="ModelBinderTypeAttribute"/>,
        /// each for the model types that the attribute names.
        /// </summary>
        public static IRegistrationBuilder<object, ScanningActivatorData, DynamicRegistrationStyle> RegisterModelBinders(this ContainerBuilder builder, params Assembly[] modelBinderAssemblies)
        {
            return builder.RegisterAssemblyTypes(modelBinderAssemblies)
                .Where(t => typeof(IModelBinder).IsAssignableFrom(t) && !t.IsAbstract && t.GetCustomAttributes(typeof(ModelBinderTypeAttribute), true).Any())
                .As<IModelBinder>()
                .InstancePerMatchingLifetimeScope(RequestLifetimeScope.Tag)
                .WithMetadata(t => new[]
                {
                    new System.Collections.Generic.KeyValuePair<string, object>(
                        AutofacModelBinderProvider.MetadataKey,
                        t.GetCustomAttributes(typeof(ModelBinderTypeAttribute), true).Cast<ModelBinderTypeAttribute>().SelectMany(a => a.TargetTypes).ToList())
                });
        }

        /// <summary>
        /// Registers the provider that hands MVC the model binders registered by RegisterModelBinders.
        /// </summary>
        public static void RegisterModelBinderProvider(this ContainerBuilder builder)
        {
            builder.RegisterType<AutofacModelBinderProvider>().As<IModelBinderProvider>().SingleInstance();
        }

        /// <summary>
        /// Replaces MVC's filter attribute provider with one that fills the filter attributes'
        /// properties from the container.
        /// </summary>
        public static void RegisterFilterProvider(this ContainerBuilder builder)
        {
            foreach (IFilterProvider provider in FilterProviders.Providers.OfType<FilterAttributeFilterProvider>().ToList())
            {
                FilterProviders.Providers.Remove(provider);
            }

            builder.RegisterType<AutofacFilterProvider>().As<IFilterProvider>().SingleInstance();
        }

        /// <summary>
        /// One instance for each HTTP request, shared within the request.
        /// </summary>
        public static IRegistrationBuilder<TLimit, TActivatorData, TStyle> InstancePerHttpRequest<TLimit, TActivatorData, TStyle>(this IRegistrationBuilder<TLimit, TActivatorData, TStyle> registration)
        {
            return registration.InstancePerMatchingLifetimeScope(RequestLifetimeScope.Tag);
        }
    }
}
