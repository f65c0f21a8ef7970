// Replacement written for this project for Autofac's ASP.NET MVC integration, a library that no registry here serves.
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;

namespace Autofac.Integration.Mvc
{
    /// <summary>
    /// Registers the current request's web objects (HttpContextBase, HttpRequestBase,
    /// HttpResponseBase, HttpServerUtilityBase, HttpSessionStateBase, HttpApplicationStateBase,
    /// RequestContext, UrlHelper) so they can be injected; each lives for one request.
    /// </summary>
    public class AutofacWebTypesModule : Module
    {
        protected override void Load(ContainerBuilder builder)
        {
            builder.Register(c => new HttpContextWrapper(HttpContext.Current)).As<HttpContextBase>().InstancePerHttpRequest();
            builder.Register(c => c.Resolve<HttpContextBase>().Request).As<HttpRequestBase>().InstancePerHttpRequest();
            builder.Register(c => c.Resolve<HttpContextBase>().Response).As<HttpResponseBase>().InstancePerHttpRequest();
            builder.Register(c => c.Resolve<HttpContextBase>().Server).As<HttpServerUtilityBase>().InstancePerHttpRequest();
            builder.Register(c => c.Resolve<HttpContextBase>().Session).As<HttpSessionStateBase>().InstancePerHttpRequest();
            builder.Register(c => c.Resolve<HttpContextBase>().Application).As<HttpApplicationStateBase>().InstancePerHttpRequest();
            builder.Register(c => c.Resolve<HttpRequestBase>().RequestContext).As<RequestContext>().InstancePerHttpRequest();
            builder.Register(c => new UrlHelper(c.Resolve<RequestContext>())).As<UrlHelper>().InstancePerHttpRequest();
        }
    }
}
