using System.Web;

namespace Brivivel.Security.Captcha
{
    /// <summary>
    /// Decides whether a scenario asks for a captcha, counting attempts in the session.
    /// </summary>
    public static class CaptchaUtility
    {
        /// <summary>
        /// 是否使用验证码: always when captchas are on, or with isLimitCount only once the session
        /// has made CaptchaLimitCount attempts in this scenario. addCount counts this call as an
        /// attempt (after the answer is decided).
        /// </summary>
        public static bool UseCaptcha(VerificationCode.VerifyScenarios scenario, bool isLimitCount, bool addCount)
        {
            if (!CaptchaSettings.Instance().EnableCaptcha)
                return false;

            HttpContext httpContext = HttpContext.Current;
            var session = httpContext == null ? null : httpContext.Session;
            string countKey = "__CaptchaCount_" + scenario;
            int count = session != null && session[countKey] is int ? (int)session[countKey] : 0;

            if (addCount && session != null)
                session[countKey] = count + 1;

            if (!isLimitCount)
                return true;

            return count >= CaptchaSettings.Instance().CaptchaLimitCount;
        }
    }
}
