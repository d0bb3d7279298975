/*
 * Error codes numbered 1 to 15 with none at 0, so default(ErrorCode) is an unnamed value that
 * matches no listed code.
 */
namespace ZenneNia.SimpleWebService
{
    public enum ErrorCode
    {
        UserPassWordError = 1,
        QuotaError = 2,
        ActionError = 3,
        XmlEmtyError = 4,
        XmlTypeError = 5,
        OrignatorError = 6,
        MsgIdError = 7,
        DateRaportEmty = 8,
        DateError = 9,
        SMSNotSendError = 10,
        UnknowError = 11,
        AutError = 12,
        UserNotFound = 13,
        NeedDataError = 14,
        UserAllreadyExist = 15
    }
}
