/*
 * Produces captcha codes and their images and keeps them for a later check. GenerateAndCacheImage
 * picks a random code, draws it as a JPEG and caches the bytes under a fresh key. The code itself
 * is only returned, so the caller must store it with CacheText under that same key.
 * GetCachedImageStream serves the bytes by key, and GetCachedTextAndForceExpire reads the code
 * once and drops both entries.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Web;
using System.Web.Caching;

namespace Brivivel.Security.Captcha
{
    /// <summary>
    /// Makes captcha images; keeps each image in the web cache and its code in the session, both
    /// under a public key that the browser holds in a cookie.
    /// </summary>
    public static class VerificationCodeManager
    {
        /// <summary>
        /// The same public key, after one prefix or the other, names both the cached image and the
        /// session entry.
        /// </summary>
        private const string ImageCacheKeyPrefix = "__CaptchaImage_";
        private const string TextSessionKeyPrefix = "__CaptchaText_";
        /// <summary>
        /// Digits leaves out 0 and 1, and Letters leaves out i, l and o in both cases.
        /// </summary>
        private const string Digits = "23456789";
        private const string Letters = "abcdefghjkmnpqrstuvwxyzABCDEFGHJKLMNPQRSTUVWXYZ";

        /// <summary>
        /// 生成验证码图片并缓存cacheSeconds秒; publicKey is the new key it is cached under.
        /// </summary>
        public static VerificationCodeImage GenerateAndCacheImage(HttpContextBase httpContext, Size size, int cacheSeconds, out string publicKey,
            CaptchaCharacterSet characterSet, bool enableLineNoise, int minCharacterCount, int maxCharacterCount)
        {
            string text = GenerateText(characterSet, minCharacterCount, maxCharacterCount);
            byte[] imageData = DrawImage(text, size, enableLineNoise);

            // The N format gives 32 hex digits with no dashes, and each call makes a new key.
            publicKey = Guid.NewGuid().ToString("N");
            // The expiry is absolute: the entry goes cacheSeconds after generation however often
            // it is read, so 300 gives five minutes.
            httpContext.Cache.Insert(ImageCacheKeyPrefix + publicKey, imageData, null, DateTime.UtcNow.AddSeconds(cacheSeconds), Cache.NoSlidingExpiration);

            return new VerificationCodeImage(text, size, imageData);
        }

        /// <summary>
        /// 获取缓存的验证码图片; null when it has expired or was never made.
        /// </summary>
        public static MemoryStream GetCachedImageStream(string publicKey)
        {
            // An expired, removed or unknown key gives null here, not an empty stream.
            byte[] imageData = HttpRuntime.Cache.Get(ImageCacheKeyPrefix + publicKey) as byte[];
            return imageData == null ? null : new MemoryStream(imageData);
        }

        /// <summary>
        /// 在会话中保存验证码文本
        /// </summary>
        public static void CacheText(HttpContextBase httpContext, string text, string publicKey)
        {
            httpContext.Session[TextSessionKeyPrefix + publicKey] = text;
        }

        /// <summary>
        /// 获取验证码文本并使其失效: the code (null when there is none) is removed from the session
        /// and its image from the cache, so each code is checked once.
        /// </summary>
        public static string GetCachedTextAndForceExpire(HttpContextBase httpContext, string publicKey)
        {
            string sessionKey = TextSessionKeyPrefix + publicKey;
            string text = null;
            // Without a session no code is returned, but the image is still removed below.
            if (httpContext.Session != null)
            {
                text = httpContext.Session[sessionKey] as string;
                // The entry is removed right after it is read, so a second call with the same key
                // finds null.
                httpContext.Session.Remove(sessionKey);
            }

            httpContext.Cache.Remove(ImageCacheKeyPrefix + publicKey);
            return text;
        }

        private static string GenerateText(CaptchaCharacterSet characterSet, int minCount, int maxCount)
        {
            string characters;
            switch (characterSet)
            {
                case CaptchaCharacterSet.Digits:
                    characters = Digits;
                    break;
                case CaptchaCharacterSet.Letters:
                    characters = Letters;
                    break;
                default:
                    characters = Digits + Letters;
                    break;
            }

            // The length lies in minCount..maxCount inclusive. With min 4 and max 6 it is 4 +
            // NextRandom(3), so 4, 5 or 6. When maxCount is not above minCount, the length is
            // minCount.
            int count = maxCount > minCount ? minCount + NextRandom(maxCount - minCount + 1) : minCount;
            StringBuilder builder = new StringBuilder(count);
            for (int i = 0; i < count; i++)
                builder.Append(characters[NextRandom(characters.Length)]);

            return builder.ToString();
        }

        private static byte[] DrawImage(string text, Size size, bool enableLineNoise)
        {
            using (Bitmap bitmap = new Bitmap(size.Width, size.Height))
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                graphics.SmoothingMode = SmoothingMode.AntiAlias;
                graphics.Clear(Color.White);

                // The width is split into text.Length + 1 cells, which leaves half a cell of
                // margin at each end; 120 pixels and 5 characters give 20-pixel cells.
                float charWidth = (float)size.Width / (text.Length + 1);
                // The font height is the smaller of 60% of the height and 1.2 cells; for 120×40
                // and 5 characters both give 24 pixels.
                float fontSize = Math.Min(size.Height * 0.6f, charWidth * 1.2f);
                using (Font font = new Font(FontFamily.GenericSansSerif, fontSize, FontStyle.Bold, GraphicsUnit.Pixel))
                {
                    for (int i = 0; i < text.Length; i++)
                    {
                        using (Brush brush = new SolidBrush(RandomDarkColor()))
                        {
                            GraphicsState state = graphics.Save();
                            float x = charWidth * (i + 0.5f);
                            // The character is centred vertically, then moved by NextRandom(5) -
                            // 2, which is -2 to 2 pixels.
                            float y = (size.Height - fontSize) / 2 + NextRandom(5) - 2;
                            // Moving the origin to the cell's centre makes the -20 to 20 degree
                            // rotation turn the character about itself, and drawing at minus half
                            // a cell puts it back in place. Restore undoes both before the next
                            // character.
                            graphics.TranslateTransform(x + charWidth / 2, y + fontSize / 2);
                            graphics.RotateTransform(NextRandom(41) - 20);
                            graphics.DrawString(text[i].ToString(), font, brush, -charWidth / 2, -fontSize / 2);
                            graphics.Restore(state);
                        }
                    }
                }

                if (enableLineNoise)
                {
                    for (int i = 0; i < 3; i++)
                    {
                        using (Pen pen = new Pen(RandomDarkColor(), 1))
                        {
                            // Each noise curve runs from the left edge to the right edge at random
                            // heights and bends through two random points.
                            graphics.DrawBezier(pen,
                                new Point(0, NextRandom(size.Height)),
                                new Point(NextRandom(size.Width), NextRandom(size.Height)),
                                new Point(NextRandom(size.Width), NextRandom(size.Height)),
                                new Point(size.Width, NextRandom(size.Height)));
                        }
                    }
                }

                // One dark pixel is set for every 20 pixels of area, so 120×40 gets 240; some may
                // land on the same spot.
                for (int i = 0; i < size.Width * size.Height / 20; i++)
                    bitmap.SetPixel(NextRandom(size.Width), NextRandom(size.Height), RandomDarkColor());

                using (MemoryStream stream = new MemoryStream())
                {
                    bitmap.Save(stream, ImageFormat.Jpeg);
                    return stream.ToArray();
                }
            }
        }

        private static Color RandomDarkColor()
        {
            // Each channel is 0..149, so the colours stay dark against the white background.
            return Color.FromArgb(NextRandom(150), NextRandom(150), NextRandom(150));
        }

        private static int NextRandom(int maxValue)
        {
            // The result is 0 to maxValue - 1; a maxValue of 1 or less returns 0 without drawing
            // bytes.
            if (maxValue <= 1)
                return 0;

            byte[] bytes = new byte[4];
            using (RandomNumberGenerator generator = RandomNumberGenerator.Create())
                generator.GetBytes(bytes);

            return (int)(BitConverter.ToUInt32(bytes, 0) % (uint)maxValue);
        }
    }
}
