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
	    protected static API m_Api;

        /// <summary>The largest decompressed data SendMessagesCompressed takes: the binding's maxReceivedMessageSize (Web.config), as for SendMessages.</summary>
        private const int MaxDecompressedMessagesSize = 67108864;

        public static API Api
        {
            get { return m_Api ?? (m_Api = new API()); }
        }

        public string ClientIp
        {
            get { return ((RemoteEndpointMessageProperty)OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name]).Address; }
        }

		public Guid OpenSession(string username, string password)
		{
            return Api.ValidateAuthorization(username, password, true, ClientIp).SessionId;
		}

        public AccountInfoCollection GetAccountInfo(Guid sessionId)
		{
		    var a = Api.ValidateAuthorization(sessionId);
            return Api.GetAccountInfo(a.UserId);
		}

        public ServerInfoCollection GetServerInfo(Guid sessionId)
        {
            Api.ValidateAuthorization(sessionId);
           return Api.GetServerInfo();
        }

        public IEnumerable<SendMessageResult> SendMessages(Guid sessionId, IEnumerable<Message> messages)
		{
		    var a = Api.ValidateAuthorization(sessionId);
            return Api.SendMessages(messages, true, a.UserId, ClientIp);
		}

        public int SendLargeMessageBody(Guid webServiceSessionId, Message message)
        {
            var a = Api.ValidateAuthorization(webServiceSessionId);

            return Api.SendLargeMessageBody(message, a.UserId);
        }

        public List<string> SendLargeMessageRecipients(Guid webServiceSessionId, Message message, int messageId, int totalRecepientCount, int totalPart, int currentPart)
        {
            var a = Api.ValidateAuthorization(webServiceSessionId);

            return Api.SendLargeMessageRecipients(message, messageId, totalRecepientCount, totalPart, currentPart, a.UserId);
        }

        public void ConcatLargeMessageAndSave(Guid webServiceSessionId, int messageId)
        {
            var a = Api.ValidateAuthorization(webServiceSessionId);

            Api.ConcatLargeMessageAndSave(messageId, a.UserId, ClientIp);
        }

        public int[] ReadLargeMessageCompleteStatus(Guid webServiceSessionId, int messageId)
        {
            var a = Api.ValidateAuthorization(webServiceSessionId);

            return Api.ReadLargeMessageCompleteStatus(messageId, a.UserId);
        }

        public IEnumerable<SendMessageResult> SendMessagesCompressed(Guid sessionId, byte[] compressedMessages)
        {
            var a = Api.ValidateAuthorization(sessionId);
            IEnumerable<Message> messages = null;
            using (var stream = new System.IO.Compression.GZipStream(new MemoryStream(compressedMessages, false), System.IO.Compression.CompressionMode.Decompress))
            using (var data = new MemoryStream())
            {
                byte[] buffer = new byte[4096];
                int count;
                while ((count = stream.Read(buffer, 0, buffer.Length)) > 0)
                {
                    if (data.Length + count > MaxDecompressedMessagesSize)
                        throw new APIException(APIError.BadZipData, string.Format("the decompressed messages are larger than {0} bytes.", MaxDecompressedMessagesSize));
                    data.Write(buffer, 0, count);
                }
                data.Position = 0;
                messages = (IEnumerable<Message>)new System.Runtime.Serialization.DataContractSerializer(typeof(List<Message>)).ReadObject(data);
            }
            if (messages == null) return null;
            return Api.SendMessages(messages, true, a.UserId, ClientIp);
        }

        public IEnumerable<MessageStatus> GetMessageStatuses(Guid sessionId, IEnumerable<Recipient> recipients)
		{
            var a = Api.ValidateAuthorization(sessionId);
            return Api.GetMessageStatuses(recipients, a.UserId);
		}

        public IEnumerable<MessageStatus> GetMessageStatusesById(Guid sessionId, IEnumerable<int> messageIds)
        {
            var a = Api.ValidateAuthorization(sessionId);
            return Api.GetMessageStatuses(messageIds, a.UserId);
        }

        public IEnumerable<MessageStatus> GetMessageStatusesBetweenDates(Guid sessionId, DateTime from, DateTime to)
        {
            var a = Api.ValidateAuthorization(sessionId);
            return Api.GetMessageStatuses(from, to, a.UserId);
        }

        public IEnumerable<MessageStatus> GetMessageStatusesFromDate(Guid sessionId, DateTime from)
        {
            var a = Api.ValidateAuthorization(sessionId);
            return Api.GetMessageStatuses(from, null, a.UserId);
        }

        public IEnumerable<IncomingMessage> GetMessages(Guid sessionId, int count)
        {
            var a = Api.ValidateAuthorization(sessionId);
            return Api.GetMessages(count, a.UserId);
        }

        public IEnumerable<IncomingMessage> GetMessagesBetweenDates(Guid sessionId, DateTime from, DateTime to)
        {
            var a = Api.ValidateAuthorization(sessionId);
            return Api.GetMessages(from, to, a.UserId);
        }

        public IEnumerable<IncomingMessage> GetMessagesFromDate(Guid sessionId, DateTime from)
        {
            var a = Api.ValidateAuthorization(sessionId);
            return Api.GetMessages(from, null, a.UserId);
        }

        public int MarkMessagesAsRead(Guid sessionId, int count)
        {
            var a = Api.ValidateAuthorization(sessionId);
            return Api.MarkMessagesAsRead(count, a.UserId);
        }

        public int MarkMessagesAsReadBetweenDates(Guid sessionId, DateTime from, DateTime to)
        {
            var a = Api.ValidateAuthorization(sessionId);
            return Api.MarkMessagesAsRead(from, to, a.UserId);
        }

        public int MarkMessagesAsReadFromDate(Guid sessionId, DateTime from)
        {
            var a = Api.ValidateAuthorization(sessionId);
            return Api.MarkMessagesAsRead(from, a.UserId);
        }

        public IEnumerable<IncomingMessage> GetOptOutMessages(Guid sessionId, int count)
        {
            var a = Api.ValidateAuthorization(sessionId);
            return Api.GetOptOutMessages(count, a.UserId);
        }

        public IEnumerable<IncomingMessage> GetOptOutMessagesBetweenDates(Guid sessionId, DateTime from, DateTime to)
        {
            var a = Api.ValidateAuthorization(sessionId);
            return Api.GetOptOutMessages(from, to, a.UserId);
        }

        public IEnumerable<IncomingMessage> GetOptOutMessagesFromDate(Guid sessionId, DateTime from)
        {
            var a = Api.ValidateAuthorization(sessionId);
            return Api.GetOptOutMessages(from, null, a.UserId);
        }

        public int MarkOptOutMessagesAsRead(Guid sessionId, int count)
        {
            var a = Api.ValidateAuthorization(sessionId);
            return Api.MarkOptOutMessagesAsRead(count, a.UserId);
        }

        public int MarkOptOutMessagesAsReadBetweenDates(Guid sessionId, DateTime from, DateTime to)
        {
            var a = Api.ValidateAuthorization(sessionId);
            return Api.MarkOptOutMessagesAsRead(from, to, a.UserId);
        }

        public int MarkOptOutMessagesAsReadFromDate(Guid sessionId, DateTime from)
        {
            var a = Api.ValidateAuthorization(sessionId);
            return Api.MarkOptOutMessagesAsRead(from, a.UserId);
        }
    }
}
