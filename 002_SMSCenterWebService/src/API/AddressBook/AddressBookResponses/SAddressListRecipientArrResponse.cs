/*
 * Data-contract reply carrying a list of SAddressListRecipient entries, a TotalCount integer, and
 * an error code and description, each marked DataMember.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMSCenterWebService.API.AddressBook.AddressBookResponses
{
    [DataContract]
    public class SAddressListRecipientArrResponse
    {
        [DataMember]
        public List<SAddressListRecipient> RecipientArr;

        [DataMember]
        public int TotalCount;

        [DataMember]
        public int ErrorCode;

        [DataMember]
        public string ErrorDescription;
    }
}
