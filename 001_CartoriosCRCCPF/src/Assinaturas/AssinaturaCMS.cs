/*
 * Produces, inspects and strips CMS (PKCS#7) signatures, using a certificate that the user picks
 * from the current user's personal store. SignFile encodes the text as Windows-1252, embeds it in
 * a SignedCms and signs it, calling VerifySign first to decide whether to decode the input.
 * getArquivoAssinado reads a signed file back, hashing the embedded content and gathering one
 * Certificado per signer. RemoveSignFile returns the embedded content after dropping the first
 * signer.
 */
using System;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;

namespace CartoriosCRC_CPF.Assinaturas {
    public class AssinaturaCMS : Assinatura {

        /// <summary>
        /// Returns the DER-encoded CMS message with the content attached. Any failure is rethrown
        /// as a plain Exception whose message carries the original one, including a cancelled
        /// dialog, where scollection[0] throws on the empty selection.
        /// </summary>
        public override byte[] SignFile(string arquivo, bool fileRequest = false) {
            try {
                byte[] data;
                if (fileRequest) {
                    data = Encoding.GetEncoding(1252).GetBytes(arquivo);
                } else {
                    data = Encoding.GetEncoding(1252).GetBytes(arquivo);
                }

                ContentInfo contentInfo = new ContentInfo(data);
                // false means the signature is not detached, so the content travels inside the
                // encoded message.
                SignedCms signedCms = new SignedCms(contentInfo, false);

                if (VerifySign(data)) {
                    signedCms.Decode(data);
                }

                X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadOnly);

                // Opens a dialog in which the user picks at most one certificate.
                X509Certificate2Collection scollection = X509Certificate2UI.SelectFromCollection(store.Certificates, "Selecionar Certificados", "Selecione um certificado", X509SelectionFlag.SingleSelection);
                store.Close();

                X509Certificate2 selectedCert = scollection[0];
                CmsSigner signer = new CmsSigner(selectedCert);
                // WholeChain embeds the signer's certificate chain, not just the end certificate,
                // so a verifier can build the path from the message alone.
                signer.IncludeOption = X509IncludeOption.WholeChain;

                // Sets the signing time in UTC.
                signer.SignedAttributes.Add(new Pkcs9SigningTime(DateTime.UtcNow));

                // The false argument allows the platform to prompt the user, for example for a
                // smart card PIN.
                signedCms.ComputeSignature(signer, false);
                return signedCms.Encode();

            } catch (Exception erro) {
                throw new Exception("Erro ao assinar arquivo. A mensagem retornada foi: " + erro.Message);
            }
        }

        /// <summary>
        /// Returns true only when the bytes decode as CMS and every signature checks. The true
        /// argument checks the signatures without validating the certificates' chains. Any
        /// exception, such as input that is not CMS, yields false.
        /// </summary>
        public override bool VerifySign(byte[] data) {
            try {
                SignedCms signedCms = new SignedCms();
                signedCms.Decode(data);
                signedCms.CheckSignature(true);
                return true;
            } catch {
                return false;
            }
        }

        /// <summary>
        /// Builds an ArquivoAssinado from a CMS file. It holds the MD5 of the embedded content as
        /// 32 lowercase hex characters, so BitConverter's "A1-B2-…" becomes "a1b2…". It also holds
        /// one Certificado per SignerInfo, added through adicionarCertificado. A file that is not
        /// CMS throws from Decode.
        /// </summary>
        public override ArquivoAssinado getArquivoAssinado(String filePath) {
            byte[] arq = File.ReadAllBytes(filePath);
            SignedCms signedCms = new SignedCms();
            signedCms.Decode(arq);

            X509Certificate2 certificadoOriginal;
            ArquivoAssinado arquivoAssinado = new ArquivoAssinado();
            MemoryStream arquivoOriginal = new MemoryStream(signedCms.ContentInfo.Content);
            using (var md5 = MD5.Create()) {
                arquivoAssinado.Md5ArquivoOriginal = BitConverter.ToString(md5.ComputeHash(arquivoOriginal)).Replace("-", "").ToLower();
            }

            Pkcs9SigningTime signingTime;
            // arquivoAssinado.certificado is replaced on each pass, so after the loop it holds the
            // last signer, while every signer still goes into the collection.
            foreach (SignerInfo signer in signedCms.SignerInfos) {
                certificadoOriginal = new X509Certificate2(signer.Certificate.RawData);
                arquivoAssinado.certificado = new Certificado(signer.Certificate.Subject);

                // Stops at the first signing-time attribute. Each attribute checked before it
                // resets DataAssinatura to empty, and with no signed attributes the property is
                // left unset.
                foreach (CryptographicAttributeObject signedAttribute in signer.SignedAttributes) {
                    if (signedAttribute.Values[0].GetType() == typeof(Pkcs9SigningTime)) {
                        signingTime = (Pkcs9SigningTime)signedAttribute.Values[0];
                        arquivoAssinado.certificado.DataAssinatura = "" + signingTime.SigningTime;
                        break;
                    } else {
                        arquivoAssinado.certificado.DataAssinatura = "";
                    }
                }
                arquivoAssinado.certificado.Email = certificadoOriginal.GetNameInfo(X509NameType.EmailName, false);
                // Takes the 11 characters found 16 characters after the marker in the certificate
                // bytes read as UTF-8; empty when the certificate has no marker.
                int posicaoCPF = Encoding.UTF8.GetString(certificadoOriginal.RawData).IndexOf(Encoding.UTF8.GetString(Utilidade.PackH("4C010301")));
                arquivoAssinado.certificado.CPF = posicaoCPF < 0 ? "" : Encoding.UTF8.GetString(certificadoOriginal.RawData).Substring(posicaoCPF + 16, 11);
                arquivoAssinado.certificado.X509 = certificadoOriginal;
                arquivoAssinado.adicionarCertificado(arquivoAssinado.certificado);
            }
            certificadoOriginal = null;
            return arquivoAssinado;
        }

        /// <summary>
        /// Returns the embedded content of a CMS file after removing the signer at index 0. The
        /// content is what was signed, so for output of SignFile it is the Windows-1252 text.
        /// </summary>
        public override byte[] RemoveSignFile(string filePath) {
            try {
                byte[] arq = File.ReadAllBytes(filePath);
                ContentInfo contentInfo = new ContentInfo(arq);
                SignedCms signedCms = new SignedCms(contentInfo);
                signedCms.Decode(arq);
                signedCms.RemoveSignature(0);
                return signedCms.ContentInfo.Content;
            } catch (Exception) {

                throw;
            }
        }
    }
}
