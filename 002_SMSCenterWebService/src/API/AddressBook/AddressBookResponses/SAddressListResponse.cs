/*
 * Data-contract reply wrapping a single SAddressList together with an error code and description,
 * each serialized as a DataMember.
 */
using System.Runtime.Serialization;

namespace SMSCenterWebService.API.AddressBook.AddressBookResponses
{
    [DataContract]
    public class SAddressListResponse
    {
        [DataMember]
        public SAddressList AddressList;

        [DataMember]
        public int ErrorCode;

        [DataMember]
        public string ErrorDescription;
    }
}
