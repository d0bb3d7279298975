// Stand-in for the SMS-center core: the log of the consents the core hands to IYS (the national commercial message
// permission system) for a user's recipients.
using System;
using SMSCenter.SystemClasses.Address;

namespace SMSCenter.IYSOrg
{
    public enum EAddressListRecipientIYSOrgActivationDetailStatus
    {
        Waiting = 0,
        Sent = 1,
        Succeeded = 2,
        Failed = 3
    }

    public class IYSOrgActivationDetails
    {
        public int UserId { get; set; }

        public int ListRecipientId { get; set; }

        public EAddressListRecipientIYSOrgActivationDetailStatus Status { get; set; }

        /// <summary>IYS consent type: MESAJ, ARAMA or EPOSTA.</summary>
        public string ConsentType { get; set; }

        /// <summary>The number (+90...) or e-mail address.</summary>
        public string ContactDetail { get; set; }

        /// <summary>IYS consent status asked for: ONAY or RET.</summary>
        public string ConsentRequest { get; set; }

        public EPermissionSource ConsentSource { get; set; }

        public DateTime? ConsentTimestamp { get; set; }

        public string TransactionId { get; set; }

        public string RequestStatus { get; set; }

        public DateTime? CreationDate { get; set; }

        public string ConsentApplicationResponse { get; set; }

        public string Description { get; set; }
    }
}
