namespace Brivivel.Security.Captcha
{
    /// <summary>
    /// Characters that a captcha code is made of (look-alike characters such as 0/O and 1/l are left out).
    /// </summary>
    public enum CaptchaCharacterSet
    {
        /// <summary>
        /// 数字
        /// </summary>
        Digits,

        /// <summary>
        /// 字母
        /// </summary>
        Letters,

        /// <summary>
        /// 字母和数字
        /// </summary>
        LettersAndDigits
    }
}
