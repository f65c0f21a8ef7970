/*
 * Handles sign-in, sign-out, token-based automatic sign-in and a three-step password recovery for
 * an MVC site, with its services supplied through public settable properties. The login page
 * stores a requested return address in an HttpOnly cookie. After a successful sign-in that cookie
 * is read and expired, and its address is replaced by the user's home page unless it is local and
 * not "/". Password recovery must run in order FindPassword, EmailConfirm, ResetPassword. The
 * session carries an encrypted code and user id from the first step to the second, and a
 * URL-encoded user-id token carries the user from the second to the third.
 */
using Brivivel.Core;
using Brivivel.Core.Components.Permissions;
using Brivivel.Core.Components.SiteSetting;
using Brivivel.Core.Security;
using Brivivel.Utilities;
using Brivivel.Core.Components.Email;
using Brivivel.Core.ViewModels;
using Brivivel.Security.Captcha;
using System.Linq;
using Brivivel.Core.Components.Users;
using System.Web;
using System.Web.Mvc;
using System.Web.Optimization;
using System.Net.Mail;
using System.Dynamic;
using Brivivel.Core.Security.Authentication;
namespace Brivivel.Web.Controllers
{
	public class AccountController : Controller
	{
		private const string COOKIE_RETURN_URL = "__LoginReturnUrl";

		/// <summary>
		/// These properties are set from outside, and the actions that use them dereference them
		/// without a null check.
		/// </summary>
		public UserService userService
		{
			get;
			set;
		}

		public PermissionService permissionService
		{
			get;
			set;
		}

		public EmailService emailService
		{
			get;
			set;
		}

		public IAuthenticationService authenticationService
		{
			get;
			set;
		}

		public ISettingsManager<SiteSettings> siteSettingManager
		{
			get;
			set;
		}

		[HttpGet]
		public ActionResult Login(string returnUrl = null)
		{
			// Only a non-empty address that does not contain "/signalr/" is remembered, so a
			// SignalR request that bounced to login never becomes the post-login target.
			if (!string.IsNullOrEmpty(returnUrl) && !returnUrl.Contains("/signalr/"))
			{
				// The address is URL-encoded before it becomes a cookie value, and each reader
				// decodes it with WebUtility.UrlDecode.
				HttpCookie c = new HttpCookie("__LoginReturnUrl", WebUtility.UrlEncode(returnUrl));
				c.HttpOnly = true;
				base.Response.Cookies.Add(c);
			}
			return base.View();
		}

		[HttpGet]
		public ActionResult _Login()
		{
			return base.View();
		}

		[HttpPost, CaptchaVerify(VerificationCode.VerifyScenarios.Login)]
		public ActionResult Login(LoginVM loginVM)
		{
			// The empty-field checks run before the captcha check, so a blank form reports the
			// missing fields instead of a captcha error.
			if (string.IsNullOrEmpty(loginVM.UserName) && string.IsNullOrEmpty(loginVM.Password))
			{
				base.ViewData["SystemMessage"] = new SystemMessageData(SystemMessageType.HintOrCancel, "请输入用户名和密码");
				return base.View(loginVM);
			}
			if (string.IsNullOrEmpty(loginVM.UserName))
			{
				base.ViewData["SystemMessage"] = new SystemMessageData(SystemMessageType.HintOrCancel, "请输入用户名");
				return base.View(loginVM);
			}
			if (string.IsNullOrEmpty(loginVM.Password))
			{
				base.ViewData["SystemMessage"] = new SystemMessageData(SystemMessageType.HintOrCancel, "请输入密码");
				return base.View(loginVM);
			}
			// Only errors recorded under the "Captcha" key stop here; any other model error falls
			// through to credential validation. ErrorType 1 marks this case for the view.
			if (!base.ModelState.IsValid && base.ModelState.Keys.Contains("Captcha"))
			{
				// TryGetValue overwrites ms, leaving it null when the key is absent, so the null
				// test below is what guards the Errors access.
				ModelState ms = new ModelState();
				base.ModelState.TryGetValue("Captcha", out ms);
				if (ms != null && ms.Errors != null && ms.Errors.Count > 0)
				{
					base.ViewData["SystemMessage"] = new SystemMessageData(SystemMessageType.Failure, "验证码输入错误");
					base.ViewData["ErrorType"] = 1;
					return base.View(loginVM);
				}
			}
			// The user is fetched before validation because SignIn needs the User object; the
			// login outcome comes only from ValidateUser.
			User user = this.userService.GetUser(loginVM.UserName);
			UserLoginStatus us = this.userService.ValidateUser(loginVM.UserName, loginVM.Password);
			if (us == UserLoginStatus.OK)
			{
				this.authenticationService.SignIn(user, loginVM.RememberPassword);
				string returnUrl = null;
				// The cookie is expired by setting Expires to now on the response, so the same
				// address is not reused on a later login.
				if (base.Request.Cookies.Get("__LoginReturnUrl") != null)
				{
					returnUrl = WebUtility.UrlDecode(base.Request.Cookies.Get("__LoginReturnUrl").Value);
					base.Response.Cookies.Get("__LoginReturnUrl").Expires = System.DateTime.Now;
				}
				// For example, a cookie holding "%2Fposts%2F5" decodes to "/posts/5", which is
				// local and kept. An absolute address on another host, or "/", falls back to
				// MyHome.
				if (returnUrl == null || returnUrl == "/" || !base.Url.IsLocalUrl(returnUrl))
				{
					returnUrl = SiteUrls.Instance().MyHome();
				}
				return base.Redirect(returnUrl);
			}
			if (us == UserLoginStatus.InvalidCredentials)
			{
				base.ViewData["SystemMessage"] = new SystemMessageData(SystemMessageType.Failure, "用户名密码不匹配");
				// The password is cleared so the re-rendered form does not echo it back.
				loginVM.Password = string.Empty;
				return base.View(loginVM);
			}
			if (us == UserLoginStatus.IsBanned)
			{
				base.ViewData["SystemMessage"] = new SystemMessageData(SystemMessageType.Failure, "该帐号已经被封禁");
				return base.View(loginVM);
			}
			// Any other status re-renders an empty form with no message.
			return base.View();
		}

