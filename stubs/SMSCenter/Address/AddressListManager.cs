// Stand-in for the SMS-center core: the address book (Context.AddressListManager). The real core keeps it in its
// database; this one keeps lists, recipients, their contact data, custom fields, permission and KVKK histories and
// the IYS consent log in memory, and answers every call from what earlier calls stored.
using System;
using System.Collections.Generic;
using System.Linq;
using SMSCenter.IYSOrg;

namespace SMSCenter
{
    public partial class SystemContext
    {
        private SystemClasses.Address.AddressListManager addressListManager;

        public SystemClasses.Address.AddressListManager AddressListManager => System.Threading.LazyInitializer.EnsureInitialized(ref addressListManager, () => new SystemClasses.Address.AddressListManager());
    }
}

namespace SMSCenter.SystemClasses.Address
{
    public partial class AddressListManager
    {
        private readonly object sync = new object();
        private readonly List<AddressList> lists = new List<AddressList>();
        private readonly List<AddressListRecipient> recipients = new List<AddressListRecipient>();
        private readonly Dictionary<int, AddressListRecipientContact> contacts = new Dictionary<int, AddressListRecipientContact>();
        private readonly List<AddressListCustomField> customFields = new List<AddressListCustomField>();
        private readonly List<AddressListRecipientCustomField> customFieldValues = new List<AddressListRecipientCustomField>();
        private readonly List<RecipientPermissionHistory> permissionHistory = new List<RecipientPermissionHistory>();
        private readonly List<RecipientKVKKPermissionHistory> kvkkPermissionHistory = new List<RecipientKVKKPermissionHistory>();
        private readonly List<IYSOrgActivationDetails> iysLog = new List<IYSOrgActivationDetails>();
        private readonly Dictionary<string, EPermissionStatus> numberPermissions = new Dictionary<string, EPermissionStatus>();
        private readonly Dictionary<string, EKVKKPermissionStatus> numberKVKKPermissions = new Dictionary<string, EKVKKPermissionStatus>();
        private int lastListId = 100;
        private int lastListRecipientId = 10000;
        private int lastCustomFieldId = 500;
        private int lastPermissionId = 0;
        private int lastKVKKPermissionId = 0;

        #region Lists

        /// <summary>How many of the user's lists have that name.</summary>
        public int AddressList_GetNameCount_ByUserId(int userId, string listName)
        {
            lock (sync) return lists.Count(l => l.UserId == userId && string.Equals(l.ListName, listName, StringComparison.OrdinalIgnoreCase));
        }

        public AddressList AddressList_Create(AddressList list)
        {
            lock (sync)
            {
                AddressList stored = list.Clone();
                stored.ListId = ++lastListId;
                stored.CreateDate = DateTime.Now;
                stored.UpdateDate = DateTime.MinValue;
                lists.Add(stored);
                return Snapshot(stored);
            }
        }

        /// <summary>The user's groups (lists that hold sub-lists).</summary>
        public IEnumerable<AddressList> AddressList_GetGroupListByUser(int userId)
        {
            lock (sync) return lists.Where(l => l.UserId == userId && l.HasSubList).Select(Snapshot).ToList();
        }

        /// <summary>The list, or an empty list (ListId 0) when there is none with that id.</summary>
        public AddressList AddressList_Read(int listId)
        {
            lock (sync)
            {
                AddressList list = lists.FirstOrDefault(l => l.ListId == listId);
                return list == null ? new AddressList() : Snapshot(list);
            }
        }

        public AddressList AddressList_ReadByName(string listName, int userId)
        {
            lock (sync)
            {
                AddressList list = lists.FirstOrDefault(l => l.UserId == userId && string.Equals(l.ListName, listName, StringComparison.OrdinalIgnoreCase));
                return list == null ? new AddressList() : Snapshot(list);
            }
        }

        /// <summary>The list when it is the user's, else an empty list.</summary>
        public AddressList AddressList_ReadByUserId(int listId, int userId)
        {
            lock (sync)
            {
                AddressList list = lists.FirstOrDefault(l => l.ListId == listId && l.UserId == userId);
                return list == null ? new AddressList() : Snapshot(list);
            }
        }

        /// <summary>Deletes the list with its recipients and custom fields; answers the number of lists deleted.</summary>
        public int AddressList_Delete(int listId)
        {
            lock (sync)
            {
                int count = lists.RemoveAll(l => l.ListId == listId);
                if (count == 0) return 0;
                foreach (AddressListRecipient recipient in recipients.Where(r => r.ListId == listId).ToList())
                {
                    RemoveRecipient(recipient.ListRecipientId);
                    contacts.Remove(recipient.ListRecipientId);
                }
                List<int> fieldIds = customFields.Where(f => f.ListId == listId).Select(f => f.CustomFieldId).ToList();
                customFields.RemoveAll(f => fieldIds.Contains(f.CustomFieldId));
                customFieldValues.RemoveAll(v => fieldIds.Contains(v.CustomFieldId));
                return count;
            }
        }

        public int AddressList_UpdateNameComment(int listId, string listName, string listComment)
        {
            lock (sync)
            {
                AddressList list = lists.FirstOrDefault(l => l.ListId == listId);
                if (list == null) return 0;
                list.ListName = listName;
                list.ListComment = listComment;
                list.UpdateDate = DateTime.Now;
                return 1;
            }
        }

        /// <summary>The user's lists that hold recipients: neither a group nor the parent of another list.</summary>
        public IEnumerable<AddressList> AddressList_GetLeafListByUser(int userId)
        {
            lock (sync) return lists.Where(l => l.UserId == userId && !l.HasSubList && !lists.Any(c => c.ParentId == l.ListId)).Select(Snapshot).ToList();
        }

