/*
 * Registers the task area's MVC routes: fixed URLs for the calendar, team, overview and mobile
 * detail pages, then two catch-all patterns mapping the remaining task URLs to controller actions.
 */
using System.Web.Mvc;

namespace Brivivel.Task
{
	/// <summary>
	/// 扩展区域注册基类的实现
	/// </summary>
	public class RouteRegistration : AreaRegistration
	{
		/// <summary>
		/// 区域名称，默认为“Brivivel.Task”
		/// </summary>
		public static readonly string Area = "Brivivel.Task";

		/// <summary>
		/// 区域名称，默认为“Brivivel.Task”
		/// </summary>
		public override string AreaName
		{
			get { return Area; }
		}

		/// <summary>
		/// 注册area路由
		/// </summary>
		public override void RegisterArea(AreaRegistrationContext context)
		{
			//app首页
			context.MapRoute(
				"Brivivel.Task.Index",
				"Task",
				new { controller = "Task", action = "UserCalendarTasks" }
			);

            //团队审阅
            context.MapRoute(
                "Brivivel.Task.Calendar.Team",
                "Task/Team",
                new { controller = "Task", action = "TeamCalendarTasks" }
            );
			
			//协作任务
			context.MapRoute(
				"Brivivel.Task.Partner",
				"Task/Overview",
				new { controller = "Task", action = "WorkOverview" }
			);

			//移动办公
            context.MapRoute(
                "Brivivel.Mobile.Task.Detail",
                "M/Task/_Detail",
                new { controller = "Mobile", action = "TaskDetail" }
            );

			// Routes match in registration order, so these generic patterns must stay last; placed
			// earlier, "Task/Team" would match here as action Team.
			context.MapRoute(
				"Brivivel.Task.Default1",
				"Task/{action}",
				new { controller = "Task" }
			);
			context.MapRoute(
				"Brivivel.Task.Default2",
				"Task/{controller}/{action}"
			);
        }
	}
}
