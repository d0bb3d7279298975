// Stand-in for the SMS-center core: the IYS (commercial message permission) and KVKK (personal data) permission statuses.
// The web service converts these to and from its own SEPermissionStatus / SEKVKKPermissionStatus by number
// (Unknown 0, Permitted 1, NotPermitted 2, BlackList 3), so the first four values keep those numbers. A channel's
// permission given or taken on a form is recorded as an opt-in or an opt-out, so those names share the numbers of
// OptIn and OptOut; the kinds of opt-out (OptedOut, OptOut_WithSms, NotPermitted) are stored as OptOut.
namespace SMSCenter.SystemClasses.Address
{
    public enum EPermissionStatus
    {
        Undefined = 0,
        OptIn = 1,
        OptOut = 2,
        Blacklist = 3,
        FormSent = 4,
        IYSMesajGonderimizinedir = 5,
        OptedOut = 6,
        OptOut_WithSms = 7,
        NotPermitted = 8,
        FormActivation = OptIn,
        FormDeactivation = OptOut
    }

    public enum EKVKKPermissionStatus
    {
        Undefined = 0,
        OptIn = 1,
        OptOut = 2,
        FormSent = 3,
        IletisimBilgiKVKK = 4,
        BelirtilmemisKVKKKapsaminda = 5
    }
}
