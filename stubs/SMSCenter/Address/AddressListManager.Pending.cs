// Stand-in for the SMS-center core: address lists. TEMPORARY minimal part until the address-book stand-in lands
// (it defines AddressListManager, AddressListRecipient and Context.AddressListManager); drop this file then.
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
    public partial class AddressListRecipient
    {
        public int RecipientId { get; set; }

        public int ListId { get; set; }

        public int UserId { get; set; }

        public string MobileNumber { get; set; }

        public string Name { get; set; }

        public string Surname { get; set; }
    }

    public partial class AddressListManager
    {
        public List<AddressListRecipient> Recipients { get; } = new List<AddressListRecipient>();

        private IEnumerable<AddressListRecipient> ListRecipientsOf(int userId)
        {
            lock (Recipients) return Recipients.Where(r => r.UserId == userId).ToList();
        }
    }
}
