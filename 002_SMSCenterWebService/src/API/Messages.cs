using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using GARMENIA.CommonLibrary.Mime;

namespace ZenneNia.API
{
    /// <summary>
    /// A message to send (or a sent message): type, sender, recipients and content.
    /// </summary>
    [DataContract]
    public class Message
    {
        /// <summary>
        /// Recipients and Headers start empty so callers can add to them at once. SendDate defaults
        /// to the current UTC time. A data contract deserializer does not run this constructor, so
        /// on a received message any member the client omits stays null or default.
        /// </summary>
        public Message()
        {
            Recipients = new List<Recipient>();
            Headers = new Dictionary<string, string>();
            SendDate = DateTime.UtcNow;
        }

        /// <summary>
        /// Chains to the parameterless constructor so the same defaults apply.
        /// </summary>
        public Message(string messageType)
            : this()
        {
            MessageType = messageType;
        }

        [DataMember]
        public int MessageId { get; set; }

        /// <summary>sms, unicodesms, turkcesms, mms, wappush, tckimliksms, ...</summary>
        [DataMember]
        public string MessageType { get; set; }

        [DataMember]
        public string SenderId { get; set; }

        [DataMember]
        public List<Recipient> Recipients { get; set; }

        [DataMember]
        public bool IsPersonalized { get; set; }

        [DataMember]
        public int MaxParts { get; set; }

        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public Dictionary<string, string> Headers { get; set; }

        /// <summary>
        /// Neither constructor sets CreateDate, so it stays DateTime.MinValue until assigned.
        /// </summary>
        [DataMember]
        public DateTime CreateDate { get; set; }

        [DataMember]
        public DateTime SendDate { get; set; }

        /// <summary>Seconds after SendDate; 0 for the default validity.</summary>
        [DataMember]
        public int ValidityPeriod { get; set; }

        [DataMember]
        public string Content { get; set; }

        /// <summary>
        /// The constructor does not create this collection, so null means no attachments.
        /// </summary>
        [DataMember]
        public MimeAttachmentCollection Attachments { get; set; }
    }

    /// <summary>
    /// A recipient of a message, with its personalised content and its delivery status.
    /// </summary>
    [DataContract]
    public class Recipient
    {
        [DataMember]
        public int MessageId { get; set; }

        [DataMember]
        public int RecipientId { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string PersonalizedMessage { get; set; }

        [DataMember]
        public byte[] PersonalizedData { get; set; }

        [DataMember]
        public RecipientStatus Status { get; set; }

        [DataMember]
        public int ErrorCode { get; set; }

        [DataMember]
        public DateTime DeliveryDate { get; set; }
    }

    [DataContract]
    public class MimeAttachment
    {
        [DataMember]
        public MimeEncoding EncodingType { get; set; }

        [DataMember]
        public string Filename { get; set; }

        [DataMember]
        public string Mimetype { get; set; }

        [DataMember]
        public byte[] Data { get; set; }

        /// <summary>Duration of the part when it is shown in an MMS.</summary>
        [DataMember]
        public int Duration { get; set; }
    }

    /// <summary>
    /// Items are serialised as "item" elements.
    /// </summary>
    [CollectionDataContract(Name = "MimeAttachmentCollection", ItemName = "item")]
    public class MimeAttachmentCollection : List<MimeAttachment>
    {
    }

    /// <summary>
    /// The result of sending one message: its ids or the error.
    /// </summary>
    [DataContract]
    public class SendMessageResult
    {
        /// <summary>
        /// Both lists start empty, so a result built here serialises empty lists rather than nulls
        /// even when sending fails.
        /// </summary>
        public SendMessageResult()
        {
            MessageIds = new List<int>();
            Recipients = new List<Recipient>();
        }

        [DataMember]
        public bool IsSuccessful { get; set; }

        [DataMember]
        public List<int> MessageIds { get; set; }

        [DataMember]
        public List<Recipient> Recipients { get; set; }

        [DataMember]
        public string ErrorMessage { get; set; }

        /// <summary>
        /// This property has no DataMember attribute, so the exception never leaves the process.
        /// Clients see only ErrorMessage.
        /// </summary>
        public Exception Exception { get; set; }
    }

    /// <summary>
    /// The delivery status of one recipient of a sent message.
    /// </summary>
    [DataContract]
    public class MessageStatus
    {
        [DataMember]
        public int MessageId { get; set; }

        [DataMember]
        public int RecipientId { get; set; }

        [DataMember]
        public string RecipientAddress { get; set; }

        [DataMember]
        public RecipientStatus Status { get; set; }

        /// <summary>The gateway's own status code.</summary>
        [DataMember]
        public int StatusId { get; set; }

        [DataMember]
        public DateTime DeliveryDate { get; set; }
    }

    /// <summary>
    /// A message received from a mobile user (inbox or opt-out inbox).
    /// </summary>
    [DataContract]
    public class IncomingMessage
    {
        /// <summary>
        /// Recipients starts empty. As with Message, deserialisation skips this constructor.
        /// </summary>
        public IncomingMessage()
        {
            Recipients = new List<Recipient>();
        }

        [DataMember]
        public int MessageId { get; set; }

        [DataMember]
        public string SenderId { get; set; }

        [DataMember]
        public List<Recipient> Recipients { get; set; }

        [DataMember]
        public string Channel { get; set; }

        [DataMember]
        public DateTime SendDate { get; set; }

        [DataMember]
        public string MessageType { get; set; }

        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public string Content { get; set; }
    }
}
