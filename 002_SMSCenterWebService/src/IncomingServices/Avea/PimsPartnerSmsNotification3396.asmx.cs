/*
 * A SOAP endpoint for Avea notifications bound to route key 3396. Delivery reports are mapped from
 * the provider's status onto an internal RecipientStatus and applied to the stored message
 * matching the report's MessageKey. A received SMS is turned into an IncomingMessage, routed, and
 * saved. If a user is resolved, it also triggers an alert mail, an auto-reply, and forwarding to a
 * receiver service. Both entry points log the request first. Any exception is logged and answered
 * with a FAILED result code instead of a SOAP fault.
 */
using System;
using System.Web.Services;
using System.Web.Services.Protocols;
using SMSCenter.Gateway.Incoming;
using SMSCenter.Gateway.Messages;

/// <summary>
/// With RequestElement routing, a request is dispatched by the name of the first element in the
/// SOAP body rather than by the SOAPAction header.
/// </summary>
[WebService(Namespace = "http://smsgateway2.sample.example/IncomingServices/Avea/3396")]
[WebServiceBinding(ConformsTo = WsiProfiles.BasicProfile1_1)]
[SoapRpcService(RoutingStyle = SoapServiceRoutingStyle.RequestElement)]
public class PimsPartnerSmsNotification3396 : System.Web.Services.WebService, IPimsSoap11
{
    #region Delivery report

    [WebMethod]
    public NotifySmsDeliveryReportResponse NotifySmsDeliveryReport(NotifySmsDeliveryReportRequest NotifySmsDeliveryReportRequest)
    {
        try
        {
            string logMessage = GetLogNotifySmsDeliveryReport(NotifySmsDeliveryReportRequest);
            SMSCenter.MainSystem.Context.LogWebServiceInfoFormat("AVEA_INCOMING NotifySmsDeliveryReport : {0}", logMessage);

            MessageStatus messageStatus = new MessageStatus();
            messageStatus.RemoteMsgId = NotifySmsDeliveryReportRequest.MessageKey;

            RecipientStatus recipientStatus;
            // Only four provider statuses have a direct counterpart; any other value falls through
            // to Failed.
            switch (NotifySmsDeliveryReportRequest.DeliveryInformation.SmsDeliveryStatus)
            {
                case SmsDeliveryStatus.DeliveryImpossible:
                    recipientStatus = RecipientStatus.Undeliverable;
                    break;
                case SmsDeliveryStatus.Delivered:
                    recipientStatus = RecipientStatus.Delivered;
                    break;
                case SmsDeliveryStatus.MessageWaiting:
                    recipientStatus = RecipientStatus.Waiting;
                    break;
                case SmsDeliveryStatus.DeliveryUncertain:
                    recipientStatus = RecipientStatus.Unknown;
                    break;
                default:
                    recipientStatus = RecipientStatus.Failed;
                    break;
            }

            messageStatus.Status = recipientStatus;
            // The status time is when this report arrived, in UTC, not a time sent by the
            // provider.
            messageStatus.StatusDate = DateTime.UtcNow;
            messageStatus.RemoteStatus = "";

            SMSCenter.MainSystem.Context.Gateway.Messages.UpdateIncomingMessageStatus(messageStatus);

            // resultCodeSpecified must be true, or XmlSerializer leaves the resultCode element out
            // of the response.
            return new NotifySmsDeliveryReportResponse() { resultCode = SmsNotificationServiceResultCode.OK, resultCodeSpecified = true };
        }
        catch (Exception e)
        {
            // The exception is not rethrown, so the caller always gets a well-formed response,
            // with FAILED in this case.
            SMSCenter.MainSystem.Context.LogWebServiceError("AVEA_INCOMING NotifySmsDeliveryReport : ", e);
            return new NotifySmsDeliveryReportResponse() { resultCode = SmsNotificationServiceResultCode.FAILED, resultCodeSpecified = true };
        }
    }

