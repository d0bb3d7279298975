// Stand-in for the SMS-center core: reading the recipients of address lists for the job commander.
using System.Collections.Generic;
using System.Linq;
using SMSCenter.DbJobCommander;

namespace SMSCenter.SystemClasses.Address
{
    public partial class AddressListManager
    {
        /// <summary>The recipients of one of the user's address lists.</summary>
        public IEnumerable<DBJobRecipient> GetListRecipients(int userId, int listId)
        {
            return ListRecipientsOf(userId).Where(r => r.ListId == listId).Select(ToJobRecipient).ToList();
        }

        /// <summary>The user's address list recipients with those ids.</summary>
        public IEnumerable<DBJobRecipient> GetListRecipientsById(int userId, IEnumerable<int> recipientIds)
        {
            var ids = new HashSet<int>(recipientIds);
            return ListRecipientsOf(userId).Where(r => ids.Contains(r.ListRecipientId)).Select(ToJobRecipient).ToList();
        }

        private static DBJobRecipient ToJobRecipient(AddressListRecipient recipient)
        {
            return new DBJobRecipient { Address = recipient.MobilePhone, FriendlyName = (recipient.Name + " " + recipient.Surname).Trim() };
        }
    }
}
