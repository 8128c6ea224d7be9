using System;
using System.Collections.Generic;

namespace CartoriosCRC_CPF.Assinaturas {
    /// <summary>
    /// A signed file as read back: the MD5 of its content and each of its signers.
    /// </summary>
    public class ArquivoAssinado {
        public String Md5ArquivoOriginal { get; set; }
        public Certificado certificado { get; set; }
        public List<Certificado> certificados { get; private set; }

        public ArquivoAssinado() {
            certificados = new List<Certificado>();
        }

        public void adicionarCertificado(Certificado certificado) {
            certificados.Add(certificado);
        }
    }
}