    /// <summary>
    /// Builds one log line from the report. A null DeliveryInformation or Address throws here, and
    /// that exception lands in the caller's catch and yields FAILED.
    /// </summary>
    private string GetLogNotifySmsDeliveryReport(NotifySmsDeliveryReportRequest NotifySmsDeliveryReportRequest)
    {
        string sessionId = NotifySmsDeliveryReportRequest.SessionId;
        string messageKey = NotifySmsDeliveryReportRequest.MessageKey;
        string parameters = "";
        NamedParam[] namedParams = NotifySmsDeliveryReportRequest.NamedParam;

        // A null NamedParam array leaves Params empty. Pairs are appended with no separator, so
        // two params give "key:a, value:1key:b, value:2".
        for (int i = 0; namedParams != null && i < namedParams.Length; i++)
        {
            parameters = parameters + "key:" + namedParams[i].Key + ", value:" + namedParams[i].Value;
        }

        SmsDeliveryInformation deliveryInformation = NotifySmsDeliveryReportRequest.DeliveryInformation;
        bool deliveryStatusSpecified = deliveryInformation.SmsDeliveryStatusSpecified;
        SmsDeliveryStatus deliveryStatus = deliveryInformation.SmsDeliveryStatus;
        // Asid is logged when non-empty; otherwise Msisdn is logged.
        string address = string.IsNullOrEmpty(deliveryInformation.Address.Asid) ? deliveryInformation.Address.Msisdn : deliveryInformation.Address.Asid;

        return "SessionId : " + sessionId
             + " , MessageKey : " + messageKey
             + " , Params : " + parameters
             + " , SmsDeliveryStatusSpecified : " + deliveryStatusSpecified.ToString()
             + " , DeliveryStatus : " + deliveryStatus.ToString()
             + " , Address : " + address;
    }

    #endregion

    #region Reception

    /// <summary>
    /// Same log-then-handle flow as the delivery report, but the work is building, routing, saving,
    /// and forwarding a new incoming message.
    /// </summary>
    public NotifySmsReceptionResponse NotifySmsReception(NotifySmsReceptionRequest NotifySmsReceptionRequest)
    {
        try
        {
            string logMessage = GetLogNotifySmsReception(NotifySmsReceptionRequest);
            SMSCenter.MainSystem.Context.LogWebServiceInfoFormat("AVEA_INCOMING NotifySmsReception : {0}", logMessage);

            IncomingMessage message = GetIncomingMessage(NotifySmsReceptionRequest);
            ProcessIncomingMessage(message);

            return new NotifySmsReceptionResponse() { resultCode = SmsNotificationServiceResultCode.OK, resultCodeSpecified = true };
        }
        catch (Exception e)
        {
            SMSCenter.MainSystem.Context.LogWebServiceError("AVEA_INCOMING NotifySmsReception : ", e);
            return new NotifySmsReceptionResponse() { resultCode = SmsNotificationServiceResultCode.FAILED, resultCodeSpecified = true };
        }
    }

    private void ProcessIncomingMessage(IncomingMessage message)
    {
        // Routing looks up channel "Avea", the message text, and route key "3396", all set in
        // GetIncomingMessage.
        IncomingRouteResult routeResult = SMSCenter.MainSystem.Context.Gateway.Incoming.GetMessageRouteResult(message.Channel, message.Content, message.RouteKey);

        // The route result supplies the owner and route key only when the message has no user yet;
        // an existing UserId is kept as it is.
        if (message.UserId == 0)
        {
            message.UserId = routeResult.UserId;
            message.RouteKey = routeResult.RouteKey;
        }

        // Saving comes before the user check, so a message with no resolved user is still stored,
        // but it gets no alert, auto-reply, or forwarding.
        SMSCenter.MainSystem.Context.Gateway.Incoming.SaveIncomingMessage(message);

        if (message.UserId != 0)
        {
            SMSCenter.Users.User user = SMSCenter.MainSystem.Context.Users.GetUser(message.UserId);

            // An alert mail is sent only when the route defines an address.
            if (!string.IsNullOrEmpty(routeResult.AlertMail))
            {
                SMSCenter.MainSystem.Context.Gateway.Incoming.sendAlertMail(routeResult.AlertMail, message);
            }

            SMSCenter.MainSystem.Context.Gateway.Incoming.SendAutoReplyMessage(user, message);
            RedirectIncomingMessage(user, message);
        }
    }