        public IEnumerable<AddressList> AddressList_GetAllListByUser(int userId)
        {
            lock (sync) return lists.Where(l => l.UserId == userId).Select(Snapshot).ToList();
        }

        /// <summary>The lists the recipient is in.</summary>
        public IEnumerable<AddressList> AddressList_GetRecipientAddressLists(int listRecipientId)
        {
            lock (sync)
            {
                var listIds = recipients.Where(r => r.ListRecipientId == listRecipientId).Select(r => r.ListId).ToList();
                return lists.Where(l => listIds.Contains(l.ListId)).Select(Snapshot).ToList();
            }
        }

        /// <summary>Counts the list's recipients again (all, IYS-permitted, KVKK-permitted).</summary>
        public int AddressList_UpdateActiveRecipientCount(int listId)
        {
            return AddressList_UpdateActiveRecipientCount(listId.ToString());
        }

        /// <summary>The same for a comma-separated list of list ids; answers how many lists were counted.</summary>
        public int AddressList_UpdateActiveRecipientCount(string listIds)
        {
            lock (sync)
            {
                List<int> ids = SplitIds(listIds);
                List<AddressList> counted = lists.Where(l => ids.Contains(l.ListId)).ToList();
                counted.ForEach(CountRecipients);
                return counted.Count;
            }
        }

        /// <summary>Sets the IYS status of every recipient of the lists (comma-separated ids) of the user; answers how many changed.</summary>
        public int AddressListPermissionActivationHistory_ActivateAddressList(int activationId, string listIds, int userId, EPermissionStatus status, EPermissionSource source, string description)
        {
            lock (sync)
            {
                List<int> ids = SplitIds(listIds).Where(id => lists.Any(l => l.ListId == id && l.UserId == userId)).ToList();
                int count = 0;
                foreach (AddressListRecipient recipient in recipients.Where(r => ids.Contains(r.ListId)))
                {
                    if (recipient.PermissionStatus == status) continue;
                    SetPermission(recipient, userId, status, source, description, DateTime.Now, "AddressList:" + recipient.ListId);
                    count++;
                }
                return count;
            }
        }

        /// <summary>Sets the KVKK status of every recipient of the lists of the user; answers how many changed.</summary>
        public int AddressListKVKKPermissionActivationHistory_ActivateAddressList(int activationId, string listIds, int userId, EKVKKPermissionStatus status, EKVKKPermissionSource source, string description)
        {
            lock (sync)
            {
                List<int> ids = SplitIds(listIds).Where(id => lists.Any(l => l.ListId == id && l.UserId == userId)).ToList();
                int count = 0;
                foreach (AddressListRecipient recipient in recipients.Where(r => ids.Contains(r.ListId)))
                {
                    if (recipient.KVKKPermissionStatus == status) continue;
                    SetKVKKPermission(recipient, userId, status, source, description, DateTime.Now, "AddressList:" + recipient.ListId);
                    count++;
                }
                return count;
            }
        }

        #endregion

        #region Recipients

        /// <summary>Stores the recipient in the list under a new id.</summary>
        public AddressListRecipient AddressListRecipient_Create(AddressListRecipient recipient, int listId)
        {
            lock (sync)
            {
                AddressListRecipient stored = recipient.Clone();
                stored.ListRecipientId = ++lastListRecipientId;
                stored.ListId = listId;
                stored.FixedMobilePhone = FixedNumber(string.IsNullOrEmpty(recipient.FixedMobilePhone) ? recipient.MobilePhone : recipient.FixedMobilePhone);
                stored.CreateDate = DateTime.Now;
                stored.UpdateDate = DateTime.MinValue;
                EmptyTextColumns(stored);
                recipients.Add(stored);
                return stored.Clone();
            }
        }

        /// <summary>The recipient, or null when there is none with that id.</summary>
        public AddressListRecipient AddressListRecipient_Read(int listRecipientId)
        {
            lock (sync)
            {
                AddressListRecipient recipient = recipients.FirstOrDefault(r => r.ListRecipientId == listRecipientId);
                return recipient == null ? null : recipient.Clone();
            }
        }

        /// <summary>The user's (first) recipient with that number, or an empty recipient (ListRecipientId 0).</summary>
        public AddressListRecipient AddressListRecipient_ReadByMobileNumber(int userId, string mobileNumber)
        {
            lock (sync)
            {
                AddressListRecipient recipient = RecipientsByNumber(userId, mobileNumber).FirstOrDefault();
                return recipient == null ? new AddressListRecipient() : recipient.Clone();
            }
        }

        /// <summary>The user's (first) recipient with that e-mail address, or an empty recipient.</summary>
        public AddressListRecipient AddressListRecipient_ReadByEmailAddress(int userId, string email)
        {
            lock (sync)
            {
                AddressListRecipient recipient = RecipientsByEmail(userId, email).FirstOrDefault();
                return recipient == null ? new AddressListRecipient() : recipient.Clone();
            }
        }

