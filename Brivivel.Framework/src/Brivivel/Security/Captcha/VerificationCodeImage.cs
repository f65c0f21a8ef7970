using System.Drawing;

namespace Brivivel.Security.Captcha
{
    /// <summary>
    /// A generated captcha image: its code and its JPEG bytes.
    /// </summary>
    public class VerificationCodeImage
    {
        public VerificationCodeImage(string text, Size size, byte[] imageData)
        {
            Text = text;
            Size = size;
            ImageData = imageData;
        }

        /// <summary>
        /// 验证码文本
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// 图片尺寸
        /// </summary>
        public Size Size { get; private set; }

        /// <summary>
        /// 图片数据(JPEG)
        /// </summary>
        public byte[] ImageData { get; private set; }
    }
}
