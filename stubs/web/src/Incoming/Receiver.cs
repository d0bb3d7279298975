// Stand-in for a customer's receiver web service (the "Receiver.asmx" the program forwards incoming messages to with
// its ReceiverService / ReceiverServiceV2 proxies): SOAP 1.1, namespace http://tempuri.org/, literal/wrapped.
// Each call is recorded in App_Data/received.log.
using System;
using System.Globalization;
using System.Web.Services;

namespace StubServices.Incoming
{
    [WebService(Namespace = "http://tempuri.org/")]
    [WebServiceBinding(Name = "ReceiverSoap", ConformsTo = WsiProfiles.BasicProfile1_1)]
    public class Receiver : WebService
    {
        [WebMethod]
        public void NewIncomingMessage(DateTime receiveDate, string from, string to, string message)
        {
            ReceivedLog.Write(string.Format("SOAP NewIncomingMessage receiveDate={0} from={1} to={2} message={3}", receiveDate.ToString("o", CultureInfo.InvariantCulture), from, to, message));
        }

        [WebMethod]
        public void NewIncomingMessageV2(DateTime receiveDate, string from, string to, string message, string messageId, string fromOperator)
        {
            ReceivedLog.Write(string.Format("SOAP NewIncomingMessageV2 receiveDate={0} from={1} to={2} message={3} messageId={4} fromOperator={5}", receiveDate.ToString("o", CultureInfo.InvariantCulture), from, to, message, messageId, fromOperator));
        }
    }
}
