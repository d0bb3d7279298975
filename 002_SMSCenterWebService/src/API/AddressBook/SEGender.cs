/*
 * Gender values 0 to 2, carrying no data-contract attributes.
 */
namespace SMSCenterWebService.API.AddressBook
{
    public enum SEGender
    {
        Male = 0,
        Female = 1,
        Unknown = 2
    }
}
