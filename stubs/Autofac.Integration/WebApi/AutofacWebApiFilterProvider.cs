// Replacement written for this project for Autofac's ASP.NET Web API integration, a library that no registry here serves.
using System.Collections.Generic;
using System.Linq;
using System.Web.Http;
using System.Web.Http.Controllers;
using System.Web.Http.Filters;

namespace Autofac.Integration.WebApi
{
    /// <summary>
    /// Gives Web API the filter attributes of the controller and the action, as its own provider
    /// does, with their properties filled from the container.
    /// </summary>
    public class AutofacWebApiFilterProvider : IFilterProvider
    {
        private readonly ILifetimeScope rootScope;

        public AutofacWebApiFilterProvider(ILifetimeScope rootScope)
        {
            this.rootScope = rootScope;
        }

        public IEnumerable<FilterInfo> GetFilters(HttpConfiguration configuration, HttpActionDescriptor actionDescriptor)
        {
            if (actionDescriptor == null)
            {
                return Enumerable.Empty<FilterInfo>();
            }

            IEnumerable<FilterInfo> controllerFilters = actionDescriptor.ControllerDescriptor.GetFilters().Select(f => new FilterInfo(f, FilterScope.Controller));
            IEnumerable<FilterInfo> actionFilters = actionDescriptor.GetFilters().Select(f => new FilterInfo(f, FilterScope.Action));
            List<FilterInfo> filters = controllerFilters.Concat(actionFilters).ToList();
            foreach (FilterInfo filter in filters)
            {
                rootScope.InjectProperties(filter.Instance);
            }

            return filters;
        }
    }
}
