/*
 * Exposes address-book operations to web-service callers: address lists, recipients, their
 * permission and KVKK consent states, custom fields, permit-request forms and IYS activation logs.
 * Public methods take a userId and delegate storage to MainSystem.Context.AddressListManager and
 * MainSystem.Context.Users. Private mapping helpers convert between the storage types in
 * SMSCenter.SystemClasses.Address and the API.AddressBook transfer types. Many methods first load
 * the target list or recipient and act only when its UserId matches the caller, or for recipient
 * create, update and delete also the caller's main user; a mismatch in those methods mostly yields
 * an empty object, false or zero rather than an error. ExecuteXmlRequest is the XML entry point:
 * it parses a /packet document, authenticates from its header, dispatches on the first body node
 * to an Execute_ method that calls the public methods and builds the reply, and turns exceptions
 * into error packets.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Xml;
using SMSCenter;
using ZenneNia.API;
using SMSCenter.IYSOrg;
using SMSCenter.SystemClasses.Address;
using SMSCenter.Users.PermitRequestForms;
using SMSCenter.Users.Configs;
using static ZenneNia.XmlWebService.API;
using RestSharp;
using GARMENIA.CommonLibrary.Misc;
using SMSCenterWebService.AddressBook.DTO;

namespace SMSCenterWebService.AddressBook
{
    /// <summary>
    /// Serves two roles. Its public methods can be called directly with a known userId, while
    /// ExecuteXmlRequest derives that userId from the packet's auth header and routes to private
    /// Execute_ builders. GetXmlNode is called through base, so XML node lookup comes from
    /// APIXmlBase.
    /// </summary>
    public class AddressBookAPI : SMSCenterWebService.API.APIXmlBase
    {
        /// <summary>
        /// Overrides the base class's APIName with the path string that identifies this service.
        /// </summary>
        public override string APIName => "/services/addressbookApi";
        /// <summary>
        /// Holds the header of the packet most recently parsed by ExecuteXmlRequest. It is replaced
        /// on every call before authentication, so it is per-request state kept on the instance
        /// rather than passed along as a parameter.
        /// </summary>
        public PacketAuthHeader RequestPacketAuthHeader { get; protected set; }

        /// <summary>
        /// No setup is needed here; all data access goes through MainSystem.Context at the moment
        /// each method runs.
        /// </summary>
        public AddressBookAPI()
        {
        }

        /// <summary>
        /// Writes an info line through the shared web-service logger; logTxt is a format string
        /// whose placeholders are filled from parameters.
        /// </summary>
        private void LogInfo(string logTxt, params object[] parameters)
        {
            MainSystem.Context.LogWebServiceInfoFormat(logTxt, parameters);
        }

        /// <summary>
        /// Writes logTxt unchanged to the shared web-service error log.
        /// </summary>
        private void LogError(string logTxt)
        {
            MainSystem.Context.LogWebServiceError(logTxt);
        }

        /// <summary>
        /// Creates a top-level list that can be flagged to hold sub-lists. Before creating, the
        /// method counts the user's lists that already carry listName, and only a count of 0 lets
        /// creation proceed. For example, a second call with the same name for the same user throws
        /// ListNameAlreadyExist instead of creating a duplicate. The reply is built from the object
        /// AddressList_Create returns, not from the one built here.
        /// </summary>
        public API.AddressBook.SAddressList AddressGroupCreate(string listName, string listComment, int userId, bool hasSublist)
        {
            if (MainSystem.Context.AddressListManager.AddressList_GetNameCount_ByUserId(userId, listName) == 0)
            {
                SMSCenter.SystemClasses.Address.AddressList addressList = new SMSCenter.SystemClasses.Address.AddressList
                {
                    UserId = userId,
                    ListName = listName,
                    ListComment = listComment,
                    HasSubList = hasSublist

                };
                // The returned object replaces the local one, so values set during creation, such
                // as the new ListId, reach the mapped reply.
                addressList = MainSystem.Context.AddressListManager.AddressList_Create(addressList);

                return GetSAddressList_FromAddressList(addressList);
            }
            else
            {
                throw new APIException(APIError.ListNameAlreadyExist, string.Format("There is already an address list with the name '{0}'", listName));
            }
        }

        /// <summary>
        /// Returns the user's group lists from AddressList_GetGroupListByUser, each converted with
        /// GetSAddressList_FromAddressList. An empty source produces an empty list for the caller.
        /// </summary>
        public List<API.AddressBook.SAddressList> AddressGroupGet(int userId)
        {
            var list = MainSystem.Context.AddressListManager.AddressList_GetGroupListByUser(userId);
            List<API.AddressBook.SAddressList> sList = new List<API.AddressBook.SAddressList>();

            foreach (SMSCenter.SystemClasses.Address.AddressList item in list)
            {
                var saddlist = GetSAddressList_FromAddressList(item);
                sList.Add(saddlist);
            }
            return sList;
        }

        /// <summary>
        /// Same duplicate-name rule as AddressGroupCreate, but the new list records parentId as its
        /// parent and HasSubList keeps its default. parentId is passed through as given.
        /// </summary>
        public API.AddressBook.SAddressList AddressGroupListCreate(string listName, string listComment, int userId, int parentId)
        {
            if (MainSystem.Context.AddressListManager.AddressList_GetNameCount_ByUserId(userId, listName) == 0)
            {
                SMSCenter.SystemClasses.Address.AddressList addressList = new SMSCenter.SystemClasses.Address.AddressList
                {
                    UserId = userId,
                    ListName = listName,
                    ListComment = listComment,
                    ParentId = parentId
                };
                addressList = MainSystem.Context.AddressListManager.AddressList_Create(addressList);

                return GetSAddressList_FromAddressList(addressList);
            }
            else
            {
                throw new APIException(APIError.ListNameAlreadyExist, string.Format("There is already an address list with the name '{0}'", listName));
            }
        }

        /// <summary>
        /// Plain list creation used by the XML addresslist_create action; neither HasSubList nor
        /// ParentId is set, so both keep their defaults. A duplicate name throws
        /// ListNameAlreadyExist, which ExecuteXmlRequest turns into an error packet carrying that
        /// code.
        /// </summary>
        public API.AddressBook.SAddressList AddressListCreate(string listName, string listComment, int userId)
        {
            if (MainSystem.Context.AddressListManager.AddressList_GetNameCount_ByUserId(userId, listName) == 0)
            {
                SMSCenter.SystemClasses.Address.AddressList addressList = new SMSCenter.SystemClasses.Address.AddressList
                {
                    UserId = userId,
                    ListName = listName,
                    ListComment = listComment
                };
                addressList = MainSystem.Context.AddressListManager.AddressList_Create(addressList);

                return GetSAddressList_FromAddressList(addressList);
            }
            else
            {
                throw new APIException(APIError.ListNameAlreadyExist, string.Format("There is already an address list with the name '{0}'", listName));
            }
        }

        /// <summary>
        /// Maps a stored list to the API shape. RecipientCount is taken from the stored
        /// ActiveRecipientCount, so callers see the count kept on the list record, not a count made
        /// here.
        /// </summary>
        private SMSCenterWebService.API.AddressBook.SAddressList GetSAddressList_FromAddressList(SMSCenter.SystemClasses.Address.AddressList _list)
        {
            SMSCenterWebService.API.AddressBook.SAddressList _ret = new API.AddressBook.SAddressList()
            {
                ListId = _list.ListId,
                CreateDate = _list.CreateDate,
                ListComment = _list.ListComment,
                ListName = _list.ListName,
                PermittedRecipientCount = _list.PermittedRecipientCount,
                KVKKPermittedRecipientCount = _list.KVKKPermittedRecipientCount,
                RecipientCount = _list.ActiveRecipientCount,
                UpdateDate = _list.UpdateDate,
                ParentId = _list.ParentId
            };
            return _ret;
        }

        /// <summary>
        /// Reduced mapping with only ListId and ListName, used for the list of lists that a
        /// recipient belongs to inside the V3 recipient views.
        /// </summary>
        private SMSCenterWebService.API.AddressBook.SAddressList_v3 GetSAddressList_FromAddressList_v3(SMSCenter.SystemClasses.Address.AddressList _list)
        {
            SMSCenterWebService.API.AddressBook.SAddressList_v3 _ret = new API.AddressBook.SAddressList_v3()
            {
                ListId = _list.ListId,
                ListName = _list.ListName
            };
            return _ret;
        }

        /// <summary>
        /// Reads the list by id and returns it only when its UserId equals userId. For another
        /// user's list the result is a fresh SAddressList with default values instead of an error,
        /// so a caller sees the same shape either way.
        /// </summary>
        public API.AddressBook.SAddressList AddressListGet(int _id, int userId)
        {
            var addressList = MainSystem.Context.AddressListManager.AddressList_Read(_id);
            SMSCenterWebService.API.AddressBook.SAddressList _ret = new API.AddressBook.SAddressList();

            if (addressList.UserId == userId)
                _ret = GetSAddressList_FromAddressList(addressList);

            return _ret;
        }

        /// <summary>
        /// Same ownership rule as AddressListGet, but the list is found by name within the user's
        /// data; the UserId comparison afterwards still decides whether anything is mapped.
        /// </summary>
        public API.AddressBook.SAddressList AddressListGetByName(string name, int userId)
        {
            var addressList = MainSystem.Context.AddressListManager.AddressList_ReadByName(name, userId);
            SMSCenterWebService.API.AddressBook.SAddressList _ret = new API.AddressBook.SAddressList();

            if (addressList.UserId == userId)
                _ret = GetSAddressList_FromAddressList(addressList);

            return _ret;
        }

        /// <summary>
        /// Deletes only when the list belongs to userId. The result is true when AddressList_Delete
        /// reported at least one affected row, so both a foreign list and a delete that touched
        /// nothing give false.
        /// </summary>
        public bool AddressListDelete(int listId, int userId)
        {
            int _count = 0;
            if (MainSystem.Context.AddressListManager.AddressList_Read(listId).UserId == userId)
                _count = MainSystem.Context.AddressListManager.AddressList_Delete(listId);

            return _count > 0;
        }

        /// <summary>
        /// Replaces name and comment together when the list belongs to userId; the result is true
        /// when the manager reported at least one affected row, and false for a foreign list.
        /// </summary>
        public bool AddressListUpdate(int listId, string listName, string listComment, int userId)
        {
            int _count = 0;
            if (MainSystem.Context.AddressListManager.AddressList_Read(listId).UserId == userId)
                _count = MainSystem.Context.AddressListManager.AddressList_UpdateNameComment(listId, listName, listComment);

            return _count > 0;
        }

        /// <summary>
        /// Returns the user's leaf lists from AddressList_GetLeafListByUser; the XML
        /// addresslist_getlist action uses this variant, while AddressGroupGet and
        /// AddressListGetAllList use other queries of the same manager.
        /// </summary>
        public List<API.AddressBook.SAddressList> AddressListGetList(int userId)
        {
            var list = MainSystem.Context.AddressListManager.AddressList_GetLeafListByUser(userId);
            List<API.AddressBook.SAddressList> sList = new List<API.AddressBook.SAddressList>();
            foreach (SMSCenter.SystemClasses.Address.AddressList item in list)
            {
                var saddlist = GetSAddressList_FromAddressList(item);
                sList.Add(saddlist);
            }

            return sList;
        }

        /// <summary>
        /// Returns every list of the user from AddressList_GetAllListByUser, mapped with the same
        /// helper as the other list queries.
        /// </summary>
        public List<API.AddressBook.SAddressList> AddressListGetAllList(int userId)
        {
            var list = MainSystem.Context.AddressListManager.AddressList_GetAllListByUser(userId);
            List<API.AddressBook.SAddressList> sList = new List<API.AddressBook.SAddressList>();
            foreach (SMSCenter.SystemClasses.Address.AddressList item in list)
            {
                var saddlist = GetSAddressList_FromAddressList(item);
                sList.Add(saddlist);
            }
            return sList;
        }

        /// <summary>
        /// Lists every list that contains the given recipient. No userId is involved; the recipient
        /// id alone selects the rows.
        /// </summary>
        public List<API.AddressBook.SAddressList> AddressList_GetRecipientAddressLists(int listRecipientId)
        {
            var list = MainSystem.Context.AddressListManager.AddressList_GetRecipientAddressLists(listRecipientId);
            List<API.AddressBook.SAddressList> sList = new List<API.AddressBook.SAddressList>();
            foreach (SMSCenter.SystemClasses.Address.AddressList item in list)
            {
                var saddlist = GetSAddressList_FromAddressList(item);
                sList.Add(saddlist);
            }
            return sList;
        }

        /// <summary>
        /// Returns one page of up to 1000 recipients of a list together with their contact data.
        /// totalCount is set to 0 first so it is defined even when the list belongs to another
        /// user; in that case recs stays empty and an empty list comes back. The page is read with
        /// AddressListRecipient_GetListPageable, and the contact rows for the whole page are then
        /// fetched in a single query and joined in memory instead of one contact read per
        /// recipient.
        /// </summary>
        public List<API.AddressBook.SAddressListRecipient> AddressListGetRecipientList(int listId, int pageId, int userId, out int totalCount)
        {
            var ls = MainSystem.Context.AddressListManager.AddressList_Read(listId);
            totalCount = 0;
            List<SMSCenter.SystemClasses.Address.AddressListRecipient> recs = new List<SMSCenter.SystemClasses.Address.AddressListRecipient>();
            // The page size is fixed at 1000. The bulk contact query binds one SQL parameter per
            // id, and SQL Server accepts at most 2100 parameters per command, so a page of this
            // size stays under that limit.
            if (ls.UserId == userId)
                recs = MainSystem.Context.AddressListManager.AddressListRecipient_GetListPageable(listId, userId, pageId, 1000, "", out totalCount, true);

            // Step 1: Get all recipient IDs
            List<API.AddressBook.SAddressListRecipient> sRecs = new List<API.AddressBook.SAddressListRecipient>();
            // The ids keep the page order of recs; the dictionary below is only used for lookups,
            // so the output order follows recs.
            var recipientIds = recs.Select(r => r.ListRecipientId).ToList();

            // Step 2: Fetch address data in bulk and convert to a Dictionary for fast lookups
            var addressDataDict = new Dictionary<int, SMSCenter.SystemClasses.Address.AddressListRecipientContact>();
            // Skipping the bulk call for an empty page avoids building an IN clause with no
            // values; GetAddressListRecipientContactsBulk also returns early on an empty list.
            if (recipientIds.Count > 0)
            {
                // ToDictionary keys on ListRecipientId and throws ArgumentException if two contact
                // rows share one, which would end the request with an error.
                addressDataDict = GetAddressListRecipientContactsBulk(recipientIds).ToDictionary(c => c.ListRecipientId, c => c);
            }

            // Step 3: Map recipients with their corresponding address data
            foreach (SMSCenter.SystemClasses.Address.AddressListRecipient item in recs)
            {
                // GetSRecipient_FromRecipient does not set CityId, DistrictId or FullAddress, so a
                // recipient without a contact row keeps whatever defaults SAddressListRecipient
                // gives those fields.
                var sRec = GetSRecipient_FromRecipient(item);

                // Find the corresponding address data in the dictionary
                if (addressDataDict.TryGetValue(item.ListRecipientId, out var addr))
                {
                    sRec.CityId = addr.CityId;
                    sRec.DistrictId = addr.DistrictId;
                    sRec.FullAddress = addr.FullAddress;
                }

                sRecs.Add(sRec);
            }

            return sRecs;
        }


        /// <summary>
        /// Marks a whole list as opted out, but only for users whose own permission management
        /// system is active; others get UnauthorizedPermissionDb. For an owned list the source is
        /// converted by its numeric value and
        /// AddressListPermissionActivationHistory_ActivateAddressList is called with the list id as
        /// text; its return value comes back as the affected count. A foreign list gives 0.
        /// </summary>
        public int AddressListOptOut(int listId, API.AddressBook.SEPermissionSource spSource, string description, int userId)
        {
            // The flag read here is the user's own; unlike AddressListRecipient_Create, the main
            // user's setting is not consulted.
            bool isPermissionSystemActive = MainSystem.Context.Users.GetUser(userId).SettingsPermissionDb.IsPermissionManagementSystemActive;

            if (isPermissionSystemActive)
            {
                SMSCenter.SystemClasses.Address.AddressList _ls = MainSystem.Context.AddressListManager.AddressList_Read(listId);
                int _count = 0;
                List<SMSCenter.SystemClasses.Address.AddressListRecipient> recs = new List<SMSCenter.SystemClasses.Address.AddressListRecipient>();
                if (_ls.UserId == userId)
                {
                    // Enum.Parse on the number as text maps the API enum to the storage enum by
                    // value, not by name: an SEPermissionSource of 2 becomes the EPermissionSource
                    // of 2. Enum.Parse also accepts numbers that are not defined members, so such
                    // a value passes through instead of throwing.
                    SMSCenter.SystemClasses.Address.EPermissionSource epSource = (SMSCenter.SystemClasses.Address.EPermissionSource)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EPermissionSource), ((int)spSource).ToString());
                    // The status argument is what distinguishes this call from the ones in
                    // AddressListOptIn and AddressListBlackList; the other arguments are built the
                    // same way in all three.
                    _count = MainSystem.Context.AddressListManager.AddressListPermissionActivationHistory_ActivateAddressList(0, listId.ToString(), userId, SMSCenter.SystemClasses.Address.EPermissionStatus.OptOut, epSource, description);
                }
                return _count;
            }
            else
                throw new APIException(APIError.UnauthorizedPermissionDb, "Unauthorized user to use permission database !");
        }

        /// <summary>
        /// Mirror of AddressListOptOut with EPermissionStatus.OptIn: same gate on the user's own
        /// permission flag, same numeric source conversion and the same 0 for a foreign list.
        /// </summary>
        public int AddressListOptIn(int listId, API.AddressBook.SEPermissionSource spSource, string description, int userId)
        {

            bool isPermissionSystemActive = MainSystem.Context.Users.GetUser(userId).SettingsPermissionDb.IsPermissionManagementSystemActive;

            if (isPermissionSystemActive)
            {
                SMSCenter.SystemClasses.Address.AddressList _ls = MainSystem.Context.AddressListManager.AddressList_Read(listId);
                int _count = 0;
                List<SMSCenter.SystemClasses.Address.AddressListRecipient> recs = new List<SMSCenter.SystemClasses.Address.AddressListRecipient>();
                if (_ls.UserId == userId)
                {
                    SMSCenter.SystemClasses.Address.EPermissionSource epSource = (SMSCenter.SystemClasses.Address.EPermissionSource)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EPermissionSource), ((int)spSource).ToString());
                    _count = MainSystem.Context.AddressListManager.AddressListPermissionActivationHistory_ActivateAddressList(0, listId.ToString(), userId, SMSCenter.SystemClasses.Address.EPermissionStatus.OptIn, epSource, description);
                }
                return _count;
            }
            else
                throw new APIException(APIError.UnauthorizedPermissionDb, "Unauthorized user to use permission database !");
        }

        /// <summary>
        /// Blacklists a whole list. No permission-system check comes first, so any owner of the
        /// list reaches the ActivateAddressList call with EPermissionStatus.Blacklist; this matches
        /// the create and update paths, which keep a Blacklist status even when the permission
        /// system is off.
        /// </summary>
        public int AddressListBlackList(int listId, API.AddressBook.SEPermissionSource spSource, string description, int userId)
        {
            SMSCenter.SystemClasses.Address.AddressList _ls = MainSystem.Context.AddressListManager.AddressList_Read(listId);
            int _count = 0;
            List<SMSCenter.SystemClasses.Address.AddressListRecipient> recs = new List<SMSCenter.SystemClasses.Address.AddressListRecipient>();
            if (_ls.UserId == userId)
            {
                SMSCenter.SystemClasses.Address.EPermissionSource epSource = (SMSCenter.SystemClasses.Address.EPermissionSource)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EPermissionSource), ((int)spSource).ToString());
                _count = MainSystem.Context.AddressListManager.AddressListPermissionActivationHistory_ActivateAddressList(0, listId.ToString(), userId, SMSCenter.SystemClasses.Address.EPermissionStatus.Blacklist, epSource, description);
            }
            return _count;
        }

        /// <summary>
        /// KVKK counterpart of AddressListOptOut: same gate on IsPermissionManagementSystemActive,
        /// but the source is converted into EKVKKPermissionSource and the call goes to
        /// AddressListKVKKPermissionActivationHistory_ActivateAddressList with
        /// EKVKKPermissionStatus.OptOut. A foreign list gives 0.
        /// </summary>
        public int AddressListKVKKOptOut(int listId, API.AddressBook.SEKVKKPermissionSource spSource, string description, int userId)
        {
            bool isPermissionSystemActive = MainSystem.Context.Users.GetUser(userId).SettingsPermissionDb.IsPermissionManagementSystemActive;

            if (isPermissionSystemActive)
            {
                SMSCenter.SystemClasses.Address.AddressList _ls = MainSystem.Context.AddressListManager.AddressList_Read(listId);
                int _count = 0;
                List<SMSCenter.SystemClasses.Address.AddressListRecipient> recs = new List<SMSCenter.SystemClasses.Address.AddressListRecipient>();
                if (_ls.UserId == userId)
                {
                    // Same by-number conversion as in the non-KVKK methods, here from
                    // SEKVKKPermissionSource to EKVKKPermissionSource.
                    SMSCenter.SystemClasses.Address.EKVKKPermissionSource epSource = (SMSCenter.SystemClasses.Address.EKVKKPermissionSource)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EKVKKPermissionSource), ((int)spSource).ToString());
                    _count = MainSystem.Context.AddressListManager.AddressListKVKKPermissionActivationHistory_ActivateAddressList(0, listId.ToString(), userId, SMSCenter.SystemClasses.Address.EKVKKPermissionStatus.OptOut, epSource, description);
                }
                return _count;
            }
            else
                throw new APIException(APIError.UnauthorizedPermissionDb, "Unauthorized user to use permission database !");
        }

        /// <summary>
        /// KVKK opt-in twin of AddressListKVKKOptOut, differing only in the
        /// EKVKKPermissionStatus.OptIn argument.
        /// </summary>
        public int AddressListKVKKOptIn(int listId, API.AddressBook.SEKVKKPermissionSource spSource, string description, int userId)
        {
            bool isPermissionSystemActive = MainSystem.Context.Users.GetUser(userId).SettingsPermissionDb.IsPermissionManagementSystemActive;

            if (isPermissionSystemActive)
            {
                SMSCenter.SystemClasses.Address.AddressList _ls = MainSystem.Context.AddressListManager.AddressList_Read(listId);
                int _count = 0;
                List<SMSCenter.SystemClasses.Address.AddressListRecipient> recs = new List<SMSCenter.SystemClasses.Address.AddressListRecipient>();
                if (_ls.UserId == userId)
                {
                    SMSCenter.SystemClasses.Address.EKVKKPermissionSource epSource = (SMSCenter.SystemClasses.Address.EKVKKPermissionSource)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EKVKKPermissionSource), ((int)spSource).ToString());
                    _count = MainSystem.Context.AddressListManager.AddressListKVKKPermissionActivationHistory_ActivateAddressList(0, listId.ToString(), userId, SMSCenter.SystemClasses.Address.EKVKKPermissionStatus.OptIn, epSource, description);
                }
                return _count;
            }
            else
                throw new APIException(APIError.UnauthorizedPermissionDb, "Unauthorized user to use permission database !");
        }

        /// <summary>
        /// Adds one recipient to a list and, when permission management is on, records its initial
        /// consent history. Permission counts as active if either the user or the user's main user
        /// has it switched on, and the list may belong to either of them. The order is: convert and
        /// normalise statuses, create the row, re-read it, write history, create the contact row,
        /// build the reply, queue a push. For a list owned by neither, nothing is stored and the
        /// input object is returned unchanged, so its ListRecipientId is whatever the caller sent.
        /// </summary>
        public API.AddressBook.SAddressListRecipient AddressListRecipient_Create(API.AddressBook.SAddressListRecipient sRecipient, int userId)
        {
            var userCtrl = MainSystem.Context.Users.GetUser(userId);
            SMSCenter.Users.User mainUserCtrl = null;

            // A MainUserId of 0 means there is no main user; mainUserCtrl then stays null and
            // every later main-user branch is skipped.
            if (userCtrl.MainUserId != 0)
            {
                mainUserCtrl = MainSystem.Context.Users.GetUser(userCtrl.MainUserId);
            }

            // Example: a sub-user with the system off whose main user has it on counts as active
            // here, so histories are written for that sub-user's recipients.
            bool isPermissionActive = userCtrl.SettingsPermissionDb.IsPermissionManagementSystemActive || (mainUserCtrl != null && mainUserCtrl.SettingsPermissionDb.IsPermissionManagementSystemActive);

            var list = MainSystem.Context.AddressListManager.AddressList_Read(sRecipient.ListId);

            // Kept in a local because sRecipient is replaced by the mapped reply before
            // AddPushQueue needs the list id.
            int listId = sRecipient.ListId;

            // Ownership gate: the caller's own lists and the main user's lists are both accepted;
            // anything else skips straight to the return.
            if (list.UserId == userId || list.UserId == userCtrl.MainUserId)
            {
                SMSCenter.SystemClasses.Address.AddressListRecipient _rcp = GetRecipient_FromSRecipient(sRecipient, userId);
                // With the system off, any requested status other than Blacklist is reset to
                // Undefined, so a consent status cannot be set through this path while a blacklist
                // request still sticks.
                if (!isPermissionActive && _rcp.PermissionStatus != SMSCenter.SystemClasses.Address.EPermissionStatus.Blacklist) _rcp.PermissionStatus = SMSCenter.SystemClasses.Address.EPermissionStatus.Undefined;
                // The KVKK status has no such exception and is reset to Undefined whenever the
                // system is off.
                if (!isPermissionActive) _rcp.KVKKPermissionStatus = SMSCenter.SystemClasses.Address.EKVKKPermissionStatus.Undefined;

                // Adding to the main user's list stores the row under the main user's id,
                // overriding the userId set by GetRecipient_FromSRecipient.
                if (mainUserCtrl != null && list.UserId == userCtrl.MainUserId)
                {
                    _rcp.UserId = mainUserCtrl.UserId;
                }

                // A sub-user adding to one of its own lists gets the status forced to OptOut. This
                // runs after the reset above, so it overrides Undefined, a requested OptIn and
                // also a requested Blacklist.
                if (mainUserCtrl != null && list.UserId == userId)
                {
                    _rcp.PermissionStatus = SMSCenter.SystemClasses.Address.EPermissionStatus.OptOut;
                }

                // AddressListRecipient_Create receives the list id separately from the record; its
                // return value supplies the new ListRecipientId used below.
                _rcp = MainSystem.Context.AddressListManager.AddressListRecipient_Create(_rcp, sRecipient.ListId);

                // The row is re-read so the history records and the reply below use the stored
                // values rather than the request's.
                _rcp = MainSystem.Context.AddressListManager.AddressListRecipient_Read(_rcp.ListRecipientId);

                // Without an active permission system no history of any kind is written for a new
                // recipient.
                if (isPermissionActive)
                {
                    // ProcessDate falls back to DateTime.Now (server local time) when no
                    // PermissionProcessDate was sent, and the source falls back to API when none
                    // was sent. A supplied source is converted by its member name through
                    // ToString, unlike the numeric conversions elsewhere, so a name that
                    // EPermissionSource lacks makes Enum.Parse throw ArgumentException.
                    SMSCenter.SystemClasses.Address.RecipientPermissionHistory history = new SMSCenter.SystemClasses.Address.RecipientPermissionHistory()
                    {
                        IdenticalId = _rcp.ListRecipientId,
                        ProcessDate =
                            sRecipient.PermissionProcessDate == null
                                ? DateTime.Now
                                : sRecipient.PermissionProcessDate.Value,
                        PermissionStatus = _rcp.PermissionStatus,
                        PermissionSource = sRecipient.PermissionSource == null ? SMSCenter.SystemClasses.Address.EPermissionSource.API : (SMSCenter.SystemClasses.Address.EPermissionSource)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EPermissionSource), sRecipient.PermissionSource.ToString()),
                        MobileNumber = _rcp.MobilePhone,
                        UserId = userId,
                        IsUpdate = false
                    };
                    // IsUpdate false marks these entries as written at creation;
                    // AddressListRecipient_Update writes its entries with true.
                    MainSystem.Context.AddressListManager.RecipientPermissionHistory_Create(history);

                    // The KVKK history is gated on the user's own IsFacebookAppActive flag only,
                    // even though the permission check above also accepted the main user's
                    // setting.
                    if (userCtrl.SettingsPermissionDb.IsFacebookAppActive)
                    {
                        SMSCenter.SystemClasses.Address.RecipientKVKKPermissionHistory historyKVKK =
                            new SMSCenter.SystemClasses.Address.RecipientKVKKPermissionHistory
                            {
                                IdenticalId = _rcp.ListRecipientId,
                                ProcessDate = sRecipient.KVKKPermissionProcessDate == null
                                    ? DateTime.Now
                                    : sRecipient.KVKKPermissionProcessDate.Value,
                                KVKKPermissionStatus = _rcp.KVKKPermissionStatus,
                                KVKKPermissionSource = sRecipient.KVKKPermissionSource == null ? SMSCenter.SystemClasses.Address.EKVKKPermissionSource.API : (SMSCenter.SystemClasses.Address.EKVKKPermissionSource)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EKVKKPermissionSource), sRecipient.KVKKPermissionSource.ToString()),
                                MobileNumber = _rcp.MobilePhone,
                                UserId = userId
                            };
                        MainSystem.Context.AddressListManager.RecipientKVKKPermissionHistory_Create(historyKVKK);
                    }


                    // Seven channel entries follow, one each for SMS, mail, MMS, IVR, push,
                    // WhatsApp and call center, each recording FormActivation or FormDeactivation
                    // from the matching IsActive flag of the request, not of the stored row, with
                    // source API. Here they are written unconditionally, whereas the update path
                    // writes one only when that channel's flag changed.
                    var historySMS = new SMSCenter.SystemClasses.Address.RecipientPermissionHistory()
                    {
                        IdenticalId = _rcp.ListRecipientId,
                        ProcessDate = DateTime.Now,
                        Description = "Sms Gönderim İzni",
                        PermissionStatus = sRecipient.IsActiveSms ? SMSCenter.SystemClasses.Address.EPermissionStatus.FormActivation : SMSCenter.SystemClasses.Address.EPermissionStatus.FormDeactivation,
                        PermissionSource = SMSCenter.SystemClasses.Address.EPermissionSource.API,
                        MobileNumber = _rcp.MobilePhone,
                        UserId = userId,
                        IsUpdate = false
                    };
                    MainSystem.Context.AddressListManager.RecipientPermissionHistory_Create(historySMS);

                    var historyMail = new SMSCenter.SystemClasses.Address.RecipientPermissionHistory()
                    {
                        IdenticalId = _rcp.ListRecipientId,
                        ProcessDate = DateTime.Now,
                        Description = "Mail Gönderim İzni",
                        PermissionStatus = sRecipient.IsActiveMail ? SMSCenter.SystemClasses.Address.EPermissionStatus.FormActivation : SMSCenter.SystemClasses.Address.EPermissionStatus.FormDeactivation,
                        PermissionSource = SMSCenter.SystemClasses.Address.EPermissionSource.API,
                        MobileNumber = _rcp.MobilePhone,
                        UserId = userId,
                        IsUpdate = false
                    };
                    MainSystem.Context.AddressListManager.RecipientPermissionHistory_Create(historyMail);


                    var historyMms = new SMSCenter.SystemClasses.Address.RecipientPermissionHistory()
                    {
                        IdenticalId = _rcp.ListRecipientId,
                        ProcessDate = DateTime.Now,
                        Description = "MMS Gönderim İzni",
                        PermissionStatus = sRecipient.IsActiveMms ? SMSCenter.SystemClasses.Address.EPermissionStatus.FormActivation : SMSCenter.SystemClasses.Address.EPermissionStatus.FormDeactivation,
                        PermissionSource = SMSCenter.SystemClasses.Address.EPermissionSource.API,
                        MobileNumber = _rcp.MobilePhone,
                        UserId = userId,
                        IsUpdate = false
                    };
                    MainSystem.Context.AddressListManager.RecipientPermissionHistory_Create(historyMms);


                    var historyIvr = new SMSCenter.SystemClasses.Address.RecipientPermissionHistory()
                    {
                        IdenticalId = _rcp.ListRecipientId,
                        ProcessDate = DateTime.Now,
                        Description = "IVR Gönderim İzni",
                        PermissionStatus = sRecipient.IsActiveIvr ? SMSCenter.SystemClasses.Address.EPermissionStatus.FormActivation : SMSCenter.SystemClasses.Address.EPermissionStatus.FormDeactivation,
                        PermissionSource = SMSCenter.SystemClasses.Address.EPermissionSource.API,
                        MobileNumber = _rcp.MobilePhone,
                        UserId = userId,
                        IsUpdate = false
                    };
                    MainSystem.Context.AddressListManager.RecipientPermissionHistory_Create(historyIvr);


                    var historyPush = new SMSCenter.SystemClasses.Address.RecipientPermissionHistory()
                    {
                        IdenticalId = _rcp.ListRecipientId,
                        ProcessDate = DateTime.Now,
                        Description = "Push Gönderim İzni",
                        PermissionStatus = sRecipient.IsActivePush ? SMSCenter.SystemClasses.Address.EPermissionStatus.FormActivation : SMSCenter.SystemClasses.Address.EPermissionStatus.FormDeactivation,
                        PermissionSource = SMSCenter.SystemClasses.Address.EPermissionSource.API,
                        MobileNumber = _rcp.MobilePhone,
                        UserId = userId,
                        IsUpdate = false
                    };
                    MainSystem.Context.AddressListManager.RecipientPermissionHistory_Create(historyPush);


                    var historyWhatsapp = new SMSCenter.SystemClasses.Address.RecipientPermissionHistory()
                    {
                        IdenticalId = _rcp.ListRecipientId,
                        ProcessDate = DateTime.Now,
                        Description = "Whatsapp Gönderim İzni",
                        PermissionStatus = sRecipient.IsActiveWhatsapp ? SMSCenter.SystemClasses.Address.EPermissionStatus.FormActivation : SMSCenter.SystemClasses.Address.EPermissionStatus.FormDeactivation,
                        PermissionSource = SMSCenter.SystemClasses.Address.EPermissionSource.API,
                        MobileNumber = _rcp.MobilePhone,
                        UserId = userId,
                        IsUpdate = false
                    };
                    MainSystem.Context.AddressListManager.RecipientPermissionHistory_Create(historyWhatsapp);


                    var historyCallCenter = new SMSCenter.SystemClasses.Address.RecipientPermissionHistory()
                    {
                        IdenticalId = _rcp.ListRecipientId,
                        ProcessDate = DateTime.Now,
                        Description = "Çağrı Merkezi İzni",
                        PermissionStatus = sRecipient.IsActiveCallCenter ? SMSCenter.SystemClasses.Address.EPermissionStatus.FormActivation : SMSCenter.SystemClasses.Address.EPermissionStatus.FormDeactivation,
                        PermissionSource = SMSCenter.SystemClasses.Address.EPermissionSource.API,
                        MobileNumber = _rcp.MobilePhone,
                        UserId = userId,
                        IsUpdate = false
                    };
                    MainSystem.Context.AddressListManager.RecipientPermissionHistory_Create(historyCallCenter);
                }

                // The contact row is created for every accepted recipient, with or without the
                // permission system; a null FullAddress is stored as an empty string.
                var contact = MainSystem.Context.AddressListManager.AddressListRecipientContact_Create(new SMSCenter.SystemClasses.Address.AddressListRecipientContact
                {
                    CityId = sRecipient.CityId,
                    DistrictId = sRecipient.DistrictId,
                    FullAddress = sRecipient.FullAddress ?? "",
                    ListRecipientId = _rcp.ListRecipientId
                });

                // The reply is rebuilt from the stored row and then given the contact's values,
                // because GetSRecipient_FromRecipient does not carry address fields.
                sRecipient = GetSRecipient_FromRecipient(_rcp);
                sRecipient.CityId = contact.CityId;
                sRecipient.DistrictId = contact.DistrictId;
                sRecipient.FullAddress = contact.FullAddress;
                // AddPushQueue runs last, after the row and its contact exist, using the list id
                // saved before sRecipient was replaced.
                MainSystem.Context.AddressListManager.AddPushQueue(userId, _rcp.ListRecipientId, listId);
            }

            return sRecipient;
        }

        /// <summary>
        /// Variant for callers that already hold the target list id and the permission flag: there
        /// is no user lookup, ownership check or history writing here. The same status reset
        /// applies when isPermissionActive is false. Unlike AddressListRecipient_Create it
        /// refreshes the list's active-recipient count right after insertion and does not re-read
        /// the row, so the reply is built from the object AddressListRecipient_Create returned.
        /// </summary>
        public API.AddressBook.SAddressListRecipient AddressListRecipient_CreateForList(API.AddressBook.SAddressListRecipient sRecipient, int userId, int listId, bool isPermissionActive)
        {
            SMSCenter.SystemClasses.Address.AddressListRecipient _rcp = GetRecipient_FromSRecipient(sRecipient, userId);

            if (!isPermissionActive && _rcp.PermissionStatus != SMSCenter.SystemClasses.Address.EPermissionStatus.Blacklist) _rcp.PermissionStatus = SMSCenter.SystemClasses.Address.EPermissionStatus.Undefined;
            if (!isPermissionActive) _rcp.KVKKPermissionStatus = SMSCenter.SystemClasses.Address.EKVKKPermissionStatus.Undefined;

            _rcp = MainSystem.Context.AddressListManager.AddressListRecipient_Create(_rcp, listId);

            // The list's active count is refreshed before the contact row and push entry are
            // created.
            MainSystem.Context.AddressListManager.AddressList_UpdateActiveRecipientCount(listId);

            // FullAddress is passed as received here, with no empty-string fallback.
            var contact = MainSystem.Context.AddressListManager.AddressListRecipientContact_Create(new SMSCenter.SystemClasses.Address.AddressListRecipientContact
            {
                CityId = sRecipient.CityId,
                DistrictId = sRecipient.DistrictId,
                FullAddress = sRecipient.FullAddress,
                ListRecipientId = _rcp.ListRecipientId
            });

            sRecipient = GetSRecipient_FromRecipient(_rcp);
            sRecipient.CityId = contact.CityId;
            sRecipient.DistrictId = contact.DistrictId;
            sRecipient.FullAddress = contact.FullAddress;
            MainSystem.Context.AddressListManager.AddPushQueue(userId, _rcp.ListRecipientId, listId);

            return sRecipient;
        }

        /// <summary>
        /// Returns the recipient with its contact data only if the recipient's UserId equals
        /// userId; a main user's recipient is not returned to a sub-user here, unlike the update
        /// and delete paths. A foreign recipient yields an empty SAddressListRecipient. The contact
        /// is read before the ownership check, and a missing contact leaves the address fields
        /// unset.
        /// </summary>
        public API.AddressBook.SAddressListRecipient AddressListRecipient_Get(int recipientId, int userId)
        {
            var recipient = MainSystem.Context.AddressListManager.AddressListRecipient_Read(recipientId);
            var contact = MainSystem.Context.AddressListManager.AddressListRecipientContact_GetByListRecipientId(recipient.ListRecipientId);
            API.AddressBook.SAddressListRecipient _ret = new API.AddressBook.SAddressListRecipient();

            if (recipient.UserId == userId)
            {
                _ret = GetSRecipient_FromRecipient(recipient);
                if (contact != null)
                {
                    _ret.CityId = contact.CityId;
                    _ret.DistrictId = contact.DistrictId;
                    _ret.FullAddress = contact.FullAddress;
                }
            }

            return _ret;
        }

        /// <summary>
        /// Same rules as AddressListRecipient_Get, but in the V2 shape, where the permission status
        /// is expressed as SEIYSStatus and each channel flag as SEActiveStatus.
        /// </summary>
        public API.AddressBook.SAddressListRecipientV2 AddressListRecipient_GetV2(int recipientId, int userId)
        {
            var recipient = MainSystem.Context.AddressListManager.AddressListRecipient_Read(recipientId);
            var contact = MainSystem.Context.AddressListManager.AddressListRecipientContact_GetByListRecipientId(recipient.ListRecipientId);
            API.AddressBook.SAddressListRecipientV2 _ret = new API.AddressBook.SAddressListRecipientV2();

            if (recipient.UserId == userId)
            {
                _ret = GetSRecipient_FromRecipientV2(recipient);
                if (contact != null)
                {
                    _ret.CityId = contact.CityId;
                    _ret.DistrictId = contact.DistrictId;
                    _ret.FullAddress = contact.FullAddress;
                }
            }

            return _ret;
        }

        /// <summary>
        /// Richer view of one recipient. It returns null when no recipient has that id, an empty V3
        /// object when the recipient belongs to someone else, and otherwise adds contact data, the
        /// latest permission and KVKK history entries, the lists containing the recipient and the
        /// three Iys creation dates. The extra reads happen only after the ownership check passes.
        /// </summary>
        public API.AddressBook.SAddressListRecipientV3 AddressListRecipient_GetV3(int recipientId, int userId)
        {
            var recipient = MainSystem.Context.AddressListManager.AddressListRecipient_Read(recipientId);
            if (recipient == null) return null;
            API.AddressBook.SAddressListRecipientV3 _ret = new API.AddressBook.SAddressListRecipientV3();

            if (recipient.UserId == userId)
            {
                var contact = MainSystem.Context.AddressListManager.AddressListRecipientContact_GetByListRecipientId(recipient.ListRecipientId);
                var permissionHistory = MainSystem.Context.AddressListManager.RecipientPermissionHistory_GetLastPermissionActivity(recipient.ListRecipientId);
                var kvkkHistory = MainSystem.Context.AddressListManager.RecipientKVKKPermissionHistory_GetLastKVKKPermissionActivity(recipient.ListRecipientId);
                var list = MainSystem.Context.AddressListManager.AddressList_GetRecipientAddressLists(recipient.ListRecipientId);
                var sAddrList = new List<API.AddressBook.SAddressList_v3>();
                foreach (var ls in list)
                {
                    sAddrList.Add(GetSAddressList_FromAddressList_v3(ls));
                }

                _ret = GetSRecipient_FromRecipientV3(recipient);
                if(contact != null)
                {
                    _ret.CityId = contact.CityId;
                    _ret.DistrictId = contact.DistrictId;
                    _ret.FullAddress = contact.FullAddress;
                }
                // Without a history entry PermissionProcessDate and PermissionSource keep their
                // defaults; with one, the source is cast numerically from the storage enum into
                // the API enum.
                if (permissionHistory != null)
                {
                    _ret.PermissionProcessDate = permissionHistory.ProcessDate;
                    _ret.PermissionSource = (API.AddressBook.SEPermissionSource)permissionHistory.PermissionSource;
                }
                if (kvkkHistory != null)
                {
                    _ret.KVKKPermissionProcessDate = kvkkHistory.ProcessDate;
                    _ret.KVKKPermissionSource = (API.AddressBook.SEKVKKPermissionSource)kvkkHistory.KVKKPermissionSource;
                }

                _ret.AddressListArr = sAddrList;

                // IysSmsCreationDate is filled from the stored IysMsgCreationDate; the call and
                // email dates map one to one.
                _ret.IysCallCreationDate   = recipient.IysCallCreationDate;
                _ret.IysEmailCreationDate  = recipient.IysEmailCreationDate;
                _ret.IysSmsCreationDate    = recipient.IysMsgCreationDate;
            }

            return _ret;
        }

        /// <summary>
        /// Looks the recipient up by mobile number within userId's data, then applies the same
        /// owner check and V2 mapping as AddressListRecipient_GetV2, filling address fields from
        /// the contact when one exists.
        /// </summary>
        public API.AddressBook.SAddressListRecipientV2 AddressListRecipient_GetByMobileNumber(int userId, string mobileNumber)
        {
            var recipient = MainSystem.Context.AddressListManager.AddressListRecipient_ReadByMobileNumber(userId, mobileNumber);
            var contact = MainSystem.Context.AddressListManager.AddressListRecipientContact_GetByListRecipientId(recipient.ListRecipientId);
            API.AddressBook.SAddressListRecipientV2 _ret = new API.AddressBook.SAddressListRecipientV2();

            if (recipient.UserId == userId)
            {
                _ret = GetSRecipient_FromRecipientV2(recipient);
                if (contact != null)
                {
                    _ret.CityId = contact.CityId;
                    _ret.DistrictId = contact.DistrictId;
                    _ret.FullAddress = contact.FullAddress;
                }
            }

            return _ret;
        }

        /// <summary>
        /// Unlike AddressListRecipient_GetV3, every lookup here runs before the ownership check,
        /// and the Iys creation dates come from a second read of the recipient by its id. Address
        /// fields are not copied into this reply.
        /// </summary>
        public API.AddressBook.SAddressListRecipientV3 AddressListRecipient_GetByMobileNumber_V3(int userId, string mobileNumber)
        {
            var recipient = MainSystem.Context.AddressListManager.AddressListRecipient_ReadByMobileNumber(userId, mobileNumber);
            var contact = MainSystem.Context.AddressListManager.AddressListRecipientContact_GetByListRecipientId(recipient.ListRecipientId);
            var permissionHistory = MainSystem.Context.AddressListManager.RecipientPermissionHistory_GetLastPermissionActivity(recipient.ListRecipientId);
            var kvkkHistory = MainSystem.Context.AddressListManager.RecipientKVKKPermissionHistory_GetLastKVKKPermissionActivity(recipient.ListRecipientId);
            var list = MainSystem.Context.AddressListManager.AddressList_GetRecipientAddressLists(recipient.ListRecipientId);
            var sAddrList = new List<API.AddressBook.SAddressList_v3>();
            foreach (var ls in list)
            {
                sAddrList.Add(GetSAddressList_FromAddressList_v3(ls));
            }

            var recipient_ = MainSystem.Context.AddressListManager.AddressListRecipient_Read(recipient.ListRecipientId);
            API.AddressBook.SAddressListRecipientV3 _ret = new API.AddressBook.SAddressListRecipientV3();

            if (recipient.UserId == userId)
            {
                _ret = GetSRecipient_FromRecipientV3(recipient);
                _ret.PermissionProcessDate = permissionHistory?.ProcessDate;
                // The casts to nullable API enums keep null when there is no history entry and
                // otherwise convert by numeric value.
                _ret.PermissionSource = (API.AddressBook.SEPermissionSource?)permissionHistory?.PermissionSource;
                _ret.KVKKPermissionProcessDate = kvkkHistory?.ProcessDate;
                _ret.KVKKPermissionSource = (API.AddressBook.SEKVKKPermissionSource?)kvkkHistory?.KVKKPermissionSource;
                _ret.AddressListArr = sAddrList;

                _ret.IysCallCreationDate = recipient_.IysCallCreationDate;
                _ret.IysEmailCreationDate = recipient_.IysEmailCreationDate;
                _ret.IysSmsCreationDate = recipient_.IysMsgCreationDate;
            }

            return _ret;
        }

        /// <summary>
        /// Email-keyed twin of AddressListRecipient_GetByMobileNumber, with the same owner check,
        /// V2 mapping and optional contact fields.
        /// </summary>
        public API.AddressBook.SAddressListRecipientV2 AddressListRecipient_GetByEmailAddress(int userId, string email)
        {
            var recipient = MainSystem.Context.AddressListManager.AddressListRecipient_ReadByEmailAddress(userId, email);
            var contact = MainSystem.Context.AddressListManager.AddressListRecipientContact_GetByListRecipientId(recipient.ListRecipientId);
            API.AddressBook.SAddressListRecipientV2 _ret = new API.AddressBook.SAddressListRecipientV2();

            if (recipient.UserId == userId)
            {
                _ret = GetSRecipient_FromRecipientV2(recipient);
                if (contact != null)
                {
                    _ret.CityId = contact.CityId;
                    _ret.DistrictId = contact.DistrictId;
                    _ret.FullAddress = contact.FullAddress;
                }
            }

            return _ret;
        }
        /// <summary>
        /// Email-keyed twin of AddressListRecipient_GetByMobileNumber_V3: all reads first, then the
        /// owner check, history fields through null-conditional access and Iys dates from the
        /// re-read row.
        /// </summary>
        public API.AddressBook.SAddressListRecipientV3 AddressListRecipient_GetByEmailAddress_V3(int userId, string email)
        {
            var recipient = MainSystem.Context.AddressListManager.AddressListRecipient_ReadByEmailAddress(userId, email);
            var contact = MainSystem.Context.AddressListManager.AddressListRecipientContact_GetByListRecipientId(recipient.ListRecipientId);
            var permissionHistory = MainSystem.Context.AddressListManager.RecipientPermissionHistory_GetLastPermissionActivity(recipient.ListRecipientId);
            var kvkkHistory = MainSystem.Context.AddressListManager.RecipientKVKKPermissionHistory_GetLastKVKKPermissionActivity(recipient.ListRecipientId);
            var list = MainSystem.Context.AddressListManager.AddressList_GetRecipientAddressLists(recipient.ListRecipientId);
            var sAddrList = new List<API.AddressBook.SAddressList_v3>();
            foreach (var ls in list)
            {
                sAddrList.Add(GetSAddressList_FromAddressList_v3(ls));
            }

            var recipient_ = MainSystem.Context.AddressListManager.AddressListRecipient_Read(recipient.ListRecipientId);
            API.AddressBook.SAddressListRecipientV3 _ret = new API.AddressBook.SAddressListRecipientV3();

            if (recipient.UserId == userId)
            {
                _ret = GetSRecipient_FromRecipientV3(recipient);
                _ret.PermissionProcessDate = permissionHistory?.ProcessDate;
                _ret.PermissionSource = (API.AddressBook.SEPermissionSource?)permissionHistory?.PermissionSource;
                _ret.KVKKPermissionProcessDate = kvkkHistory?.ProcessDate;
                _ret.KVKKPermissionSource = (API.AddressBook.SEKVKKPermissionSource?)kvkkHistory?.KVKKPermissionSource;
                _ret.AddressListArr = sAddrList;

                _ret.IysCallCreationDate = recipient_.IysCallCreationDate;
                _ret.IysEmailCreationDate = recipient_.IysEmailCreationDate;
                _ret.IysSmsCreationDate = recipient_.IysMsgCreationDate;
            }

            return _ret;
        }

        /// <summary>
        /// Storage-to-API mapping for a recipient. Gender codes map "F" to Female, "M" to Male and
        /// anything else, null included, to Unknown. Both status enums are converted by numeric
        /// value through Enum.Parse, and the channel flags are copied as bools. ListId and the
        /// address fields are not set here, which is why callers add contact data afterwards.
        /// </summary>
        private SMSCenterWebService.API.AddressBook.SAddressListRecipient GetSRecipient_FromRecipient(SMSCenter.SystemClasses.Address.AddressListRecipient _rcp)
        {
            SMSCenterWebService.API.AddressBook.SAddressListRecipient _ret = new API.AddressBook.SAddressListRecipient()
            {
                ListRecipientId = _rcp.ListRecipientId,
                Name = _rcp.Name,
                Surname = _rcp.Surname,
                MobilePhone = _rcp.MobilePhone,
                Email = _rcp.Email,
                TcKimlik = _rcp.TcKimlik,
                VergiNo = _rcp.VergiNo,
                Gender = _rcp.Gender == "F" ? API.AddressBook.SEGender.Female : _rcp.Gender == "M" ? API.AddressBook.SEGender.Male : API.AddressBook.SEGender.Unknown,
                Birthdate = _rcp.Birthdate,
                PermissionStatus = (API.AddressBook.SEPermissionStatus)Enum.Parse(typeof(API.AddressBook.SEPermissionStatus), ((int)_rcp.PermissionStatus).ToString()),
                KVKKPermissionStatus = (API.AddressBook.SEKVKKPermissionStatus)Enum.Parse(typeof(API.AddressBook.SEKVKKPermissionStatus), ((int)_rcp.KVKKPermissionStatus).ToString()),
                IsActiveSms = _rcp.IsActiveSms,
                IsActiveMail = _rcp.IsActiveMail,
                IsActiveCallCenter = _rcp.IsActiveCallCenter,
                IsActiveIvr = _rcp.IsActiveIvr,
                IsActiveMms = _rcp.IsActiveMms,
                IsActivePush = _rcp.IsActivePush,
                IsActiveWhatsapp = _rcp.IsActiveWhatsapp,
                CreateDate = _rcp.CreateDate,
                UpdateDate = _rcp.UpdateDate
            };
            return _ret;
        }

        /// <summary>
        /// Differs from GetSRecipient_FromRecipient in two ways: PermissionStatus becomes
        /// SEIYSStatus by numeric value, and each channel bool becomes SEActiveStatus through the
        /// number 1 for true and 0 for false.
        /// </summary>
        private SMSCenterWebService.API.AddressBook.SAddressListRecipientV2 GetSRecipient_FromRecipientV2(SMSCenter.SystemClasses.Address.AddressListRecipient _rcp)
        {
            SMSCenterWebService.API.AddressBook.SAddressListRecipientV2 _ret = new API.AddressBook.SAddressListRecipientV2()
            {
                ListRecipientId = _rcp.ListRecipientId,
                Name = _rcp.Name,
                Surname = _rcp.Surname,
                MobilePhone = _rcp.MobilePhone,
                Email = _rcp.Email,
                TcKimlik = _rcp.TcKimlik,
                VergiNo = _rcp.VergiNo,
                Gender = _rcp.Gender == "F" ? API.AddressBook.SEGender.Female : _rcp.Gender == "M" ? API.AddressBook.SEGender.Male : API.AddressBook.SEGender.Unknown,
                Birthdate = _rcp.Birthdate,
                PermissionStatus = (SEIYSStatus)Enum.Parse(typeof(SEIYSStatus), ((int)_rcp.PermissionStatus).ToString()),
                KVKKPermissionStatus = (API.AddressBook.SEKVKKPermissionStatus)Enum.Parse(typeof(API.AddressBook.SEKVKKPermissionStatus), ((int)_rcp.KVKKPermissionStatus).ToString()),
                IsActiveSms = (SEActiveStatus)Enum.Parse(typeof(SEActiveStatus), (_rcp.IsActiveSms ? 1 : 0).ToString()),
                IsActiveMail = (SEActiveStatus)Enum.Parse(typeof(SEActiveStatus), (_rcp.IsActiveMail ? 1 : 0).ToString()),
                IsActiveCallCenter = (SEActiveStatus)Enum.Parse(typeof(SEActiveStatus), (_rcp.IsActiveCallCenter ? 1 : 0).ToString()),
                IsActiveIvr = (SEActiveStatus)Enum.Parse(typeof(SEActiveStatus), (_rcp.IsActiveIvr ? 1 : 0).ToString()),
                IsActivePush = (SEActiveStatus)Enum.Parse(typeof(SEActiveStatus), (_rcp.IsActivePush ? 1 : 0).ToString()),
                IsActiveWhatsapp = (SEActiveStatus)Enum.Parse(typeof(SEActiveStatus), (_rcp.IsActiveWhatsapp ? 1 : 0).ToString()),
                CreateDate = _rcp.CreateDate,
                UpdateDate = _rcp.UpdateDate
            };
            return _ret;
        }
        /// <summary>
        /// Same conversions as the V2 mapper for the V3 shape; history, list membership, contact
        /// and Iys fields are filled in by the callers after this returns.
        /// </summary>
        private SMSCenterWebService.API.AddressBook.SAddressListRecipientV3 GetSRecipient_FromRecipientV3(SMSCenter.SystemClasses.Address.AddressListRecipient _rcp)
        {
            SMSCenterWebService.API.AddressBook.SAddressListRecipientV3 _ret = new API.AddressBook.SAddressListRecipientV3()
            {
                ListRecipientId = _rcp.ListRecipientId,
                Name = _rcp.Name,
                Surname = _rcp.Surname,
                MobilePhone = _rcp.MobilePhone,
                Email = _rcp.Email,
                TcKimlik = _rcp.TcKimlik,
                VergiNo = _rcp.VergiNo,
                Gender = _rcp.Gender == "F" ? API.AddressBook.SEGender.Female : _rcp.Gender == "M" ? API.AddressBook.SEGender.Male : API.AddressBook.SEGender.Unknown,
                Birthdate = _rcp.Birthdate,
                PermissionStatus = (SEIYSStatus)Enum.Parse(typeof(SEIYSStatus), ((int)_rcp.PermissionStatus).ToString()),
                KVKKPermissionStatus = (API.AddressBook.SEKVKKPermissionStatus)Enum.Parse(typeof(API.AddressBook.SEKVKKPermissionStatus), ((int)_rcp.KVKKPermissionStatus).ToString()),
                IsActiveSms = (SEActiveStatus)Enum.Parse(typeof(SEActiveStatus), (_rcp.IsActiveSms ? 1 : 0).ToString()),
                IsActiveMail = (SEActiveStatus)Enum.Parse(typeof(SEActiveStatus), (_rcp.IsActiveMail ? 1 : 0).ToString()),
                IsActiveCallCenter = (SEActiveStatus)Enum.Parse(typeof(SEActiveStatus), (_rcp.IsActiveCallCenter ? 1 : 0).ToString()),
                IsActiveIvr = (SEActiveStatus)Enum.Parse(typeof(SEActiveStatus), (_rcp.IsActiveIvr ? 1 : 0).ToString()),
                IsActivePush = (SEActiveStatus)Enum.Parse(typeof(SEActiveStatus), (_rcp.IsActivePush ? 1 : 0).ToString()),
                IsActiveWhatsapp = (SEActiveStatus)Enum.Parse(typeof(SEActiveStatus), (_rcp.IsActiveWhatsapp ? 1 : 0).ToString()),
                CreateDate = _rcp.CreateDate

            };
            return _ret;
        }

        /// <summary>
        /// API-to-storage mapping used by create and update. UserId comes from the caller, not the
        /// request, and FixedMobilePhone gets the same MobilePhone text. Gender maps Female to "F",
        /// Male to "M" and everything else to "U". Both statuses convert by numeric value, and
        /// Description, CreateDate and UpdateDate are copied as sent.
        /// </summary>
        private SMSCenter.SystemClasses.Address.AddressListRecipient GetRecipient_FromSRecipient(SMSCenterWebService.API.AddressBook.SAddressListRecipient sRecipient, int userId)
        {
            SMSCenter.SystemClasses.Address.AddressListRecipient _rcp = new SMSCenter.SystemClasses.Address.AddressListRecipient
            {
                ListRecipientId = sRecipient.ListRecipientId,
                UserId = userId,
                Name = sRecipient.Name,
                Surname = sRecipient.Surname,
                MobilePhone = sRecipient.MobilePhone,
                FixedMobilePhone = sRecipient.MobilePhone,
                Email = sRecipient.Email,
                TcKimlik = sRecipient.TcKimlik,
                VergiNo = sRecipient.VergiNo,
                Gender = (sRecipient.Gender == SMSCenterWebService.API.AddressBook.SEGender.Female) ? "F" : (sRecipient.Gender == SMSCenterWebService.API.AddressBook.SEGender.Male ? "M" : "U"),
                Birthdate = sRecipient.Birthdate,
                PermissionStatus = (SMSCenter.SystemClasses.Address.EPermissionStatus)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EPermissionStatus), ((int)sRecipient.PermissionStatus).ToString()),
                KVKKPermissionStatus = (SMSCenter.SystemClasses.Address.EKVKKPermissionStatus)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EKVKKPermissionStatus), ((int)sRecipient.KVKKPermissionStatus).ToString()),
                IsActiveSms = sRecipient.IsActiveSms,
                IsActiveMail = sRecipient.IsActiveMail,
                IsActiveCallCenter = sRecipient.IsActiveCallCenter,
                IsActiveIvr = sRecipient.IsActiveIvr,
                IsActiveMms = sRecipient.IsActiveMms,
                IsActivePush = sRecipient.IsActivePush,
                IsActiveWhatsapp = sRecipient.IsActiveWhatsapp,
                CreateDate = sRecipient.CreateDate,
                UpdateDate = sRecipient.UpdateDate,
                Description = sRecipient.Description
            };

            return _rcp;
        }

        /// <summary>
        /// Replaces a recipient's stored data with the request and logs what changed. The user and
        /// the user's main user are accepted owners, and permission management counts as active if
        /// either has it on. Old channel flags and both statuses are captured before the request
        /// overwrites them. After persisting, the active counts of every list holding the recipient
        /// are refreshed, history is written only for changes, and the stored row comes back with
        /// the request's address. A foreign recipient leaves storage untouched and the request is
        /// returned unchanged.
        /// </summary>
        public API.AddressBook.SAddressListRecipient AddressListRecipient_Update(API.AddressBook.SAddressListRecipient sRecipient, int userId)
        {
            // Keeps the incoming object so its address fields can still be returned after
            // sRecipient is reassigned to the stored row.
            var requestedRecipient = sRecipient;
            SMSCenter.SystemClasses.Address.AddressListRecipient _rcp = MainSystem.Context.AddressListManager.AddressListRecipient_Read(sRecipient.ListRecipientId);

            SMSCenter.Users.User uUser = MainSystem.Context.Users.GetUser(userId);
            SMSCenter.Users.User uMainuser = null;

            if (uUser.MainUserId != 0)
            {
                uMainuser = MainSystem.Context.Users.GetUser(uUser.MainUserId);
            }
            bool isPermissionManagementSystemActive = uUser.SettingsPermissionDb.IsPermissionManagementSystemActive || (uMainuser != null && uMainuser.SettingsPermissionDb.IsPermissionManagementSystemActive);

            if (_rcp.UserId == userId || _rcp.UserId == uUser.MainUserId)
            {
                // Snapshot of the seven stored channel flags, compared later against the request
                // to decide which channel histories to write.
                bool s_IsActiveSms = _rcp.IsActiveSms;
                bool s_IsActiveMail = _rcp.IsActiveMail;
                bool s_IsActiveMms = _rcp.IsActiveMms;
                bool s_IsActiveIvr = _rcp.IsActiveIvr;
                bool s_IsActivePush = _rcp.IsActivePush;
                bool s_IsActiveWhatsapp = _rcp.IsActiveWhatsapp;
                bool s_IsActiveCallCenter = _rcp.IsActiveCallCenter;

                // The enums are cast directly between API and storage types, so they compare by
                // numeric value: stored 1 against requested 1 gives no KVKK history.
                bool isKVKKHistory = _rcp.KVKKPermissionStatus != (SMSCenter.SystemClasses.Address.EKVKKPermissionStatus)sRecipient.KVKKPermissionStatus ? true : false;

                // This comparison uses the requested status before any reset below; when the
                // system is off no history is written, so the reset does not affect these flags'
                // use.
                bool isPermissionHistory = _rcp.PermissionStatus != (SMSCenter.SystemClasses.Address.EPermissionStatus)sRecipient.PermissionStatus ? true : false;

                // Every property is taken from the request, so fields the caller left out arrive
                // with the XML layer's defaults (empty strings, a MinValue birthdate, channels on)
                // and overwrite what was stored.
                _rcp = GetRecipient_FromSRecipient(sRecipient, userId);

                // Blacklist survives this reset, matching the rule in AddressListRecipient_Create.
                if (!isPermissionManagementSystemActive && _rcp.PermissionStatus != SMSCenter.SystemClasses.Address.EPermissionStatus.Blacklist) //api kullanan izin alma aşamasınız direk ticari ileti gönderiyorsa izin durumu direk optin oluyor. Bunu söndürdük
                    _rcp.PermissionStatus = SMSCenter.SystemClasses.Address.EPermissionStatus.Undefined;

                if (!isPermissionManagementSystemActive)
                    _rcp.KVKKPermissionStatus = SMSCenter.SystemClasses.Address.EKVKKPermissionStatus.Undefined;

                // NotPermitted switches every channel off. Both the record and the request are
                // changed, so the comparisons below see the channels as off and write a
                // FormDeactivation entry for each channel that had been on.
                if (isPermissionManagementSystemActive && sRecipient.PermissionStatus == API.AddressBook.SEPermissionStatus.NotPermitted)
                {
                    _rcp.IsActiveCallCenter = sRecipient.IsActiveCallCenter = false;
                    _rcp.IsActiveIvr = sRecipient.IsActiveIvr = false;
                    _rcp.IsActiveMail = sRecipient.IsActiveMail = false;
                    _rcp.IsActiveMms = sRecipient.IsActiveMms = false;
                    _rcp.IsActivePush = sRecipient.IsActivePush = false;
                    _rcp.IsActiveSms = sRecipient.IsActiveSms = false;
                    _rcp.IsActiveWhatsapp = sRecipient.IsActiveWhatsapp = false;
                }

                // Three separate writes follow: the main properties, then the seven channel flags,
                // then the contact row with a null FullAddress stored as an empty string.
                MainSystem.Context.AddressListManager.AddressListRecipient_UpdateProperties(_rcp);
                MainSystem.Context.AddressListManager.AddressListRecipient_UpdateIsActiveAddress(_rcp.ListRecipientId, _rcp.IsActiveSms, _rcp.IsActiveMail, _rcp.IsActiveMms, _rcp.IsActiveIvr, _rcp.IsActivePush, _rcp.IsActiveWhatsapp, _rcp.IsActiveCallCenter);
                MainSystem.Context.AddressListManager.AddressListRecipientContact_UpdateValues(_rcp.ListRecipientId, sRecipient.CityId, sRecipient.DistrictId, sRecipient.FullAddress ?? "");

                // Every list containing the recipient has its active count refreshed in one call,
                // with the ids joined by commas: lists 4, 9 and 12 give "4,9,12".
                List<int> idList = new List<int>();
                foreach (var item in MainSystem.Context.AddressListManager.AddressList_GetRecipientAddressLists(_rcp.ListRecipientId))
                {
                    idList.Add(item.ListId);
                }

                MainSystem.Context.AddressListManager.AddressList_UpdateActiveRecipientCount(string.Join(",", idList));

                if (isPermissionManagementSystemActive)
                {
                    // Main status history is written only when the status changed; its date and
                    // source default to now and API as in the create path, and a supplied source
                    // is converted by name.
                    if (isPermissionHistory)
                    {
                        var history = new SMSCenter.SystemClasses.Address.RecipientPermissionHistory()
                        {
                            IdenticalId = _rcp.ListRecipientId,
                            ProcessDate = sRecipient.PermissionProcessDate == null ? DateTime.Now : sRecipient.PermissionProcessDate.Value,
                            PermissionStatus = _rcp.PermissionStatus,
                            PermissionSource = sRecipient.PermissionSource == null ? SMSCenter.SystemClasses.Address.EPermissionSource.API : (SMSCenter.SystemClasses.Address.EPermissionSource)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EPermissionSource), sRecipient.PermissionSource.ToString()),
                            MobileNumber = _rcp.MobilePhone,
                            UserId = userId,
                            IsUpdate = false
                        };
                        MainSystem.Context.AddressListManager.RecipientPermissionHistory_Create(history);
                    }

                    // KVKK history needs both the user's own IsFacebookAppActive flag and a change
                    // in KVKK status.
                    if (uUser.SettingsPermissionDb.IsFacebookAppActive && isKVKKHistory)
                    {
                        SMSCenter.SystemClasses.Address.RecipientKVKKPermissionHistory historyKVKK = new SMSCenter.SystemClasses.Address.RecipientKVKKPermissionHistory()
                        {
                            IdenticalId = _rcp.ListRecipientId,
                            ProcessDate = sRecipient.KVKKPermissionProcessDate == null ? DateTime.Now : sRecipient.KVKKPermissionProcessDate.Value,
                            KVKKPermissionStatus = _rcp.KVKKPermissionStatus,
                            KVKKPermissionSource = sRecipient.KVKKPermissionSource == null ? SMSCenter.SystemClasses.Address.EKVKKPermissionSource.API : (SMSCenter.SystemClasses.Address.EKVKKPermissionSource)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EKVKKPermissionSource), sRecipient.KVKKPermissionSource.ToString()),
                            MobileNumber = _rcp.MobilePhone,
                            UserId = userId
                        };
                        MainSystem.Context.AddressListManager.RecipientKVKKPermissionHistory_Create(historyKVKK);
                    }


                    // From here on one history entry is written per channel whose flag differs
                    // from the snapshot, each with IsUpdate true; unchanged channels write
                    // nothing. Example: SMS on before and off in the request gives a single
                    // FormDeactivation entry for SMS.
                    if (s_IsActiveSms != sRecipient.IsActiveSms)
                    {
                        var historySMS = new SMSCenter.SystemClasses.Address.RecipientPermissionHistory()
                        {
                            IdenticalId = _rcp.ListRecipientId,
                            ProcessDate = DateTime.Now,
                            Description = "Sms Gönderim İzni",
                            PermissionStatus = sRecipient.IsActiveSms ? SMSCenter.SystemClasses.Address.EPermissionStatus.FormActivation : SMSCenter.SystemClasses.Address.EPermissionStatus.FormDeactivation,
                            PermissionSource = SMSCenter.SystemClasses.Address.EPermissionSource.API,
                            MobileNumber = _rcp.MobilePhone,
                            UserId = userId,
                            IsUpdate = true
                        };
                        MainSystem.Context.AddressListManager.RecipientPermissionHistory_Create(historySMS);
                    }


                    if (s_IsActiveMail != sRecipient.IsActiveMail)
                    {
                        var historyMail = new SMSCenter.SystemClasses.Address.RecipientPermissionHistory()
                        {
                            IdenticalId = _rcp.ListRecipientId,
                            ProcessDate = DateTime.Now,
                            Description = "Mail Gönderim İzni",
                            PermissionStatus = sRecipient.IsActiveMail ? SMSCenter.SystemClasses.Address.EPermissionStatus.FormActivation : SMSCenter.SystemClasses.Address.EPermissionStatus.FormDeactivation,
                            PermissionSource = SMSCenter.SystemClasses.Address.EPermissionSource.API,
                            MobileNumber = _rcp.MobilePhone,
                            UserId = userId,
                            IsUpdate = true
                        };
                        MainSystem.Context.AddressListManager.RecipientPermissionHistory_Create(historyMail);
                    }

                    if (s_IsActiveMms != sRecipient.IsActiveMms)
                    {
                        var historyMms = new SMSCenter.SystemClasses.Address.RecipientPermissionHistory()
                        {
                            IdenticalId = _rcp.ListRecipientId,
                            ProcessDate = DateTime.Now,
                            Description = "MMS Gönderim İzni",
                            PermissionStatus = sRecipient.IsActiveMms ? SMSCenter.SystemClasses.Address.EPermissionStatus.FormActivation : SMSCenter.SystemClasses.Address.EPermissionStatus.FormDeactivation,
                            PermissionSource = SMSCenter.SystemClasses.Address.EPermissionSource.API,
                            MobileNumber = _rcp.MobilePhone,
                            UserId = userId,
                            IsUpdate = true
                        };
                        MainSystem.Context.AddressListManager.RecipientPermissionHistory_Create(historyMms);
                    }

                    if (s_IsActiveIvr != sRecipient.IsActiveIvr)
                    {
                        var historyIvr = new SMSCenter.SystemClasses.Address.RecipientPermissionHistory()
                        {
                            IdenticalId = _rcp.ListRecipientId,
                            ProcessDate = DateTime.Now,
                            Description = "IVR Gönderim İzni",
                            PermissionStatus = sRecipient.IsActiveIvr ? SMSCenter.SystemClasses.Address.EPermissionStatus.FormActivation : SMSCenter.SystemClasses.Address.EPermissionStatus.FormDeactivation,
                            PermissionSource = SMSCenter.SystemClasses.Address.EPermissionSource.API,
                            MobileNumber = _rcp.MobilePhone,
                            UserId = userId,
                            IsUpdate = true
                        };
                        MainSystem.Context.AddressListManager.RecipientPermissionHistory_Create(historyIvr);
                    }

                    if (s_IsActivePush != sRecipient.IsActivePush)
                    {
                        var historyPush = new SMSCenter.SystemClasses.Address.RecipientPermissionHistory()
                        {
                            IdenticalId = _rcp.ListRecipientId,
                            ProcessDate = DateTime.Now,
                            Description = "Push Gönderim İzni",
                            PermissionStatus = sRecipient.IsActivePush ? SMSCenter.SystemClasses.Address.EPermissionStatus.FormActivation : SMSCenter.SystemClasses.Address.EPermissionStatus.FormDeactivation,
                            PermissionSource = SMSCenter.SystemClasses.Address.EPermissionSource.API,
                            MobileNumber = _rcp.MobilePhone,
                            UserId = userId,
                            IsUpdate = true
                        };
                        MainSystem.Context.AddressListManager.RecipientPermissionHistory_Create(historyPush);
                    }


                    if (s_IsActiveWhatsapp != sRecipient.IsActiveWhatsapp)
                    {
                        var historyWhatsapp = new SMSCenter.SystemClasses.Address.RecipientPermissionHistory()
                        {
                            IdenticalId = _rcp.ListRecipientId,
                            ProcessDate = DateTime.Now,
                            Description = "Whatsapp Gönderim İzni",
                            PermissionStatus = sRecipient.IsActiveWhatsapp ? SMSCenter.SystemClasses.Address.EPermissionStatus.FormActivation : SMSCenter.SystemClasses.Address.EPermissionStatus.FormDeactivation,
                            PermissionSource = SMSCenter.SystemClasses.Address.EPermissionSource.API,
                            MobileNumber = _rcp.MobilePhone,
                            UserId = userId,
                            IsUpdate = true
                        };
                        MainSystem.Context.AddressListManager.RecipientPermissionHistory_Create(historyWhatsapp);
                    }

                    if (s_IsActiveCallCenter != sRecipient.IsActiveCallCenter)
                    {
                        var historyCallCenter = new SMSCenter.SystemClasses.Address.RecipientPermissionHistory()
                        {
                            IdenticalId = _rcp.ListRecipientId,
                            ProcessDate = DateTime.Now,
                            Description = "Çağrı Merkezi İzni",
                            PermissionStatus = sRecipient.IsActiveCallCenter ? SMSCenter.SystemClasses.Address.EPermissionStatus.FormActivation : SMSCenter.SystemClasses.Address.EPermissionStatus.FormDeactivation,
                            PermissionSource = SMSCenter.SystemClasses.Address.EPermissionSource.API,
                            MobileNumber = _rcp.MobilePhone,
                            UserId = userId,
                            IsUpdate = true
                        };
                        MainSystem.Context.AddressListManager.RecipientPermissionHistory_Create(historyCallCenter);
                    }
                }

                // The row is re-read after all writes so the reply shows stored values; the
                // address fields are then copied from the original request instead of being read
                // back.
                var recipient = MainSystem.Context.AddressListManager.AddressListRecipient_Read(sRecipient.ListRecipientId);
                sRecipient = GetSRecipient_FromRecipient(recipient);
                sRecipient.CityId = requestedRecipient.CityId;
                sRecipient.DistrictId = requestedRecipient.DistrictId;
                sRecipient.FullAddress = requestedRecipient.FullAddress;
            }

            return sRecipient;
        }

        /// <summary>
        /// Deletes a recipient owned by the user or by the user's main user, then deletes its
        /// contact row. A missing recipient or any other owner gives false without touching
        /// storage. The mainUserId == 0 test stops a user without a main user from matching
        /// recipients whose UserId is 0. The contact delete runs even when the recipient delete
        /// reports no rows, and the result reflects only the recipient delete.
        /// </summary>
        public bool AddressListRecipient_Delete(int recipientId, int userId)
        {
            var recipient = MainSystem.Context.AddressListManager.AddressListRecipient_Read(recipientId);
            var mainUserId = MainSystem.Context.Users.GetUser(userId).MainUserId;
            if (recipient == null || (recipient.UserId != userId && (mainUserId == 0 || recipient.UserId != mainUserId)))
                return false;
            int _count = MainSystem.Context.AddressListManager.AddressListRecipient_Delete(recipientId, userId);
            MainSystem.Context.AddressListManager.AddressListRecipientContact_DeleteByListRecipientId(recipientId);
            return _count > 0;
        }

        /// <summary>
        /// Sets opt-out by mobile number through
        /// AddressListRecipient_OptOutByMobileNumber_LinkedServer. The status argument decides the
        /// action, so the opt-in methods below call the same manager method with OptIn. No
        /// permission-system check or recipient lookup happens here, and the manager's return value
        /// is passed back as the count.
        /// </summary>
        public int RecipientOptOut(string mobileNumber, API.AddressBook.SEPermissionSource spSource, string description, int userId)
        {
            SMSCenter.SystemClasses.Address.EPermissionSource epSource = (SMSCenter.SystemClasses.Address.EPermissionSource)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EPermissionSource), ((int)spSource).ToString());
            return MainSystem.Context.AddressListManager.AddressListRecipient_OptOutByMobileNumber_LinkedServer(userId, mobileNumber, SMSCenter.SystemClasses.Address.EPermissionStatus.OptOut, epSource, description);
        }

        /// <summary>
        /// Overload that forwards processDate; in every overload that takes a date, the two
        /// arguments before it are fixed at 0 and an empty string.
        /// </summary>
        public int RecipientOptOut(string mobileNumber, API.AddressBook.SEPermissionSource spSource, string description, int userId, DateTime processDate)
        {
            SMSCenter.SystemClasses.Address.EPermissionSource epSource = (SMSCenter.SystemClasses.Address.EPermissionSource)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EPermissionSource), ((int)spSource).ToString());
            return MainSystem.Context.AddressListManager.AddressListRecipient_OptOutByMobileNumber_LinkedServer(userId, mobileNumber, SMSCenter.SystemClasses.Address.EPermissionStatus.OptOut, epSource, description, 0, "", processDate);
        }

        /// <summary>
        /// Opt-in through the same manager method as RecipientOptOut, with EPermissionStatus.OptIn
        /// and no process date.
        /// </summary>
        public int RecipientOptIn(string mobileNumber, API.AddressBook.SEPermissionSource spSource, string description, int userId)
        {
            SMSCenter.SystemClasses.Address.EPermissionSource epSource = (SMSCenter.SystemClasses.Address.EPermissionSource)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EPermissionSource), ((int)spSource).ToString());
            return MainSystem.Context.AddressListManager.AddressListRecipient_OptOutByMobileNumber_LinkedServer(userId, mobileNumber, SMSCenter.SystemClasses.Address.EPermissionStatus.OptIn, epSource, description);
        }

        /// <summary>
        /// Opt-in overload with a process date, built like the dated RecipientOptOut overload.
        /// </summary>
        public int RecipientOptIn(string mobileNumber, API.AddressBook.SEPermissionSource spSource, string description, int userId, DateTime processDate)
        {
            SMSCenter.SystemClasses.Address.EPermissionSource epSource = (SMSCenter.SystemClasses.Address.EPermissionSource)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EPermissionSource), ((int)spSource).ToString());
            return MainSystem.Context.AddressListManager.AddressListRecipient_OptOutByMobileNumber_LinkedServer(userId, mobileNumber, SMSCenter.SystemClasses.Address.EPermissionStatus.OptIn, epSource, description, 0, "", processDate);
        }

        /// <summary>
        /// Blacklists the recipient with this mobile number. An already blacklisted number is left
        /// untouched and reported with AffectedCount 0. Otherwise status and UpdateDate are set,
        /// the row is saved, and a history entry carrying the given source and description is
        /// written after the result object is prepared.
        /// </summary>
        public API.PermissionResultStatus RecipientBlackList(string mobileNumber, string description, int userId, SMSCenter.SystemClasses.Address.EPermissionSource source)
        {
            SMSCenter.SystemClasses.Address.AddressListRecipient _rcp = MainSystem.Context.AddressListManager.AddressListRecipient_ReadByMobileNumber(userId, mobileNumber);
            if (_rcp.PermissionStatus != SMSCenter.SystemClasses.Address.EPermissionStatus.Blacklist)
            {
                _rcp.PermissionStatus = SMSCenter.SystemClasses.Address.EPermissionStatus.Blacklist;
                _rcp.UpdateDate = DateTime.Now;
                var rCount = MainSystem.Context.AddressListManager.AddressListRecipient_UpdateProperties(_rcp);
                var history = new SMSCenter.SystemClasses.Address.RecipientPermissionHistory()
                {
                    IdenticalId = _rcp.ListRecipientId,
                    ProcessDate = DateTime.Now,
                    Description = description,
                    PermissionStatus = SMSCenter.SystemClasses.Address.EPermissionStatus.Blacklist,
                    PermissionSource = source,
                    MobileNumber = mobileNumber,
                    UserId = userId
                };

                var perRes = new API.PermissionResultStatus();
                // AffectedCount is the update's row count divided by 5 and rounded down: 10 gives
                // 2, 7 gives 1 and 4 gives 0.
                perRes.AffectedCount = (int)Math.Floor(rCount / 5.0);
                // Description is the stored phone number followed by a fixed message; the
                // already-blacklisted branch uses a different fixed message.
                perRes.Description = _rcp.MobilePhone + " ait numara kara listeye alındı";
                MainSystem.Context.AddressListManager.RecipientPermissionHistory_Create(history);
                return perRes;
            }
            else
            {
                return new API.PermissionResultStatus() { AffectedCount = 0, Description = _rcp.MobilePhone + " ait numara zaten kara listede" };
            }

        }


        /// <summary>
        /// Same steps as RecipientBlackList, but the history entry's source is
        /// EPermissionSource.Undefined instead of a caller-supplied one.
        /// </summary>
        public API.PermissionResultStatus SetRecipientBlackList(string mobileNumber, string description, int userId)
        {
            SMSCenter.SystemClasses.Address.AddressListRecipient _rcp = MainSystem.Context.AddressListManager.AddressListRecipient_ReadByMobileNumber(userId, mobileNumber);
            if (_rcp.PermissionStatus != SMSCenter.SystemClasses.Address.EPermissionStatus.Blacklist)
            {
                _rcp.PermissionStatus = SMSCenter.SystemClasses.Address.EPermissionStatus.Blacklist;
                _rcp.UpdateDate = DateTime.Now;
                var rCount = MainSystem.Context.AddressListManager.AddressListRecipient_UpdateProperties(_rcp);
                var history = new SMSCenter.SystemClasses.Address.RecipientPermissionHistory()
                {
                    IdenticalId = _rcp.ListRecipientId,
                    ProcessDate = DateTime.Now,
                    Description = description,
                    PermissionStatus = SMSCenter.SystemClasses.Address.EPermissionStatus.Blacklist,
                    PermissionSource = SMSCenter.SystemClasses.Address.EPermissionSource.Undefined,
                    MobileNumber = mobileNumber,
                    UserId = userId
                };

                var perRes = new API.PermissionResultStatus();
                perRes.AffectedCount = (int)Math.Floor(rCount / 5.0);
                perRes.Description = _rcp.MobilePhone + " ait numara kara listeye alındı";
                MainSystem.Context.AddressListManager.RecipientPermissionHistory_Create(history);
                return perRes;
            }
            else
            {
                return new API.PermissionResultStatus() { AffectedCount = 0, Description = _rcp.MobilePhone + " ait numara zaten kara listede" };
            }

        }


        /// <summary>
        /// KVKK counterpart of RecipientOptOut: the source converts into EKVKKPermissionSource by
        /// numeric value and AddressListRecipient_KVKKOptOutByMobileNumber_LinkedServer receives
        /// EKVKKPermissionStatus.OptOut.
        /// </summary>
        public int RecipientKVKKOptOut(string mobileNumber, API.AddressBook.SEKVKKPermissionSource spSource, string description, int userId)
        {
            SMSCenter.SystemClasses.Address.EKVKKPermissionSource epSource = (SMSCenter.SystemClasses.Address.EKVKKPermissionSource)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EKVKKPermissionSource), ((int)spSource).ToString());
            return MainSystem.Context.AddressListManager.AddressListRecipient_KVKKOptOutByMobileNumber_LinkedServer(userId, mobileNumber, SMSCenter.SystemClasses.Address.EKVKKPermissionStatus.OptOut, epSource, description);
        }

        /// <summary>
        /// Dated overload with the same fixed 0 and empty string before processDate as the non-KVKK
        /// overloads.
        /// </summary>
        public int RecipientKVKKOptOut(string mobileNumber, API.AddressBook.SEKVKKPermissionSource spSource, string description, int userId, DateTime processDate)
        {
            SMSCenter.SystemClasses.Address.EKVKKPermissionSource epSource = (SMSCenter.SystemClasses.Address.EKVKKPermissionSource)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EKVKKPermissionSource), ((int)spSource).ToString());
            return MainSystem.Context.AddressListManager.AddressListRecipient_KVKKOptOutByMobileNumber_LinkedServer(userId, mobileNumber, SMSCenter.SystemClasses.Address.EKVKKPermissionStatus.OptOut, epSource, description, 0, "", processDate);
        }

        /// <summary>
        /// KVKK opt-in through the same manager method, with EKVKKPermissionStatus.OptIn.
        /// </summary>
        public int RecipientKVKKOptIn(string mobileNumber, API.AddressBook.SEKVKKPermissionSource spSource, string description, int userId)
        {
            SMSCenter.SystemClasses.Address.EKVKKPermissionSource epSource = (SMSCenter.SystemClasses.Address.EKVKKPermissionSource)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EKVKKPermissionSource), ((int)spSource).ToString());
            return MainSystem.Context.AddressListManager.AddressListRecipient_KVKKOptOutByMobileNumber_LinkedServer(userId, mobileNumber, SMSCenter.SystemClasses.Address.EKVKKPermissionStatus.OptIn, epSource, description);
        }

        /// <summary>
        /// Dated KVKK opt-in overload, built like the others.
        /// </summary>
        public int RecipientKVKKOptIn(string mobileNumber, API.AddressBook.SEKVKKPermissionSource spSource, string description, int userId, DateTime processDate)
        {
            SMSCenter.SystemClasses.Address.EKVKKPermissionSource epSource = (SMSCenter.SystemClasses.Address.EKVKKPermissionSource)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EKVKKPermissionSource), ((int)spSource).ToString());
            return MainSystem.Context.AddressListManager.AddressListRecipient_KVKKOptOutByMobileNumber_LinkedServer(userId, mobileNumber, SMSCenter.SystemClasses.Address.EKVKKPermissionStatus.OptIn, epSource, description, 0, "", processDate);
        }
        /// <summary>
        /// Returns the recipient's permission history only when the recipient's UserId equals
        /// userId; otherwise an empty list. Source and status are converted into the API enums by
        /// numeric value and the remaining fields are copied.
        /// </summary>
        public List<API.AddressBook.SRecipientPermissionHistory> RecipientPermissionHistory(int recipientId, int userId)
        {
            var recipient = MainSystem.Context.AddressListManager.AddressListRecipient_Read(recipientId);
            List<API.AddressBook.SRecipientPermissionHistory> sHistoryList = new List<API.AddressBook.SRecipientPermissionHistory>();

            if (recipient.UserId == userId)
            {
                var historyList = MainSystem.Context.AddressListManager.RecipientPermissionHistory_GetListByIdenticalId(recipient.ListRecipientId,userId);

                foreach (SMSCenter.SystemClasses.Address.RecipientPermissionHistory item in historyList)
                {
                    var _hist = new API.AddressBook.SRecipientPermissionHistory()
                    {
                        MobileNumber = item.MobileNumber,
                        Description = item.Description,
                        PermissionId = item.PermissionId,
                        PermissionSource = (API.AddressBook.SEPermissionSource)Enum.Parse(typeof(API.AddressBook.SEPermissionSource), ((int)item.PermissionSource).ToString()),
                        PermissionStatus = (API.AddressBook.SEPermissionStatus)Enum.Parse(typeof(API.AddressBook.SEPermissionStatus), ((int)item.PermissionStatus).ToString()),
                        ProcessDate = item.ProcessDate,
                        ResponseText = item.ResponseText
                    };
                    sHistoryList.Add(_hist);
                }
            }
            return sHistoryList;
        }

        /// <summary>
        /// KVKK twin of RecipientPermissionHistory with the same owner rule; the stored
        /// PermissionId is exposed as KVKKPermissionId.
        /// </summary>
        public List<API.AddressBook.SRecipientKVKKPermissionHistory> RecipientKVKKPermissionHistory(int recipientId, int userId)
        {
            var recipient = MainSystem.Context.AddressListManager.AddressListRecipient_Read(recipientId);
            List<API.AddressBook.SRecipientKVKKPermissionHistory> sHistoryList = new List<API.AddressBook.SRecipientKVKKPermissionHistory>();

            if (recipient.UserId == userId)
            {
                var historyList = MainSystem.Context.AddressListManager.RecipientKVKKPermissionHistory_GetListByIdenticalId(recipient.ListRecipientId, userId);

                foreach (SMSCenter.SystemClasses.Address.RecipientKVKKPermissionHistory item in historyList)
                {
                    var _hist = new API.AddressBook.SRecipientKVKKPermissionHistory()
                    {
                        MobileNumber = item.MobileNumber,
                        Description = item.Description,
                        KVKKPermissionId = item.PermissionId,
                        KVKKPermissionSource = (API.AddressBook.SEKVKKPermissionSource)Enum.Parse(typeof(API.AddressBook.SEKVKKPermissionSource), ((int)item.KVKKPermissionSource).ToString()),
                        KVKKPermissionStatus = (API.AddressBook.SEKVKKPermissionStatus)Enum.Parse(typeof(API.AddressBook.SEKVKKPermissionStatus), ((int)item.KVKKPermissionStatus).ToString()),
                        ProcessDate = item.ProcessDate,
                        ResponseText = item.ResponseText
                    };
                    sHistoryList.Add(_hist);
                }
            }
            return sHistoryList;
        }

        /// <summary>
        /// Copies each IYS activation log entry for the given contact into the API shape field by
        /// field. Filtering by user and contact happens inside GetRecipientIYSOrgHistoryDetails;
        /// there is no recipient ownership check here.
        /// </summary>
        public List<API.AddressBook.SAddressListRecipient_IYSOrgActivationDetails> GetRecipientIYSOrgLogHistoryDetails(int userId, string contact)
        {
            List<IYSOrgActivationDetails> iysOrgActivationLog = MainSystem.Context.AddressListManager.GetRecipientIYSOrgHistoryDetails(userId, contact);
            var iysDetails = new List<API.AddressBook.SAddressListRecipient_IYSOrgActivationDetails>();

            foreach (var item in iysOrgActivationLog)
            {
                var _hist = new API.AddressBook.SAddressListRecipient_IYSOrgActivationDetails()
                {
                    ConsentApplicationResponse = item.ConsentApplicationResponse,
                    ConsentRequest = item.ConsentRequest,
                    ConsentSource = item.ConsentSource,
                    ConsentTimestamp = item.ConsentTimestamp,
                    ConsentType = item.ConsentType,
                    ContactDetail = item.ContactDetail,
                    CreationDate = item.CreationDate,
                    Description = item.Description,
                    ListRecipientId = item.ListRecipientId,
                    RequestStatus = item.RequestStatus,
                    Status = item.Status,
                    TransactionId = item.TransactionId
                };
                iysDetails.Add(_hist);
            }

            return iysDetails;
        }

        /// <summary>
        /// Same field-by-field copy for all IYS activation entries of the user between the two
        /// dates, as selected by GetIYSOrgHistoryDetailsBetweenDate.
        /// </summary>
        public List<API.AddressBook.SAddressListRecipient_IYSOrgActivationDetails> GetIYSOrgLogHistoryDetailsBetweenDate(int userId, DateTime startDate, DateTime endDate)
        {
            List<IYSOrgActivationDetails> iysOrgActivationLog = MainSystem.Context.AddressListManager.GetIYSOrgHistoryDetailsBetweenDate(userId, startDate, endDate);
            var iysDetails = new List<API.AddressBook.SAddressListRecipient_IYSOrgActivationDetails>();

            foreach (var item in iysOrgActivationLog)
            {
                var _hist = new API.AddressBook.SAddressListRecipient_IYSOrgActivationDetails()
                {
                    ConsentApplicationResponse = item.ConsentApplicationResponse,
                    ConsentRequest = item.ConsentRequest,
                    ConsentSource = item.ConsentSource,
                    ConsentTimestamp = item.ConsentTimestamp,
                    ConsentType = item.ConsentType,
                    ContactDetail = item.ContactDetail,
                    CreationDate = item.CreationDate,
                    Description = item.Description,
                    ListRecipientId = item.ListRecipientId,
                    RequestStatus = item.RequestStatus,
                    Status = item.Status,
                    TransactionId = item.TransactionId
                };
                iysDetails.Add(_hist);
            }

            return iysDetails;
        }

        /// <summary>
        /// Reports only the user's own flag, so a sub-user whose main user has it on still gets
        /// false.
        /// </summary>
        public bool AddressList_IsPermissionSystemActive(int userId)
        {
            return MainSystem.Context.Users.GetUser(userId).SettingsPermissionDb.IsPermissionManagementSystemActive;
        }

        /// <summary>
        /// Lists a list's custom field definitions when AddressList_ReadByUserId returns a list
        /// whose UserId equals userId; otherwise an empty list. totalCount is filled by the manager
        /// but not returned to the caller.
        /// </summary>
        public List<API.AddressBook.SAddressListCustomField> AddressListCustomFieldGetList(int userId, int listId)
        {
            var ls = MainSystem.Context.AddressListManager.AddressList_ReadByUserId(listId, userId);
            int totalCount = 0;
            List<API.AddressBook.SAddressListCustomField> sList = new List<API.AddressBook.SAddressListCustomField>();
            if (ls.UserId == userId)
            {
                var cfList = MainSystem.Context.AddressListManager.AddressListCustomField_GetListByListId(listId, out totalCount);
                foreach (SMSCenter.SystemClasses.Address.AddressListCustomField item in cfList)
                {
                    var sCF = GetSAddressListCustomField_FromAddressListCustomField(item);
                    sList.Add(sCF);
                }
            }
            return sList;
        }

        /// <summary>
        /// FieldType is stored as a byte; its number text is parsed into SECustomFieldType, so
        /// stored 2 becomes the member with value 2.
        /// </summary>
        private SMSCenterWebService.API.AddressBook.SAddressListCustomField GetSAddressListCustomField_FromAddressListCustomField(SMSCenter.SystemClasses.Address.AddressListCustomField _ac)
        {
            SMSCenterWebService.API.AddressBook.SAddressListCustomField _ret = new API.AddressBook.SAddressListCustomField()
            {
                ListId = _ac.ListId,
                CustomFieldId = _ac.CustomFieldId,
                CreateDate = _ac.CreateDate,
                FieldName = _ac.FieldName,
                FieldType = (API.AddressBook.SECustomFieldType)Enum.Parse(typeof(API.AddressBook.SECustomFieldType), _ac.FieldType.ToString()),
                IsMandatory = _ac.IsMandatory,
                UpdateDate = _ac.UpdateDate

            };
            return _ret;
        }

        /// <summary>
        /// Creates a custom field on a list owned by userId. The API enum is cast to byte for
        /// storage, the reverse of the mapper's conversion, and CreateDate is set here in server
        /// local time. A foreign list yields an empty SAddressListCustomField.
        /// </summary>
        public API.AddressBook.SAddressListCustomField AddressListCustomField_Create(int userId, int listId, string fieldName, API.AddressBook.SECustomFieldType customFieldType, bool isMandatory)
        {
            var ls = MainSystem.Context.AddressListManager.AddressList_ReadByUserId(listId, userId);
            var sCF = new API.AddressBook.SAddressListCustomField();
            if (ls.UserId == userId)
            {
                SMSCenter.SystemClasses.Address.AddressListCustomField _cf = new SMSCenter.SystemClasses.Address.AddressListCustomField
                {
                    CreateDate = DateTime.Now,
                    FieldName = fieldName,
                    FieldType = (byte)customFieldType,
                    IsMandatory = isMandatory,
                    ListId = listId
                };
                _cf = MainSystem.Context.AddressListManager.AddressListCustomField_Create(_cf);
                sCF = GetSAddressListCustomField_FromAddressListCustomField(_cf);
            }
            return sCF;
        }

        /// <summary>
        /// List ownership gates the read; the custom field itself is then read by customFieldId and
        /// mapped.
        /// </summary>
        public API.AddressBook.SAddressListCustomField AddressListCustomField_Get(int userId, int listId, int customFieldId)
        {
            var ls = MainSystem.Context.AddressListManager.AddressList_ReadByUserId(listId, userId);
            var sCF = new API.AddressBook.SAddressListCustomField();
            if (ls.UserId == userId)
            {
                var _cf = MainSystem.Context.AddressListManager.AddressListCustomField_Read(customFieldId);
                sCF = GetSAddressListCustomField_FromAddressListCustomField(_cf);

            }
            return sCF;
        }

        /// <summary>
        /// Returns a recipient's value for one custom field when the recipient's UserId equals
        /// userId; otherwise an empty result.
        /// </summary>
        public API.AddressBook.SAddressListRecipientCustomField AddressListCustomField_GetValue(int userId, int recipientId, int customFieldId)
        {
            var _rcp = MainSystem.Context.AddressListManager.AddressListRecipient_Read(recipientId);
            var _ret = new API.AddressBook.SAddressListRecipientCustomField();
            if (_rcp.UserId == userId)
            {
                SMSCenter.SystemClasses.Address.AddressListRecipientCustomField _rcf = MainSystem.Context.AddressListManager.AddressListRecipientCustomField_Read(recipientId, customFieldId);
                _ret = GetSAddressListRecipientCustomField_FromAddressListRecipientCustomField(_rcf);
            }
            return _ret;
        }

        /// <summary>
        /// Copies only the field id and the value; the recipient and list ids are not part of the
        /// API shape.
        /// </summary>
        private SMSCenterWebService.API.AddressBook.SAddressListRecipientCustomField GetSAddressListRecipientCustomField_FromAddressListRecipientCustomField(SMSCenter.SystemClasses.Address.AddressListRecipientCustomField _ac)
        {
            SMSCenterWebService.API.AddressBook.SAddressListRecipientCustomField _ret = new API.AddressBook.SAddressListRecipientCustomField()
            {
                CustomFieldId = _ac.CustomFieldId,
                CustomFieldValue = _ac.CustomFieldValue
            };
            return _ret;
        }

        /// <summary>
        /// Deletes only when the list belongs to userId and the field belongs to that list, both
        /// checked before the delete; true when at least one row was affected.
        /// </summary>
        public bool AddressListCustomField_Delete(int listId, int customFieldId, int userId)
        {
            int _count = 0;
            if (MainSystem.Context.AddressListManager.AddressList_ReadByUserId(listId, userId).UserId == userId && MainSystem.Context.AddressListManager.AddressListCustomField_Read(customFieldId).ListId == listId)
                _count = MainSystem.Context.AddressListManager.AddressListCustomField_Delete(customFieldId);

            return _count > 0;
        }

        /// <summary>
        /// Replaces the recipient's custom field values in one manager call. Each field definition
        /// is read to take its own ListId, so every value is stored against the list that defines
        /// the field. The method returns true whether or not the recipient belonged to userId; for
        /// a foreign recipient only the write is skipped.
        /// </summary>
        public bool AddressListRecipient_UpdateCustomFields(int recipientId, List<API.AddressBook.SAddressListRecipientCustomField> customFields, int userId)
        {
            if (MainSystem.Context.AddressListManager.AddressListRecipient_Read(recipientId).UserId == userId)
            {
                List<SMSCenter.SystemClasses.Address.AddressListRecipientCustomField> rcfList = new List<SMSCenter.SystemClasses.Address.AddressListRecipientCustomField>();
                foreach (API.AddressBook.SAddressListRecipientCustomField cf in customFields)
                {
                    var cfRec = MainSystem.Context.AddressListManager.AddressListCustomField_Read(cf.CustomFieldId);
                    SMSCenter.SystemClasses.Address.AddressListRecipientCustomField rcf = new SMSCenter.SystemClasses.Address.AddressListRecipientCustomField
                    {
                        CustomFieldId = cf.CustomFieldId,
                        CustomFieldValue = cf.CustomFieldValue,
                        IdenticalId = recipientId,
                        ListId = cfRec.ListId
                    };
                    rcfList.Add(rcf);
                }
                MainSystem.Context.AddressListManager.AddressListRecipient_UpdateRecipientCustomFields(recipientId, rcfList);
            }
            return true;
        }

        /// <summary>
        /// Reads the stored status for a mobile number and converts it into SEPermissionStatus by
        /// numeric value; the XML status query calls this once per number.
        /// </summary>
        public API.AddressBook.SEPermissionStatus AddressListRecipient_GetIYSStatusByMobileNumber(string mobileNumber, int userId)
        {
            var iysStatus = MainSystem.Context.AddressListManager.AddressListRecipient_GetIysStatusByMobileNumber(userId, mobileNumber);
            return (API.AddressBook.SEPermissionStatus)Enum.Parse(typeof(API.AddressBook.SEPermissionStatus), ((int)iysStatus).ToString());
        }

        /// <summary>
        /// KVKK counterpart that converts the stored KVKK status into SEKVKKPermissionStatus by
        /// numeric value.
        /// </summary>
        public API.AddressBook.SEKVKKPermissionStatus AddressListRecipient_GetKVKKStatusByMobileNumber(string mobileNumber, int userId)
        {
            var kvkkStatus = MainSystem.Context.AddressListManager.AddressListRecipient_GetKVKKStatusByMobileNumber(userId, mobileNumber);
            return (API.AddressBook.SEKVKKPermissionStatus)Enum.Parse(typeof(API.AddressBook.SEKVKKPermissionStatus), ((int)kvkkStatus).ToString());
        }

        /// <summary>
        /// Only users with IsFacebookAppActive get their forms; others get
        /// UnauthorizedPermissionDb.
        /// </summary>
        public List<PermitRequestForm> PermitRequestForm_GetList(int userId)
        {

            if (MainSystem.Context.Users.GetUser(userId).SettingsPermissionDb.IsFacebookAppActive)
            {
                return MainSystem.Context.Users.PermitRequestForm.PermitRequestForm_GetByUserId(userId);
            }
            else
                throw new APIException(APIError.UnauthorizedPermissionDb, "Unauthorized user to use permission database !");
        }

        /// <summary>
        /// Registers a pending permit-request recipient and texts the form link to the number. The
        /// form must belong to userId, otherwise an Unknown APIException is thrown. The temporary
        /// record and the SMS sender use the main user's id when there is one. Returns true once
        /// the SMS call returns, whatever the SMS response.
        /// </summary>
        public bool PermitRequestForm_CreateRequest(int userId, int formId, string mobileNumber, string name, string surname, string email, List<SPermitRequestFormRecipientCustomField> customFields, string VerificationCode)
        {
            if (MainSystem.Context.Users.GetUser(userId).SettingsPermissionDb.IsFacebookAppActive)
            {
                var form = MainSystem.Context.Users.PermitRequestForm.PermitRequestForm_Read(formId);
                if (form.UserId != userId)
                    throw new APIException(APIError.Unknown, "Gönderilecek Form bulunamadı !");

                // The number is normalised to its last 10 characters prefixed with 90 and parsed
                // as a long: "01234567890" becomes 901234567890. Fewer than 10 characters makes
                // Substring throw, and non-digits make long.Parse throw.
                var phoneNumber = long.Parse("90" + mobileNumber.Substring(mobileNumber.Length - 10));

                var mainUserId = MainSystem.Context.Users.GetUser(userId).MainUserId;

                // All seven channels start on, both statuses start at FormSent, and the record is
                // tied to the form and the form's list.
                PermitRequestFormRecipient_Temp _rec = new PermitRequestFormRecipient_Temp
                {
                    FixedMobilePhone = phoneNumber.ToString(),
                    UserId = mainUserId == 0 ? userId : mainUserId,
                    CreatedBy = userId,
                    IsActiveSms = true,
                    IsActiveCallCenter = true,
                    IsActiveMail = true,
                    IsActiveMms = true,
                    IsActiveIvr = true,
                    IsActivePush = true,
                    IsActiveWhatsapp = true,
                    PermissionStatus = SMSCenter.SystemClasses.Address.EPermissionStatus.FormSent,
                    KVKKPermissionStatus = SMSCenter.SystemClasses.Address.EKVKKPermissionStatus.FormSent,
                    PermitRequestFormId = formId,
                    ListId = form.ListId,
                    Name = name,
                    Surname = surname,
                    Email = email
                };

                // Created first because the custom field rows need the ListRecipientId this
                // returns.
                _rec = MainSystem.Context.Users.PermitRequestForm.PermitRequestFormRecipient_Temp_Create(_rec);

                // Null or empty customFields skip this step.
                if (customFields != null && customFields.Any())
                {
                    foreach (var cf in customFields)
                    {
                        PermitRequestFormRecipientCustomField_Temp _cf = new PermitRequestFormRecipientCustomField_Temp
                        {
                            CustomFieldId = cf.CustomFieldId,
                            ListId = form.ListId,
                            ListRecipientId = _rec.ListRecipientId,
                            CustomFieldValue = cf.CustomFieldValue
                        };
                        MainSystem.Context.Users.PermitRequestForm.PermitRequestFormRecipientCustomField_Temp_Create(_cf);
                    }
                }

                // CompressInt turns the normalised number into the token placed in the link; its
                // encoding is defined in CryptographyUtils.
                var compressInt = CryptographyUtils.CompressInt(phoneNumber);

                var returnText = "";
                string encodedVerificationCode = null;
                if (VerificationCode != null)
                {
                    // Each digit is shifted by 5 modulo 10, so "123" becomes "678" and "9" becomes
                    // "4".
                    encodedVerificationCode = string.Concat(VerificationCode.Select(c => ((c - '0' + 5) % 10).ToString()));
                }
                if (VerificationCode != null)
                {
                    // The link is the configured PermitRequestFormShortLink base, then /c/, the
                    // form id, the number token and, only when a verification code was given, the
                    // shifted code; the result replaces every {link} in the form's BeforeSMS text.
                    returnText = form.BeforeSMS.Replace("{link}", string.Format("{0}/c/{1}/{2}/{3}", System.Configuration.ConfigurationManager.AppSettings["PermitRequestFormShortLink"], form.Id, compressInt, encodedVerificationCode));
                }
                else
                {
                    returnText = form.BeforeSMS.Replace("{link}", string.Format("{0}/c/{1}/{2}", System.Configuration.ConfigurationManager.AppSettings["PermitRequestFormShortLink"], form.Id, compressInt));
                }

                // A space and the current server time are appended to the message text.
                returnText += string.Format(" {0}", DateTime.Now);
                // The response of _sendSmsViaOTP is not inspected.
                _sendSmsViaOTP(mobileNumber, returnText, (mainUserId==0 ? userId : mainUserId));


                return true;
            }
            else
                throw new APIException(APIError.UnauthorizedPermissionDb, "Unauthorized user to use permission database !");
        }

        /// <summary>
        /// Sends one SMS through an HTTP GET to the OTP service configured on the user's main user,
        /// or on the user itself when there is none. RestSharp adds the parameters of a GET request
        /// to the query string, so username, password, sender, recipient and text are sent as query
        /// parameters. An exception from Execute yields null; otherwise the raw response body is
        /// returned.
        /// </summary>
        private string _sendSmsViaOTP(string number, string message, int userId)
        {
            var oUser = MainSystem.Context.Users.GetUser(userId);
            // A null lookup is replaced by an empty User so the UserId test below can choose
            // between the two settings objects.
            var mainUser = MainSystem.Context.Users.GetUser(oUser.MainUserId) ?? new SMSCenter.Users.User();

            UserSettingsOTP Otp = mainUser.SettingsOTP;

            // A UserId of 0 means no usable main user, as for a user whose MainUserId is 0; then
            // the user's own OTP settings apply.
            if (mainUser.UserId == 0)
            {
                Otp = oUser.SettingsOTP;
            }

            var client = new RestClient(Otp.ServiceUrl);
            var request = new RestRequest("http/SendMsg.aspx", Method.GET);

            request.AddParameter("username", Otp.Username);
            request.AddParameter("password", Otp.Password);
            request.AddParameter("from", Otp.Sender);
            request.AddParameter("to", number);
            request.AddParameter("text", message);

            // Only exceptions thrown by Execute lead to null; an HTTP error status still returns
            // whatever Content holds.
            try
            {
                var response = client.Execute(request);
                return response.Content;
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// Sends the form's AfterSMS text with a /r/ link for the number, after the same
        /// IsFacebookAppActive gate as the request step. The number is normalised as in
        /// PermitRequestForm_CreateRequest before the form check, so a malformed number throws
        /// before a missing form is detected. A form whose Id is 0 or whose UserId differs throws
        /// Unknown.
        /// </summary>
        public bool SendThanksMessage(int userId, int formId, string mobileNumber)
        {
            if (MainSystem.Context.Users.GetUser(userId).SettingsPermissionDb.IsFacebookAppActive)
            {
                var mainUserId = MainSystem.Context.Users.GetUser(userId).MainUserId;
                var form = MainSystem.Context.Users.PermitRequestForm.PermitRequestForm_Read(formId);
                var phoneNumber = long.Parse("90" + mobileNumber.Substring(mobileNumber.Length - 10));

                var compressInt = CryptographyUtils.CompressInt(phoneNumber);

                if (form.Id != 0 && form.UserId == userId)
                {
                    var returnText = form.AfterSMS.Replace("{link}", string.Format("{0}/r/{1}/{2}", System.Configuration.ConfigurationManager.AppSettings["PermitRequestFormShortLink"], form.Id, compressInt));
                    returnText += string.Format(" {0}", DateTime.Now);
                    _sendSmsViaOTP(mobileNumber, returnText, (mainUserId == 0 ? userId : mainUserId));
                    return true;
                }
                else
                    throw new APIException(APIError.Unknown, "Gönderilecek Form bulunamadı !");
            }
            else
                throw new APIException(APIError.UnauthorizedPermissionDb, "Unauthorized user to use permission database !");
        }

        /// <summary>
        /// Records the call time through UpdateLastAddressBookAPICallDate before reading, so even
        /// an empty result updates it. Each row's status and source are parsed from their string
        /// form into the API enums, the KVKK fields are set to null, and only SMS and mail flags
        /// are copied.
        /// </summary>
        public List<API.AddressBook.SAddressListRecipientCustom> AddressListRecipient_GetHistoryBetweenDate(int userId, DateTime startDate, DateTime endDate)
        {
            MainSystem.Context.Users.SettingsProvider.UpdateLastAddressBookAPICallDate(userId);
            var recs = new List<API.AddressBook.SAddressListRecipientCustom>();
            var recList = MainSystem.Context.AddressListManager.AddressListRecipient_GetHistoryBetweenDate(userId, startDate, endDate);
            foreach (var rec in recList)
            {
                var sRec = new API.AddressBook.SAddressListRecipientCustom
                {
                    ListId = rec.ListId,
                    ListRecipientId = rec.ListRecipientId,
                    MobilePhone = rec.MobilePhone,
                    Email = rec.Email
                };
                sRec.PermissionStatus = (API.AddressBook.SEPermissionStatus)Enum.Parse(typeof(API.AddressBook.SEPermissionStatus), (rec.PermissionStatus).ToString());
                sRec.PermissionSource = (API.AddressBook.SEPermissionSource)Enum.Parse(typeof(API.AddressBook.SEPermissionSource), (rec.PermissionSource).ToString());
                sRec.KVKKPermissionStatus = null;
                sRec.KVKKPermissionSource = null;
                sRec.CreateDate = rec.CreateDate;
                sRec.UpdateDate = rec.UpdateDate;
                sRec.IsActiveSms = rec.IsActiveSms;
                sRec.IsActiveMail = rec.IsActiveMail;
                sRec.CustomerId = rec.CustomerId;
                recs.Add(sRec);
            }
            return recs;
        }

        /// <summary>
        /// Paged variant with 500 rows per page and totalCount from the manager; the V2 shape adds
        /// IsActiveCallCenter and has no KVKK fields.
        /// </summary>
        public List<API.AddressBook.SAddressListRecipientCustom_V2> AddressListRecipient_GetHistoryBetweenDate_V2(int userId, DateTime startDate, DateTime endDate, int pageId, out int totalCount)
        {
            MainSystem.Context.Users.SettingsProvider.UpdateLastAddressBookAPICallDate(userId);
            var recs = new List<API.AddressBook.SAddressListRecipientCustom_V2>();

            var recList = MainSystem.Context.AddressListManager.AddressListRecipient_GetHistoryBetweenDate_V2(userId, startDate, endDate, pageId, 500, out totalCount, true);

            foreach (var rec in recList)
            {
                var sRec = new API.AddressBook.SAddressListRecipientCustom_V2
                {
                    ListId = rec.ListId,
                    ListRecipientId = rec.ListRecipientId,
                    MobilePhone = rec.MobilePhone,
                    Email = rec.Email,
                    PermissionStatus = (API.AddressBook.SEPermissionStatus)Enum.Parse(typeof(API.AddressBook.SEPermissionStatus), (rec.PermissionStatus).ToString()),
                    PermissionSource = (API.AddressBook.SEPermissionSource)Enum.Parse(typeof(API.AddressBook.SEPermissionSource), (rec.PermissionSource).ToString()),
                    CreateDate = rec.CreateDate,
                    UpdateDate = rec.UpdateDate,
                    IsActiveSms = rec.IsActiveSms,
                    IsActiveMail = rec.IsActiveMail,
                    IsActiveCallCenter = rec.IsActiveCallCenter,
                    CustomerId = rec.CustomerId,
                };
                recs.Add(sRec);
            }
            return recs;
        }

        /// <summary>
        /// Paged KVKK list with 1000 rows per page, filtered by the kvkkStatus text as the manager
        /// interprets it; statuses and sources are parsed from their string form.
        /// </summary>
        public List<API.AddressBook.SAddressListRecipientCustomForKVKKList> AddressListRecipient_GetKVKKListBetweenDate(int userId, DateTime startDate, DateTime endDate, string kvkkStatus, int pageId, out int totalCount)
        {
            MainSystem.Context.Users.SettingsProvider.UpdateLastAddressBookAPICallDate(userId);
            var recs = new List<API.AddressBook.SAddressListRecipientCustomForKVKKList>();

            var recList = MainSystem.Context.AddressListManager.AddressListRecipient_GetKVKKListBetweenDate(userId, startDate, endDate, kvkkStatus, pageId, 1000, out totalCount, true);

            foreach (var rec in recList)
            {
                var sRec = new API.AddressBook.SAddressListRecipientCustomForKVKKList
                {
                    ListRecipientId = rec.ListRecipientId,
                    Name = rec.Name,
                    Surname = rec.Surname,
                    FixedMobilePhone = rec.FixedMobilePhone,
                    Email = rec.Email,
                    CreateDate = rec.CreateDate,
                    KVKKProcessDate = rec.KVKKProcessDate,
                    IsActiveSms = rec.IsActiveSms,
                    IsActiveMail = rec.IsActiveMail,
                    IsActiveCallCenter = rec.IsActiveCallCenter,
                    KVKKPermissionStatus = (API.AddressBook.SEKVKKPermissionStatus)Enum.Parse(typeof(API.AddressBook.SEKVKKPermissionStatus), (rec.KVKKPermissionStatus).ToString()),
                    KVKKPermissionSource = (API.AddressBook.SEKVKKPermissionSource)Enum.Parse(typeof(API.AddressBook.SEKVKKPermissionSource), (rec.KVKKPermissionSource).ToString()),
                    KVKKPermissionDescription = rec.KVKKPermissionDescription

                };
                recs.Add(sRec);
            }
            return recs;
        }

        /// <summary>
        /// Same V2 shape as the date query, but selected by an array of mobile numbers and without
        /// paging.
        /// </summary>
        public List<API.AddressBook.SAddressListRecipientCustom_V2> AddressListRecipient_GetHistoryByMobileNumber_V2(int userId,string[] mobileNumbers)
        {
            MainSystem.Context.Users.SettingsProvider.UpdateLastAddressBookAPICallDate(userId);
            var recs = new List<API.AddressBook.SAddressListRecipientCustom_V2>();

            var recList = MainSystem.Context.AddressListManager.AddressListRecipient_GetHistoryByMobileNumber_V2(userId, mobileNumbers);

            foreach (var rec in recList)
            {
                var sRec = new API.AddressBook.SAddressListRecipientCustom_V2
                {
                    ListId = rec.ListId,
                    ListRecipientId = rec.ListRecipientId,
                    MobilePhone = rec.MobilePhone,
                    Email = rec.Email,
                    PermissionStatus = (API.AddressBook.SEPermissionStatus)Enum.Parse(typeof(API.AddressBook.SEPermissionStatus), (rec.PermissionStatus).ToString()),
                    PermissionSource = (API.AddressBook.SEPermissionSource)Enum.Parse(typeof(API.AddressBook.SEPermissionSource), (rec.PermissionSource).ToString()),
                    CreateDate = rec.CreateDate,
                    UpdateDate = rec.UpdateDate,
                    IsActiveSms = rec.IsActiveSms,
                    IsActiveMail = rec.IsActiveMail,
                    IsActiveCallCenter = rec.IsActiveCallCenter,
                    CustomerId = rec.CustomerId,
                };
                recs.Add(sRec);
            }
            return recs;
        }


        /// <summary>
        /// Converts the source and the six channel settings through Enum.Parse of their numbers;
        /// each parameter already has the target type, so the values stay the same. Everything then
        /// goes to AddressListRecipient_MobileOptOut together with the optional permission date and
        /// description.
        /// </summary>
        public int RecipientMobileOptOut(int userId, string mobileNumber, SMSCenter.SystemClasses.Address.EPermissionSource spSource, string description, DateTime? permissionDate, SMSCenter.SystemClasses.Address.SESetStatus permSMS, SMSCenter.SystemClasses.Address.SESetStatus permIvr, SMSCenter.SystemClasses.Address.SESetStatus permPush, SMSCenter.SystemClasses.Address.SESetStatus permWhatsapp, SMSCenter.SystemClasses.Address.SESetStatus permCallCenter, SMSCenter.SystemClasses.Address.SESetStatus permEmail)
        {
            SMSCenter.SystemClasses.Address.EPermissionSource epSource = (SMSCenter.SystemClasses.Address.EPermissionSource)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EPermissionSource), ((int)spSource).ToString());

            var eSMS = (SMSCenter.SystemClasses.Address.SESetStatus)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.SESetStatus), ((int)permSMS).ToString());
            var eIvr = (SMSCenter.SystemClasses.Address.SESetStatus)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.SESetStatus), ((int)permIvr).ToString());
            var ePush = (SMSCenter.SystemClasses.Address.SESetStatus)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.SESetStatus), ((int)permPush).ToString());
            var eWhatsapp = (SMSCenter.SystemClasses.Address.SESetStatus)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.SESetStatus), ((int)permWhatsapp).ToString());
            var eCallCenter = (SMSCenter.SystemClasses.Address.SESetStatus)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.SESetStatus), ((int)permCallCenter).ToString());
            var eMail = (SMSCenter.SystemClasses.Address.SESetStatus)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.SESetStatus), ((int)permEmail).ToString());

            return MainSystem.Context.AddressListManager.AddressListRecipient_MobileOptOut(userId, mobileNumber, eSMS, eIvr, ePush, eWhatsapp, eCallCenter, eMail, epSource, permissionDate, description);
        }

        /// <summary>
        /// Opt-in twin of RecipientMobileOptOut, passing the same converted values to
        /// AddressListRecipient_MobileOptIn.
        /// </summary>
        public int RecipientMobileOptIn(int userId, string mobileNumber, SMSCenter.SystemClasses.Address.EPermissionSource spSource, string description, DateTime? permissionDate, SMSCenter.SystemClasses.Address.SESetStatus permSMS, SMSCenter.SystemClasses.Address.SESetStatus permIvr, SMSCenter.SystemClasses.Address.SESetStatus permPush, SMSCenter.SystemClasses.Address.SESetStatus permWhatsapp, SMSCenter.SystemClasses.Address.SESetStatus permCallCenter, SMSCenter.SystemClasses.Address.SESetStatus permEmail)
        {
            SMSCenter.SystemClasses.Address.EPermissionSource epSource = (SMSCenter.SystemClasses.Address.EPermissionSource)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EPermissionSource), ((int)spSource).ToString());

            var eSMS = (SMSCenter.SystemClasses.Address.SESetStatus)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.SESetStatus), ((int)permSMS).ToString());
            var eIvr = (SMSCenter.SystemClasses.Address.SESetStatus)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.SESetStatus), ((int)permIvr).ToString());
            var ePush = (SMSCenter.SystemClasses.Address.SESetStatus)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.SESetStatus), ((int)permPush).ToString());
            var eWhatsapp = (SMSCenter.SystemClasses.Address.SESetStatus)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.SESetStatus), ((int)permWhatsapp).ToString());
            var eCallCenter = (SMSCenter.SystemClasses.Address.SESetStatus)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.SESetStatus), ((int)permCallCenter).ToString());
            var eMail = (SMSCenter.SystemClasses.Address.SESetStatus)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.SESetStatus), ((int)permEmail).ToString());

            return MainSystem.Context.AddressListManager.AddressListRecipient_MobileOptIn(userId, mobileNumber, eSMS, eIvr, ePush, eWhatsapp, eCallCenter, eMail, epSource, permissionDate, description);
        }

        /// <summary>
        /// Email-only variant that hands the address, the converted email setting, the source, the
        /// optional date and the description to AddressListRecipient_EmailOptOut.
        /// </summary>
        public int RecipientEmailOptOut(int userId, string eMail, SMSCenter.SystemClasses.Address.EPermissionSource spSource, string description, DateTime? permissionDate, SMSCenter.SystemClasses.Address.SESetStatus permEmail)
        {
            SMSCenter.SystemClasses.Address.EPermissionSource epSource = (SMSCenter.SystemClasses.Address.EPermissionSource)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EPermissionSource), ((int)spSource).ToString());
            var eEMail = (SMSCenter.SystemClasses.Address.SESetStatus)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.SESetStatus), ((int)permEmail).ToString());
            return MainSystem.Context.AddressListManager.AddressListRecipient_EmailOptOut(userId, eMail, eEMail, spSource, permissionDate, description);
        }

        /// <summary>
        /// Email opt-in twin, forwarding the same values to AddressListRecipient_EmailOptIn.
        /// </summary>
        public int RecipientEmailOptIn(int userId, string eMail, SMSCenter.SystemClasses.Address.EPermissionSource spSource, string description, DateTime? permissionDate, SMSCenter.SystemClasses.Address.SESetStatus permEmail)
        {
            SMSCenter.SystemClasses.Address.EPermissionSource epSource = (SMSCenter.SystemClasses.Address.EPermissionSource)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.EPermissionSource), ((int)spSource).ToString());
            var eEMail = (SMSCenter.SystemClasses.Address.SESetStatus)Enum.Parse(typeof(SMSCenter.SystemClasses.Address.SESetStatus), ((int)permEmail).ToString());

            return MainSystem.Context.AddressListManager.AddressListRecipient_EmailOptIn(userId, eMail, eEMail, spSource, permissionDate, description);
        }

        /// <summary>
        /// Moves a recipient into another list. Both the target list and the recipient must have
        /// UserId equal to userId; a main user's records are not accepted here. Either failure
        /// throws Unknown with a message that differs only by its trailing period, which is the one
        /// way to tell the two checks apart. Returns true once the move call returns.
        /// </summary>
        public bool AddressListRecipient_MoveToList(int listRecipientId, int addListId, int userId)
        {
            var user = MainSystem.Context.Users.GetUser(userId);
            var _ls = MainSystem.Context.AddressListManager.AddressList_Read(addListId);
            if (_ls.UserId != userId)
            {
                throw new APIException(APIError.Unknown, "Lütfen verilerinizi kontrol ediniz.");
            }

            var _rc = MainSystem.Context.AddressListManager.AddressListRecipient_Read(listRecipientId);
            if (_rc.UserId != userId)
            {
                throw new APIException(APIError.Unknown, "Lütfen verilerinizi kontrol ediniz..");
            }

            MainSystem.Context.AddressListManager.AddressListRecipient_MoveRecipientToList(listRecipientId, addListId);
            return true;
        }

        private List<SMSCenter.SystemClasses.Address.AddressListRecipientContact> GetAddressListRecipientContactsBulk(List<int> listRecipientIds)
        {
            List<SMSCenter.SystemClasses.Address.AddressListRecipientContact> contacts = new List<SMSCenter.SystemClasses.Address.AddressListRecipientContact>();
            if (listRecipientIds == null || listRecipientIds.Count == 0)
            {
                return contacts; // Empty list if no IDs provided
            }

            string idPlaceholders = string.Join(",", listRecipientIds.Select((id, index) => "@id" + index)); // Parameter placeholders for the IN clause

            // NOLOCK reads without taking shared locks, so uncommitted rows may be returned; the
            // database name is fixed in the query text and the connection string is the System
            // database's.
            string sql = $@"
                SELECT ListRecipientId, CityId, DistrictId, FullAddress
                FROM smscenter_addressbook..AddressListRecipientContact(NOLOCK)
                WHERE ListRecipientId IN ({idPlaceholders})";

            // The using blocks close the connection and dispose the command and reader even if
            // reading throws.
            using (SqlConnection cnn = new SqlConnection(MainSystem.Context.Databases.System.ConnectionString))
            using (SqlCommand cmd = new SqlCommand(sql, cnn))
            {
                for (int i = 0; i < listRecipientIds.Count; i++)
                {
                    cmd.Parameters.AddWithValue("@id" + i, listRecipientIds[i]);
                }
                cnn.Open();
                using (var dReader = cmd.ExecuteReader())
                {
                    while (dReader.Read())
                    {
                        // A NULL CityId or DistrictId becomes 0 and a NULL FullAddress becomes
                        // null.
                        SMSCenter.SystemClasses.Address.AddressListRecipientContact model = new SMSCenter.SystemClasses.Address.AddressListRecipientContact()
                        {
                            ListRecipientId = dReader.GetInt32(0),
                            CityId = dReader.IsDBNull(1) ? 0 : dReader.GetInt32(1),
                            DistrictId = dReader.IsDBNull(2) ? 0 : dReader.GetInt32(2),
                            FullAddress = dReader.IsDBNull(3) ? null : dReader.GetString(3)
                        };
                        contacts.Add(model);
                    }
                }
            }
            return contacts;
        }

        /// <summary>
        /// Handles one XML packet and returns either the action's reply or an error packet. Order
        /// matters: the packet is parsed, the auth header is stored in RequestPacketAuthHeader, the
        /// action node is found, the caller is authenticated, and only then is the action run with
        /// the authenticated UserId. APIException keeps its own code, XmlException becomes
        /// XmlDocumentError, and any other exception becomes Unknown with its message; all three
        /// are logged with stack traces through the info log.
        /// </summary>
        public XmlDocument ExecuteXmlRequest(string xml, string clientIp)
        {
            XmlDocument retDoc = null;

            try
            {
                if (string.IsNullOrEmpty(xml))
                {
                    throw new APIException(APIError.XmlEmptyError, "no input to process.");
                }

                XmlDocument doc = new XmlDocument();
                // With XmlResolver set to null, LoadXml does not fetch external DTDs or entities
                // referenced by the input.
                doc.XmlResolver = null;
                doc.LoadXml(xml);
                if (doc.DocumentElement == null)
                {
                    throw new APIException(APIError.XmlEmptyError, "documentElement does not exist.");
                }

                XmlNode reqPckAuthHeaderNode = base.GetXmlNode(doc, "/packet/header/auth", true);
                RequestPacketAuthHeader = new PacketAuthHeader(reqPckAuthHeaderNode);
                // Only the first child node of /packet/body is taken as the action; any further
                // siblings are ignored.
                XmlNode actionNode = base.GetXmlNode(doc, "/packet/body", true).FirstChild;
                if (actionNode == null)
                {
                    throw new APIException(APIError.MissingActionNode, "/packet doesn't contain any action node.");
                }
                // Action names are matched in lower case, so RECIPIENT_GET and recipient_get
                // select the same branch.
                string actionNodeName = actionNode.Name.ToLowerInvariant();
                var sAuth = default(SMSCenter.Authorizes.AuthResponse);
                // A username in the header means credential login, with a flag set when the action
                // is opensession; without a username the header's session id is validated instead.
                if (!string.IsNullOrEmpty(RequestPacketAuthHeader.Username))
                {
                    sAuth = ValidateAuthorization(RequestPacketAuthHeader.Username, RequestPacketAuthHeader.Password, actionNodeName == "opensession", clientIp);
                }
                else
                {
                    sAuth = ValidateAuthorization(RequestPacketAuthHeader.SessionId);
                }

                // Each case passes the whole document and the authenticated UserId; the Execute_
                // method then locates its own body node again by path.
                switch (actionNodeName)
                {
                    case "opensession":
                        retDoc = XmlOpenSession(actionNode, sAuth.SessionId.ToString());
                        break;
                    case "addresslist_create":
                        retDoc = Execute_AddresslistCreate(doc, sAuth.UserId);
                        break;
                    case "addresslist_get":
                        retDoc = Execute_AddresslistGet(doc, sAuth.UserId);
                        break;
                    case "addresslist_getbyname":
                        retDoc = Execute_AddresslistGetByName(doc, sAuth.UserId);
                        break;
                    case "addresslist_delete":
                        retDoc = Execute_AddresslistDelete(doc, sAuth.UserId);
                        break;
                    case "addresslist_update":
                        retDoc = Execute_AddresslistUpdate(doc, sAuth.UserId);
                        break;
                    case "addresslist_getlist":
                        retDoc = Execute_AddresslistGetList(doc, sAuth.UserId);
                        break;
                    case "addresslist_getrecipients":
                        retDoc = Execute_AddresslistGetRecipients(doc, sAuth.UserId);
                        break;
                    case "addresslist_ispermissionsystemactive":
                        retDoc = Execute_AddresslistIsPermissionSystemActive(doc, sAuth.UserId);
                        break;
                    case "addresslist_optout":
                        retDoc = Execute_AddresslistOptOut(doc, sAuth.UserId);
                        break;
                    case "addresslist_optin":
                        retDoc = Execute_AddresslistOptIn(doc, sAuth.UserId);
                        break;
                    case "addresslist_blacklist":
                        retDoc = Execute_AddresslistBlackList(doc, sAuth.UserId);
                        break;
                    case "recipient_create":
                        retDoc = Execute_RecipientCreate(doc, sAuth.UserId);
                        break;
                    case "recipient_bulkcreate":
                        retDoc = Execute_RecipientBulkCreate(doc, sAuth.UserId);
                        break;
                    case "recipient_get":
                        retDoc = Execute_RecipientGet(doc, sAuth.UserId);
                        break;
                    case "recipient_delete":
                        retDoc = Execute_RecipientDelete(doc, sAuth.UserId);
                        break;
                    case "recipient_update":
                        retDoc = Execute_RecipientUpdate(doc, sAuth.UserId);
                        break;
                    case "recipient_optout":
                        retDoc = Execute_RecipientOptOut(doc, sAuth.UserId);
                        break;
                    case "recipient_optin":
                        retDoc = Execute_RecipientOptIn(doc, sAuth.UserId);
                        break;
                    case "recipient_blacklist":
                        retDoc = Execute_RecipientBlacklist(doc, sAuth.UserId);
                        break;
                    case "recipient_getpermissionhistory":
                        retDoc = Execute_RecipientPermissionHistory(doc, sAuth.UserId);
                        break;
                    case "recipient_getiysstatusbymobilenumber":
                        retDoc = Execute_RecipientGetIysStatusByMobileNumber(doc, sAuth.UserId);
                        break;
                    // Unknown names produce UnknownCommand with the node name in its original
                    // case.
                    default:
                        throw new APIException(APIError.UnknownCommand, string.Format("unknown node '{0}'", actionNode.Name));
                }
            }
            catch (APIException ex)
            {
                MainSystem.Context.LogWebServiceInfo("WebService AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                return GetResponsePacket(ex);
            }
            catch (XmlException xex)
            {
                MainSystem.Context.LogWebServiceInfo("WebService AddressbookAPI XML EXCEPTION ex: " + xex.Message + " stack :" + xex.StackTrace);
                // The XmlException is wrapped so the reply carries XmlDocumentError and the
                // parser's message.
                APIException apiException = new APIException(APIError.XmlDocumentError, xex.Message, xex);
                return GetResponsePacket(apiException);
            }
            catch (Exception ex)
            {
                MainSystem.Context.LogWebServiceInfo("WebService AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                // Everything else, including FormatException from int.Parse or bool.Parse in the
                // Execute_ methods, becomes an Unknown error carrying the exception's message.
                APIException apiException = new APIException(APIError.Unknown, ex.Message, ex);
                return GetResponsePacket(apiException);
            }
            // Reached only on success; retDoc is the reply built by the chosen Execute_ method.
            return retDoc;
        }

        /// <summary>
        /// Reads name (required) and comment (optional, default empty) and replies with only the
        /// new list id; a duplicate name throws from AddressListCreate and becomes an error packet.
        /// </summary>
        private XmlDocument Execute_AddresslistCreate(XmlDocument xmlDocument, int userId)
        {
            XmlNode createNode = GetXmlNode(xmlDocument, "/packet/body/addresslist_create", true);

            string name = GetXmlNode(createNode, "name", true).InnerText;
            string comment = (GetXmlNode(createNode, "comment", false) != null) ? GetXmlNode(createNode, "comment", false).InnerText : "";

            API.AddressBook.SAddressList resultList = AddressListCreate(name, comment, userId);

            XmlDocument retDoc = GetResponsePacket();
            XmlElement createElement = retDoc.CreateElement("addresslist_create");
            retDoc.DocumentElement.AppendChild(createElement);
            XmlElement idElement = retDoc.CreateElement("id");
            idElement.InnerText = resultList.ListId.ToString();
            createElement.AppendChild(idElement);
            return retDoc;
        }

        /// <summary>
        /// Replies with the list's fields. Dates use the ddMMyyyy HH:mm pattern, and an UpdateDate
        /// equal to DateTime.MinValue is written as an empty element.
        /// </summary>
        private XmlDocument Execute_AddresslistGet(XmlDocument xmlDocument, int userId)
        {
            XmlNode createNode = GetXmlNode(xmlDocument, "/packet/body/addresslist_get", true);

            // A non-numeric id makes int.Parse throw, which ends as an Unknown error packet.
            int id = int.Parse(GetXmlNode(createNode, "id", true).InnerText);

            API.AddressBook.SAddressList _list = AddressListGet(id, userId);

            XmlDocument retDoc = GetResponsePacket();
            XmlElement getElement = retDoc.CreateElement("addresslist_get");
            retDoc.DocumentElement.AppendChild(getElement);
            XmlElement idElement = retDoc.CreateElement("id");
            idElement.InnerText = _list.ListId.ToString();
            getElement.AppendChild(idElement);
            XmlElement nameElement = retDoc.CreateElement("name");
            nameElement.InnerText = _list.ListName.ToString();
            getElement.AppendChild(nameElement);
            XmlElement commentElement = retDoc.CreateElement("comment");
            commentElement.InnerText = _list.ListComment.ToString();
            getElement.AppendChild(commentElement);
            XmlElement recCountElement = retDoc.CreateElement("recipientCount");
            recCountElement.InnerText = _list.RecipientCount.ToString();
            getElement.AppendChild(recCountElement);
            XmlElement pctreccountElement = retDoc.CreateElement("permittedCount");
            pctreccountElement.InnerText = _list.PermittedRecipientCount.ToString();
            getElement.AppendChild(pctreccountElement);
            XmlElement creDateElement = retDoc.CreateElement("createDate");
            creDateElement.InnerText = _list.CreateDate.ToString("ddMMyyyy HH:mm");
            getElement.AppendChild(creDateElement);
            XmlElement updDateElement = retDoc.CreateElement("updateDate");
            updDateElement.InnerText = (_list.UpdateDate != DateTime.MinValue) ? _list.UpdateDate.ToString("ddMMyyyy HH:mm") : "";
            getElement.AppendChild(updDateElement);
            return retDoc;
        }

        /// <summary>
        /// Same reply layout as addresslist_get, with the list found by name through
        /// AddressListGetByName.
        /// </summary>
        private XmlDocument Execute_AddresslistGetByName(XmlDocument xmlDocument, int userId)
        {
            XmlNode createNode = GetXmlNode(xmlDocument, "/packet/body/addresslist_getbyname", true);

            string name = GetXmlNode(createNode, "name", true).InnerText;

            API.AddressBook.SAddressList _list = AddressListGetByName(name, userId);

            XmlDocument retDoc = GetResponsePacket();
            XmlElement getElement = retDoc.CreateElement("addresslist_getbyname");
            retDoc.DocumentElement.AppendChild(getElement);
            XmlElement idElement = retDoc.CreateElement("id");
            idElement.InnerText = _list.ListId.ToString();
            getElement.AppendChild(idElement);
            XmlElement nameElement = retDoc.CreateElement("name");
            nameElement.InnerText = _list.ListName.ToString();
            getElement.AppendChild(nameElement);
            XmlElement commentElement = retDoc.CreateElement("comment");
            commentElement.InnerText = _list.ListComment.ToString();
            getElement.AppendChild(commentElement);
            XmlElement recCountElement = retDoc.CreateElement("recipientCount");
            recCountElement.InnerText = _list.RecipientCount.ToString();
            getElement.AppendChild(recCountElement);
            XmlElement pctreccountElement = retDoc.CreateElement("permittedCount");
            pctreccountElement.InnerText = _list.PermittedRecipientCount.ToString();
            getElement.AppendChild(pctreccountElement);
            XmlElement creDateElement = retDoc.CreateElement("createDate");
            creDateElement.InnerText = _list.CreateDate.ToString("ddMMyyyy HH:mm");
            getElement.AppendChild(creDateElement);
            XmlElement updDateElement = retDoc.CreateElement("updateDate");
            updDateElement.InnerText = (_list.UpdateDate != DateTime.MinValue) ? _list.UpdateDate.ToString("ddMMyyyy HH:mm") : "";
            getElement.AppendChild(updDateElement);
            return retDoc;
        }

        /// <summary>
        /// The reply echoes the requested id and reports operationSuccess as True or False in
        /// bool.ToString form.
        /// </summary>
        private XmlDocument Execute_AddresslistDelete(XmlDocument xmlDocument, int userId)
        {
            XmlNode createNode = GetXmlNode(xmlDocument, "/packet/body/addresslist_delete", true);

            int id = int.Parse(GetXmlNode(createNode, "id", true).InnerText);

            bool _ret = AddressListDelete(id, userId);

            XmlDocument retDoc = GetResponsePacket();
            XmlElement getElement = retDoc.CreateElement("addresslist_delete");
            retDoc.DocumentElement.AppendChild(getElement);
            XmlElement idElement = retDoc.CreateElement("id");
            idElement.InnerText = id.ToString();
            getElement.AppendChild(idElement);
            XmlElement okElement = retDoc.CreateElement("operationSuccess");
            okElement.InnerText = _ret.ToString();
            getElement.AppendChild(okElement);
            return retDoc;
        }

        /// <summary>
        /// Reads id and name (required) and comment (optional, default empty), then replies like
        /// addresslist_delete with the echoed id and operationSuccess.
        /// </summary>
        private XmlDocument Execute_AddresslistUpdate(XmlDocument xmlDocument, int userId)
        {
            XmlNode createNode = GetXmlNode(xmlDocument, "/packet/body/addresslist_update", true);

            int id = int.Parse(GetXmlNode(createNode, "id", true).InnerText);
            string name = GetXmlNode(createNode, "name", true).InnerText;
            string comment = (GetXmlNode(createNode, "comment", false) != null) ? GetXmlNode(createNode, "comment", false).InnerText : "";

            bool _ret = AddressListUpdate(id, name, comment, userId);

            XmlDocument retDoc = GetResponsePacket();
            XmlElement getElement = retDoc.CreateElement("addresslist_update");
            retDoc.DocumentElement.AppendChild(getElement);
            XmlElement idElement = retDoc.CreateElement("id");
            idElement.InnerText = id.ToString();
            getElement.AppendChild(idElement);
            XmlElement okElement = retDoc.CreateElement("operationSuccess");
            okElement.InnerText = _ret.ToString();
            getElement.AppendChild(okElement);
            return retDoc;
        }

        private XmlDocument Execute_AddresslistGetList(XmlDocument xmlDocument, int userId)
        {
            // This lookup only confirms the action node is present; its value is not used because
            // the request carries no parameters.
            XmlNode createNode = GetXmlNode(xmlDocument, "/packet/body/addresslist_getlist", true);

            List<API.AddressBook.SAddressList> _list = AddressListGetList(userId);

            XmlDocument retDoc = GetResponsePacket();
            XmlElement getElement = retDoc.CreateElement("addresslist_getlist");
            retDoc.DocumentElement.AppendChild(getElement);

            // One addresslist element is written per leaf list, with the same fields and date
            // rules as addresslist_get.
            foreach (API.AddressBook.SAddressList item in _list)
            {
                XmlElement addListElement = retDoc.CreateElement("addresslist");
                getElement.AppendChild(addListElement);

                XmlElement idElement = retDoc.CreateElement("id");
                idElement.InnerText = item.ListId.ToString();
                addListElement.AppendChild(idElement);
                XmlElement nameElement = retDoc.CreateElement("name");
                nameElement.InnerText = item.ListName.ToString();
                addListElement.AppendChild(nameElement);
                XmlElement commentElement = retDoc.CreateElement("comment");
                commentElement.InnerText = item.ListComment.ToString();
                addListElement.AppendChild(commentElement);
                XmlElement recCountElement = retDoc.CreateElement("recipientCount");
                recCountElement.InnerText = item.RecipientCount.ToString();
                addListElement.AppendChild(recCountElement);
                XmlElement pctreccountElement = retDoc.CreateElement("permittedCount");
                pctreccountElement.InnerText = item.PermittedRecipientCount.ToString();
                addListElement.AppendChild(pctreccountElement);
                XmlElement creDateElement = retDoc.CreateElement("createDate");
                creDateElement.InnerText = item.CreateDate.ToString("ddMMyyyy HH:mm");
                addListElement.AppendChild(creDateElement);
                XmlElement updDateElement = retDoc.CreateElement("updateDate");
                updDateElement.InnerText = (item.UpdateDate != DateTime.MinValue) ? item.UpdateDate.ToString("ddMMyyyy HH:mm") : "";
                addListElement.AppendChild(updDateElement);
            }

            return retDoc;
        }

        /// <summary>
        /// Replies with one page of recipients of a list. pageId is optional and defaults to 1. The
        /// totalcount element is appended directly to the document element, as a sibling of the
        /// addresslist_getrecipients element rather than inside it.
        /// </summary>
        private XmlDocument Execute_AddresslistGetRecipients(XmlDocument xmlDocument, int userId)
        {
            XmlNode createNode = GetXmlNode(xmlDocument, "/packet/body/addresslist_getrecipients", true);

            int id = int.Parse(GetXmlNode(createNode, "id", true).InnerText);
            XmlNode pNode = GetXmlNode(createNode, "pageId", false);
            int pageId = pNode != null ? int.Parse(pNode.InnerText) : 1;
            int totalCount = 0;

            List<API.AddressBook.SAddressListRecipient> recs = AddressListGetRecipientList(id, pageId, userId, out totalCount);

            XmlDocument retDoc = GetResponsePacket();
            var pCountElement = retDoc.CreateElement("totalcount");
            pCountElement.InnerText = totalCount.ToString();
            retDoc.DocumentElement.AppendChild(pCountElement);

            XmlElement getElement = retDoc.CreateElement("addresslist_getrecipients");
            retDoc.DocumentElement.AppendChild(getElement);

            foreach (API.AddressBook.SAddressListRecipient item in recs)
            {
                XmlElement atsRecElement = retDoc.CreateElement("recipient");
                getElement.AppendChild(atsRecElement);

                XmlElement idElement = retDoc.CreateElement("recipientId");
                idElement.InnerText = item.ListRecipientId.ToString();
                atsRecElement.AppendChild(idElement);

                XmlElement lidElement = retDoc.CreateElement("listId");
                lidElement.InnerText = item.ListId.ToString();
                atsRecElement.AppendChild(lidElement);

                XmlElement nameElement = retDoc.CreateElement("name");
                nameElement.InnerText = item.Name.ToString();
                atsRecElement.AppendChild(nameElement);

                XmlElement snameElement = retDoc.CreateElement("surname");
                snameElement.InnerText = item.Surname.ToString();
                atsRecElement.AppendChild(snameElement);

                XmlElement mphElement = retDoc.CreateElement("mobilePhone");
                mphElement.InnerText = item.MobilePhone.ToString();
                atsRecElement.AppendChild(mphElement);

                XmlElement emailElement = retDoc.CreateElement("email");
                emailElement.InnerText = item.Email.ToString();
                atsRecElement.AppendChild(emailElement);

                XmlElement tcElement = retDoc.CreateElement("tcKimlik");
                tcElement.InnerText = item.TcKimlik.ToString();
                atsRecElement.AppendChild(tcElement);

                XmlElement vergiElement = retDoc.CreateElement("vergiNo");
                vergiElement.InnerText = item.VergiNo.ToString();
                atsRecElement.AppendChild(vergiElement);

                XmlElement genElement = retDoc.CreateElement("gender");
                genElement.InnerText = item.Gender.ToString();
                atsRecElement.AppendChild(genElement);

                XmlElement birthElement = retDoc.CreateElement("birthdate");
                birthElement.InnerText = item.Birthdate.ToString("ddMMyyyy");
                atsRecElement.AppendChild(birthElement);

                // PermissionStatus and Gender are written by enum member name, whereas
                // recipient_getpermissionhistory writes numbers.
                XmlElement perElement = retDoc.CreateElement("permissionStatus");
                perElement.InnerText = item.PermissionStatus.ToString();
                atsRecElement.AppendChild(perElement);

                XmlElement creDateElement = retDoc.CreateElement("createDate");
                creDateElement.InnerText = item.CreateDate.ToString("ddMMyyyy HH:mm");
                atsRecElement.AppendChild(creDateElement);

                XmlElement updDateElement = retDoc.CreateElement("updateDate");
                updDateElement.InnerText = item.UpdateDate.ToString("ddMMyyyy HH:mm");
                atsRecElement.AppendChild(updDateElement);

                // Channel flags are written as True or False; address and KVKK data are not part
                // of this reply.
                XmlElement isActiveSms = retDoc.CreateElement("isActiveSms");
                isActiveSms.InnerText = item.IsActiveSms.ToString();
                atsRecElement.AppendChild(isActiveSms);

                XmlElement isActiveMail = retDoc.CreateElement("isActiveMail");
                isActiveMail.InnerText = item.IsActiveMail.ToString();
                atsRecElement.AppendChild(isActiveMail);

                XmlElement isActiveMms = retDoc.CreateElement("isActiveMms");
                isActiveMms.InnerText = item.IsActiveMms.ToString();
                atsRecElement.AppendChild(isActiveMms);

                XmlElement isActiveIvr = retDoc.CreateElement("isActiveIvr");
                isActiveIvr.InnerText = item.IsActiveIvr.ToString();
                atsRecElement.AppendChild(isActiveIvr);

                XmlElement isActivePush = retDoc.CreateElement("isActivePush");
                isActivePush.InnerText = item.IsActivePush.ToString();
                atsRecElement.AppendChild(isActivePush);

                XmlElement isActiveWhatsapp = retDoc.CreateElement("isActiveWhatsapp");
                isActiveWhatsapp.InnerText = item.IsActiveWhatsapp.ToString();
                atsRecElement.AppendChild(isActiveWhatsapp);

                XmlElement isActiveCallCenter = retDoc.CreateElement("isActiveCallCenter");
                isActiveCallCenter.InnerText = item.IsActiveCallCenter.ToString();
                atsRecElement.AppendChild(isActiveCallCenter);
            }

            return retDoc;
        }

        /// <summary>
        /// permissionSource is required, parsed as an integer and converted to SEPermissionSource;
        /// description is optional. The reply reports the count returned by AddressListOptOut under
        /// affectedCount.
        /// </summary>
        private XmlDocument Execute_AddresslistOptOut(XmlDocument xmlDocument, int userId)
        {
            XmlNode createNode = GetXmlNode(xmlDocument, "/packet/body/addresslist_optout", true);
            int id = int.Parse(GetXmlNode(createNode, "id", true).InnerText);
            int ps = int.Parse(GetXmlNode(createNode, "permissionSource", true).InnerText);
            string desc = (GetXmlNode(createNode, "description", false) != null) ? GetXmlNode(createNode, "description", false).InnerText : "";
            var sEPermissionSource = (API.AddressBook.SEPermissionSource)Enum.Parse(typeof(API.AddressBook.SEPermissionSource), ps.ToString());

            int _ret = AddressListOptOut(id, sEPermissionSource, desc, userId);

            XmlDocument retDoc = GetResponsePacket();
            XmlElement getElement = retDoc.CreateElement("addresslist_optout");
            retDoc.DocumentElement.AppendChild(getElement);
            XmlElement idElement = retDoc.CreateElement("id");
            idElement.InnerText = id.ToString();
            getElement.AppendChild(idElement);
            XmlElement okElement = retDoc.CreateElement("affectedCount");
            okElement.InnerText = _ret.ToString();
            getElement.AppendChild(okElement);

            return retDoc;
        }

        /// <summary>
        /// Opt-in twin of Execute_AddresslistOptOut with the same inputs and reply layout.
        /// </summary>
        private XmlDocument Execute_AddresslistOptIn(XmlDocument xmlDocument, int userId)
        {
            XmlNode createNode = GetXmlNode(xmlDocument, "/packet/body/addresslist_optin", true);

            int id = int.Parse(GetXmlNode(createNode, "id", true).InnerText);
            int ps = int.Parse(GetXmlNode(createNode, "permissionSource", true).InnerText);
            string desc = (GetXmlNode(createNode, "description", false) != null) ? GetXmlNode(createNode, "description", false).InnerText : "";
            var sEPermissionSource = (API.AddressBook.SEPermissionSource)Enum.Parse(typeof(API.AddressBook.SEPermissionSource), ps.ToString());

            int _ret = AddressListOptIn(id, sEPermissionSource, desc, userId);

            XmlDocument retDoc = GetResponsePacket();
            XmlElement getElement = retDoc.CreateElement("addresslist_optin");
            retDoc.DocumentElement.AppendChild(getElement);
            XmlElement idElement = retDoc.CreateElement("id");
            idElement.InnerText = id.ToString();
            getElement.AppendChild(idElement);
            XmlElement okElement = retDoc.CreateElement("affectedCount");
            okElement.InnerText = _ret.ToString();
            getElement.AppendChild(okElement);

            return retDoc;
        }

        /// <summary>
        /// Same inputs and reply layout as the opt-out action; the result comes from
        /// AddressListBlackList, which has no permission-system gate.
        /// </summary>
        private XmlDocument Execute_AddresslistBlackList(XmlDocument xmlDocument, int userId)
        {
            XmlNode createNode = GetXmlNode(xmlDocument, "/packet/body/addresslist_blacklist", true);

            int id = int.Parse(GetXmlNode(createNode, "id", true).InnerText);
            int ps = int.Parse(GetXmlNode(createNode, "permissionSource", true).InnerText);
            string desc = (GetXmlNode(createNode, "description", false) != null) ? GetXmlNode(createNode, "description", true).InnerText : "";
            var sEPermissionSource = (API.AddressBook.SEPermissionSource)Enum.Parse(typeof(API.AddressBook.SEPermissionSource), ps.ToString());

            int _ret = AddressListBlackList(id, sEPermissionSource, desc, userId);

            XmlDocument retDoc = GetResponsePacket();
            XmlElement getElement = retDoc.CreateElement("addresslist_blacklist");
            retDoc.DocumentElement.AppendChild(getElement);
            XmlElement idElement = retDoc.CreateElement("id");
            idElement.InnerText = id.ToString();
            getElement.AppendChild(idElement);
            XmlElement okElement = retDoc.CreateElement("affectedCount");
            okElement.InnerText = _ret.ToString();
            getElement.AppendChild(okElement);
            return retDoc;
        }

        /// <summary>
        /// Builds the request recipient from optional child nodes: missing strings become empty,
        /// gender accepts only M or F, birthdate must be exactly ddMMyyyy, permissionStatus may be
        /// a member name or a number, and each channel flag defaults to true when absent. KVKK
        /// status, source and dates are not read, so they keep their defaults. The reply holds only
        /// the recipientId.
        /// </summary>
        private XmlDocument Execute_RecipientCreate(XmlDocument xmlDocument, int userId)
        {
            XmlNode createNode = GetXmlNode(xmlDocument, "/packet/body/recipient_create", true);

            API.AddressBook.SAddressListRecipient recipient = new API.AddressBook.SAddressListRecipient
            {
                ListId = int.Parse(GetXmlNode(createNode, "listId", true).InnerText),
                Name = (GetXmlNode(createNode, "name", false) != null) ? GetXmlNode(createNode, "name", false).InnerText : "",
                Surname = (GetXmlNode(createNode, "surname", false) != null) ? GetXmlNode(createNode, "surname", false).InnerText : "",
                MobilePhone = (GetXmlNode(createNode, "mobilePhone", false) != null) ? GetXmlNode(createNode, "mobilePhone", false).InnerText : "",
                Email = (GetXmlNode(createNode, "email", false) != null) ? GetXmlNode(createNode, "email", false).InnerText : "",
                TcKimlik = (GetXmlNode(createNode, "tcKimlik", false) != null) ? GetXmlNode(createNode, "tcKimlik", false).InnerText : "",
                VergiNo = (GetXmlNode(createNode, "vergiNo", false) != null) ? GetXmlNode(createNode, "vergiNo", false).InnerText : "",
                Gender = (GetXmlNode(createNode, "gender", false) != null) ? (GetXmlNode(createNode, "gender", false).InnerText == "M" ? API.AddressBook.SEGender.Male : (GetXmlNode(createNode, "gender", false).InnerText == "F" ? API.AddressBook.SEGender.Female : API.AddressBook.SEGender.Unknown)) : API.AddressBook.SEGender.Unknown,
                Birthdate = (GetXmlNode(createNode, "birthdate", false) != null) ? DateTime.ParseExact(GetXmlNode(createNode, "birthdate", false).InnerText, "ddMMyyyy", CultureInfo.InvariantCulture) : DateTime.MinValue,
                PermissionStatus = (GetXmlNode(createNode, "permissionStatus", false) != null) ? (API.AddressBook.SEPermissionStatus)Enum.Parse(typeof(API.AddressBook.SEPermissionStatus), GetXmlNode(createNode, "permissionStatus", false).InnerText) : default(API.AddressBook.SEPermissionStatus),
                IsActiveSms = (GetXmlNode(createNode, "isActiveSms", false) != null) ? bool.Parse(GetXmlNode(createNode, "isActiveSms", false).InnerText) : true,
                IsActiveMail = (GetXmlNode(createNode, "isActiveMail", false) != null) ? bool.Parse(GetXmlNode(createNode, "isActiveMail", false).InnerText) : true,
                IsActiveMms = (GetXmlNode(createNode, "isActiveMms", false) != null) ? bool.Parse(GetXmlNode(createNode, "isActiveMms", false).InnerText) : true,
                IsActiveIvr = (GetXmlNode(createNode, "isActiveIvr", false) != null) ? bool.Parse(GetXmlNode(createNode, "isActiveIvr", false).InnerText) : true,
                IsActivePush = (GetXmlNode(createNode, "isActivePush", false) != null) ? bool.Parse(GetXmlNode(createNode, "isActivePush", false).InnerText) : true,
                IsActiveWhatsapp = (GetXmlNode(createNode, "isActiveWhatsapp", false) != null) ? bool.Parse(GetXmlNode(createNode, "isActiveWhatsapp", false).InnerText) : true,
                IsActiveCallCenter = (GetXmlNode(createNode, "isActiveCallCenter", false) != null) ? bool.Parse(GetXmlNode(createNode, "isActiveCallCenter", false).InnerText) : true,
                CityId = (GetXmlNode(createNode, "cityId", false) != null) ? int.Parse(GetXmlNode(createNode, "cityId", false).InnerText) : 0,
                DistrictId = (GetXmlNode(createNode, "districtId", false) != null) ? int.Parse(GetXmlNode(createNode, "districtId", false).InnerText) : 0,
                FullAddress = (GetXmlNode(createNode, "fullAddress", false) != null) ? GetXmlNode(createNode, "fullAddress", false).InnerText : "",
                Description = (GetXmlNode(createNode, "description", false) != null) ? GetXmlNode(createNode, "description", false).InnerText : "",
            };

            // For a list the caller does not own, AddressListRecipient_Create returns the request
            // unchanged, so the reply's recipientId is 0.
            recipient = AddressListRecipient_Create(recipient, userId);


            XmlDocument retDoc = GetResponsePacket();
            XmlElement getElement = retDoc.CreateElement("recipient_create");
            retDoc.DocumentElement.AppendChild(getElement);
            XmlElement idElement = retDoc.CreateElement("recipientId");
            idElement.InnerText = recipient.ListRecipientId.ToString();
            getElement.AppendChild(idElement);

            return retDoc;
        }

        /// <summary>
        /// Each recipient child node is parsed with the same defaults as recipient_create and
        /// created at once, one AddressListRecipient_Create call each, so recipients may target
        /// different lists. An exception while parsing or creating aborts the loop; recipients
        /// created before it stay stored and the caller receives only an error packet. The reply
        /// lists the recipientIds in input order.
        /// </summary>
        private XmlDocument Execute_RecipientBulkCreate(XmlDocument xmlDocument, int userId)
        {
            XmlNode createNode = GetXmlNode(xmlDocument, "/packet/body/recipient_bulkcreate", true);

            var recs = createNode.SelectNodes("recipient");
            List<API.AddressBook.SAddressListRecipient> sRecs = new List<API.AddressBook.SAddressListRecipient>();

            foreach (XmlNode rec in recs)
            {
                API.AddressBook.SAddressListRecipient recipient = new API.AddressBook.SAddressListRecipient
                {
                    ListId = int.Parse(GetXmlNode(rec, "listId", true).InnerText),
                    Name = (GetXmlNode(rec, "name", false) != null) ? GetXmlNode(rec, "name", false).InnerText : "",
                    Surname = (GetXmlNode(rec, "surname", false) != null) ? GetXmlNode(rec, "surname", false).InnerText : "",
                    MobilePhone = (GetXmlNode(rec, "mobilePhone", false) != null) ? GetXmlNode(rec, "mobilePhone", false).InnerText : "",
                    Email = (GetXmlNode(rec, "email", false) != null) ? GetXmlNode(rec, "email", false).InnerText : "",
                    TcKimlik = (GetXmlNode(rec, "tcKimlik", false) != null) ? GetXmlNode(rec, "tcKimlik", false).InnerText : "",
                    VergiNo = (GetXmlNode(rec, "vergiNo", false) != null) ? GetXmlNode(rec, "vergiNo", false).InnerText : "",
                    Gender = (GetXmlNode(rec, "gender", false) != null) ? (GetXmlNode(rec, "gender", false).InnerText == "M" ? API.AddressBook.SEGender.Male : (GetXmlNode(rec, "gender", false).InnerText == "F" ? API.AddressBook.SEGender.Female : API.AddressBook.SEGender.Unknown)) : API.AddressBook.SEGender.Unknown,
                    Birthdate = (GetXmlNode(rec, "birthdate", false) != null) ? DateTime.ParseExact(GetXmlNode(rec, "birthdate", false).InnerText, "ddMMyyyy", CultureInfo.InvariantCulture) : DateTime.MinValue,
                    PermissionStatus = (GetXmlNode(rec, "permissionStatus", false) != null) ? (API.AddressBook.SEPermissionStatus)Enum.Parse(typeof(API.AddressBook.SEPermissionStatus), GetXmlNode(rec, "permissionStatus", false).InnerText) : default(API.AddressBook.SEPermissionStatus),
                    IsActiveSms = (GetXmlNode(rec, "isActiveSms", false) != null) ? bool.Parse(GetXmlNode(rec, "isActiveSms", false).InnerText) : true,
                    IsActiveMail = (GetXmlNode(rec, "isActiveMail", false) != null) ? bool.Parse(GetXmlNode(rec, "isActiveMail", false).InnerText) : true,
                    IsActiveMms = (GetXmlNode(rec, "isActiveMms", false) != null) ? bool.Parse(GetXmlNode(rec, "isActiveMms", false).InnerText) : true,
                    IsActiveIvr = (GetXmlNode(rec, "isActiveIvr", false) != null) ? bool.Parse(GetXmlNode(rec, "isActiveIvr", false).InnerText) : true,
                    IsActivePush = (GetXmlNode(rec, "isActivePush", false) != null) ? bool.Parse(GetXmlNode(rec, "isActivePush", false).InnerText) : true,
                    IsActiveWhatsapp = (GetXmlNode(rec, "isActiveWhatsapp", false) != null) ? bool.Parse(GetXmlNode(rec, "isActiveWhatsapp", false).InnerText) : true,
                    IsActiveCallCenter = (GetXmlNode(rec, "isActiveCallCenter", false) != null) ? bool.Parse(GetXmlNode(rec, "isActiveCallCenter", false).InnerText) : true,
                    CityId = (GetXmlNode(rec, "cityId", false) != null) ? int.Parse(GetXmlNode(rec, "cityId", false).InnerText) : 0,
                    DistrictId = (GetXmlNode(rec, "districtId", false) != null) ? int.Parse(GetXmlNode(rec, "districtId", false).InnerText) : 0,
                    FullAddress = (GetXmlNode(rec, "fullAddress", false) != null) ? GetXmlNode(rec, "fullAddress", false).InnerText : "",
                    Description = (GetXmlNode(rec, "description", false) != null) ? GetXmlNode(rec, "description", false).InnerText : ""
                };

                recipient = AddressListRecipient_Create(recipient, userId);

                sRecs.Add(recipient);
            }

            XmlDocument retDoc = GetResponsePacket();
            XmlElement getElement = retDoc.CreateElement("recipient_bulkcreate");
            retDoc.DocumentElement.AppendChild(getElement);

            foreach (API.AddressBook.SAddressListRecipient recipient in sRecs)
            {
                XmlElement idElement = retDoc.CreateElement("recipientId");
                idElement.InnerText = recipient.ListRecipientId.ToString();
                getElement.AppendChild(idElement);
            }

            return retDoc;
        }

        /// <summary>
        /// Replies with one recipient element whose fields and formatting match the elements of
        /// addresslist_getrecipients; address and KVKK data are not written.
        /// </summary>
        private XmlDocument Execute_RecipientGet(XmlDocument xmlDocument, int userId)
        {
            XmlNode createNode = GetXmlNode(xmlDocument, "/packet/body/recipient_get", true);

            int recipientId = int.Parse(GetXmlNode(createNode, "recipientId", true).InnerText);

            API.AddressBook.SAddressListRecipient rec = AddressListRecipient_Get(recipientId, userId);

            XmlDocument retDoc = GetResponsePacket();
            XmlElement getElement = retDoc.CreateElement("recipient_get");
            retDoc.DocumentElement.AppendChild(getElement);

            XmlElement atsRecElement = retDoc.CreateElement("recipient");
            getElement.AppendChild(atsRecElement);

            XmlElement idElement = retDoc.CreateElement("recipientId");
            idElement.InnerText = rec.ListRecipientId.ToString();
            atsRecElement.AppendChild(idElement);

            XmlElement lidElement = retDoc.CreateElement("listId");
            lidElement.InnerText = rec.ListId.ToString();
            atsRecElement.AppendChild(lidElement);

            XmlElement nameElement = retDoc.CreateElement("name");
            nameElement.InnerText = rec.Name.ToString();
            atsRecElement.AppendChild(nameElement);

            XmlElement snameElement = retDoc.CreateElement("surname");
            snameElement.InnerText = rec.Surname.ToString();
            atsRecElement.AppendChild(snameElement);

            XmlElement mphElement = retDoc.CreateElement("mobilePhone");
            mphElement.InnerText = rec.MobilePhone.ToString();
            atsRecElement.AppendChild(mphElement);

            XmlElement emailElement = retDoc.CreateElement("email");
            emailElement.InnerText = rec.Email.ToString();
            atsRecElement.AppendChild(emailElement);

            XmlElement tcElement = retDoc.CreateElement("tcKimlik");
            tcElement.InnerText = rec.TcKimlik.ToString();
            atsRecElement.AppendChild(tcElement);

            XmlElement vergiElement = retDoc.CreateElement("vergiNo");
            vergiElement.InnerText = rec.VergiNo.ToString();
            atsRecElement.AppendChild(vergiElement);

            XmlElement genElement = retDoc.CreateElement("gender");
            genElement.InnerText = rec.Gender.ToString();
            atsRecElement.AppendChild(genElement);

            XmlElement birthElement = retDoc.CreateElement("birthdate");
            birthElement.InnerText = rec.Birthdate.ToString("ddMMyyyy");
            atsRecElement.AppendChild(birthElement);

            XmlElement perElement = retDoc.CreateElement("permissionStatus");
            perElement.InnerText = rec.PermissionStatus.ToString();
            atsRecElement.AppendChild(perElement);

            XmlElement creDateElement = retDoc.CreateElement("createDate");
            creDateElement.InnerText = rec.CreateDate.ToString("ddMMyyyy HH:mm");
            atsRecElement.AppendChild(creDateElement);

            XmlElement updDateElement = retDoc.CreateElement("updateDate");
            updDateElement.InnerText = rec.UpdateDate.ToString("ddMMyyyy HH:mm");
            atsRecElement.AppendChild(updDateElement);

            XmlElement isActiveSms = retDoc.CreateElement("isActiveSms");
            isActiveSms.InnerText = rec.IsActiveSms.ToString();
            atsRecElement.AppendChild(isActiveSms);

            XmlElement isActiveMail = retDoc.CreateElement("isActiveMail");
            isActiveMail.InnerText = rec.IsActiveMail.ToString();
            atsRecElement.AppendChild(isActiveMail);

            XmlElement isActiveMms = retDoc.CreateElement("isActiveMms");
            isActiveMms.InnerText = rec.IsActiveMms.ToString();
            atsRecElement.AppendChild(isActiveMms);

            XmlElement isActiveIvr = retDoc.CreateElement("isActiveIvr");
            isActiveIvr.InnerText = rec.IsActiveIvr.ToString();
            atsRecElement.AppendChild(isActiveIvr);

            XmlElement isActivePush = retDoc.CreateElement("isActivePush");
            isActivePush.InnerText = rec.IsActivePush.ToString();
            atsRecElement.AppendChild(isActivePush);

            XmlElement isActiveWhatsapp = retDoc.CreateElement("isActiveWhatsapp");
            isActiveWhatsapp.InnerText = rec.IsActiveWhatsapp.ToString();
            atsRecElement.AppendChild(isActiveWhatsapp);

            XmlElement isActiveCallCenter = retDoc.CreateElement("isActiveCallCenter");
            isActiveCallCenter.InnerText = rec.IsActiveCallCenter.ToString();
            atsRecElement.AppendChild(isActiveCallCenter);

            return retDoc;
        }

        /// <summary>
        /// Reads recipientId instead of listId; every other node is optional with the same defaults
        /// as recipient_create. Because AddressListRecipient_Update overwrites all properties, an
        /// omitted node resets that field to empty text, a MinValue birthdate or a channel turned
        /// on.
        /// </summary>
        private XmlDocument Execute_RecipientUpdate(XmlDocument xmlDocument, int userId)
        {
            XmlNode createNode = GetXmlNode(xmlDocument, "/packet/body/recipient_update", true);

            API.AddressBook.SAddressListRecipient recipient = new API.AddressBook.SAddressListRecipient
            {
                ListRecipientId = int.Parse(GetXmlNode(createNode, "recipientId", true).InnerText),
                Name = (GetXmlNode(createNode, "name", false) != null) ? GetXmlNode(createNode, "name", false).InnerText : "",
                Surname = (GetXmlNode(createNode, "surname", false) != null) ? GetXmlNode(createNode, "surname", false).InnerText : "",
                MobilePhone = (GetXmlNode(createNode, "mobilePhone", false) != null) ? GetXmlNode(createNode, "mobilePhone", false).InnerText : "",
                Email = (GetXmlNode(createNode, "email", false) != null) ? GetXmlNode(createNode, "email", false).InnerText : "",
                TcKimlik = (GetXmlNode(createNode, "tcKimlik", false) != null) ? GetXmlNode(createNode, "tcKimlik", false).InnerText : "",
                VergiNo = (GetXmlNode(createNode, "vergiNo", false) != null) ? GetXmlNode(createNode, "vergiNo", false).InnerText : "",
                Gender = (GetXmlNode(createNode, "gender", false) != null) ? (GetXmlNode(createNode, "gender", false).InnerText == "M" ? API.AddressBook.SEGender.Male : (GetXmlNode(createNode, "gender", false).InnerText == "F" ? API.AddressBook.SEGender.Female : API.AddressBook.SEGender.Unknown)) : API.AddressBook.SEGender.Unknown,
                Birthdate = (GetXmlNode(createNode, "birthdate", false) != null) ? DateTime.ParseExact(GetXmlNode(createNode, "birthdate", false).InnerText, "ddMMyyyy", CultureInfo.InvariantCulture) : DateTime.MinValue,
                PermissionStatus = (GetXmlNode(createNode, "permissionStatus", false) != null) ? (API.AddressBook.SEPermissionStatus)Enum.Parse(typeof(API.AddressBook.SEPermissionStatus), GetXmlNode(createNode, "permissionStatus", false).InnerText) : default(API.AddressBook.SEPermissionStatus),
                IsActiveSms = (GetXmlNode(createNode, "isActiveSms", false) != null) ? bool.Parse(GetXmlNode(createNode, "isActiveSms", false).InnerText) : true,
                IsActiveMail = (GetXmlNode(createNode, "isActiveMail", false) != null) ? bool.Parse(GetXmlNode(createNode, "isActiveMail", false).InnerText) : true,
                IsActiveMms = (GetXmlNode(createNode, "isActiveMms", false) != null) ? bool.Parse(GetXmlNode(createNode, "isActiveMms", false).InnerText) : true,
                IsActiveIvr = (GetXmlNode(createNode, "isActiveIvr", false) != null) ? bool.Parse(GetXmlNode(createNode, "isActiveIvr", false).InnerText) : true,
                IsActivePush = (GetXmlNode(createNode, "isActivePush", false) != null) ? bool.Parse(GetXmlNode(createNode, "isActivePush", false).InnerText) : true,
                IsActiveWhatsapp = (GetXmlNode(createNode, "isActiveWhatsapp", false) != null) ? bool.Parse(GetXmlNode(createNode, "isActiveWhatsapp", false).InnerText) : true,
                IsActiveCallCenter = (GetXmlNode(createNode, "isActiveCallCenter", false) != null) ? bool.Parse(GetXmlNode(createNode, "isActiveCallCenter", false).InnerText) : true,
                CityId = (GetXmlNode(createNode, "cityId", false) != null) ? int.Parse(GetXmlNode(createNode, "cityId", false).InnerText) : 0,
                DistrictId = (GetXmlNode(createNode, "districtId", false) != null) ? int.Parse(GetXmlNode(createNode, "districtId", false).InnerText) : 0,
                FullAddress = (GetXmlNode(createNode, "fullAddress", false) != null) ? GetXmlNode(createNode, "fullAddress", false).InnerText : "",
                Description = (GetXmlNode(createNode, "description", false) != null) ? GetXmlNode(createNode, "description", false).InnerText : ""
            };

            // The reply comes from the row as stored after the update, so it shows statuses after
            // any reset or forced channel switch applied there.
            API.AddressBook.SAddressListRecipient rec = AddressListRecipient_Update(recipient, userId);

            XmlDocument retDoc = GetResponsePacket();
            XmlElement getElement = retDoc.CreateElement("recipient_update");
            retDoc.DocumentElement.AppendChild(getElement);

            XmlElement atsRecElement = retDoc.CreateElement("recipient");
            getElement.AppendChild(atsRecElement);

            XmlElement idElement = retDoc.CreateElement("recipientId");
            idElement.InnerText = rec.ListRecipientId.ToString();
            atsRecElement.AppendChild(idElement);

            XmlElement lidElement = retDoc.CreateElement("listId");
            lidElement.InnerText = rec.ListId.ToString();
            atsRecElement.AppendChild(lidElement);

            XmlElement nameElement = retDoc.CreateElement("name");
            nameElement.InnerText = rec.Name.ToString();
            atsRecElement.AppendChild(nameElement);

            XmlElement snameElement = retDoc.CreateElement("surname");
            snameElement.InnerText = rec.Surname.ToString();
            atsRecElement.AppendChild(snameElement);

            XmlElement mphElement = retDoc.CreateElement("mobilePhone");
            mphElement.InnerText = rec.MobilePhone.ToString();
            atsRecElement.AppendChild(mphElement);

            XmlElement emailElement = retDoc.CreateElement("email");
            emailElement.InnerText = rec.Email.ToString();
            atsRecElement.AppendChild(emailElement);

            XmlElement tcElement = retDoc.CreateElement("tcKimlik");
            tcElement.InnerText = rec.TcKimlik.ToString();
            atsRecElement.AppendChild(tcElement);

            XmlElement vergiElement = retDoc.CreateElement("vergiNo");
            vergiElement.InnerText = rec.VergiNo.ToString();
            atsRecElement.AppendChild(vergiElement);

            XmlElement genElement = retDoc.CreateElement("gender");
            genElement.InnerText = rec.Gender.ToString();
            atsRecElement.AppendChild(genElement);

            XmlElement birthElement = retDoc.CreateElement("birthdate");
            birthElement.InnerText = rec.Birthdate.ToString("ddMMyyyy");
            atsRecElement.AppendChild(birthElement);

            XmlElement perElement = retDoc.CreateElement("permissionStatus");
            perElement.InnerText = rec.PermissionStatus.ToString();
            atsRecElement.AppendChild(perElement);

            XmlElement creDateElement = retDoc.CreateElement("createDate");
            creDateElement.InnerText = rec.CreateDate.ToString("ddMMyyyy HH:mm");
            atsRecElement.AppendChild(creDateElement);

            XmlElement updDateElement = retDoc.CreateElement("updateDate");
            updDateElement.InnerText = rec.UpdateDate.ToString("ddMMyyyy HH:mm");
            atsRecElement.AppendChild(updDateElement);

            XmlElement isActiveSms = retDoc.CreateElement("isActiveSms");
            isActiveSms.InnerText = rec.IsActiveSms.ToString();
            atsRecElement.AppendChild(isActiveSms);

            XmlElement isActiveMail = retDoc.CreateElement("isActiveMail");
            isActiveMail.InnerText = rec.IsActiveMail.ToString();
            atsRecElement.AppendChild(isActiveMail);

            XmlElement isActiveMms = retDoc.CreateElement("isActiveMms");
            isActiveMms.InnerText = rec.IsActiveMms.ToString();
            atsRecElement.AppendChild(isActiveMms);

            XmlElement isActiveIvr = retDoc.CreateElement("isActiveIvr");
            isActiveIvr.InnerText = rec.IsActiveIvr.ToString();
            atsRecElement.AppendChild(isActiveIvr);

            XmlElement isActivePush = retDoc.CreateElement("isActivePush");
            isActivePush.InnerText = rec.IsActivePush.ToString();
            atsRecElement.AppendChild(isActivePush);

            XmlElement isActiveWhatsapp = retDoc.CreateElement("isActiveWhatsapp");
            isActiveWhatsapp.InnerText = rec.IsActiveWhatsapp.ToString();
            atsRecElement.AppendChild(isActiveWhatsapp);

            XmlElement isActiveCallCenter = retDoc.CreateElement("isActiveCallCenter");
            isActiveCallCenter.InnerText = rec.IsActiveCallCenter.ToString();
            atsRecElement.AppendChild(isActiveCallCenter);

            return retDoc;
        }

        /// <summary>
        /// Replies with the echoed recipientId and operationSuccess from
        /// AddressListRecipient_Delete.
        /// </summary>
        private XmlDocument Execute_RecipientDelete(XmlDocument xmlDocument, int userId)
        {
            XmlNode createNode = GetXmlNode(xmlDocument, "/packet/body/recipient_delete", true);

            int recipientId = int.Parse(GetXmlNode(createNode, "recipientId", true).InnerText);

            bool _ret = AddressListRecipient_Delete(recipientId, userId);

            XmlDocument retDoc = GetResponsePacket();
            XmlElement getElement = retDoc.CreateElement("recipient_delete");
            retDoc.DocumentElement.AppendChild(getElement);
            XmlElement idElement = retDoc.CreateElement("recipientId");
            idElement.InnerText = recipientId.ToString();
            getElement.AppendChild(idElement);
            XmlElement okElement = retDoc.CreateElement("operationSuccess");
            okElement.InnerText = _ret.ToString();
            getElement.AppendChild(okElement);
            return retDoc;
        }

        /// <summary>
        /// Both permissionSource and description are required here, unlike recipient_blacklist
        /// where both are optional. The reply echoes the number and reports affected_count.
        /// </summary>
        private XmlDocument Execute_RecipientOptOut(XmlDocument xmlDocument, int userId)
        {
            XmlNode createNode = GetXmlNode(xmlDocument, "/packet/body/recipient_optout", true);

            string mobileNumber = GetXmlNode(createNode, "mobileNumber", true).InnerText;
            int ps = int.Parse(GetXmlNode(createNode, "permissionSource", true).InnerText);
            string desc = GetXmlNode(createNode, "description", true).InnerText;
            var sEPermissionSource = (API.AddressBook.SEPermissionSource)Enum.Parse(typeof(API.AddressBook.SEPermissionSource), ps.ToString());
            int _ret = RecipientOptOut(mobileNumber, sEPermissionSource, desc, userId);

            XmlDocument retDoc = GetResponsePacket();
            XmlElement getElement = retDoc.CreateElement("recipient_optout");
            retDoc.DocumentElement.AppendChild(getElement);
            XmlElement idElement = retDoc.CreateElement("mobileNumber");
            idElement.InnerText = mobileNumber.ToString();
            getElement.AppendChild(idElement);
            XmlElement okElement = retDoc.CreateElement("affected_count");
            okElement.InnerText = _ret.ToString();
            getElement.AppendChild(okElement);

            return retDoc;
        }

        /// <summary>
        /// Opt-in twin of Execute_RecipientOptOut with the same required nodes and reply layout.
        /// </summary>
        private XmlDocument Execute_RecipientOptIn(XmlDocument xmlDocument, int userId)
        {
            XmlNode createNode = GetXmlNode(xmlDocument, "/packet/body/recipient_optin", true);

            string mobileNumber = GetXmlNode(createNode, "mobileNumber", true).InnerText;
            int ps = int.Parse(GetXmlNode(createNode, "permissionSource", true).InnerText);
            string desc = GetXmlNode(createNode, "description", true).InnerText;
            var sEPermissionSource = (API.AddressBook.SEPermissionSource)Enum.Parse(typeof(API.AddressBook.SEPermissionSource), ps.ToString());

            int _ret = RecipientOptIn(mobileNumber, sEPermissionSource, desc, userId);

            XmlDocument retDoc = GetResponsePacket();
            XmlElement getElement = retDoc.CreateElement("recipient_optin");
            retDoc.DocumentElement.AppendChild(getElement);
            XmlElement idElement = retDoc.CreateElement("mobileNumber");
            idElement.InnerText = mobileNumber.ToString();
            getElement.AppendChild(idElement);
            XmlElement okElement = retDoc.CreateElement("affected_count");
            okElement.InnerText = _ret.ToString();
            getElement.AppendChild(okElement);

            return retDoc;
        }

        /// <summary>
        /// A missing permissionSource becomes 0. The API enum is cast numerically to
        /// EPermissionSource for RecipientBlackList, and only the result's AffectedCount reaches
        /// the reply, not its Description.
        /// </summary>
        private XmlDocument Execute_RecipientBlacklist(XmlDocument xmlDocument, int userId)
        {
            XmlNode createNode = GetXmlNode(xmlDocument, "/packet/body/recipient_blacklist", true);

            string mobileNumber = GetXmlNode(createNode, "mobileNumber", true).InnerText;
            int ps = (GetXmlNode(createNode, "permissionSource", false) != null) ? int.Parse(GetXmlNode(createNode, "permissionSource", false).InnerText) : 0;
            string desc = (GetXmlNode(createNode, "description", false) != null) ? GetXmlNode(createNode, "description", false).InnerText : "";
            var sEPermissionSource = (API.AddressBook.SEPermissionSource)Enum.Parse(typeof(API.AddressBook.SEPermissionSource), ps.ToString());

            API.PermissionResultStatus retRes = RecipientBlackList(mobileNumber, desc, userId, (SMSCenter.SystemClasses.Address.EPermissionSource)sEPermissionSource);

            XmlDocument retDoc = GetResponsePacket();
            XmlElement getElement = retDoc.CreateElement("recipient_blacklist");
            retDoc.DocumentElement.AppendChild(getElement);
            XmlElement idElement = retDoc.CreateElement("mobileNumber");
            idElement.InnerText = mobileNumber.ToString();
            getElement.AppendChild(idElement);
            XmlElement okElement = retDoc.CreateElement("affectedCount");
            okElement.InnerText = retRes.AffectedCount.ToString();
            getElement.AppendChild(okElement);
            return retDoc;
        }

        /// <summary>
        /// One permission element per history entry; status and source are written as integers
        /// through casts, and the process date uses ddMMyyyy HH:mm.
        /// </summary>
        private XmlDocument Execute_RecipientPermissionHistory(XmlDocument xmlDocument, int userId)
        {
            XmlNode createNode = GetXmlNode(xmlDocument, "/packet/body/recipient_getpermissionhistory", true);

            int recipientId = int.Parse(GetXmlNode(createNode, "recipientId", true).InnerText);

            List<API.AddressBook.SRecipientPermissionHistory> _hList = RecipientPermissionHistory(recipientId, userId);

            XmlDocument retDoc = GetResponsePacket();
            XmlElement getElement = retDoc.CreateElement("recipient_getpermissionhistory");
            retDoc.DocumentElement.AppendChild(getElement);

            foreach (API.AddressBook.SRecipientPermissionHistory item in _hList)
            {
                XmlElement atsRecElement = retDoc.CreateElement("permission");
                getElement.AppendChild(atsRecElement);

                XmlElement idElement = retDoc.CreateElement("permissionId");
                idElement.InnerText = item.PermissionId.ToString();
                atsRecElement.AppendChild(idElement);

                XmlElement mnElement = retDoc.CreateElement("mobileNumber");
                mnElement.InnerText = item.MobileNumber.ToString();
                atsRecElement.AppendChild(mnElement);

                XmlElement psElement = retDoc.CreateElement("permissionStatus");
                psElement.InnerText = ((int)item.PermissionStatus).ToString();
                atsRecElement.AppendChild(psElement);

                XmlElement sourceElement = retDoc.CreateElement("permissionSource");
                sourceElement.InnerText = ((int)item.PermissionSource).ToString();
                atsRecElement.AppendChild(sourceElement);

                XmlElement descriptionElement = retDoc.CreateElement("description");
                descriptionElement.InnerText = item.Description;
                atsRecElement.AppendChild(descriptionElement);

                XmlElement resText = retDoc.CreateElement("responseText");
                resText.InnerText = item.ResponseText;
                atsRecElement.AppendChild(resText);

                XmlElement processdate = retDoc.CreateElement("processDate");
                processdate.InnerText = item.ProcessDate.ToString("ddMMyyyy HH:mm");
                atsRecElement.AppendChild(processdate);

            }

            return retDoc;
        }

        /// <summary>
        /// Replies with the user's own permission-management flag as True or False.
        /// </summary>
        private XmlDocument Execute_AddresslistIsPermissionSystemActive(XmlDocument xmlDocument, int userId)
        {
            XmlNode createNode = GetXmlNode(xmlDocument, "/packet/body/addresslist_isPermissionSystemActive", true);

            bool isPermissionSystemActive = AddressList_IsPermissionSystemActive(userId);

            XmlDocument retDoc = GetResponsePacket();
            XmlElement resultElement = retDoc.CreateElement("addresslist_isPermissionSystemActive");
            retDoc.DocumentElement.AppendChild(resultElement);
            XmlElement isPermissionSystemActiveElement = retDoc.CreateElement("result");
            isPermissionSystemActiveElement.InnerText = isPermissionSystemActive.ToString();
            resultElement.AppendChild(isPermissionSystemActiveElement);
            return retDoc;
        }

        /// <summary>
        /// mobileNumber holds several numbers separated by semicolons; empty pieces are dropped, so
        /// "a;;b;" yields two numbers. More than 50 numbers throws a plain Exception, which
        /// ExecuteXmlRequest reports as an Unknown error with this message. Each number gets an
        /// iysStatus element with the number, the status as an integer and its member name.
        /// </summary>
        private XmlDocument Execute_RecipientGetIysStatusByMobileNumber(XmlDocument xmlDocument, int userId)
        {
            XmlNode createNode = GetXmlNode(xmlDocument, "/packet/body/recipient_GetIysStatusByMobileNumber", true);
            string[] mobileNumbers = GetXmlNode(createNode, "mobileNumber", true).InnerText.Split(new string[] { ";" }, StringSplitOptions.RemoveEmptyEntries);
            if (mobileNumbers.Count() > 50)
                throw new Exception("Too much number. Please shorten the number list. Max limit is 50");
            XmlDocument retDoc = GetResponsePacket();
            XmlElement resultElement = retDoc.CreateElement("recipient_GetIysStatusByMobileNumber");
            retDoc.DocumentElement.AppendChild(resultElement);

            foreach (var item in mobileNumbers)
            {

                XmlElement itemElement = retDoc.CreateElement("iysStatus");
                resultElement.AppendChild(itemElement);
                // One status lookup per number; if a lookup throws, the whole reply is discarded
                // and an error packet is returned instead.
                var iysStatus = AddressListRecipient_GetIYSStatusByMobileNumber(item, userId);
                XmlElement mobilenumber = retDoc.CreateElement("mobileNumber");
                mobilenumber.InnerText = item.ToString();
                itemElement.AppendChild(mobilenumber);
                XmlElement iysStatusElement = retDoc.CreateElement("permissionStatus");
                iysStatusElement.InnerText = ((int)iysStatus).ToString();
                itemElement.AppendChild(iysStatusElement);
                XmlElement iysStatusDescriptionElement = retDoc.CreateElement("description");
                iysStatusDescriptionElement.InnerText = iysStatus.ToString();
                itemElement.AppendChild(iysStatusDescriptionElement);


            }
            return retDoc;
        }
    }
}
