// Replacement written for this project for Gma.QrCodeNet, which no registry here serves: the QR code
// is encoded by QRCoder and drawn with System.Drawing.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Gma.QrCodeNet.Encoding.Windows.Render
{
    /// <summary>
    /// Draws a QR code's matrix as an image with System.Drawing.
    /// </summary>
    public class GraphicsRenderer
    {
        private readonly FixedCodeSize size;
        private readonly Brush darkBrush;
        private readonly Brush lightBrush;

        public GraphicsRenderer(FixedCodeSize size, Brush darkBrush, Brush lightBrush)
        {
            this.size = size;
            this.darkBrush = darkBrush;
            this.lightBrush = lightBrush;
        }

        /// <summary>
        /// Writes the image of the matrix, in the given format, to the stream: light background,
        /// the code centred in it.
        /// </summary>
        public void WriteToStream(BitMatrix matrix, ImageFormat imageFormat, Stream stream)
        {
            int moduleSize = size.ModuleSize(matrix.Width);
            int width = System.Math.Max(size.QrCodeWidth, moduleSize * matrix.Width);
            int padding = (width - moduleSize * matrix.Width) / 2;
            using (var bitmap = new Bitmap(width, width))
            {
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.FillRectangle(lightBrush, 0, 0, width, width);
                    for (int row = 0; row < matrix.Width; row++)
                    {
                        for (int column = 0; column < matrix.Width; column++)
                        {
                            if (matrix[column, row])
                            {
                                graphics.FillRectangle(darkBrush, padding + column * moduleSize, padding + row * moduleSize, moduleSize, moduleSize);
                            }
                        }
                    }
                }
                bitmap.Save(stream, imageFormat);
            }
        }
    }
}
