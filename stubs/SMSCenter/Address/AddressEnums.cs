// Stand-in for the SMS-center core: the permission sources and the small status enums of the address book.
// The web service converts its SEPermissionSource / SEKVKKPermissionSource to these by number and by name, and
// back by number, so every web-service name is here with the same number. The core's own sources share the
// number of the web-service source they are shown as (an API call gives no source of its own: NONE; an opt-out
// message to a short number: OPTOUT_SHORTNUMBER; a consent reported by IYS: IYS_INDIVIDUAL).
namespace SMSCenter.SystemClasses.Address
{
    public enum EPermissionSource
    {
        NONE = 0,
        EMAIL = 6,
        OPTOUT_SHORTNUMBER = 8,
        COMMERCIAL_RELATIONSHIP = 10,
        WEB_PAGE = 11,
        ARTISANS_AND_TRADERS = 14,
        CALL_CENTER = 16,
        PERMIT_REQUEST_FORM = 17,
        FACE_TO_FACE = 18,
        MANUAL = 20,
        ATM = 21,
        MOBILE_APP = 22,
        SOCIAL_MEDIA = 23,
        IYS_INDIVIDUAL = 24,
        IYS_TRADER = 25,
        Undefined = NONE,
        API = NONE,
        RecipientMessage = OPTOUT_SHORTNUMBER,
        Ralrovan_SMS = OPTOUT_SHORTNUMBER,
        IYS = IYS_INDIVIDUAL
    }

    public enum EKVKKPermissionSource
    {
        NONE = 0,
        EMAIL = 6,
        OPTOUT_SHORTNUMBER = 8,
        COMMERCIAL_RELATIONSHIP = 10,
        WEB_PAGE = 11,
        ARTISANS_AND_TRADERS = 14,
        CALL_CENTER = 16,
        PERMIT_REQUEST_FORM = 17,
        FACE_TO_FACE = 18,
        MANUAL = 20,
        ATM = 21,
        MOBILE_APP = 22,
        SOCIAL_MEDIA = 23,
        Undefined = NONE,
        API = NONE
    }

    /// <summary>Whether an opt-out / opt-in by number or e-mail applies to a channel.</summary>
    public enum SESetStatus
    {
        NotSet = 0,
        Set = 1
    }

    /// <summary>A channel of a recipient as the web service shows it.</summary>
    public enum SEActiveStatus
    {
        Passive = 0,
        Active = 1
    }

    /// <summary>A recipient's IYS status as the web service shows it (same numbers as EPermissionStatus).</summary>
    public enum SEIYSStatus
    {
        Unknown = 0,
        Permitted = 1,
        NotPermitted = 2,
        BlackList = 3,
        FormSent = 4,
        IYSMesajGonderimizinedir = 5
    }
}
