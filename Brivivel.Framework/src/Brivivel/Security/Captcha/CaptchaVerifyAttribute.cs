using System;
using System.Web.Mvc;
using Brivivel.Environment;

namespace Brivivel.Security.Captcha
{
    /// <summary>
    /// Checks the posted captcha before the action runs; a wrong or missing code puts an error in
    /// ModelState under the key "Captcha".
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Class, AllowMultiple = false)]
    public class CaptchaVerifyAttribute : ActionFilterAttribute
    {
        public CaptchaVerifyAttribute(VerificationCode.VerifyScenarios scenario)
        {
            Scenario = scenario;
        }

        /// <summary>
        /// 验证场景
        /// </summary>
        public VerificationCode.VerifyScenarios Scenario { get; private set; }

        /// <summary>
        /// 是否只在尝试次数达到限制后才验证(as the form's Captcha helper was told)
        /// </summary>
        public bool IsLimitCount { get; set; }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            if (!CaptchaUtility.UseCaptcha(Scenario, IsLimitCount, true))
                return;

            ICaptchaManager captchaManager = DIContainer.Resolve<ICaptchaManager>();
            if (!captchaManager.IsCaptchaValid(filterContext.HttpContext))
                filterContext.Controller.ViewData.ModelState.AddModelError(DefaultCaptchaManager.InputName, "验证码输入错误");
        }
    }
}
