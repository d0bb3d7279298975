/*
 * Receives SOAP notifications for incoming SMS and for delivery reports, and answers each with a
 * result code. NotifySmsReception logs the request and maps it into an IncomingMessageIYS. It
 * stores the message through the permission database, then hands the follow-up work to a
 * background task so the caller gets its answer without waiting. That follow-up covers opt-out
 * handling, alert mail, auto-replies and forwarding. The insert's out values (message id, user id,
 * type and code) are copied onto the message before the task starts, and the follow-up reads them
 * from it. Delivery reports are acknowledged with OK and nothing else is done.
 */
using SMSCenter;
using SMSCenter.Gateway.Incoming;
using SMSCenter.SystemClasses.Address;
using System;
using System.Net;
using System.Web.Services;
using RestSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SMSCenterWebService.IncomingServices.Avea._5650
{
    /// <summary>
    /// Avea Gelen Mesaj Web metodu
    /// PimsPartner servis içeriyor
    /// </summary>
    [WebService(Namespace = "http://service.branoria.biz/IncomingServices/Avea/5650")]
    [WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]

    [System.Web.Services.Protocols.SoapRpcService(RoutingStyle = System.Web.Services.Protocols.SoapServiceRoutingStyle.RequestElement)]
    public class PimsPartnerSmsNotification : System.Web.Services.WebService, IPimsSoap11
    {
        /// <summary>
        /// Answers every delivery report with OK without reading the request; resultCodeSpecified
        /// is set to true because the serializer writes an optional value only when its Specified
        /// flag is true.
        /// </summary>
        [WebMethod]
        public NotifySmsDeliveryReportResponse NotifySmsDeliveryReport(NotifySmsDeliveryReportRequest NotifySmsDeliveryReportRequest)
        {
            return new NotifySmsDeliveryReportResponse() { resultCodeSpecified = true, resultCode = SmsNotificationServiceResultCode.OK };
        }

        /// <summary>
        /// FAILED is returned only when an exception is thrown before the background task is
        /// started. A -1 insert result and a queued task both give OK, and errors inside the task
        /// never reach the caller.
        /// </summary>
        public NotifySmsReceptionResponse NotifySmsReception(NotifySmsReceptionRequest NotifySmsReceptionRequest)
        {
            try
            {
                // The raw request is logged before mapping and storing, so a request that later
                // fails in either step still leaves a record.
                string log = GetLogNotifySmsReception(NotifySmsReceptionRequest);
                MainSystem.Context.LogWebServiceInfoFormat("AVEA_INCOMING NotifySmsReception : {0}", log);

                IncomingMessageIYS message = GetIncomingMessage(NotifySmsReceptionRequest);
                string _message = message.Content;

                int _messageId = 0, _userId = 0;
                byte _iysType = 0;
                string _iysCode = "";
                // A -1 result means the message was not taken for follow-up. It is still answered
                // with OK, and no opt-out, mail, reply or forwarding runs.
                if (MainSystem.Context.Users.PermissionDb.InsertPermissionDbIncomingMessage(message, _message, out _messageId, out _userId, out _iysType, out _iysCode) == -1)
                {
                    return new NotifySmsReceptionResponse() { resultCode = SmsNotificationServiceResultCode.OK, resultCodeSpecified = true };
                }
                // The background task and RedirectIncomingMessage read MessageId from the message
                // object, so these assignments must happen before the task starts.
                message.MessageId = _messageId;
                message.iysType = _iysType;
                message.Code = _iysCode;

                MainSystem.Context.LogWebServiceInfoFormat("AVEA_INCOMING 5650 : InsertPermissionDbIncomingMessage messageId : {0}", _messageId);

                // The task is created and then started, so the SOAP response returns without
                // waiting on database, mail, SMS or HTTP work.
                var task = new System.Threading.Tasks.Task(() => DoOptInOutProcess(_userId, _messageId, message));
                task.Start();
                // The continuation runs only when DoOptInOutProcess throws; t.Exception is an
                // AggregateException that wraps the original error.
                task.ContinueWith(t => MainSystem.Context.LogWebServiceError("AVEA_INCOMING 5650 ERROR DoOptInOutProcess : ", t.Exception), System.Threading.Tasks.TaskContinuationOptions.OnlyOnFaulted);

                return new NotifySmsReceptionResponse() { resultCode = SmsNotificationServiceResultCode.OK, resultCodeSpecified = true };
            }
            catch (Exception ex)
            {
                MainSystem.Context.LogWebServiceError("AVEA_INCOMING ERROR NotifySmsReception : ", ex);

                return new NotifySmsReceptionResponse() { resultCode = SmsNotificationServiceResultCode.FAILED, resultCodeSpecified = true };
            }
        }

        /// <summary>
        /// Runs the follow-up for one stored message. If the user's ShortNumberKeyword is "*",
        /// nothing happens at all. The two blocks below are tested separately, so one message can
        /// go through both of them.
        /// </summary>
        public void DoOptInOutProcess(int _userId, int _messageId, IncomingMessageIYS message)
        {
            var userPermissionSettings = MainSystem.Context.Users.PermissionDb.UserPermissionSettings_Read(_userId);
            // The opt-out step needs permission management to be active and the OptOutFollow type.
            // It takes the sender off the user's address lists, then sends the opt-out reply.
            if (userPermissionSettings.ShortNumberKeyword != "*" && userPermissionSettings.IsPermissionManagementSystemActive && message.IYSType == IncomingMessageIYSType.OptOutFollow)
            {
                MainSystem.Context.LogWebServiceInfoFormat("AVEA_INCOMING 5650 : AddressListRecipient_OptOutByMobileNumber_LinkedServer Start messageId : {0}", _messageId);
                MainSystem.Context.AddressListManager.AddressListRecipient_OptOutByMobileNumber_LinkedServer(userPermissionSettings.UserId, message.SenderAddress, EPermissionStatus.OptOut_WithSms, EPermissionSource.RecipientMessage, message.Content, _messageId, "IncomingMessages");
                MainSystem.Context.LogWebServiceInfoFormat("AVEA_INCOMING 5650 : SendOptOutReplyMessage Start messageId : {0}", _messageId);
                IncomingServiceHelper.SendOptOutReplyMessage(userPermissionSettings.UserId, message.SenderAddress);
                MainSystem.Context.LogWebServiceInfoFormat("AVEA_INCOMING 5650 : SendOptOutReplyMessage End messageId : {0}", _messageId);
                MainSystem.Context.LogWebServiceInfoFormat("AVEA_INCOMING 5650 : AddressListRecipient_OptOutByMobileNumber_LinkedServer End messageId : {0}", _messageId);
            }

            if (userPermissionSettings.ShortNumberKeyword != "*")
            {
                // Tariff id 7 enables mail, reply and forwarding even when permission management
                // is inactive. It does not enable the opt-out step above.
                if (userPermissionSettings.IsPermissionManagementSystemActive || userPermissionSettings.PermissionTariffId == 7)
                {
                    var user = MainSystem.Context.Users.GetUser(_userId);
                    var userSettings = user.Settings;
                    if (!String.IsNullOrEmpty(userSettings.IncomingInfoMail))
                    {
                        MainSystem.Context.Gateway.Incoming.sendAlertMail(userSettings.IncomingInfoMail, message);
                    }
                    // Opt-in replies use the text and originator from the user's permission
                    // settings. Every other type, including opt-out, gets the general auto-reply.
                    if (message.IYSType == IncomingMessageIYSType.OptIn)
                    {
                        var permissionSettings = user.SettingsPermissionDb;
                        MainSystem.Context.Gateway.Incoming.SendAutoReplyMessageIYS(user, message, permissionSettings.OptInAutoReplyText, permissionSettings.Orginator, true);
                    }
                    else
                    {
                        MainSystem.Context.Gateway.Incoming.SendAutoReplyMessage(user, message);
                    }

                    RedirectIncomingMessage(user, message);
                }
            }
        }

        /// <summary>
        /// Forwards the message to the user's own receiver URL. URLs ending in .asmx or .php are
        /// called as SOAP services; any other URL is posted as JSON, but only for one fixed user
        /// id. Every failure is logged and swallowed, so forwarding never throws back into
        /// DoOptInOutProcess.
        /// </summary>
        private void RedirectIncomingMessage(SMSCenter.Users.User user, IncomingMessage message)
        {
            // ServicePointManager is static, so this sets the allowed TLS versions for every
            // outgoing connection in the process, not only this one.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            var url = user.Settings.IncomingReceiverServiceUrl;
            string receiverServiceVersion = user.Settings.IncomingReceiverServiceVersion;
            if (!String.IsNullOrEmpty(url))
            {
                if (url.EndsWith(".asmx") || url.EndsWith(".php"))
                {
                    try
                    {
                        // Any version other than exactly "2", including an empty one, falls back
                        // to the four-field call without message id and channel.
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
                        MainSystem.Context.LogWebServiceInfoFormat("Mesaj gönderilirken hata oluştu. Mesaj ID: {0}, Hata: {1}", message.MessageId, ex.Message);
                    }

                }
                else
                {
                    try
                    {
                        // For every other user with a non-SOAP URL, nothing is sent and nothing is
                        // logged.
                        if (user.UserId == 955985322)
                        {
                            JObject root = new JObject();
                            root.Add("receiveDate", message.ReciveDate);
                            root.Add("from", message.SenderAddress);
                            root.Add("to", message.RecipientAddress);
                            root.Add("message", message.Content);
                            string json = JsonConvert.SerializeObject(root);
                            MainSystem.Context.LogWebServiceInfoFormat("NewIncomingMessage rest json Avea : " + json);
                            var client = new RestClient(url);
                            client.Authenticator = IncomingServiceHelper.RestReceiverAuthenticator();
                            // The path is appended to the base URL given to RestClient, and the
                            // prebuilt JSON string is sent as the raw request body.
                            var request = new RestRequest("/newincomingmessage", Method.POST);
                            request.RequestFormat = DataFormat.Json;
                            request.AddParameter("application/json", json, ParameterType.RequestBody);
                            IRestResponse response = client.Execute(request);
                            // Only status 200 counts as success. Any other status, including 201
                            // or 204, is logged together with ErrorException when one is present.
                            if (response.StatusCode != HttpStatusCode.OK)
                            {
                                MainSystem.Context.LogWebServiceInfoFormat("NewIncomingMessage rest Avea The User No error: " + user.UserId.ToString() + ". Status : " + response.StatusCode.ToString() + "Message \r\n" + response.ErrorException?.ToString());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        MainSystem.Context.LogWebServiceInfoFormat("NewIncomingMessage rest Avea The User error: " + user.UserId.ToString() + ". Message \r\n" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Builds one log line from every request field. Named parameters are concatenated with no
        /// separator between pairs, for example "key:a, value:1key:b, value:2". The sender is the
        /// Asid when set, otherwise the full Msisdn, unlike GetIncomingMessage, which trims it.
        /// </summary>
        private string GetLogNotifySmsReception(NotifySmsReceptionRequest NotifySmsReceptionRequest)
        {
            var message = NotifySmsReceptionRequest.Message;
            var messageKey = NotifySmsReceptionRequest.MessageKey;
            var paramStr = "";
            if (NotifySmsReceptionRequest.NamedParam != null)
                for (int i = 0; i < NotifySmsReceptionRequest.NamedParam.Length; i++)
                {
                    paramStr += "key:" + NotifySmsReceptionRequest.NamedParam[i].Key + ", value:" + NotifySmsReceptionRequest.NamedParam[i].Value;
                }
            var partNo = NotifySmsReceptionRequest.PartNo;
            var partNoSpecified = NotifySmsReceptionRequest.PartNoSpecified;
            var partTotal = NotifySmsReceptionRequest.PartTotal;
            var partTotalSpecified = NotifySmsReceptionRequest.PartTotalSpecified;
            var address = NotifySmsReceptionRequest.SenderAddress;
            var senderAddress = String.IsNullOrEmpty(address.Asid) ? address.Msisdn : address.Asid;
            var sessionId = NotifySmsReceptionRequest.SessionId;
            var smsServiceActivationNumber = NotifySmsReceptionRequest.SmsServiceActivationNumber;

            return "Message : " + message + " , MessageKey : " + messageKey + " , Params : " + paramStr
                + " , PartNoSpecified : " + partNoSpecified + " , PartNo : " + partNo + " , PartTotalSpecified : " +
             partTotalSpecified + " , PartTotal : " + partTotal + " , Address : " + senderAddress + " , SessionId : " + sessionId
                + " , SmsServiceActivationNumber : " + smsServiceActivationNumber;

        }

        /// <summary>
        /// The recipient is the service activation number and the session id becomes the remote
        /// message id. The channel label is fixed, and every date field is set to the local time at
        /// mapping.
        /// </summary>
        private IncomingMessageIYS GetIncomingMessage(NotifySmsReceptionRequest NotifySmsReceptionRequest)
        {
            var message = new IncomingMessageIYS();
            message.Content = NotifySmsReceptionRequest.Message;
            var messageKey = NotifySmsReceptionRequest.MessageKey;
            var namedParam = NotifySmsReceptionRequest.NamedParam;
            var partNo = NotifySmsReceptionRequest.PartNo;
            var partNoSpecified = NotifySmsReceptionRequest.PartNoSpecified;
            var partTotal = NotifySmsReceptionRequest.PartTotal;
            var partTotalSpecified = NotifySmsReceptionRequest.PartTotalSpecified;
            var address = NotifySmsReceptionRequest.SenderAddress;
            // Asid is preferred when present; otherwise the Msisdn loses its first two characters,
            // so a 12-digit Msisdn becomes 10 digits.
            var senderAddress = String.IsNullOrEmpty(address.Asid) ? address.Msisdn.Substring(2) : address.Asid;

            message.Channel = "Avea";
            // Each DateTime.Now call is separate, so the five timestamps can differ by a few
            // ticks.
            message.CreateDate = DateTime.Now;
            message.PushDate = DateTime.Now;
            message.ReadDate = DateTime.Now;
            message.ReciveDate = DateTime.Now;
            message.RecipientAddress = NotifySmsReceptionRequest.SmsServiceActivationNumber;
            message.RemoteMsgId = NotifySmsReceptionRequest.SessionId;
            message.SendDate = DateTime.Now;
            message.SenderAddress = senderAddress;
            return message;
        }
    }
}
