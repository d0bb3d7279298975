/*
 * Receives SOAP callbacks from a partner SMS platform, covering delivery reports for sent messages
 * and incoming messages from handsets. Each web method first appends a marker line to a text log
 * file under a shared lock, then logs a one-line summary of the request through the system
 * context. A delivery report becomes a MessageStatus keyed by the report's MessageKey and is
 * handed to the gateway's status update. A received message becomes an IncomingMessage that is
 * routed and saved, and, when it belongs to a user, is passed on by alert mail, auto-reply and the
 * user's receiver web service. Any exception is logged and answered with a FAILED result code
 * instead of a SOAP fault.
 */
using System;
using System.IO;

namespace SMSCenterWebService.AveaService
{
    [System.Web.Services.WebService(Namespace = "http://tempuri.org/")]
    [System.Web.Services.WebServiceBinding(ConformsTo = System.Web.Services.WsiProfiles.BasicProfile1_1)]
    [System.ComponentModel.ToolboxItem(false)]
    [System.Web.Services.Protocols.SoapDocumentService(RoutingStyle = System.Web.Services.Protocols.SoapServiceRoutingStyle.RequestElement)]
    public class PimsPartnerSmsNotification : System.Web.Services.WebService, IPimsSoap11
    {
        /// <summary>
        /// Static, so one lock is shared by every request to this service in the process; it
        /// serializes appends from both web methods to the same log file.
        /// </summary>
        private static readonly object logFileLock = new object();

        /// <summary>
        /// The request's MessageKey becomes RemoteMsgId, which is how the gateway finds the sent
        /// message to update; OK is returned only after the update call returns, and
        /// resultCodeSpecified is set so the serializer emits resultCode.
        /// </summary>
        [System.Web.Services.WebMethod]
        public NotifySmsDeliveryReportResponse NotifySmsDeliveryReport(NotifySmsDeliveryReportRequest NotifySmsDeliveryReportRequest)
        {
            try
            {
                lock (logFileLock)
                {
                    // The path comes from the AveaServiceLogFile app setting, or a fixed fallback
                    // path when the setting is absent, and is passed through ResolvePath; the true
                    // argument opens the file for appending rather than overwriting.
                    StreamWriter sw = new StreamWriter(SMSCenter.SystemContext.ResolvePath(System.Configuration.ConfigurationManager.AppSettings["AveaServiceLogFile"] ?? @"D:\SMSCenter2\logs\file.txt"), true);
                    sw.WriteLine("AVEA_INCOMING_ NotifySmsDeliveryReport");
                    sw.Close();
                }
                // Building the summary reads DeliveryInformation and its Address, so if either is
                // null it throws and the catch returns FAILED before any status is updated.
                string reportLog = GetLogNotifySmsDeliveryReport(NotifySmsDeliveryReportRequest);
                SMSCenter.MainSystem.Context.LogWebServiceInfoFormat("AVEA_INCOMING_NotifySmsDeliveryReport : {0}", reportLog);
                SMSCenter.Gateway.Messages.MessageStatus status = new SMSCenter.Gateway.Messages.MessageStatus();
                status.RemoteMsgId = NotifySmsDeliveryReportRequest.MessageKey;
                
                // Four report values map directly: DeliveryImpossible to Cancelled, Delivered to
                // Delivered, MessageWaiting to Waiting, DeliveryUncertain to Uncertain; every
                // other value falls to Expired.
                switch (NotifySmsDeliveryReportRequest.DeliveryInformation.SmsDeliveryStatus)
                {
                    case SmsDeliveryStatus.DeliveryImpossible:
                        status.Status = SMSCenter.Gateway.Messages.RecipientStatus.Cancelled;
                        break;
                    case SmsDeliveryStatus.Delivered:
                        status.Status = SMSCenter.Gateway.Messages.RecipientStatus.Delivered;
                        break;
                    case SmsDeliveryStatus.MessageWaiting:
                        status.Status = SMSCenter.Gateway.Messages.RecipientStatus.Waiting;
                        break;
                    case SmsDeliveryStatus.DeliveryUncertain:
                        status.Status = SMSCenter.Gateway.Messages.RecipientStatus.Uncertain;
                        break;
                    default:
                        status.Status = SMSCenter.Gateway.Messages.RecipientStatus.Expired;
                        break;
                }

                // The status time is when this server received the report, in UTC, not a time
                // carried in the report; RemoteStatus is stored as an empty string.
                status.StatusDate = DateTime.UtcNow;
                status.RemoteStatus = "";
                SMSCenter.MainSystem.Context.Gateway.Messages.UpdateIncomingMessageStatus(status);
                return new NotifySmsDeliveryReportResponse()
                {
                    resultCode = SmsNotificationServiceResultCode.OK, resultCodeSpecified = true
                };
            }
            catch(Exception ex)
            {
                // Failures from the log write, the summary, the mapping or the status update all
                // end here, and the caller sees FAILED.
                SMSCenter.MainSystem.Context.LogWebServiceError("AVEA_INCOMING_NotifySmsDeliveryReport : ", ex);
                return new NotifySmsDeliveryReportResponse() {
                    resultCode = SmsNotificationServiceResultCode.FAILED, resultCodeSpecified = true };
            }
        }

