// Stand-in for the two CRC SOAP services (MG's listaCartoriosCRCNacional and the national
// listarCartoriosComunicacoes), which can't be reached from here. It serves both on loopback, each
// answer built from a data file: DADOS/MG.xml and DADOS/ES.xml, a <cartorios> element with one
// child element a cartório.  Run: mono CRCWebService.exe http://127.0.0.1:8089/ DADOS
using System;
using System.IO;
using System.Net;
using System.Security;
using System.Text;
using System.Threading;
using System.Xml;

namespace CRCWebService
{
    public static class Servidor
    {
        public static void Main(string[] args)
        {
            Iniciar(args[0], args[1]);
            Console.WriteLine("Servindo em " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        /// <summary>
        /// Starts listening on prefixo and answers each request on a background thread.
        /// </summary>
        public static HttpListener Iniciar(string prefixo, string dados)
        {
            HttpListener listener = new HttpListener();
            listener.Prefixes.Add(prefixo);
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    Responder(listener.GetContext(), dados);
                }
            }) { IsBackground = true }.Start();
            return listener;
        }

        private static void Responder(HttpListenerContext contexto, string dados)
        {
            XmlDocument envelope = new XmlDocument();
            envelope.Load(contexto.Request.InputStream);
            string operacao = envelope.SelectSingleNode("//*[local-name()='Body']/*")?.LocalName;
            string corpo;
            if (envelope.DocumentElement.NamespaceURI != "http://schemas.xmlsoap.org/soap/envelope/")
            {
                // A SOAP 1.1 service does not read an envelope of another namespace.
                operacao = "VersionMismatch";
            }
            switch (operacao)
            {
                case "listaCartoriosCRCNacional":
                    corpo = Resposta(operacao, Path.Combine(dados, "MG.xml"));
                    break;
                case "listarCartoriosComunicacoes":
                    corpo = Resposta(operacao, Path.Combine(dados, "ES.xml"));
                    break;
                case "VersionMismatch":
                    contexto.Response.StatusCode = 500;
                    corpo = "<soapenv:Fault><faultcode>soapenv:VersionMismatch</faultcode><faultstring>Envelope SOAP inválido</faultstring></soapenv:Fault>";
                    break;
                default:
                    contexto.Response.StatusCode = 500;
                    corpo = "<soapenv:Fault><faultcode>soapenv:Client</faultcode><faultstring>Operação desconhecida: " + operacao + "</faultstring></soapenv:Fault>";
                    break;
            }
            byte[] bytes = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" encoding=\"UTF-8\"?><soapenv:Envelope xmlns:soapenv=\"http://schemas.xmlsoap.org/soap/envelope/\"><soapenv:Body>" + corpo + "</soapenv:Body></soapenv:Envelope>");
            contexto.Response.ContentType = "text/xml; charset=utf-8";
            // The client speaks HTTP/1.0: without a length it would wait for the connection to close.
            contexto.Response.ContentLength64 = bytes.Length;
            contexto.Response.OutputStream.Write(bytes, 0, bytes.Length);
            contexto.Response.Close();
        }

        /// <summary>
        /// The operation's answer: the list as a string, XML-escaped inside the response element.
        /// </summary>
        private static string Resposta(string operacao, string arquivo)
        {
            XmlDocument cartorios = new XmlDocument();
            cartorios.Load(arquivo);
            string lista = "<?xml version=\"1.0\" encoding=\"UTF-8\"?><raiz><qtd_registros>" + cartorios.DocumentElement.ChildNodes.Count + "</qtd_registros>" + cartorios.DocumentElement.OuterXml + "</raiz>";
            return "<" + operacao + "Response><return>" + SecurityElement.Escape(lista) + "</return></" + operacao + "Response>";
        }
    }
}
