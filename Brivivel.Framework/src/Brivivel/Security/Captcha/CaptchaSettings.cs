using System;
using System.Configuration;

namespace Brivivel.Security.Captcha
{
    /// <summary>
    /// Captcha settings; the app config's appSettings "EnableCaptcha" (true/false) turns captchas on or off.
    /// </summary>
    public class CaptchaSettings
    {
        private static readonly CaptchaSettings instance = new CaptchaSettings();

        private CaptchaSettings()
        {
            bool enableCaptcha;
            EnableCaptcha = !bool.TryParse(ConfigurationManager.AppSettings["EnableCaptcha"], out enableCaptcha) || enableCaptcha;
            CaptchaCookieName = "__CaptchaKey";
            EnableLineNoise = true;
            CharacterSet = CaptchaCharacterSet.LettersAndDigits;
            MinCharacterCount = 4;
            MaxCharacterCount = 4;
            CaptchaLimitCount = 3;
        }

        /// <summary>
        /// 获取唯一实例
        /// </summary>
        public static CaptchaSettings Instance()
        {
            return instance;
        }

        /// <summary>
        /// 是否启用验证码
        /// </summary>
        public bool EnableCaptcha { get; set; }

        /// <summary>
        /// 存放验证码公钥的Cookie名称
        /// </summary>
        public string CaptchaCookieName { get; set; }

        /// <summary>
        /// 是否画干扰线
        /// </summary>
        public bool EnableLineNoise { get; set; }

        /// <summary>
        /// 验证码字符集
        /// </summary>
        public CaptchaCharacterSet CharacterSet { get; set; }

        /// <summary>
        /// 验证码最少字符数
        /// </summary>
        public int MinCharacterCount { get; set; }

        /// <summary>
        /// 验证码最多字符数
        /// </summary>
        public int MaxCharacterCount { get; set; }

        /// <summary>
        /// 限制次数的场景中,尝试多少次后开始要求验证码
        /// </summary>
        public int CaptchaLimitCount { get; set; }
    }
}
