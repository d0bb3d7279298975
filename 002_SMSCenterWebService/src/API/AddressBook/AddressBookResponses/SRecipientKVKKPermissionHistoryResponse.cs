/*
 * Data-contract reply holding a list of SRecipientKVKKPermissionHistory records plus an error code
 * and description, each serialized as a DataMember.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMSCenterWebService.API.AddressBook.AddressBookResponses
{
    [DataContract]
    public class SRecipientKVKKPermissionHistoryResponse
    {
        [DataMember]
        public List<SRecipientKVKKPermissionHistory> KVKKPermissionHistoryArr;

        [DataMember]
        public int ErrorCode;

        [DataMember]
        public string ErrorDescription;
    }
}
