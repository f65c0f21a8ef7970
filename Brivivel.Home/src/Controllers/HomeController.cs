/*
 * Serves the signed-in user's personal area. It shows a home page with announcements and the
 * newest members, lets the user edit their profile, avatar and password, returns follow lists as
 * paged JSON, answers remote uniqueness checks for names, and logs the user out. Each action reads
 * the current user from UserContext. Page actions call BuildMenu before returning a view, so the
 * layout gets its side menu through pageManager. The write actions reject demo users through
 * permissionService before calling userService.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using System.Web.Routing;
using Brivivel.Core;
using Brivivel.Core.Components.Announcements;
using Brivivel.Core.Components.Following;
using Brivivel.Core.Components.Permissions;
using Brivivel.Core.Components.Users;
using Brivivel.Core.Components.Users.Search;
using Brivivel.Core.Components.Organizations;
using Brivivel.Core.Security.Authentication;
using Brivivel.Core.Security.Authorize;
using Brivivel.Core.UI;
using Brivivel.Home.Extensions;
using Brivivel.Home.ViewModels;
using Brivivel.Mvc.Page;
using Brivivel.UI.Navigations;

namespace Brivivel.Home.Controllers
{
    [UserAuthorize]
    public class HomeController : Controller
    {
        /// <summary>
        /// None of these services is assigned in this class, so each must be set on the controller
        /// instance before any action that uses it runs.
        /// </summary>
        public UserService userService { get; set; }
        public AnnouncementService announcementService { get; set; }
        public FollowService followService { get; set; }
        public PermissionService permissionService { get; set; }
        public OrganizationService organizationService { get; set; }
        public NavigationManager navigationManager { get; set; }
        public PageManager pageManager { get; set; }
        public IAuthenticationService authenticationService { get; set; }

        /// <summary>
        /// Page size for both follow lists, and also the PageSize value that PagingUsersToJson
        /// always reports.
        /// </summary>
        private const int FollowPageSize = 36;

        public ActionResult Index()
        {
            // Gets page 1 of up to 20 announcements with status NotExpired; every other filter is
            // passed as null.
            var announcements = announcementService.GetAnnouncements(null, null, null, null, null, Announcement_Status.NotExpired, 20, 1);

            ViewBag.Announcements = announcements;

            //最近成员
            var newUsers = userService.GetNewUsersOrderByUserCreateDateDesc(8,UserContext.CurrentUser.UserId);
            ViewBag.NewUsers = newUsers;

            return View();
        }

        public ActionResult Profile()
        {
            var userId = UserContext.CurrentUser.UserId;
            // The user must be allowed to edit their own profile before it is loaded.
            if(!Authorizer.Instance().UserProfile_Edit(userId))
            {
                return this.NoPermissionResult();
            }

            var user = userService.GetUser(userId);

            var model = user.AsUserProfileVM();

            BuildMenu();
            return View(model);
        }

        [HttpPost]
        public JsonResult EditUserProfile(UserProfileVM userProfileVM)
        {
            // The demo check runs first, so a demo user gets this message even when the posted
            // data is invalid.
            if (permissionService.IsDemoUser(UserContext.CurrentUser.UserId))
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "演示用户不能修改个人资料"));
            }
            if (userProfileVM.Introduction != null)
            {
                // Each "<br />" counts as one character. For example, "ab<br />cd" becomes "ab
                // cd", which has length 5 and is within the 150 limit.
                var length = userProfileVM.Introduction.Replace("<br />", " ").Length;
                if (length > 150)
                {
                    return Json(new SystemMessageData(SystemMessageType.Error, "最多允许输入150个字"));
                }
            }

            // Permission is checked against the posted UserId, not the current user.
            if (!Authorizer.Instance().UserProfile_Edit(userProfileVM.UserId))
                return this.NoPermissionResult() as JsonResult;

            // AsUser reloads the stored user and overlays the posted fields. Update then saves the
            // result, and Integrity is called afterwards with the same id.
            var user = userProfileVM.AsUser();
            userService.Update(user);
            userService.Integrity(user.UserId);
            return Json(new SystemMessageData(SystemMessageType.Success, "编辑成功"));
        }

        public ActionResult SetAvatar()
        {
            ViewData["avatarUrl"] = userService.GetAvatarDirectlyUrl(UserContext.CurrentUser,AvatarSizeType.Small);
            BuildMenu();
            return View();
        }

        [HttpPost]
        public JsonResult UploadAvatar(long id = 0)
        {
            if (permissionService.IsDemoUser(UserContext.CurrentUser.UserId))
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "演示用户不能修改头像"));
            }
            // Expects at least two posted files in this order: the small avatar first, the big one
            // second. With fewer files the indexing fails.
            var smallAvatar = Request.Files[0].InputStream;
            var big = Request.Files[1].InputStream;
            userService.UploadAvatar(UserContext.CurrentUser.UserId, smallAvatar, big);
            // Replies with an anonymous Status/Message object rather than SystemMessageData, so
            // the client reads those two names.
            return Json(new {Status = true, Message="上传成功！"});
        }

        public ActionResult ChangePassword()
        {
            var user = UserContext.CurrentUser;
            // Prefills the id and name for the view. The POST action ignores UserId and uses the
            // context user instead.
            var vm = new PasswordChangeVM { UserId = user.UserId,UserName=user.UserName};
            BuildMenu();
            return View(vm);
        }

        [HttpPost]
        public JsonResult ChangePassword(PasswordChangeVM passwordChangeVM)
        {
            var user = UserContext.CurrentUser;
            if (permissionService.IsDemoUser(user.UserId))
            {
                return Json(new SystemMessageData(SystemMessageType.Error, "演示用户不能修改密码"));
            }
            // Verifies the old password against the current user's name. An InvalidCredentials
            // result returns the error message.
            var i = userService.ValidateUser(user.UserName, passwordChangeVM.OldPassword);
            if(i == UserLoginStatus.InvalidCredentials)
            {
                return Json(new SystemMessageData(SystemMessageType.Error,"原密码输入有误"));
            }
            // The length and confirmation rules for the new password are declared on
            // PasswordChangeVM.
            userService.ResetPassword(user.UserId, passwordChangeVM.Password);
            return Json(new SystemMessageData(SystemMessageType.Success, "密码修改成功"));
        }

        public ActionResult Follow()
        {
            BuildMenu();
            return View();
        }

        public ActionResult MyFollowed(int pageIndex = 1)
        {
            // pageIndex defaults to 1. Each request returns one page of FollowPageSize users.
            var users = followService.GetFollowed(UserContext.CurrentUser.UserId,null,FollowPageSize,pageIndex);
            return PagingUsersToJson(users);
        }

        public ActionResult MyFollower(int pageIndex = 1)
        {
            var users = followService.GetFollower(UserContext.CurrentUser.UserId,null, FollowPageSize, pageIndex);
            return PagingUsersToJson(users);
        }

        /// <summary>
        /// Flattens a page of users into JSON that GET requests may fetch. Each item carries the
        /// true name, position, organization name and avatar and profile URLs.
        /// </summary>
        private JsonResult PagingUsersToJson(Database.Paging.PagingDataSet<User> users)
        {
            return Json(new
            {
                PageIndex = users.PageIndex,
                PageSize = FollowPageSize,
                TotalRecords = users.TotalRecords,
                PageCount = users.PageCount,
                Items = users.Select(n => new
                {
                    UserName = n.TrueName,
                    UserId = n.UserId,
                    Position = n.GetPosition(),
                    Organization = n.GetOrganization().Name,
                    AvatarUrl = SiteUrls.Instance().UserAvatar(n.UserId, AvatarSizeType.Middle),
                    Url = SiteUrls.Instance().UserProfile(n.UserId)

                })
            }, JsonRequestBehavior.AllowGet);
        }

        public ActionResult Recommended()
        {
            var users =  userService.GetRecommendedUsers(UserContext.CurrentUser.UserId).ToList();
            // Wraps the full recommended list as a single page. For example, 5 users give
            // PageIndex 1 and TotalRecords 5, while the JSON PageSize is still 36.
            return PagingUsersToJson(new Database.Paging.PagingDataSet<User>(users)
            {
                PageIndex = 1,
                PageSize = users.Count(),
                TotalRecords = users.Count()

            });
        }

        public ActionResult Logout()
        {
            authenticationService.SignOut();
            // Signs out first, then redirects to the login URL.
            return Redirect(SiteUrls.Instance().Login(false, false));
        }

        /// <summary>
        /// Builds the side menu for the page actions. Administrators get an extra control-panel
        /// item at order 5, which pushes logout to order 6; other users have logout at order 5.
        /// </summary>
        private void BuildMenu()
        {
            IEnumerable<MenuItem> menus = null;
            if (Authorizer.Instance().IsAdministrator(UserContext.CurrentUser.UserId))
            {
                menus = navigationManager.BuildMenu(builder =>
                    builder.Add("个人资料", 1, item => item.Action("Profile","Home",RouteRegistration.Area,new RouteValueDictionary(),false).Icon("icon-user"))
                    .Add("设置头像", 2, item => item.Action("SetAvatar","Home",RouteRegistration.Area, new RouteValueDictionary(),false).Icon("icon-camera"))
                    .Add("修改密码", 3, item => item.Action("ChangePassword", "Home", RouteRegistration.Area, new RouteValueDictionary(), false).Icon("icon-lock"))
                    .Add("关注&粉丝",4,item => item.Action("Follow","Home",RouteRegistration.Area, new RouteValueDictionary(),false).Icon("icon-heart"))
                    .Add("后台管理",5,item => item.Action("Home","Controlpanel",RouteRegistration.ControlpanelArea, new RouteValueDictionary(),true).Icon("icon-screen"))
                    .Add("退出登录", 6, item => item.Action("Logout", "Home", RouteRegistration.Area, new RouteValueDictionary(),false).Icon("icon-power-off")));
            }
            else
            {
                menus = navigationManager.BuildMenu(builder =>
                    builder.Add("个人资料", 1, item => item.Action("Profile","Home", RouteRegistration.Area, new RouteValueDictionary(),false).Icon("icon-user"))
                    .Add("设置头像", 2, item => item.Action("SetAvatar","Home", RouteRegistration.Area, new RouteValueDictionary(),false).Icon("icon-camera"))
                    .Add("修改密码", 3, item => item.Action("ChangePassword", "Home", RouteRegistration.Area, new RouteValueDictionary(), false).Icon("icon-lock"))
                    .Add("关注&粉丝", 4, item => item.Action("Follow", "Home", RouteRegistration.Area, new RouteValueDictionary(), false).Icon("icon-heart"))
                    .Add("退出登录", 5, item => item.Action("Logout", "Home", RouteRegistration.Area, new RouteValueDictionary(),false).Icon("icon-power-off")));
            }
            // CheckSelected uses the current Request to mark the matching item. The result is
            // stored on pageManager for rendering.
            menus = navigationManager.CheckSelected(menus, Request);
            pageManager.ChildMenu = menus;
        }

        /// <summary>
        /// Remote validation endpoint: it returns true when the name is valid, or a message string
        /// when it is not. Keeping the user's current name is accepted without an existence lookup.
        /// </summary>
        [HttpGet]
        public JsonResult ValidateEditUserName(long userId,string userName)
        {
            var entity = userService.GetUser(userId);
            if(userName.Equals(entity.UserName))
            {
                return Json(true, JsonRequestBehavior.AllowGet);
            }

            var message = string.Empty;
            var result = userService.IsUserNameExist(userName);
            if (result)
            {
                message = "该用户名已存在";
            }
            else
            {
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            return Json(message, JsonRequestBehavior.AllowGet);
        }

        [HttpGet]
        public JsonResult ValidateNickName(string nickName,long userId)
        {
            var entity = userService.GetUser(userId);
            if (nickName.Equals(entity.NickName))
            {
                return Json(true, JsonRequestBehavior.AllowGet);
            }

            var message = string.Empty;
            var result = true;
            var user = userService.GetUserByNickName(nickName);
            if (user !=null)
            {
                message = "该昵称已存在";
                result = false;
            }
            if (result)
            {
                return Json(true, JsonRequestBehavior.AllowGet);
            }
            return Json(message, JsonRequestBehavior.AllowGet);
        }
    }
}

#region 扩展

namespace Brivivel.Home.Extensions
{
    public static class SiteUrlsExtensions
    {
        /// <summary>
        /// Gives SiteUrls the URL of the UploadAvatar action in this area.
        /// </summary>
        public static string UploadAvatar(this SiteUrls siteUrls)
        {
            return Brivivel.Mvc.Routes.CachedUrlHelper.Action("UploadAvatar", "Home", RouteRegistration.Area);
        }
    }
}

#endregion
