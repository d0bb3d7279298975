/*
 * Data-contract reply holding a list of SRecipientPermissionHistory records plus an error code and
 * description, each field serialized as a DataMember.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMSCenterWebService.API.AddressBook.AddressBookResponses
{
    [DataContract]
    public class SRecipientPermissionHistoryResponse
    {
        [DataMember]
        public List<SRecipientPermissionHistory> PermissionHistoryArr;

        [DataMember]
        public int ErrorCode;

        [DataMember]
        public string ErrorDescription;
    }
}
