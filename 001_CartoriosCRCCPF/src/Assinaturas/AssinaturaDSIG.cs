/*
 * Adds an enveloped XML-DSig signature to the XML text in arquivo and returns the signed document
 * as a string. The certificate is picked by the user from the current user's personal store.
 * Failures surface as AssinaturaException with one of three messages, depending on the step that
 * failed.
 */
using CartoriosCRC_CPF.Exceptions;
using System;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Xml;

namespace CartoriosCRC_CPF.Assinaturas {
    public class AssinaturaDSIG {
        public string arquivo { get; set; }

        /// <summary>
        /// A cancelled selection makes scollection[0] throw and ends in the generic catch with
        /// "Nenhum certificado selecionado.". A certificate without a private key gives "Token não
        /// encontrado.", and any error while loading or signing the XML gives "Erro ao assinar.".
        /// </summary>
        public string SignFile() {
            try {
                X509Store store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                store.Open(OpenFlags.ReadOnly);
                X509Certificate2Collection scollection = X509Certificate2UI.SelectFromCollection(store.Certificates, "Selecionar Certificados", "Selecione um certificado", X509SelectionFlag.SingleSelection);
                store.Close();
                X509Certificate2 selectedCert = scollection[0];

                if (selectedCert.HasPrivateKey) {
                    try {
                        XmlDocument xmlDoc = new XmlDocument();
                        // Whitespace is kept exactly, so that the digest computed here matches one
                        // computed later over the stored text.
                        xmlDoc.PreserveWhitespace = true;
                        xmlDoc.LoadXml(arquivo);
                        SignedXml signedXml = new SignedXml(xmlDoc);
                        signedXml.SigningKey = selectedCert.PrivateKey;

                        Reference reference = new Reference();
                        // An empty URI references the whole document, and the enveloped transform
                        // leaves the Signature element itself out of the digest.
                        reference.Uri = "";

                        XmlDsigEnvelopedSignatureTransform env = new XmlDsigEnvelopedSignatureTransform();
                        reference.AddTransform(env);

                        signedXml.AddReference(reference);
                        KeyInfo keyInfo = new KeyInfo();
                        // Embeds the certificate so that a verifier can read the public key from
                        // the signature.
                        keyInfo.AddClause(new KeyInfoX509Data(selectedCert));

                        signedXml.KeyInfo = keyInfo;

                        signedXml.ComputeSignature();
                        // get the XML representation of the signature and save
                        // it to an XmlElement object
                        XmlElement xmlDigitalSignature = signedXml.GetXml();
                        // append the element to the XML document
                        xmlDoc.DocumentElement.AppendChild(xmlDoc.ImportNode(xmlDigitalSignature, true));

                        return xmlDoc.InnerXml;
                    } catch (Exception) {
                        throw new AssinaturaException("Erro ao assinar.");
                    }
                }
                throw new AssinaturaException("Token não encontrado.");
            } catch (AssinaturaException) {
                throw;
            } catch {
                throw new AssinaturaException("Nenhum certificado selecionado.");
            }
        }
    }
}
