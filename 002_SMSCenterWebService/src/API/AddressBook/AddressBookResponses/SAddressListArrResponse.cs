/*
 * Data-contract reply carrying a list of SAddressList entries plus an error code and description;
 * only DataMember fields get serialized.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMSCenterWebService.API.AddressBook.AddressBookResponses
{
    [DataContract]
    public class SAddressListArrResponse
    {
        [DataMember]
        public List<SAddressList> AddressListArr;

        [DataMember]
        public int ErrorCode;

        [DataMember]
        public string ErrorDescription;
    }
}