        /// <summary>
        /// Writes the recipient's properties (names, numbers, identity, gender, birth date, statuses, description).
        /// The core's procedure writes five rows per recipient (the recipient and its four permission rows) and
        /// answers the rows written; callers divide by five.
        /// </summary>
        public int AddressListRecipient_UpdateProperties(AddressListRecipient recipient)
        {
            lock (sync)
            {
                AddressListRecipient stored = recipients.FirstOrDefault(r => r.ListRecipientId == recipient.ListRecipientId);
                if (stored == null) return 0;
                stored.Name = recipient.Name;
                stored.Surname = recipient.Surname;
                stored.MobilePhone = recipient.MobilePhone;
                stored.FixedMobilePhone = FixedNumber(string.IsNullOrEmpty(recipient.FixedMobilePhone) ? recipient.MobilePhone : recipient.FixedMobilePhone);
                stored.Email = recipient.Email;
                stored.TcKimlik = recipient.TcKimlik;
                stored.VergiNo = recipient.VergiNo;
                stored.Gender = recipient.Gender;
                stored.Birthdate = recipient.Birthdate;
                stored.PermissionStatus = recipient.PermissionStatus;
                stored.KVKKPermissionStatus = recipient.KVKKPermissionStatus;
                stored.Description = recipient.Description;
                stored.UpdateDate = DateTime.Now;
                EmptyTextColumns(stored);
                return 5;
            }
        }

        public int AddressListRecipient_UpdateIsActiveAddress(int listRecipientId, bool isActiveSms, bool isActiveMail, bool isActiveMms, bool isActiveIvr, bool isActivePush, bool isActiveWhatsapp, bool isActiveCallCenter)
        {
            lock (sync)
            {
                AddressListRecipient stored = recipients.FirstOrDefault(r => r.ListRecipientId == listRecipientId);
                if (stored == null) return 0;
                stored.IsActiveSms = isActiveSms;
                stored.IsActiveMail = isActiveMail;
                stored.IsActiveMms = isActiveMms;
                stored.IsActiveIvr = isActiveIvr;
                stored.IsActivePush = isActivePush;
                stored.IsActiveWhatsapp = isActiveWhatsapp;
                stored.IsActiveCallCenter = isActiveCallCenter;
                stored.UpdateDate = DateTime.Now;
                return 1;
            }
        }

        /// <summary>Deletes the recipient and its custom field values (its contact row is deleted on its own).</summary>
        public int AddressListRecipient_Delete(int listRecipientId, int userId)
        {
            lock (sync) return RemoveRecipient(listRecipientId);
        }

        public int AddressListRecipient_MoveRecipientToList(int listRecipientId, int listId)
        {
            lock (sync)
            {
                AddressListRecipient stored = recipients.FirstOrDefault(r => r.ListRecipientId == listRecipientId);
                if (stored == null || !lists.Any(l => l.ListId == listId)) return 0;
                stored.ListId = listId;
                stored.UpdateDate = DateTime.Now;
                return 1;
            }
        }

        /// <summary>A page (from 1) of the list's recipients, optionally those whose name, number or e-mail holds the filter text.</summary>
        public List<AddressListRecipient> AddressListRecipient_GetListPageable(int listId, int userId, int pageId, int pageSize, string filter, out int totalCount, bool calculateTotalCount)
        {
            lock (sync)
            {
                var found = recipients.Where(r => r.ListId == listId && (string.IsNullOrEmpty(filter) || Contains(r.Name, filter) || Contains(r.Surname, filter) || Contains(r.MobilePhone, filter) || Contains(r.Email, filter))).OrderBy(r => r.ListRecipientId).ToList();
                totalCount = calculateTotalCount ? found.Count : 0;
                return Page(found, pageId, pageSize).Select(r => r.Clone()).ToList();
            }
        }

        #endregion

        #region Permissions by number and e-mail

        /// <summary>
        /// Sets the IYS status of the number for the user: every recipient of the user with that number gets it, with a
        /// history row, and the number's own status is kept for numbers that are in no list. Answers how many recipients changed.
        /// </summary>
        public int AddressListRecipient_OptOutByMobileNumber_LinkedServer(int userId, string mobileNumber, EPermissionStatus status, EPermissionSource source, string description, int messageId = 0, string sourceTable = "", DateTime processDate = default(DateTime))
        {
            lock (sync)
            {
                status = StoredStatus(status);
                numberPermissions[NumberKey(userId, mobileNumber)] = status;
                string responseText = messageId == 0 ? sourceTable : sourceTable + ":" + messageId;
                int count = 0;
                foreach (AddressListRecipient recipient in RecipientsByNumber(userId, mobileNumber).ToList())
                {
                    if (recipient.PermissionStatus == status) continue;
                    SetPermission(recipient, userId, status, source, description, processDate == default(DateTime) ? DateTime.Now : processDate, responseText);
                    count++;
                }
                return count;
            }
        }

        /// <summary>The same for the KVKK status.</summary>
        public int AddressListRecipient_KVKKOptOutByMobileNumber_LinkedServer(int userId, string mobileNumber, EKVKKPermissionStatus status, EKVKKPermissionSource source, string description, int messageId = 0, string sourceTable = "", DateTime processDate = default(DateTime))
        {
            lock (sync)
            {
                numberKVKKPermissions[NumberKey(userId, mobileNumber)] = status;
                string responseText = messageId == 0 ? sourceTable : sourceTable + ":" + messageId;
                int count = 0;
                foreach (AddressListRecipient recipient in RecipientsByNumber(userId, mobileNumber).ToList())
                {
                    if (recipient.KVKKPermissionStatus == status) continue;
                    SetKVKKPermission(recipient, userId, status, source, description, processDate == default(DateTime) ? DateTime.Now : processDate, responseText);
                    count++;
                }
                return count;
            }
        }

        /// <summary>Opts the number out of the channels marked Set (and its IYS status to OptOut); answers how many recipients changed.</summary>
        public int AddressListRecipient_MobileOptOut(int userId, string mobileNumber, SESetStatus sms, SESetStatus ivr, SESetStatus push, SESetStatus whatsapp, SESetStatus callCenter, SESetStatus email, EPermissionSource source, DateTime? permissionDate, string description)
        {
            return MobilePermission(userId, mobileNumber, false, sms, ivr, push, whatsapp, callCenter, email, source, permissionDate, description);
        }

