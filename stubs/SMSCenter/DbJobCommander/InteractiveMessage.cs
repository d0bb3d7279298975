// Stand-in for the SMS-center core: the recipients of SIM interactive messages (their status reported by the
// operator's ServiceBooster callback, their answers by the popup push). Kept in memory, seeded from the data file.
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using SMSCenter.DBJob.InteractiveMessage;

namespace SMSCenter
{
    public partial class SMSCenterData
    {
        [XmlArrayItem("Recipient")]
        public List<InteractiveMessageRecipient> InteractiveMessageRecipients { get; set; } = new List<InteractiveMessageRecipient>();
    }
}

namespace SMSCenter.DbJobCommander
{
    public partial class JobCommander
    {
        private InteractiveMessageProvider interactiveMessage;

        public InteractiveMessageProvider InteractiveMessage => System.Threading.LazyInitializer.EnsureInitialized(ref interactiveMessage, () => new InteractiveMessageProvider(MainSystem.Context.Data.InteractiveMessageRecipients));
    }
}

namespace SMSCenter.DBJob.InteractiveMessage
{
    public class InteractiveMessageRecipient
    {
        /// <summary>0 for a recipient that was not found.</summary>
        public int RecipientId { get; set; }

        public int InteractiveMessageId { get; set; }

        public int UserId { get; set; }

        /// <summary>The number in 10 digits (5XXXXXXXXX).</summary>
        public string Msisdn { get; set; }

        public string TransactionId { get; set; }

        public string MessageStatus { get; set; }

        public string Answer1 { get; set; }

        public string Answer2 { get; set; }

        public string Answer3 { get; set; }

        public string Answer4 { get; set; }

        internal InteractiveMessageRecipient Copy()
        {
            return (InteractiveMessageRecipient)MemberwiseClone();
        }
    }

    public class InteractiveMessageProvider
    {
        private readonly List<InteractiveMessageRecipient> recipients;

        public InteractiveMessageProvider(List<InteractiveMessageRecipient> recipients)
        {
            this.recipients = recipients;
        }

        /// <summary>The recipient of the operator transaction (an empty recipient when there is none); msisdn, when
        /// given, must match too.</summary>
        public InteractiveMessageRecipient Recipient_ReadByTransactionId(string transactionId, string msisdn)
        {
            return Read(r => r.TransactionId == transactionId && (string.IsNullOrEmpty(msisdn) || r.Msisdn == msisdn));
        }

        public InteractiveMessageRecipient Recipient_Read(int interactiveMessageId, string msisdn)
        {
            return Read(r => r.InteractiveMessageId == interactiveMessageId && r.Msisdn == msisdn);
        }

        /// <summary>Writes the recipient back; answers the number of rows updated (0 for an unknown recipient).</summary>
        public int Recipient_Update(InteractiveMessageRecipient recipient)
        {
            lock (recipients)
            {
                int index = recipients.FindIndex(r => recipient.RecipientId != 0 && r.RecipientId == recipient.RecipientId);
                if (index < 0) return 0;
                recipients[index] = recipient.Copy();
                return 1;
            }
        }

        private InteractiveMessageRecipient Read(System.Func<InteractiveMessageRecipient, bool> filter)
        {
            lock (recipients)
            {
                InteractiveMessageRecipient found = recipients.FirstOrDefault(filter);
                return found == null ? new InteractiveMessageRecipient() : found.Copy();
            }
        }
    }
}
