using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;

namespace Brivivel.Imaging
{
    /// <summary>
    /// Reads what an image stream holds: its format (as a content type) and its size.
    /// </summary>
    public static class ImageMetadata
    {
        /// <summary>
        /// 检查流是否为图片; gives its content type (image/jpeg ...) and size. The stream is left at position 0.
        /// </summary>
        public static bool Check(Stream stream, out string rawFormat, out int width, out int height)
        {
            rawFormat = null;
            width = 0;
            height = 0;

            if (stream == null)
                return false;

            try
            {
                if (stream.CanSeek)
                    stream.Position = 0;

                using (Image image = Image.FromStream(stream, false, false))
                {
                    ImageCodecInfo codec = ImageCodecInfo.GetImageDecoders().FirstOrDefault(c => c.FormatID == image.RawFormat.Guid);
                    if (codec == null)
                        return false;

                    rawFormat = codec.MimeType;
                    width = image.Width;
                    height = image.Height;
                    return true;
                }
            }
            catch (ArgumentException)
            {
                return false;
            }
            finally
            {
                if (stream.CanSeek)
                    stream.Position = 0;
            }
        }
    }
}
