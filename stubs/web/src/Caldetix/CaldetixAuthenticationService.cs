// Stand-in for the Caldetix (Ralrovan) SPGW authentication server (SOAP, RPC style, namespace urn:SPGW, action
// http://spgw.ralrovan.com.tr/service/createsession): createSession checks the service id, variant and password
// against the service accounts of the data file and hands out a new session id, or an empty one when they are wrong.
using System.Xml.Linq;

namespace StubServices.Caldetix
{
    public class CaldetixAuthenticationService : CaldetixSoapService
    {
        protected override XNamespace Namespace => "urn:SPGW";

        protected override XElement Answer(XElement request, XElement header)
        {
            CheckOperation(request, "createSession");
            bool known = CaldetixSubscribers.Load().IsAccount(Value(request, "spId"), Value(request, "serviceVariantId"), Value(request, "password"));
            // The part of the answer is qualified as the parts of the request were (RPC style: unqualified; Mono's client sends them qualified).
            XName sessionId = request.Element(Namespace + "spId") != null ? Namespace + "sessionId" : "sessionId";
            return new XElement(Namespace + "createSessionResponse", new XElement(sessionId, known ? CaldetixSubscribers.OpenSession() : string.Empty));
        }
    }
}
