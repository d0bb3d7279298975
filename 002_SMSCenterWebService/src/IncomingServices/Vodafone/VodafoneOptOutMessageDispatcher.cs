/*
 * Polls a Vodafone HTTP endpoint on a timer for incoming SMS, records each message in the
 * permission database and acts on it for the owning user. The constructor loads
 * VodafoneOptOutConfig and starts a repeating timer. On every tick, GetVodafoneSms fetches and
 * parses an XML batch, and timer_Elapsed passes each message node to ProcessIncomingSmsNode. That
 * method inserts the message and reads the user's permission settings. It handles opt-outs by
 * sending a reply and marking the number opted out in address lists, then sends alert mail and an
 * auto reply and calls RedirectIncomingMessage to push the message to the user's receiver service.
 */
using System;
using System.Xml;
using System.Net;
using System.Collections.Specialized;
using static SMSCenter.MainSystem;
using SMSCenter.Gateway.Incoming;
using System.Globalization;
using SMSCenter.Users;
using Newtonsoft.Json.Linq;
using RestSharp;

namespace SMSCenterWebService.IncomingServices.Vodafone
{
    public class VodafoneOptOutMessageDispatcher
    {
        private VodafoneOptOutConfig m_vodafoneConfig;

        /// <summary>
        /// A failure here, such as a non-numeric DispatchSecond, is logged and leaves the instance
        /// without a timer, so no polling happens.
        /// </summary>
        public VodafoneOptOutMessageDispatcher()
        {
            try
            {
                m_vodafoneConfig = new VodafoneOptOutConfig();
                Context.LogWebServiceInfo("VODAFONE_OPTOUT_INCOMING Starting");

                System.Timers.Timer timer = new System.Timers.Timer();
                timer.Enabled = true;
                timer.AutoReset = true;
                // DispatchSecond is in seconds, so a value of 30 gives a 30000 ms interval.
                // AutoReset makes the timer fire repeatedly rather than once.
                timer.Interval = (int.Parse(m_vodafoneConfig.DispatchSecond) * 1000);
                timer.Elapsed += new System.Timers.ElapsedEventHandler(timer_Elapsed);
                timer.Start();
            }
            catch (Exception ex)
            {
                Context.LogWebServiceError("ERROR VODAFONE_OPTOUT_INCOMING  : ", ex);
            }
        }

        private void timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            try
            {
                // Each node has its own try, so one bad message is logged and the rest of the
                // batch still runs. The outer catch covers fetch and XML parse failures, which
                // skip the whole tick.
                foreach (XmlNode _node in GetVodafoneSms().SelectNodes("/message-context/message"))
                {
                    try
                    {
                        ProcessIncomingSmsNode(_node);
                    }
                    catch (Exception ex)
                    {
                        Context.LogWebServiceError("ERROR VODAFONE_OPTOUT_INCOMING : ", ex);
                    }
                };

            }
            catch (Exception ex)
            {
                Context.LogWebServiceError("ERROR VODAFONE_OPTOUT_INCOMING : ", ex);
            }
        }

