/*
 * Serves the admin screens and AJAX endpoints for recommended items, plus two public-facing list
 * views, with every data call going through the shared recommendService. The management flow runs
 * like this: the list views load items with GetTops, the GET editor builds a RecommendItemVM for
 * either an existing or a new item, and the POST editor maps that view model back onto a
 * RecommendItem and creates or updates it. Deletion and reordering are separate JSON posts. Every
 * management action first checks that the current user is an administrator and only then calls the
 * service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autofac;
using Brivivel.Core;
using Brivivel.Core.Components;
using Brivivel.Core.Components.Recommend;
using Brivivel.Core.ViewModels;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.Components.Users;
using System.Web.Mvc;

namespace Brivivel.Web.Controllers
{
    /// <summary>
    /// The class attribute applies to every action, including the two list actions at the end,
    /// which have no administrator check of their own.
    /// </summary>
    [UserAuthorize]
    public class RecommendController : Controller
    {
        #region 属性
        /// <summary>
        /// Public and settable so it can be assigned from outside the controller; every action
        /// dereferences it, so it must be set before any request is handled.
        /// </summary>
        public RecommendService recommendService { get; set; }
        #endregion

        [HttpGet]
        public ActionResult _ManageRecommendItems(string recommendTypeId,int count = 10, bool showButton = true)
        {
            if (!Authorizer.Instance().IsAdministrator(UserContext.CurrentUser.UserId))
                return this.NoPermissionResult();

            // Passing int.MaxValue fetches every item of the type; count is only handed to the
            // view and does not limit this query.
            IEnumerable<RecommendItem> recommendItems = recommendService.GetTops(int.MaxValue,recommendTypeId);
            ViewData["RecommendType"] = recommendService.GetRecommendType(recommendTypeId);
            ViewData["count"] = count;
            ViewData["showButton"] = showButton;
            return View(recommendItems);
        }

        /// <summary>
        /// 用于成功编辑推荐之后的刷新
        /// </summary>
        /// <param name="recommendTypeId"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult _recommendItemPartial(string recommendTypeId)
        {
            if (!Authorizer.Instance().IsAdministrator(UserContext.CurrentUser.UserId))
                return this.NoPermissionResult();

            // The limit of 9999 is effectively "all items" for the partial refresh shown after an
            // edit.
            IEnumerable<RecommendItem> recommendItems = recommendService.GetTops(9999,recommendTypeId);
            ViewData["RecommendType"] = recommendService.GetRecommendType(recommendTypeId);
            return View(recommendItems);
        }

        [HttpGet]
        public JsonResult GetRecommendItem(long itemId, string itemName,string recommendTypeId)
        {
            if (!Authorizer.Instance().IsAdministrator(UserContext.CurrentUser.UserId))
                return this.NoPermissionResult() as JsonResult;

            RecommendItem recommendItem = null;
            // An itemId of zero or less skips the lookup, so the JSON carries a null item, logo id
            // 0 and a null ExpiredDate.
            if (itemId > 0)
                recommendItem = recommendService.Get(itemId, recommendTypeId);
            RecommendType recommendType = recommendService.GetRecommendType(recommendTypeId);
            return Json(new
            {
                RecommendItem = recommendItem,
                HasFeaturedImage = recommendType.HasFeaturedImage,
                LogoSrc = SiteUrls.Instance().RecommendItemLogo(recommendItem == null ? 0 : recommendItem.FeaturedImage, "Small", true),
                ExpiredDate = recommendItem == null ? null : (recommendItem.ExpiredDate == null ? null : recommendItem.ExpiredDate.Value.ToUserDateString(false))
            },JsonRequestBehavior.AllowGet);
        }

        #region ActionResult
        [HttpGet]
        public ActionResult _EditRecommendItem(string tenantTypeId = null, long itemId = 0, string recommendItemName = null, string recommendTypeId = null, long recommendId = 0, long userId = 0, bool showInList = true,string url="")
        {
            if (!Authorizer.Instance().IsAdministrator(UserContext.CurrentUser.UserId))
                return this.NoPermissionResult();

            RecommendItem recommendItem = null;
            RecommendItemVM recommendItemVM = new RecommendItemVM();

            // A positive recommendId means editing a stored recommendation; otherwise the form is
            // built from itemId and a recommendation type.
            if (recommendId > 0)
            {
                recommendItem = recommendService.Get(recommendId);

                // Returns 404 before any ViewData is set when the id matches nothing.
                if (recommendItem == null)
                    return HttpNotFound();
                this.ViewData["RecommendTypeId"] = recommendItem.RecommendTypeId;
                RecommendType recommendType = recommendService.GetRecommendType(recommendItem.RecommendTypeId);
                this.ViewData["RecommendTypeName"] = recommendType.Name;
                this.ViewData["HasFeaturedImage"] = recommendType.HasFeaturedImage;
                recommendItemVM = recommendItem.AsRecommendItemVM();
            }
            else
            {
                // The type dropdown is offered only in the "new" path; an existing recommendation
                // keeps its type.
                IEnumerable<RecommendType> recommendTypes = recommendService.GetRecommendTypes();
                this.ViewData["RecommendTypes"] = new SelectList(recommendTypes, "Id", "Name");

                // With no type given, the first type is used; for example, types [A, B] and
                // recommendTypeId null select A. If no types exist and none is given, the view
                // model stays the empty default and no type ViewData is set.
                if (recommendTypes != null && recommendTypes.Count() > 0 && string.IsNullOrEmpty(recommendTypeId))
                    recommendTypeId = recommendTypes.First().Id;
                if (!string.IsNullOrEmpty(recommendTypeId))
                {
                    recommendItem = recommendService.Get(itemId, recommendTypeId);
                    RecommendType recommendType = recommendService.GetRecommendType(recommendTypeId);
                    this.ViewData["HasFeaturedImage"] = recommendType.HasFeaturedImage;
                    this.ViewData["RecommendTypeName"] = recommendType.Name;
                    this.ViewData["RecommendTypeId"] = recommendType.Id;

                    // An item is treated as already recommended only if the lookup found one with
                    // a positive ItemId; anything else falls through to a fresh prefilled item.
                    if (recommendItem != null && recommendItem.ItemId > 0)
                    {
                        recommendItemVM = recommendItem.AsRecommendItemVM();
                    }
                    else
                    {
                        // The new item takes its name, target id, tenant type, user and link from
                        // the query string and has no expiry.
                        recommendItem = RecommendItem.New();
                        recommendItem.ItemName = recommendItemName;
                        recommendItem.ItemId = itemId;
                        recommendItem.TenantTypeId = tenantTypeId;
                        recommendItem.ExpiredDate = null;
                        recommendItem.UserId = userId;
                        recommendItem.LinkAddress = url;
                        recommendItemVM = recommendItem.AsRecommendItemVM();
                    }
                }
            }
            ViewData["url"] = url;
            return View(recommendItemVM);
        }
        #endregion ActionResult

        #region Json
        [HttpPost]
        public JsonResult _EditRecommendItem(RecommendItemVM recommendItemVM)
        {
            if (!Authorizer.Instance().IsAdministrator(UserContext.CurrentUser.UserId))
                return this.NoPermissionResult() as JsonResult;

            RecommendItem recommendItem = null;

            // An Id of 0 marks a new recommendation; any other Id reloads the stored one so
            // unmapped fields keep their stored values.
            if(recommendItemVM.Id == 0)
                recommendItem = RecommendItem.New();
            else
                recommendItem = recommendService.Get(recommendItemVM.Id);
            // The posted expiry is converted to UTC before storing; a missing date clears any
            // existing expiry.
            if (recommendItemVM.ExpiredDate != null)
                recommendItem.ExpiredDate = recommendItemVM.ExpiredDate.Value.ToUniversalTime();
            else
                recommendItem.ExpiredDate = null;
            recommendItem.FeaturedImage = recommendItemVM.FeaturedImage;
            recommendItem.UserId = recommendItemVM.UserId;
            recommendItem.IsLink = recommendItemVM.IsLink;
            recommendItem.ItemName = recommendItemVM.ItemName;
            // The referrer is always overwritten with the administrator making this request,
            // whatever the form posted.
            recommendItem.ReferrerId = UserContext.CurrentUser.UserId;
            recommendItem.ReferrerName = UserContext.CurrentUser.TrueName;
            recommendItem.ItemId = recommendItemVM.ItemId;
            recommendItem.TenantTypeId = recommendItemVM.TenantTypeId;
            recommendItem.RecommendTypeId = recommendItemVM.RecommendTypeId;
            // A null link is stored as an empty string.
            recommendItem.LinkAddress = recommendItemVM.LinkAddress??string.Empty;

            if (recommendItemVM.Id == 0)
            {
                // Create reports success as a bool, and only a true result returns the
                // "recommended" message here; the update path returns the edit message without
                // checking a result.
                if (recommendService.Create(recommendItem))
                    return Json(new SystemMessageData(SystemMessageType.Success, "推荐成功"));
            }
            else
                recommendService.Update(recommendItem);
            return Json(new SystemMessageData(SystemMessageType.Success, "编辑成功"));
        }

        [HttpPost]
        public JsonResult _DeleteRecommendItem(long recommendId)
        {
            if (!Authorizer.Instance().IsAdministrator(UserContext.CurrentUser.UserId))
                return this.NoPermissionResult() as JsonResult;
            
            // Only the recommendation id is needed; the response reports success after the call
            // returns.
            recommendService.Delete(recommendId);
            return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
        }

        [HttpPost]
        public JsonResult _ChangeRecommendDisplayOrder(long id, long referenceId)
        {
            if (!Authorizer.Instance().IsAdministrator(UserContext.CurrentUser.UserId))
                return this.NoPermissionResult() as JsonResult;

            // Both ids go to the service, which reorders the item relative to the reference item.
            recommendService.ChangeDisplayOrder(id, referenceId);
            return Json(new SystemMessageData(SystemMessageType.Success, "交换成功"));
        }
        #endregion

        #region 推荐列表
        [HttpGet]
        public ActionResult GetRecommendItemImage(int count = 10, string recommendTypeId = null, int width = 320, int height = 240, string imageSize = null)
        {
            // Here count does limit the query, unlike in the manage view; a null recommendTypeId
            // is passed to GetTops unchanged.
            IEnumerable<RecommendItem> recommendItems = recommendService.GetTops(count,recommendTypeId);
            ViewData["count"] = count;
            ViewData["recommendTypeId"] = recommendTypeId;
            // Width, height and imageSize are not used in the query and go only to the view for
            // rendering.
            ViewData["width"] = width;
            ViewData["height"] = height;
            ViewData["imageSize"] = imageSize;
            return View(recommendItems);
        }

        [HttpGet]
        public ActionResult GetRecommendItemText(int count = 10, string recommendTypeId = null,  bool showDate = false)
        {
            // Same query as the image list; showDate only controls what the view renders.
            IEnumerable<RecommendItem> recommendItems = recommendService.GetTops(count, recommendTypeId);
            ViewData["count"] = count;
            ViewData["recommendTypeId"] = recommendTypeId;
            ViewData["showDate"] = showDate;
            return View(recommendItems);
        }

        #endregion
    }

}
