/*
 * Backs the operations pages of the control panel for tags, announcements, advertisements,
 * recommended items and points. GET actions query the injected services and pass the results to a
 * view, with filter values and select lists in ViewData. POST actions return a SystemMessageData
 * as JSON. Editing follows one pattern: an Id above zero means load the stored entity and
 * overwrite its fields, otherwise build a new one, and the same test then picks the service's
 * update or create call. Form dates are turned to UTC before saving, and advertisement dates are
 * turned back to local time for editing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using Brivivel.Web;
using Brivivel.Core.Components.Advertisements;
using Brivivel.Core.Components.Announcements;
using Brivivel.Database.Paging;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Recommend;
using Brivivel.Core.ViewModels;
using Brivivel.Core.Components.Points;
using Brivivel.Core.Components.SiteSetting;
using Brivivel.Core.Components.Points.Models;
using Brivivel.Core.Components.Tags;
using Brivivel.Core;
using Brivivel.Core.Components.Teams;
using Brivivel.Core.Components.Users;

namespace Brivivel.ControlPanel.Controllers
{
    /// <summary>
    /// AdminAuthorize is applied at class level, so every action below shares it, along with the
    /// page title attribute.
    /// </summary>
    [AdminAuthorize]
    [Brivivel.Mvc.Page.PageTitle("运营管理")]
    public class OperationController : Controller
    {
        #region  装配件
        /// <summary>
        /// The service properties are public and settable so they can be assigned from outside.
        /// Nothing in this controller assigns them, and each action dereferences the ones it uses
        /// without a null check.
        /// </summary>
        public AdvertisingService advertisingService { get; set; }
        public AnnouncementService announcementService { get; set; }
        public OrganizationService organizationService { get; set; }
        public RecommendService recommendService { get; set; }
        public PointService pointService { get; set; }
        /// <summary>
        /// Holds the site-wide PointSettings. The points pages read it, and _EditPointSetting
        /// replaces it wholesale.
        /// </summary>
        public ISettingsManager<PointSettings> settingsManager { get; set; }
        public TagService tagService { get; set; }
        #endregion

        //
        // GET: /Operation/ManageTags
        [HttpGet]
        public ActionResult ManageTags(string keyword)
        {
            // keyword is passed straight through, so how null or empty keywords filter is decided
            // by TagService.Gets.
            IEnumerable<Core.Components.Tags.Tag> tags = tagService.Gets(keyword);
            return View(tags);
        }
        /// <summary>
        /// 新增/编辑标签
        /// </summary>
        /// <param name="tagId"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult EditTag(long tagId = 0, long parentId = 0)
        {
            TagVM viewModel = new TagVM();
            // tagId 0, the default, means a new tag, so the view gets an empty TagVM.
            if (tagId > 0)
            {
                Core.Components.Tags.Tag tag = tagService.Get(tagId);
                if (tag == null)
                {
                    // A positive id with no stored tag yields a 404 instead of an empty form.
                    return HttpNotFound();
                }
                viewModel.Id = tag.Id;
                viewModel.TagName = tag.TagName;
                viewModel.Description = tag.Description;
                viewModel.Logo = tag.Logo;
                viewModel.ParentId = tag.ParentId;
            }
            return View(viewModel);
        }
        [HttpPost]
        public JsonResult EditTag(TagVM tagVM)
        {
            // Starts with a fresh Tag for creation. For an edit it is replaced by the stored tag,
            // so fields not copied below keep their saved values.
            Core.Components.Tags.Tag tag = new Core.Components.Tags.Tag();
            if (tagVM.Id > 0)
            {
                tag = tagService.Get(tagVM.Id);
            }
            tag.TagName = tagVM.TagName;
            tag.Logo = tagVM.Logo;
            tag.Description = tagVM.Description;
            tag.ParentId = tagVM.ParentId;
            // DateCreated is set to the current UTC time on both create and update.
            tag.DateCreated = DateTime.UtcNow;
            // The same Id test as above decides between UpdateTag and CreateTag, so the loaded or
            // new entity and the service call always agree.
            if (tagVM.Id > 0)
            {
                tagService.UpdateTag(tag);
                return Json(new SystemMessageData(SystemMessageType.Success, "编辑成功"));
            }
            else
            {
                tagService.CreateTag(tag);
                return Json(new SystemMessageData(SystemMessageType.Success, "创建成功"));
            }
        }
        /// <summary>
        /// 删除标签
        /// </summary>
        public JsonResult _DeleteTag(IEnumerable<long> tagId)
        {
            // Ids are handled in the order sent. A tag with child tags stops the loop and returns
            // an error, and any tags before it in the list have already been deleted. Example: for
            // ids [5, 7] where 7 has children, 5 is deleted and then failure is reported.
            foreach (var item in tagId)
            {
                var childTag = tagService.GetChildTags(item);
                // A null result from GetChildTags is treated the same as having no children.
                if (childTag != null && childTag.Count() > 0)
                {
                    return Json(new SystemMessageData(SystemMessageType.Error, "删除失败，标签包含子标签，不允许被删除"));
                }
                tagService.DeleteTag(item);
            }
            return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
        }
        /// <summary>
        /// 验证名称是否存在
        /// </summary>
        /// <param name="tagName"></param>
        /// <returns></returns>
        [HttpGet]
        public JsonResult ValidateTagName(string tagName)
        {
            string tip = string.Empty;
            // A tag found for this name means the name is taken.
            var tag = tagService.Get(tagName);
            if (tag != null)
            {
                tip = "该标签名称已存在";
            }
            else
            {
                // The response is JSON true when the name is free and the message string when it
                // is taken, so a client tells the cases apart by type. AllowGet is needed because
                // MVC's JsonResult refuses GET requests by default.
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            return Json(tip, JsonRequestBehavior.AllowGet);
        }
        #region  公共维护
        /// <summary>
        /// 管理公告
        /// </summary>
        /// <param name="keyword"></param>
        /// <param name="startDate_Expired"></param>
        /// <param name="endDate_Expired"></param>
        /// <param name="startDate_Update"></param>
        /// <param name="endDate_Update"></param>
        /// <param name="status"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult ManageAnnouncements(string keyword, DateTime? startDate_Expired, DateTime? endDate_Expired, DateTime? startDate_Update, DateTime? endDate_Update, Core.Components.Announcements.Announcement_Status? status, int pageSize = 20, int pageIndex = 1)
        {
            // All filters and paging go to the service unchanged; pageSize defaults to 20 and
            // pageIndex to 1.
            var announcements = announcementService.GetAnnouncements(keyword, startDate_Expired, endDate_Expired, startDate_Update, endDate_Update, status, pageSize, pageIndex);
            // Each filter value is put back into ViewData for the view alongside the paged result.
            ViewData["keyword"] = keyword;
            ViewData["startDate_Expired"] = startDate_Expired;
            ViewData["endDate_Expired"] = endDate_Expired;
            ViewData["startDate_Update"] = startDate_Update;
            ViewData["endDate_Update"] = endDate_Update;
            ViewData["status"] = status;
            return View(announcements);
        }
        /// <summary>
        /// 删除公告
        /// </summary>
        /// <param name="announcementId"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _DeleteAnnouncement(IEnumerable<long> announcementId)
        {
            // Deletes each id in turn with no check here; an empty list still reports success.
            foreach (var id in announcementId)
            {
                announcementService.Delete(id);
            }
            return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
        }
        /// <summary>
        /// 手动设置公告过期
        /// </summary>
        /// <param name="announcementId"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _ChangeToExpired(IEnumerable<long> announcementId)
        {
            foreach (var id in announcementId)
            {
                // Same loop as deletion: every id is passed to ChangeToExpired, and success is
                // reported whatever the count.
                announcementService.ChangeToExpired(id);
            }
            return Json(new SystemMessageData(SystemMessageType.Success, "设置成功"));
        }
        /// <summary>
        /// 排序公告
        /// </summary>
        /// <param name="id"></param>
        /// <param name="referenceId"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _ChangeAnnouncementDisplayOrder(long id, long referenceId)
        {
            // Moves id relative to referenceId. How the two display orders change is left to
            // AnnouncementService.ChangeDisplayOrder.
            announcementService.ChangeDisplayOrder(id, referenceId);
            return Json(new SystemMessageData(SystemMessageType.Success, "交换成功"));
        }
        /// <summary>
        /// 编辑公告
        /// </summary>
        /// <param name="announcementId"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult EditAnnouncement(long announcementId = 0)
        {
            var vm = new AnnouncementVM();

            // As with tags, id 0 opens a blank form and an unknown positive id gives a 404.
            if (announcementId > 0)
            {
                var announcement = announcementService.Get(announcementId);
                if (announcement == null)
                {
                    return HttpNotFound();
                }
                vm.Id = announcement.Id;
                vm.Subject = announcement.Subject;
                vm.Body = announcement.Body;
                vm.Url = announcement.Url;
                if (announcement.DateExpired.HasValue)
                {
                    vm.DateExpired = announcement.DateExpired;
                }
                else
                {
                    vm.DateExpired = null;
                }
            }
            return View(vm);
        }
        [HttpPost]
        public JsonResult EditAnnouncement(AnnouncementVM announcementVM)
        {
            // AsAnnouncement loads or creates the entity with the same Id test used below, so a
            // loaded announcement is updated and a new one is created.
            var announcement = AsAnnouncement(announcementVM);
            if (announcementVM.Id > 0)
            {
                announcementService.Update(announcement);
                return Json(new SystemMessageData(SystemMessageType.Success, "编辑成功"));
            }
            else
            {
                announcementService.Create(announcement);
                return Json(new SystemMessageData(SystemMessageType.Success, "创建成功"));
            }
        }
        /// <summary>
        /// Maps the view model onto an Announcement. An existing Id loads the stored entity, so its
        /// author and owner fields are kept. A new one gets the current user as author, the company
        /// from OrganizationService as owner, and the organization tenant type.
        /// </summary>
        public Announcement AsAnnouncement(AnnouncementVM announcementVM)
        {
            Announcement announcement;
            if (announcementVM.Id > 0)
            {
                announcement = announcementService.Get(announcementVM.Id);
            }
            else
            {
                announcement = new Announcement();
                announcement.UserId = UserContext.CurrentUser.UserId;
                announcement.OwnerId = organizationService.GetCompany().Id;
                announcement.TenantTypeId = Core.Components.Organizations.TenantTypeIdsExtensions.Organization(Core.TenantTypes.TenantTypeIds.Instance());
            }
            announcement.Subject = announcementVM.Subject;
            // Extra chooses what the announcement carries. Enable keeps neither body nor link,
            // Text keeps only the body, and any other value keeps only the Url. The unused field
            // is always cleared to an empty string, and a null posted value also becomes an empty
            // string.
            if (announcementVM.Extra == Extra.Enable)
            {
                announcement.Body = string.Empty;
                announcement.Url = string.Empty;
            }
            else if (announcementVM.Extra == Extra.Text)
            {
                announcement.Body = announcementVM.Body ?? string.Empty;
                announcement.Url = string.Empty;
            }
            else
            {
                announcement.Body = string.Empty;
                announcement.Url = announcementVM.Url ?? string.Empty;
            }
            if (announcementVM.DateExpired.HasValue)
            {
                // ToUniversalTime treats a posted date of unspecified kind as local server time,
                // so the stored value is UTC.
                announcement.DateExpired = announcementVM.DateExpired.Value.ToUniversalTime();
            }
            else
            {
                announcement.DateExpired = null;
            }
            return announcement;
        }
        #endregion
        /// <summary>
        /// 管理广告
        /// </summary>
        /// <param name="positionId"></param>
        /// <param name="startDate"></param>
        /// <param name="endDate"></param>
        /// <param name="isExpired"></param>
        /// <param name="isEnable"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        public ActionResult ManageAdvertisings(string positionId, DateTime? startDate, DateTime? endDate, bool? isExpired, bool? isEnable, int pageSize = 20, int pageIndex = 1)
        {
            // The first argument is passed as null; the other filters and paging come from the
            // query string.
            var advertisings = advertisingService.GetAdvertisingsForAdmin(null, positionId, startDate, endDate, isExpired, isEnable, pageSize, pageIndex);
            // The SelectList uses each position's Id as value and Description as text, and marks
            // positionId as selected.
            ViewData["positionId"] = new SelectList(advertisingService.GetPositionsForAdmin(), "Id", "Description", positionId);
            ViewData["startDate"] = startDate;
            ViewData["endDate"] = endDate;
            // These lists use the strings "true" and "false" as values so a chosen item binds back
            // to the bool? parameters.
            ViewData["isExpired"] = new List<SelectListItem>()
                                    {
                                        new SelectListItem(){Text="已过期",Value="true"},
                                        new SelectListItem(){Text="未过期",Value="false"}
                                    };
            ViewData["isEnable"] = new List<SelectListItem>()
                                    {
                                        new SelectListItem(){Text="是",Value="true"},
                                        new SelectListItem(){Text="否",Value="false"}
                                    };
            return View(advertisings);
        }
        /// <summary>
        /// 编辑广告
        /// </summary>
        /// <param name="advertisingId"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult EditAdvertising(long advertisingId = 0)
        {
            var vm = new AdvertisingVM();
            // New advertisements default to enabled.
            vm.IsEnable = true;
            if (advertisingId > 0)
            {
                var advertising = advertisingService.GetAdvertising(advertisingId);
                if (advertising == null)
                {
                    return HttpNotFound();
                }
                vm.Id = advertising.Id;
                vm.Name = advertising.Name;
                vm.Body = advertising.Body;
                // Stored dates are UTC. They are shown here in local time and turned back by
                // AsAdvertising on save, so an unchanged date keeps the same instant.
                vm.StartDate = advertising.StartDate.HasValue ? advertising.StartDate.Value.ToLocalTime() : (DateTime?)null;
                vm.EndDate = advertising.EndDate.HasValue ? advertising.EndDate.Value.ToLocalTime() : (DateTime?)null;
                vm.IsEnable = advertising.IsEnable;
                // The view model gets only the ids of the advertisement's positions. The full list
                // of choices goes through ViewData below.
                vm.PositionIds = advertisingService.GetPositionsByAdvertisingId(advertising.Id).Select(n => n.Id);
            }
            // The position choices are loaded with these arguments for both new and existing
            // advertisements.
            ViewData["advertisingPosition"] = advertisingService.GetPositionsForAdmin(null, 0, 0, true);
            return View(vm);
        }
        [HttpPost]
        public JsonResult EditAdvertising(AdvertisingVM advertisingVM)
        {
            // Position ids are not set on the entity; they are passed to the service call beside
            // it.
            var advertising = AsAdvertising(advertisingVM);
            if (advertisingVM.Id > 0)
            {
                advertisingService.UpdateAdvertising(advertising, advertisingVM.PositionIds);
                return Json(new SystemMessageData(SystemMessageType.Success, "编辑成功"));
            }
            else
            {
                advertisingService.CreateAdvertising(advertising, advertisingVM.PositionIds);
                return Json(new SystemMessageData(SystemMessageType.Success, "创建成功"));
            }
        }
        [HttpPost]
        public JsonResult _DeleteAdvertising(IEnumerable<long> advertisingId)
        {
            // Deletes each id in order and reports success for any list, including an empty one.
            foreach (var id in advertisingId)
            {
                advertisingService.DeleteAdvertising(id);
            }
            return Json(new SystemMessageData(SystemMessageType.Success, "删除成功"));
        }
        [HttpPost]
        public JsonResult _ChangeAdvertisingDisplayOrder(long id, long referenceId)
        {
            // Reordering works like announcements but goes to
            // AdvertisingService.ChangeDisplayOrder.
            advertisingService.ChangeDisplayOrder(id, referenceId);
            return Json(new SystemMessageData(SystemMessageType.Success, "交换成功"));
        }
        [HttpPost]
        public JsonResult _SetAdvertisingStatus(long advertisingId, bool isEnable)
        {
            // IsEnable is taken from the posted flag, so this one action both enables and
            // disables.
            advertisingService.SetAdvertisingStatus(advertisingId, isEnable);
            return Json(new SystemMessageData(SystemMessageType.Success, "设置成功"));
        }
        /// <summary>
        /// Builds the Advertising to save. An existing Id loads the stored entity; otherwise
        /// Advertising.New() supplies one and TextStyle starts as an empty string. Name, dates,
        /// Body and IsEnable are then overwritten from the form, and a missing date is saved as
        /// null rather than kept.
        /// </summary>
        private Core.Components.Advertisements.Advertising AsAdvertising(AdvertisingVM advertisingVM)
        {
            Core.Components.Advertisements.Advertising advertising;
            if (advertisingVM.Id > 0)
            {
                advertising = advertisingService.GetAdvertising(advertisingVM.Id);
            }
            else
            {
                advertising = Core.Components.Advertisements.Advertising.New();
                advertising.TextStyle = string.Empty;
            }
            advertising.Name = advertisingVM.Name;
            if (advertisingVM.StartDate.HasValue)
            {
                advertising.StartDate = advertisingVM.StartDate.Value.ToUniversalTime();
            }
            else
            {
                advertising.StartDate = null;
            }
            if (advertisingVM.EndDate.HasValue)
            {
                advertising.EndDate = advertisingVM.EndDate.Value.ToUniversalTime();
            }
            else
            {
                advertising.EndDate = null;
            }
            advertising.Body = advertisingVM.Body;
            advertising.IsEnable = advertisingVM.IsEnable;
            return advertising;
        }
        /// <summary>
        /// 管理推荐项目
        /// </summary>
        /// <param name="tenantTypeId"></param>
        /// <param name="recommendTypeId"></param>
        /// <param name="startDate_Expired"></param>
        /// <param name="endDate_Expired"></param>
        /// <param name="pageSize"></param>
        /// <param name="pageIndex"></param>
        /// <returns></returns>
        [HttpGet]
        public ActionResult ManageRecommendItems(string tenantTypeId, string recommendTypeId, System.DateTime? startDate_Expired = null, System.DateTime? endDate_Expired = null, int pageSize = 20, int pageIndex = 1)
        {
            // Items are filtered by tenant type, recommendation type and expiry range, and paged
            // like the other lists.
            var recommendItems = recommendService.GetsForAdmin(tenantTypeId, recommendTypeId, startDate_Expired, endDate_Expired, pageSize, pageIndex);
            var recommendTypes = recommendService.GetRecommendTypes();
            // The type list is built with no selected value.
            ViewData["RecommendTypeId"] = new SelectList(recommendTypes, "Id", "Name");
            ViewData["startDate_Expired"] = startDate_Expired;
            ViewData["endDate_Expired"] = endDate_Expired;
            return View(recommendItems);
        }
        #region 积分相关
        /// <summary>
        /// 积分项目
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult ManagePointItems()
        {
            // The page gets the current point settings and categories alongside the item list.
            ViewData["pointSettings"] = settingsManager.Get();
            ViewData["pointCategories"] = pointService.GetPointCategories();
            var pointItems = pointService.GetPointItems();
            return View(pointItems);
        }
        /// <summary>
        /// 编辑积分项目
        /// </summary>
        /// <param name="itemKey"></param>
        /// <param name="experiencePoints"></param>
        /// <param name="reputationPoints"></param>
        /// <param name="tradePoints"></param>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _EditPointItem(string itemKey, int experiencePoints, int reputationPoints, int tradePoints)
        {
            // The item is loaded by key and only its three point values change; its other fields
            // keep their stored values.
            PointItem pointItem = pointService.GetPointItem(itemKey);
            pointItem.ExperiencePoints = experiencePoints;
            pointItem.ReputationPoints = reputationPoints;
            pointItem.TradePoints = tradePoints;
            pointService.UpdatePointItem(pointItem);
            return Json(new SystemMessageData(SystemMessageType.Success, "修改成功"));
        }
        /// <summary>
        /// 编辑积分设置
        /// </summary>
        /// <returns></returns>
        [HttpGet]
        public ActionResult EditPointSetting()
        {
            ViewData["pointSettings"] = settingsManager.Get();
            // The names of the categories with keys "ExperiencePoints" and "ReputationPoints" are
            // passed to the view separately from the full category list.
            ViewData["experiencePoints"] = pointService.GetPointCategory("ExperiencePoints").CategoryName;
            ViewData["reputationPoints"] = pointService.GetPointCategory("ReputationPoints").CategoryName;
            ViewData["pointCategories"] = pointService.GetPointCategories();
            return View();
        }
        /// <summary>
        /// 编辑积分设置
        /// </summary>
        /// <returns></returns>
        [HttpPost]
        public JsonResult _EditPointSetting()
        {
            // A fresh PointSettings is filled from the form and saved, so it replaces the stored
            // settings. Any property not set here is saved with its default value.
            var pointSettings = new PointSettings();
            pointSettings.ExperiencePointsCoefficient = Request.Form.GetFloat("ExperiencePointsCoefficient");
            pointSettings.ReputationPointsCoefficient = Request.Form.GetFloat("ReputationPointsCoefficient");
            pointSettings.TransactionTax = Request.Form.GetInt("TransactionTax");
            settingsManager.Save(pointSettings);
            // Each category's form fields are named by its CategoryKey plus a suffix. For the key
            // ExperiencePoints, the name is read from "ExperiencePointsCategoryName" and the daily
            // quota from "ExperiencePointsQuotaPerDay".
            foreach (var item in pointService.GetPointCategories())
            {
                // Each category is loaded again by key before its fields are changed and it is
                // saved.
                PointCategory pointCategory = pointService.GetPointCategory(item.CategoryKey);
                if (pointCategory != null)
                {
                    pointCategory.CategoryName = Request.Form[item.CategoryKey + "CategoryName"];
                    pointCategory.Unit = Request.Form[item.CategoryKey + "Unit"];
                    pointCategory.QuotaPerDay = Request.Form.GetInt(item.CategoryKey + "QuotaPerDay");
                    pointCategory.Description = Request.Form[item.CategoryKey + "Description"];
                }
                pointService.UpdatePointCategory(pointCategory);
            }
            return Json(new SystemMessageData(SystemMessageType.Success, "修改成功"));
        }
        #endregion
    }
}
