/*
 * Exercises the CMS and XML-DSig signers, the DAP request's proxy and signing, the DAP reply
 * parser and Certificado's subject parsing. Signing tests pick a certificate by writing its
 * thumbprint to the process-wide CERTIFICADO_SELECIONADO variable, which the certificate picker
 * reads. Because of that shared variable, every class that sets it belongs to the "Certificados"
 * collection, which xUnit runs one test at a time, and whose fixture installs the certificates
 * once through Mono's certmgr. RespostasTests sets no certificate and stays outside the
 * collection.
 */
using CartoriosCRC_CPF.Assinaturas;
using CartoriosCRC_CPF.Exceptions;
using CartoriosCRC_CPF.WebService.WebServiceDAP;
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Security.Cryptography.Pkcs;
using System.Security.Cryptography.X509Certificates;
using System.Security.Cryptography.Xml;
using System.Text;
using System.Xml;
using Xunit;

namespace Security.Tests {
    /// <summary>
    /// Puts the test signer (with its key) and a certificate without a key into the user's My store.
    /// </summary>
    public class CertificadosFixture {
        /// <summary>
        /// Thumbprint of the certificate that has a private key; selecting it lets signing succeed.
        /// </summary>
        public string Signatario { get; }
        /// <summary>
        /// Thumbprint of a certificate stored without a key; selecting it drives the "Token não
        /// encontrado." error.
        /// </summary>
        public string SemChave { get; }

