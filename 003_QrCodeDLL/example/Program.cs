using QrCodeDLL;
using System;

namespace GerarQrCode
{
    /// <summary>
    /// mono GerarQrCode.exe ARQUIVO.bmp CONTEUDO TAMANHO: writes the QR code and prints the result.
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            Console.WriteLine(new ClsQrCode().gen_qr_file(args[0], args[1], int.Parse(args[2])));
        }
    }
}
