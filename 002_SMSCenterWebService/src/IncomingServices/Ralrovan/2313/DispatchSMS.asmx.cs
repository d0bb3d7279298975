/*
 * Receives a batch of incoming SMS as an XML string through an RPC-encoded SOAP method. Each SMS
 * is stored through the permission database and forwarded to the owning user's receiver endpoint.
 * dispatchSMS parses the XML and returns "OK", or "NOK," followed by the error text when parsing
 * or processing throws. ProcessIncomingSms handles the SMS nodes in document order and calls
 * RedirectIncomingMessage synchronously, so the response waits until every forward in the batch is
 * done.
 */
using System;
using System.ComponentModel;
using System.Web.Services;
using System.Web.Services.Protocols;
using System.Xml;

using SMSCenter;
using System.Net;
using RestSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SMSCenter.Gateway.Incoming;

namespace SMSCenterWebService.IncomingServices.Ralrovan._2313
{
    [WebService(Namespace = "http://service.branoria.biz/IncomingServices/Ralrovan/2313")]
    [WebServiceBinding(ConformsTo = WsiProfiles.None)]
    [ToolboxItem(false)]
    public class DispatchSMS : System.Web.Services.WebService
    {
        [WebMethod]
        [SoapDocumentMethod(
            Action = "DispatchSMS",
            RequestNamespace = "http://service.branoria.biz/IncomingServices/Ralrovan/2313",
            ResponseNamespace = "http://service.branoria.biz/IncomingServices/Ralrovan/2313",
            Use = System.Web.Services.Description.SoapBindingUse.Encoded)]
        public string dispatchSMS(string String_1)
        {
            var ret = "OK";
            try
            {
                MainSystem.Context.LogWebServiceInfoFormat("RALROVAN_INCOMING 2313 : {0}", String_1);

                XmlDocument xdoc = new XmlDocument();
                xdoc.LoadXml(String_1);

                ProcessIncomingSms(xdoc);

            }
            catch (Exception ex)
            {
                // For example, a malformed document yields "NOK," followed by the XmlException
                // message.
                ret = $"{"NOK"},{ex.Message}";
                MainSystem.Context.LogWebServiceError("RALROVAN_INCOMING 2313 : ", ex);
            }

            return ret;
        }

        /// <summary>
        /// Only SMS elements under this exact path are read. A document without them processes
        /// nothing and still returns OK.
        /// </summary>
        private void ProcessIncomingSms(XmlDocument xdoc)
        {
            var smsNodes = xdoc.SelectNodes("/PUSHSERVICE/ROUTE_OBJECT_LIST/SMS");

            foreach (XmlNode node in smsNodes)
            {
                // All six child elements are required. If one is missing, SelectSingleNode returns
                // null, InnerText throws, and the rest of the batch is abandoned.
                var sessionId = node.SelectSingleNode("MSG_ID").InnerText; // remoteMsgId
                var messageDate = node.SelectSingleNode("MSG_DATE").InnerText;
                var sender = node.SelectSingleNode("SRC_MSISDN").InnerText;
                var receiver = node.SelectSingleNode("DST_MSISDN").InnerText;
                var message = node.SelectSingleNode("CONTENT").InnerText;
                var messageCode = node.SelectSingleNode("MSG_CODE").InnerText;
                string _message = message;
                DateTime sendDate = DateTime.MinValue;
                // MSG_DATE must be twelve digits in day, month, two-digit year, hour, minute,
                // second order. If parsing fails, sendDate is left at MinValue.
                DateTime.TryParseExact(messageDate, "ddMMyyHHmmss", System.Globalization.CultureInfo.InvariantCulture, System.Globalization.DateTimeStyles.None, out sendDate);

                var incomingMessage = new IncomingMessageIYS();
                // The remote id joins MSG_CODE and MSG_ID as "code@id".
                incomingMessage.RemoteMsgId = $"{messageCode}@{sessionId}";
                incomingMessage.ReciveDate = DateTime.Now;
                // A failed parse falls back to the receive time. A parsed value has Unspecified
                // kind, so ToUniversalTime treats it as local time when it converts.
                incomingMessage.SendDate = sendDate == DateTime.MinValue ? incomingMessage.ReciveDate : sendDate.ToUniversalTime();
                incomingMessage.Content = message;
                incomingMessage.SenderAddress = sender.Substring(1); // Remove the first character from the sender's address
                incomingMessage.RecipientAddress = receiver;

                // Set the channel identifier to "Ralrovan"
                incomingMessage.Channel = "Ralrovan";

                int _messageId = 0, _userId = 0;
                byte _iysType = 0;
                string _iysCode = "";
                // A -1 result skips only this SMS, and the loop goes on to the next node.
                if (MainSystem.Context.Users.PermissionDb.InsertPermissionDbIncomingMessage2113(incomingMessage, _message, out _messageId, out _userId, out _iysType, out _iysCode) == -1)
                {
                    continue;
                }
                incomingMessage.MessageId = _messageId;
                incomingMessage.iysType = _iysType;
                incomingMessage.Code = _iysCode;

                MainSystem.Context.LogWebServiceInfoFormat("RALROVAN_INCOMING 2313 : InsertPermissionDbIncomingMessage messageId : {0}, iysType : {1} ", _messageId, _iysType);

                // No opt-out, alert mail or auto-reply step runs here. Any keyword other than "*"
                // leads straight to forwarding.
                var userPermissionSettings = MainSystem.Context.Users.PermissionDb.UserPermissionSettings_Read_2313(_userId);
                if (userPermissionSettings.ShortNumberKeyword != "*")
                {
                    var user = MainSystem.Context.Users.GetUser(_userId);
                    var userSettings = user.Settings;
                    RedirectIncomingMessage(user, incomingMessage);
                }
            }
        }

