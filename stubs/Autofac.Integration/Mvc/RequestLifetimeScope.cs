// Replacement written for this project for Autofac's ASP.NET MVC integration, a library that no registry here serves.
using System.Web;
using Autofac.Core.Lifetime;

namespace Autofac.Integration.Mvc
{
    /// <summary>
    /// Keeps one lifetime scope for each HTTP request, tagged <see cref="Tag"/>, in the request's
    /// items; <see cref="RequestLifetimeHttpModule"/> disposes it when the request ends.
    /// </summary>
    internal static class RequestLifetimeScope
    {
        /// <summary>
        /// The tag of the request scope; InstancePerHttpRequest services live in it.
        /// </summary>
        public const string Tag = "AutofacWebRequest";

        private static readonly object ItemKey = typeof(RequestLifetimeScope);

        /// <summary>
        /// The current request's scope, begun on first use; outside a request, the container itself.
        /// </summary>
        public static ILifetimeScope GetScope(ILifetimeScope container)
        {
            HttpContext context = HttpContext.Current;
            if (context == null)
            {
                return container;
            }

            ILifetimeScope scope = context.Items[ItemKey] as ILifetimeScope;
            if (scope == null)
            {
                scope = container.BeginLifetimeScope(Tag);
                context.Items[ItemKey] = scope;
            }

            return scope;
        }

        /// <summary>
        /// Disposes the request scope of the given context, if one was begun.
        /// </summary>
        public static void EndScope(HttpContext context)
        {
            ILifetimeScope scope = context.Items[ItemKey] as ILifetimeScope;
            if (scope != null)
            {
                context.Items.Remove(ItemKey);
                scope.Dispose();
            }
        }
    }
}