		/// <summary>
		/// This JSON variant does no empty-field or model-state checks and ignores the
		/// return-address cookie; the caller decides where to go next.
		/// </summary>
		[HttpPost, CaptchaVerify(VerificationCode.VerifyScenarios.Normal)]
		public System.Web.Mvc.JsonResult _Login(LoginVM loginVM)
		{
			User user = this.userService.GetUser(loginVM.UserName);
			UserLoginStatus us = this.userService.ValidateUser(loginVM.UserName, loginVM.Password);
			if (us == UserLoginStatus.OK)
			{
				this.authenticationService.SignIn(user, loginVM.RememberPassword);
				return base.Json(new SystemMessageData(SystemMessageType.Sucess, "登录成功！"));
			}
			if (us == UserLoginStatus.InvalidCredentials)
			{
				return base.Json(new SystemMessageData(SystemMessageType.Failure, "用户名密码不匹配！"));
			}
			return us == UserLoginStatus.IsBanned ? base.Json(new SystemMessageData(SystemMessageType.Failure, "该帐号已经被封禁！")) : base.Json(new SystemMessageData(SystemMessageType.Failure, "登录失败！"));
		}

		public ActionResult Logout()
		{
			this.authenticationService.SignOut();
			// Expiring the return cookie on logout keeps a stale address from steering the next
			// sign-in.
			if (base.Request.Cookies.Get("__LoginReturnUrl") != null)
			{
				base.Response.Cookies.Get("__LoginReturnUrl").Expires = System.DateTime.Now;
			}
			return base.Redirect(SiteUrls.Instance().Login(false, false,null,null));
		}

		public ActionResult AutoLogin(string token)
		{
			bool flag = false;
            // The token is URL-decoded, then decrypted. A true out flag is treated as an expired
            // token and sends the user to the login page before any lookup.
            long loginUserId = Brivivel.Core.Security.TokenEncryptor.DecryptUserToken(Brivivel.Utilities.WebUtility.UrlDecode(token), out flag);
			if (flag)
			{
				return base.Redirect(SiteUrls.Instance().Login(false,true,null,null));
			}
			User user = this.userService.GetUser(loginUserId);
			// An unknown or banned user falls through to the same login redirect as an expired
			// token.
			if (user != null && !user.IsBanned)
			{
				this.authenticationService.SignIn(user, false);
				string returnUrl = null;
				if (base.Request.Cookies.Get("__LoginReturnUrl") != null)
				{
					returnUrl = WebUtility.UrlDecode(base.Request.Cookies.Get("__LoginReturnUrl").Value);
					base.Response.Cookies.Get("__LoginReturnUrl").Expires = System.DateTime.Now;
				}
				if (returnUrl == null || returnUrl == "/" || !base.Url.IsLocalUrl(returnUrl))
				{
					returnUrl = SiteUrls.Instance().MyHome();
				}
				return base.Redirect(returnUrl);
			}
			return base.Redirect(SiteUrls.Instance().Login(false,true,null,null));
		}

