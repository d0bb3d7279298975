/*
 * Data-contract record for one recipient, carrying an address, a friendly name and content of its
 * own, all serialized.
 */
using System;
using System.Runtime.Serialization;

namespace SMSCenterWebService.API
{
    [Serializable, DataContract]
    public class CustomizedRecipient
    {
        [DataMember]
        public string Address { get; set; }
        [DataMember]
        public string FriendlyName { get; set; }
        [DataMember]
        public string Content { get; set; }
    }
}
