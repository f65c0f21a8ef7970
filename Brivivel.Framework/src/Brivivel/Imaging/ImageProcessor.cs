/*
 * Resizes an image stream to a target box and tells whether a loaded image is an animated GIF.
 * Resize either shrinks the image to fit the box or fills the box and cuts off what overflows
 * around the centre. It decodes the stream, picks a source rectangle and an output size, draws
 * onto a new bitmap, and encodes the bitmap into a new MemoryStream in the format GetSaveFormat
 * picks. The caller owns whichever stream comes back, which may be the input stream itself.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Brivivel.Imaging.Filters;

namespace Brivivel.Imaging
{
    /// <summary>
    /// Image operations on streams: resizing (scale or crop) and telling animated GIFs.
    /// </summary>
    public static class ImageProcessor
    {
        /// <summary>
        /// 缩放图片. The result keeps the image's format and starts at position 0; when the image
        /// needs no change (Scale of an image within the size) the input stream itself is returned.
        /// </summary>
        public static Stream Resize(Stream stream, int width, int height, ResizeMethod resizeMethod)
        {
            if (stream.CanSeek)
                stream.Position = 0;

            using (Image source = Image.FromStream(stream))
            {
                // AutoCrop becomes Crop only when both sides exceed the target; for example,
                // 800x150 into 200x200 is scaled, because its height already fits.
                if (resizeMethod == ResizeMethod.AutoCrop)
                    resizeMethod = source.Width > width && source.Height > height ? ResizeMethod.Crop : ResizeMethod.Scale;

                Rectangle sourceRect;
                Size targetSize;
                if (resizeMethod == ResizeMethod.Crop)
                {
                    // Cover the target size, then keep the centre.
                    double ratio = Math.Max((double)width / source.Width, (double)height / source.Height);
                    // Example: 800x600 into 200x200 gives ratio max(0.25, 0.333) = 0.333, so a
                    // 600x600 region is taken from x = 100, y = 0; Min keeps the region inside the
                    // image when rounding goes over.
                    int cropWidth = Math.Min(source.Width, (int)Math.Round(width / ratio));
                    int cropHeight = Math.Min(source.Height, (int)Math.Round(height / ratio));
                    sourceRect = new Rectangle((source.Width - cropWidth) / 2, (source.Height - cropHeight) / 2, cropWidth, cropHeight);
                    targetSize = new Size(width, height);
                }
                else
                {
                    // Scale never enlarges: an image already inside the box is handed back as it
                    // is, rewound, without being re-encoded.
                    if (source.Width <= width && source.Height <= height)
                    {
                        if (stream.CanSeek)
                            stream.Position = 0;
                        return stream;
                    }

                    // Example: 1000x500 into 200x200 gives ratio min(0.2, 0.4) = 0.2 and a 200x100
                    // output; Max(1, ...) stops a very thin image from rounding to zero pixels.
                    double ratio = Math.Min((double)width / source.Width, (double)height / source.Height);
                    sourceRect = new Rectangle(0, 0, source.Width, source.Height);
                    targetSize = new Size(Math.Max(1, (int)Math.Round(source.Width * ratio)), Math.Max(1, (int)Math.Round(source.Height * ratio)));
                }

                ImageFormat format = GetSaveFormat(source.RawFormat);
                using (Bitmap target = new Bitmap(targetSize.Width, targetSize.Height))
                {
                    using (Graphics graphics = Graphics.FromImage(target))
                    {
                        // JPEG has no alpha channel, so the canvas is filled white first;
                        // otherwise the new bitmap's transparent pixels would come out black.
                        if (format.Guid == ImageFormat.Jpeg.Guid)
                            graphics.Clear(Color.White);
                        graphics.InterpolationMode = InterpolationMode.HighQualityBicubic;
                        graphics.SmoothingMode = SmoothingMode.HighQuality;
                        graphics.PixelOffsetMode = PixelOffsetMode.HighQuality;
                        graphics.DrawImage(source, new Rectangle(0, 0, targetSize.Width, targetSize.Height), sourceRect, GraphicsUnit.Pixel);
                    }

                    // The result is not disposed here; it is rewound so the caller can read it
                    // from the start.
                    MemoryStream result = new MemoryStream();
                    target.Save(result, format);
                    result.Position = 0;
                    return result;
                }
            }
        }

        /// <summary>
        /// 是否为GIF动画(a GIF of more than one frame)
        /// </summary>
        public static bool IsGIFAnimation(Image image)
        {
            if (image == null || image.RawFormat.Guid != ImageFormat.Gif.Guid)
                return false;

            // GetFrameCount is asked about the time dimension only when the image lists that
            // dimension; a GIF with one frame counts as not animated.
            if (!image.FrameDimensionsList.Contains(FrameDimension.Time.Guid))
                return false;

            return image.GetFrameCount(FrameDimension.Time) > 1;
        }

        private static ImageFormat GetSaveFormat(ImageFormat rawFormat)
        {
            // Only these four formats are kept; any other source format is saved as JPEG.
            ImageFormat[] formats = { ImageFormat.Jpeg, ImageFormat.Png, ImageFormat.Gif, ImageFormat.Bmp };
            return formats.FirstOrDefault(f => f.Guid == rawFormat.Guid) ?? ImageFormat.Jpeg;
        }
    }
}
