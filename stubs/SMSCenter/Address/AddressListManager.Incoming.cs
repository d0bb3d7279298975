// Stand-in for the SMS-center core: the address lists (minimal piece for the incoming services until the
// address-book part is merged: the permission sources, the opt-out of a mobile number and the read of a list
// recipient by mobile number, on the recipients of AddressListManager.Pending.cs).
using System;
using System.Linq;

namespace SMSCenter.SystemClasses.Address
{
    public enum EPermissionSource
    {
        Undefined = 0,
        API = 1,
        RecipientMessage = 8,
        Ralrovan_SMS = 9,
        IYS = 24
    }

    public partial class AddressListRecipient
    {
        public int ListRecipientId => RecipientId;

        public EPermissionStatus PermissionStatus { get; set; }
    }

    public partial class AddressListManager
    {
        public AddressListRecipient AddressListRecipient_ReadByMobileNumber(int userId, string mobileNumber)
        {
            return ListRecipientsOf(userId).FirstOrDefault(r => r.MobileNumber == mobileNumber);
        }

        /// <summary>Sets the permission status of the user's recipients with that number; answers how many changed.</summary>
        public int AddressListRecipient_OptOutByMobileNumber_LinkedServer(int userId, string mobileNumber, EPermissionStatus status, EPermissionSource source, string description, int messageId = 0, string sourceTable = "", DateTime processDate = default(DateTime))
        {
            int count = 0;
            foreach (var recipient in ListRecipientsOf(userId).Where(r => r.MobileNumber == mobileNumber))
            {
                recipient.PermissionStatus = status;
                count++;
            }
            MainSystem.Context.LogWebServiceInfoFormat("ADDRESSLIST_OPTOUT user:{0} mobile:{1} status:{2} source:{3} message:{4} ({5}) -> {6} recipient(s)", userId, mobileNumber, status, source, messageId, sourceTable, count);
            return count;
        }
    }
}
