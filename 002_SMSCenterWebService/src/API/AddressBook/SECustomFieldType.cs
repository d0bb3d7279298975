/*
 * Custom field kinds, numbered from 1, so the default value 0 names none.
 */
using System.Runtime.Serialization;

namespace SMSCenterWebService.API.AddressBook
{
    [DataContract]
    public enum SECustomFieldType
    {
        [EnumMember]
        TEXT = 1,
        [EnumMember]
        NUMBER = 2,
        [EnumMember]
        DATE = 3
    }
}
