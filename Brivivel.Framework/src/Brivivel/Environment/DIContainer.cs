using System.Web;
using Autofac;

namespace Brivivel.Environment
{
    /// <summary>
    /// The application's Autofac container, set once at start and used to resolve services anywhere.
    /// </summary>
    public static class DIContainer
    {
        private static IContainer container;

        /// <summary>
        /// The registered container, or null before <see cref="RegisterContainer"/>.
        /// </summary>
        internal static IContainer Container
        {
            get { return container; }
        }

        /// <summary>
        /// 注册容器
        /// </summary>
        public static void RegisterContainer(IContainer container)
        {
            DIContainer.container = container;
        }

        /// <summary>
        /// 获取服务
        /// </summary>
        public static T Resolve<T>()
        {
            return container.Resolve<T>();
        }

        /// <summary>
        /// 获取在当前http请求范围内注册的服务(InstancePerHttpRequest);
        /// without a request it resolves from the container.
        /// </summary>
        public static T ResolvePerHttpRequest<T>()
        {
            if (HttpContext.Current != null)
            {
                // MVC's resolver is Autofac's, which resolves from the request's lifetime scope.
                object service = System.Web.Mvc.DependencyResolver.Current.GetService(typeof(T));
                if (service != null)
                    return (T)service;
            }

            return container.Resolve<T>();
        }
    }
}
