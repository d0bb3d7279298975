// Stand-in for the Caldetix (Ralrovan) payment OTP SIM card change date server (ASMX-style SOAP, namespace
// http://payment.ralrovan.com.tr/, token header): paymentOTPGetSimcardChangeDate answers the contract, last
// activation and last SIM (IMSI) change of the subscriber of an MSISDN; retcode 1 when the SIM was changed after
// the given date ("dd.MM.yyyy HH:mm:ss"), 0 when not, 2 for an unknown MSISDN.
using System;
using System.Globalization;
using System.Xml.Linq;

namespace StubServices.Caldetix
{
    public class CaldetixSimCardChangeDateService : CaldetixSoapService
    {
        private const string DateFormat = "dd.MM.yyyy HH:mm:ss";

        protected override XNamespace Namespace => "http://payment.ralrovan.com.tr/";

        protected override XElement Answer(XElement request, XElement header)
        {
            CheckOperation(request, "paymentOTPGetSimcardChangeDate");
            CaldetixSubscribers data = CheckToken(header);
            DateTime date = DateTime.ParseExact(Value(request, "date"), DateFormat, CultureInfo.InvariantCulture);
            string msisdn = Value(request, "msisdn");
            XElement subscriber = data.WithMsisdn(msisdn);
            XElement item;
            if (subscriber == null)
            {
                item = Item(msisdn, null, null, null, null, 0, "2", string.Format("no subscriber with msisdn {0}", msisdn));
            }
            else
            {
                DateTime changed = CaldetixSubscribers.Date(subscriber, "lastimsichangedate");
                item = Item(msisdn, (string)subscriber.Attribute("acttype"), (string)subscriber.Attribute("coid"), Format(CaldetixSubscribers.Date(subscriber, "lastactdate")), Format(changed), (int)subscriber.Attribute("oprid"),
                    changed > date ? "1" : "0", changed > date ? "SIM card changed after " + Format(date) : "SIM card not changed after " + Format(date));
            }
            return new XElement(Namespace + "paymentOTPGetSimcardChangeDateResponse", new XElement(Namespace + "paymentOTPGetSimcardChangeDateResult", item));
        }

        private XElement Item(string msisdn, string acttype, string coid, string lastactdate, string lastimsichangedate, int oprid, string retcode, string retdesc)
        {
            return new XElement(Namespace + "otpList",
                new XElement(Namespace + "acttype", acttype),
                new XElement(Namespace + "coid", coid),
                new XElement(Namespace + "lastactdate", lastactdate),
                new XElement(Namespace + "lastimsichangedate", lastimsichangedate),
                new XElement(Namespace + "msisdn", msisdn),
                new XElement(Namespace + "oprid", oprid),
                new XElement(Namespace + "retcode", retcode),
                new XElement(Namespace + "retdesc", retdesc));
        }

        private static string Format(DateTime date)
        {
            return date.ToString(DateFormat, CultureInfo.InvariantCulture);
        }
    }
}
