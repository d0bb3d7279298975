/*
 * Data-contract reply holding a list of SAddressListRecipient_IYSOrgActivationDetails records, an
 * error code and description, and a TotalCount integer, each field marked DataMember.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMSCenterWebService.API.AddressBook.AddressBookResponses
{
    [DataContract]
    public class SRecipientAddressListIYSLogHistory
    {
        [DataMember]
        public List<SAddressListRecipient_IYSOrgActivationDetails> IYSOrgHistoryList;      

        [DataMember]
        public int ErrorCode;

        [DataMember]
        public string ErrorDescription;

        [DataMember]
        public int TotalCount;
    }
}
