using System.Runtime.Serialization;

namespace SMSCenterWebService.AddressBook.DTO
{
    /// <summary>
    /// Both members are required, so a payload missing either one fails deserialization.
    /// </summary>
    [DataContract]
    public class SPermitRequestFormRecipientCustomField
    {
        /// <summary>
        /// Müşteri özel alan id si
        /// </summary>
        [DataMember(IsRequired = true)]
        public int CustomFieldId { get; set; }
        /// <summary>
        /// Müşteri özel 
        /// </summary>
        [DataMember(IsRequired = true)]
        public string CustomFieldValue { get; set; }
    }
}