        /// <summary>
        /// NamedParam may be null and is then treated as empty; pairs are joined with no separator,
        /// so two params give "key:a, value:1key:b, value:2". The address shown is Asid when it is
        /// non-empty, otherwise Msisdn.
        /// </summary>
        private string GetLogNotifySmsDeliveryReport(NotifySmsDeliveryReportRequest NotifySmsDeliveryReportRequest)
        {
            string sessionId = NotifySmsDeliveryReportRequest.SessionId;
            string messageKey = NotifySmsDeliveryReportRequest.MessageKey;

            string namedParams = "";
            foreach (var namedParam in NotifySmsDeliveryReportRequest.NamedParam ?? new NamedParam[0])
            {
                namedParams += "key:" + namedParam.Key + ", value:" + namedParam.Value;
            }

            SmsDeliveryInformation deliveryInformation = NotifySmsDeliveryReportRequest.DeliveryInformation;
            bool smsDeliveryStatusSpecified = deliveryInformation.SmsDeliveryStatusSpecified;
            SmsDeliveryStatus smsDeliveryStatus = deliveryInformation.SmsDeliveryStatus;
            string address = string.IsNullOrEmpty(deliveryInformation.Address.Asid) ? deliveryInformation.Address.Msisdn : deliveryInformation.Address.Asid;
            return "SessionId : "+ sessionId +" , MessageKey : "+ messageKey + " , Params : "+ namedParams + " , SmsDeliveryStatusSpecified : "+ smsDeliveryStatusSpecified +" , DeliveryStatus : "+ smsDeliveryStatus +" , Address : "+ address;
        }


        /// <summary>
        /// Processing runs synchronously, so OK is returned only after routing, saving, mail,
        /// auto-reply and forwarding all finish; an exception during forwarding yields FAILED even
        /// though the message was already saved.
        /// </summary>
        [System.Web.Services.WebMethod]
        public NotifySmsReceptionResponse NotifySmsReception(NotifySmsReceptionRequest NotifySmsReceptionRequest)
        {
            try
            {
                lock (logFileLock)
                {
                    StreamWriter sw = new StreamWriter(SMSCenter.SystemContext.ResolvePath(System.Configuration.ConfigurationManager.AppSettings["AveaServiceLogFile"] ?? @"D:\SMSCenter2\logs\file.txt"), true);
                    sw.WriteLine("AVEA_INCOMING_ NotifySmsReception");
                    sw.Close();
                }

                string reportLog = GetLogNotifySmsReception(NotifySmsReceptionRequest);
                SMSCenter.MainSystem.Context.LogWebServiceInfoFormat("AVEA_INCOMING_NotifySmsReception : {0}", reportLog);
                // The summary is logged before the message is built, so a request that fails to
                // map still leaves its logged fields behind.
                SMSCenter.Gateway.Incoming.IncomingMessage message = GetIncomingMessage(NotifySmsReceptionRequest);
                ProcessIncomingMessage(message);

                return new NotifySmsReceptionResponse()
                {
                    resultCode = SmsNotificationServiceResultCode.OK,
                    resultCodeSpecified = true,

                };
            }
            catch (Exception ex)
            {
                SMSCenter.MainSystem.Context.LogWebServiceError("AVEA_INCOMING_NotifySmsReception : ", ex);

                return new NotifySmsReceptionResponse()
                {
                    resultCode = SmsNotificationServiceResultCode.FAILED, resultCodeSpecified = true,

                };
            }
        }

        /// <summary>
        /// Routing is looked up first so that a message without a user, meaning UserId 0, is saved
        /// with the UserId and RouteKey from the route result. A message that still has UserId 0
        /// after routing is saved but gets no mail, auto-reply or forwarding.
        /// </summary>
        private void ProcessIncomingMessage(SMSCenter.Gateway.Incoming.IncomingMessage message)
        {
            var routeResult = SMSCenter.MainSystem.Context.Gateway.Incoming.GetMessageRouteResult(message.Channel, message.Content, message.RouteKey);
            if (message.UserId == 0)
            {
                message.UserId = routeResult.UserId;
                message.RouteKey = routeResult.RouteKey;
            }
            // The save happens before forwarding; the version 2 forwarding reads
            // message.MessageId, so it reads the message after this call.
            SMSCenter.MainSystem.Context.Gateway.Incoming.SaveIncomingMessage(message);
            if (message.UserId != 0)
            {
                SMSCenter.Users.User user = SMSCenter.MainSystem.Context.Users.GetUser(message.UserId);
                // Alert mail is sent only when the route result supplies an address; auto-reply
                // and forwarding run regardless.
                if (!string.IsNullOrEmpty(routeResult.AlertMail))
                {
                    SMSCenter.MainSystem.Context.Gateway.Incoming.sendAlertMail(routeResult.AlertMail, message);
                }
                SMSCenter.MainSystem.Context.Gateway.Incoming.SendAutoReplyMessage(user, message);
                RedirectIncomingMessage(user, message);
            }
        }

