/*
 * Data-contract reply holding a list of SAddressListRecipientCustom_V2 records, a TotalCount
 * integer, and an error code and description, every field marked DataMember.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMSCenterWebService.API.AddressBook.AddressBookResponses
{
    [DataContract]
    public class SRecipientPermissionHistoryArrResponse_V2
    {
        [DataMember]
        public List<SAddressListRecipientCustom_V2> RecipientArr;

        [DataMember]
        public int TotalCount;

        [DataMember]
        public int ErrorCode;

        [DataMember]
        public string ErrorDescription;
    }
}