        public CertificadosFixture() {
            string pfx = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "signatario.pfx");
            string cer = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "semchave.cer");
            // Adds the PKCS#12 file, opened with the same password used below to load it, so the
            // key goes into the store too.
            Certmgr("-add -c -p senha My \"" + pfx + "\"");
            // A .cer file carries only the public certificate, so this entry has no private key.
            Certmgr("-add -c My \"" + cer + "\"");
            Signatario = new X509Certificate2(pfx, "senha").Thumbprint;
            SemChave = new X509Certificate2(cer).Thumbprint;
        }

        private static void Certmgr(string argumentos) {
            // Standard output is redirected and read to the end before WaitForExit, so a full pipe
            // cannot stall the child. The exit code is not checked; a failed add shows up only
            // later, as a signing failure.
            ProcessStartInfo info = new ProcessStartInfo("certmgr", argumentos) { UseShellExecute = false, RedirectStandardOutput = true };
            using (Process processo = Process.Start(info)) {
                processo.StandardOutput.ReadToEnd();
                processo.WaitForExit();
            }
        }
    }

    /// <summary>
    /// Ties the collection name to CertificadosFixture, so the fixture is built once and passed to
    /// each class marked with that name.
    /// </summary>
    [CollectionDefinition("Certificados")]
    public class CertificadosCollection : ICollectionFixture<CertificadosFixture> {
    }

    [Collection("Certificados")]
    public class AssinaturasTests {
        /// <summary>
        /// The "ã" and "º" are non-ASCII characters, which test that the code page 1252 round trip
        /// keeps accented text.
        /// </summary>
        private const string Texto = "Certidão de nascimento nº 123";
        private readonly CertificadosFixture certificados;

        public AssinaturasTests(CertificadosFixture certificados) {
            this.certificados = certificados;
        }

        /// <summary>
        /// Passing null removes the variable; the picker then searches for an empty thumbprint,
        /// finds nothing and answers as if the user cancelled.
        /// </summary>
        private static void Selecionar(string thumbprint) {
            Environment.SetEnvironmentVariable("CERTIFICADO_SELECIONADO", thumbprint);
        }

        /// <summary>
        /// The signature is written to a temp file because getArquivoAssinado and RemoveSignFile
        /// read from a path.
        /// </summary>
        private string AssinarEmArquivo(string texto) {
            Selecionar(certificados.Signatario);
            string p7s = Path.GetTempFileName();
            File.WriteAllBytes(p7s, new AssinaturaCMS().SignFile(texto));
            return p7s;
        }

        [Fact]
        public void SignFile_assina_o_texto_e_uma_assinatura_ganha_segundo_signatario() {
            Selecionar(certificados.Signatario);
            AssinaturaCMS cms = new AssinaturaCMS();
            byte[] assinado = cms.SignFile(Texto);

            SignedCms lido = new SignedCms();
            lido.Decode(assinado);
            Assert.Equal(Texto, Encoding.GetEncoding(1252).GetString(lido.ContentInfo.Content));
            Assert.Single(lido.SignerInfos);

            // The first signature's bytes go back in as 1252 text. The test expects a second
            // signer to be added to that signature with the content unchanged, not a new signature
            // wrapping the .p7s.
            byte[] reassinado = cms.SignFile(Encoding.GetEncoding(1252).GetString(assinado));
            lido = new SignedCms();
            lido.Decode(reassinado);
            Assert.Equal(2, lido.SignerInfos.Count);
            Assert.Equal(Texto, Encoding.GetEncoding(1252).GetString(lido.ContentInfo.Content));
        }

        [Fact]
        public void SignFile_grava_a_hora_da_assinatura_em_UTC_fora_de_UTC() {
            Selecionar(certificados.Signatario);
            // Mono reads the local time zone from TZ; a clock at UTC would hide an offset.
            Environment.SetEnvironmentVariable("TZ", "America/Sao_Paulo");
            // TimeZoneInfo caches the local zone, so it must be cleared both after TZ is set and
            // after it is restored.
            TimeZoneInfo.ClearCachedData();
            try {
                SignedCms lido = new SignedCms();
                lido.Decode(new AssinaturaCMS().SignFile(Texto));
                foreach (CryptographicAttributeObject atributo in lido.SignerInfos[0].SignedAttributes) {
                    if (atributo.Values[0] is Pkcs9SigningTime hora) {
                        Assert.InRange((hora.SigningTime - DateTime.UtcNow).TotalMinutes, -5, 5);
                        return;
                    }
                }
                Assert.Fail("sem hora da assinatura");
            } finally {
                Environment.SetEnvironmentVariable("TZ", null);
                TimeZoneInfo.ClearCachedData();
            }
        }

        [Fact]
        public void SignFile_sem_certificado_selecionado_falha() {
            Selecionar(null);
            // Assert.Throws requires exactly Exception, not a subclass such as
            // AssinaturaException.
            Exception erro = Assert.Throws<Exception>(() => new AssinaturaCMS().SignFile(Texto));
            Assert.StartsWith("Erro ao assinar arquivo. ", erro.Message);
        }

        [Fact]
        public void VerifySign_aceita_a_assinatura_e_recusa_o_que_nao_e_CMS() {
            AssinaturaCMS cms = new AssinaturaCMS();
            Assert.True(cms.VerifySign(File.ReadAllBytes(AssinarEmArquivo(Texto))));
            // Bytes that are not CMS make VerifySign return false rather than throw.
            Assert.False(cms.VerifySign(Encoding.ASCII.GetBytes(Texto)));
        }

        [Fact]
        public void getArquivoAssinado_le_o_signatario_e_o_md5() {
            ArquivoAssinado arquivo = new AssinaturaCMS().getArquivoAssinado(AssinarEmArquivo(Texto));

            Certificado signatario = Assert.Single(arquivo.certificados);
            Assert.Equal("FULANO DE TAL:12345678909", signatario.CommonName);
            Assert.Equal("RFB e-CPF A1", signatario.OrganizationalUnit1);
            Assert.Equal("Secretaria da Receita Federal do Brasil - RFB", signatario.OrganizationalUnit2);
            Assert.Equal("ICP-Brasil", signatario.OrganizationName);
            Assert.Equal("BR", signatario.CountryName);
            Assert.Equal("fulano@example.com", signatario.Email);
            Assert.Equal("12345678909", signatario.CPF);
            Assert.NotEqual("", signatario.DataAssinatura);
            using (MD5 md5 = MD5.Create()) {
                // BitConverter.ToString gives "0A-FF"-style text; removing dashes and lowering
                // gives "0aff", the form Md5ArquivoOriginal is expected to take.
                string esperado = BitConverter.ToString(md5.ComputeHash(Encoding.GetEncoding(1252).GetBytes(Texto))).Replace("-", "").ToLower();
                Assert.Equal(esperado, arquivo.Md5ArquivoOriginal);
            }

            // Signed by a certificate without the ICP-Brasil CPF field.
            ArquivoAssinado semCPF = new AssinaturaCMS().getArquivoAssinado(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data", "semcpf.p7s"));
            // A signer without a CPF yields an empty string, not null.
            Assert.Equal("", Assert.Single(semCPF.certificados).CPF);
        }

        [Fact]
        public void RemoveSignFile_devolve_o_texto() {
            byte[] conteudo = new AssinaturaCMS().RemoveSignFile(AssinarEmArquivo(Texto));
            Assert.Equal(Texto, Encoding.GetEncoding(1252).GetString(conteudo));
        }

        [Fact]
        public void AssinaturaDSIG_assina_o_xml_envelopado() {
            Selecionar(certificados.Signatario);
            AssinaturaDSIG dsig = new AssinaturaDSIG();
            dsig.arquivo = "<dap><cartorio>1</cartorio></dap>";

            XmlDocument documento = new XmlDocument();
            // PreserveWhitespace keeps the document exactly as signed; dropping whitespace could
            // change the digest and make CheckSignature fail.
            documento.PreserveWhitespace = true;
            documento.LoadXml(dsig.SignFile());
            SignedXml signedXml = new SignedXml(documento);
            // GetElementsByTagName matches the qualified name, so the signature element must be
            // unprefixed. CheckSignature() with no argument uses the key carried in the
            // signature's KeyInfo.
            signedXml.LoadXml((XmlElement)documento.GetElementsByTagName("Signature")[0]);
            Assert.True(signedXml.CheckSignature());
        }

        [Theory]
        [InlineData("", "<dap/>", "Nenhum certificado selecionado.")]
        [InlineData("semchave", "<dap/>", "Token não encontrado.")]
        [InlineData("signatario", "não é XML", "Erro ao assinar.")]
        public void AssinaturaDSIG_erros(string certificado, string xml, string mensagem) {
            // The label "" maps to null, meaning no certificate is selected.
            Selecionar(certificado == "semchave" ? certificados.SemChave : certificado == "signatario" ? certificados.Signatario : null);
            AssinaturaDSIG dsig = new AssinaturaDSIG();
            dsig.arquivo = xml;
            // Each error case is told apart only by its exact message.
            Assert.Equal(mensagem, Assert.Throws<AssinaturaException>(() => dsig.SignFile()).Message);
        }

        /// <summary>
        /// The subclass exposes Request's protected client and assinarXML so the test can reach
        /// them.
        /// </summary>
        private class RequestTeste : Request {
            public WebServiceDAP cliente { get { return webService; } }

            public String assinar(String xml) {
                return assinarXML(xml);
            }
        }

        [Fact]
        public void Request_copia_o_proxy_e_assina_o_xml() {
            RequestTeste request = new RequestTeste();
            request.proxy(true, 3128, "proxy.cartorio.local");
            Assert.True(request.cliente.proxy);
            Assert.Equal(3128, request.cliente.proxyPort);
            Assert.Equal("proxy.cartorio.local", request.cliente.proxyAndress);

            Selecionar(certificados.Signatario);
            Assert.Contains("<SignatureValue>", request.assinar("<dap/>"));
            Selecionar(null);
            // With no certificate selected, the failure surfaces as an AssinaturaException.
            Assert.Throws<AssinaturaException>(() => request.assinar("<dap/>"));
        }
    }

    public class RespostasTests {
        [Fact]
        public void makeResponse_le_o_retorno_da_DAP() {
            EnviarDAPWebServiceResponse resposta = new EnviarDAPWebServiceResponse();
            resposta.makeResponse("<retorno><mensagem>DAP recebida</mensagem><codigo>0</codigo><protocolo>2026-0001</protocolo></retorno>");
            Assert.Equal("DAP recebida", resposta.retornoBean.mensagem);
            Assert.Equal(0, resposta.retornoBean.codigo);
            Assert.Equal("2026-0001", resposta.retornoBean.protocolo);

            // Reusing the same object shows that a reply missing the expected elements replaces
            // the earlier result with code -100 and a fixed message.
            resposta.makeResponse("<retorno><erro>falha</erro></retorno>");
            Assert.Equal(-100, resposta.retornoBean.codigo);
            Assert.Equal("Ocorreu erro durante o recebimento do retorno do envio da DAP.", resposta.retornoBean.mensagem);
        }

        [Fact]
        public void Certificado_numera_OU_mantem_igual_no_valor_e_deixa_vazio_o_que_falta() {
            // OU values are numbered in order of appearance. Only the first "=" splits key from
            // value, so "Segunda=Parte" stays whole. Components that are absent, such as C here,
            // come back as "".
            Certificado certificado = new Certificado("CN=FULANO:123, OU=Primeira, OU=Segunda=Parte, O=ICP-Brasil");
            Assert.Equal("FULANO:123", certificado.CommonName);
            Assert.Equal("Primeira", certificado.OrganizationalUnit1);
            Assert.Equal("Segunda=Parte", certificado.OrganizationalUnit2);
            Assert.Equal("", certificado.OrganizationalUnit3);
            Assert.Equal("", certificado.CountryName);
        }
    }
}