        /// <summary>Opts the number in to the channels marked Set (and its IYS status to OptIn); answers how many recipients changed.</summary>
        public int AddressListRecipient_MobileOptIn(int userId, string mobileNumber, SESetStatus sms, SESetStatus ivr, SESetStatus push, SESetStatus whatsapp, SESetStatus callCenter, SESetStatus email, EPermissionSource source, DateTime? permissionDate, string description)
        {
            return MobilePermission(userId, mobileNumber, true, sms, ivr, push, whatsapp, callCenter, email, source, permissionDate, description);
        }

        /// <summary>Takes the e-mail channel of the user's recipients with that address away (when Set); answers how many changed.</summary>
        public int AddressListRecipient_EmailOptOut(int userId, string email, SESetStatus emailStatus, EPermissionSource source, DateTime? permissionDate, string description)
        {
            return EmailPermission(userId, email, false, emailStatus, source, permissionDate, description);
        }

        public int AddressListRecipient_EmailOptIn(int userId, string email, SESetStatus emailStatus, EPermissionSource source, DateTime? permissionDate, string description)
        {
            return EmailPermission(userId, email, true, emailStatus, source, permissionDate, description);
        }

        /// <summary>The IYS status of the number for the user: its recipient's, else the number's own, else Undefined.</summary>
        public EPermissionStatus AddressListRecipient_GetIysStatusByMobileNumber(int userId, string mobileNumber)
        {
            lock (sync)
            {
                AddressListRecipient recipient = RecipientsByNumber(userId, mobileNumber).OrderByDescending(r => r.UpdateDate > r.CreateDate ? r.UpdateDate : r.CreateDate).FirstOrDefault();
                if (recipient != null) return recipient.PermissionStatus;
                EPermissionStatus status;
                return numberPermissions.TryGetValue(NumberKey(userId, mobileNumber), out status) ? status : EPermissionStatus.Undefined;
            }
        }

        public EKVKKPermissionStatus AddressListRecipient_GetKVKKStatusByMobileNumber(int userId, string mobileNumber)
        {
            lock (sync)
            {
                AddressListRecipient recipient = RecipientsByNumber(userId, mobileNumber).OrderByDescending(r => r.UpdateDate > r.CreateDate ? r.UpdateDate : r.CreateDate).FirstOrDefault();
                if (recipient != null) return recipient.KVKKPermissionStatus;
                EKVKKPermissionStatus status;
                return numberKVKKPermissions.TryGetValue(NumberKey(userId, mobileNumber), out status) ? status : EKVKKPermissionStatus.Undefined;
            }
        }

        #endregion

        #region History reports

        /// <summary>The permission history rows of the user's recipients processed between the dates.</summary>
        public IEnumerable<AddressListRecipientPermissionHistoryItem> AddressListRecipient_GetHistoryBetweenDate(int userId, DateTime startDate, DateTime endDate)
        {
            lock (sync)
            {
                return HistoryOf(userId, h => h.ProcessDate >= startDate && h.ProcessDate <= endDate).Select(x => new AddressListRecipientPermissionHistoryItem
                {
                    ListId = x.Recipient.ListId,
                    ListRecipientId = x.Recipient.ListRecipientId,
                    MobilePhone = x.Recipient.MobilePhone,
                    Email = x.Recipient.Email,
                    PermissionStatus = (int)x.History.PermissionStatus,
                    PermissionSource = (int)x.History.PermissionSource,
                    CreateDate = x.Recipient.CreateDate,
                    UpdateDate = x.History.ProcessDate,
                    IsActiveSms = x.Recipient.IsActiveSms,
                    IsActiveMail = x.Recipient.IsActiveMail,
                    CustomerId = x.Recipient.CustomerId
                }).ToList();
            }
        }

        /// <summary>The same, a page (from 1) at a time.</summary>
        public IEnumerable<AddressListRecipientPermissionHistoryItemV2> AddressListRecipient_GetHistoryBetweenDate_V2(int userId, DateTime startDate, DateTime endDate, int pageId, int pageSize, out int totalCount, bool calculateTotalCount)
        {
            lock (sync)
            {
                var found = HistoryOf(userId, h => h.ProcessDate >= startDate && h.ProcessDate <= endDate);
                totalCount = calculateTotalCount ? found.Count : 0;
                return Page(found, pageId, pageSize).Select(ToHistoryItemV2).ToList();
            }
        }

        /// <summary>The permission history rows of the user's recipients with those numbers.</summary>
        public IEnumerable<AddressListRecipientPermissionHistoryItemV2> AddressListRecipient_GetHistoryByMobileNumber_V2(int userId, string[] mobileNumbers)
        {
            lock (sync)
            {
                var numbers = new HashSet<string>((mobileNumbers ?? new string[0]).Select(Last10Digits));
                return HistoryOf(userId, h => true).Where(x => numbers.Contains(Last10Digits(x.Recipient.MobilePhone))).Select(ToHistoryItemV2).ToList();
            }
        }

