/*
 * Base for DAP web service requests: it holds a WebServiceDAP client, lets callers set that
 * client's proxy, and signs outgoing XML with AssinaturaDSIG.
 */
using CartoriosCRC_CPF.Assinaturas;
using CartoriosCRC_CPF.Exceptions;
using System;

namespace CartoriosCRC_CPF.WebService.WebServiceDAP {
    public class Request {
        protected WebServiceDAP webService;

        public Request() {
            webService = new WebServiceDAP();
        }

        /// <summary>
        /// Copies the three settings onto the client created in the constructor.
        /// </summary>
        public void proxy(bool proxy, int proxyPort, String proxyAndress) {
            webService.proxy = proxy;
            webService.proxyPort = proxyPort;
            webService.proxyAndress = proxyAndress;
        }

        /// <summary>
        /// Returns the XML with an enveloped signature appended. An AssinaturaException from
        /// signing reaches the caller with its message unchanged.
        /// </summary>
        protected String assinarXML(String arquivo)
        {
            try
            {
                AssinaturaDSIG assinatura = new AssinaturaDSIG();
                assinatura.arquivo = arquivo;
                return assinatura.SignFile();
            }
            catch (AssinaturaException e) {
                throw e;
            }
            
        }
        
    }
}
