// Stand-in for the Caldetix (Ralrovan) toska TCKN search server (ASMX-style SOAP, namespace
// http://toska.ralrovan.com.tr/, token header): getMsisdnListForTCKN answers the MSISDNs registered to an ID number,
// at most maxCount of them (as xsd:anyType items holding xsd:long).
using System.Linq;
using System.Xml.Linq;

namespace StubServices.Caldetix
{
    public class CaldetixTcknSearchService : CaldetixSoapService
    {
        private static readonly XNamespace Xsi = "http://www.w3.org/2001/XMLSchema-instance";

        private static readonly XNamespace Xsd = "http://www.w3.org/2001/XMLSchema";

        protected override XNamespace Namespace => "http://toska.ralrovan.com.tr/";

        protected override XElement Answer(XElement request, XElement header)
        {
            CheckOperation(request, "getMsisdnListForTCKN");
            CaldetixSubscribers data = CheckToken(header);
            string tckno = Value(request, "tckno");
            int maxCount = int.Parse(Value(request, "maxCount"));
            string[] msisdns = data.WithTckno(tckno).Select(s => (string)s.Attribute("msisdn")).Take(maxCount).ToArray();
            XElement result = msisdns.Length == 0
                ? Result("getMsisdnListForTCKNResult", 2, string.Format("no msisdn registered to tckno {0}", tckno))
                : Result("getMsisdnListForTCKNResult", 0, "SUCCESS", new XAttribute(XNamespace.Xmlns + "xsi", Xsi), new XAttribute(XNamespace.Xmlns + "xsd", Xsd),
                    msisdns.Select(m => new XElement(Namespace + "resultCode", new XAttribute(Xsi + "type", "xsd:long"), m)));
            return new XElement(Namespace + "getMsisdnListForTCKNResponse", result);
        }
    }
}