        /// <summary>
        /// Uses the same routing as the general forwarding path. The target comes from
        /// IncomingReceiverServiceUrlShell2313, while the version still comes from
        /// IncomingReceiverServiceVersion.
        /// </summary>
        private void RedirectIncomingMessage(SMSCenter.Users.User user, IncomingMessage message)
        {
            // ServicePointManager is static, so this changes the allowed TLS versions for the
            // whole process on every call.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            var url = user.Settings.IncomingReceiverServiceUrlShell2313;
            string receiverServiceVersion = user.Settings.IncomingReceiverServiceVersion;
            // An empty or missing URL means the message stays stored but is not forwarded.
            if (!String.IsNullOrEmpty(url))
            {
                if (url.EndsWith(".asmx") || url.EndsWith(".php"))
                {
                    try
                    {
                        if (!String.IsNullOrEmpty(receiverServiceVersion) && receiverServiceVersion.Equals("2"))
                        {
                            var receiverService = new ReceiverServiceV2(url);
                            receiverService.NewIncomingMessageV2(message.ReciveDate, message.SenderAddress, message.RecipientAddress, message.Content, message.MessageId.ToString(), message.Channel);
                        }
                        else
                        {
                            var receiverService = new ReceiverService(url);
                            receiverService.NewIncomingMessage(message.ReciveDate, message.SenderAddress, message.RecipientAddress, message.Content);
                        }
                    }
                    catch (Exception ex)
                    {
                        // SOAP errors are logged and swallowed, so one failed forward neither
                        // stops the batch nor changes its OK result.
                        MainSystem.Context.LogWebServiceError("RALROVAN_INCOMING 2313 : ", ex);
                    }
                }
                else
                {
                    try
                    {
                        // Only this user id gets JSON posts; for any other user with a non-SOAP
                        // URL, the message is skipped without a log entry.
                        if (user.UserId == 955985322)
                        {
                            JObject root = new JObject();
                            root.Add("receiveDate", message.ReciveDate);
                            root.Add("from", message.SenderAddress);
                            root.Add("to", message.RecipientAddress);
                            root.Add("message", message.Content);
                            string json = JsonConvert.SerializeObject(root);
                            MainSystem.Context.LogWebServiceInfoFormat("NewIncomingMessage rest json RalroVan: " + json);
                            var client = new RestClient(url);
                            client.Authenticator = IncomingServiceHelper.RestReceiverAuthenticator();
                            var request = new RestRequest("/newincomingmessage", Method.POST);
                            request.RequestFormat = DataFormat.Json;
                            request.AddParameter("application/json", json, ParameterType.RequestBody);
                            IRestResponse response = client.Execute(request);
                            // Any status other than 200 is logged with the user id, but the batch
                            // still continues and still reports OK.
                            if (response.StatusCode != HttpStatusCode.OK)
                            {
                                MainSystem.Context.LogWebServiceInfoFormat("NewIncomingMessage rest RalroVan The User No error: " + user.UserId.ToString() + ". Status : " + response.StatusCode.ToString() + "Message \r\n" + response.ErrorException?.ToString());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MainSystem.Context.LogWebServiceInfoFormat("NewIncomingMessage rest RalroVan The User error: " + user.UserId.ToString() + ". Message \r\n" + ex.Message);
                    }
                }
            }
        }

    }
}
