/*
 * Polls a second provider account on its own timer and forwards what it receives, following the
 * same pattern as VodafoneIncomingMessageDispatcher but with separate settings. Settings come from
 * VodafoneConfig2313. Each tick posts getSms, parses the XML reply, routes and saves every
 * message, and forwards it to the user's IncomingReceiverServiceUrlShell2313 address by SOAP or
 * REST. No alert mail or auto-reply is sent on this route. A failed SOAP redirect rolls back the
 * stored message, and errors are logged per message, per tick and at startup.
 */
using System;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using System.Timers;
using System.Xml;
using SMSCenter.Gateway.Incoming;
using static SMSCenter.MainSystem;
using System.Configuration;
using SMSCenter.Users;
using RestSharp;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace SMSCenterWebService.IncomingServices.Vodafone
{
    public class VodafoneIncomingMessageDispatcher2313
    {
        /// <summary>
        /// Loaded once in the constructor; if loading throws, no timer is started.
        /// </summary>
        private VodafoneConfig2313 m_VodafoneConfig2313;

        public VodafoneIncomingMessageDispatcher2313()
        {
            try
            {
                m_VodafoneConfig2313 = new VodafoneConfig2313();

                Context.LogWebServiceInfo("VODAFONE_INCOMING 2313 Starting");

                // DispatchSecond is whole seconds: "60" becomes 60000 ms. An empty, non-numeric,
                // zero or negative value throws and is caught below, so this route never polls.
                Timer readIncomingMessages = new Timer
                {
                    Enabled = true,
                    AutoReset = true,
                    Interval = Int32.Parse(m_VodafoneConfig2313.DispatchSecond) * 1000
                };

                // The handler runs on a thread-pool thread, and with AutoReset a tick can overlap
                // a previous one that is still running.
                readIncomingMessages.Elapsed += timer_Elapsed;

                readIncomingMessages.Start();
            }
            catch (Exception ex)
            {
                Context.LogWebServiceError("VODAFONE_INCOMING 2313: ", ex);
            }

        }

        private void timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                // A new client is created on each tick.
                WebClient wc = new WebClient();
                try
                {
                    // Uses the same VodafoneDispatcherProxy setting as the other dispatcher; an
                    // invalid address throws, is ignored, and the default proxy stays in effect.
                    string proxyAddress = ConfigurationManager.AppSettings["VodafoneDispatcherProxy"];
                    if (!String.IsNullOrEmpty(proxyAddress))
                    {
                        WebProxy proxy = new WebProxy(proxyAddress);
                        wc.Proxy = proxy;
                    }

                }
                catch
                {
                }
                // Sends action=getSms with this account's credentials as form fields; a network or
                // HTTP error throws and the outer catch ends the tick.
                byte[] data = wc.UploadValues(m_VodafoneConfig2313.ServiceUrl,
                    new NameValueCollection() 
                    { 
                        { "action", "getSms" },
                        { "username", m_VodafoneConfig2313.UserName },
                        { "password", m_VodafoneConfig2313.Password }
                    });

                // Decoded with the system's default code page regardless of what the response
                // declares.
                string responseString = Encoding.Default.GetString(data);

                Context.LogWebServiceInfoFormat("VODAFONE_INCOMING 2313: {0}", responseString);

                XmlDocument xmlResponse = new XmlDocument();
                // Without a resolver, external DTDs or entities referenced in the reply are not
                // fetched.
                xmlResponse.XmlResolver = null;
                xmlResponse.LoadXml(responseString);

                // Only message elements under a message-context root are processed; an empty or
                // differently shaped reply does nothing.
                foreach (XmlNode messageNode in xmlResponse.SelectNodes("/message-context/message"))
                {
                    // A missing child element makes InnerText throw on null; that one message is
                    // logged and skipped.
                    try
                {
                    DateTime sendDate = ParseSendDate(messageNode.SelectSingleNode("message-date").InnerText);

                    IncomingMessage incomingMessage = new IncomingMessage();
                    incomingMessage.Channel = "vodafone";
                    incomingMessage.RemoteMsgId = messageNode.SelectSingleNode("message-id").InnerText;
                    // Stored receive time is the polling moment in UTC.
                    incomingMessage.ReciveDate = DateTime.UtcNow;
                    // The provider timestamp is taken as local time, then converted to UTC.
                    incomingMessage.SendDate = sendDate.ToUniversalTime();
                    incomingMessage.Content = messageNode.SelectSingleNode("message-body").InnerText;
                    incomingMessage.SenderAddress = messageNode.SelectSingleNode("sender-gsm").InnerText;
                    incomingMessage.RecipientAddress = m_VodafoneConfig2313.ShortNumber;
                    // The short number of this account is both the recipient and the initial route
                    // key.
                    incomingMessage.RouteKey = incomingMessage.RecipientAddress;

                    IncomingRouteResult routeResult = Context.Gateway.Incoming.GetMessageRouteResult(incomingMessage.Channel, incomingMessage.Content, incomingMessage.RouteKey);
                    // Routing results fill in the user and route key only while UserId is still 0.
                    if (incomingMessage.UserId == 0)
                    {
                        incomingMessage.UserId = routeResult.UserId;
                        incomingMessage.RouteKey = routeResult.RouteKey;
                    }

                    // Saved whether or not a user was found; a message left with UserId 0 stops
                    // here.
                    int messageId = Context.Gateway.Incoming.SaveIncomingMessage(incomingMessage);
                    Context.LogWebServiceInfoFormat("VODAFONE_INCOMING 2313: {0}", incomingMessage.UserId);
                    if (incomingMessage.UserId != 0)
                    {
                        User user = Context.Users.GetUser(incomingMessage.UserId);
                        // The alert address is only written to the log on this route; no mail is
                        // sent.
                        Context.LogWebServiceInfoFormat("VODAFONE_INCOMING 2313: {0}", user.Settings.IncomingInfoMail);

                        try
                        {
                            // The id is needed by the version-2 SOAP contract.
                            incomingMessage.MessageId = messageId;
                            RedirectIncomingMessage(user, incomingMessage);
                        }
                        catch (Exception ex)
                        {
                            Context.LogWebServiceError("VODAFONE_INCOMING 2313: ", ex);
                            // Rolls back only a message that was saved with a positive id.
                            if (messageId > 0)
                                Context.Gateway.Incoming.RollbackIncomingMessage(messageId);
                        }
                    }
                }
                    catch (Exception ex)
                    {
                        Context.LogWebServiceError("VODAFONE_INCOMING 2313: ", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                Context.LogWebServiceError("VODAFONE_INCOMING 2313: ", ex);
            }
        }

        /// <summary>
        /// Expects at least 14 digits laid out as day (0–1), month (2–3), year (4–7), hour (8–9),
        /// minute (10–11) and second (12–13); short or invalid input throws, and the per-message
        /// catch handles it.
        /// </summary>
        private DateTime ParseSendDate(string dateString)
        {
            return new DateTime(

                        Int32.Parse(dateString.Substring(4, 4)),
                        Int32.Parse(dateString.Substring(2, 2)),
                        Int32.Parse(dateString.Substring(0, 2)),

                        Int32.Parse(dateString.Substring(8, 2)),
                        Int32.Parse(dateString.Substring(10, 2)),
                        Int32.Parse(dateString.Substring(12, 2)),

                        DateTimeKind.Local
                        );
        }


        /// <summary>
        /// Picks the transport from the user's IncomingReceiverServiceUrlShell2313 address, while
        /// the version still comes from IncomingReceiverServiceVersion, which the other route uses
        /// too. .asmx or .php URLs use SOAP, other URLs use REST only for one hard-coded user id,
        /// and an empty URL does nothing.
        /// </summary>
        private void RedirectIncomingMessage(User user, IncomingMessage message)
        {
            // This sets TLS versions for the whole process, not just this request.
            System.Net.ServicePointManager.SecurityProtocol = SecurityProtocolType.Tls | SecurityProtocolType.Tls11 | SecurityProtocolType.Tls12;
            string serviceUrl = user.Settings.IncomingReceiverServiceUrlShell2313;
            string version = user.Settings.IncomingReceiverServiceVersion;
            if (!String.IsNullOrEmpty(serviceUrl))
            {
                // The suffix check is case-sensitive; other endings fall through to REST.
                if (serviceUrl.EndsWith(".asmx") || serviceUrl.EndsWith(".php"))
                {
                    // Exactly "2" selects ReceiverServiceV2; anything else uses ReceiverService.
                    if (!String.IsNullOrEmpty(version) && version.Equals("2"))
                    {
                        ReceiverServiceV2 receiverService = new ReceiverServiceV2(serviceUrl);
                        // SOAP exceptions are not caught here, so the caller logs them and rolls
                        // back the saved message.
                        receiverService.NewIncomingMessageV2(message.ReciveDate, message.SenderAddress, message.RecipientAddress, message.Content, message.MessageId.ToString(), message.Channel);
                    }
                    else
                    {
                        ReceiverService receiverService = new ReceiverService(serviceUrl);
                        receiverService.NewIncomingMessage(message.ReciveDate, message.SenderAddress, message.RecipientAddress, message.Content);
                    }
                }
                else
                {
                    // REST errors stay inside this method and are only logged, so they never cause
                    // a rollback.
                    try
                    {
                        if (user.UserId == 955985322)
                        {
                            JObject jsonObject = new JObject();
                            // The JSON carries the UTC polling time, the sender, the short number
                            // and the text.
                            jsonObject.Add("receiveDate", message.ReciveDate);
                            jsonObject.Add("from", message.SenderAddress);
                            jsonObject.Add("to", message.RecipientAddress);
                            jsonObject.Add("message", message.Content);

                            var json = JsonConvert.SerializeObject(jsonObject);
                            Context.LogWebServiceInfoFormat("NewIncomingMessage rest json RalroVan: " + json);

                            // Requests go to the user's URL plus /newincomingmessage, with Basic
                            // credentials from IncomingServiceHelper.
                            RestClient client = new RestClient(serviceUrl);
                            client.Authenticator = IncomingServiceHelper.RestReceiverAuthenticator();
                            var request = new RestRequest("/newincomingmessage", Method.POST);
                            request.RequestFormat = DataFormat.Json;

                            request.AddParameter("application/json", json, ParameterType.RequestBody);
                            IRestResponse response = client.Execute(request);
                            // Any status other than 200 is logged with the transport exception, if
                            // there is one.
                            if (response.StatusCode != System.Net.HttpStatusCode.OK)
                            {
                                Context.LogWebServiceInfoFormat("NewIncomingMessage rest The User No error: " + user.UserId.ToString() + ". Status : " + response.StatusCode.ToString() + "Message \r\n" + response.ErrorException?.ToString());
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        Context.LogWebServiceInfoFormat("NewIncomingMessage rest The User error 2313: " + user.UserId.ToString() + ". Message \r\n" + ex.Message);
                    }
                }
            }
        }
    }
}
