/*
 * Any failure, including a missing argument, lands in the catch, which prints only the message.
 * The CMS path writes the .p7s before reading it back, because getArquivoAssinado and
 * RemoveSignFile take a path, while SignFile and VerifySign work on text and bytes in memory.
 */
using CartoriosCRC_CPF.Assinaturas;
using System;
using System.IO;
using System.Text;

namespace AssinarArquivo {
    /// <summary>
    /// mono AssinarArquivo.exe ARQUIVO: signs a .xml with XML-DSig, any other file with CMS into ARQUIVO.p7s.
    /// </summary>
    class Program {
        static void Main(string[] args) {
            try {
                // The file is decoded as code page 1252, the same page later used to turn the
                // extracted content back into text.
                string texto = File.ReadAllText(args[0], Encoding.GetEncoding(1252));
                // OrdinalIgnoreCase lets ".XML" or ".Xml" take the XML-DSig path too.
                if (Path.GetExtension(args[0]).Equals(".xml", StringComparison.OrdinalIgnoreCase)) {
                    AssinaturaDSIG dsig = new AssinaturaDSIG();
                    dsig.arquivo = texto;
                    Console.WriteLine(dsig.SignFile());
                    return;
                }
                AssinaturaCMS cms = new AssinaturaCMS();
                // SignFile takes the text itself, not a path, and returns the encoded signature
                // with the content inside.
                byte[] assinado = cms.SignFile(texto);
                string p7s = args[0] + ".p7s";
                File.WriteAllBytes(p7s, assinado);
                Console.WriteLine("Gravado: " + p7s);
                Console.WriteLine("Assinatura válida: " + cms.VerifySign(assinado));
                ArquivoAssinado arquivo = cms.getArquivoAssinado(p7s);
                foreach (Certificado certificado in arquivo.certificados) {
                    Console.WriteLine("Signatário: " + certificado.CommonName + " | CPF: " + certificado.CPF + " | E-mail: " + certificado.Email + " | Data: " + certificado.DataAssinatura);
                }
                Console.WriteLine("MD5 do conteúdo: " + arquivo.Md5ArquivoOriginal);
                Console.WriteLine("Conteúdo: " + Encoding.GetEncoding(1252).GetString(cms.RemoveSignFile(p7s)));
            } catch (Exception erro) {
                Console.WriteLine(erro.Message);
            }
        }
    }
}
