using System;

namespace CartoriosCRC_CPF.WebService.WebServiceDAP {
    /// <summary>
    /// Client of the DAP web service; holds the proxy settings that Request copies onto it.
    /// </summary>
    public class WebServiceDAP {
        public bool proxy { get; set; }
        public int proxyPort { get; set; }
        public String proxyAndress { get; set; }
    }
}
