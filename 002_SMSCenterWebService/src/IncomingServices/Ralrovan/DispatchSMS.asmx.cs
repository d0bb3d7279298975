/*
 * Receives Ralrovan push XML through a SOAP method, stores each SMS element as an incoming message
 * and forwards it to the owning user's receiver service. dispatchSMS parses the string and hands
 * the document to SaveAsIncomingSms. For each SMS node, SaveAsIncomingSms builds an
 * IncomingMessage, resolves the user and route key through the incoming gateway and saves the
 * message, then sends alert mail, an auto reply and the redirect. ParseSendDate turns the compact
 * date field into UTC, and RedirectIncomingMessage picks the V1 or V2 receiver client from user
 * settings. Any exception stops the remaining nodes and is reported to the caller as "NOK".
 */
using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;
using SMSCenter.Gateway.Incoming;
using SMSCenter.Users;

namespace SMSCenterWebService.IncomingServices.Ralrovan
{
    [WebService(Namespace = "http://smsgateway2.example/sections/service/ralrovan")]
    [WebServiceBinding(ConformsTo = WsiProfiles.None)]
    [System.ComponentModel.ToolboxItem(false)]
    public class DispatchSMS : System.Web.Services.WebService
    {
        
        [WebMethod]
        [SoapDocumentMethod(Action = "DispatchSMS", RequestNamespace = "http://smsgateway2.example/sections/service/ralrovan", ResponseNamespace = "http://smsgateway2.example/sections/service/ralrovan", Use = System.Web.Services.Description.SoapBindingUse.Encoded)]
        public string dispatchSMS(string String_1)
        {
            // The reply is "OK" on success or "NOK,<exception message>". The caller gets no status
            // for individual SMS elements.
            string _result = "OK";
            try
            {
                SMSCenter.MainSystem.Context.LogWebServiceInfoFormat("RALROVAN_INCOMING : {0}", String_1);
                
                XmlDocument xdoc = new XmlDocument();
                // LoadXml throws on malformed input, which lands in the catch below and yields a
                // NOK reply with nothing saved.
                xdoc.LoadXml(String_1);

		SaveAsIncomingSms(xdoc);
            }
            catch (Exception ex)
            {
                _result = string.Format("{0},{1}", "NOK", ex.Message);
                SMSCenter.MainSystem.Context.LogWebServiceError("RALROVAN_INCOMING : ", ex);
            }

            return _result;
        }

