/*
 * Serves per-user pages: a profile with the user's leader, a paged list of the user's wikis,
 * detail and card partials, and a post that changes a user's featured image. The leader comes from
 * the user's organization. It is that organization's person in charge or, when that person is the
 * user, the person in charge of the parent organization. The skin change is allowed for the user
 * themselves or for an administrator.
 */
using Brivivel.Core;
using Brivivel.Core.Components.KnowledgeManagement;
using Brivivel.Core.Components.KnowledgeManagement.Search;
using Brivivel.Core.Components.Messaging;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Attachments;
using Brivivel.Core.Components.Reminder;
using Brivivel.Core.Components.Tags;
using Brivivel.Core.Components.Wikies;
using Brivivel.Core.Components.Notices;
using Brivivel.Core.Components.Emotions;
using Brivivel.Core.Components.Following;
using Brivivel.Core.Components.Categories;
using Brivivel.Core.Components.KnowledgeManagement.Models;
using Brivivel.Core.Security.Authorize;
using Brivivel.UI.Navigations;

using Brivivel.Database.Paging;
using Brivivel.Web;
using System.Collections.Generic;
using System.Web;
using System.Web.Security;
using System.Web.Mvc;
using System.Web.Routing;

using Ionic.Zip;

namespace Brivivel.Web.Controllers
{
    /// <summary>
    /// 微吧个人或组织信息
    /// </summary>
    [UserAuthorize()]
    public class UserController : Controller
    {
        public OrganizationService organizationService { get; set; }
        public NoticeService noticeService { get; set; }
        public MessageService messageService { get; set; }
        public ReminderService reminderService { get; set; }
        public UserService userService { get; set; }
        public EmotionService emotionService { get; set; }
        public FollowService followService { get; set; }
        public CategoryService categoryService { get; set; }
        public TagService tagService { get; set; }
        public WikiService wikiService { get; set; }
        public AttachmentService attachmentService { get; set; }
        public KnowledgeService knowledgeService { get; set; }
        public KnowledgeSearcher knowledgeSearcher { get; set; }
        public NavigationManager navigationManager { get; set; }
      

        public ActionResult _Profile(long userId, string dataType)
        {
            User user = userService.GetUser(userId);
            ViewData["user"] = user;

            User leader = null;
            Organization organization = organizationService.GetOrganizationByUserId(userId);
            // If the organization has no person in charge, leader stays null.
            if (organization.UserInCharge.HasValue)
            {
                if (organization.UserInCharge.Value == userId)//如果当前用户为组织负责人则取上级组织的负责人
                {
                    Organization parentOrganization = organizationService.Get(organization.ParentId);
                    if (parentOrganization != null && parentOrganization.UserInCharge.HasValue)
                    {
                        // userId is reused for the parent's person in charge; ViewData["user"] and
                        // the model were set earlier, so they still show the profiled user. For
                        // example, if user 5 leads an organization whose parent is led by user 9,
                        // the leader is 9; for user 3 in the same organization, the leader is 5.
                        userId = parentOrganization.UserInCharge.Value;
                        leader = userService.GetUser(userId);
                    }
                }
                else
                {
                    leader = userService.GetUser(organization.UserInCharge.Value);
                }
            }


            ViewData["leader"] = leader;
            ViewData["dataType"] = dataType;
            return View(user);
        }

        /// <summary>
        /// 该用户编写的Wiki
        /// </summary>
        /// <param name="userId">组织或用户编号</param>
        /// <returns></returns>
        public PartialViewResult _Wikis(long userId, int pageIndex = 1)
        {
            // Page size is 15; both filter arguments are passed as null.
            IEnumerable<Knowledge> wikis = wikiService.GetPersonal(userId, null, null, 15, pageIndex);
            // The owner is looked up separately so the view gets both the owner and the list.
            ViewData["owner"] = userService.GetUser(userId);
            return PartialView(wikis);
        }

        /// <summary>
        /// 用户详细信息
        /// </summary>
        /// <returns></returns>
        public PartialViewResult _UserDetail(long userId)
        {
            User user = userService.GetUser(userId);
            return PartialView(user);
        }

        /// <summary>
        /// 用户名片
        /// </summary>
        /// <returns></returns>
        public PartialViewResult _UserCard(long userId)
        {
            User user = userService.GetUser(userId);
            return PartialView(user);
        }

        /// <summary>
        /// 更换皮肤
        /// </summary>
        /// <returns></returns>
        [AcceptVerbs(HttpVerbs.Post)]
        public JsonResult _ChangeSkin(long userId, long featuredImageId)
        {
            // Allowed when the target is the current user or the current user is an administrator;
            // otherwise a Failed message returns without changing anything.
            if (userId == UserContext.CurrentUser.UserId || Authorizer.Instance().IsAdministrator(UserContext.CurrentUser.UserId))
            {
                User user = userService.GetUser(userId);
                // Only FeaturedImageId changes before Update writes the user back.
                user.FeaturedImageId = featuredImageId;
                userService.Update(user);
                return Json(new Brivivel.Core.SystemMessageData(SystemMessageType.Success, "更换成功"));
            }
            else
            {
                return Json(new Brivivel.Core.SystemMessageData(SystemMessageType.Failed, "更换失败"));
            }
        }
    }
}
