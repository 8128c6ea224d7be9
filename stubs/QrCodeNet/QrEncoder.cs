// Stand-in for the members of QrCode.Net (Gma.QrCodeNet.Encoding) that ClsQrCode calls, which no
// registry here serves. The encoding hands on to the served package QRCoder.
using QRCoder;
using System;

namespace Gma.QrCodeNet.Encoding
{
    public enum ErrorCorrectionLevel
    {
        M
    }

    public class QrCode
    {
        /// <summary>
        /// The modules, [x, y], true where dark, without a quiet zone.
        /// </summary>
        public bool[,] Matrix { get; internal set; }
    }

    public class QrEncoder
    {
        private readonly ErrorCorrectionLevel nivel;

        public QrEncoder(ErrorCorrectionLevel nivel)
        {
            this.nivel = nivel;
        }

        /// <summary>
        /// Encodes content; false, with an empty QrCode, when it can't be encoded.
        /// </summary>
        public bool TryEncode(string content, out QrCode qrCode)
        {
            qrCode = new QrCode();
            try
            {
                QRCodeGenerator.ECCLevel ecc = (QRCodeGenerator.ECCLevel)Enum.Parse(typeof(QRCodeGenerator.ECCLevel), nivel.ToString());
                QRCodeData dados = new QRCodeGenerator().CreateQrCode(content, ecc);
                // QRCoder's matrix carries a quiet zone of 4 modules a side, rows first.
                int tamanho = dados.ModuleMatrix.Count - 8;
                qrCode.Matrix = new bool[tamanho, tamanho];
                for (int y = 0; y < tamanho; y++)
                {
                    for (int x = 0; x < tamanho; x++)
                    {
                        qrCode.Matrix[x, y] = dados.ModuleMatrix[y + 4][x + 4];
                    }
                }
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
    }
}
