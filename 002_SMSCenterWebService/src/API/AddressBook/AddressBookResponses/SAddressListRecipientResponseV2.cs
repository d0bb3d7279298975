/*
 * Data-contract reply wrapping one SAddressListRecipientV2 together with an error code and
 * description, all three fields marked for serialization.
 */
using System.Runtime.Serialization;

namespace SMSCenterWebService.API.AddressBook.AddressBookResponses
{
    [DataContract]
    public class SAddressListRecipientResponseV2
    {
        [DataMember]
        public SAddressListRecipientV2 Recipient;

        [DataMember]
        public int ErrorCode;

        [DataMember]
        public string ErrorDescription;
    }
}
