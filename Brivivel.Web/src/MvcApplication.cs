/*
 * Starts, serves and stops the ASP.NET site. At startup it collects the loaded Brivivel
 * assemblies, builds one Autofac container from them, sets up MVC, Web API and SignalR, and then
 * runs a startup sequence that resolves its parts from that container. At the end of each request
 * it turns 404 and 500 responses into redirects when custom errors are on, logs 500s, and closes
 * the database session. At shutdown it saves the task scheduler's state and closes the search
 * engines. All of these steps share the static DIContainer, so the container has to be registered
 * before anything resolves from it.
 */
using System;
using System.Configuration;
using System.Web.Http;
using Autofac;
using Autofac.Integration.Mvc;
using System.Collections.Generic;
using System.Linq;
using Brivivel.UI.Widgets;
using Brivivel.UI;
using Brivivel.Logging;
using System.Reflection;
using Brivivel.Search;
using Autofac.Integration.WebApi;
using Microsoft.AspNet.SignalR;
using Autofac.Integration.SignalR;
using Brivivel.Mvc.View;
using System.Web.Routing;
using Brivivel.Mvc.Filters;
using System.Linq.Expressions;
using System.Web.Mvc;
using System.Web.Optimization;
using System.Web;
using Brivivel.UI.Navigations;
using Brivivel.Environment;
using Brivivel.Security.Captcha;
using Brivivel.Mvc.ModelBinder;
using Brivivel.Mvc.Page;
using Brivivel.Database.NHibernate;
using Brivivel.Web.Resources;
using Brivivel.Localization;
using Brivivel.Core.Security.Authentication;
using Brivivel.Utilities;
using Brivivel.Caching;
using Brivivel.FileSystem;
using Brivivel.Core.Components.SystemTasks.Quartz;
using Brivivel.Core;
using Brivivel.Core.Components.SiteSetting;
using Brivivel.Core.Components.SiteSetting.Repositories;
using Brivivel.Events;
using Brivivel.Database.Repositories;
using Brivivel.Core.Components.Counting;
using Brivivel.Core.Components.Teams;
using Brivivel.Core.Components.Reminder;
using Brivivel.Core.Components.SystemTasks;
using Brivivel.Core.TenantTypes;
using Brivivel.Core.Components.Activities;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Logging.Log4Net;
using Brivivel.Core.Components.ParsedMedia;
using Brivivel.Core.Communication;

namespace Brivivel.Web
{
    /// <summary>
    /// ASP.NET finds the handlers below by name: Application_Start runs once per application start,
    /// Application_EndRequest runs after every request, and Application_End runs once when the
    /// application shuts down.
    /// </summary>
    public class MvcApplication : System.Web.HttpApplication
    {
        /// <summary>
        /// The order of the steps matters: InitializeApplication resolves through DIContainer,
        /// which gets its container only at the end of InitializeDIContainer.
        /// </summary>
        protected void Application_Start()
        {
            // Only assemblies already loaded into the AppDomain whose full name starts with
            // "Brivivel" are scanned; an assembly not yet loaded at this point gets none of its
            // types registered.
            Assembly[] assemblies = AppDomain.CurrentDomain.GetAssemblies().Where(n => n.FullName.StartsWith("Brivivel")).ToArray();

            // The same assembly array is later given to SessionManager and WidgetManager, so those
            // two see the same assemblies as the container does.
            InitializeDIContainer(assemblies); //初始化IOC容器
            // Sets the default model binder, the value provider factories, the view engine, the
            // global filters, Web API and the route table.
            InitializeMVC(); //初始化ASP.NET MVC

            //注册执行序列
            InitializeApplication(assemblies);
            // This line is reached only if every startup step above finished without throwing.
            LoggerFactory.GetLogger().Info("站点已启动");
        }

