/*
 * Gives a user's unread incoming messages, either as API IncomingMessage objects or by marking
 * them read. The optOut flag splits them into an ordinary inbox and an opt-out inbox. Every public
 * method goes through one of two GetUnread helpers: one takes the first count messages, the other
 * filters by receive date. Reading and marking with the same arguments therefore select messages
 * by the same rule. The GetMessages methods change nothing; only the Mark methods pass the
 * selected core messages to the gateway's MarkAsRead.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using static SMSCenter.MainSystem;
using CoreIncomingMessage = SMSCenter.Gateway.Incoming.IncomingMessage;

namespace ZenneNia.API
{
    public abstract partial class APIBase
    {
        #region Inbox

        /// <summary>The user's first <paramref name="count"/> unread incoming messages (they stay unread).</summary>
        public IEnumerable<IncomingMessage> GetMessages(int count, int userId)
        {
            // ToList runs the projection once, here, so callers get a finished list rather than a
            // deferred query over the gateway's messages.
            return GetUnread(userId, false, count).Select(ToIncomingMessage).ToList();
        }

        /// <summary>The user's unread incoming messages received between the dates (no end date: up to now).</summary>
        public IEnumerable<IncomingMessage> GetMessages(DateTime from, DateTime? to, int userId)
        {
            return GetUnread(userId, false, from, to).Select(ToIncomingMessage).ToList();
        }

        /// <summary>Marks the user's first <paramref name="count"/> unread incoming messages as read.</summary>
        public int MarkMessagesAsRead(int count, int userId)
        {
            // The int returned is the gateway's MarkAsRead result, passed back unchanged.
            return Context.Gateway.Incoming.MarkAsRead(GetUnread(userId, false, count));
        }

        /// <summary>
        /// Closed date range; both ends are inclusive and are compared against GetReceiveDate, not
        /// the send date.
        /// </summary>
        public int MarkMessagesAsRead(DateTime from, DateTime to, int userId)
        {
            return Context.Gateway.Incoming.MarkAsRead(GetUnread(userId, false, from, to));
        }

        public int MarkMessagesAsRead(DateTime from, int userId)
        {
            // Passing null as the end keeps every unread message received at or after from.
            return Context.Gateway.Incoming.MarkAsRead(GetUnread(userId, false, from, null));
        }

        #endregion

        #region Opt-out inbox

        public IEnumerable<IncomingMessage> GetOptOutMessages(int count, int userId)
        {
            // Same selection as GetMessages, but with optOut set to true, so only the opt-out
            // inbox is read.
            return GetUnread(userId, true, count).Select(ToIncomingMessage).ToList();
        }

        public IEnumerable<IncomingMessage> GetOptOutMessages(DateTime from, DateTime? to, int userId)
        {
            return GetUnread(userId, true, from, to).Select(ToIncomingMessage).ToList();
        }

        public int MarkOptOutMessagesAsRead(int count, int userId)
        {
            return Context.Gateway.Incoming.MarkAsRead(GetUnread(userId, true, count));
        }

        public int MarkOptOutMessagesAsRead(DateTime from, DateTime to, int userId)
        {
            return Context.Gateway.Incoming.MarkAsRead(GetUnread(userId, true, from, to));
        }

        public int MarkOptOutMessagesAsRead(DateTime from, int userId)
        {
            return Context.Gateway.Incoming.MarkAsRead(GetUnread(userId, true, from, null));
        }

        #endregion

        private static List<CoreIncomingMessage> GetUnread(int userId, bool optOut, int count)
        {
            // The predicate accepts every unread message, and the limit comes from Take. Math.Max
            // turns a negative count into zero, so count -5 gives an empty list instead of an
            // exception.
            return Context.Gateway.Incoming.GetUnread(userId, optOut, m => true).Take(Math.Max(count, 0)).ToList();
        }

        private static List<CoreIncomingMessage> GetUnread(int userId, bool optOut, DateTime from, DateTime? to)
        {
            // Both bounds are inclusive, and a null to means no upper bound. For example, from
            // 08:00 to 12:00 keeps a message received exactly at 12:00.
            return Context.Gateway.Incoming.GetUnread(userId, optOut, m => GetReceiveDate(m) >= from && (to == null || GetReceiveDate(m) <= to.Value));
        }

        private static DateTime GetReceiveDate(CoreIncomingMessage message)
        {
            // Falls back to CreateDate when ReciveDate is still DateTime.MinValue, so date filters
            // and the SendDate fallback always compare a usable time.
            return message.ReciveDate != DateTime.MinValue ? message.ReciveDate : message.CreateDate;
        }

        private static IncomingMessage ToIncomingMessage(CoreIncomingMessage message)
        {
            // SendDate falls back to the receive date when unset, MessageType is always "sms" and
            // Subject is always empty.
            var incomingMessage = new IncomingMessage
            {
                MessageId = message.MessageId,
                SenderId = message.SenderAddress,
                Channel = message.Channel,
                SendDate = message.SendDate != DateTime.MinValue ? message.SendDate : GetReceiveDate(message),
                MessageType = "sms",
                Subject = string.Empty,
                Content = message.Content
            };
            // The single recipient is the address the incoming message was sent to.
            incomingMessage.Recipients.Add(new Recipient { Address = message.RecipientAddress });
            return incomingMessage;
        }
    }
}
