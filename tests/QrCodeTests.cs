/*
 * Writes a QR code bitmap, then reopens it to check that its size in pixels equals the size
 * requested and that ZXing decodes the same text. A path inside a directory that was never created
 * must make gen_qr_file return an error message instead of "Sucesso".
 */
using QrCodeDLL;
using System.Drawing;
using System.IO;
using Xunit;
using ZXing;

namespace Security.Tests
{
    public class QrCodeTests
    {
        [Fact]
        public void gen_qr_file_grava_o_qr_code_no_tamanho_pedido()
        {
            string arquivo = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName() + ".bmp");
            Assert.Equal("Sucesso", new ClsQrCode().gen_qr_file(arquivo, "https://cartorio.example/selo?c=ABC123", 250));

            // The using block releases the bitmap and the file it holds open.
            using (Bitmap imagem = new Bitmap(arquivo))
            {
                Assert.Equal(new Size(250, 250), imagem.Size);
                Assert.Equal("https://cartorio.example/selo?c=ABC123", new BarcodeReader().Decode(imagem).Text);
            }
        }

        [Fact]
        public void gen_qr_file_devolve_a_mensagem_do_erro()
        {
            // The random directory is never created, so writing qr.bmp fails.
            string arquivo = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName(), "qr.bmp");
            Assert.NotEqual("Sucesso", new ClsQrCode().gen_qr_file(arquivo, "conteudo", 100));
        }
    }
}
