/*
 * Service contract for a session-based messaging API. OpenSession turns a username and password
 * into a Guid, and every other operation takes a Guid as its first argument. The rest send
 * messages (whole, compressed, or a large message in parts), query delivery statuses, and read
 * incoming or opt-out messages or mark them read. The read and mark operations come in families
 * selected by a count, a date range or a start date.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using ZenneNia.API;

namespace ZenneNia.WebService
{
    /// <summary>
    /// The explicit Name sets the contract name published to clients, so renaming the interface
    /// does not change it.
    /// </summary>
    [ServiceContract(Name = "TORVONIXCell")]
    public interface IWebService
    {
        [OperationContract]
        Guid OpenSession(string username, string password);

        [OperationContract]
        AccountInfoCollection GetAccountInfo(Guid sessionId);

        [OperationContract]
        ServerInfoCollection GetServerInfo(Guid sessionId);
        
        [OperationContract]
        IEnumerable<SendMessageResult> SendMessages(Guid sessionId, IEnumerable<Message> message);

        [OperationContract]
        int SendLargeMessageBody(Guid sessionId, Message message);
        
        /// <summary>
        /// Parts of one large message are tied together by messageId; currentPart and totalPart
        /// place this part, so each call carries a single part.
        /// </summary>
        [OperationContract]
        List<string> SendLargeMessageRecipients(Guid webServiceSession, Message message, int messageId, int totalRecepientCount, int totalPart, int currentPart);

        [OperationContract]
        void ConcatLargeMessageAndSave(Guid webServiceSessionId, int messageId);

        [OperationContract]
        int[] ReadLargeMessageCompleteStatus(Guid webServiceSessionId, int messageId);

        [OperationContract]
        IEnumerable<SendMessageResult> SendMessagesCompressed(Guid sessionId, byte[] compressedMessages);

        [OperationContract]
        IEnumerable<MessageStatus> GetMessageStatuses(Guid sessionId, IEnumerable<Recipient> recipients);

        [OperationContract]
        IEnumerable<MessageStatus> GetMessageStatusesById(Guid sessionId, IEnumerable<int> messageIds);

        /// <summary>
        /// Operation names must be unique in a WCF contract, so each count and date variant has its
        /// own method name instead of an overload.
        /// </summary>
        [OperationContract]
        IEnumerable<MessageStatus> GetMessageStatusesBetweenDates(Guid sessionId, DateTime from, DateTime to);

        [OperationContract]
        IEnumerable<MessageStatus> GetMessageStatusesFromDate(Guid sessionId, DateTime from);

        [OperationContract]
        IEnumerable<IncomingMessage> GetMessages(Guid sessionId, int count);

        [OperationContract]
        IEnumerable<IncomingMessage> GetMessagesBetweenDates(Guid sessionId, DateTime from, DateTime to);

        [OperationContract]
        IEnumerable<IncomingMessage> GetMessagesFromDate(Guid sessionId, DateTime from);

        [OperationContract]
        int MarkMessagesAsRead(Guid sessionId, int count);

        [OperationContract]
        int MarkMessagesAsReadBetweenDates(Guid sessionId, DateTime from, DateTime to);

        [OperationContract]
        int MarkMessagesAsReadFromDate(Guid sessionId, DateTime from);


        [OperationContract]
        IEnumerable<IncomingMessage> GetOptOutMessages(Guid sessionId, int count);

        [OperationContract]
        IEnumerable<IncomingMessage> GetOptOutMessagesBetweenDates(Guid sessionId, DateTime from, DateTime to);

        [OperationContract]
        IEnumerable<IncomingMessage> GetOptOutMessagesFromDate(Guid sessionId, DateTime from);

        [OperationContract]
        int MarkOptOutMessagesAsRead(Guid sessionId, int count);

        [OperationContract]
        int MarkOptOutMessagesAsReadBetweenDates(Guid sessionId, DateTime from, DateTime to);

        [OperationContract]
        int MarkOptOutMessagesAsReadFromDate(Guid sessionId, DateTime from);
    }
}
