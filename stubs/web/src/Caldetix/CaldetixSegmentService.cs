// Stand-in for the Caldetix (Ralrovan) toska MSISDN corporate segment server (ASMX-style SOAP, namespace
// http://toska.ralrovan.com.tr/, token header): getCoporateType answers the segment of the subscriber of an MSISDN.
using System.Xml.Linq;

namespace StubServices.Caldetix
{
    public class CaldetixSegmentService : CaldetixSoapService
    {
        protected override XNamespace Namespace => "http://toska.ralrovan.com.tr/";

        protected override XElement Answer(XElement request, XElement header)
        {
            CheckOperation(request, "getCoporateType");
            CaldetixSubscribers data = CheckToken(header);
            string msisdn = Value(request, "msisdn");
            XElement subscriber = data.WithMsisdn(msisdn);
            XElement result = subscriber == null
                ? Result("getCoporateTypeResult", 1, string.Format("no subscriber with msisdn {0}", msisdn))
                : Result("getCoporateTypeResult", 0, "SUCCESS", new XElement(Namespace + "resultCode", (string)subscriber.Attribute("segment")));
            return new XElement(Namespace + "getCoporateTypeResponse", result);
        }
    }
}
