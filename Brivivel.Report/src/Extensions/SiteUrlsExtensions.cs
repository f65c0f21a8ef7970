/*
 * Builds URLs for actions in the report MVC area. Every method targets the Report controller
 * through CachedUrlHelper.Action and the area name from RouteRegistration. All but _UserReports
 * put their ids into a RouteValueDictionary. With the Report/{action} route, _ReportDetail(5)
 * yields a path like Report/_Detail with reportId=5 supplied as a route value.
 */
using Brivivel.Core;
using Brivivel.Mvc.Routes;
using Brivivel.Report.Models;

namespace Brivivel.Report.Extensions
{
	public static class SiteUrlsExtensions
	{
		/// <summary>
		/// No route values are added, so the URL names only the action.
		/// </summary>
		public static string _UserReports( this SiteUrls siteUrls )
		{
			return CachedUrlHelper.Action( "_UserReports", "Report", RouteRegistration.Area );
		}

		public static string _ReportList( this SiteUrls siteUrls, ReportType reportType )
		{
			// The enum value itself is stored, so route generation renders it by name, for example
			// Daily or Weekly.
			var routeValues = new System.Web.Routing.RouteValueDictionary();

			routeValues.Add( "reportType", reportType );

			return CachedUrlHelper.Action( "_ReportList", "Report", RouteRegistration.Area, routeValues );
		}

		/// <summary>
		/// The method name differs from the action: this targets _Detail.
		/// </summary>
		public static string _ReportDetail( this SiteUrls siteUrls, long reportId )
		{
			var routeValues = new System.Web.Routing.RouteValueDictionary();

			routeValues.Add( "reportId", reportId );

			return CachedUrlHelper.Action( "_Detail", "Report", RouteRegistration.Area, routeValues );
		}

		public static string _UpdateReportSubject( this SiteUrls siteUrls, long reportId )
		{
			var routeValues = new System.Web.Routing.RouteValueDictionary();

			routeValues.Add( "reportId", reportId );

			return CachedUrlHelper.Action( "_UpdateSubject", "Report", RouteRegistration.Area, routeValues );
		}

		public static string _UpdateReportBody( this SiteUrls siteUrls, long reportId )
		{
			var routeValues = new System.Web.Routing.RouteValueDictionary();

			routeValues.Add( "reportId", reportId );

			return CachedUrlHelper.Action( "_UpdateBody", "Report", RouteRegistration.Area, routeValues );
		}

		public static string _UploadReportAttachments( this SiteUrls siteUrls, long reportId )
		{
			var routeValues = new System.Web.Routing.RouteValueDictionary();

			routeValues.Add( "reportId", reportId );

			return CachedUrlHelper.Action( "_UploadAttachments", "Report", RouteRegistration.Area, routeValues );
		}

		/// <summary>
		/// When attachmentId is null, the key is left out entirely and the URL carries only
		/// reportId.
		/// </summary>
		public static string _RemoveReportAttachment( this SiteUrls siteUrls, long reportId, long? attachmentId = null )
		{
			var routeValues = new System.Web.Routing.RouteValueDictionary();

			routeValues.Add( "reportId", reportId );

			if( attachmentId.HasValue )
			{
				routeValues.Add( "attachmentId", attachmentId );
			}

			return CachedUrlHelper.Action( "_RemoveAttachment", "Report", RouteRegistration.Area, routeValues );
		}

		public static string _UpdateReportAuditor( this SiteUrls siteUrls, long reportId )
		{
			var routeValues = new System.Web.Routing.RouteValueDictionary();

			routeValues.Add( "reportId", reportId );

			return CachedUrlHelper.Action( "_UpdateAuditor", "Report", RouteRegistration.Area, routeValues );
		}

		public static string _AddReportReceivers( this SiteUrls siteUrls, long reportId )
		{
			var routeValues = new System.Web.Routing.RouteValueDictionary();

			routeValues.Add( "reportId", reportId );

			return CachedUrlHelper.Action( "_AddReceivers", "Report", RouteRegistration.Area, routeValues );
		}

		/// <summary>
		/// Same optional pattern as _RemoveReportAttachment: a null receiverId adds no key. Here
		/// .Value is stored, not the nullable.
		/// </summary>
		public static string _RemoveReportReceiver( this SiteUrls siteUrls, long reportId, long? receiverId = null )
		{
			var routeValues = new System.Web.Routing.RouteValueDictionary();

			routeValues.Add( "reportId", reportId );

			if( receiverId != null )
			{
				routeValues.Add( "receiverId", receiverId.Value );
			}

			return CachedUrlHelper.Action( "_RemoveReceiver", "Report", RouteRegistration.Area, routeValues );
		}

		/// <summary>
		/// Targets the _Delete action, so the extension name and action name differ.
		/// </summary>
		public static string _DeleteReport( this SiteUrls siteUrls, long reportId )
		{
			var routeValues = new System.Web.Routing.RouteValueDictionary();

			routeValues.Add( "reportId", reportId );

			return CachedUrlHelper.Action( "_Delete", "Report", RouteRegistration.Area, routeValues );
		}
	}
}
