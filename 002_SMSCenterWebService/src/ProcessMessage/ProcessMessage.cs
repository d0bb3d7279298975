using SMSCenterWebService.AddressBook;
using SMSCenterWebService.API.AddressBook;
using System.Runtime.Serialization;

namespace SMSCenterWebService.API.ProcessMesage
{
    public enum ERecipientFromType
    {
        RecipientFromNumber,
        RecipientFromNumberCustomized,
        RecipientFromList,
        RecipientFromListRecipient
    }

    [DataContract]
    public enum EKVKKStatus
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        Permitted = 1,
        [EnumMember] 
        NotPermitted = 2,
        [EnumMember] 
        WhiteList = 4,
        [EnumMember] 
        OnlyNotBlackList = 5
    }

    [DataContract]
    public enum EIysStatus
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        Permitted = 1,
        [EnumMember] 
        NotPermitted = 2,
        [EnumMember]
        BlackList = 3,
        [EnumMember]
        WhiteList = 4
    }

    [DataContract]
    public enum EProcessMessageType
    {

        [EnumMember]
        SMS = 0,
        [EnumMember]
        UnicodeSMS = 1,
        [EnumMember]
        TurkishSMS = 2,
        [EnumMember]
        TCKimlikSMS = 3,
        [EnumMember]
        TCKimlikUnicodeSMS = 4,
        [EnumMember]
        TCKimlikTurkeyEncoding = 5,
        [EnumMember]
        VergiNoSMS = 6,
        [EnumMember]
        VergiNoUnicodeSMS = 7,
        [EnumMember]
        VergiNoTurkeyEncoding = 8,
        [EnumMember]
        MMS = 9

    }
}