        /// <summary>
        /// 关闭站点前的清理工作
        /// </summary>
        protected void Application_End(object source, EventArgs e)
        {
            //保存任务执行状态
            TaskSchedulerFactory.GetScheduler().SaveTaskStatus();

            // Resolving an IEnumerable returns every ISearcher registration. Searchers are
            // registered as SingleInstance, so these are the same instances that served requests.
            IEnumerable<ISearcher> searchers = DIContainer.Resolve<IEnumerable<ISearcher>>();

            //关闭搜索引擎
            foreach (ISearcher searcher in searchers)
            {
                // Only engines that are the concrete SearchEngine type get Close called. Any other
                // engine type is left open.
                if (searcher.SearchEngine is SearchEngine)
                {
                    ((SearchEngine)searcher.SearchEngine).Close();
                }
            }

            LoggerFactory.GetLogger().Info("站点已关闭");
        }

        protected void Application_EndRequest()
        {
            // This runs at the end of every request, so the status code here is the final one set
            // by the pipeline. Under Mono a 404 thrown as HttpException (no route, controller or
            // action) is still pending here and its error page would be written after this event,
            // so it is taken as the 404 it is.
            HttpException pendingException = Server.GetLastError() as HttpException;
            // Only a pending HttpException with code 404 is handled here. Any other pending error
            // keeps its status and goes to the branches below.
            if (pendingException != null && pendingException.GetHttpCode() == 404)
            {
                // Once the error is cleared and the status set to 404, the 404 branch below
                // handles this request like any other 404.
                Server.ClearError();
                Response.StatusCode = 404;
            }
            // The status code is checked after the pipeline has finished, so a 404 or 500 set by
            // any handler or by the block above is seen here.
            if (Response.StatusCode == 404)
            {
                // Boolean.Parse throws if the CustomErrors setting is missing or is not "true" or
                // "false", whatever the letter case.
                bool useHandle = Boolean.Parse(ConfigurationManager.AppSettings["CustomErrors"]);

                if (useHandle)
                {
                    // The 404 page URL comes from SiteUrls. With CustomErrors set to false, the
                    // 404 response goes out as it is.
                    Response.Redirect(SiteUrls.Instance().Error404());
                }
            }
            else if (Response.StatusCode == 500)
            {
                // GetLastError returns null when the 500 was set without an unhandled exception.
                // In that case the log entry carries only the URL.
                Exception ex = Server.GetLastError();
                LoggerFactory.GetLogger().Error(ex, "Http500 Error: " + Request.Url);

                bool useHandle = Boolean.Parse(ConfigurationManager.AppSettings["CustomErrors"]);

                if (useHandle)
                {
                    // Redirects to the system message page with null arguments and false. The
                    // error is logged whether or not the redirect happens.
                    Response.Redirect(SiteUrls.Instance().SystemMessage(null, null, false));
                }

                // The failed request's transaction is rolled back before CloseSession below runs.
                DIContainer.Resolve<SessionManager>().RollBackTransaction();
            }

            // Runs for every request, whatever the status code, so each request ends with its
            // session closed.
            DIContainer.Resolve<SessionManager>().CloseSession();
        }

        #region "Initialize"
        /// <summary>
        /// 初始化IOC容器
        /// </summary>
        private void InitializeDIContainer(Assembly[] assemblies)
        {
            // Types are picked by name suffix or by interface. Most are registered as
            // SingleInstance with property injection that allows circular dependencies, so one
            // shared instance serves the whole application and instances can reference each other
            // through properties. A type that matches several rules (for example a name ending in
            // "Service" that also implements ITeamService) is registered once per rule. For the
            // ITenantProvider rule, types that implement IMobileTenantProvider are left out, so
            // they resolve only as IMobileTenantProvider.
            var builder = new ContainerBuilder();

            //注册services层
            builder.RegisterAssemblyTypes(assemblies)
                .Where(t => t.Name.EndsWith("Service")).AsSelf().AsImplementedInterfaces().SingleInstance().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);

