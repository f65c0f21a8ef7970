/*
 * Handles account endpoints: password login, token-based automatic login, logout, password change,
 * and a list of demo users that each carry a login token. Each action returns an OpenApiResult
 * made of a success flag, a message and, on some successes, a data payload. Login and AutoLogin
 * both resolve a User and then call authenticationService.SignIn. The tokens that GetDemoUsers
 * issues with TokenEncryptor.EncryptUserToken are the kind AutoLogin reads back with
 * DecryptUserToken to recover a user id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Http;
using Brivivel.Core.Security.Authentication;
using Brivivel.Core.Components.Users;
using Brivivel.Core.ViewModels;
using Brivivel.Core.Security;
using Brivivel.Utilities;
using Brivivel.Core;
using Brivivel.Core.Components.Permissions;
using Brivivel.Core.Components.Permissions.Models;
using Brivivel.Core.Components.Positions;
using Brivivel.Core.Mvc;
using Brivivel.OpenApi.Models;
using Brivivel.Core.Security.Authorize;
namespace Brivivel.OpenApi.Controllers
{
    public class AccountController : ApiController
    {
        /// <summary>
        /// These services are public settable properties and no action checks them for null, so all
        /// of them must be set before any action runs.
        /// </summary>
        public UserService userService { get; set; }
        public IAuthenticationService authenticationService { get; set; }
        public PermissionService permissionService { get; set; }
        public PositionService positionService { get; set; }
       /// <summary>
       /// 用帐号密码登录
       /// </summary>
        [Route("api/Account/Login")]
        [HttpPost]
        public OpenApiResult Login(LoginApiModel loginApiModel)
        {
            // A null or empty user name or password is rejected before any service call.
            if (string.IsNullOrEmpty(loginApiModel.UserName) || string.IsNullOrEmpty(loginApiModel.Password))
            {
                return new OpenApiResult(false, "用户名和密码不能为空");
            }

            // The user is fetched before validation but is used only in the Success branch, where
            // it is passed to SignIn and to the returned view model.
            User user = userService.GetUser(loginApiModel.UserName);
            UserLoginStatus status = userService.ValidateUser(loginApiModel.UserName, loginApiModel.Password);
            // Success, PasswordError and LockedOut each get their own result. Any other status
            // falls through to the generic failure at the end.
            if (status == UserLoginStatus.Success)
            {
                // The second SignIn argument is true here and false in AutoLogin, so the two login
                // paths sign in differently.
                authenticationService.SignIn(user,true);
                return new OpenApiResult(true, "登录成功", new UserDisplayVM(user));
            }
            else if (status == UserLoginStatus.PasswordError)
            {
                return new OpenApiResult(false, "用户名或密码不正确");
            }
            else if (status == UserLoginStatus.LockedOut)
            {
                return new OpenApiResult(false, "该帐号已经被封禁");
            }

            return new OpenApiResult(false, "登录失败"); 
        }

       /// <summary>
       /// 根据用户令牌自动登录
       /// </summary>
        [HttpPost]
        [Route("api/Account/AutoLogin")]
        public OpenApiResult AutoLogin(string token)
        {
            bool hasExpired=false;
            long userId = 0;
            try
            {
                // The token is URL-decoded before decryption. Any exception from decryption gets
                // the same message as a token reported as expired, so the caller cannot tell a bad
                // token from an expired one.
                userId = TokenEncryptor.DecryptUserToken(WebUtility.UrlDecode(token),out hasExpired);
            }
            catch(Exception)
            {
                return new OpenApiResult(false, "用户令牌已失效");
            }
            if(hasExpired)
            {
                return new OpenApiResult(false, "用户令牌已失效");
            }

            // If no user exists for the decrypted id, the method falls through to the generic
            // failure.
            User user = userService.GetUser(userId);
            if (user!=null)
            {
                // A banned user is rejected here even with a valid token. The password path relies
                // on the LockedOut status from ValidateUser instead.
                if (user.IsBanned)
                {
                    return new OpenApiResult(false, "用户已被禁止登录");
                }
                authenticationService.SignIn(user,false);
                return new OpenApiResult(true, "登录成功", new UserDisplayVM(user));
            }

            return new OpenApiResult(false, "登录失败");
        }

       /// <summary>
       /// 退出登录
       /// </summary>
        [Route("api/Account/Logout")]
        [HttpPost]
        public OpenApiResult Logout()
        {
            // SignOut is called without checking whether anyone is signed in, and the result
            // always reports success.
            authenticationService.SignOut();
            return new OpenApiResult(true, "已从系统中退出");
        }

        [Route("api/Account/ChangePassword")]
        [HttpPost]
        [WebApiUserAuthorize]
        public OpenApiResult ChangePassword(PasswordChangeVM passwordChangeVM)
        {
            // WebApiUserAuthorize guards this action, so the current user is used without a null
            // check.
            User currentUser = UserContext.CurrentUser;
            // The old password is checked against the signed-in user's name before the new one is
            // stored by user id.
            UserLoginStatus status = userService.ValidateUser(currentUser.UserName, passwordChangeVM.OldPassword);
            if (status == UserLoginStatus.PasswordError)
            {
                return new OpenApiResult(false, "原密码输入有误");
            }

            userService.ResetPassword(currentUser.UserId, passwordChangeVM.Password);
            return new OpenApiResult(true, "密码修改成功");
        }

        [Route("api/User/GetDemoUsers")]
        [HttpGet]
        public OpenApiResult GetDemoUsers()
        {
            // Demo users are found through membership of the DemoUser role. Their ids are
            // projected and then loaded in one GetUsers call.
            IEnumerable<UserInRole> userInRoles = permissionService.GetUserInRoles(RoleNames.Instance().DemoUser());
            IEnumerable<long> userIds = userInRoles.Select(n=>n.UserId);
            IEnumerable<User> users = userService.GetUsers(userIds);
            var list = new List<Object>();
            foreach (User user in users)
            {
                string posName = string.Empty;
                // PositionId is nullable. Without a position, the Position field stays an empty
                // string and no lookup is made.
                if (user.PositionId != null)
                {
                    posName = positionService.GetName(user.PositionId.Value);
                }
                // Each entry is an anonymous object that carries the avatar URL and a token built
                // from the user id, which AutoLogin can turn back into that id.
                var u = new { UserId = user.UserId, UserName = user.UserName, TrueName = user.TrueName, Avatar = SiteUrls.Instance().UserAvatar(user.UserId, AvatarSizeType.normal), Position = posName,Token=TokenEncryptor.EncryptUserToken(1, user.UserId)};
                list.Add(u);
            }

            return new OpenApiResult(true, "操作成功", list);
        }
    }
}
