// Replacement written for this project for Autofac's ASP.NET MVC integration, a library that no registry here serves.
using System;
using System.Web;
using Microsoft.Web.Infrastructure.DynamicModuleHelper;

[assembly: PreApplicationStartMethod(typeof(Autofac.Integration.Mvc.RequestLifetimeHttpModule), "Register")]

namespace Autofac.Integration.Mvc
{
    /// <summary>
    /// Disposes the request's lifetime scope at the end of each request; it registers itself
    /// before the application starts.
    /// </summary>
    public class RequestLifetimeHttpModule : IHttpModule
    {
        /// <summary>
        /// Adds this module to the application's modules.
        /// </summary>
        public static void Register()
        {
            DynamicModuleUtility.RegisterModule(typeof(RequestLifetimeHttpModule));
        }

        public void Init(HttpApplication context)
        {
            context.EndRequest += OnEndRequest;
        }

        public void Dispose()
        {
        }

        private static void OnEndRequest(object sender, EventArgs e)
        {
            HttpApplication application = (HttpApplication)sender;
            RequestLifetimeScope.EndScope(application.Context);
        }
    }
}
