/*
 * Registers the Brivivel.Report MVC area and exposes its name for URL generation in
 * SiteUrlsExtensions.
 */
using System.Web.Mvc;

namespace Brivivel.Report
{
	public class RouteRegistration : AreaRegistration
	{
		public static readonly string Area = "Brivivel.Report";
		
		public override string AreaName
		{
			get
			{
				return Area;
			}
		}
		
		public override void RegisterArea( AreaRegistrationContext context )
		{
			// Checked first. A one-segment path such as Report/_Detail goes to the Report
			// controller, while Report/X/Y falls through to the second route.
			context.MapRoute(
				Area + ".Default1",
				"Report/{action}",
				new { Controller = "Report" }
			);
			
			context.MapRoute(
				Area + ".Default2",
				"Report/{controller}/{action}"
			);
		}
	}
}
