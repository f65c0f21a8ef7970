// Replacement written for this project for Gma.QrCodeNet, which no registry here serves: the QR code
// is encoded by QRCoder and drawn with System.Drawing.

namespace Gma.QrCodeNet.Encoding
{
    /// <summary>
    /// The square of modules of a QR code symbol, without its quiet zone; true is dark.
    /// </summary>
    public class BitMatrix
    {
        private readonly bool[,] modules;

        internal BitMatrix(bool[,] modules)
        {
            this.modules = modules;
        }

        public int Width
        {
            get { return modules.GetLength(0); }
        }

        public bool this[int i, int j]
        {
            get { return modules[i, j]; }
        }
    }
}
