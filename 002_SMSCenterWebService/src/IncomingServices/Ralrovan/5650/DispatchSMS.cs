/*
 * Receives pushed SMS batches as an XML string through a SOAP method, logs the raw payload, and
 * walks each SMS node to build an incoming-message record. Each record is first stored through the
 * permission database. Its out values (message id, user id, IYS type, code) drive every later
 * step. An opt-out triggers a confirmation reply and an address-list opt-out. For accounts whose
 * keyword is not "*" and that have permission management active or tariff 7, a mail alert, an
 * auto-reply and a forward to the user's own receiver endpoint follow. Any exception stops the
 * remaining nodes and turns the reply into NOK plus the message.
 */
using RestSharp;
using Newtonsoft.Json.Linq;
using MainSystem = SMSCenter.MainSystem;
using System;
using System.ComponentModel;
using System.Globalization;
using System.Net;
using System.Web.Services;
using System.Web.Services.Description;
using System.Web.Services.Protocols;
using System.Xml;

namespace SMSCenterWebService.IncomingServices.Ralrovan._5650 {
    /// <summary>
    /// Ralrovan SMS Gateway1 Servisleri uzerinden 5650 e gelen smsler 
    /// </summary>
    [WebService(Namespace = "http://service.branoria.biz/IncomingServices/Ralrovan/5650")]
    [WebServiceBinding(ConformsTo = WsiProfiles.None)]
    [ToolboxItem(false)]
    public class DispatchSMS : System.Web.Services.WebService {
        /// <summary>
        /// Ralrovan den gelen smsin sisteme aktarildiği web servis 
        /// </summary>
        /// <param name="String_1">gelen sms xml data</param>
        [WebMethod, SoapDocumentMethod("DispatchSMS", RequestNamespace = "http://service.branoria.biz/IncomingServices/Ralrovan/5650", ResponseNamespace = "http://service.branoria.biz/IncomingServices/Ralrovan/5650", Use = SoapBindingUse.Encoded)]
        public string dispatchSMS(string String_1) {
            // The reply covers the whole batch, not each message: if an earlier SMS was fully
            // processed and a later one throws, the caller still gets NOK.
            string returnValue = "OK";
                try {
                // The raw payload is logged before parsing, so malformed XML still leaves a record
                // of what arrived.
                MainSystem.Context.LogWebServiceInfoFormat("RALROVAN_INCOMING 5650 : {0}", String_1);

                    XmlDocument xdoc = new XmlDocument();
                    // LoadXml throws on malformed input, which the catch below turns into a NOK
                    // reply.
                    xdoc.LoadXml(String_1);
                    ProcessIncomingSms(xdoc);
                }
                catch (Exception ex) {
                    // For a missing child element this yields text such as "NOK,Object reference
                    // not set to an instance of an object."; this comma-joined text is the only
                    // error detail the sender receives.
                    returnValue = string.Format("{0},{1}", "NOK", ex.Message);
                    MainSystem.Context.LogWebServiceError("RALROVAN_INCOMING 5650 : ", ex);
                }
            
            return returnValue;
        }

