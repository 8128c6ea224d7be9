/*
 * Turns the XML returned after sending a DAP into a RetornoBean holding the message, code and
 * protocol.
 */
using CartoriosCRC_CPF.WebService.WebServiceDAP.Bean;
using System;

namespace CartoriosCRC_CPF.WebService.WebServiceDAP {
    public class EnviarDAPWebServiceResponse : Response {
        public RetornoBean retornoBean = null;

        /// <summary>
        /// Reads from xmlDoc after the base class has handled xml. A missing mensagem, codigo or
        /// protocolo element makes [0] null; the resulting NullReferenceException sets codigo to
        /// -100 with a fixed message. A non-numeric codigo throws from Convert.ToInt32 instead.
        /// </summary>
        public override void makeResponse(string xml) {
            base.makeResponse(xml);

            retornoBean = new RetornoBean();
            try {
                retornoBean.mensagem = xmlDoc.GetElementsByTagName("mensagem")[0].InnerText;
                retornoBean.codigo = Convert.ToInt32(xmlDoc.GetElementsByTagName("codigo")[0].InnerText);
                retornoBean.protocolo = xmlDoc.GetElementsByTagName("protocolo")[0].InnerText;
            }
            catch (NullReferenceException) {
                retornoBean.codigo = -100;
                retornoBean.mensagem = "Ocorreu erro durante o recebimento do retorno do envio da DAP.";
            }
        }        
    }
}
