/*
 * Lets the current user toggle a favorite on any object identified by an object id and a tenant
 * type id, and renders that user's favorites. The toggle first asks the service whether the object
 * is already favorited, then either cancels or adds it, so one action both adds and removes.
 */
using System.Web;
using System.Web.Mvc;
using Brivivel.Core;
using Brivivel.Core.Components.Favorites;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.Paging;

namespace Brivivel.Web.Controllers
{
	/// <summary>
	/// 全站收藏功能的显示入口
	/// </summary>
	[UserAuthorize]
	public class FavoriteController:Controller
	{
		public FavoriteService favoriteService { get; set; }

		/// <summary>
		/// 收藏
		/// </summary>
		/// <returns></returns>
		[HttpPost]
		public JsonResult _Favorite(long objectId,string tenantTypeId,string favoriteItemKey)
		{
			long currentUserId = UserContext.CurrentUser.UserId;
			if (favoriteService.IsFavorited(currentUserId,objectId,tenantTypeId))
			{
				favoriteService.CancelFavorite(currentUserId, objectId, tenantTypeId,favoriteItemKey);
				return Json(new SystemMessageData(SystemMessageType.SUCCESS, "取消收藏成功"));
			}
			else
			{
				favoriteService.Favorite(currentUserId, objectId, tenantTypeId,favoriteItemKey);
				return Json(new SystemMessageData(SystemMessageType.SUCCESS, "收藏成功"));	
			}
		}


		/// <summary>
		/// 我的收藏
		/// </summary>
		/// <returns></returns>
		public ActionResult _MyFavorites()
		{
			return View();
		}

		/// <summary>
		/// 我的收藏|用户空间下的我的收藏
		/// </summary>
		/// <returns></returns>
		public ActionResult _FavoriteList(int pageIndex=1)
		{
			// The page size is fixed at 10, and the list always belongs to the signed-in user,
			// whatever page is requested.
			PagingDataSet<Favorite> result = favoriteService.GetPagingFavorites(UserContext.CurrentUser.UserId, null, 10, pageIndex);
			return View(result);
		}
	}
}
