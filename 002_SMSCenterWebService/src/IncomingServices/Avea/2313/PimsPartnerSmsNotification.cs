/*
 * Implements a SOAP endpoint that an operator calls with delivery reports and incoming SMS.
 * Delivery reports are only acknowledged. For a reception, the request is logged and mapped to an
 * IncomingMessageIYS, then stored through the permission database, which returns the message id,
 * the owning user and permission fields. The operator gets its reply immediately, while a
 * background task forwards the message to the user's configured receiver URL, using either a SOAP
 * receiver client or a JSON REST call. Failures after the reply are only logged and never reach
 * the operator.
 */
using System;
using System.Web.Services;
using SMSCenter.Gateway.Incoming;
using SMSCenter.Users;
using System.Net;
using Newtonsoft.Json;
using System.Threading.Tasks;
using RestSharp;
using Newtonsoft.Json.Linq;

namespace SMSCenterWebService.IncomingServices.Avea._2313
{
    [WebService(Namespace = "http://service.branoria.biz/IncomingServices/Avea/2313")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
    [System.Web.Services.Protocols.SoapRpcService(RoutingStyle = System.Web.Services.Protocols.SoapServiceRoutingStyle.RequestElement)]
    public class PimsPartnerSmsNotification : System.Web.Services.WebService, IPimsSoap11
    {
        /// <summary>
        /// Returns OK every time without reading the request. Setting resultCodeSpecified is
        /// needed, because the XmlSerializer "Specified" convention would otherwise leave
        /// resultCode out of the SOAP reply.
        /// </summary>
        [WebMethod]
        public NotifySmsDeliveryReportResponse NotifySmsDeliveryReport(NotifySmsDeliveryReportRequest NotifySmsDeliveryReportRequest)
        {
            return new NotifySmsDeliveryReportResponse()
            {
                resultCodeSpecified = true,
                resultCode = SmsNotificationServiceResultCode.OK
            };
        }
        public NotifySmsReceptionResponse NotifySmsReception(NotifySmsReceptionRequest NotifySmsReceptionRequest)
        {
            // Only failures in this synchronous part produce FAILED, for example a null
            // SenderAddress or a short Msisdn in GetIncomingMessage. Errors in the forwarding task
            // cannot change the response.
            try
            {
                string log = GetLogNotifySmsReception(NotifySmsReceptionRequest);
                SMSCenter.MainSystem.Context.LogWebServiceInfoFormat("AVEA_INCOMING 2313 NotifySmsReception : {0}", log);
                var message = GetIncomingMessage(NotifySmsReceptionRequest);
                string content = message.Content;
                var messageId = 0;
                var userId = 0;

                var iysType = (byte)0;
                var iysCode = "";
                // A return of -1 means the insert produced nothing to process. The operator still
                // receives OK, so no forwarding happens and the out values are ignored.
                if (SMSCenter.MainSystem.Context.Users.PermissionDb.InsertPermissionDbIncomingMessage2113(message, content, out messageId, out userId, out iysType, out iysCode) == -1)
                {
                    return new NotifySmsReceptionResponse { resultCode = SmsNotificationServiceResultCode.OK, resultCodeSpecified = true };
                }
                // The id, permission type and code returned by the insert are copied onto the
                // message before it is handed to the task, so the receiver sees the stored message
                // id.
                message.MessageId = messageId;
                message.iysType = iysType;
                message.Code = iysCode;
                SMSCenter.MainSystem.Context.LogWebServiceInfoFormat("AVEA_INCOMING 2313 : InsertPermissionDbIncomingMessage messageId : {0}", messageId);
                // The task captures userId, messageId and message, and runs after the response has
                // been returned. The continuation fires only on a fault and logs the task's
                // AggregateException.
                var task = new Task(() => DoOptInOutProcess(userId, messageId, message));
                task.Start();
                task.ContinueWith(t => SMSCenter.MainSystem.Context.LogWebServiceError("AVEA_INCOMING 2313 ERROR DoOptInOutProcess : ", t.Exception), TaskContinuationOptions.OnlyOnFaulted);
                return new NotifySmsReceptionResponse { resultCode = SmsNotificationServiceResultCode.OK, resultCodeSpecified = true };
            }
            catch (Exception ex)
            {
                SMSCenter.MainSystem.Context.LogWebServiceError("AVEA_INCOMING 2313 ERROR NotifySmsReception : ", ex);
                return new NotifySmsReceptionResponse { resultCode = SmsNotificationServiceResultCode.FAILED, resultCodeSpecified = true };
            }

        }

        public void DoOptInOutProcess(int _userId, int _messageId, IncomingMessageIYS message)
        {
            // A keyword setting of exactly "*" for this user suppresses forwarding entirely. Any
            // other value continues to the redirect.
            if (SMSCenter.MainSystem.Context.Users.PermissionDb.UserPermissionSettings_Read_2313(_userId).ShortNumberKeyword == "*")
                return;
            var user = SMSCenter.MainSystem.Context.Users.GetUser(_userId);
            var userSettings = user.Settings;
            RedirectIncomingMessage(user, message);
        }
        /// <summary>
        /// Chooses the transport from the user's shell URL. An empty URL means no forwarding. A URL
        /// ending in ".asmx" or ".php" goes to a SOAP receiver client, and anything else is treated
        /// as a REST base URL.
        /// </summary>
        private void RedirectIncomingMessage(User user, IncomingMessage message)
        {
            // ServicePointManager.SecurityProtocol is process-wide, so this assignment also
            // changes the allowed TLS versions for every other outgoing connection in the
            // application.
            System.Net.ServicePointManager.SecurityProtocol = System.Net.SecurityProtocolType.Tls | System.Net.SecurityProtocolType.Tls11 | System.Net.SecurityProtocolType.Tls12;
            var redirectUrl = user.Settings.IncomingReceiverServiceUrlShell2313;
            var receiverServiceVersion = user.Settings.IncomingReceiverServiceVersion;
            if (!string.IsNullOrEmpty(redirectUrl))
            {
                if (redirectUrl.EndsWith(".asmx") || redirectUrl.EndsWith(".php"))
                {
                    try
                    {
                        // Only the exact string "2" selects the V2 client, which also sends the
                        // message id as text and the channel. Null, empty or any other version
                        // string falls back to the four-argument call.
                        if (!string.IsNullOrEmpty(receiverServiceVersion) && receiverServiceVersion.Equals("2"))
                        {
                            var service = new ReceiverServiceV2(redirectUrl);
                            service.NewIncomingMessageV2(message.ReciveDate, message.SenderAddress, message.RecipientAddress, message.Content, message.MessageId.ToString(), message.Channel);
                        }
                        else
                        {
                            var service = new ReceiverService(redirectUrl);
                            service.NewIncomingMessage(message.ReciveDate, message.SenderAddress, message.RecipientAddress, message.Content);
                        }
                    }
                    catch (Exception ex)
                    {
                        // Exceptions from the receiver are logged with the message id and
                        // swallowed, so a failing receiver does not fault the task.
                        SMSCenter.MainSystem.Context.LogWebServiceInfoFormat("Mesaj gönderilirken hata oluştu. Mesaj ID: {0}, Hata: {1}", message.MessageId, ex.Message);
                    }
                }
                else
                {
                    try
                    {
                        // The REST branch posts only for this one user id. For every other user
                        // with a non-SOAP URL, nothing is sent and nothing is logged.
                        if (user.UserId == 955985322)
                        {
                            var restMessage = new JObject();
                            restMessage.Add("receiveDate", message.ReciveDate);
                            restMessage.Add("from", message.SenderAddress);
                            restMessage.Add("to", message.RecipientAddress);
                            restMessage.Add("message", message.Content);
                            var restJson = JsonConvert.SerializeObject(restMessage);
                            SMSCenter.MainSystem.Context.LogWebServiceInfoFormat("NewIncomingMessage rest json Avea : " + restJson);
                            var client = new RestClient(redirectUrl);
                            client.Authenticator = IncomingServiceHelper.RestReceiverAuthenticator();
                            var request = new RestRequest("/newincomingmessage", Method.POST);
                            request.RequestFormat = DataFormat.Json;
                            request.AddParameter("application/json", restJson, ParameterType.RequestBody);
                            var response = client.Execute(request);
                            // Any status other than 200 is logged together with the transport
                            // exception text, if there is one. No retry is made.
                            if (response.StatusCode != HttpStatusCode.OK)
                            {
                                SMSCenter.MainSystem.Context.LogWebServiceInfoFormat("NewIncomingMessage rest Avea The User No error: " + user.UserId.ToString() + ". Status : " + response.StatusCode.ToString() + "Message \r\n" + (response.ErrorException == null ? "" : response.ErrorException.ToString()));
                            }

                        }
                    }
                    catch (Exception ex)
                    {
                        SMSCenter.MainSystem.Context.LogWebServiceInfoFormat("NewIncomingMessage 2313 rest Avea The User error: " + user.UserId.ToString() + ". Message \r\n" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Builds a single log line from the raw request. Here the sender is the full Msisdn when
        /// Asid is empty, unlike GetIncomingMessage, which trims it.
        /// </summary>
        private string GetLogNotifySmsReception(NotifySmsReceptionRequest NotifySmsReceptionRequest)
        {
            var message = NotifySmsReceptionRequest.Message;
            var messageKey = NotifySmsReceptionRequest.MessageKey;
            var namedParam = "";
            var param = NotifySmsReceptionRequest.NamedParam;
            // Pairs are appended with no separator between them, so two params give "key:a,
            // value:1key:b, value:2". A null NamedParam yields an empty string.
            for (var i = 0; param != null && i < param.Length; i++)
            {
                namedParam += "key:" + param[i].Key + ", value:" + param[i].Value;
            }
            var partNo = NotifySmsReceptionRequest.PartNo;
            var partNoSpecified = NotifySmsReceptionRequest.PartNoSpecified;
            var partTotal = NotifySmsReceptionRequest.PartTotal;
            var partTotalSpecified = NotifySmsReceptionRequest.PartTotalSpecified;
            var sAddress = NotifySmsReceptionRequest.SenderAddress;
            var senderAddress = string.IsNullOrEmpty(sAddress.Asid) ? sAddress.Msisdn : sAddress.Asid;
            var sessionId = NotifySmsReceptionRequest.SessionId;
            var smsServiceActivationNumber = NotifySmsReceptionRequest.SmsServiceActivationNumber;
            return "Message : " + message + " , "
                + "MessageKey : " + messageKey + " , "
                + "Params : " + namedParam + " , "
                + "PartNoSpecified : " + partNoSpecified.ToString() + " , "
                + "PartNo : " + partNo.ToString() + " , "
                + "PartTotalSpecified : " + partTotalSpecified.ToString() + " , "
                + "PartTotal : " + partTotal.ToString() + " , "
                + "Address : " + senderAddress + " , "
                + "SessionId : " + sessionId + " , "
                + "SmsServiceActivationNumber : " + smsServiceActivationNumber;
        }



        /// <summary>
        /// Maps the SOAP request onto the internal message. All date fields are stamped with local
        /// DateTime.Now at mapping time, not with any time taken from the request.
        /// </summary>
        private IncomingMessageIYS GetIncomingMessage(NotifySmsReceptionRequest NotifySmsReceptionRequest)
        {
            var incomingMessage = new IncomingMessageIYS();
            incomingMessage.Content = NotifySmsReceptionRequest.Message;
            var messageKey = NotifySmsReceptionRequest.MessageKey;
            var param = NotifySmsReceptionRequest.NamedParam;
            var partNo = NotifySmsReceptionRequest.PartNo;
            var partNoSpecified = NotifySmsReceptionRequest.PartNoSpecified;
            var partTotal = NotifySmsReceptionRequest.PartTotal;
            var partTotalSpecified = NotifySmsReceptionRequest.PartTotalSpecified;
            var sAddress = NotifySmsReceptionRequest.SenderAddress;
            // Asid wins when it is non-empty. Otherwise the first two characters of Msisdn are
            // dropped, so "9912345" becomes "12345". An Msisdn shorter than two characters makes
            // Substring throw, which ends in FAILED.
            var senderAddress = string.IsNullOrEmpty(sAddress.Asid) ? sAddress.Msisdn.Substring(2) : sAddress.Asid;
            // The channel is a fixed string, and the V2 receiver call forwards it unchanged.
            incomingMessage.Channel = "Avea";
            incomingMessage.CreateDate = DateTime.Now;
            incomingMessage.PushDate = DateTime.Now;
            incomingMessage.ReadDate = DateTime.Now;
            incomingMessage.ReciveDate = DateTime.Now;
            incomingMessage.RecipientAddress = NotifySmsReceptionRequest.SmsServiceActivationNumber;
            // The operator's SessionId is kept as the remote message id.
            incomingMessage.RemoteMsgId = NotifySmsReceptionRequest.SessionId;
            incomingMessage.SendDate = DateTime.Now;
            incomingMessage.SenderAddress = senderAddress;
            return incomingMessage;
        }
    }
}
