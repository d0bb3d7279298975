/*
 * Implements the session-based service contract. OpenSession checks a user name and password and
 * returns a session id. Every other operation first validates that id with the shared API object,
 * then forwards its arguments with the session's user id, passing results and exceptions through
 * unchanged. SendMessagesCompressed also gunzips and deserializes a list of messages, capped in
 * size, before sending them.
 */
using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Collections.Generic;
using ZenneNia.API;
using Message = ZenneNia.API.Message;

namespace ZenneNia.WebService
{
    public class WebService : IWebService
	{
	    /// <summary>
	    /// Created on first use by Api and, being static, shared by every service instance.
	    /// </summary>
	    protected static API m_Api;

        /// <summary>The largest decompressed data SendMessagesCompressed takes: the binding's maxReceivedMessageSize (Web.config), as for SendMessages.</summary>
        private const int MaxDecompressedMessagesSize = 67108864;

        public static API Api
        {
            get { return m_Api ?? (m_Api = new API()); }
        }

        /// <summary>
        /// Caller IP from the WCF remote endpoint property. It reads OperationContext.Current, so
        /// it works only while an operation is being handled.
        /// </summary>
        public string ClientIp
        {
            get { return ((RemoteEndpointMessageProperty)OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name]).Address; }
        }

		/// <summary>
		/// Passes true where the simple API passes false to the same call. Callers keep the
		/// returned SessionId for every later operation.
		/// </summary>
		public Guid OpenSession(string username, string password)
		{
            return Api.ValidateAuthorization(username, password, true, ClientIp).SessionId;
		}

        public AccountInfoCollection GetAccountInfo(Guid sessionId)
		{
		    var authState = Api.ValidateAuthorization(sessionId);
            return Api.GetAccountInfo(authState.UserId);
		}

        public ServerInfoCollection GetServerInfo(Guid sessionId)
        {
            // Validation only gates the call; GetServerInfo takes no user argument.
            Api.ValidateAuthorization(sessionId);
           return Api.GetServerInfo();
        }

        public IEnumerable<SendMessageResult> SendMessages(Guid sessionId, IEnumerable<Message> messages)
		{
		    var authState = Api.ValidateAuthorization(sessionId);
            return Api.SendMessages(messages, true, authState.UserId, ClientIp);
		}

        /// <summary>
        /// Returns the messageId that the recipient-part, concat and completion-status calls then
        /// take; each of those calls validates the session on its own.
        /// </summary>
        public int SendLargeMessageBody(Guid webServiceSessionId, Message message)
        {
            var authState = Api.ValidateAuthorization(webServiceSessionId);

            return Api.SendLargeMessageBody(message, authState.UserId);
        }

        /// <summary>
        /// Forwards one part of the recipient list, with its index and the totals, for the
        /// messageId from SendLargeMessageBody.
        /// </summary>
        public List<string> SendLargeMessageRecipients(Guid webServiceSessionId, Message message, int messageId, int totalRecepientCount, int totalPart, int currentPart)
        {
            var authState = Api.ValidateAuthorization(webServiceSessionId);

            return Api.SendLargeMessageRecipients(message, messageId, totalRecepientCount, totalPart, currentPart, authState.UserId);
        }

        public void ConcatLargeMessageAndSave(Guid webServiceSessionId, int messageId)
        {
            var authState = Api.ValidateAuthorization(webServiceSessionId);

            Api.ConcatLargeMessageAndSave(messageId, authState.UserId, ClientIp);
        }

        public int[] ReadLargeMessageCompleteStatus(Guid webServiceSessionId, int messageId)
        {
            var authState = Api.ValidateAuthorization(webServiceSessionId);

            return Api.ReadLargeMessageCompleteStatus(messageId, authState.UserId);
        }

