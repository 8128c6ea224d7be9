using System.Xml;

namespace CartoriosCRC_CPF.WebService.WebServiceDAP {
    /// <summary>
    /// Base of the DAP web service's replies: loads the reply into xmlDoc for the subclass to read.
    /// </summary>
    public abstract class Response {
        protected XmlDocument xmlDoc;

        public virtual void makeResponse(string xml) {
            xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(xml);
        }
    }
}