    private void RedirectIncomingMessage(SMSCenter.Users.User user, IncomingMessage message)
    {
        // The ?? fallback applies only when the setting is absent; a setting present but empty is
        // passed through as is.
        SMSCenterWebService.IncomingServices.ReceiverServiceV2 receiverService = new SMSCenterWebService.IncomingServices.ReceiverServiceV2(System.Configuration.ConfigurationManager.AppSettings["PimsPartnerSmsNotification3396ReceiverUrl"] ?? "http://dprx.sample.example/Receiver.asmx");
        // Forwards the message's receive date, addresses, text, channel, and MessageId as a string
        // to the receiver service.
        receiverService.NewIncomingMessageV2(message.ReciveDate, message.SenderAddress, message.RecipientAddress, message.Content, message.MessageId.ToString(), message.Channel);
    }

    /// <summary>
    /// Builds one log line from the reception request. PartNo and PartTotal are logged even when
    /// their Specified flags are false, in which case they read 0.
    /// </summary>
    private string GetLogNotifySmsReception(NotifySmsReceptionRequest NotifySmsReceptionRequest)
    {
        string content = NotifySmsReceptionRequest.Message;
        string messageKey = NotifySmsReceptionRequest.MessageKey;
        string parameters = "";
        NamedParam[] namedParams = NotifySmsReceptionRequest.NamedParam;

        for (int i = 0; namedParams != null && i < namedParams.Length; i++)
        {
            parameters = parameters + "key:" + namedParams[i].Key + ", value:" + namedParams[i].Value;
        }

        int partNo = NotifySmsReceptionRequest.PartNo;
        bool partNoSpecified = NotifySmsReceptionRequest.PartNoSpecified;
        int partTotal = NotifySmsReceptionRequest.PartTotal;
        bool partTotalSpecified = NotifySmsReceptionRequest.PartTotalSpecified;
        Address senderAddress = NotifySmsReceptionRequest.SenderAddress;
        string address = string.IsNullOrEmpty(senderAddress.Asid) ? senderAddress.Msisdn : senderAddress.Asid;
        string sessionId = NotifySmsReceptionRequest.SessionId;
        string activationNumber = NotifySmsReceptionRequest.SmsServiceActivationNumber;

        return "Message : " + content
             + " , MessageKey : " + messageKey
             + " , Params : " + parameters
             + " , PartNoSpecified : " + partNoSpecified.ToString()
             + " , PartNo : " + partNo.ToString()
             + " , PartTotalSpecified : " + partTotalSpecified.ToString()
             + " , PartTotal : " + partTotal.ToString()
             + " , Address : " + address
             + " , SessionId : " + sessionId
             + " , SmsServiceActivationNumber : " + activationNumber;
    }

    /// <summary>
    /// Maps a reception request onto an IncomingMessage. The recipient is the service activation
    /// number, RemoteMsgId is the SessionId rather than the MessageKey, and the route key is fixed
    /// at "3396".
    /// </summary>
    private IncomingMessage GetIncomingMessage(NotifySmsReceptionRequest NotifySmsReceptionRequest)
    {
        IncomingMessage message = new IncomingMessage() { Content = NotifySmsReceptionRequest.Message };

        Address senderAddress = NotifySmsReceptionRequest.SenderAddress;
        // The same Asid-over-Msisdn choice as in the log line, so the stored sender matches what
        // was logged.
        string sender = string.IsNullOrEmpty(senderAddress.Asid) ? senderAddress.Msisdn : senderAddress.Asid;

        message.Channel = "Avea";
        // Each date reads DateTime.UtcNow separately, so the five timestamps can differ by a few
        // ticks.
        message.CreateDate = DateTime.UtcNow;
        message.PushDate = DateTime.UtcNow;
        message.ReadDate = DateTime.UtcNow;
        message.ReciveDate = DateTime.UtcNow;
        message.RecipientAddress = NotifySmsReceptionRequest.SmsServiceActivationNumber;
        message.RemoteMsgId = NotifySmsReceptionRequest.SessionId;
        message.SendDate = DateTime.UtcNow;
        message.SenderAddress = sender;
        message.RouteKey = "3396";

        return message;
    }

    #endregion
}
