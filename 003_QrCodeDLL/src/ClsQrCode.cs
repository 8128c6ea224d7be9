/*
 * Encodes text as a QR code with medium error correction, renders it black on white with no quiet
 * zone into an in-memory BMP, rescales it to an image_size-pixel square and saves it as a BMP
 * file. Errors come back as text rather than exceptions.
 */
using Gma.QrCodeNet.Encoding.Windows.Render;
using System;
using System.IO;
using System.Text;

namespace QrCodeDLL
{
    public class ClsQrCode
    {
        public string gen_qr_file(string file_name, string content, int image_size)
        {
            try
            {
                Gma.QrCodeNet.Encoding.QrEncoder qrEncoder = new Gma.QrCodeNet.Encoding.QrEncoder(Gma.QrCodeNet.Encoding.ErrorCorrectionLevel.M);
                Gma.QrCodeNet.Encoding.QrCode qrCode;
                qrEncoder.TryEncode(content, out qrCode);
                // FixedCodeSize fits the whole code into image_size pixels, and Zero leaves no
                // white border around it.
                var render = new GraphicsRenderer(new FixedCodeSize(image_size, QuietZoneModules.Zero), System.Drawing.Brushes.Black, System.Drawing.Brushes.White);
                using (MemoryStream ms = new MemoryStream())
                {
                    render.WriteToStream(qrCode.Matrix, System.Drawing.Imaging.ImageFormat.Bmp, ms);
                    // The rendered bytes are read back as a Bitmap and redrawn at exactly
                    // image_size by image_size before saving.
                    using (var imageTemporario = new System.Drawing.Bitmap(ms))
                    using (var imagem = new System.Drawing.Bitmap(imageTemporario, new System.Drawing.Size(image_size, image_size)))
                    {
                        imagem.Save(file_name, System.Drawing.Imaging.ImageFormat.Bmp);
                    }
                }

                return "Sucesso";
            }
            catch (Exception ex)
            {
                // Callers must compare the result with "Sucesso", because exception messages are
                // returned through the same string.
                return ex.Message;
            }
        }
    }
}
