// Stand-in for the Vodafone HTTP SMS gateway (http://httpsms.vodafone.com.tr/httpsms/sms) that the Vodafone pollers
// read incoming messages from. Form posts:
//   action=getSms, username, password  -> <message-context> with one <message> (message-id, message-date as
//                                          ddMMyyyyHHmmss, sender-gsm, message-body) per message queued for that
//                                          account; each message is answered once.
//   action=queueSms, username, password, sender, body -> queues a message for the account (as the operator's
//                                          network would on an SMS to the account's short number); answers its id.
// The first queueSms of an account sets its password; a getSms with another password is answered with an error.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Web;
using System.Xml;

namespace StubServices.Incoming
{
    public class VodafoneSmsGateway : IHttpHandler
    {
        private static readonly Dictionary<string, Account> accounts = new Dictionary<string, Account>();
        private static int lastMessageId = 880000;

        public bool IsReusable => true;

        public void ProcessRequest(HttpContext context)
        {
            string action = context.Request.Form["action"] ?? context.Request.QueryString["action"];
            string userName = context.Request.Form["username"] ?? string.Empty;
            string password = context.Request.Form["password"] ?? string.Empty;
            context.Response.ContentType = "text/xml";
            context.Response.ContentEncoding = Encoding.UTF8;

            lock (accounts)
            {
                Account account;
                accounts.TryGetValue(userName, out account);
                if (action == "queueSms")
                {
                    if (account == null) accounts[userName] = account = new Account { Password = password };
                    if (account.Password != password)
                    {
                        Error(context, "wrong password");
                        return;
                    }
                    var message = new QueuedMessage { Id = (++lastMessageId).ToString(), Date = DateTime.Now, Sender = context.Request.Form["sender"], Body = context.Request.Form["body"] };
                    account.Queue.Add(message);
                    context.Response.Write(string.Format("<queued><message-id>{0}</message-id></queued>", message.Id));
                }
                else if (action == "getSms")
                {
                    if (account != null && account.Password != password)
                    {
                        Error(context, "wrong password");
                        return;
                    }
                    var document = new XmlDocument();
                    XmlElement root = document.CreateElement("message-context");
                    document.AppendChild(root);
                    foreach (QueuedMessage message in account == null ? new List<QueuedMessage>() : account.Queue)
                    {
                        XmlElement node = document.CreateElement("message");
                        Add(node, "message-id", message.Id);
                        Add(node, "message-date", message.Date.ToString("ddMMyyyyHHmmss", CultureInfo.InvariantCulture));
                        Add(node, "sender-gsm", message.Sender);
                        Add(node, "message-body", message.Body);
                        root.AppendChild(node);
                    }
                    if (account != null) account.Queue.Clear();
                    context.Response.Write(document.OuterXml);
                }
                else
                {
                    Error(context, "unknown action");
                }
            }
        }

        private static void Add(XmlElement parent, string name, string value)
        {
            XmlElement element = parent.OwnerDocument.CreateElement(name);
            element.InnerText = value ?? string.Empty;
            parent.AppendChild(element);
        }

        private static void Error(HttpContext context, string text)
        {
            context.Response.Write("<message-context><error>" + SecurityElementEscape(text) + "</error></message-context>");
        }

        private static string SecurityElementEscape(string text)
        {
            return System.Security.SecurityElement.Escape(text);
        }

        private class Account
        {
            public string Password;
            public readonly List<QueuedMessage> Queue = new List<QueuedMessage>();
        }

        private class QueuedMessage
        {
            public string Id;
            public DateTime Date;
            public string Sender;
            public string Body;
        }
    }
}