        /// <summary>
        /// Content comes from Message, the sender from Asid or else Msisdn, the recipient from
        /// SmsServiceActivationNumber, and RemoteMsgId from SessionId rather than MessageKey; every
        /// date field is set to the current UTC time.
        /// </summary>
        private SMSCenter.Gateway.Incoming.IncomingMessage GetIncomingMessage(NotifySmsReceptionRequest NotifySmsReceptionRequest)
        {
            SMSCenter.Gateway.Incoming.IncomingMessage message = new SMSCenter.Gateway.Incoming.IncomingMessage();
            message.Content = NotifySmsReceptionRequest.Message;
            string messageKey = NotifySmsReceptionRequest.MessageKey;
            NamedParam[] namedParams = NotifySmsReceptionRequest.NamedParam;
            int partNo = NotifySmsReceptionRequest.PartNo;
            bool partNoSpecified = NotifySmsReceptionRequest.PartNoSpecified;
            int partTotal = NotifySmsReceptionRequest.PartTotal;
            bool partTotalSpecified = NotifySmsReceptionRequest.PartTotalSpecified;
            Address address = NotifySmsReceptionRequest.SenderAddress;
            string senderAddress = string.IsNullOrEmpty(address.Asid) ? address.Msisdn : address.Asid;
            // The same channel string is used for route lookup and is sent to version 2 receiver
            // services.
            message.Channel = "avea";
            message.CreateDate = DateTime.UtcNow;
            message.ReciveDate = DateTime.UtcNow;
            message.PushDate = DateTime.UtcNow;
            message.ReadDate = DateTime.UtcNow;
            message.RecipientAddress = NotifySmsReceptionRequest.SmsServiceActivationNumber;
            message.RemoteMsgId = NotifySmsReceptionRequest.SessionId;
            message.SendDate = DateTime.UtcNow;
            message.SenderAddress = senderAddress;


            return message;



        }

        /// <summary>
        /// Unlike the delivery report summary, this one includes the part number and part total
        /// with their Specified flags, so pieces of a multipart message can be told apart in the
        /// log.
        /// </summary>
        private string GetLogNotifySmsReception(NotifySmsReceptionRequest NotifySmsReceptionRequest)
        {
            string content = NotifySmsReceptionRequest.Message;
            string messageKey = NotifySmsReceptionRequest.MessageKey;
            string namedParams = "";           
            foreach (var namedParam in NotifySmsReceptionRequest.NamedParam ?? new NamedParam[0])
            {
                namedParams += "key:" + namedParam.Key + ", value:" + namedParam.Value;
            }
            int partNo = NotifySmsReceptionRequest.PartNo;
            bool partNoSpecified = NotifySmsReceptionRequest.PartNoSpecified;
            int partTotal = NotifySmsReceptionRequest.PartTotal;
            bool partTotalSpecified = NotifySmsReceptionRequest.PartTotalSpecified;
            Address address = NotifySmsReceptionRequest.SenderAddress;
            string senderAddress = string.IsNullOrEmpty(address.Asid) ? address.Msisdn : address.Asid;
            string sessionId = NotifySmsReceptionRequest.SessionId;
            string smsServiceActivationNumber = NotifySmsReceptionRequest.SmsServiceActivationNumber;

            return "Message : " + content + " , MessageKey : " + messageKey + " , Params : " + namedParams + " , PartNoSpecified : " + partNoSpecified + " , PartNo : " + partNo + " , PartTotalSpecified : " + partTotalSpecified + " , PartTotal : " + partTotal + " , Address : " + senderAddress + " , SessionId : " + sessionId + " , SmsServiceActivationNumber : " + smsServiceActivationNumber;
        }
        /// <summary>
        /// Nothing is forwarded when the user has no receiver URL. A version setting of exactly "2"
        /// selects the V2 client, which also sends the message id and channel; any other or empty
        /// version uses the original client with date, sender, recipient and content only.
        /// </summary>
        private void RedirectIncomingMessage(SMSCenter.Users.User user, SMSCenter.Gateway.Incoming.IncomingMessage message)
        {
            string incomingReceiverServiceUrl = user.Settings.IncomingReceiverServiceUrl;
            string incomingReceiverServiceVersion = user.Settings.IncomingReceiverServiceVersion;
            if (!String.IsNullOrEmpty(incomingReceiverServiceUrl))
            {
                if (!String.IsNullOrEmpty(incomingReceiverServiceVersion) && incomingReceiverServiceVersion.Equals("2"))
                {
                    SMSCenterWebService.IncomingServices.ReceiverServiceV2 receiver = new SMSCenterWebService.IncomingServices.ReceiverServiceV2(incomingReceiverServiceUrl);
                    receiver.NewIncomingMessageV2(message.ReciveDate, message.SenderAddress, message.RecipientAddress, message.Content, message.MessageId.ToString(), message.Channel);
                }
                else
                {
                    SMSCenterWebService.IncomingServices.ReceiverService receiver = new SMSCenterWebService.IncomingServices.ReceiverService(incomingReceiverServiceUrl);
                    receiver.NewIncomingMessage(message.ReciveDate, message.SenderAddress, message.RecipientAddress, message.Content);
                }
            }
        }
    }
}
