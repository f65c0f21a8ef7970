// Replacement written for this project for Autofac's ASP.NET MVC integration, a library that no registry here serves.
using System.Collections.Generic;
using System.Web.Mvc;

namespace Autofac.Integration.Mvc
{
    /// <summary>
    /// MVC's filter attribute provider that also sets the filter attributes' properties from the
    /// current request's lifetime scope.
    /// </summary>
    public class AutofacFilterProvider : FilterAttributeFilterProvider
    {
        public override IEnumerable<Filter> GetFilters(ControllerContext controllerContext, ActionDescriptor actionDescriptor)
        {
            List<Filter> filters = new List<Filter>(base.GetFilters(controllerContext, actionDescriptor));
            AutofacDependencyResolver resolver = DependencyResolver.Current as AutofacDependencyResolver;
            if (resolver != null)
            {
                ILifetimeScope scope = resolver.RequestLifetimeScope;
                foreach (Filter filter in filters)
                {
                    scope.InjectProperties(filter.Instance);
                }
            }

            return filters;
        }
    }
}
