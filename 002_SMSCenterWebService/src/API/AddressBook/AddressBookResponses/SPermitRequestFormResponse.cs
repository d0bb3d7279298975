/*
 * Data-contract reply holding a list of SPermitRequestForm entries plus an error code and
 * description, all exposed as DataMember fields.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SMSCenterWebService.API.AddressBook.AddressBookResponses
{
    [DataContract]
    public class SPermitRequestFormResponse
    {
        [DataMember]
        public List<SPermitRequestForm> PermitRequestForms;

        [DataMember]
        public int ErrorCode;

        [DataMember]
        public string ErrorDescription;
    }
}