		[HttpGet]
		public ActionResult FindPassword()
		{
			return base.View(new FindPasswordEditVM());
		}

		[HttpPost]
		public ActionResult FindPassword(FindPasswordEditVM vm)
		{
			SystemMessageData messageData = null;
			// Every failure re-renders the form with an empty model and puts the message in
			// ViewData["messageData"]. An unknown user and a wrong email get the same message.
			User user = this.userService.GetUser(vm.UserName);
			if (user == null)
			{
				messageData = new SystemMessageData(SystemMessageType.Failure, "您输入的信息有误");
			}
            else if (this.permissionService.IsDemoUser(user.UserId))
            {
                messageData = new SystemMessageData(SystemMessageType.Failure, "演示用户不能修改密码");
            }
			else if (string.IsNullOrEmpty(user.Email))
			{
				messageData = new SystemMessageData(SystemMessageType.Failure, "您还没有绑定邮箱，请与管理员联系");
			}
			else
			{
				// The stored and typed email addresses are compared case-insensitively.
				if (!string.Equals(user.Email, vm.AccountEmail, System.StringComparison.OrdinalIgnoreCase))
				{
					messageData = new SystemMessageData(SystemMessageType.Failure, "您输入的信息有误");
				}
				else
				{
					string verifyCode = this.emailService.CreateVerifyCode();
					// The verification code must parse as a long, since it is stored as an
					// encrypted number; text that does not parse makes long.Parse throw.
					string vcEncode = TokenEncryptor.EncryptUserToken(1.0, long.Parse(verifyCode));
					// The session value has the form "codeToken|userIdToken". EmailConfirm splits
					// it on '|' and rejects anything that does not give exactly two parts.
					base.Session["__FindPasswordVerify"] = vcEncode + "|" + TokenEncryptor.EncryptUserToken(1.0, user.UserId);
					dynamic emailPropert = new ExpandoObject();
					emailPropert.VerifyCode = verifyCode;
					emailPropert.SiteName = this.siteSettingManager.Get().SiteName;
					emailPropert.DateTime = System.DateTime.Now.ToString("yyyy年MM月dd日");
					MailMessage message = EmailBuilder.Instance().Resolve(EmailTemplates.Instance().FindPassword(), emailPropert, user.Email);
					string email = user.Email;
					int delimiterIndex = email.IndexOf('@');
					string emailAddress = email.Substring(delimiterIndex + 1);
					string EmailHomeLink = this.emailService.GetEmailSiteUrl(emailAddress);
					if (this.emailService.Send(message))
					{
						// TempData survives exactly one redirect, which carries the username,
						// mail-site link and encrypted code to the EmailConfirm GET.
						base.TempData["sendEmailSuccess"] = new EmailVerifyCodeVM
						{
							UserName = user.UserName,
							EmailHomeLink = EmailHomeLink,
							VCEncode = vcEncode
						};
						return base.RedirectToAction("EmailConfirm");
					}
					else
					{
						messageData = new SystemMessageData(SystemMessageType.Failure, "邮件发送失败，请稍后再试");
					}
				}
			}
			base.ViewData["messageData"] = messageData;
			return base.View(new FindPasswordEditVM());
		}

		[HttpGet]
		public ActionResult EmailConfirm()
		{
			// Opening the page directly, or reloading it after TempData has been consumed, sends
			// the user back to the first step.
			if (base.TempData["sendEmailSuccess"] == null)
			{
				return base.RedirectToAction("FindPassword");
			}
			EmailVerifyCodeVM emailVerifyCodeEditVM = base.TempData["sendEmailSuccess"] as EmailVerifyCodeVM;
			return base.View(emailVerifyCodeEditVM);
		}