        public void SaveAsIncomingSms(XmlDocument xdoc)
        {
            // Nodes are handled in document order. A failure on one node propagates out of this
            // loop, so earlier nodes stay saved and later ones are skipped.
            foreach (XmlNode _node in xdoc.SelectNodes("/PUSHSERVICE/ROUTE_OBJECT_LIST/SMS"))
            {
                // A missing child element makes SelectSingleNode return null, and the InnerText
                // access then throws. RemoteMsgId joins MSG_CODE and MSG_ID with "@".
                var message = new IncomingMessage()
                {
                    RemoteMsgId = string.Format("{0}@{1}", _node.SelectSingleNode("MSG_CODE").InnerText, _node.SelectSingleNode("MSG_ID").InnerText),
                    ReciveDate = DateTime.UtcNow,
                    SendDate = ParseSendDate(_node.SelectSingleNode("MSG_DATE").InnerText),
                    Content = _node.SelectSingleNode("CONTENT").InnerText,
                    SenderAddress = _node.SelectSingleNode("SRC_MSISDN").InnerText,
                    RecipientAddress = _node.SelectSingleNode("DST_MSISDN").InnerText,
                    Channel = _node.SelectSingleNode("MSG_CODE").InnerText,
                };

                // Channel "5133" with empty content gives "[EMPTY]", channel "5133" with content
                // gives "", and any other channel uses the recipient number.
                message.RouteKey = (message.Channel == "5133" && string.IsNullOrEmpty(message.Content))
                    ? "[EMPTY]"
                        : (message.Channel != "5133") ? message.RecipientAddress : "";

                var messageRoute = SMSCenter.MainSystem.Context.Gateway.Incoming.GetMessageRouteResult(message.Channel, message.Content, message.RouteKey);
                // The user and the final route key are taken from the routing result only when the
                // message has no user yet. A user id still 0 after this means the message is saved
                // with no notifications or redirect.
                if (message.UserId == 0) { message.UserId = messageRoute.UserId; message.RouteKey = messageRoute.RouteKey; }
		var messageId = SMSCenter.MainSystem.Context.Gateway.Incoming.SaveIncomingMessage(message);
                if (message.UserId != 0)
                {

                    var user = SMSCenter.MainSystem.Context.Users.GetUser(message.UserId);
                    if (!string.IsNullOrEmpty(user.Settings.IncomingInfoMail))
                    {
                        SMSCenter.MainSystem.Context.Gateway.Incoming.sendAlertMail(user.Settings.IncomingInfoMail, message);
                    }
                    SMSCenter.MainSystem.Context.Gateway.Incoming.SendAutoReplyMessage(user, message);
                    // The redirect runs after the save, the mail and the auto reply. If it throws,
                    // the saved row is rolled back when an id above 0 was returned, and the
                    // exception is rethrown to dispatchSMS.
                    try
                    {
                        message.MessageId = messageId;
                        RedirectIncomingMessage(user, message);
                    }
                    catch
                    {
                        if (messageId > 0)
                            SMSCenter.MainSystem.Context.Gateway.Incoming.RollbackIncomingMessage(messageId);
                        throw;
                    }
                }
            }
        }

        private void RedirectIncomingMessage(User user, IncomingMessage message)
        {
            string incomingReceiverServiceUrl = user.Settings.IncomingReceiverServiceUrl;
            string incomingReceiverServiceVersion = user.Settings.IncomingReceiverServiceVersion;
            if (!String.IsNullOrEmpty(incomingReceiverServiceUrl))
            {
                if (!String.IsNullOrEmpty(incomingReceiverServiceVersion) && incomingReceiverServiceVersion.Equals("2"))
                {
                    // For V2 receivers, channel "3396" is renamed to "ralrovan" on the message
                    // object itself before sending.
                    if (message.Channel == "3396")
                    {
                        message.Channel = "ralrovan";
                    }
                    var receiverService = new ReceiverServiceV2(incomingReceiverServiceUrl);
                    receiverService.NewIncomingMessageV2(message.ReciveDate, message.SenderAddress, message.RecipientAddress, message.Content, message.MessageId.ToString(), message.Channel);
                }
                else
                {
                    var receiverService = new ReceiverService(incomingReceiverServiceUrl);
                    receiverService.NewIncomingMessage(message.ReciveDate, message.SenderAddress, message.RecipientAddress, message.Content);
                }
            }
        }
        /// <summary>
        /// Expects twelve characters laid out as DDMMYYhhmmss and rebuilds them as "20YY-MM-DD
        /// hh:mm:ss" before parsing. Any other length, or a failed parse, returns
        /// DateTime.MinValue. A parsed value is treated as local time and converted to UTC.
        /// </summary>
        private DateTime ParseSendDate(string dateString)
        {
            DateTime parsedTime = DateTime.MinValue;
            if (dateString.Length == 12)
            {
                DateTime.TryParse(
                    "20" + dateString.Substring(4, 2) + "-" + dateString.Substring(2, 2) + "-" + dateString.Substring(0, 2) + " " +
                  dateString.Substring(6, 2) + ":" + dateString.Substring(8, 2) + ":" + dateString.Substring(10, 2)
                    , out parsedTime);
                if (parsedTime != DateTime.MinValue)
                    parsedTime = parsedTime.ToUniversalTime();
            }
            return parsedTime;
        }
    }
}