        /// <summary>The user's recipients with that KVKK status (number as text) whose last KVKK change is between the dates, a page at a time.</summary>
        public IEnumerable<AddressListRecipientKVKKListItem> AddressListRecipient_GetKVKKListBetweenDate(int userId, DateTime startDate, DateTime endDate, string kvkkStatus, int pageId, int pageSize, out int totalCount, bool calculateTotalCount)
        {
            lock (sync)
            {
                int status = int.Parse(string.IsNullOrEmpty(kvkkStatus) ? "1" : kvkkStatus);
                var found = recipients.Where(r => r.UserId == userId && (int)r.KVKKPermissionStatus == status)
                    .Select(r => new { Recipient = r, Last = kvkkPermissionHistory.Where(h => h.IdenticalId == r.ListRecipientId).OrderBy(h => h.PermissionId).LastOrDefault() })
                    .Where(x => x.Last != null && x.Last.ProcessDate >= startDate && x.Last.ProcessDate <= endDate)
                    .OrderBy(x => x.Last.ProcessDate).ToList();
                totalCount = calculateTotalCount ? found.Count : 0;
                return Page(found, pageId, pageSize).Select(x => new AddressListRecipientKVKKListItem
                {
                    ListRecipientId = x.Recipient.ListRecipientId,
                    Name = x.Recipient.Name,
                    Surname = x.Recipient.Surname,
                    FixedMobilePhone = x.Recipient.FixedMobilePhone,
                    Email = x.Recipient.Email,
                    CreateDate = x.Recipient.CreateDate,
                    KVKKProcessDate = x.Last.ProcessDate,
                    IsActiveSms = Active(x.Recipient.IsActiveSms),
                    IsActiveMail = Active(x.Recipient.IsActiveMail),
                    IsActiveCallCenter = Active(x.Recipient.IsActiveCallCenter),
                    KVKKPermissionStatus = (int)x.Recipient.KVKKPermissionStatus,
                    KVKKPermissionSource = (int)x.Last.KVKKPermissionSource,
                    KVKKPermissionDescription = x.Last.Description
                }).ToList();
            }
        }

        #endregion

        #region Contacts

        public AddressListRecipientContact AddressListRecipientContact_Create(AddressListRecipientContact contact)
        {
            lock (sync)
            {
                contacts[contact.ListRecipientId] = contact.Clone();
                return contact.Clone();
            }
        }

        /// <summary>The recipient's contact row, or null.</summary>
        public AddressListRecipientContact AddressListRecipientContact_GetByListRecipientId(int listRecipientId)
        {
            lock (sync)
            {
                AddressListRecipientContact contact;
                return contacts.TryGetValue(listRecipientId, out contact) ? contact.Clone() : null;
            }
        }

        public int AddressListRecipientContact_UpdateValues(int listRecipientId, int cityId, int districtId, string fullAddress)
        {
            lock (sync)
            {
                contacts[listRecipientId] = new AddressListRecipientContact { ListRecipientId = listRecipientId, CityId = cityId, DistrictId = districtId, FullAddress = fullAddress };
                return 1;
            }
        }

        public int AddressListRecipientContact_DeleteByListRecipientId(int listRecipientId)
        {
            lock (sync) return contacts.Remove(listRecipientId) ? 1 : 0;
        }

        #endregion

        #region Custom fields

        public IEnumerable<AddressListCustomField> AddressListCustomField_GetListByListId(int listId, out int totalCount)
        {
            lock (sync)
            {
                var found = customFields.Where(f => f.ListId == listId).OrderBy(f => f.CustomFieldId).Select(f => f.Clone()).ToList();
                totalCount = found.Count;
                return found;
            }
        }

        public AddressListCustomField AddressListCustomField_Create(AddressListCustomField customField)
        {
            lock (sync)
            {
                AddressListCustomField stored = customField.Clone();
                stored.CustomFieldId = ++lastCustomFieldId;
                if (stored.CreateDate == default(DateTime)) stored.CreateDate = DateTime.Now;
                customFields.Add(stored);
                return stored.Clone();
            }
        }

        /// <summary>The custom field, or an empty one (CustomFieldId 0, ListId 0).</summary>
        public AddressListCustomField AddressListCustomField_Read(int customFieldId)
        {
            lock (sync)
            {
                AddressListCustomField field = customFields.FirstOrDefault(f => f.CustomFieldId == customFieldId);
                return field == null ? new AddressListCustomField() : field.Clone();
            }
        }

        /// <summary>Deletes the custom field and its values; answers the number of fields deleted.</summary>
        public int AddressListCustomField_Delete(int customFieldId)
        {
            lock (sync)
            {
                customFieldValues.RemoveAll(v => v.CustomFieldId == customFieldId);
                return customFields.RemoveAll(f => f.CustomFieldId == customFieldId);
            }
        }

        /// <summary>The recipient's value of the custom field; with no value stored, a row without a value.</summary>
        public AddressListRecipientCustomField AddressListRecipientCustomField_Read(int listRecipientId, int customFieldId)
        {
            lock (sync)
            {
                AddressListRecipientCustomField value = customFieldValues.FirstOrDefault(v => v.IdenticalId == listRecipientId && v.CustomFieldId == customFieldId);
                return value == null ? new AddressListRecipientCustomField { IdenticalId = listRecipientId, CustomFieldId = customFieldId } : value.Clone();
            }
        }

        /// <summary>Stores the recipient's values of the given custom fields; answers how many were written.</summary>
        public int AddressListRecipient_UpdateRecipientCustomFields(int listRecipientId, List<AddressListRecipientCustomField> values)
        {
            lock (sync)
            {
                foreach (AddressListRecipientCustomField value in values)
                {
                    customFieldValues.RemoveAll(v => v.IdenticalId == listRecipientId && v.CustomFieldId == value.CustomFieldId);
                    AddressListRecipientCustomField stored = value.Clone();
                    stored.IdenticalId = listRecipientId;
                    customFieldValues.Add(stored);
                }
                return values.Count;
            }
        }

        #endregion

        #region Permission histories

