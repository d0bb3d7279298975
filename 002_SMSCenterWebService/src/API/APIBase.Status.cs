/*
 * Answers status queries about messages a user has sent through the gateway. Every lookup goes
 * through GetUserMessage or GetUserMessages, which return only messages whose UserId matches, so
 * another user's message looks the same as a missing one. ToMessageStatus builds the per-recipient
 * results, collapsing gateway statuses into Waiting, Delivered or Error via ToRecipientStatus.
 * Detailed views go through GetDetailedStatus, which pages recipients DetailedStatusPageSize at a
 * time and also serves the job status query.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMSCenterWebService;
using SMSCenter.Gateway.Messages;
using static SMSCenter.MainSystem;
using CoreMessage = SMSCenter.Gateway.Messages.Message;
using CoreRecipientStatus = SMSCenter.Gateway.Messages.RecipientStatus;

namespace ZenneNia.API
{
    public abstract partial class APIBase
    {
        /// <summary>Recipients per page of a detailed status.</summary>
        public const int DetailedStatusPageSize = 1000;

        /// <summary>
        /// The status of every recipient of the user's messages with those ids; an unknown id answers NotFound.
        /// </summary>
        public IEnumerable<MessageStatus> GetMessageStatuses(IEnumerable<int> messageIds, int userId)
        {
            var statuses = new List<MessageStatus>();
            // Results follow the order of messageIds. A found message adds one entry per
            // recipient, so a message with no recipients adds nothing and a repeated id repeats
            // its entries.
            foreach (int messageId in messageIds)
            {
                CoreMessage message = GetUserMessage(messageId, userId);
                // StatusId -1 marks the NotFound entry; entries for real recipients carry the
                // gateway status as an int.
                if (message == null)
                    statuses.Add(new MessageStatus { MessageId = messageId, Status = RecipientStatus.NotFound, StatusId = -1 });
                else
                    statuses.AddRange(message.Recipients.Select(ToMessageStatus));
            }
            return statuses;
        }

        /// <summary>
        /// The status of each recipient named by its message id and recipient id; an unknown one answers NotFound.
        /// </summary>
        public IEnumerable<MessageStatus> GetMessageStatuses(IEnumerable<Recipient> recipients, int userId)
        {
            var statuses = new List<MessageStatus>();
            foreach (Recipient recipient in recipients)
            {
                CoreMessage message = GetUserMessage(recipient.MessageId, userId);
                // The recipient must belong to the named message of this user. A missing message
                // and an unmatched RecipientId both give NotFound, echoing the requested ids and
                // address.
                MessageRecipient messageRecipient = message == null ? null : message.Recipients.FirstOrDefault(r => r.RecipientId == recipient.RecipientId);
                if (messageRecipient == null)
                    statuses.Add(new MessageStatus { MessageId = recipient.MessageId, RecipientId = recipient.RecipientId, RecipientAddress = recipient.Address, Status = RecipientStatus.NotFound, StatusId = -1 });
                else
                    statuses.Add(ToMessageStatus(messageRecipient));
            }
            return statuses;
        }

        /// <summary>
        /// The status of every recipient of the user's messages sent between the dates (no end date: up to now).
        /// </summary>
        public IEnumerable<MessageStatus> GetMessageStatuses(DateTime from, DateTime? to, int userId)
        {
            // Filters on the message SendDate with both bounds inclusive and a null to meaning no
            // upper bound; matching messages are flattened into their recipients.
            return GetUserMessages(userId, m => m.SendDate >= from && (to == null || m.SendDate <= to.Value))
                .SelectMany(m => m.Recipients).Select(ToMessageStatus).ToList();
        }

        /// <summary>
        /// The user's sent messages with those ids, with their recipients and statuses.
        /// </summary>
        public IEnumerable<Message> GetSentMessage(IEnumerable<int> messageIds, int userId)
        {
            var messages = new List<Message>();
            foreach (int messageId in messageIds)
            {
                CoreMessage coreMessage = GetUserMessage(messageId, userId);
                // Unknown or foreign ids are skipped silently here, unlike GetMessageStatuses,
                // which reports them as NotFound.
                if (coreMessage == null)
                    continue;
                // ValidityPeriod is the expiry minus the send time in whole seconds, so a one-day
                // validity gives 86400.
                var message = new Message(coreMessage.Type)
                {
                    MessageId = coreMessage.MessageId,
                    SenderId = coreMessage.FromName,
                    Subject = coreMessage.Subject,
                    Content = coreMessage.Text,
                    IsPersonalized = coreMessage.IsPersonalized,
                    MaxParts = coreMessage.MaxParts,
                    CreateDate = coreMessage.CreateDate,
                    SendDate = coreMessage.SendDate,
                    ValidityPeriod = (int)(coreMessage.ExpireDate - coreMessage.SendDate).TotalSeconds
                };
                foreach (MessageRecipient recipient in coreMessage.Recipients)
                {
                    // Status and DeliveryDate come from ToMessageStatus so they agree with the
                    // answers of the status queries.
                    MessageStatus status = ToMessageStatus(recipient);
                    message.Recipients.Add(new Recipient
                    {
                        MessageId = recipient.MessageId,
                        RecipientId = recipient.RecipientId,
                        Address = recipient.Address,
                        Name = recipient.Name,
                        PersonalizedMessage = recipient.Text,
                        Status = status.Status,
                        ErrorCode = recipient.ErrorCode,
                        DeliveryDate = status.DeliveryDate
                    });
                }
                messages.Add(message);
            }
            return messages;
        }

        /// <summary>
        /// A sent message of the user with one page of its recipients and their statuses.
        /// </summary>
        public MessageDetailedStatus GetDetailedMessageStatuses(int messageId, int userId, int pageId)
        {
            CoreMessage message = GetUserMessage(messageId, userId);
            // Unlike the job variant, a missing or foreign message throws rather than returning
            // null.
            if (message == null)
                throw new APIException(APIError.XmlNodeValue, string.Format("message {0} not found.", messageId));
            MessageDetailedStatus status = GetDetailedStatus(message, pageId);
            // A gateway message's reference is its plain numeric id, without the "J" prefix used
            // for jobs.
            status.Reference = message.MessageId.ToString();
            return status;
        }

        /// <summary>
        /// TotalRecipientCount counts all recipients, not just the page, so a client can work out
        /// how many pages exist. An unknown message type name gives MessageType 0.
        /// </summary>
        protected static MessageDetailedStatus GetDetailedStatus(CoreMessage message, int page)
        {
            var messageType = Context.Gateway.MessageTypes.GetMessageTypeByName(message.Type);
            var status = new MessageDetailedStatus
            {
                MessageId = message.MessageId,
                MessageType = messageType == null ? 0 : messageType.MessageTypeId,
                FromName = message.FromName,
                CreateDate = message.CreateDate,
                SendDate = message.SendDate,
                ExpireDate = message.ExpireDate,
                IsPersonalized = message.IsPersonalized,
                Subject = message.Subject,
                Content = message.Text,
                TotalRecipientCount = message.Recipients.Count,
                DetailedRecipientStatus = new List<RecipientDetailedStatus>()
            };
            // Pages start at 1, and page 0 or below is read as page 1. Page 3 gives first 2000 and
            // OrderIds 2001 to 3000; a page past the end gives an empty list while the total stays
            // unchanged.
            int first = (Math.Max(page, 1) - 1) * DetailedStatusPageSize;
            // OrderId is the 1-based position within the whole message, not within the page.
            foreach (var recipient in message.Recipients.Skip(first).Take(DetailedStatusPageSize).Select((r, i) => new { Recipient = r, OrderId = first + i + 1 }))
                status.DetailedRecipientStatus.Add(ToRecipientDetailedStatus(message, recipient.Recipient, recipient.OrderId));
            return status;
        }

        protected static RecipientDetailedStatus ToRecipientDetailedStatus(CoreMessage message, MessageRecipient recipient, int orderId)
        {
            // A recipient's own text takes precedence over the message text, and the part count is
            // computed from whichever text applies.
            string text = recipient.Text ?? message.Text;
            int parts = GetPartCount(message.Type, text);
            // Each recipient is one entry with PartId 1 and the whole text, while Amount and
            // PartCount both carry the computed number of parts. DeliveryDate is filled only for
            // Delivered, whereas StatusDate is given for any status.
            return new RecipientDetailedStatus
            {
                OrderId = orderId,
                Address = recipient.Address,
                FriendlyName = recipient.Name,
                Amount = parts,
                StatusId = (int)recipient.Status,
                Status = MessageProvider.GetRecipientStatusGroupName((int)recipient.Status),
                RemoteStatus = recipient.RemoteStatus,
                StatusDate = recipient.StatusDate,
                DeliveryDate = recipient.Status == CoreRecipientStatus.Delivered ? recipient.StatusDate : DateTime.MinValue,
                PartId = 1,
                PartCount = parts,
                PartText = text
            };
        }

        protected static MessageStatus ToMessageStatus(MessageRecipient recipient)
        {
            RecipientStatus status = ToRecipientStatus(recipient.Status);
            // DeliveryDate is MinValue only while waiting; for Error it still carries the status
            // date, so a set date alone does not mean the message was delivered.
            return new MessageStatus
            {
                MessageId = recipient.MessageId,
                RecipientId = recipient.RecipientId,
                RecipientAddress = recipient.Address,
                Status = status,
                StatusId = (int)recipient.Status,
                DeliveryDate = status == RecipientStatus.Waiting ? DateTime.MinValue : recipient.StatusDate
            };
        }

        /// <summary>
        /// The API's status of a gateway status: waiting until it is final, then delivered or error.
        /// </summary>
        protected static RecipientStatus ToRecipientStatus(CoreRecipientStatus status)
        {
            // Only the four listed statuses count as errors; every other gateway status reads as
            // Waiting.
            switch (status)
            {
                case CoreRecipientStatus.Delivered:
                    return RecipientStatus.Delivered;
                case CoreRecipientStatus.Undeliverable:
                case CoreRecipientStatus.Failed:
                case CoreRecipientStatus.Cancelled:
                case CoreRecipientStatus.Expired:
                    return RecipientStatus.Error;
                default:
                    return RecipientStatus.Waiting;
            }
        }

        private static CoreMessage GetUserMessage(int messageId, int userId)
        {
            CoreMessage message = Context.Gateway.Messages.GetMessage(messageId);
            // A message of another user is returned as null, exactly like a missing one.
            return message != null && message.UserId == userId ? message : null;
        }

        private static List<CoreMessage> GetUserMessages(int userId, Func<CoreMessage, bool> filter)
        {
            // The user check and the caller's filter are combined into one predicate handed to the
            // gateway.
            return Context.Gateway.Messages.GetMessages(m => m.UserId == userId && filter(m));
        }
    }
}
