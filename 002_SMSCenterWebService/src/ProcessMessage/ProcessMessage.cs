/*
 * Enums that classify how recipients are given, the two permission-check statuses and the type of
 * message sent. Only ERecipientFromType lacks data-contract attributes and explicit numbers.
 */
using System.Runtime.Serialization;

namespace SMSCenterWebService.API.ProcessMesage
{
    public enum ERecipientFromType
    {
        /// <summary>
        /// Implicit numbering gives 0 to 3 in declaration order, so reordering these members
        /// changes their values.
        /// </summary>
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
        /// <summary>
        /// EKVKKStatus skips 3, so WhiteList keeps the value 4 that EIysStatus.WhiteList also uses.
        /// </summary>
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

        /// <summary>
        /// Types come in threes (plain, UNICODE, TURKCE) for each prefix, with MMS last at 9.
        /// </summary>
        [EnumMember]
        SMS = 0,
        [EnumMember]
        UNICODE_SMS = 1,
        [EnumMember]
        TURKCE_SMS = 2,
        [EnumMember]
        TCKIMLIK_SMS = 3,
        [EnumMember]
        TCKIMLIK_UNICODE_SMS = 4,
        [EnumMember]
        TCKIMLIK_TURKCE_SMS = 5,
        [EnumMember]
        VERGINO_SMS = 6,
        [EnumMember]
        VERGINO_UNICODE_SMS = 7,
        [EnumMember]
        VERGINO_TURKCE_SMS = 8,
        [EnumMember]
        MMS = 9

    }
}
