// Replacement written for this project for Autofac's ASP.NET MVC integration, a library that no registry here serves.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Autofac.Builder;
using Autofac.Core;

namespace Autofac.Integration.Mvc
{
    /// <summary>
    /// Lets the container make view pages (Razor and Web Forms) on request, with their public
    /// properties filled from the container.
    /// </summary>
    public class ViewRegistrationSource : IRegistrationSource
    {
        public bool IsAdapterForIndividualComponents
        {
            get { return false; }
        }

        public IEnumerable<IComponentRegistration> RegistrationsFor(Service service, Func<Service, IEnumerable<IComponentRegistration>> registrationAccessor)
        {
            IServiceWithType typedService = service as IServiceWithType;
            if (typedService == null || !IsSupportedView(typedService.ServiceType))
            {
                return Enumerable.Empty<IComponentRegistration>();
            }

            return new[]
            {
                RegistrationBuilder.ForType(typedService.ServiceType)
                    .PropertiesAutowired()
                    .InstancePerDependency()
                    .CreateRegistration()
            };
        }

        private static bool IsSupportedView(Type type)
        {
            if (type.IsInterface || type.IsAbstract || type.IsGenericTypeDefinition)
            {
                return false;
            }

            return typeof(WebViewPage).IsAssignableFrom(type)
                || typeof(ViewPage).IsAssignableFrom(type)
                || typeof(ViewMasterPage).IsAssignableFrom(type)
                || typeof(ViewUserControl).IsAssignableFrom(type);
        }
    }
}
