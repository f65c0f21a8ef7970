// Replacement written for this project for Gma.QrCodeNet, which no registry here serves: the QR code
// is encoded by QRCoder and drawn with System.Drawing.

namespace Gma.QrCodeNet.Encoding
{
    /// <summary>
    /// An encoded QR code: its matrix of modules (null when the content could not be encoded).
    /// </summary>
    public class QrCode
    {
        internal QrCode(BitMatrix matrix)
        {
            Matrix = matrix;
        }

        public BitMatrix Matrix { get; private set; }
    }
}