        /// <summary>
        /// Handles every SMS element under PUSHSERVICE/ROUTE_OBJECT_LIST in document order; an
        /// empty list does nothing and still yields OK. Nothing is caught here, so one failing node
        /// aborts the rest of the batch.
        /// </summary>
        private void ProcessIncomingSms(XmlDocument xdoc) {
            XmlNodeList SMSNODES = xdoc.SelectNodes("/PUSHSERVICE/ROUTE_OBJECT_LIST/SMS");
            foreach (XmlNode item in SMSNODES) {
                // Each of the six child elements is required: SelectSingleNode returns null for a
                // missing one, and reading InnerText then throws.
                string MSGID = item.SelectSingleNode("MSG_ID").InnerText;
                string MSGDATE = (item.SelectSingleNode("MSG_DATE").InnerText);
                string SRCMSISDN = (item.SelectSingleNode("SRC_MSISDN").InnerText);
                string DSTMSISDN = (item.SelectSingleNode("DST_MSISDN").InnerText);
                string contentTmp = (item.SelectSingleNode("CONTENT").InnerText);
                string CODE = (item.SelectSingleNode("MSG_CODE").InnerText);

                string contentMessage = contentTmp;

                DateTime SENDDATE = DateTime.MinValue;
                // Expects two digits each for day, month, year, hour, minute and second; on any
                // mismatch TryParseExact leaves SENDDATE at MinValue, which the SendDate
                // assignment below checks.
                DateTime.TryParseExact(MSGDATE, "ddMMyyHHmmss", CultureInfo.InvariantCulture, DateTimeStyles.None, out SENDDATE);

                SMSCenter.Gateway.Incoming.IncomingMessageIYS incoming = new SMSCenter.Gateway.Incoming.IncomingMessageIYS();
                // The remote id joins message code and message id with @, so the same MSG_ID under
                // two codes gives two distinct ids.
                incoming.RemoteMsgId = string.Format("{0}@{1}", CODE, MSGID);
                incoming.ReciveDate = DateTime.Now;
                // An unparsable date falls back to the local receive time; a parsed date is
                // treated as local time and converted to UTC.
                incoming.SendDate = SENDDATE == DateTime.MinValue ? incoming.ReciveDate : SENDDATE.ToUniversalTime();
                incoming.Content = contentTmp;
                // Drops the first character of the source number, and an empty SRC_MSISDN makes
                // Substring throw. The address-list opt-out below uses the untrimmed SRCMSISDN
                // instead.
                incoming.SenderAddress = SRCMSISDN.Substring(1);
                incoming.RecipientAddress = DSTMSISDN;
                incoming.Channel = "Ralrovan";

                int messageId = 0;
                int userId = 0;
                byte iysType = 0;
                string code = "";

                // The insert fills in the message id, owning user, IYS type and code. A result of
                // -1 skips this SMS entirely, with no reply, opt-out or forward, while later SMS
                // nodes are still processed.
                if (MainSystem.Context.Users.PermissionDb.InsertPermissionDbIncomingMessage(incoming, contentMessage, out messageId, out userId, out iysType, out code) == -1) {
                    continue;
                }

                // The insert results are copied onto the record because the reply and forward
                // helpers read them from it.
                incoming.MessageId = messageId;
                incoming.iysType = iysType;
                incoming.Code = code;

                MainSystem.Context.LogWebServiceInfoFormat("RALROVAN_INCOMING 5650 : InsertPermissionDbIncomingMessage messageId : {0}, iysType : {1} ", messageId, iysType);
                // The settings of the user resolved by the insert decide every remaining branch.
                var userPermissionSettings = MainSystem.Context.Users.PermissionDb.UserPermissionSettings_Read(userId);

                //OPT-OUT Kullanicidan ret mesajı geldiyse
                if (userPermissionSettings.ShortNumberKeyword != "*" && userPermissionSettings.IsPermissionManagementSystemActive && incoming.IYSType == SMSCenter.Gateway.Incoming.IncomingMessageIYSType.Out) {
                    //Reddetme cevabini gonder
                    MainSystem.Context.LogWebServiceInfoFormat("RALROVAN_INCOMING 5650 : SendOptOutReplyMessage Start messageId ver1 : {0}", messageId);
                    // Opt-out handling needs three conditions: a keyword other than "*",
                    // permission management active, and an Out IYS type. The confirmation reply
                    // goes to the trimmed sender address.
                    SMSCenterWebService.IncomingServices.IncomingServiceHelper.SendOptOutReplyMessage(userId, incoming.SenderAddress);
                    MainSystem.Context.LogWebServiceInfoFormat("RALROVAN_INCOMING 5650 : SendOptOutReplyMessage End messageId ver1 : {0}", messageId);

                    // The address-list opt-out that follows is keyed by the settings' user id and
                    // the untrimmed number. It records the message id, content and source so that
                    // the change can be traced back to this SMS.
                    MainSystem.Context.LogWebServiceInfoFormat("RALROVAN_INCOMING 5650 : AddressListRecipient_OptOutByMobileNumber_LinkedServer Start messageId : {0} no: {1}", messageId, incoming.SenderAddress, messageId);
                    //Recipienta OptOut Yap
                    MainSystem.Context.AddressListManager.AddressListRecipient_OptOutByMobileNumber_LinkedServer(userPermissionSettings.UserId, SRCMSISDN, SMSCenter.SystemClasses.Address.EPermissionStatus.OptOut, SMSCenter.SystemClasses.Address.EPermissionSource.Ralrovan_SMS, contentMessage, messageId, "IncomingMessages");

                    MainSystem.Context.LogWebServiceInfoFormat("RALROVAN_INCOMING 5650 : AddressListRecipient_OptOutByMobileNumber_LinkedServer End messageId : {0} no: {1}", messageId, incoming.SenderAddress);

                    MainSystem.Context.LogWebServiceInfoFormat("RALROVAN_INCOMING 5650 : AddressListRecipient_OptOutByMobileNumber_LinkedServer End messageId : {0}", messageId);
                }

                // A "*" keyword disables every notification, reply and forward for the account.
                // This check runs even after an opt-out was handled above, so an opt-out SMS can
                // also reach the reply branches.
                if (userPermissionSettings.ShortNumberKeyword != "*") {
                    //Izni hesaba kapatilmissa incomingleri de alıcak

                    if ((userPermissionSettings.IsPermissionManagementSystemActive) || (userPermissionSettings.PermissionTariffId == 7)) {
                        // Reached when permission management is active or the tariff id equals 7.
                        // The user is loaded only here because the mail, reply and forward steps
                        // all need it.
                        SMSCenter.Users.User user = MainSystem.Context.Users.GetUser(userId);
                        SMSCenter.Users.UserSettings userSettings = user.Settings;

                        //Mail Bildirimi
                        if (!string.IsNullOrEmpty(userSettings.IncomingInfoMail)) {
                            // A mail alert is sent only when the user has an incoming-info address
                            // configured.
                            MainSystem.Context.Gateway.Incoming.sendAlertMail(userSettings.IncomingInfoMail, incoming);
                        }

                        // Only an In type gets the IYS auto-reply, using the opt-in text and
                        // originator from the user's permission-db settings. Related and every
                        // other type, Out included, go to the plain auto-reply.
                        if (incoming.IYSType == SMSCenter.Gateway.Incoming.IncomingMessageIYSType.In) {
                            //OPT-IN

                            SMSCenter.Users.PermissionDb.UserPermissionSettings userPermissionSettingsTemp = user.SettingsPermissionDb;

                            MainSystem.Context.Gateway.Incoming.SendAutoReplyMessageIYS(user, incoming, userPermissionSettingsTemp.OptInAutoReplyText, userPermissionSettingsTemp.Orginator, true);

                        } else if (incoming.IYSType == SMSCenter.Gateway.Incoming.IncomingMessageIYSType.Related) {
                            //gelen mesaj aktarim turu seklinde geldi

                            MainSystem.Context.Gateway.Incoming.SendAutoReplyMessage(user, incoming);
                        } else {
                            //OPT-OUT degilse Otocuvap ver
                            MainSystem.Context.Gateway.Incoming.SendAutoReplyMessage(user, incoming);
                        }

                        // Forwarding runs after the replies and for every IYS type. Its own
                        // failures are caught inside it, so they never turn the SOAP reply into
                        // NOK.
                        RedirectIncomingMessage(user, incoming);
                    }
                }
            }
        }

