// Stand-in for the Caldetix (Ralrovan) toska TCKN search server (ASMX-style SOAP, namespace
// http://toska.ralrovan.com.tr/, token header): getMsisdnListForTCKN answers the MSISDNs registered to an ID number,
// at most maxCount of them.
using System.Linq;
using System.Xml.Linq;

namespace StubServices.Caldetix
{
    public class CaldetixTcknSearchService : CaldetixSoapService
    {
        protected override XNamespace Namespace => "http://toska.ralrovan.com.tr/";

        protected override XElement Answer(XElement request, XElement header)
        {
            CheckOperation(request, "getMsisdnListForTCKN");
            CaldetixSubscribers data = CheckToken(header);
            string tckno = Value(request, Namespace + "tckno");
            int maxCount = int.Parse(Value(request, Namespace + "maxCount"));
            string[] msisdns = data.WithTckno(tckno).Select(s => (string)s.Attribute("msisdn")).Take(maxCount).ToArray();
            XElement result = msisdns.Length == 0
                ? Result("getMsisdnListForTCKNResult", 2, string.Format("no msisdn registered to tckno {0}", tckno))
                : Result("getMsisdnListForTCKNResult", 0, "SUCCESS", msisdns.Select(m => new XElement(Namespace + "resultCode", m)));
            return new XElement(Namespace + "getMsisdnListForTCKNResponse", result);
        }
    }
}
