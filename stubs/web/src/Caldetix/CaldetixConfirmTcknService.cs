// Stand-in for the Caldetix (Ralrovan) toska secure MERNIS operations server (ASMX-style SOAP, namespace
// http://toska.ralrovan.com.tr/, token header): confirmTcknMsisdn answers 1 when the MSISDN is registered to the ID
// number, 0 when it is registered to another one.
using System.Xml.Linq;

namespace StubServices.Caldetix
{
    public class CaldetixConfirmTcknService : CaldetixSoapService
    {
        protected override XNamespace Namespace => "http://toska.ralrovan.com.tr/";

        protected override XElement Answer(XElement request, XElement header)
        {
            CheckOperation(request, "confirmTcknMsisdn");
            CaldetixSubscribers data = CheckToken(header);
            string tckno = Value(request, "tckno");
            string msisdn = Value(request, "msisdn");
            XElement subscriber = data.WithMsisdn(msisdn);
            XElement result = subscriber == null
                ? Result("confirmTcknMsisdnResult", 1, string.Format("no subscriber with msisdn {0}", msisdn), new XElement(Namespace + "resultCode", 0))
                : Result("confirmTcknMsisdnResult", 0, "SUCCESS", new XElement(Namespace + "resultCode", (string)subscriber.Attribute("tckno") == tckno ? 1 : 0));
            return new XElement(Namespace + "confirmTcknMsisdnResponse", result);
        }
    }
}
