/*
 * Data-contract reply wrapping one SAddressListRecipientV3 together with an error code and
 * description, all three fields marked for serialization.
 */
using System.Runtime.Serialization;

namespace SMSCenterWebService.API.AddressBook.AddressBookResponses
{
    [DataContract]
    public class SAddressListRecipientResponseV3
    {
        [DataMember]
        public SAddressListRecipientV3 Recipient;

        [DataMember]
        public int ErrorCode;

        [DataMember]
        public string ErrorDescription;
    }
}