		[HttpPost]
		public ActionResult EmailConfirm(EmailVerifyCodeVM vm)
		{
			// The posted VCEncode only gates entry; the code is checked against the session value.
			if (vm == null || string.IsNullOrEmpty(vm.VCEncode))
			{
				return base.Redirect(SiteUrls.Instance().FindPassword(null));
			}
			string vCEncode = base.Session["__FindPasswordVerify"] as string ?? string.Empty;
			string[] vcParts = vCEncode.Split('|');
			if (vcParts.Length != 2)
			{
				return base.Redirect(SiteUrls.Instance().FindPassword(null));
			}
			bool isTimeout = true;
            // isTimeout starts as true but is always overwritten by the out parameter. The
            // decrypted number is turned back into a string for the comparison below.
            string rightVerifyCode = TokenEncryptor.DecryptUserToken(vcParts[0], out isTimeout).ToString();
			bool isUserTimeout = true;
			long verifiedUserId = TokenEncryptor.DecryptUserToken(vcParts[1], out isUserTimeout);
			if (isTimeout || isUserTimeout)
			{
				base.TempData["SystemMessage"] = new SystemMessage
				{
					Title = "操作超时",
					Body = "请重新进行找回密码操作或与管理员联系",
					SystemMessageType = SystemMessageType.Failure
				};
				return base.Redirect(SiteUrls.Instance().SystemMessage(base.TempData, null, false));
			}
			// Both sides are trimmed, so spaces around the typed code do not matter.
			if (vm.VerifyCode.Trim() != rightVerifyCode.Trim())
			{
				base.ViewData["SystemMessage"] = new SystemMessageData(SystemMessageType.Failure, "验证码输入错误");
				// The view is rendered without a model after a wrong code.
				return base.View();
			}
			// A fresh token holding only the user id is issued and URL-encoded for the query
			// string, and ResetPassword decodes it again.
			string token = TokenEncryptor.EncryptUserToken(1.0, verifiedUserId);
			return base.RedirectToAction("ResetPassword", new
			{
				token = WebUtility.UrlEncode(token)
			});
		}

		[HttpGet]
		public ActionResult ResetPassword(string token)
		{
			if (string.IsNullOrEmpty(token))
			{
				return base.RedirectToAction("FindPassword");
			}
			bool isTimeOut = true;
            long loginUserId = TokenEncryptor.DecryptUserToken(WebUtility.UrlDecode(token), out isTimeOut);
			// The user is looked up before the timeout check, so an unknown user gets the
			// "information wrong" message even when the token has also expired.
			User user = this.userService.GetUser(loginUserId);
			if (user == null)
			{
				base.TempData["SystemMessage"] = new SystemMessage
				{
					Title = "您的信息有误",
					Body = "请仔细核实信息",
					SystemMessageType = SystemMessageType.Failure
				};
				return base.Redirect(SiteUrls.Instance().SystemMessage(base.TempData, null, false));
			}
			if (!isTimeOut)
			{
				// The token is passed back unchanged and still encoded, because the POST handler
				// URL-decodes it again.
				return base.View(new ResetPasswordEditVM
				{
					UserName = user.UserName,
					Token = token
				});
			}
			base.TempData["SystemMessage"] = new SystemMessage
			{
				Title = "操作超时",
				Body = "请重新进行找回密码操作或与管理员联系",
				SystemMessageType = SystemMessageType.Failure
			};
			return base.Redirect(SiteUrls.Instance().SystemMessage(base.TempData, null, false));
		}

		[HttpPost]
		public ActionResult ResetPassword(ResetPasswordEditVM resetPasswordEditVM)
		{
			bool isTimeout = true;
            // The POST decrypts and checks the token again instead of relying on the GET check,
            // because the posted Token field comes from the form.
            long loginUserId = TokenEncryptor.DecryptUserToken(WebUtility.UrlDecode(resetPasswordEditVM.Token), out isTimeout);
			if (isTimeout)
			{
				base.TempData["SystemMessage"] = new SystemMessage
				{
					Title = "操作超时",
					Body = "请重新进行找回密码操作或与管理员联系",
					SystemMessageType = SystemMessageType.Failure
				};
				return base.Redirect(SiteUrls.Instance().SystemMessage(base.TempData, null, false));
			}
			User user = this.userService.GetUser(loginUserId);
			if (user == null)
			{
				base.TempData["SystemMessage"] = new SystemMessage
				{
					Title = "您的信息有误",
					Body = "请仔细核实信息",
					SystemMessageType = SystemMessageType.Failure
				};
				return base.Redirect(SiteUrls.Instance().SystemMessage(base.TempData, null, false));
			}
			// The result is returned as JSON, so the form is expected to be posted by script that
			// shows the message.
			bool isResetOk = this.userService.ResetPassword(loginUserId, resetPasswordEditVM.Password);
			if (isResetOk)
			{
				return base.Json(new SystemMessageData(SystemMessageType.Sucess, "重置密码成功"));
			}
			return base.Json(new SystemMessageData(SystemMessageType.Failure, "重置密码失败,请稍后再试"));
		}

		public ActionResult Style()
		{
			return base.View();
		}
	}
}
