// Replacement written for this project for Gma.QrCodeNet, which no registry here serves: the QR code
// is encoded by QRCoder and drawn with System.Drawing.

namespace Gma.QrCodeNet.Encoding.Windows.Render
{
    /// <summary>
    /// How many modules of light border are drawn around the code.
    /// </summary>
    public enum QuietZoneModules
    {
        Zero = 0,
        Two = 2,
        Four = 4
    }
}
