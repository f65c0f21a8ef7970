using System.Web;
using System.Web.Mvc;

namespace Brivivel.Security.Captcha
{
    /// <summary>
    /// Renders the captcha field of a form and checks what a post typed into it.
    /// </summary>
    public interface ICaptchaManager
    {
        /// <summary>
        /// 生成验证码的Html(input and image); with showCaptchaImage false the image loads when the field gets focus.
        /// </summary>
        MvcHtmlString GenerateCaptcha(HtmlHelper htmlHelper, bool showCaptchaImage);

        /// <summary>
        /// 验证提交的验证码; each code can be checked once.
        /// </summary>
        bool IsCaptchaValid(HttpContextBase httpContext);
    }
}
