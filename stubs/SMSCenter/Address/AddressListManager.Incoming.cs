// Stand-in for the SMS-center core: the address lists (minimal piece for the incoming services until the
// address-book part is merged: the opt-out of a mobile number and the read of a list recipient by mobile number).
using System;
using System.Collections.Generic;
using System.Linq;

namespace SMSCenter
{
    public partial class SystemContext
    {
        private SystemClasses.Address.AddressListManager addressListManager;

        public SystemClasses.Address.AddressListManager AddressListManager => addressListManager ?? (addressListManager = new SystemClasses.Address.AddressListManager());
    }
}

namespace SMSCenter.SystemClasses.Address
{
    public enum EPermissionStatus
    {
        Undefined = 0,
        OptIn = 1,
        OptOut = 2,
        OptedOut = 3,
        OptOut_WithSms = 4,
        Blacklist = 5
    }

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
        public int ListRecipientId { get; set; }

        public int UserId { get; set; }

        public string MobileNumber { get; set; }

        public EPermissionStatus PermissionStatus { get; set; }
    }

    public partial class AddressListManager
    {
        private readonly List<AddressListRecipient> recipients = new List<AddressListRecipient>();

        public AddressListRecipient AddressListRecipient_ReadByMobileNumber(int userId, string mobileNumber)
        {
            lock (recipients) return recipients.FirstOrDefault(r => r.UserId == userId && r.MobileNumber == mobileNumber);
        }

        /// <summary>Sets the permission status of the user's recipients with that number; answers how many changed.</summary>
        public int AddressListRecipient_OptOutByMobileNumber_LinkedServer(int userId, string mobileNumber, EPermissionStatus status, EPermissionSource source, string description, int messageId = 0, string sourceTable = "", DateTime processDate = default(DateTime))
        {
            int count = 0;
            lock (recipients)
            {
                foreach (var recipient in recipients.Where(r => r.UserId == userId && r.MobileNumber == mobileNumber))
                {
                    recipient.PermissionStatus = status;
                    count++;
                }
            }
            MainSystem.Context.LogWebServiceInfoFormat("ADDRESSLIST_OPTOUT user:{0} mobile:{1} status:{2} source:{3} message:{4} ({5}) -> {6} recipient(s)", userId, mobileNumber, status, source, messageId, sourceTable, count);
            return count;
        }
    }
}