        /// <summary>
        /// Forwards one message to the user's configured receiver. An empty URL does nothing;
        /// SOAP-style URLs get a proxy call; other URLs get a JSON POST only for one hard-coded
        /// user id.
        /// </summary>
        private void RedirectIncomingMessage(SMSCenter.Users.User user, SMSCenter.Gateway.Incoming.IncomingMessage message) {
            // ServicePointManager is process-wide, so this setting also applies to every later
            // outbound connection in the application, not just this forward.
            ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            string IncomingReceiverServiceUrl = user.Settings.IncomingReceiverServiceUrl;
            string IncomingReceiverServiceVersion = user.Settings.IncomingReceiverServiceVersion;

            if (!string.IsNullOrEmpty(IncomingReceiverServiceUrl)) {
                // The URL suffix alone picks the protocol: .asmx or .php means a SOAP receiver.
                if (IncomingReceiverServiceUrl.EndsWith(".asmx") || IncomingReceiverServiceUrl.EndsWith(".php")) {
                    try {
                        // Version "2" selects the extended call, which also sends the message id
                        // as text and the channel. Any other value, or none, uses the four-field
                        // call.
                        if (!string.IsNullOrEmpty(IncomingReceiverServiceVersion) && IncomingReceiverServiceVersion.Equals("2")) {
                            ReceiverServiceV2 receiverService = new ReceiverServiceV2(IncomingReceiverServiceUrl);
                            receiverService.NewIncomingMessageV2(message.ReciveDate, message.SenderAddress, message.RecipientAddress, message.Content, message.MessageId.ToString(), message.Channel);
                        } else {
                            ReceiverService receiverService = new ReceiverService(IncomingReceiverServiceUrl);
                            receiverService.NewIncomingMessage(message.ReciveDate, message.SenderAddress, message.RecipientAddress, message.Content);
                        }
                    } catch (Exception ex) {
                        // Forwarding errors are logged and swallowed so they do not abort the SMS
                        // batch.
                        MainSystem.Context.LogWebServiceError("RALROVAN_INCOMING 5650 : ", ex);
                    }
                } else {
                    try {
                        // Non-SOAP URLs are forwarded only for this one user id; for every other
                        // user such a URL leads to no forward and no log entry.
                        if (user.UserId == 955985322) {
                            Newtonsoft.Json.Linq.JObject content = new Newtonsoft.Json.Linq.JObject();
                            content.Add(new JProperty("receiveDate", message.ReciveDate));
                            content.Add(new JProperty("from", message.SenderAddress));
                            content.Add(new JProperty("to", message.RecipientAddress));
                            content.Add(new JProperty("message", message.Content));

                            string postdata = Newtonsoft.Json.JsonConvert.SerializeObject(content);
                            MainSystem.Context.LogWebServiceInfoFormat("NewIncomingMessage rest json RalroVan: " + postdata);

                            RestClient restClient = new RestClient(IncomingReceiverServiceUrl);
                            restClient.Authenticator = IncomingServiceHelper.RestReceiverAuthenticator();
                            // The resource path is appended to the configured base URL, so a base
                            // that already ends in that path would produce a doubled path.
                            RestRequest request = new RestRequest("/newincomingmessage", Method.POST);
                            request.RequestFormat = DataFormat.Json;
                            // The serialized JSON is sent as the raw request body with an
                            // application/json content type.
                            request.AddParameter("application/json", postdata, ParameterType.RequestBody);

                            var response = restClient.Execute(request);

                            // Any status other than 200, including other 2xx codes, is logged
                            // together with the error exception if there is one; there is no
                            // retry.
                            if (response.StatusCode != HttpStatusCode.OK) {
                                MainSystem.Context.LogWebServiceInfoFormat("NewIncomingMessage rest RalroVan The User No error: " + user.UserId.ToString() + ". Status : " + response.StatusCode.ToString() + "Message \r\n" + response.ErrorException?.ToString());
                            }
                        }
                    } catch (Exception ex) {
                        // Only the exception message is logged here, while the SOAP branch logs
                        // the full exception.
                        MainSystem.Context.LogWebServiceInfoFormat("NewIncomingMessage rest RalroVan The User error: " + user.UserId.ToString() + ". Message \r\n" + ex.Message);
                    }
                }
            }
        }
    }
}
