/*
 * Supplies site-wide pieces: header and footer child widgets, pages that show a SystemMessage
 * carried in TempData, a 404 page, and a captcha image. The captcha action keeps a public key in a
 * cookie and reuses the image cached under that key. Only when no cached image is found does it
 * generate and cache a new image and text and issue a new key. Repeated loads therefore show the
 * same code until the cache no longer holds it.
 */
using Brivivel.Core;
using Brivivel.Core.Components.SiteSetting;
using Brivivel.Security.Captcha;
using Brivivel.UI.Widgets;
using System;
using System.Drawing;
using System.IO;
using System.Web;
using System.Web.Mvc;

namespace Brivivel.Web.Controllers
{
    /// <summary>
    /// 共享小部件或数据
    /// </summary>
    public class SharedController : Controller
    {
        public ISettingsManager<SiteSettings> siteSettingsManager { get; set; }
       

        [Widget("Header", "页头")]
        [ChildActionOnly()]
        public ActionResult _Header()
        {
            return View();
        }
        /// <summary>
        /// 页面底部
        /// </summary>
        /// <returns></returns>
        [ChildActionOnly, OutputCache(Duration = 600), Widget("Footer", "页脚")]
        public ActionResult _Footer()
        {
            // The footer output is cached for 600 seconds, so a settings change can take up to ten
            // minutes to show here.
            ViewData["SiteSettings"] = siteSettingsManager.Get();
            return View();
        }

        /// <summary>
        /// 显示系统应用消息 SystemMessageType
        /// </summary>
        public ActionResult SystemMessage()
        {
            // If TempData has no SystemMessage, or holds another type, a generic failure message
            // is shown.
            SystemMessage systemMessage = TempData["SystemMessage"] as SystemMessage ?? new SystemMessage()
            {
                Title = "出错了",
                Body = "系统遇到未知问题，请稍后再试，或与管理员联系。",
                SystemMessageType = SystemMessageType.Failed
            };
            // Storing the message again keeps it in TempData after this read, so a later request
            // can still find it.
            TempData.AddOrReplace("SystemMessage", systemMessage);
            return View(systemMessage);
        }

        /// <summary>
        /// 显示系统应用消息 SystemMessageType
        /// </summary>
        public ActionResult _SystemMessage()
        {
            // Same fallback and re-store as SystemMessage, used for the partial view.
            SystemMessage systemMessage = TempData["SystemMessage"] as SystemMessage ?? new SystemMessage()
            {
                Title = "出错了",
                Body = "系统遇到未知问题，请稍后再试，或与管理员联系。",
                SystemMessageType = SystemMessageType.Failed
            };
            TempData.AddOrReplace("SystemMessage", systemMessage);
            return View(systemMessage);
        }

        /// <summary>
        /// 输出云平台404页面
        /// </summary>
        /// <returns></returns>
        public ActionResult Error404()
        {
            return View();
        }

        /// <summary>
        /// 生成验证码
        /// </summary>
        public void CaptchaImage() 
        {
            // isRemove stays false unless the query value parses as true; a failed TryParse leaves
            // it false.
            bool isRemove = false;

            if (!String.IsNullOrEmpty(Request.QueryString["isremove"]))
            {
                Boolean.TryParse(Request.QueryString["isremove"], out isRemove);
            }

            string cookieName = CaptchaSettings.Instance().CaptchaCookieName;
            bool enableLineNoise = CaptchaSettings.Instance().EnableLineNoise;
            CaptchaCharacterSet charSet = CaptchaSettings.Instance().CharacterSet;
            int minCount = CaptchaSettings.Instance().MinCharacterCount;
            int maxCount = CaptchaSettings.Instance().MaxCharacterCount;

            string publicKey = string.Empty;
            bool isNew = false;
            
            string oldPublicKey = null;
            if (Request.Cookies[cookieName] != null)
            {
                oldPublicKey = Request.Cookies[cookieName].Value;
            }

            if (isRemove && !string.IsNullOrEmpty(oldPublicKey)) 
            {
                // On removal, the text cached under the old key is expired before the image lookup
                // below, which uses the same key.
                VerificationCodeManager.GetCachedTextAndForceExpire(HttpContext, getCurrentLevelKey(oldPublicKey));
            }

            MemoryStream imageStream = null;

            if (!string.IsNullOrEmpty(oldPublicKey)) 
            {
                // A null stream means no image is cached for this key, which leads to a new one.
                imageStream = VerificationCodeManager.GetCachedImageStream(getCurrentLevelKey(oldPublicKey));
            }
            

            if (imageStream == null)
            {
                Size imageSize = new Size(85, 32);
                // Makes an 85 by 32 image, passes 300 to the manager and receives a new public key
                // through publicKey. The image stream is then read back from the cache, and the
                // text is cached under the same key.
                VerificationCodeImage image = VerificationCodeManager.GenerateAndCacheImage(HttpContext, imageSize, 300, out publicKey, charSet, enableLineNoise, minCount, maxCount);
                imageStream = VerificationCodeManager.GetCachedImageStream(getCurrentLevelKey(publicKey));
                VerificationCodeManager.CacheText(HttpContext, image.Text, getCurrentLevelKey(publicKey));
                isNew = true;
            }

            // The cookie is only written for a new key; a reused key keeps the browser's existing
            // cookie.
            if (isNew)
            {
                HttpCookie captchaCookie = new HttpCookie(cookieName, publicKey);
                Response.Cookies.Add(captchaCookie);
            }

            // No-cache makes the browser fetch a fresh image each time; Response.End stops the
            // request after the bytes are written.
            Response.Cache.SetCacheability(HttpCacheability.NoCache);
            Response.ContentType = "image/Jpeg";
            Response.BinaryWrite(imageStream.ToArray());
            Response.End();
        }

        /// <summary>
        /// Returns the key unchanged; every cache lookup goes through it, so the key form is set in
        /// one place.
        /// </summary>
        private string getCurrentLevelKey(string publicKey)
        {
            return publicKey;
        }
    }
}
