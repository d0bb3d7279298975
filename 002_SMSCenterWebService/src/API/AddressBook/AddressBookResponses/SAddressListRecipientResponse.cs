/*
 * Data-contract reply wrapping one SAddressListRecipient together with an error code and
 * description, all three fields marked for serialization.
 */
using System.Runtime.Serialization;

namespace SMSCenterWebService.API.AddressBook.AddressBookResponses
{
    [DataContract]
    public class SAddressListRecipientResponse
    {
        [DataMember]
        public SAddressListRecipient Recipient;

        [DataMember]
        public int ErrorCode;

        [DataMember]
        public string ErrorDescription;
    }
}
