/*
 * Sends API messages through the gateway after checking the sender id and taking the needed credit
 * from the user, and keeps large messages in memory while their recipients arrive in parts.
 * SendMessages runs each message through SendMessage, which builds gateway messages per recipient
 * group, adds up what each recipient costs with GetPartCount, deducts the total under a lock on
 * the user and only then saves the messages. A large message takes SendLargeMessageBody, then
 * SendLargeMessageRecipients calls, then ConcatLargeMessageAndSave, which joins the parts and
 * sends them through SendMessages. The static store of large messages is shared by all instances
 * and guarded by locks.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GARMENIA.CommonLibrary.Misc;
using SMSCenter.Users;
using static SMSCenter.MainSystem;
using CoreMessage = SMSCenter.Gateway.Messages.Message;

namespace ZenneNia.API
{
    public abstract partial class APIBase
    {
        /// <summary>
        /// Large messages by id, held only in this process's memory; every read or write of it or
        /// of the id counter happens under a lock on this dictionary.
        /// </summary>
        private static readonly Dictionary<int, LargeMessage> largeMessages = new Dictionary<int, LargeMessage>();
        /// <summary>
        /// Last id handed out; incremented before use, so the first id is 1.
        /// </summary>
        private static int lastLargeMessageId;

        /// <summary>
        /// Sends the messages through the gateway, each one checked on its own (sender id, credit).
        /// With <paramref name="splitRecipients"/> every recipient becomes a message of its own (one id per recipient),
        /// otherwise a message keeps all its recipients under one id.
        /// </summary>
        public IEnumerable<SendMessageResult> SendMessages(IEnumerable<Message> messages, bool splitRecipients, int userId, string clientIp)
        {
            // Results come back in the same order as the input messages, one per message.
            var results = new List<SendMessageResult>();
            foreach (Message message in messages)
            {
                var result = new SendMessageResult();
                // Only an APIException is turned into a failed result; any other exception leaves
                // the loop, so messages before it stay sent and later ones are not tried.
                try
                {
                    SendMessage(message, splitRecipients, userId, clientIp, result);
                    result.IsSuccessful = true;
                }
                catch (APIException ex)
                {
                    result.IsSuccessful = false;
                    result.Exception = ex;
                    result.ErrorMessage = ex.Message;
                }
                results.Add(result);
            }
            return results;
        }

        /// <summary>
        /// Same behaviour as SendMessages; it simply forwards every argument.
        /// </summary>
        public IEnumerable<SendMessageResult> SendMessages2(IEnumerable<Message> messages, bool splitRecipients, int userId, string clientIp)
        {
            return SendMessages(messages, splitRecipients, userId, clientIp);
        }

        private void SendMessage(Message message, bool splitRecipients, int userId, string clientIp, SendMessageResult result)
        {
            User user = GetApiUser(userId);
            string senderId = GetSenderId(user, message.SenderId);
            List<Recipient> recipients = message.Recipients ?? new List<Recipient>();
            // Lower-cased here so the case labels in GetPartCount match, e.g. "UnicodeSMS" counts
            // as "unicodesms".
            string messageType = string.IsNullOrEmpty(message.MessageType) ? "sms" : message.MessageType.ToLowerInvariant();

            // With 3 recipients, splitting gives 3 groups (3 gateway messages, 3 ids); otherwise
            // one group of 3 under one id. The credit total is the same either way.
            var groups = splitRecipients ? recipients.Select(r => new List<Recipient> { r }).ToList() : new List<List<Recipient>> { recipients };
            var coreMessages = new List<CoreMessage>();
            // Total cost of every group, checked against the user's credit only after all groups
            // are built, so a message is either charged in full or not at all.
            decimal credit = 0;
            foreach (List<Recipient> group in groups)
            {
                var coreMessage = new CoreMessage(userId, messageType)
                {
                    FromName = senderId,
                    Subject = message.Subject,
                    Text = message.Content,
                    IsPersonalized = message.IsPersonalized,
                    MaxParts = message.MaxParts,
                    UtilName = APIName,
                    ClientIp = clientIp
                };
                // DateTime.MinValue, the default of an unset date, means send now.
                coreMessage.SendDate = message.SendDate == DateTime.MinValue ? DateTime.UtcNow : message.SendDate;
                // ValidityPeriod 3600 gives SendDate plus one hour; 0 or a negative value gives
                // SendDate plus one day.
                coreMessage.ExpireDate = message.ValidityPeriod > 0 ? coreMessage.SendDate.AddSeconds(message.ValidityPeriod) : coreMessage.SendDate.AddDays(1);
                if (message.Headers != null)
                    foreach (var header in message.Headers)
                        coreMessage.Header[header.Key] = header.Value;
                foreach (Recipient recipient in group)
                {
                    // The personalised text comes first from PersonalizedMessage, else from
                    // PersonalizedData read as UTF-8, else null.
                    string text = recipient.PersonalizedMessage ?? (recipient.PersonalizedData != null ? Encoding.UTF8.GetString(recipient.PersonalizedData) : null);
                    coreMessage.AddRecipient(recipient.Address, text).Name = recipient.Name;
                    // With no personalised text the shared content is counted, so each recipient
                    // costs the parts of whatever text it will get.
                    credit += GetPartCount(messageType, text ?? message.Content);
                }
                coreMessages.Add(coreMessage);
            }

            // Check and deduction happen together under a lock on this User object, so two sends
            // on the same instance cannot both pass the check against the same balance.
            lock (user)
            {
                // Thrown before any message is saved, so a rejected message costs nothing and
                // sends nothing.
                if (user.Credit < credit)
                    throw new APIException(APIError.CreditException, string.Format("not enough credit: {0} needed, {1} left.", credit, user.Credit));
                user.Credit -= credit;
            }

            // Messages are saved only after the credit has been taken.
            foreach (CoreMessage coreMessage in coreMessages)
            {
                int messageId = Context.Gateway.Messages.SaveMessage(coreMessage);
                result.MessageIds.Add(messageId);
                foreach (var recipient in coreMessage.Recipients)
                    result.Recipients.Add(new Recipient { MessageId = messageId, RecipientId = recipient.RecipientId, Address = recipient.Address, Name = recipient.Name, PersonalizedMessage = recipient.Text, Status = ToRecipientStatus(recipient.Status) });
            }
        }

        /// <summary>
        /// The sender id to use: one of the user's originators; an empty one means the first originator.
        /// </summary>
        protected static string GetSenderId(User user, string senderId)
        {
            // A null or empty sender id falls back to the account's first originator; an account
            // with none is rejected.
            if (string.IsNullOrEmpty(senderId))
            {
                if (user.Originators.Originators.Count == 0)
                    throw new APIException(APIError.UnknownSenderId, "no sender id is defined for this account.");
                return user.Originators.Originators[0];
            }
            // Matched without regard to case, and the stored spelling is returned: "INFO" asked
            // for "Info" stored gives "Info".
            string originator = user.Originators.Originators.FirstOrDefault(o => string.Equals(o, senderId, StringComparison.OrdinalIgnoreCase));
            if (originator == null)
                throw new APIException(APIError.UnknownSenderId, string.Format("sender id '{0}' is not defined for this account.", senderId));
            return originator;
        }

        /// <summary>
        /// How many message parts (credits) a text takes for one recipient.
        /// </summary>
        protected static int GetPartCount(string messageType, string text)
        {
            int parts;
            // Types not listed here are counted as plain SMS.
            switch (messageType)
            {
                case "mms":
                case "wappush":
                    // MMS and WAP push cost one part whatever the text length.
                    return 1;
                case "unicodesms":
                case "tckimlikunicodesms":
                case "verginounicodesms":
                    parts = MessageUtils.GetUnicodeSmsMessageParts(text).Length;
                    break;
                case "turkcesms":
                case "tckimlikturkcesms":
                case "verginoturkcesms":
                    parts = MessageUtils.GetTurkceSmsMessageParts(text).Length;
                    break;
                default:
                    parts = MessageUtils.GetSmsMessageParts(text).Length;
                    break;
            }
            // At least one part is charged, even when the splitter gives none for an empty text.
            return Math.Max(1, parts);
        }

        #region Large message

        /// <summary>
        /// Keeps the body of a large message of the user (sent later with its recipients in parts) and answers its id.
        /// </summary>
        public int SendLargeMessageBody(Message message, int userId)
        {
            lock (largeMessages)
            {
                // Incremented inside the lock, so ids are unique within the process.
                int messageId = ++lastLargeMessageId;
                largeMessages[messageId] = new LargeMessage { Body = message, UserId = userId };
                return messageId;
            }
        }

        /// <summary>
        /// Keeps one part of the recipients of a large message; answers the addresses received in that part.
        /// </summary>
        public List<string> SendLargeMessageRecipients(Message message, int messageId, int totalRecipientCount, int totalPart, int currentPart, int userId)
        {
            LargeMessage largeMessage = GetLargeMessage(messageId, userId);
            // Parts may arrive in any order; sending the same currentPart again replaces that
            // part.
            lock (largeMessage)
            {
                // Once completing has started, no more recipients are accepted.
                if (largeMessage.Status != ELargeMessageStatus.Created)
                    throw new APIException(APIError.XmlNodeValue, string.Format("large message {0} is already {1}.", messageId, largeMessage.Status));
                // Each call overwrites these totals with the values it was given.
                largeMessage.TotalRecipientCount = totalRecipientCount;
                largeMessage.TotalPart = totalPart;
                largeMessage.Parts[currentPart] = (message.Recipients ?? new List<Recipient>()).ToList();
                // The addresses stored for this part are returned, letting the client check what
                // was received.
                return largeMessage.Parts[currentPart].Select(r => r.Address).ToList();
            }
        }

        /// <summary>
        /// Joins the recipient parts of a large message to its body and sends it as one message.
        /// </summary>
        public void ConcatLargeMessageAndSave(int messageId, int userId, string clientIp)
        {
            LargeMessage largeMessage = GetLargeMessage(messageId, userId);
            Message message;
            lock (largeMessage)
            {
                if (largeMessage.Status != ELargeMessageStatus.Created)
                    throw new APIException(APIError.XmlNodeValue, string.Format("large message {0} is already {1}.", messageId, largeMessage.Status));
                // Setting Completing under the lock makes a second concurrent call fail the
                // Created check instead of sending twice.
                largeMessage.Status = ELargeMessageStatus.Completing;
                message = largeMessage.Body;
                // Recipients are joined in part-number order: parts 2 then 1 received still give
                // part 1's recipients first.
                message.Recipients = largeMessage.Parts.OrderBy(p => p.Key).SelectMany(p => p.Value).ToList();
            }
            SendMessageResult result;
            try
            {
                // The send runs outside the lock, so status reads are not blocked while the
                // gateway works.
                result = SendMessages(new[] { message }, false, userId, clientIp).First();
            }
            catch
            {
                lock (largeMessage)
                    largeMessage.Status = ELargeMessageStatus.Error;
                throw;
            }
            lock (largeMessage)
            {
                // A failed send leaves SentMessageId at 0.
                largeMessage.Status = result.IsSuccessful ? ELargeMessageStatus.Completed : ELargeMessageStatus.Error;
                largeMessage.SentMessageId = result.IsSuccessful ? result.MessageIds.First() : 0;
            }
            // The APIException stored by SendMessages is rethrown so the caller sees the failure,
            // after the status has been recorded.
            if (result.Exception != null)
                throw result.Exception;
        }

        /// <summary>
        /// The state of a large message: { ELargeMessageStatus, parts received, total parts, id of the sent message (0 before) }.
        /// </summary>
        public int[] ReadLargeMessageCompleteStatus(int messageId, int userId)
        {
            LargeMessage largeMessage = GetLargeMessage(messageId, userId);
            lock (largeMessage)
                return new[] { (int)largeMessage.Status, largeMessage.Parts.Count, largeMessage.TotalPart, largeMessage.SentMessageId };
        }

        private static LargeMessage GetLargeMessage(int messageId, int userId)
        {
            lock (largeMessages)
            {
                LargeMessage largeMessage;
                // An unknown id and an id owned by another user give the same "not found" error.
                if (!largeMessages.TryGetValue(messageId, out largeMessage) || largeMessage.UserId != userId)
                    throw new APIException(APIError.XmlNodeValue, string.Format("large message {0} not found.", messageId));
                return largeMessage;
            }
        }

        private class LargeMessage
        {
            public Message Body;
            public int UserId;
            public ELargeMessageStatus Status = ELargeMessageStatus.Created;
            public int TotalRecipientCount;
            public int TotalPart;
            public int SentMessageId;
            /// <summary>
            /// Sorted by part number, keyed by the client's currentPart.
            /// </summary>
            public readonly SortedDictionary<int, List<Recipient>> Parts = new SortedDictionary<int, List<Recipient>>();
        }

        #endregion
    }
}
