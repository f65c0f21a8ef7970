/*
 * Renders the content embedded in an advertising slot: the id from the query string goes to the
 * injected service, and whatever it returns becomes the view model.
 */
using System.Web;
using System.Web.Mvc;
using Brivivel.Core.Components.Advertisements;
using Brivivel.Core.Components.SiteSetting;
using Brivivel.Core.Security.Authorize;
using Brivivel.Environment;

namespace Brivivel.Web.Controllers
{
	[UserAuthorize]
	public class AdvertisingController:Controller
	{
		public AdvertisingService advertisingService { get; set; }

		/// <summary>
		/// 嵌入广告位中的内容
		/// </summary>
		/// <param name="advertisingId"></param>
		/// <returns></returns>
		[HttpGet]
		public ActionResult _AdvertisingPosition(long advertisingId)
		{
			
			return View(advertisingService.GetAdvertising(advertisingId));
		}

	}
}