        public int RecipientPermissionHistory_Create(RecipientPermissionHistory history)
        {
            lock (sync)
            {
                RecipientPermissionHistory stored = history.Clone();
                stored.PermissionId = ++lastPermissionId;
                permissionHistory.Add(stored);
                return stored.PermissionId;
            }
        }

        public int RecipientKVKKPermissionHistory_Create(RecipientKVKKPermissionHistory history)
        {
            lock (sync)
            {
                RecipientKVKKPermissionHistory stored = history.Clone();
                stored.PermissionId = ++lastKVKKPermissionId;
                kvkkPermissionHistory.Add(stored);
                return stored.PermissionId;
            }
        }

        /// <summary>The recipient's permission history, oldest first.</summary>
        public IEnumerable<RecipientPermissionHistory> RecipientPermissionHistory_GetListByIdenticalId(int listRecipientId, int userId)
        {
            lock (sync) return permissionHistory.Where(h => h.IdenticalId == listRecipientId).OrderBy(h => h.ProcessDate).ThenBy(h => h.PermissionId).Select(h => h.Clone()).ToList();
        }

        public IEnumerable<RecipientKVKKPermissionHistory> RecipientKVKKPermissionHistory_GetListByIdenticalId(int listRecipientId, int userId)
        {
            lock (sync) return kvkkPermissionHistory.Where(h => h.IdenticalId == listRecipientId).OrderBy(h => h.ProcessDate).ThenBy(h => h.PermissionId).Select(h => h.Clone()).ToList();
        }

        /// <summary>The recipient's last recorded permission history row, or null.</summary>
        public RecipientPermissionHistory RecipientPermissionHistory_GetLastPermissionActivity(int listRecipientId)
        {
            lock (sync) return permissionHistory.Where(h => h.IdenticalId == listRecipientId).OrderBy(h => h.PermissionId).Select(h => h.Clone()).LastOrDefault();
        }

        public RecipientKVKKPermissionHistory RecipientKVKKPermissionHistory_GetLastKVKKPermissionActivity(int listRecipientId)
        {
            lock (sync) return kvkkPermissionHistory.Where(h => h.IdenticalId == listRecipientId).OrderBy(h => h.PermissionId).Select(h => h.Clone()).LastOrDefault();
        }

        #endregion

        #region IYS

        /// <summary>
        /// Queues the new recipient for IYS: a consent request (ONAY / RET) per channel IYS knows (MESAJ and ARAMA for
        /// the number, EPOSTA for the e-mail address) when the recipient's IYS status is known, with the source its
        /// permission was first recorded with. Nothing is sent from here: the requests stay Waiting.
        /// </summary>
        public int AddPushQueue(int userId, int listRecipientId, int listId)
        {
            lock (sync)
            {
                AddressListRecipient recipient = recipients.FirstOrDefault(r => r.ListRecipientId == listRecipientId);
                if (recipient == null) return 0;
                RecipientPermissionHistory recorded = permissionHistory.Where(h => h.IdenticalId == listRecipientId).OrderBy(h => h.PermissionId).FirstOrDefault();
                return QueueIys(userId, recipient, recorded == null ? EPermissionSource.API : recorded.PermissionSource, DateTime.Now, "AddressList:" + listId);
            }
        }

        /// <summary>The user's IYS consent log for a number (any form; +90...) or an e-mail address.</summary>
        public List<IYSOrgActivationDetails> GetRecipientIYSOrgHistoryDetails(int userId, string contact)
        {
            lock (sync)
            {
                bool isEmail = contact != null && contact.Contains("@");
                return iysLog.Where(d => d.UserId == userId && (isEmail ? string.Equals(d.ContactDetail, contact, StringComparison.OrdinalIgnoreCase) : !d.ContactDetail.Contains("@") && Last10Digits(d.ContactDetail) == Last10Digits(contact))).ToList();
            }
        }

        /// <summary>The user's IYS consent log created between the dates.</summary>
        public List<IYSOrgActivationDetails> GetIYSOrgHistoryDetailsBetweenDate(int userId, DateTime startDate, DateTime endDate)
        {
            lock (sync) return iysLog.Where(d => d.UserId == userId && d.CreationDate >= startDate && d.CreationDate <= endDate).ToList();
        }

        #endregion

        #region Helpers

        private AddressList Snapshot(AddressList list)
        {
            CountRecipients(list);
            return list.Clone();
        }

        private void CountRecipients(AddressList list)
        {
            var inList = recipients.Where(r => r.ListId == list.ListId).ToList();
            list.ActiveRecipientCount = inList.Count;
            list.PermittedRecipientCount = inList.Count(r => r.PermissionStatus == EPermissionStatus.OptIn);
            list.KVKKPermittedRecipientCount = inList.Count(r => r.KVKKPermissionStatus == EKVKKPermissionStatus.OptIn);
        }

        /// <summary>The core keeps a recipient's missing texts as empty texts (its columns are not nullable).</summary>
        private static void EmptyTextColumns(AddressListRecipient recipient)
        {
            recipient.Name = recipient.Name ?? "";
            recipient.Surname = recipient.Surname ?? "";
            recipient.MobilePhone = recipient.MobilePhone ?? "";
            recipient.Email = recipient.Email ?? "";
            recipient.TcKimlik = recipient.TcKimlik ?? "";
            recipient.VergiNo = recipient.VergiNo ?? "";
            recipient.Description = recipient.Description ?? "";
        }

        private int RemoveRecipient(int listRecipientId)
        {
            customFieldValues.RemoveAll(v => v.IdenticalId == listRecipientId);
            return recipients.RemoveAll(r => r.ListRecipientId == listRecipientId);
        }

