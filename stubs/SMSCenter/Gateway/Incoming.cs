// Stand-in for the SMS-center core: the incoming message gateway (each user's inbox and opt-out inbox).
using System;
using System.Collections.Generic;
using System.Linq;

namespace SMSCenter.Gateway.Incoming
{
    public partial class IncomingMessage
    {
        public int MessageId { get; set; }

        public int UserId { get; set; }

        public string RemoteMsgId { get; set; }

        public DateTime ReciveDate { get; set; }

        public DateTime SendDate { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime PushDate { get; set; }

        public DateTime ReadDate { get; set; }

        public string Content { get; set; }

        public string SenderAddress { get; set; }

        public string RecipientAddress { get; set; }

        public string Channel { get; set; }

        public string RouteKey { get; set; }

        public bool IsRead { get; set; }

        /// <summary>True for a message kept in the opt-out inbox.</summary>
        public bool IsOptOut { get; set; }
    }

    public partial class IncomingGateway
    {
        private readonly List<IncomingMessage> messages = new List<IncomingMessage>();
        private int lastMessageId = 70000;

        public int SaveIncomingMessage(IncomingMessage message)
        {
            lock (messages)
            {
                message.MessageId = ++lastMessageId;
                if (message.CreateDate == default(DateTime)) message.CreateDate = DateTime.UtcNow;
                messages.Add(message);
                return message.MessageId;
            }
        }

        public void RollbackIncomingMessage(int messageId)
        {
            lock (messages) messages.RemoveAll(m => m.MessageId == messageId);
        }

        /// <summary>The user's unread messages of one inbox, oldest first.</summary>
        public List<IncomingMessage> GetUnread(int userId, bool optOut, Func<IncomingMessage, bool> filter)
        {
            lock (messages) return messages.Where(m => m.UserId == userId && m.IsOptOut == optOut && !m.IsRead && filter(m)).OrderBy(m => m.MessageId).ToList();
        }

        public int MarkAsRead(IEnumerable<IncomingMessage> read)
        {
            lock (messages)
            {
                int count = 0;
                foreach (var message in read)
                {
                    message.IsRead = true;
                    message.ReadDate = DateTime.UtcNow;
                    count++;
                }
                return count;
            }
        }
    }
}
