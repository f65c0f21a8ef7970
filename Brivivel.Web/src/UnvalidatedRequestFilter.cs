using System;
using System.Collections.Specialized;
using System.Web;
using System.Web.Mvc;
using Microsoft.Web.Infrastructure.DynamicValidationHelper;

namespace Brivivel.Web
{
    /// <summary>
    /// Request.Unvalidated as the actions read it, for Mono: there Request.Unvalidated.Form is the
    /// collection that checks each field when it is read (see UnvalidatedFormValueProviderFactory),
    /// so an action that reads HTML from it (SettingsController.SiteSettings) is refused. Before
    /// the action runs, its controller gets the request whose Unvalidated.Form is the posted form
    /// unchecked, as on .NET; Request.Form stays checked.
    /// </summary>
    public class UnvalidatedRequestFilter : IActionFilter
    {
        public void OnActionExecuting(ActionExecutingContext filterContext)
        {
            HttpContext context = HttpContext.Current;
            if (context == null || filterContext.IsChildAction)
            {
                return;
            }
            Func<NameValueCollection> formGetter;
            Func<NameValueCollection> queryStringGetter;
            ValidationUtility.GetUnvalidatedCollections(context, out formGetter, out queryStringGetter);
            NameValueCollection form = formGetter == null ? null : formGetter();
            if (form != null)
            {
                filterContext.Controller.ControllerContext.HttpContext = new UnvalidatedHttpContext(context, form);
            }
        }

        public void OnActionExecuted(ActionExecutedContext filterContext)
        {
        }

        private class UnvalidatedHttpContext : HttpContextWrapper
        {
            private readonly HttpRequestBase request;

            public UnvalidatedHttpContext(HttpContext context, NameValueCollection form) : base(context)
            {
                request = new UnvalidatedRequest(context.Request, form);
            }

            public override HttpRequestBase Request
            {
                get { return request; }
            }
        }

        private class UnvalidatedRequest : HttpRequestWrapper
        {
            private readonly UnvalidatedRequestValuesBase unvalidated;

            public UnvalidatedRequest(HttpRequest request, NameValueCollection form) : base(request)
            {
                unvalidated = new UnvalidatedValues(request.Unvalidated, form);
            }

            public override UnvalidatedRequestValuesBase Unvalidated
            {
                get { return unvalidated; }
            }
        }

        private class UnvalidatedValues : UnvalidatedRequestValuesWrapper
        {
            private readonly NameValueCollection form;

            public UnvalidatedValues(UnvalidatedRequestValues values, NameValueCollection form) : base(values)
            {
                this.form = form;
            }

            public override NameValueCollection Form
            {
                get { return form; }
            }
        }
    }
}
