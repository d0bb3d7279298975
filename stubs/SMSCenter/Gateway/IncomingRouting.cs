// Stand-in for the SMS-center core: routing of incoming messages to users (routes from the data file), the IYS
// (permission-database) incoming message, the alert mail (recorded in the log) and the auto-replies (saved as
// outgoing messages of the user).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using SMSCenter.Gateway.Incoming;
using SMSCenter.Gateway.Messages;
using SMSCenter.Users;

namespace SMSCenter
{
    public partial class SMSCenterData
    {
        [XmlArrayItem("IncomingRoute")]
        public List<IncomingRoute> IncomingRoutes { get; set; } = new List<IncomingRoute>();
    }
}

namespace SMSCenter.Gateway.Incoming
{
    /// <summary>A route of the data file: messages of a channel (operator / short code) whose route key and first
    /// word match go to the user. An empty field (or "*" as keyword) matches anything.</summary>
    public class IncomingRoute
    {
        public string Channel { get; set; }

        public string RouteKey { get; set; }

        public string Keyword { get; set; }

        public int UserId { get; set; }

        public string AlertMail { get; set; }

        public string AutoReplyText { get; set; }

        public string AutoReplyOriginator { get; set; }

        internal bool Matches(string channel, string content, string routeKey)
        {
            return (string.IsNullOrEmpty(Channel) || string.Equals(Channel, channel, StringComparison.OrdinalIgnoreCase))
                && (string.IsNullOrEmpty(RouteKey) || string.Equals(RouteKey, routeKey, StringComparison.OrdinalIgnoreCase))
                && (string.IsNullOrEmpty(Keyword) || Keyword == "*" || string.Equals(Keyword, IncomingGateway.FirstWord(content), StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>Keyword before route key before channel: the most specific route wins.</summary>
        internal int Specificity
        {
            get { return (string.IsNullOrEmpty(Keyword) || Keyword == "*" ? 0 : 4) + (string.IsNullOrEmpty(RouteKey) ? 0 : 2) + (string.IsNullOrEmpty(Channel) ? 0 : 1); }
        }
    }

    public class IncomingRouteResult
    {
        public int UserId { get; set; }

        public string RouteKey { get; set; }

        public string AlertMail { get; set; }
    }

    /// <summary>What the permission database made of an incoming message. The services name the values two ways.</summary>
    public enum IncomingMessageIYSType : byte
    {
        Related = 0,
        OptIn = 1,
        OptOut = 2,
        In = OptIn,
        Out = OptOut,
        OptOutFollow = OptOut
    }

    /// <summary>An incoming message to a permission-database short number (IYS).</summary>
    public class IncomingMessageIYS : IncomingMessage
    {
        public byte iysType { get; set; }

        public string Code { get; set; }

        public IncomingMessageIYSType IYSType
        {
            get { return (IncomingMessageIYSType)iysType; }
        }
    }

    /// <summary>An alert mail the core sent about an incoming message.</summary>
    public class AlertMail
    {
        public string MailAddress { get; set; }

        public int MessageId { get; set; }

        public string Body { get; set; }
    }

    public partial class IncomingGateway
    {
        private readonly List<AlertMail> alertMails = new List<AlertMail>();

        public List<AlertMail> AlertMails
        {
            get { lock (alertMails) return alertMails.ToList(); }
        }

        /// <summary>The user a message belongs to: the most specific route of the data file for its channel,
        /// first word and route key. UserId 0 when no route matches.</summary>
        public IncomingRouteResult GetMessageRouteResult(string channel, string content, string routeKey)
        {
            IncomingRoute route = FindRoute(channel, content, routeKey, 0);
            var result = new IncomingRouteResult { RouteKey = routeKey };
            if (route != null)
            {
                User user = MainSystem.Context.Users.GetUser(route.UserId);
                result.UserId = route.UserId;
                result.AlertMail = !string.IsNullOrEmpty(route.AlertMail) ? route.AlertMail : user == null ? null : user.Settings.IncomingInfoMail;
            }
            MainSystem.Context.LogWebServiceInfoFormat("INCOMING_ROUTE channel:'{0}' routeKey:'{1}' keyword:'{2}' -> user {3}", channel, routeKey, FirstWord(content), result.UserId);
            return result;
        }

        public void sendAlertMail(string mailAddress, IncomingMessage message)
        {
            var mail = new AlertMail
            {
                MailAddress = mailAddress,
                MessageId = message.MessageId,
                Body = string.Format("New incoming message from {0} to {1} ({2}): {3}", message.SenderAddress, message.RecipientAddress, message.Channel, message.Content)
            };
            lock (alertMails) alertMails.Add(mail);
            MainSystem.Context.LogWebServiceInfoFormat("ALERT_MAIL to:'{0}' user:{1} message:{2} {3}", mailAddress, message.UserId, message.MessageId, mail.Body);
        }

        /// <summary>Saves the auto-reply of the message's route (or of the user's settings) as an outgoing message
        /// to the sender. Nothing is sent when no auto-reply text is set.</summary>
        public void SendAutoReplyMessage(User user, IncomingMessage message)
        {
            IncomingRoute route = FindRoute(message.Channel, message.Content, message.RouteKey, user.UserId);
            string text = route != null && !string.IsNullOrEmpty(route.AutoReplyText) ? route.AutoReplyText : user.Settings.IncomingAutoReplyText;
            string originator = route != null && !string.IsNullOrEmpty(route.AutoReplyOriginator) ? route.AutoReplyOriginator : null;
            SaveAutoReply(user, message, text, originator, true);
        }

        /// <summary>The IYS auto-reply: the given text from the given originator (the user's first originator when
        /// empty); isAutomated marks the outgoing message as sent by the system.</summary>
        public void SendAutoReplyMessageIYS(User user, IncomingMessageIYS message, string autoReplyText, string originator, bool isAutomated)
        {
            SaveAutoReply(user, message, autoReplyText, originator, isAutomated);
        }

        private void SaveAutoReply(User user, IncomingMessage incoming, string text, string originator, bool isAutomated)
        {
            if (string.IsNullOrEmpty(text))
            {
                MainSystem.Context.LogWebServiceInfoFormat("AUTO_REPLY user:{0} message:{1}: no auto-reply text", user.UserId, incoming.MessageId);
                return;
            }
            if (string.IsNullOrEmpty(originator)) originator = user.Originators.Originators.FirstOrDefault();
            var reply = new Message(user.UserId, "sms")
            {
                IsAutomated = isAutomated,
                MessageCategory = MessageCategory.AutoReply,
                Priority = MessagePriority.Low,
                FromName = originator,
                Text = text
            };
            reply.AddRecipient(incoming.SenderAddress);
            int replyId = MainSystem.Context.Gateway.Messages.SaveMessage(reply);
            MainSystem.Context.LogWebServiceInfoFormat("AUTO_REPLY user:{0} message:{1} -> outgoing message {2} from '{3}' to {4}: {5}", user.UserId, incoming.MessageId, replyId, originator, incoming.SenderAddress, text);
        }

        private static IncomingRoute FindRoute(string channel, string content, string routeKey, int userId)
        {
            return MainSystem.Context.Data.IncomingRoutes
                .Where(r => (userId == 0 || r.UserId == userId) && r.Matches(channel, content, routeKey))
                .OrderByDescending(r => r.Specificity)
                .FirstOrDefault();
        }

        internal static string FirstWord(string content)
        {
            return (content ?? string.Empty).Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).FirstOrDefault() ?? string.Empty;
        }
    }
}