        private void SetPermission(AddressListRecipient recipient, int userId, EPermissionStatus status, EPermissionSource source, string description, DateTime processDate, string responseText)
        {
            recipient.PermissionStatus = status;
            recipient.UpdateDate = DateTime.Now;
            permissionHistory.Add(new RecipientPermissionHistory { PermissionId = ++lastPermissionId, IdenticalId = recipient.ListRecipientId, UserId = userId, MobileNumber = recipient.MobilePhone, PermissionStatus = status, PermissionSource = source, ProcessDate = processDate, Description = description, IsUpdate = true, ResponseText = responseText });
            QueueIys(userId, recipient, source, processDate, description);
        }

        private void SetKVKKPermission(AddressListRecipient recipient, int userId, EKVKKPermissionStatus status, EKVKKPermissionSource source, string description, DateTime processDate, string responseText)
        {
            recipient.KVKKPermissionStatus = status;
            recipient.UpdateDate = DateTime.Now;
            kvkkPermissionHistory.Add(new RecipientKVKKPermissionHistory { PermissionId = ++lastKVKKPermissionId, IdenticalId = recipient.ListRecipientId, UserId = userId, MobileNumber = recipient.MobilePhone, KVKKPermissionStatus = status, KVKKPermissionSource = source, ProcessDate = processDate, Description = description, ResponseText = responseText });
        }

        private int MobilePermission(int userId, string mobileNumber, bool optIn, SESetStatus sms, SESetStatus ivr, SESetStatus push, SESetStatus whatsapp, SESetStatus callCenter, SESetStatus email, EPermissionSource source, DateTime? permissionDate, string description)
        {
            lock (sync)
            {
                EPermissionStatus status = optIn ? EPermissionStatus.OptIn : EPermissionStatus.OptOut;
                DateTime processDate = permissionDate ?? DateTime.Now;
                numberPermissions[NumberKey(userId, mobileNumber)] = status;
                int count = 0;
                foreach (AddressListRecipient recipient in RecipientsByNumber(userId, mobileNumber).ToList())
                {
                    bool changed = false;
                    if (recipient.PermissionStatus != status)
                    {
                        SetPermission(recipient, userId, status, source, description, processDate, null);
                        changed = true;
                    }
                    changed |= SetChannel(recipient, userId, sms, optIn, r => r.IsActiveSms, (r, v) => r.IsActiveSms = v, "Sms Gönderim İzni", source, processDate);
                    changed |= SetChannel(recipient, userId, ivr, optIn, r => r.IsActiveIvr, (r, v) => r.IsActiveIvr = v, "IVR Gönderim İzni", source, processDate);
                    changed |= SetChannel(recipient, userId, push, optIn, r => r.IsActivePush, (r, v) => r.IsActivePush = v, "Push Gönderim İzni", source, processDate);
                    changed |= SetChannel(recipient, userId, whatsapp, optIn, r => r.IsActiveWhatsapp, (r, v) => r.IsActiveWhatsapp = v, "Whatsapp Gönderim İzni", source, processDate);
                    changed |= SetChannel(recipient, userId, callCenter, optIn, r => r.IsActiveCallCenter, (r, v) => r.IsActiveCallCenter = v, "Çağrı Merkezi İzni", source, processDate);
                    changed |= SetChannel(recipient, userId, email, optIn, r => r.IsActiveMail, (r, v) => r.IsActiveMail = v, "Mail Gönderim İzni", source, processDate);
                    if (changed) count++;
                }
                return count;
            }
        }

        private int EmailPermission(int userId, string email, bool optIn, SESetStatus emailStatus, EPermissionSource source, DateTime? permissionDate, string description)
        {
            lock (sync)
            {
                DateTime processDate = permissionDate ?? DateTime.Now;
                int count = 0;
                foreach (AddressListRecipient recipient in RecipientsByEmail(userId, email).ToList())
                {
                    if (SetChannel(recipient, userId, emailStatus, optIn, r => r.IsActiveMail, (r, v) => r.IsActiveMail = v, string.IsNullOrEmpty(description) ? "Mail Gönderim İzni" : description, source, processDate))
                    {
                        QueueIys(userId, recipient, source, processDate, description);
                        count++;
                    }
                }
                return count;
            }
        }

        private bool SetChannel(AddressListRecipient recipient, int userId, SESetStatus setStatus, bool value, Func<AddressListRecipient, bool> get, Action<AddressListRecipient, bool> set, string description, EPermissionSource source, DateTime processDate)
        {
            if (setStatus != SESetStatus.Set || get(recipient) == value) return false;
            set(recipient, value);
            recipient.UpdateDate = DateTime.Now;
            permissionHistory.Add(new RecipientPermissionHistory { PermissionId = ++lastPermissionId, IdenticalId = recipient.ListRecipientId, UserId = userId, MobileNumber = recipient.MobilePhone, PermissionStatus = value ? EPermissionStatus.FormActivation : EPermissionStatus.FormDeactivation, PermissionSource = source, ProcessDate = processDate, Description = description, IsUpdate = true });
            return true;
        }

