// Replacement written for this project for Gma.QrCodeNet, which no registry here serves: the QR code
// is encoded by QRCoder and drawn with System.Drawing.

namespace Gma.QrCodeNet.Encoding.Windows.Render
{
    /// <summary>
    /// Draws a code at a fixed width in pixels, quiet zone included; each module gets the whole
    /// number of pixels that fits.
    /// </summary>
    public class FixedCodeSize
    {
        public FixedCodeSize(int qrCodeWidth, QuietZoneModules quietZoneModules)
        {
            QrCodeWidth = qrCodeWidth;
            QuietZoneModules = quietZoneModules;
        }

        public int QrCodeWidth { get; private set; }

        public QuietZoneModules QuietZoneModules { get; private set; }

        /// <summary>
        /// The size in pixels of one module of a matrix <paramref name="matrixWidth"/> modules wide.
        /// </summary>
        internal int ModuleSize(int matrixWidth)
        {
            int modules = matrixWidth + 2 * (int)QuietZoneModules;
            return System.Math.Max(1, QrCodeWidth / modules);
        }
    }
}
