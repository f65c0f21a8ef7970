/*
 * Serves site announcements as a paged list, as a full list for an embedded item view, and as a
 * detail page that also raises the announcement's hit count through the counting service. Both
 * services are properties set from outside; the controller never assigns them.
 */
using System.Web;
using System.Web.Mvc;
using Brivivel.Core.Components.Announcements;
using Brivivel.Core.Components.Counting;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.Paging;
using Brivivel.UI.Navigations;

namespace Brivivel.Web.Controllers
{
	[UserAuthorize]
	public class AnnouncementController:Controller
	{
		public AnnouncementService announcementService { get; set; }
		public CountService countService { get; set; }

		/// <summary>
		/// 公告列表
		/// </summary>
		/// <returns></returns>
		[HttpGet]
		public ActionResult AnnouncementList(int pageSize = 20, int pageIndex = 1)
		{
			return View(announcementService.GetSiteAnnouncements(pageSize,pageIndex));
		}

		/// <summary>
		/// 公告介绍
		/// </summary>
		/// <param name="announcementId"></param>
		/// <returns></returns>
		public ActionResult AnnouncementDetail(long announcementId)
		{
			var announcement = announcementService.Get(announcementId);
			// Each request to the detail page adds exactly 1 to the hit count, keyed by the
			// announcement tenant type and this id.
			countService.ChangeCount(TenantTypeIds.Instance().Announcement(), announcementId, CountTypes.Instance().HitCount(),  1);
			return View(announcement);
		}

		 /// <summary>
		 /// 系统公告
		 /// </summary>
		 /// <returns></returns>
		public ActionResult _AnnouncementItem()
		{
			// Asking for page 1 with int.MaxValue as the page size puts all announcements on a
			// single page.
			return View(announcementService.GetSiteAnnouncements(int.MaxValue,1));
		}
	}
}
