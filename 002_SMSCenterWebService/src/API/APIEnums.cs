/*
 * Error codes for API failures, the life cycle of a large message, and recipient delivery states.
 */
using System.Runtime.Serialization;

namespace ZenneNia.API
{
    /// <summary>
    /// Values are set explicitly and are not in order; each one is the code carried by an
    /// APIException.
    /// </summary>
    public enum APIError
    {
        Unknown = 0,

        SessionIdExpired = 1,

        UserAuthError = 2,

        UserAccountSuspended = 3,

        UserRejected = 4,

        XmlEmptyError = 5,

        XmlDocumentError = 6,

        XmlNodeMissing = 7,

        XmlNodeValue = 8,

        UnknownCommand = 9,

        BadZipData = 10,

        MissingActionNode = 1000,

        CreditException = 1001,

        UnknownSenderId = 1002,
        
        RalrovanServiceInnerException = 1003,

        UnsupportedInnerNodeAmount = 1004,

        RalrovanServiceAuthenticationError = 1005,

        ListNameAlreadyExist = 20,

        UnauthorizedPermissionDb = 21,

        ApiUsageDisabled = 22,

        UnexpectedError = 999,
    }

    /// <summary>
    /// Goes from Created to Completing, then to Completed or Error in ConcatLargeMessageAndSave;
    /// ReadLargeMessageCompleteStatus returns these as plain numbers.
    /// </summary>
    public enum ELargeMessageStatus
    {
        Created = 0,
        Completing = 1,
        Completed = 2,
        Error = 3
    }

    /// <summary>
    /// Serialized as a data contract; each member is marked so it appears in the contract.
    /// </summary>
    [DataContract]
    public enum RecipientStatus
    {
        [EnumMember]
        NotFound = -1,
        [EnumMember]
        Delivered = 0,
        [EnumMember]
        Error = 1,
        [EnumMember]
        Waiting = 2
    }


}