        private int QueueIys(int userId, AddressListRecipient recipient, EPermissionSource source, DateTime consentDate, string description)
        {
            if (recipient.PermissionStatus == EPermissionStatus.Undefined) return 0;
            bool permitted = recipient.PermissionStatus == EPermissionStatus.OptIn;
            var requests = new List<IYSOrgActivationDetails>();
            if (!string.IsNullOrEmpty(recipient.MobilePhone))
            {
                requests.Add(IysRequest(userId, recipient, "MESAJ", "+" + FixedNumber(recipient.MobilePhone), permitted && recipient.IsActiveSms, source, consentDate, description));
                requests.Add(IysRequest(userId, recipient, "ARAMA", "+" + FixedNumber(recipient.MobilePhone), permitted && recipient.IsActiveCallCenter, source, consentDate, description));
            }
            if (!string.IsNullOrEmpty(recipient.Email))
                requests.Add(IysRequest(userId, recipient, "EPOSTA", recipient.Email, permitted && recipient.IsActiveMail, source, consentDate, description));
            iysLog.AddRange(requests);
            return requests.Count;
        }

        private static IYSOrgActivationDetails IysRequest(int userId, AddressListRecipient recipient, string consentType, string contact, bool permitted, EPermissionSource source, DateTime consentDate, string description)
        {
            return new IYSOrgActivationDetails
            {
                UserId = userId,
                ListRecipientId = recipient.ListRecipientId,
                Status = EAddressListRecipientIYSOrgActivationDetailStatus.Waiting,
                ConsentType = consentType,
                ContactDetail = contact,
                ConsentRequest = permitted ? "ONAY" : "RET",
                ConsentSource = source,
                ConsentTimestamp = consentDate,
                TransactionId = Guid.NewGuid().ToString(),
                RequestStatus = "QUEUED",
                CreationDate = DateTime.Now,
                Description = description
            };
        }

        private List<HistoryRow> HistoryOf(int userId, Func<RecipientPermissionHistory, bool> filter)
        {
            return permissionHistory.Where(filter)
                .Join(recipients.Where(r => r.UserId == userId), h => h.IdenticalId, r => r.ListRecipientId, (h, r) => new HistoryRow { History = h, Recipient = r })
                .OrderBy(x => x.History.ProcessDate).ThenBy(x => x.History.PermissionId).ToList();
        }

        private static AddressListRecipientPermissionHistoryItemV2 ToHistoryItemV2(HistoryRow x)
        {
            return new AddressListRecipientPermissionHistoryItemV2
            {
                ListId = x.Recipient.ListId,
                ListRecipientId = x.Recipient.ListRecipientId,
                MobilePhone = x.Recipient.MobilePhone,
                Email = x.Recipient.Email,
                PermissionStatus = (int)x.History.PermissionStatus,
                PermissionSource = (int)x.History.PermissionSource,
                CreateDate = x.Recipient.CreateDate,
                UpdateDate = x.History.ProcessDate,
                IsActiveSms = Active(x.Recipient.IsActiveSms),
                IsActiveMail = Active(x.Recipient.IsActiveMail),
                IsActiveCallCenter = Active(x.Recipient.IsActiveCallCenter),
                CustomerId = x.Recipient.CustomerId
            };
        }

        private class HistoryRow
        {
            public RecipientPermissionHistory History;
            public AddressListRecipient Recipient;
        }

        /// <summary>A copy of the user's recipients of all lists (read by the job commander part).</summary>
        private IEnumerable<AddressListRecipient> ListRecipientsOf(int userId)
        {
            lock (sync) return recipients.Where(r => r.UserId == userId).Select(r => r.Clone()).ToList();
        }

        private IEnumerable<AddressListRecipient> RecipientsByNumber(int userId, string mobileNumber)
        {
            string key = Last10Digits(mobileNumber);
            return recipients.Where(r => r.UserId == userId && key.Length > 0 && Last10Digits(r.MobilePhone) == key);
        }

        private IEnumerable<AddressListRecipient> RecipientsByEmail(int userId, string email)
        {
            return recipients.Where(r => r.UserId == userId && !string.IsNullOrEmpty(email) && string.Equals(r.Email, email, StringComparison.OrdinalIgnoreCase));
        }

        /// <summary>The status a recipient keeps: every kind of opt-out is an opt-out.</summary>
        private static EPermissionStatus StoredStatus(EPermissionStatus status)
        {
            switch (status)
            {
                case EPermissionStatus.OptedOut:
                case EPermissionStatus.OptOut_WithSms:
                case EPermissionStatus.NotPermitted:
                    return EPermissionStatus.OptOut;
                default:
                    return status;
            }
        }

        private static SEActiveStatus Active(bool value)
        {
            return value ? SEActiveStatus.Active : SEActiveStatus.Passive;
        }

        private static IEnumerable<T> Page<T>(IEnumerable<T> items, int pageId, int pageSize)
        {
            return items.Skip((Math.Max(pageId, 1) - 1) * pageSize).Take(pageSize);
        }

        private static bool Contains(string text, string part)
        {
            return text != null && text.IndexOf(part, StringComparison.OrdinalIgnoreCase) >= 0;
        }

        private static List<int> SplitIds(string ids)
        {
            var result = new List<int>();
            foreach (string part in (ids ?? "").Split(','))
            {
                int id;
                if (int.TryParse(part.Trim(), out id)) result.Add(id);
            }
            return result;
        }

        private static string NumberKey(int userId, string mobileNumber)
        {
            return userId + ":" + Last10Digits(mobileNumber);
        }

        /// <summary>The last ten digits of a number (the national number without 0, 90 or +90).</summary>
        private static string Last10Digits(string number)
        {
            string digits = new string((number ?? "").Where(char.IsDigit).ToArray());
            return digits.Length > 10 ? digits.Substring(digits.Length - 10) : digits;
        }

        /// <summary>A number as the core keeps it: 90 and the ten-digit national number.</summary>
        private static string FixedNumber(string number)
        {
            string digits = Last10Digits(number);
            return digits.Length == 10 ? "90" + digits : number;
        }

        #endregion
    }
}
