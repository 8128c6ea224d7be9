// Stand-in for the members of QrCode.Net's renderer (Gma.QrCodeNet.Encoding.Windows.Render) that
// ClsQrCode calls, which no registry here serves: draws a matrix with System.Drawing.
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace Gma.QrCodeNet.Encoding.Windows.Render
{
    public enum QuietZoneModules
    {
        Zero = 0
    }

    public class FixedCodeSize
    {
        public int CodeSize { get; private set; }
        public QuietZoneModules QuietZoneModules { get; private set; }

        public FixedCodeSize(int codeSize, QuietZoneModules quietZoneModules)
        {
            CodeSize = codeSize;
            QuietZoneModules = quietZoneModules;
        }
    }

    public class GraphicsRenderer
    {
        private readonly FixedCodeSize tamanho;
        private readonly Brush escuro;
        private readonly Brush claro;

        public GraphicsRenderer(FixedCodeSize tamanho, Brush escuro, Brush claro)
        {
            this.tamanho = tamanho;
            this.escuro = escuro;
            this.claro = claro;
        }

        /// <summary>
        /// Draws the matrix on a CodeSize by CodeSize image and writes it in the format given,
        /// leaving the stream at its start for the caller to read it back.
        /// </summary>
        public void WriteToStream(bool[,] matrix, ImageFormat format, Stream stream)
        {
            int margem = (int)tamanho.QuietZoneModules;
            float modulo = (float)tamanho.CodeSize / (matrix.GetLength(0) + 2 * margem);
            using (Bitmap imagem = new Bitmap(tamanho.CodeSize, tamanho.CodeSize))
            using (Graphics grafico = Graphics.FromImage(imagem))
            {
                grafico.FillRectangle(claro, 0, 0, tamanho.CodeSize, tamanho.CodeSize);
                for (int x = 0; x < matrix.GetLength(0); x++)
                {
                    for (int y = 0; y < matrix.GetLength(1); y++)
                    {
                        if (matrix[x, y])
                        {
                            grafico.FillRectangle(escuro, (x + margem) * modulo, (y + margem) * modulo, modulo, modulo);
                        }
                    }
                }
                imagem.Save(stream, format);
            }
            stream.Position = 0;
        }
    }
}
