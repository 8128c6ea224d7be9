using System;

namespace CartoriosCRC_CPF.WebService.WebServiceDAP.Bean {
    /// <summary>
    /// The result of a DAP filing: the service's message, its code and the protocol number.
    /// </summary>
    public class RetornoBean {
        public String mensagem { get; set; }
        public int codigo { get; set; }
        public String protocolo { get; set; }
    }
}
