/*
 * Renders the captcha field with its image and checks a posted answer. GenerateCaptcha writes a
 * text input named InputName and an img that points at the Shared controller's CaptchaImage
 * action. Clicking the image reloads it with isremove=true and a timestamp. IsCaptchaValid reads
 * the posted input and the cookie named in CaptchaSettings. It looks up the cached text by the
 * cookie's value through VerificationCodeManager and compares it with the trimmed input, ignoring
 * case.
 */
using System;
using System.Web;
using System.Web.Mvc;

namespace Brivivel.Security.Captcha
{
    /// <summary>
    /// Captcha as a text field named "Captcha" beside the image of the Shared controller's
    /// CaptchaImage action; the code is checked against the one kept in the session.
    /// </summary>
    public class DefaultCaptchaManager : ICaptchaManager
    {
        /// <summary>
        /// 验证码输入框的名称(also the ModelState key of its error)
        /// </summary>
        public const string InputName = "Captcha";

        public MvcHtmlString GenerateCaptcha(HtmlHelper htmlHelper, bool showCaptchaImage)
        {
            UrlHelper urlHelper = new UrlHelper(htmlHelper.ViewContext.RequestContext);
            string imageUrl = urlHelper.Action("CaptchaImage", "Shared", new { area = "" });
            // The separator is "&" when the action URL already has a query string, and "?"
            // otherwise. The click handler appends the current time after t=, so each reload asks
            // for a new URL.
            string refreshUrl = imageUrl + (imageUrl.Contains("?") ? "&" : "?") + "isremove=true&t=";

            TagBuilder input = new TagBuilder("input");
            input.MergeAttribute("type", "text");
            input.MergeAttribute("name", InputName);
            input.MergeAttribute("id", InputName);
            input.MergeAttribute("autocomplete", "off");
            // The input accepts no more characters than MaxCharacterCount, which is 4 by default.
            input.MergeAttribute("maxlength", CaptchaSettings.Instance().MaxCharacterCount.ToString());
            input.AddCssClass("captcha-input");

            TagBuilder image = new TagBuilder("img");
            image.MergeAttribute("id", InputName + "Image");
            image.MergeAttribute("alt", "验证码");
            image.MergeAttribute("title", "看不清？换一张");
            image.MergeAttribute("style", showCaptchaImage ? "cursor:pointer" : "cursor:pointer;display:none");
            image.MergeAttribute("onclick", "this.src='" + HttpUtility.JavaScriptStringEncode(refreshUrl) + "'+new Date().getTime();");
            image.AddCssClass("captcha-image");
            if (showCaptchaImage)
            {
                image.MergeAttribute("src", imageUrl);
            }
            else
            {
                // A hidden image keeps its URL in data-src. The first focus on the input moves
                // that URL into src and shows the image, so the image is not fetched until then.
                image.MergeAttribute("data-src", imageUrl);
                input.MergeAttribute("onfocus", "var i=document.getElementById('" + InputName + "Image');if(!i.getAttribute('src')){i.src=i.getAttribute('data-src');i.style.display='';}");
            }

            return MvcHtmlString.Create(input.ToString(TagRenderMode.SelfClosing) + image.ToString(TagRenderMode.SelfClosing));
        }

        public bool IsCaptchaValid(HttpContextBase httpContext)
        {
            string inputText = httpContext.Request.Form[InputName];
            HttpCookie cookie = httpContext.Request.Cookies[CaptchaSettings.Instance().CaptchaCookieName];
            // An empty answer, a missing cookie or an empty cookie value fails without looking up
            // the cache.
            if (string.IsNullOrWhiteSpace(inputText) || cookie == null || string.IsNullOrEmpty(cookie.Value))
                return false;

            string cachedText = VerificationCodeManager.GetCachedTextAndForceExpire(httpContext, cookie.Value);
            // A null cached text fails. Otherwise a cached "aB3x" matches the input "AB3X " after
            // trimming.
            return cachedText != null && string.Equals(cachedText, inputText.Trim(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
