// Stand-in for the SMS-center core: the outgoing message gateway (saved messages and a status per recipient).
using System;
using System.Collections.Generic;
using System.Linq;

namespace SMSCenter.Gateway
{
    public partial class GatewayManager
    {
        public Messages.MessageGateway Messages { get; } = new Messages.MessageGateway();

        public Incoming.IncomingGateway Incoming { get; } = new Incoming.IncomingGateway();
    }
}

namespace SMSCenter.Gateway.Messages
{
    public enum MessagePriority
    {
        Low,
        Normal,
        High
    }

    public enum MessageCategory
    {
        Normal,
        OptOut,
        AutoReply
    }

    public enum RecipientStatus
    {
        Waiting,
        Delivered,
        Undeliverable,
        Failed,
        Cancelled,
        Expired,
        Uncertain,
        Unknown,
        Forwarded, Unsent, Rejected, Received
    }

    public partial class MessageRecipient
    {
        public int RecipientId { get; set; }

        public int MessageId { get; set; }

        public string Address { get; set; }

        public string Name { get; set; }

        /// <summary>The recipient's own text for a personalised message.</summary>
        public string Text { get; set; }

        public RecipientStatus Status { get; set; }

        public DateTime StatusDate { get; set; }

        public string RemoteMsgId { get; set; }

        public string RemoteStatus { get; set; }

        public int ErrorCode { get; set; }
    }

    public partial class Message
    {
        public Message(int userId, string type)
        {
            UserId = userId;
            Type = type;
            CreateDate = DateTime.UtcNow;
            SendDate = CreateDate;
            ExpireDate = CreateDate.AddDays(1);
        }

        public int MessageId { get; set; }

        public int UserId { get; private set; }

        public string Type { get; set; }

        public bool IsAutomated { get; set; }

        public MessageCategory MessageCategory { get; set; }

        public MessagePriority Priority { get; set; } = MessagePriority.Normal;

        public string FromName { get; set; }

        public string Subject { get; set; }

        public string Text { get; set; }

        public string UtilName { get; set; }

        public string ClientIp { get; set; }

        public bool IsPersonalized { get; set; }

        public int MaxParts { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime SendDate { get; set; }

        public DateTime ExpireDate { get; set; }

        public Dictionary<string, string> Header { get; } = new Dictionary<string, string>();

        public List<MessageRecipient> Recipients { get; } = new List<MessageRecipient>();

        public MessageRecipient AddRecipient(string address)
        {
            return AddRecipient(address, null);
        }

        public MessageRecipient AddRecipient(string address, string text)
        {
            var recipient = new MessageRecipient { Address = address, Text = text, Status = RecipientStatus.Waiting, StatusDate = DateTime.UtcNow };
            Recipients.Add(recipient);
            return recipient;
        }
    }

    /// <summary>A delivery report from an operator, matched to a recipient by the operator's message id.</summary>
    public class MessageStatus
    {
        public string RemoteMsgId { get; set; }

        public RecipientStatus Status { get; set; }

        public DateTime StatusDate { get; set; }

        public string RemoteStatus { get; set; }
    }

    public partial class MessageGateway
    {
        private readonly List<Message> messages = new List<Message>();
        private int lastMessageId = 1000;
        private int lastRecipientId = 5000;

        /// <summary>Stores the message, gives it and each recipient an id (and an operator id) and answers the message id.</summary>
        public int SaveMessage(Message message)
        {
            lock (messages)
            {
                message.MessageId = ++lastMessageId;
                foreach (var recipient in message.Recipients)
                {
                    recipient.RecipientId = ++lastRecipientId;
                    recipient.MessageId = message.MessageId;
                    if (recipient.RemoteMsgId == null) recipient.RemoteMsgId = recipient.RecipientId.ToString();
                }
                messages.Add(message);
                return message.MessageId;
            }
        }

        public Message GetMessage(int messageId)
        {
            lock (messages) return messages.FirstOrDefault(m => m.MessageId == messageId);
        }

        public List<Message> GetMessages(Func<Message, bool> filter)
        {
            lock (messages) return messages.Where(filter).ToList();
        }

        /// <summary>Applies an operator's delivery report; answers how many recipients it changed.</summary>
        public int UpdateIncomingMessageStatus(MessageStatus status)
        {
            lock (messages)
            {
                int count = 0;
                foreach (var recipient in messages.SelectMany(m => m.Recipients).Where(r => r.RemoteMsgId == status.RemoteMsgId))
                {
                    recipient.Status = status.Status;
                    recipient.StatusDate = status.StatusDate;
                    recipient.RemoteStatus = status.RemoteStatus;
                    count++;
                }
                return count;
            }
        }
    }
}
