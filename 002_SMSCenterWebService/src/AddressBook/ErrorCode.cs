namespace SMSCenterWebService.AddressBook
{
    /// <summary>The ErrorCode of the address book's WCF answers when no APIException gives one.</summary>
    public enum ErrorCode
    {
        /// <summary>
        /// ErrOk is zero, so a field left at its default value reads as success.
        /// </summary>
        ErrOk = 0,
        ErrUnknown = 1
    }
}
