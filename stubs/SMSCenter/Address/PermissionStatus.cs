// Stand-in for the SMS-center core: the IYS (commercial message permission) and KVKK (personal data) permission statuses.
namespace SMSCenter.SystemClasses.Address
{
    public enum EPermissionStatus
    {
        Undefined = 0,
        OptIn = 1,
        OptOut = 2,
        OptedOut = 3,
        OptOut_WithSms = 4,
        Blacklist = 5,
        FormActivation = 6,
        FormDeactivation = 7,
        FormSent = 8,
        NotPermitted = 9,
        IYSMesajGonderimizinedir = 10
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