        /// <summary>
        /// Expects a gzip stream holding a DataContractSerializer-serialized List of Message,
        /// decompressed in 4096-byte chunks before deserializing.
        /// </summary>
        public IEnumerable<SendMessageResult> SendMessagesCompressed(Guid sessionId, byte[] compressedMessages)
        {
            var authState = Api.ValidateAuthorization(sessionId);
            IEnumerable<Message> messages = null;
            using (var stream = new System.IO.Compression.GZipStream(new MemoryStream(compressedMessages, false), System.IO.Compression.CompressionMode.Decompress))
            using (var data = new MemoryStream())
            {
                byte[] buffer = new byte[4096];
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    // The check runs before each write, so buffered data never exceeds
                    // MaxDecompressedMessagesSize; a small payload that expands past it fails with
                    // BadZipData instead of filling memory.
                    if (data.Length + count > MaxDecompressedMessagesSize)
                        throw new APIException(APIError.BadZipData, string.Format("the decompressed messages are larger than {0} bytes.", MaxDecompressedMessagesSize));
                    data.Write(buffer, 0, count);
                }
                // Rewinds so the serializer reads from the start of the decompressed bytes.
                data.Position = 0;
                messages = (IEnumerable<Message>)new System.Runtime.Serialization.DataContractSerializer(typeof(List<Message>)).ReadObject(data);
            }
            // A payload that deserializes to null returns null without sending anything.
            if (messages == null) return null;
            return Api.SendMessages(messages, true, authState.UserId, ClientIp);
        }

        public IEnumerable<MessageStatus> GetMessageStatuses(Guid sessionId, IEnumerable<Recipient> recipients)
		{
            var authState = Api.ValidateAuthorization(sessionId);
            return Api.GetMessageStatuses(recipients, authState.UserId);
		}

        public IEnumerable<MessageStatus> GetMessageStatusesById(Guid sessionId, IEnumerable<int> messageIds)
        {
            var authState = Api.ValidateAuthorization(sessionId);
            return Api.GetMessageStatuses(messageIds, authState.UserId);
        }

        public IEnumerable<MessageStatus> GetMessageStatusesBetweenDates(Guid sessionId, DateTime from, DateTime to)
        {
            var authState = Api.ValidateAuthorization(sessionId);
            return Api.GetMessageStatuses(from, to, authState.UserId);
        }

        /// <summary>
        /// The FromDate variants of status, message and opt-out queries pass null in place of the
        /// end date.
        /// </summary>
        public IEnumerable<MessageStatus> GetMessageStatusesFromDate(Guid sessionId, DateTime from)
        {
            var authState = Api.ValidateAuthorization(sessionId);
            return Api.GetMessageStatuses(from, null, authState.UserId);
        }

        public IEnumerable<IncomingMessage> GetMessages(Guid sessionId, int count)
        {
            var authState = Api.ValidateAuthorization(sessionId);
            return Api.GetMessages(count, authState.UserId);
        }

        public IEnumerable<IncomingMessage> GetMessagesBetweenDates(Guid sessionId, DateTime from, DateTime to)
        {
            var authState = Api.ValidateAuthorization(sessionId);
            return Api.GetMessages(from, to, authState.UserId);
        }

        public IEnumerable<IncomingMessage> GetMessagesFromDate(Guid sessionId, DateTime from)
        {
            var authState = Api.ValidateAuthorization(sessionId);
            return Api.GetMessages(from, null, authState.UserId);
        }

        public int MarkMessagesAsRead(Guid sessionId, int count)
        {
            var authState = Api.ValidateAuthorization(sessionId);
            return Api.MarkMessagesAsRead(count, authState.UserId);
        }

        public int MarkMessagesAsReadBetweenDates(Guid sessionId, DateTime from, DateTime to)
        {
            var authState = Api.ValidateAuthorization(sessionId);
            return Api.MarkMessagesAsRead(from, to, authState.UserId);
        }

        /// <summary>
        /// Calls the two-argument overload, unlike the FromDate query operations, which pass null
        /// as the end date.
        /// </summary>
        public int MarkMessagesAsReadFromDate(Guid sessionId, DateTime from)
        {
            var authState = Api.ValidateAuthorization(sessionId);
            return Api.MarkMessagesAsRead(from, authState.UserId);
        }

        /// <summary>
        /// The opt-out operations mirror the incoming-message ones: by count, between two dates, or
        /// from a date, each with a matching mark-as-read call.
        /// </summary>
        public IEnumerable<IncomingMessage> GetOptOutMessages(Guid sessionId, int count)
        {
            var authState = Api.ValidateAuthorization(sessionId);
            return Api.GetOptOutMessages(count, authState.UserId);
        }

        public IEnumerable<IncomingMessage> GetOptOutMessagesBetweenDates(Guid sessionId, DateTime from, DateTime to)
        {
            var authState = Api.ValidateAuthorization(sessionId);
            return Api.GetOptOutMessages(from, to, authState.UserId);
        }

        public IEnumerable<IncomingMessage> GetOptOutMessagesFromDate(Guid sessionId, DateTime from)
        {
            var authState = Api.ValidateAuthorization(sessionId);
            return Api.GetOptOutMessages(from, null, authState.UserId);
        }

        public int MarkOptOutMessagesAsRead(Guid sessionId, int count)
        {
            var authState = Api.ValidateAuthorization(sessionId);
            return Api.MarkOptOutMessagesAsRead(count, authState.UserId);
        }

        public int MarkOptOutMessagesAsReadBetweenDates(Guid sessionId, DateTime from, DateTime to)
        {
            var authState = Api.ValidateAuthorization(sessionId);
            return Api.MarkOptOutMessagesAsRead(from, to, authState.UserId);
        }

        public int MarkOptOutMessagesAsReadFromDate(Guid sessionId, DateTime from)
        {
            var authState = Api.ValidateAuthorization(sessionId);
            return Api.MarkOptOutMessagesAsRead(from, authState.UserId);
        }
    }
}
