// Replacement written for this project for Gma.QrCodeNet, which no registry here serves: the QR code
// is encoded by QRCoder and drawn with System.Drawing.

namespace Gma.QrCodeNet.Encoding
{
    /// <summary>
    /// How much of a QR code may be damaged and still read: about 7, 15, 25 or 30 per cent.
    /// </summary>
    public enum ErrorCorrectionLevel
    {
        L,
        M,
        Q,
        H
    }
}
