/*
 * Permission status and source enums for data-contract use; the status adds BlackList = 3 beyond
 * the three states of SEKVKKPermissionStatus.
 */
using System.Runtime.Serialization;

namespace SMSCenterWebService.API.AddressBook
{
    [DataContract]
    public enum SEPermissionStatus
    {
        [EnumMember]
        Unknown = 0,
        [EnumMember]
        Permitted = 1,
        [EnumMember] 
        NotPermitted = 2,
        [EnumMember]
        BlackList = 3
    }

    [DataContract]
    public enum SEPermissionSource
    {
        [EnumMember]
        NONE = 0,
        /// <summary>
        /// Each number here equals that of the same-named SEKVKKPermissionSource member, and gaps
        /// such as 7 or 9 stay unnamed.
        /// </summary>
        [EnumMember]
        EMAIL = 6,
        [EnumMember]
        OPTOUT_SHORTNUMBER = 8,
        [EnumMember]
        COMMERCIAL_RELATIONSHIP = 10,
        [EnumMember]
        WEB_PAGE = 11,
        [EnumMember]
        ARTISANS_AND_TRADERS = 14,
        [EnumMember]
        CALL_CENTER = 16,
        [EnumMember]
        PERMIT_REQUEST_FORM = 17,
        [EnumMember]
        FACE_TO_FACE = 18,
        [EnumMember]
        MANUAL = 20,
        [EnumMember]
        ATM = 21,
        [EnumMember]
        MOBILE_APP = 22,
        [EnumMember]
        SOCIAL_MEDIA = 23,
        /// <summary>
        /// The last two sources, 24 and 25, have no counterpart in SEKVKKPermissionSource.
        /// </summary>
        [EnumMember]
        IYS_INDIVIDUAL = 24,
        [EnumMember]
        IYS_TRADER = 25

    }
}
