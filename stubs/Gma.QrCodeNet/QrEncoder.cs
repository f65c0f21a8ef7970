// Replacement written for this project for Gma.QrCodeNet, which no registry here serves: the QR code
// is encoded by QRCoder and drawn with System.Drawing.
using QRCoder;

namespace Gma.QrCodeNet.Encoding
{
    /// <summary>
    /// Encodes text as a QR code at an error correction level.
    /// </summary>
    public class QrEncoder
    {
        private readonly ErrorCorrectionLevel errorCorrectionLevel;

        public QrEncoder(ErrorCorrectionLevel errorCorrectionLevel)
        {
            this.errorCorrectionLevel = errorCorrectionLevel;
        }

        /// <summary>
        /// Encodes <paramref name="content"/>; false (and a code without matrix) when it is too
        /// long for a QR code.
        /// </summary>
        public bool TryEncode(string content, out QrCode qrCode)
        {
            QRCodeData data;
            try
            {
                using (var generator = new QRCodeGenerator())
                {
                    data = generator.CreateQrCode(content, ToEccLevel(errorCorrectionLevel));
                }
            }
            catch (QRCoder.Exceptions.DataTooLongException)
            {
                qrCode = new QrCode(null);
                return false;
            }

            // QRCoder's matrix carries a quiet zone around the symbol; the symbol is 17 + 4 * version
            // modules wide.
            int size = 17 + 4 * data.Version;
            int offset = (data.ModuleMatrix.Count - size) / 2;
            var modules = new bool[size, size];
            for (int row = 0; row < size; row++)
            {
                for (int column = 0; column < size; column++)
                {
                    modules[column, row] = data.ModuleMatrix[offset + row][offset + column];
                }
            }
            qrCode = new QrCode(new BitMatrix(modules));
            return true;
        }

        private static QRCodeGenerator.ECCLevel ToEccLevel(ErrorCorrectionLevel level)
        {
            switch (level)
            {
                case ErrorCorrectionLevel.L:
                    return QRCodeGenerator.ECCLevel.L;
                case ErrorCorrectionLevel.Q:
                    return QRCodeGenerator.ECCLevel.Q;
                case ErrorCorrectionLevel.H:
                    return QRCodeGenerator.ECCLevel.H;
                default:
                    return QRCodeGenerator.ECCLevel.M;
            }
        }
    }
}