            //注册repository层
            builder.RegisterAssemblyTypes(assemblies)
                .Where(t => t.Name.EndsWith("Repository")).AsSelf().AsImplementedInterfaces().SingleInstance().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);

            //注册events
            builder.RegisterAssemblyTypes(assemblies)
                .Where(t => typeof(IEventModule).IsAssignableFrom(t)).As<IEventModule>().SingleInstance().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);

            //注册handers
            builder.RegisterAssemblyTypes(assemblies)
                .Where(t => t.Name.EndsWith("Handler")).AsSelf().AsImplementedInterfaces().SingleInstance().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);

            //注册mediaParsers
            builder.RegisterAssemblyTypes(assemblies)
            .Where(t => typeof(IMediaParser).IsAssignableFrom(t)).As<IMediaParser>().SingleInstance().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);

            //注册urlGetters
            builder.RegisterAssemblyTypes(assemblies)
               .Where(t => t.Name.EndsWith("UrlGetter")).AsSelf().AsImplementedInterfaces().SingleInstance().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);

            //注册SearchIndex
            builder.RegisterAssemblyTypes(assemblies)
                .Where(t => typeof(ISearcher).IsAssignableFrom(t)).AsSelf().AsImplementedInterfaces().SingleInstance().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);

            //注册导航提供者
            builder.RegisterAssemblyTypes(assemblies)
                .Where(t => typeof(INavigationProvider).IsAssignableFrom(t)).AsSelf().AsImplementedInterfaces().SingleInstance().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);

            //注册租户类型提供者
            builder.RegisterAssemblyTypes(assemblies)
                .Where(t => typeof(IMobileTenantProvider).IsAssignableFrom(t)).As<IMobileTenantProvider>().SingleInstance().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);

            //注册租户类型提供者
            builder.RegisterAssemblyTypes(assemblies)
                .Where(t => typeof(ITenantProvider).IsAssignableFrom(t) && !typeof(IMobileTenantProvider).IsAssignableFrom(t)).As<ITenantProvider>().SingleInstance().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);

            //注册动态流类型提供者
            builder.RegisterAssemblyTypes(assemblies)
                .Where(t => typeof(IActivityProvider).IsAssignableFrom(t)).AsSelf().AsImplementedInterfaces().SingleInstance().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);

            //注册知识库提供者
            builder.RegisterAssemblyTypes(assemblies)
                .Where(t => typeof(IKnowledgeBaseProvider).IsAssignableFrom(t)).AsSelf().AsImplementedInterfaces().SingleInstance().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);

            //注册统计注册器
            builder.RegisterAssemblyTypes(assemblies)
                .Where(t => typeof(ICountRegister).IsAssignableFrom(t)).AsSelf().AsImplementedInterfaces().SingleInstance().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);

            //注册团队服务
            builder.RegisterAssemblyTypes(assemblies)
                .Where(t => typeof(ITeamService).IsAssignableFrom(t)).AsSelf().AsImplementedInterfaces().SingleInstance().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);

            //注册BundleRegister
            builder.RegisterAssemblyTypes(assemblies)
              .Where(t => typeof(IBundleRegister).IsAssignableFrom(t)).AsSelf().AsImplementedInterfaces().SingleInstance().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);

            //注册BodyProcessors
            builder.RegisterAssemblyTypes(assemblies)
            .Where(t => t.Name.EndsWith("BodyProcessor")).AsSelf().SingleInstance().PropertiesAutowired(PropertyWiringOptions.AllowCircularDependencies);

            //显式注册services层
            builder.Register<FormsAuthenticationService>(t => new FormsAuthenticationService()).As<IAuthenticationService>().PropertiesAutowired().InstancePerHttpRequest();

            //注册CaptchaManager
            builder.Register<DefaultCaptchaManager>(c => new DefaultCaptchaManager()).As<ICaptchaManager>().SingleInstance();

            //注册IdGenerator
            builder.Register<DateTimeIdGenerator>(c => new DateTimeIdGenerator()).As<IdGenerator>().SingleInstance();

            //注册LoggerFactoryAdapter
            builder.Register<Log4NetLoggerFactoryAdapter>(c => new Log4NetLoggerFactoryAdapter()).As<ILoggerFactoryAdapter>().SingleInstance();

            //注册CacheService
            builder.Register<DefaultCacheService>(c => new DefaultCacheService(new RuntimeMemoryCache(), 1.0f)).As<ICacheService>().SingleInstance();

            //注册FileStore
            bool fileDistributedDeploy = false;
            // Parses the FileDistributedDeploy setting. Examples: a missing key stays false,
            // "True" gives true, and "yes" fails TryParse and gives false.
            if (ConfigurationManager.AppSettings["FileDistributedDeploy"] != null && !bool.TryParse(ConfigurationManager.AppSettings["FileDistributedDeploy"], out fileDistributedDeploy))
            {
                // TryParse already outputs false when it fails. This line makes that result
                // explicit.
                fileDistributedDeploy = false;
            }

            // Exactly one IStoreProvider is registered: the file server form when the setting is
            // true, otherwise the local directory form.
            if (fileDistributedDeploy)
            {
                // A missing key here reads as null and is passed to the DefaultStoreProvider
                // constructor as null.
                string fileServerRootPath = ConfigurationManager.AppSettings["FileDistributedDeploy:FileServerRootPath"];
                string fileServerRootUrl = ConfigurationManager.AppSettings["FileDistributedDeploy:FileServerRootUrl"];
                string fileServerUsername = ConfigurationManager.AppSettings["FileDistributedDeploy:FileServerUsername"];
                string fileServerPassword = ConfigurationManager.AppSettings["FileDistributedDeploy:FileServerPassword"];

                // The lambda captures the four values read above, so they are read once, when the
                // container is built.
                builder.Register<DefaultStoreProvider>(c => new DefaultStoreProvider(
                    fileServerRootPath,
                    fileServerRootUrl,
                    fileServerUsername,
                    fileServerPassword)).As<IStoreProvider>().SingleInstance();
            }
            else
            {
                // The local store directory is read only when distributed deployment is off.
                string fileStoreDirectory = ConfigurationManager.AppSettings["FileLocalStoreDirectory"];
                builder.Register<DefaultStoreProvider>(c => new DefaultStoreProvider(fileStoreDirectory)).As<IStoreProvider>().SingleInstance();
            }

            //注册PageManager
            builder.Register<PageManager>(c => new PageManager()).AsSelf().InstancePerHttpRequest();

            //注册ITaskScheduler
            builder.Register<QuartzTaskScheduler>(c => new QuartzTaskScheduler()).As<ITaskScheduler>().SingleInstance();

            //单独注册泛型SettingManager
            builder.RegisterGeneric(typeof(SettingManager<>)).As(typeof(ISettingsManager<>)).SingleInstance().PropertiesAutowired(PropertyWiringOptions.None);

            //单独注册泛型SettingsRepository
            builder.RegisterGeneric(typeof(SettingsRepository<>)).As(typeof(ISettingsRepository<>)).SingleInstance().PropertiesAutowired(PropertyWiringOptions.None);

            //单独注册非泛型例如IRepository<>的泛型实现
            builder.RegisterGeneric(typeof(Brivivel.Database.Repositories.Repository<>)).As(typeof(Brivivel.Database.Repositories.IRepository<>)).SingleInstance().PropertiesAutowired(PropertyWiringOptions.None);
            // Two distinct generic repository interfaces exist, one in
            // Brivivel.Database.Repositories and one in Brivivel.Database.NHibernate; each gets
            // its own open generic registration.
            builder.RegisterGeneric(typeof(Brivivel.Database.NHibernate.Repository<>)).As(typeof(Brivivel.Database.NHibernate.IRepository<>)).SingleInstance().PropertiesAutowired(PropertyWiringOptions.None);

            //注册SessionManager
            builder.Register<SessionManager>(c => new SessionManager(assemblies)).AsSelf().SingleInstance();

            //注册NavigationManager
            builder.Register<NavigationManager>(c => new NavigationManager()).SingleInstance().PropertiesAutowired();

            //注册WidgetManger
            builder.Register<WidgetManager>(c => new WidgetManager()).SingleInstance().PropertiesAutowired();

            //注册控制器
            builder.RegisterControllers(assemblies).PropertiesAutowired();

            //注册视图
            builder.RegisterSource(new ViewRegistrationSource());

            //注册ModelBinder
            builder.RegisterModelBinders(assemblies);

            //注册MVC提供器
            builder.RegisterModelBinderProvider();
            // The filter provider lets the container inject properties into MVC filter attributes.
            // AutofacWebTypesModule makes the current request's HTTP objects resolvable.
            builder.RegisterFilterProvider();
            builder.RegisterModule<AutofacWebTypesModule>();

            //注册WebApi控制器
            builder.RegisterApiControllers(assemblies).PropertiesAutowired();
            // Uses the same GlobalConfiguration.Configuration object that gets the Web API
            // resolver after the build.
            builder.RegisterWebApiFilterProvider(GlobalConfiguration.Configuration);

            //注册SignalR的hub
            builder.RegisterHubs(assemblies);

            //注册cookie值提供程序
            System.Web.Mvc.ValueProviderFactories.Factories.Add(new CookieValueProviderFactory());

            // Builds the container once. Nothing can be added to it after this.
            IContainer container = builder.Build();

            // MVC resolves controllers, views and filters from this container. Registrations
            // marked InstancePerHttpRequest, such as the authentication service and PageManager,
            // get one instance per request.
            System.Web.Mvc.DependencyResolver.SetResolver(new Autofac.Integration.Mvc.AutofacDependencyResolver(container));
            // Web API controllers resolve from the same container as MVC.
            GlobalConfiguration.Configuration.DependencyResolver = new AutofacWebApiDependencyResolver(container);
            // SignalR hubs resolve from the same container, so they share the SingleInstance
            // objects with MVC and Web API.
            GlobalHost.DependencyResolver = new Autofac.Integration.SignalR.AutofacDependencyResolver(container);
            // Makes the container available through the static DIContainer, which the startup
            // sequence, EndRequest and Application_End all resolve from.
            DIContainer.RegisterContainer(container);
        }

        private void InitializeMVC()
        {
            // CustomModelBinder binds every model type that has no binder of its own.
            ModelBinders.Binders.DefaultBinder = new CustomModelBinder(); //设置DefaultBinder
            ValueProviderFactories.Factories.Add(new CookieValueProviderFactory()); //添加Cookie的ValueProviderFactory
            // MVC's form values read under Mono's request validation (see UnvalidatedFormValueProviderFactory).
            int formFactoryIndex = ValueProviderFactories.Factories.IndexOf(ValueProviderFactories.Factories.OfType<FormValueProviderFactory>().First());
            // Swapping in place keeps the factory's position, so the order in which value
            // providers are searched does not change. First throws if no FormValueProviderFactory
            // is registered.
            ValueProviderFactories.Factories[formFactoryIndex] = new UnvalidatedFormValueProviderFactory(false);
            int jQueryFormFactoryIndex = ValueProviderFactories.Factories.IndexOf(ValueProviderFactories.Factories.OfType<JQueryFormValueProviderFactory>().First());
            // The jQuery form factory is swapped the same way; the argument true marks this
            // instance as its replacement.
            ValueProviderFactories.Factories[jQueryFormFactoryIndex] = new UnvalidatedFormValueProviderFactory(true);
            // Request.Unvalidated.Form read unchecked under Mono too (see UnvalidatedRequestFilter).
            GlobalFilters.Filters.Add(new UnvalidatedRequestFilter());

            // Clearing the engines leaves SimpleRazorViewEngine as the only engine that can find
            // views.
            ViewEngines.Engines.Clear();
            ViewEngines.Engines.Add(new SimpleRazorViewEngine()); //替换ViewEngine

            // Global MVC filters run for every MVC action but not for Web API controllers.
            GlobalFilters.Filters.Add(new Core.Security.SecurityFilter());  //全局ActionFilter
            GlobalFilters.Filters.Add(new OutputResultFilter());

            // WebApiConfig.Register runs before the MVC routes are added below, so Web API routes
            // come first in the route table and are matched first.
            GlobalConfiguration.Configure(WebApiConfig.Register);

            RouteConfig.RegisterRoutes(RouteTable.Routes);  //初始化路由
        }

        /// <summary>
        /// 初始化执行的序列
        /// </summary>
        private void InitializeApplication(Assembly[] assemblies)
        {
            // WidgetManager is a container singleton, so the widgets set up here are the ones the
            // rest of the application resolves.
            WidgetManager widgetManager = DIContainer.Resolve<WidgetManager>();

            widgetManager.Initialize(assemblies);

            // Resource strings are looked up under the base name "Brivivel.Web.Resources.Resource"
            // in the assembly that holds the Resource class.
            ResourceAccessor.Initialize("Brivivel.Web.Resources.Resource", typeof(Resource).Assembly);

            // Bundles go into BundleTable before the first request, so bundle URLs can be resolved
            // on the first page render.
            IEnumerable<IBundleRegister> bundleRegisters = DIContainer.Resolve<IEnumerable<IBundleRegister>>();

            //注册组件
            foreach (IBundleRegister register in bundleRegisters)
            {
                register.Register(BundleTable.Bundles);
            }

            // Event handlers are registered before the scheduler and the reminder thread start, so
            // events raised by those already have their handlers.
            IEnumerable<IEventModule> eventModules = DIContainer.Resolve<IEnumerable<IEventModule>>();

            //注册自定义Event
            foreach (IEventModule eventModule in eventModules)
            {
                eventModule.RegisterEventHandler();
            }

            // Every class that implements ICountRegister is found by the interface scan in
            // InitializeDIContainer.
            IEnumerable<ICountRegister> countRegisters = DIContainer.Resolve<IEnumerable<ICountRegister>>();

            // CountService is resolved by its concrete type, which works because types whose names
            // end in "Service" are also registered AsSelf.
            CountService countService = DIContainer.Resolve<CountService>();

            //注册系统统计
            foreach (ICountRegister countRegister in countRegisters)
            {
                // Every register gets its basic counts. Per-day and stage counts are added only
                // when it has stage days. For example, StageDays of null or empty leads to just
                // this call, while StageDays of 7 and 30 leads to all three calls for that tenant
                // type.
                countService.RegisterCounts(countRegister.TenantTypeId);

                // The null check comes first, because calling Any on a null StageDays would throw.
                if (countRegister.StageDays != null && countRegister.StageDays.Any())
                {
                    countService.RegisterCountPerDay(countRegister.TenantTypeId);
                    countService.RegisterStageCount(countRegister.TenantTypeId, countRegister.CountType, countRegister.StageDays);
                }
            }

            //初始化Title
            SiteSettings siteSettings = DIContainer.Resolve<ISettingsManager<SiteSettings>>().Get();
            // The site name from the stored settings goes into a static property, so every
            // PageManager instance sees the same value.
            PageManager.SiteName = siteSettings.SiteName;

            //启动定时任务
            TaskSchedulerFactory.GetScheduler().Start();

            //启动即时提醒线程
            InstantReminder.StartThread();

            //初始化即时通讯处理
            CommunicationClient.Init();
        }
        #endregion
    }
}