        private void ProcessIncomingSmsNode(XmlNode _node)
        {
            Context.LogWebServiceInfoFormat("VODAFONE_INCOMING 5650 : {0}", _node.InnerXml);

            string _remoteMsgId = _node.SelectSingleNode("message-id").InnerText;
            string _messageDate = _node.SelectSingleNode("message-date").InnerText;
            string _incomingNo = _node.SelectSingleNode("sender-gsm").InnerText;
            string _shortNumber = m_vodafoneConfig.ShortNumber;
            string _content =  _node.SelectSingleNode("message-body").InnerText;
            string _censorMessageBody= _content;

            DateTime parsedSendDate = DateTime.MinValue;
            // The date is parsed exactly as ddMMyyyyHHmmss. On failure parsedSendDate stays
            // MinValue, and SendDate below falls back to the local current time instead of a UTC
            // value.
            DateTime.TryParseExact(_messageDate, "ddMMyyyyHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out parsedSendDate);

            // RecipientAddress is the configured short number, not a value from the XML, and
            // ReciveDate uses local time.
            var message = new IncomingMessageIYS()
            {
                RemoteMsgId = _remoteMsgId,
                ReciveDate = DateTime.Now,
                SendDate = parsedSendDate == DateTime.MinValue ? DateTime.Now : parsedSendDate.ToUniversalTime(),
                Content =_content,
                SenderAddress = _incomingNo,
                RecipientAddress = _shortNumber,
                Channel = "Vodafone"
            };

            int _pdbMessageId = 0;
            int _userId = 0;
            byte iysType = 0;
            string code = string.Empty;
            // A -1 result from the insert stops this message with nothing else done. Otherwise the
            // out values supply the stored message id, the owning user id, the IYS type and the
            // code, which are copied onto the message.
            if ((Context.Users.PermissionDb.InsertPermissionDbIncomingMessage(message, _censorMessageBody, out _pdbMessageId, out _userId, out iysType, out code)) == -1)
                return;
            message.MessageId = _pdbMessageId;
            message.iysType = iysType;
            message.Code = code;

            Context.LogWebServiceInfoFormat("VODAFONE_INCOMING 5650 : InsertPermissionDbIncomingMessage messageId : {0}", _pdbMessageId);

            // kelimenin insert edilip edilmediğine bakılıyor
            var _perm = Context.Users.PermissionDb.UserPermissionSettings_Read(_userId);

	    
	    // AddressList Özelliği Optout
            if(_perm.ShortNumberKeyword != "*" && _perm.IsPermissionManagementSystemActive && message.IYSType == IncomingMessageIYSType.OptOut)
            {
                // This branch needs a keyword other than "*", an active permission management
                // system and an OptOut IYS type. The reply is sent before the address lists are
                // updated, so an exception from the reply call leaves the number not yet opted
                // out.
                Context.LogWebServiceInfoFormat("VODAFONE_INCOMING 5650 : AddressListRecipient_OptOutByMobileNumber_LinkedServer Start messageId : {0}", _pdbMessageId);

                Context.LogWebServiceInfoFormat("VODAFONE_INCOMING 5650 : SendOptOutReplyMessage Start messageId : {0}", _pdbMessageId);

                IncomingServiceHelper.SendOptOutReplyMessage(_perm.UserId, message.SenderAddress);

                Context.LogWebServiceInfoFormat("VODAFONE_INCOMING 5650 : SendOptOutReplyMessage End messageId : {0}", _pdbMessageId);

                // Marks the sender number as OptedOut with source IYS for the user from the
                // permission settings, passing the message body and the permission-db message id
                // along.
                Context.AddressListManager.AddressListRecipient_OptOutByMobileNumber_LinkedServer(_perm.UserId, _incomingNo, SMSCenter.SystemClasses.Address.EPermissionStatus.OptedOut, SMSCenter.SystemClasses.Address.EPermissionSource.IYS, _censorMessageBody, _pdbMessageId, "IncomingMessages");

                Context.LogWebServiceInfoFormat("VODAFONE_INCOMING  5650 : AddressListRecipient_OptOutByMobileNumber_LinkedServer End messageId : {0}", _pdbMessageId);
            }

            Context.LogWebServiceInfoFormat("VODAFONE_INCOMING 5650 : _perm.ShortNumberKeyword:{0}, _perm.PermissionTariffId:{1}, messageId : {2}", _perm.ShortNumberKeyword, _perm.PermissionTariffId, _pdbMessageId);
            // A keyword of "*" skips all notification and redirect work, even after an opt-out was
            // handled above.
            if (_perm.ShortNumberKeyword != "*")
            {
                // otomatik cevap mesajı gönderiliyor.
                if (_perm.IsPermissionManagementSystemActive || _perm.PermissionTariffId == 7/*permission tariffi 4byte(normal permission db) çalışan kullanıcılar da otomatik cevaplı gitsin*/)
                {
                    var user = Context.Users.GetUser(_userId);
                    UserSettings settings = user.Settings;

                    // Alert mail goes out only when the user has an IncomingInfoMail address
                    // configured.
                    if (!String.IsNullOrEmpty(settings.IncomingInfoMail))
                    {
                        Context.Gateway.Incoming.sendAlertMail(settings.IncomingInfoMail, message);
                    }

                    // Opt-in messages get the IYS auto reply built from OptInAutoReplyText and
                    // Orginator in the permission-db settings. Every other type, opt-out included,
                    // goes through the standard auto reply.
                    if (message.IYSType == IncomingMessageIYSType.OptIn)
                    {
                        var _permissionsettings = user.SettingsPermissionDb;
                        Context.Gateway.Incoming.SendAutoReplyMessageIYS(user, message, _permissionsettings.OptInAutoReplyText ,_permissionsettings.Orginator,true);
                    }
                    else
                    {
                        Context.Gateway.Incoming.SendAutoReplyMessage(user, message);
                    }
                    
                    
                    // Exceptions from the mail, the auto reply or a SOAP redirect propagate to
                    // timer_Elapsed and are logged there for this message.
                    RedirectIncomingMessage(user, message);
                }
            }
        }

        private void RedirectIncomingMessage(User user, IncomingMessage message)
        {
            string incomingReceiverServiceUrl = user.Settings.IncomingReceiverServiceUrl;
            string incomingReceiverServiceVersion = user.Settings.IncomingReceiverServiceVersion;

            Context.LogWebServiceInfoFormat("VODAFONE_INCOMING 5650 : RedirectIncomingMessage _ReceiverServiceUrl:{0}, _Version:{1}", incomingReceiverServiceUrl, incomingReceiverServiceVersion);

            // An empty receiver URL means nothing is forwarded.
            if (!String.IsNullOrEmpty(incomingReceiverServiceUrl))
            {
                // URLs ending in .asmx or .php go to the receiver service clients. V2 is used when
                // the version setting is exactly "2" and passes the message id and channel.
                // Otherwise V1 sends only date, sender, recipient and content.
                if (incomingReceiverServiceUrl.EndsWith(".asmx") || incomingReceiverServiceUrl.EndsWith(".php"))
                {
                    if (!String.IsNullOrEmpty(incomingReceiverServiceVersion) && incomingReceiverServiceVersion.Equals("2"))
                    {
                        var receiverService = new ReceiverServiceV2(incomingReceiverServiceUrl);
                        receiverService.NewIncomingMessageV2(message.ReciveDate, message.SenderAddress, message.RecipientAddress, message.Content, message.MessageId.ToString(), message.Channel);
                        Context.LogWebServiceInfoFormat("VODAFONE_INCOMING 5650 : RedirectIncomingMessage V2");
                    }
                    else
                    {
                        var receiverService = new ReceiverService(incomingReceiverServiceUrl);
                        receiverService.NewIncomingMessage(message.ReciveDate, message.SenderAddress, message.RecipientAddress, message.Content);
                        Context.LogWebServiceInfoFormat("VODAFONE_INCOMING 5650 : RedirectIncomingMessage V1");
                    }
                }
                else
                {
                    try
                    {
                        // Any other URL is used only for user 955985322, which gets a JSON POST;
                        // for other users nothing is sent.
                        if (user.UserId == 955985322)
                        {
                            // The JSON body carries receiveDate, from, to and message fields.
                            JObject jObject = new JObject();
                            jObject.Add("receiveDate", message.ReciveDate);
                            jObject.Add("from", message.SenderAddress);
                            jObject.Add("to", message.RecipientAddress);
                            jObject.Add("message", message.Content);

                            string json = Newtonsoft.Json.JsonConvert.SerializeObject(jObject);
                            Context.LogWebServiceInfoFormat("NewIncomingMessage rest json Vodafon: " + json);

                            var client = new RestClient(incomingReceiverServiceUrl);
                            client.Authenticator = IncomingServiceHelper.RestReceiverAuthenticator();

                            // The path "/newincomingmessage" is resolved against the configured
                            // URL as base, with authentication from IncomingServiceHelper.
                            var request = new RestRequest("/newincomingmessage", Method.POST);
                            request.RequestFormat = DataFormat.Json;
                            request.AddParameter("application/json", json, ParameterType.RequestBody);

                            var response = client.Execute(request);
                            // A non-OK status is only logged. Exceptions on this REST path are
                            // caught and logged below, so unlike the receiver service clients they
                            // never reach timer_Elapsed.
                            if (response.StatusCode != System.Net.HttpStatusCode.OK)
                            {
                                Context.LogWebServiceInfoFormat("NewIncomingMessage rest Vodafon The User No error: " + user.UserId + ". Status : " + response.StatusCode + "Message \r\n" + response.ErrorException);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Context.LogWebServiceInfoFormat("NewIncomingMessage rest Vodafon The User error: " + user.UserId + ". Message \r\n" + ex.Message);
                    }
                }
            }
        }

        /// <summary>
        /// Sends a form POST with action=getSms plus the configured user name and password, and
        /// decodes the reply with the system's default code page.
        /// </summary>
        private XmlDocument GetVodafoneSms()
        {
            WebClient client = new WebClient();
            var reqparm = new NameValueCollection { { "action", "getSms" }, { "username", m_vodafoneConfig.UserName }, { "password", m_vodafoneConfig.Password } };
            byte[] responsebytes = client.UploadValues(m_vodafoneConfig.ServiceUrl, "POST", reqparm);
            string responsebody = System.Text.Encoding.Default.GetString(responsebytes);

            Context.LogWebServiceInfoFormat("VODAFONE_OPTOUT_INCOMING : {0}", responsebody);

            XmlDocument xdocRes = new XmlDocument();
            // Malformed XML throws here and is caught by the outer handler in timer_Elapsed, which
            // skips the tick.
            xdocRes.LoadXml(responsebody);

            return xdocRes;
        }
    }
}
