namespace Brivivel.Security.Captcha
{
    /// <summary>
    /// Holds the captcha scenarios (VerificationCode.VerifyScenarios.Login ...).
    /// </summary>
    public static class VerificationCode
    {
        /// <summary>
        /// Where a captcha is asked for; attempts are counted for each scenario apart.
        /// </summary>
        public enum VerifyScenarios
        {
            /// <summary>
            /// 一般场景
            /// </summary>
            Normal,

            /// <summary>
            /// 用户操作(发帖、评论等)
            /// </summary>
            User,

            /// <summary>
            /// 用户登录
            /// </summary>
            Login,

            /// <summary>
            /// 后台管理登录
            /// </summary>
            AdminLogin
        }
    }
}
