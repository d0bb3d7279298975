// Stand-in for the Caldetix (Ralrovan) operator's SOAP servers: the common SOAP 1.1 handling of the stand-in
// services (authentication, toska segment/TCKN/MERNIS, SIM change date, UDM). Each service reads the SOAP envelope
// it is given, answers from the subscriber data file, and answers a SOAP fault for what it refuses.
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml;
using System.Xml.Linq;

namespace StubServices.Caldetix
{
    /// <summary>A refusal of the remote server, answered as a SOAP fault.</summary>
    public class CaldetixSoapFault : Exception
    {
        public CaldetixSoapFault(string faultCode, string message) : base(message)
        {
            FaultCode = faultCode;
        }

        public string FaultCode { get; private set; }
    }

    public abstract class CaldetixSoapService : IHttpHandler
    {
        public static readonly XNamespace Soap = "http://schemas.xmlsoap.org/soap/envelope/";

        public bool IsReusable => true;

        /// <summary>The SOAP namespace of the service's messages and of its token header.</summary>
        protected abstract XNamespace Namespace { get; }

        /// <summary>Answers the body element of a request with the body element of the response.</summary>
        protected abstract XElement Answer(XElement request, XElement header);

        public void ProcessRequest(HttpContext context)
        {
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.StatusCode = Process(context.Request.InputStream, context.Response.OutputStream);
        }

        /// <summary>Reads one SOAP request from input, writes the answer to output, returns the HTTP status.</summary>
        public int Process(Stream input, Stream output)
        {
            XElement body;
            int status = 200;
            try
            {
                XDocument request = XDocument.Load(input);
                XElement header = request.Root.Element(Soap + "Header");
                XElement operation = request.Root.Element(Soap + "Body")?.Elements().FirstOrDefault();
                if (operation == null)
                {
                    throw new CaldetixSoapFault("soap:Client", "the SOAP body holds no request");
                }
                body = Answer(operation, header);
            }
            catch (CaldetixSoapFault fault)
            {
                body = Fault(fault.FaultCode, fault.Message);
                status = 500;
            }
            catch (Exception ex) when (ex is XmlException || ex is FormatException || ex is OverflowException)
            {
                body = Fault("soap:Client", ex.Message);
                status = 500;
            }
            var envelope = new XElement(Soap + "Envelope", new XAttribute(XNamespace.Xmlns + "soap", Soap.NamespaceName), new XElement(Soap + "Body", body));
            using (var writer = XmlWriter.Create(output, new XmlWriterSettings { Encoding = new UTF8Encoding(false), CloseOutput = false }))
            {
                envelope.WriteTo(writer);
            }
            return status;
        }

        private static XElement Fault(string code, string message)
        {
            return new XElement(Soap + "Fault", new XElement("faultcode", code), new XElement("faultstring", message));
        }

        /// <summary>The subscriber data of the session named by the request's token header; refuses an unknown token.</summary>
        protected CaldetixSubscribers CheckToken(XElement header)
        {
            // Read by local name: Mono's WCF client writes the header's content with its data-contract namespace.
            string sessionId = (string)header?.Elements().FirstOrDefault(e => e.Name.LocalName == "token")?.Elements().FirstOrDefault(e => e.Name.LocalName == "sessionId");
            if (!CaldetixSubscribers.IsSession(sessionId))
            {
                throw new CaldetixSoapFault("soap:Client", string.Format("invalid token '{0}'", sessionId));
            }
            return CaldetixSubscribers.Load();
        }

        /// <summary>A toska-style result element: error code, error description, then the given content.</summary>
        protected XElement Result(string name, int errorCode, string errorDescription, params object[] content)
        {
            return new XElement(Namespace + name, new XElement(Namespace + "errorCode", errorCode), new XElement(Namespace + "errorDescription", errorDescription), content);
        }

        /// <summary>The name of an answer element: in the namespace of the request element (Mono's WCF client leaves
        /// an unwrapped request element unqualified and reads the answer the same way).</summary>
        protected static XName Reply(XElement request, string name)
        {
            return request.Name.Namespace + name;
        }

        /// <summary>Refuses a request for another operation than the one given.</summary>
        protected void CheckOperation(XElement request, string operation)
        {
            if (request.Name.LocalName != operation)
            {
                throw new CaldetixSoapFault("soap:Client", string.Format("unknown operation '{0}'", request.Name.LocalName));
            }
        }

        /// <summary>The text of a part of the request, qualified (document style) or not (RPC style); a missing part is refused.</summary>
        protected string Value(XElement request, string name)
        {
            XElement element = request.Element(Namespace + name) ?? request.Element(name);
            if (element == null)
            {
                throw new CaldetixSoapFault("soap:Client", string.Format("element '{0}' is missing", name));
            }
            return element.Value.Trim();
        }
    }
}
