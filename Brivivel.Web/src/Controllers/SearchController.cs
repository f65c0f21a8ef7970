/*
 * Provides the site's quick-search entry points: a menu that the navigation manager builds from
 * the QuickSearch menu name, and a user quick search that passes the keyword to the user searcher
 * across all users.
 */
using System.Linq;
using System.Web.Mvc;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Users.Search;
using Brivivel.Core.Security.Authorize;
using Brivivel.Database.Paging;
using Brivivel.UI.Navigations;
using Brivivel.Core.UI;

namespace Brivivel.Web.Controllers
{
	/// <summary>
	/// 站内搜索
	/// </summary>
	[UserAuthorize]
	public class SearchController : Controller
	{
		public UserService userService { get; set; }

		public UserSearcher userSearcher { get; set; }

		public NavigationManager navigationManager { get; set; }

		/// <summary>
		/// 快速搜索菜单（用户，留言，文章）
		/// </summary>
		/// <returns></returns>
		public ViewResult _QuickSearch()
		{
			var items = navigationManager.BuildMenu(MenuNames.Instance().QuickSearch(), null);
			return View(items);
		}


		/// <summary>
		/// 用户快速搜索
		/// </summary>
		/// <returns></returns>
		[HttpGet]
		public ActionResult _UserQuickSearch(string keyword)
		{
			PagingDataSet<User> result = userSearcher.Search(keyword, UserSearchRange.All, 5);
			// The keyword is echoed to the view through ViewData so the view can show it next to
			// the results.
			ViewData["keyword"] = keyword;
			return View(result);
		}

	}
}
