/*
 * Serves the address book area to signed-in users. AllUsers, MyFollowed and MyFollower page
 * through a recent-workmate search, the users the current user follows, and the users following
 * them. SearchUsers runs a keyword search, _Recommended lists recommended users, and the
 * _EditGroup and _DeleteGroup actions manage the current user's follow groups through
 * categoryService, with Authorizer checks first. The list and search actions render the shared
 * _TabAddressBook view at ten users per page. The list actions also put organizationId, hasMore
 * and pageIndex into ViewData. The service properties are not set in this class and must be
 * assigned before an action calls them.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Mvc;
using Brivivel.Core;
using Brivivel.Core.Components.Categories;
using Brivivel.Core.Components.Following;
using Brivivel.Core.Components.Tags;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Users.Search;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.TenantTypes;
using Brivivel.Database.Paging;
using Brivivel.Core.Components.Organizations;

namespace Brivivel.AddressBook.Controllers
{
    [UserAuthorize]
    public class AddressBookController : Controller
    {
        public CategoryService categoryService { get; set; }
        public FollowService followService { get; set; }
        public UserSearcher userSearcher { get; set; }
        public UserService userService { get; set; }
        public OrganizationService organizationService { get; set; }
        public TagService tagService { get; set; }

        public ActionResult Index()
        {
            return View();
        }

        /// <summary>
        /// 所有人
        /// </summary>
        public ActionResult AllUsers(long? organizationId = null, int pageIndex = 1 )
        {
            // An organizationId that is null, zero or negative, or equal to the company id, falls
            // back to the whole company. For example, null or 0 searches companyId, while any
            // other positive id is passed through unchanged.
            long companyId = organizationService.GetCompanyId();
            var users = userSearcher.Search(searchRange: UserSearchRange.WorkmateRecently,
                organizationId: (organizationId == null || organizationId <= 0 || organizationId == companyId) ? (long?)companyId : organizationId,  
                pageSize: 10, pageIndex: pageIndex);
            // Only a full page of 10 results sets hasMore to 1 so the view can offer the next
            // page; a shorter page or a null result leaves it at 0.
            int hasMore = 0;
            if (users != null && users.Count >= 10)
            {
                hasMore = 1;
            }
            // Null or non-positive ids reach the view as 0, but a company id is passed on as
            // given, unlike the search argument above.
            ViewData["organizationId"] = organizationId > 0 && organizationId != null ? organizationId : 0;
            ViewData["hasMore"] = hasMore;
            ViewData["pageIndex"] = pageIndex;
            return View("_TabAddressBook", users);
        }

        /// <summary>
        /// 我关注的
        /// </summary>
        public ActionResult MyFollowed(long? organizationId = null, int pageIndex = 1)
        {
            long companyId = organizationService.GetCompanyId();
            // Here the company-wide cases map to null instead of companyId, so followService gets
            // no organization argument. Any other id is passed as given.
            var users = followService.GetFollowed(UserContext.CurrentUser.UserId, (organizationId == null || organizationId <= 0 || organizationId == companyId) ? (long?)null : organizationId, 10,
                pageIndex: pageIndex);
            int hasMore = 0;
            if (users != null && users.Count >= 10)
            {
                hasMore = 1;
            }
            ViewData["organizationId"] = organizationId > 0 && organizationId != null ? organizationId : 0;
            ViewData["hasMore"] = hasMore;
            ViewData["pageIndex"] = pageIndex;
            return View("_TabAddressBook", users);
        }

        /// <summary>
        /// 关注我的
        /// </summary>
        public ActionResult MyFollower(long? organizationId = null, int pageIndex = 1)
        {
            long companyId = organizationService.GetCompanyId();
            var users = followService.GetFollower(UserContext.CurrentUser.UserId, (organizationId == null || organizationId <= 0 || organizationId == companyId) ? (long?)null : organizationId, 10, pageIndex);
            int hasMore = 0;
            if (users != null && users.Count >= 10)
            {
                hasMore = 1;
            }
            ViewData["organizationId"] = organizationId > 0 && organizationId != null ? organizationId : 0;
            ViewData["hasMore"] = hasMore;
            ViewData["pageIndex"] = pageIndex;
            return View("_TabAddressBook", users);
        }

        /// <summary>
        /// organizationId and searchRange go through without the company mapping the list actions
        /// use. ToList runs the returned sequence once before the view gets it.
        /// </summary>
        public ActionResult _Recommended(long? organizationId = null, UserSearchRange? searchRange = null)
        {
            var data = userService.GetRecommendedUsers(UserContext.CurrentUser.UserId, organizationId, searchRange).ToList();
            return View(data);
        }

        /// <summary>
        /// 搜索
        /// </summary>
        public ActionResult SearchUsers(string keyword, int pageIndex = 1)
        {
            // With a null or empty keyword no search runs and the view receives a null model. No
            // paging ViewData is set in either case.
            PagingDataSet<User> users = null;
            if (!string.IsNullOrEmpty(keyword))
            {
                users = userSearcher.Search(keyword, pageSize: 10, pageIndex: pageIndex);
            }
            return View("_TabAddressBook", users);
        }

        #region 关注分组

        /// <summary>
        /// A groupId of zero or less yields a new unsaved Category, so the same partial view serves
        /// as the create form. A positive id loads the group and returns 404 if it is missing, or
        /// the no-permission result if FollowGroup_Edit refuses.
        /// </summary>
        [HttpGet]
        public ActionResult _EditGroup(long groupId)
        {
            var userId = UserContext.CurrentUser.UserId;
            var group = new Category();
            if (groupId > 0)
            {
                group = categoryService.Get(groupId);
                if (group == null)
                {
                    return HttpNotFound();
                }
                if (!Authorizer.Instance().FollowGroup_Edit(group))
                {
                    return this.NoPermissionResult();
                }
            }
            return PartialView(group);
        }

        [HttpPost]
        public JsonResult _EditGroup(long groupId, string groupName)
        {
            // The name is checked before any lookup, so a bad name is rejected even for a group
            // that does not exist. Length counts UTF-16 code units: 8 Chinese characters pass and
            // 9 fail.
            if (string.IsNullOrEmpty(groupName))
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "分组名称不能为空"));
            }

            if (groupName.Length > 8)
            { 
               return Json(new SystemMessageData(SystemMessageType.Error, "分组名称最多输入8个字符"));
            }

            var userId = UserContext.CurrentUser.UserId;
            var group = new Category();
            // A positive groupId renames the existing group. A missing group gets a JSON error
            // rather than the 404 the GET action returns.
            if (groupId > 0)
            {
                group = categoryService.Get(groupId);
                if (group == null)
                {
					return Json(new SystemMessageData(SystemMessageType.Error, "编辑分组失败"));
                }
                if (!Authorizer.Instance().FollowGroup_Edit(group))
                {
                    return this.NoPermissionResult() as JsonResult;
                }
                group.Name = groupName;
                categoryService.Update(group);
                return Json(new { Type = SystemMessageType.Success, Message = "编辑分组成功", GroupId = group.Id });
            }
            // Otherwise a new group is created for the current user under the Follow tenant type
            // id, and the response reports group.Id as read after Create.
            group.UserId = userId;
            group.TenantTypeId = TenantTypeIds.Instance().Follow();
            group.Name = groupName;
            categoryService.Create(group);
            return Json(new { Type = SystemMessageType.Success, Message = "创建分组成功", GroupId = group.Id });
        }

        [HttpPost]
        public JsonResult _DeleteGroup(long groupId)
        {
            var userId = UserContext.CurrentUser.UserId;
            // There is no range check on groupId here; any id that Get cannot find yields an error
            // message. Deleting needs FollowGroup_Delete, a separate check from the edit rule.
            var group = categoryService.Get(groupId);
            if (group == null)
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "删除分组失败"));
            }
            if (!Authorizer.Instance().FollowGroup_Delete(group))
            {
                return this.NoPermissionResult() as JsonResult; 
            }
            categoryService.Delete(group);
            return Json(new SystemMessageData(SystemMessageType.Success, "删除分组成功"));
        }

        #endregion
    }
}
