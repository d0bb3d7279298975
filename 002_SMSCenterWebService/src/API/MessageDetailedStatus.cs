/*
 * Data contracts for a message's detailed status report: MessageDetailedStatus holds the message's
 * summary fields and a list of RecipientDetailedStatus entries, one for each recipient. Only
 * members marked DataMember are serialized. TotalRecipientCount is set apart from the list, so it
 * can exceed the list's length when only one page is filled.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using SMSCenterWebService.API.ProcessMesage;

namespace SMSCenterWebService
{
    /// <summary>
    /// A sent message or job with the status of each of its recipients (one page of them).
    /// </summary>
    [DataContract]
    public class MessageDetailedStatus
    {
        [DataMember]
        public string Reference { get; set; }

        [DataMember]
        public int MessageId { get; set; }

        /// <summary>Id of the message type (Context.Gateway.MessageTypes).</summary>
        [DataMember]
        public int MessageType { get; set; }

        [DataMember]
        public string FromName { get; set; }

        [DataMember]
        public DateTime CreateDate { get; set; }

        /// <summary>
        /// DateTime is a value type, so a date that is never set is sent as DateTime.MinValue
        /// rather than null.
        /// </summary>
        [DataMember]
        public DateTime SendDate { get; set; }

        [DataMember]
        public DateTime ExpireDate { get; set; }

        [DataMember]
        public bool IsPersonalized { get; set; }

        [DataMember]
        public EIysStatus IysStatus { get; set; }

        [DataMember]
        public EKVKKStatus KVKKStatus { get; set; }

        [DataMember]
        public string Subject { get; set; }

        [DataMember]
        public string Content { get; set; }

        /// <summary>
        /// This is set independently of DetailedRecipientStatus, and nothing here ties it to that
        /// list's Count.
        /// </summary>
        [DataMember]
        public int TotalRecipientCount { get; set; }

        /// <summary>
        /// This stays null until it is assigned, because the property has no initializer.
        /// </summary>
        [DataMember]
        public List<RecipientDetailedStatus> DetailedRecipientStatus { get; set; }
    }

    /// <summary>
    /// One recipient's entry in MessageDetailedStatus.DetailedRecipientStatus.
    /// </summary>
    [DataContract]
    public class RecipientDetailedStatus
    {
        [DataMember]
        public int OrderId { get; set; }

        [DataMember]
        public string Address { get; set; }

        [DataMember]
        public string FriendlyName { get; set; }

        /// <summary>Credit used for this recipient.</summary>
        [DataMember]
        public decimal Amount { get; set; }

        /// <summary>The gateway's status code.</summary>
        [DataMember]
        public int StatusId { get; set; }

        /// <summary>The status group name.</summary>
        [DataMember]
        public string Status { get; set; }

        [DataMember]
        public string RemoteStatus { get; set; }

        [DataMember]
        public DateTime StatusDate { get; set; }

        /// <summary>
        /// Like the other DateTime members, this reads DateTime.MinValue when it was never set.
        /// </summary>
        [DataMember]
        public DateTime DeliveryDate { get; set; }

        [DataMember]
        public int PartId { get; set; }

        [DataMember]
        public int PartCount { get; set; }

        [DataMember]
        public string PartText { get; set; }
    }
}
