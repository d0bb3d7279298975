/*
 * Exposes address-book operations as WCF service methods: list and group management, recipient
 * create/read/update/delete and lookups, opt-in, opt-out, blacklist and KVKK permission changes,
 * IYS status and log queries, custom fields and permit request forms. openSession turns a
 * username, a password and the caller's remote IP into a session Guid, and every other operation
 * takes a session Guid as its first argument. Each of those operations resolves the Guid through
 * ValidateAuthorization on the shared static AddressBookAPI and hands the resulting UserId to the
 * matching AddressBookAPI call. Most results are wrapped in response objects whose ErrorCode is
 * ErrOk and whose ErrorDescription is empty on success. Most methods catch APIException and keep
 * its ErrorCode, then catch any other exception as ErrUnknown, logging both through
 * Context.LogWebServiceInfo; a few methods have no handler and let exceptions leave the method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenneNia.API;
using SMSCenter.Authorizes;
using static SMSCenter.MainSystem;
using SMSCenterWebService.API.AddressBook;
using SMSCenterWebService.API.AddressBook.AddressBookResponses;
using System.ServiceModel;
using System.ServiceModel.Channels;
using SMSCenter.Users;
using SMSCenter.SystemClasses.Address;
using SMSCenterWebService.API;
using SMSCenterWebService.AddressBook.DTO;

namespace SMSCenterWebService.AddressBook
{
    /// <summary>
    /// Service implementation of IAddressBook. It has no per-instance fields, so everything shared
    /// between calls lives in the static Api object and in Context from MainSystem.
    /// </summary>
    public class AddressBook : IAddressBook
    {
        /// <summary>
        /// Backing field for Api. It is static, so every instance of this service and every request
        /// share the one AddressBookAPI object once it has been created.
        /// </summary>
        protected static AddressBookAPI m_Api;

        /// <summary>
        /// Creates the AddressBookAPI on the first read and returns that same instance on every
        /// later read. Every operation below reaches the API through this property, never through
        /// the field directly, so the object is always created before first use.
        /// </summary>
        public static AddressBookAPI Api
        {
            get
            {
                if (m_Api == null)
                {
                    m_Api = new AddressBookAPI();
                }
                return m_Api;
            }
        }

        /// <summary>
        /// Remote address of the client making the current call, read from the WCF
        /// OperationContext. OperationContext.Current refers to the call being executed, so this
        /// property is only meaningful while a service operation is running.
        /// </summary>
        private string ClientIp
        {
            get
            {
                // The incoming message properties store the endpoint under
                // RemoteEndpointMessageProperty.Name. The value is cast to that type to reach its
                // Address string, which openSession passes on as the client IP.
                return ((RemoteEndpointMessageProperty)OperationContext.Current.IncomingMessageProperties[RemoteEndpointMessageProperty.Name]).Address;
            }
        }

        /// <summary>
        /// Logs in with credentials instead of a session. It passes the username, the password, the
        /// flag true and the caller's IP to ValidateAuthorization and returns only the SessionId of
        /// the resulting AuthResponse. There is no try/catch here, so any exception thrown during
        /// validation leaves the method and reaches the WCF host rather than becoming an
        /// error-coded response.
        /// </summary>
        public Guid openSession(string username, string password)
        {
            return Api.ValidateAuthorization(username, password, true, this.ClientIp).SessionId;
        }

        /// <summary>
        /// Creates an address group for the session's user. listName, listComment and hasSublist go
        /// to AddressGroupCreate, with UserId inserted as the third argument, and the returned
        /// SAddressList is sent back in AddressList. The wrapped operations below follow the same
        /// shape: validate the session, call the API, fill the response, and turn exceptions into
        /// ErrorCode and ErrorDescription with a null or zero payload.
        /// </summary>
        public SAddressListResponse AddressGroupCreate(Guid sessionId, string listName, string listComment, bool hasSublist)
        {
            try
            {
                // Validation sits inside the try, so a failure while resolving the session becomes
                // an error response like any other failure, instead of an exception escaping to
                // the client.
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                SAddressList list = Api.AddressGroupCreate(listName, listComment, a.UserId, hasSublist);

                SAddressListResponse response = new SAddressListResponse();
                response.AddressList = list;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                // An empty string, not null, is the description of a successful call. The error
                // paths put the exception message here instead.
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                // APIException is caught before Exception so that its own ErrorCode is kept. The
                // message and stack trace are logged before the error response is built.
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListResponse response = new SAddressListResponse();
                // On failure the payload is always null. The client therefore has to read
                // ErrorCode to tell a failed call from an empty result.
                response.AddressList = null;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                // Any other exception is logged the same way but reported as ErrUnknown, while
                // ex.Message is still returned to the caller as ErrorDescription.
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListResponse response = new SAddressListResponse();
                response.AddressList = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Returns the session user's address groups from AddressGroupGet in AddressListArr. The
        /// structure and error handling match AddressGroupCreate; only the API call and the
        /// array-typed payload differ.
        /// </summary>
        public SAddressListArrResponse AddressGroup_GetList(Guid sessionId)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                List<SAddressList> groupArr = Api.AddressGroupGet(a.UserId);

                SAddressListArrResponse response = new SAddressListArrResponse();
                response.AddressListArr = groupArr;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListArrResponse response = new SAddressListArrResponse();
                response.AddressListArr = null;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListArrResponse response = new SAddressListArrResponse();
                response.AddressListArr = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Creates a list inside an existing group. parentId identifies the parent and is passed
        /// last, after UserId. This wrapper does not check that the parent exists or belongs to the
        /// user; any such rule is up to AddressGroupListCreate.
        /// </summary>
        public SAddressListResponse AddressGroupListCreate(Guid sessionId, string listName, string listComment, int parentId)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                SAddressList list = Api.AddressGroupListCreate(listName, listComment, a.UserId, parentId);

                SAddressListResponse response = new SAddressListResponse();
                response.AddressList = list;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListResponse response = new SAddressListResponse();
                response.AddressList = null;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListResponse response = new SAddressListResponse();
                response.AddressList = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Creates a plain address list for the session's user. It takes only a name and a comment;
        /// it has no parent id and no sublist flag, unlike the two group-creation methods above.
        /// </summary>
        public SAddressListResponse AddressList_Create(Guid sessionId, string listName, string listComment)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                SAddressList list = Api.AddressListCreate(listName, listComment, a.UserId);

                SAddressListResponse response = new SAddressListResponse();
                response.AddressList = list;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListResponse response = new SAddressListResponse();
                response.AddressList = null;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListResponse response = new SAddressListResponse();
                response.AddressList = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Fetches a single list. listId and the caller's UserId go to AddressListGet in that
        /// order, and the returned object comes back unchanged in AddressList.
        /// </summary>
        public SAddressListResponse AddressList_Get(Guid sessionId, int listId)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                SAddressList list = Api.AddressListGet(listId, a.UserId);

                SAddressListResponse response = new SAddressListResponse();
                response.AddressList = list;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListResponse response = new SAddressListResponse();
                response.AddressList = null;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListResponse response = new SAddressListResponse();
                response.AddressList = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Same as AddressList_Get, but the list is looked up by its name string instead of its id.
        /// The name comes first and UserId second in the API call.
        /// </summary>
        public SAddressListResponse AddressList_GetByName(Guid sessionId, string listName)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                SAddressList list = Api.AddressListGetByName(listName, a.UserId);

                SAddressListResponse response = new SAddressListResponse();
                response.AddressList = list;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListResponse response = new SAddressListResponse();
                response.AddressList = null;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListResponse response = new SAddressListResponse();
                response.AddressList = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Deletes a list. The bool from AddressListDelete becomes OperationSuccess while ErrorCode
        /// stays ErrOk, so a call that finishes without an exception but gets false from the API
        /// still reports ErrOk. Clients must read OperationSuccess as well as ErrorCode. Both error
        /// paths force OperationSuccess to false.
        /// </summary>
        public OperationResponse AddressList_Delete(Guid sessionId, int listId)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                bool success = Api.AddressListDelete(listId, a.UserId);

                OperationResponse response = new OperationResponse();
                response.OperationSuccess = success;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                OperationResponse response = new OperationResponse();
                response.OperationSuccess = false;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                OperationResponse response = new OperationResponse();
                response.OperationSuccess = false;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }
        /// <summary>
        /// Renames a list and replaces its comment. The arguments go to AddressListUpdate as
        /// listId, listName, listComment, then UserId. The result is handled like
        /// AddressList_Delete: ErrOk, with OperationSuccess taken from the API's bool.
        /// </summary>
        public OperationResponse AddressList_Update(Guid sessionId, int listId, string listName, string listComment)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                bool success = Api.AddressListUpdate(listId, listName, listComment, a.UserId);

                OperationResponse response = new OperationResponse();
                response.OperationSuccess = success;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                OperationResponse response = new OperationResponse();
                response.OperationSuccess = false;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                OperationResponse response = new OperationResponse();
                response.OperationSuccess = false;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Returns the user's lists through AddressListGetList. AddressList_GetAllList further down
        /// has the same signature and response type but calls AddressListGetAllList, so the two are
        /// not interchangeable.
        /// </summary>
        public SAddressListArrResponse AddressList_GetList(Guid sessionId)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                List<SAddressList> listArr = Api.AddressListGetList(a.UserId);

                SAddressListArrResponse response = new SAddressListArrResponse();
                response.AddressListArr = listArr;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListArrResponse response = new SAddressListArrResponse();
                response.AddressListArr = null;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListArrResponse response = new SAddressListArrResponse();
                response.AddressListArr = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Returns one page of a list's recipients. pageId defaults to 1 when the client omits it
        /// and is passed unchanged, so the page base and page size are whatever
        /// AddressListGetRecipientList uses. TotalCount comes from that call's out parameter, not
        /// from the length of RecipientArr, so it reports the API's overall count rather than the
        /// size of the page.
        /// </summary>
        public SAddressListRecipientArrResponse AddressList_GetRecipients(Guid sessionId, int listId, int pageId = 1)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);
                // This 0 is overwritten by the out argument on success. The error responses never
                // assign TotalCount, so on failure it keeps the response type's default.
                int totalCount = 0;
                var recipientArr = Api.AddressListGetRecipientList(listId, pageId, a.UserId, out totalCount);

                SAddressListRecipientArrResponse response = new SAddressListRecipientArrResponse();
                response.RecipientArr = recipientArr;
                response.TotalCount = totalCount;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListRecipientArrResponse response = new SAddressListRecipientArrResponse();
                response.RecipientArr = null;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListRecipientArrResponse response = new SAddressListRecipientArrResponse();
                response.RecipientArr = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }

        }

        /// <summary>
        /// Same shape as AddressList_GetList, but backed by AddressListGetAllList. On failure
        /// AddressListArr is null with the usual error code.
        /// </summary>
        public SAddressListArrResponse AddressList_GetAllList(Guid sessionId)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                List<SAddressList> listArr = Api.AddressListGetAllList(a.UserId);

                SAddressListArrResponse response = new SAddressListArrResponse();
                response.AddressListArr = listArr;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListArrResponse response = new SAddressListArrResponse();
                response.AddressListArr = null;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListArrResponse response = new SAddressListArrResponse();
                response.AddressListArr = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Opts out the recipients of a whole list. listId, the SEPermissionSource, a free-text
        /// description and UserId go to AddressListOptOut, and its int result becomes
        /// AffectedCount. The error paths also report AffectedCount 0, the same as a successful
        /// call that changed nothing, so only ErrorCode tells them apart.
        /// </summary>
        public SAddressListPermissionResponse AddressList_OptOut(Guid sessionId, int listId, SEPermissionSource spSource, string description)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                int affectedCount = Api.AddressListOptOut(listId, spSource, description, a.UserId);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = affectedCount;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Opt-in counterpart of AddressList_OptOut. It takes the same arguments, handles the
        /// result the same way and uses AddressListOptIn.
        /// </summary>
        public SAddressListPermissionResponse AddressList_OptIn(Guid sessionId, int listId, SEPermissionSource spSource, string description)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                int affectedCount = Api.AddressListOptIn(listId, spSource, description, a.UserId);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = affectedCount;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Blacklists a whole list through AddressListBlackList. Unlike the single-number
        /// AddressListRecipient_BlackList further down, this one receives a plain int count and
        /// leaves ErrorDescription empty on success.
        /// </summary>
        public SAddressListPermissionResponse AddressList_BlackList(Guid sessionId, int listId, SEPermissionSource spSource, string description)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                int affectedCount = Api.AddressListBlackList(listId, spSource, description, a.UserId);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = affectedCount;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// KVKK form of the list opt-out. It takes an SEKVKKPermissionSource instead of an
        /// SEPermissionSource and answers with SAddressListKVKKPermissionResponse; otherwise it
        /// mirrors AddressList_OptOut, including AffectedCount 0 on error.
        /// </summary>
        public SAddressListKVKKPermissionResponse AddressList_KVKKOptOut(Guid sessionId, int listId, SEKVKKPermissionSource spSource, string description)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                int affectedCount = Api.AddressListKVKKOptOut(listId, spSource, description, a.UserId);

                SAddressListKVKKPermissionResponse response = new SAddressListKVKKPermissionResponse();
                response.AffectedCount = affectedCount;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListKVKKPermissionResponse response = new SAddressListKVKKPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListKVKKPermissionResponse response = new SAddressListKVKKPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// KVKK opt-in for a whole list through AddressListKVKKOptIn. The argument order and the
        /// zero-count-on-error rule are the same as in AddressList_KVKKOptOut.
        /// </summary>
        public SAddressListKVKKPermissionResponse AddressList_KVKKOptIn(Guid sessionId, int listId, SEKVKKPermissionSource spSource, string description)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                int affectedCount = Api.AddressListKVKKOptIn(listId, spSource, description, a.UserId);

                SAddressListKVKKPermissionResponse response = new SAddressListKVKKPermissionResponse();
                response.AffectedCount = affectedCount;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListKVKKPermissionResponse response = new SAddressListKVKKPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListKVKKPermissionResponse response = new SAddressListKVKKPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Creates a single recipient. A recipient with neither an email nor a mobile phone is
        /// rejected here, before any API call. Otherwise AddressListRecipient_Create stores it for
        /// the session's user, and the object it returns goes back in Recipient. If recipient
        /// itself is null, reading its Email throws NullReferenceException, which ends as
        /// ErrUnknown.
        /// </summary>
        public SAddressListRecipientResponse AddressListRecipient_Create(Guid sessionId, SAddressListRecipient recipient)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                User user = Context.Users.GetUser(a.UserId);
                if (user.MainUserId != 0)
                    Context.Users.GetUser(user.MainUserId);
                else
                    Context.Users.GetUser(user.UserId);

                // IsNullOrEmpty treats null and "" alike. Email "" with MobilePhone null is
                // rejected; any non-empty Email with MobilePhone null passes. A whitespace-only
                // value counts as filled and passes.
                if (string.IsNullOrEmpty(recipient.Email) && string.IsNullOrEmpty(recipient.MobilePhone))
                {
                    SAddressListRecipientResponse response = new SAddressListRecipientResponse();
                    response.Recipient = null;
                    // This rejection uses a literal 1 rather than an ErrorCode member. It is
                    // returned directly, without a log entry.
                    response.ErrorCode = 1;
                    response.ErrorDescription = "at least one of the email or mobile phone must be filled in";

                    return response;
                }


                // Reached only when at least one of the two contact fields has content. From here
                // the normal success and exception handling apply.
                SAddressListRecipient addressListRecipient = Api.AddressListRecipient_Create(recipient, a.UserId);

                SAddressListRecipientResponse createdResponse = new SAddressListRecipientResponse();
                createdResponse.Recipient = addressListRecipient;
                createdResponse.ErrorCode = (int)ErrorCode.ErrOk;
                createdResponse.ErrorDescription = "";

                return createdResponse;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListRecipientResponse response = new SAddressListRecipientResponse();
                response.Recipient = null;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListRecipientResponse response = new SAddressListRecipientResponse();
                response.Recipient = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Creates recipients one at a time, in input order, through the same
        /// AddressListRecipient_Create call as the single-item method, but without its
        /// email-or-phone check. The first exception stops the loop, and the error response carries
        /// no RecipientArr, so recipients handled earlier in the batch are not reported back. An
        /// empty list gives ErrOk, an empty RecipientArr and TotalCount 0. A null list throws in
        /// the foreach and ends as ErrUnknown.
        /// </summary>
        public SAddressListRecipientArrResponse AddressListRecipient_BulkCreate(Guid sessionId, List<SAddressListRecipient> recipientArr)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                List<SAddressListRecipient> resultRecipientArr = new List<SAddressListRecipient>();

                foreach (SAddressListRecipient recipient in recipientArr)
                {
                    SAddressListRecipient addressListRecipient = Api.AddressListRecipient_Create(recipient, a.UserId);

                    // Results are appended in input order, so on success entry i of RecipientArr
                    // corresponds to entry i of the request.
                    resultRecipientArr.Add(addressListRecipient);
                }

                SAddressListRecipientArrResponse response = new SAddressListRecipientArrResponse();
                response.RecipientArr = resultRecipientArr;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";
                // Here TotalCount is simply the number of recipients created by this call, not a
                // stored total.
                response.TotalCount = resultRecipientArr.Count;

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListRecipientArrResponse response = new SAddressListRecipientArrResponse();
                response.RecipientArr = null;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListRecipientArrResponse response = new SAddressListRecipientArrResponse();
                response.RecipientArr = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Bulk-creates recipients in one list. The user's permission-management flag is read once,
        /// the list is loaded through Context.AddressListManager, and its UserId is compared with
        /// the session user. If they match, every recipient goes through
        /// AddressListRecipient_CreateForList with the fixed listId. If they differ, the method
        /// returns null instead of a response object, so the client gets no ErrorCode at all. As in
        /// AddressListRecipient_BulkCreate, the first failing item aborts the batch and results
        /// from earlier items are not returned.
        /// </summary>
        public SAddressListRecipientArrResponse AddressListRecipient_BulkCreateForList(Guid sessionId, List<SAddressListRecipient> recipientArr, int listId)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);
                // Read once, before the loop, so every recipient in this batch is created with the
                // same value of IsPermissionManagementSystemActive.
                bool permissionManagementActive = Context.Users.GetUser(a.UserId).SettingsPermissionDb.IsPermissionManagementSystemActive;

                // Ownership check: the list's UserId must equal the session's UserId exactly.
                // Exceptions thrown while loading the user or the list fall through to the catch
                // blocks like any other failure.
                if (Context.AddressListManager.AddressList_Read(listId).UserId == a.UserId)
                {
                    List<SAddressListRecipient> resultRecipientArr = new List<SAddressListRecipient>();

                    foreach (SAddressListRecipient recipient in recipientArr)
                    {
                        {
                            SAddressListRecipient addressListRecipient = Api.AddressListRecipient_CreateForList(recipient, a.UserId, listId, permissionManagementActive);

                            resultRecipientArr.Add(addressListRecipient);
                        }
                    }

                    SAddressListRecipientArrResponse response = new SAddressListRecipientArrResponse();
                    response.RecipientArr = resultRecipientArr;
                    response.ErrorCode = (int)ErrorCode.ErrOk;
                    response.ErrorDescription = "";
                    response.TotalCount = resultRecipientArr.Count;

                    return response;
                }
                else
                    return null;

            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListRecipientArrResponse response = new SAddressListRecipientArrResponse();
                response.RecipientArr = null;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListRecipientArrResponse response = new SAddressListRecipientArrResponse();
                response.RecipientArr = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Reads one recipient by id for the session's user and returns the base
        /// SAddressListRecipient type. The V2 and V3 variants below call their own API methods and
        /// return their own recipient types.
        /// </summary>
        public SAddressListRecipientResponse AddressListRecipient_Get(Guid sessionId, int recipientId)
        {
            try
            {

                AuthResponse a = Api.ValidateAuthorization(sessionId);

                SAddressListRecipient recipient = Api.AddressListRecipient_Get(recipientId, a.UserId);

                SAddressListRecipientResponse response = new SAddressListRecipientResponse();
                response.Recipient = recipient;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListRecipientResponse response = new SAddressListRecipientResponse();
                response.Recipient = null;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListRecipientResponse response = new SAddressListRecipientResponse();
                response.Recipient = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// V2 read. It calls AddressListRecipient_GetV2 and wraps the SAddressListRecipientV2 it
        /// returns in SAddressListRecipientResponseV2; error handling matches
        /// AddressListRecipient_Get.
        /// </summary>
        public SAddressListRecipientResponseV2 AddressListRecipient_GetV2(Guid sessionId, int recipientId)
        {
            try
            {

                AuthResponse a = Api.ValidateAuthorization(sessionId);

                SAddressListRecipientV2 recipient = Api.AddressListRecipient_GetV2(recipientId, a.UserId);

                SAddressListRecipientResponseV2 response = new SAddressListRecipientResponseV2();
                response.Recipient = recipient;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListRecipientResponseV2 response = new SAddressListRecipientResponseV2();
                response.Recipient = null;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListRecipientResponseV2 response = new SAddressListRecipientResponseV2();
                response.Recipient = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// V3 read. It has a single catch for every exception and writes no log entry. APIException
        /// derives from Exception, so an APIException raised here is reported as ErrUnknown and
        /// loses its own ErrorCode, although its message is still returned.
        /// </summary>
        public SAddressListRecipientResponseV3 AddressListRecipient_GetV3(Guid sessionId, int recipientId)
        {
            try
            {

                AuthResponse a = Api.ValidateAuthorization(sessionId);

                SAddressListRecipientV3 recipient = Api.AddressListRecipient_GetV3(recipientId, a.UserId);

                SAddressListRecipientResponseV3 response = new SAddressListRecipientResponseV3();
                response.Recipient = recipient;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (Exception ex)
            {
                SAddressListRecipientResponseV3 response = new SAddressListRecipientResponseV3();
                response.Recipient = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Finds a recipient by email address and returns the V2 type. UserId comes first and email
        /// second in the API call, the reverse of the id-based reads above.
        /// </summary>
        public SAddressListRecipientResponseV2 AddressListRecipient_GetByEmailAddress(Guid sessionId, string email)
        {
            try
            {

                AuthResponse a = Api.ValidateAuthorization(sessionId);

                SAddressListRecipientV2 recipient = Api.AddressListRecipient_GetByEmailAddress(a.UserId, email);

                SAddressListRecipientResponseV2 response = new SAddressListRecipientResponseV2();
                response.Recipient = recipient;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListRecipientResponseV2 response = new SAddressListRecipientResponseV2();
                response.Recipient = null;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListRecipientResponseV2 response = new SAddressListRecipientResponseV2();
                response.Recipient = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// V3 form of the email lookup. Unlike AddressListRecipient_GetV3, it keeps both catch
        /// blocks, so APIException codes are preserved and both kinds of failure are logged.
        /// </summary>
        public SAddressListRecipientResponseV3 AddressListRecipient_GetByEmailAddress_V3(Guid sessionId, string email)
        {
            try
            {

                AuthResponse a = Api.ValidateAuthorization(sessionId);

                SAddressListRecipientV3 recipient = Api.AddressListRecipient_GetByEmailAddress_V3(a.UserId, email);

                SAddressListRecipientResponseV3 response = new SAddressListRecipientResponseV3();

                response.Recipient = recipient;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListRecipientResponseV3 response = new SAddressListRecipientResponseV3();
                response.Recipient = null;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListRecipientResponseV3 response = new SAddressListRecipientResponseV3();
                response.Recipient = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Finds a recipient by mobile number, passed exactly as received with no prefix or
        /// reformatting in this wrapper. The result uses the V2 type, and UserId again comes first.
        /// </summary>
        public SAddressListRecipientResponseV2 AddressListRecipient_GetByMobileNumber(Guid sessionId, string mobileNumber)
        {
            try
            {

                AuthResponse a = Api.ValidateAuthorization(sessionId);

                SAddressListRecipientV2 recipient = Api.AddressListRecipient_GetByMobileNumber(a.UserId, mobileNumber);

                SAddressListRecipientResponseV2 response = new SAddressListRecipientResponseV2();
                response.Recipient = recipient;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListRecipientResponseV2 response = new SAddressListRecipientResponseV2();
                response.Recipient = null;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListRecipientResponseV2 response = new SAddressListRecipientResponseV2();
                response.Recipient = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// V3 form of the mobile lookup, with the usual pair of catch blocks and logging.
        /// </summary>
        public SAddressListRecipientResponseV3 AddressListRecipient_GetByMobileNumber_V3(Guid sessionId, string mobileNumber)
        {
            try
            {

                AuthResponse a = Api.ValidateAuthorization(sessionId);

                SAddressListRecipientV3 recipient = Api.AddressListRecipient_GetByMobileNumber_V3(a.UserId, mobileNumber);

                SAddressListRecipientResponseV3 response = new SAddressListRecipientResponseV3();
                response.Recipient = recipient;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListRecipientResponseV3 response = new SAddressListRecipientResponseV3();
                response.Recipient = null;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListRecipientResponseV3 response = new SAddressListRecipientResponseV3();
                response.Recipient = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Updates a recipient from the whole object sent by the client. The object returned by
        /// AddressListRecipient_Update is what goes back in Recipient, not the input.
        /// </summary>
        public SAddressListRecipientResponse AddressListRecipient_Update(Guid sessionId, SAddressListRecipient recipient)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                SAddressListRecipient responseRecipient = Api.AddressListRecipient_Update(recipient, a.UserId);

                SAddressListRecipientResponse response = new SAddressListRecipientResponse();
                response.Recipient = responseRecipient;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListRecipientResponse response = new SAddressListRecipientResponse();
                response.Recipient = null;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListRecipientResponse response = new SAddressListRecipientResponse();
                response.Recipient = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }
        /// <summary>
        /// Deletes a recipient by id. As with list deletion, ErrOk together with OperationSuccess
        /// false means the call ran without an exception but the API did not report success.
        /// </summary>
        public OperationResponse AddressListRecipient_Delete(Guid sessionId, int recipientId)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                bool success = Api.AddressListRecipient_Delete(recipientId, a.UserId);

                OperationResponse response = new OperationResponse();
                response.OperationSuccess = success;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                OperationResponse response = new OperationResponse();
                response.OperationSuccess = false;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                OperationResponse response = new OperationResponse();
                response.OperationSuccess = false;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Opts out by mobile number rather than by recipient id. The number, source, description
        /// and UserId go to the four-argument RecipientOptOut, and the count it returns becomes
        /// AffectedCount, with 0 on any error.
        /// </summary>
        public SAddressListPermissionResponse AddressListRecipient_OptOut(Guid sessionId, string mobileNumber, SEPermissionSource spSource, string description)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                int affectedCount = Api.RecipientOptOut(mobileNumber, spSource, description, a.UserId);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = affectedCount;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Same as AddressListRecipient_OptOut, but processDate is passed as a fifth argument,
        /// which selects the RecipientOptOut overload that takes a date.
        /// </summary>
        public SAddressListPermissionResponse AddressListRecipient_OptOutWithProcessDate(Guid sessionId, string mobileNumber, SEPermissionSource spSource, string description, DateTime processDate)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                int affectedCount = Api.RecipientOptOut(mobileNumber, spSource, description, a.UserId, processDate);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = affectedCount;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Opt-in by mobile number through the four-argument RecipientOptIn. The result and error
        /// handling match the opt-out.
        /// </summary>
        public SAddressListPermissionResponse AddressListRecipient_OptIn(Guid sessionId, string mobileNumber, SEPermissionSource spSource, string description)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                int affectedCount = Api.RecipientOptIn(mobileNumber, spSource, description, a.UserId);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = affectedCount;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Opt-in with an explicit processDate, passed as the fifth argument to RecipientOptIn.
        /// </summary>
        public SAddressListPermissionResponse AddressListRecipient_OptInWithProcessDate(Guid sessionId, string mobileNumber, SEPermissionSource spSource, string description, DateTime processDate)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                int affectedCount = Api.RecipientOptIn(mobileNumber, spSource, description, a.UserId, processDate);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = affectedCount;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Blacklists one mobile number. SetRecipientBlackList returns a PermissionResultStatus
        /// instead of a bare count. Its AffectedCount is copied, and its Description is placed in
        /// ErrorDescription even though ErrorCode is ErrOk, so this success response can carry a
        /// non-empty description. No permission source is taken, unlike the opt-in and opt-out
        /// calls.
        /// </summary>
        public SAddressListPermissionResponse AddressListRecipient_BlackList(Guid sessionId, string mobileNumber, string description)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                PermissionResultStatus blackListResult = Api.SetRecipientBlackList(mobileNumber, description, a.UserId);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = blackListResult.AffectedCount;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                // The API's description is forwarded as is on success; the error paths replace it
                // with the exception message.
                response.ErrorDescription = blackListResult.Description;

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Returns the permission history of one recipient id from RecipientPermissionHistory in
        /// PermissionHistoryArr. On either kind of failure the array is null.
        /// </summary>
        public SRecipientPermissionHistoryResponse AddressListRecipient_GetPermissionHistory(Guid sessionId, int recipientId)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                var history = Api.RecipientPermissionHistory(recipientId, a.UserId);

                var response = new SRecipientPermissionHistoryResponse();
                response.PermissionHistoryArr = history;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                var response = new SRecipientPermissionHistoryResponse();
                response.PermissionHistoryArr = null;
                response.ErrorCode = (int)ex.ErrorCode;
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                var response = new SRecipientPermissionHistoryResponse();
                response.PermissionHistoryArr = null;
                response.ErrorCode = (int)ErrorCode.ErrUnknown;
                response.ErrorDescription = ex.Message;

                return response;
            }
        }


        /// <summary>
        /// KVKK counterpart of AddressListRecipient_GetPermissionHistory. It fills
        /// KVKKPermissionHistoryArr from RecipientKVKKPermissionHistory and handles errors the same
        /// way.
        /// </summary>
        public SRecipientKVKKPermissionHistoryResponse AddressListRecipient_GetKVKKPermissionHistory(Guid sessionId, int recipientId)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                var history = Api.RecipientKVKKPermissionHistory(recipientId, a.UserId);

                var response = new SRecipientKVKKPermissionHistoryResponse();
                response.KVKKPermissionHistoryArr = history;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                var response = new SRecipientKVKKPermissionHistoryResponse();
                response.KVKKPermissionHistoryArr = null;
                response.ErrorCode = (int)ex.ErrorCode;
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                var response = new SRecipientKVKKPermissionHistoryResponse();
                response.KVKKPermissionHistoryArr = null;
                response.ErrorCode = (int)ErrorCode.ErrUnknown;
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// KVKK opt-out for a single mobile number with an SEKVKKPermissionSource. It uses the
        /// four-argument RecipientKVKKOptOut, without a process date.
        /// </summary>
        public SAddressListKVKKPermissionResponse AddressListRecipient_KVKKOptOut(Guid sessionId, string mobileNumber, SEKVKKPermissionSource spSource, string description)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                int affectedCount = Api.RecipientKVKKOptOut(mobileNumber, spSource, description, a.UserId);

                SAddressListKVKKPermissionResponse response = new SAddressListKVKKPermissionResponse();
                response.AffectedCount = affectedCount;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListKVKKPermissionResponse response = new SAddressListKVKKPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListKVKKPermissionResponse response = new SAddressListKVKKPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// KVKK opt-in for a single mobile number through the four-argument RecipientKVKKOptIn.
        /// </summary>
        public SAddressListKVKKPermissionResponse AddressListRecipient_KVKKOptIn(Guid sessionId, string mobileNumber, SEKVKKPermissionSource spSource, string description)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                int affectedCount = Api.RecipientKVKKOptIn(mobileNumber, spSource, description, a.UserId);

                SAddressListKVKKPermissionResponse response = new SAddressListKVKKPermissionResponse();
                response.AffectedCount = affectedCount;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListKVKKPermissionResponse response = new SAddressListKVKKPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListKVKKPermissionResponse response = new SAddressListKVKKPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// KVKK opt-out with processDate passed as the fifth argument, which selects the dated
        /// RecipientKVKKOptOut overload.
        /// </summary>
        public SAddressListKVKKPermissionResponse AddressListRecipient_KVKKOptOutWithProcessDate(Guid sessionId, string mobileNumber, SEKVKKPermissionSource spSource, string description, DateTime processDate)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                int affectedCount = Api.RecipientKVKKOptOut(mobileNumber, spSource, description, a.UserId, processDate);

                SAddressListKVKKPermissionResponse response = new SAddressListKVKKPermissionResponse();
                response.AffectedCount = affectedCount;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListKVKKPermissionResponse response = new SAddressListKVKKPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListKVKKPermissionResponse response = new SAddressListKVKKPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// KVKK opt-in with processDate passed as the fifth argument to RecipientKVKKOptIn.
        /// </summary>
        public SAddressListKVKKPermissionResponse AddressListRecipient_KVKKOptInWithProcessDate(Guid sessionId, string mobileNumber, SEKVKKPermissionSource spSource, string description, DateTime processDate)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                int affectedCount = Api.RecipientKVKKOptIn(mobileNumber, spSource, description, a.UserId, processDate);

                SAddressListKVKKPermissionResponse response = new SAddressListKVKKPermissionResponse();
                response.AffectedCount = affectedCount;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListKVKKPermissionResponse response = new SAddressListKVKKPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListKVKKPermissionResponse response = new SAddressListKVKKPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Returns a bare bool from AddressList_IsPermissionSystemActive for the session's user.
        /// There is no try/catch and no response wrapper, so any exception from session validation
        /// or the API leaves this method and reaches the WCF host.
        /// </summary>
        public bool AddressList_IsPermissionSystemActive(Guid sessionId)
        {
            AuthResponse a = Api.ValidateAuthorization(sessionId);

            return Api.AddressList_IsPermissionSystemActive(a.UserId);
        }

        /// <summary>
        /// Lists the custom fields defined on a list. AddressListCustomFieldGetList takes UserId
        /// first and listId second.
        /// </summary>
        public SAddressListCustomFieldArrResponse AddressListCustomField_GetList(Guid sessionId, int listId)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                List<SAddressListCustomField> customFieldArr = Api.AddressListCustomFieldGetList(a.UserId, listId);

                SAddressListCustomFieldArrResponse response = new SAddressListCustomFieldArrResponse();
                response.AddressListCustomFieldArr = customFieldArr;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListCustomFieldArrResponse response = new SAddressListCustomFieldArrResponse();
                response.AddressListCustomFieldArr = null;
                response.ErrorCode = (int)ex.ErrorCode;
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListCustomFieldArrResponse response = new SAddressListCustomFieldArrResponse();
                response.AddressListCustomFieldArr = null;
                response.ErrorCode = (int)ErrorCode.ErrUnknown;
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Defines a new custom field on a list. UserId and listId come first, followed by the
        /// field name, its SECustomFieldType and the mandatory flag; the created field is returned
        /// in AddressListCustomField.
        /// </summary>
        public SAddressListCustomFieldResponse AddressListCustomField_Create(Guid sessionId, int listId, string fieldName, SECustomFieldType customFieldType, bool isMandatory)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                SAddressListCustomField customField = Api.AddressListCustomField_Create(a.UserId, listId, fieldName, customFieldType, isMandatory);

                SAddressListCustomFieldResponse response = new SAddressListCustomFieldResponse();
                response.AddressListCustomField = customField;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListCustomFieldResponse response = new SAddressListCustomFieldResponse();
                response.AddressListCustomField = null;
                response.ErrorCode = (int)ex.ErrorCode;
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListCustomFieldResponse response = new SAddressListCustomFieldResponse();
                response.AddressListCustomField = null;
                response.ErrorCode = (int)ErrorCode.ErrUnknown;
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Reads one custom field definition. Both listId and customFieldId are passed, after
        /// UserId, so the field is addressed within its list.
        /// </summary>
        public SAddressListCustomFieldResponse AddressListCustomField_Get(Guid sessionId, int listId, int customFieldId)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                SAddressListCustomField customField = Api.AddressListCustomField_Get(a.UserId, listId, customFieldId);

                SAddressListCustomFieldResponse response = new SAddressListCustomFieldResponse();
                response.AddressListCustomField = customField;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListCustomFieldResponse response = new SAddressListCustomFieldResponse();
                response.AddressListCustomField = null;
                response.ErrorCode = (int)ex.ErrorCode;
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListCustomFieldResponse response = new SAddressListCustomFieldResponse();
                response.AddressListCustomField = null;
                response.ErrorCode = (int)ErrorCode.ErrUnknown;
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Reads the value one recipient has for one custom field. It is keyed by recipientId and
        /// customFieldId, after UserId, with no listId.
        /// </summary>
        public SAddressListRecipientCustomFieldResponse AddressListCustomField_GetValue(Guid sessionId, int recipientId, int customFieldId)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                SAddressListRecipientCustomField customFieldValue = Api.AddressListCustomField_GetValue(a.UserId, recipientId, customFieldId);

                SAddressListRecipientCustomFieldResponse response = new SAddressListRecipientCustomFieldResponse();
                response.AddressListRecipientCustomField = customFieldValue;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListRecipientCustomFieldResponse response = new SAddressListRecipientCustomFieldResponse();
                response.AddressListRecipientCustomField = null;
                response.ErrorCode = (int)ex.ErrorCode;
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListRecipientCustomFieldResponse response = new SAddressListRecipientCustomFieldResponse();
                response.AddressListRecipientCustomField = null;
                response.ErrorCode = (int)ErrorCode.ErrUnknown;
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Deletes a custom field from a list. Here the order is listId, customFieldId, then UserId
        /// last, unlike the custom-field reads where UserId comes first.
        /// </summary>
        public OperationResponse AddressListCustomField_Delete(Guid sessionId, int listId, int customFieldId)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                bool success = Api.AddressListCustomField_Delete(listId, customFieldId, a.UserId);

                OperationResponse response = new OperationResponse();
                response.OperationSuccess = success;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                OperationResponse response = new OperationResponse();
                response.OperationSuccess = false;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                OperationResponse response = new OperationResponse();
                response.OperationSuccess = false;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Sends a list of custom field values for one recipient to
        /// AddressListRecipient_UpdateCustomFields. OperationSuccess carries the API's bool, and
        /// ErrOk is set whenever no exception occurs.
        /// </summary>
        public OperationResponse AddressListRecipient_UpdateCustomFields(Guid sessionId, int recipientId, List<SAddressListRecipientCustomField> customFields)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                bool success = Api.AddressListRecipient_UpdateCustomFields(recipientId, customFields, a.UserId);

                OperationResponse response = new OperationResponse();
                response.OperationSuccess = success;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                OperationResponse response = new OperationResponse();
                response.OperationSuccess = false;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                OperationResponse response = new OperationResponse();
                response.OperationSuccess = false;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Returns the IYS permission status of up to 50 mobile numbers, one API call per number,
        /// in the same order as the input. The session is resolved before the length check. There
        /// is no try/catch, so the limit exception and any failure from validation or the API
        /// propagate out of the method. Exactly 50 numbers pass and 51 throw. A null array makes
        /// Count() throw ArgumentNullException.
        /// </summary>
        public SEPermissionStatus[] AddressListRecipient_GetIYSStatusByMobileNumber(Guid sessionId, string[] mobileNumbers)
        {
            AuthResponse a = Api.ValidateAuthorization(sessionId);

            if (mobileNumbers.Count() > 50)
            {
                // This is a plain Exception that leaves the method. Unlike the limit check in
                // AddressListRecipient_GetPermissionHistoryByMobileNumber_V2, it is not turned
                // into a response here.
                throw new Exception("Too much number. Please shorten the number list. Max limit is 50");
            }

            var arr = new List<SEPermissionStatus>();
            foreach (string anum in mobileNumbers)
            {
                // Each number is queried on its own. A failure on any one of them ends the whole
                // call, and no partial array is returned.
                SEPermissionStatus status = Api.AddressListRecipient_GetIYSStatusByMobileNumber(anum, a.UserId);
                arr.Add(status);
            }

            return arr.ToArray();
        }

        /// <summary>
        /// Returns the IYS organisation log history for one mobile number. The string "+90" is put
        /// in front of the number first, so "1234567890" is queried as "+901234567890". Because
        /// string concatenation treats null as empty, a null number becomes just "+90". TotalCount
        /// is the length of the returned list.
        /// </summary>
        public SRecipientAddressListIYSLogHistory AddressListRecipient_GetIYSLogHistoryByMobileNumber(Guid sessionId, string mobileNumber)
        {
            try
            {
                mobileNumber = "+90" + mobileNumber;
                List<SAddressListRecipient_IYSOrgActivationDetails> orgHistory = new List<SAddressListRecipient_IYSOrgActivationDetails>();
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                // This is the same API method used by the email variant below, so its second
                // argument is either a prefixed number or an email address.
                orgHistory = Api.GetRecipientIYSOrgLogHistoryDetails(a.UserId,mobileNumber);

                SRecipientAddressListIYSLogHistory response = new SRecipientAddressListIYSLogHistory();  
                response.IYSOrgHistoryList = orgHistory;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";
                // Count() here counts the list the API returned. It is not a paged total.
                response.TotalCount = orgHistory.Count();

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SRecipientAddressListIYSLogHistory response = new SRecipientAddressListIYSLogHistory();
                response.IYSOrgHistoryList = null;
                response.ErrorCode = (int)ex.ErrorCode;
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                var response = new SRecipientAddressListIYSLogHistory();
                response.IYSOrgHistoryList = null;
                response.ErrorCode = (int)ErrorCode.ErrUnknown;
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Email form of the IYS log history query. The email is passed unchanged, with no prefix,
        /// to the same GetRecipientIYSOrgLogHistoryDetails method. TotalCount is again the length
        /// of the returned list.
        /// </summary>
        public SRecipientAddressListIYSLogHistory AddressListRecipient_GetIYSLogHistoryByEmail(Guid sessionId, string email)
        {
            try
            {
                List<SAddressListRecipient_IYSOrgActivationDetails> orgHistory = new List<SAddressListRecipient_IYSOrgActivationDetails>();
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                orgHistory = Api.GetRecipientIYSOrgLogHistoryDetails(a.UserId, email);

                SRecipientAddressListIYSLogHistory response = new SRecipientAddressListIYSLogHistory();
                response.IYSOrgHistoryList = orgHistory;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";
                response.TotalCount = orgHistory.Count();

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SRecipientAddressListIYSLogHistory response = new SRecipientAddressListIYSLogHistory();
                response.IYSOrgHistoryList = null;
                response.ErrorCode = (int)ex.ErrorCode;
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                var response = new SRecipientAddressListIYSLogHistory();
                response.IYSOrgHistoryList = null;
                response.ErrorCode = (int)ErrorCode.ErrUnknown;
                response.ErrorDescription = ex.Message;

                return response;
            }
        }
        /// <summary>
        /// IYS log history for the session user between startDate and endDate through
        /// GetIYSOrgLogHistoryDetailsBetweenDate. The dates are not checked here, so their order
        /// and range limits are up to the API. TotalCount is the length of the returned list.
        /// </summary>
        public SRecipientAddressListIYSLogHistory AddressList_GetIYSLogHistoryBetweenDate(Guid sessionId, DateTime startDate, DateTime endDate)
        {
            try
            {
                List<SAddressListRecipient_IYSOrgActivationDetails> orgHistory = new List<SAddressListRecipient_IYSOrgActivationDetails>();
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                orgHistory = Api.GetIYSOrgLogHistoryDetailsBetweenDate(a.UserId, startDate, endDate);

                SRecipientAddressListIYSLogHistory response = new SRecipientAddressListIYSLogHistory();
                response.IYSOrgHistoryList = orgHistory;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";
                response.TotalCount = orgHistory.Count();

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SRecipientAddressListIYSLogHistory response = new SRecipientAddressListIYSLogHistory();
                response.IYSOrgHistoryList = null;
                response.ErrorCode = (int)ex.ErrorCode;
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                var response = new SRecipientAddressListIYSLogHistory();
                response.IYSOrgHistoryList = null;
                response.ErrorCode = (int)ErrorCode.ErrUnknown;
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// KVKK counterpart of AddressListRecipient_GetIYSStatusByMobileNumber. It has the same
        /// 50-number limit, keeps the input order, resolves the session before the length check and
        /// has no exception handling, so failures and the limit exception leave the method.
        /// </summary>
        public SEKVKKPermissionStatus[] AddressListRecipient_GetKVKKStatusByMobileNumber(Guid sessionId,
            string[] mobileNumbers)
        {
            AuthResponse a = Api.ValidateAuthorization(sessionId);

            if (mobileNumbers.Count() > 50)
            {
                throw new Exception("Too much number. Please shorten the number list. Max limit is 50");
            }

            List<SEKVKKPermissionStatus> arr = new List<SEKVKKPermissionStatus>();

            foreach (string anum in mobileNumbers)
            {
                var status = Api.AddressListRecipient_GetKVKKStatusByMobileNumber(anum, a.UserId);
                arr.Add(status);
            }

            // Converted to an array only after every number succeeded; the array has exactly one
            // status per input number.
            return arr.ToArray();
        }

        /// <summary>
        /// Lists the session user's permit request forms. For each PermitRequestForm returned by
        /// the API, Id, Name, CreateDate, UpdateDate and IsDefault are copied into a new
        /// SPermitRequestForm; no other member of the form object reaches the client. On failure
        /// PermitRequestForms is null.
        /// </summary>
        public SPermitRequestFormResponse PermitRequestForm_GetList(System.Guid sessionId)
        {
            try
            {
                // Gelen Session Üzerinden Kullanıcı Kontrolü
                AuthResponse userResponse = Api.ValidateAuthorization(sessionId);

                List<SMSCenter.Users.PermitRequestForms.PermitRequestForm> arrForms = Api.PermitRequestForm_GetList(userResponse.UserId);

                List<SPermitRequestForm> list = new List<SPermitRequestForm>();
                foreach (SMSCenter.Users.PermitRequestForms.PermitRequestForm aForm in arrForms)
                {
                    SPermitRequestForm addressListForm = new SPermitRequestForm();
                    addressListForm.Id = aForm.Id;
                    addressListForm.Name = aForm.Name;
                    addressListForm.CreateDate = aForm.CreateDate;
                    addressListForm.UpdateDate = aForm.UpdateDate;
                    addressListForm.IsDefault = aForm.IsDefault;

                    // Forms are added in the order the API returned them, one output entry per
                    // form.
                    list.Add(addressListForm);
                }

                SPermitRequestFormResponse response = new SPermitRequestFormResponse();
                response.PermitRequestForms = list;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SPermitRequestFormResponse response = new SPermitRequestFormResponse();
                response.PermitRequestForms = null;
                response.ErrorCode = (int)ex.ErrorCode;
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SPermitRequestFormResponse response = new SPermitRequestFormResponse();
                response.PermitRequestForms = null;
                response.ErrorCode = (int)ErrorCode.ErrUnknown;
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Short form of the permit request. It delegates with null email, name, surname and
        /// customFields, so its validation, result and error handling all come from
        /// PermitRequestForm_CreateRequestWithDetails.
        /// </summary>
        public OperationResponse PermitRequestForm_CreateRequest(System.Guid sessionId, int formId, string mobileNumber, string VerificationCode)
        {
            return PermitRequestForm_CreateRequestWithDetails(sessionId, formId, mobileNumber, null, null, null, null, VerificationCode);
        }

        /// <summary>
        /// Submits a permit request on a form for a mobile number, with optional email, name,
        /// surname and custom field values plus a verification code. This method's parameters run
        /// mobileNumber, email, name, surname, but Api.PermitRequestForm_CreateRequest receives
        /// them as mobileNumber, name, surname, email; keep that mapping when changing either
        /// signature.
        /// </summary>
        public OperationResponse PermitRequestForm_CreateRequestWithDetails(System.Guid sessionId, int formId, string mobileNumber,
            string email, string name, string surname, List<SPermitRequestFormRecipientCustomField> customFields, string verificationCode)
        {
            try
            {
                // Gelen Session Üzerinden Kullanıcı Kontrolü
                AuthResponse userResponse = Api.ValidateAuthorization(sessionId);

                // formId and the verification code are passed unchanged. Whether the code is
                // checked, and what false means, is decided by the API; here false simply becomes
                // OperationSuccess false with ErrOk.
                bool success = Api.PermitRequestForm_CreateRequest(userResponse.UserId, formId, mobileNumber, name, surname, email, customFields, verificationCode);

                OperationResponse response = new OperationResponse();
                response.OperationSuccess = success;
                response.ErrorCode = (int)ErrorCode.ErrOk;

                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                OperationResponse response = new OperationResponse();
                response.OperationSuccess = false;
                response.ErrorCode = (int)ex.ErrorCode;
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                OperationResponse response = new OperationResponse();
                response.OperationSuccess = false;
                response.ErrorCode = (int)ErrorCode.ErrUnknown;
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Returns one page of recipients with a given KVKK status between two dates. kvkkStatus is
        /// a string defaulting to "1" and pageId defaults to 1; both go unchanged to
        /// AddressListRecipient_GetKVKKListBetweenDate, and TotalCount comes from its out parameter
        /// rather than from the page length.
        /// </summary>
        public SAddressListRecipientResponseForKVKKList AddressListRecipient_GetKVKKListBetweenDate(Guid sessionId,
            DateTime startDate, DateTime endDate, string kvkkStatus = "1", int pageId = 1)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);
                // Overwritten by the out argument. The error responses do not assign TotalCount.
                int totalCount = 0;

                var recipientArr = Api.AddressListRecipient_GetKVKKListBetweenDate(a.UserId, startDate, endDate,
                    kvkkStatus, pageId, out totalCount);

                SAddressListRecipientResponseForKVKKList response = new SAddressListRecipientResponseForKVKKList();
                response.RecipientArr = recipientArr;
                response.ErrorCode = (int) ErrorCode.ErrOk;
                response.ErrorDescription = "";
                response.TotalCount = totalCount;
                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" +
                                          ex.StackTrace);
                SAddressListRecipientResponseForKVKKList response = new SAddressListRecipientResponseForKVKKList();
                response.RecipientArr = null;
                response.ErrorCode = (int) (ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" +
                                          ex.StackTrace);

                SAddressListRecipientResponseForKVKKList response = new SAddressListRecipientResponseForKVKKList();
                response.RecipientArr = null;
                response.ErrorCode = (int) (ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Returns the permission history of the user's recipients between two dates in one unpaged
        /// list. TotalCount is just recipientArr.Count, so it always equals the array's length. The
        /// paged alternative is the _V2 method below.
        /// </summary>
        public SRecipientPermissionHistoryArrResponse AddressListRecipient_GetPermissionHistoryBetweenDate(Guid sessionId, DateTime startDate, DateTime endDate)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                var recipientArr = Api.AddressListRecipient_GetHistoryBetweenDate(a.UserId, startDate, endDate);

                SRecipientPermissionHistoryArrResponse response = new SRecipientPermissionHistoryArrResponse();
                response.RecipientArr = recipientArr;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";
                response.TotalCount = recipientArr.Count;

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SRecipientPermissionHistoryArrResponse response = new SRecipientPermissionHistoryArrResponse();
                response.RecipientArr = null;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SRecipientPermissionHistoryArrResponse response = new SRecipientPermissionHistoryArrResponse();
                response.RecipientArr = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Paged V2 of the date-range history. pageId defaults to 1, and TotalCount comes from the
        /// out parameter of AddressListRecipient_GetHistoryBetweenDate_V2, so it can differ from
        /// the number of items on the page.
        /// </summary>
        public SRecipientPermissionHistoryArrResponse_V2 AddressListRecipient_GetPermissionHistoryBetweenDate_V2(Guid sessionId, DateTime startDate, DateTime endDate, int pageId = 1)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                int totalCount = 0;
                var recipientArr = Api.AddressListRecipient_GetHistoryBetweenDate_V2(a.UserId, startDate, endDate, pageId, out totalCount);

                SRecipientPermissionHistoryArrResponse_V2 response = new SRecipientPermissionHistoryArrResponse_V2();
                response.RecipientArr = recipientArr;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";
                response.TotalCount = totalCount;

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SRecipientPermissionHistoryArrResponse_V2 response = new SRecipientPermissionHistoryArrResponse_V2();
                response.RecipientArr = null;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SRecipientPermissionHistoryArrResponse_V2 response = new SRecipientPermissionHistoryArrResponse_V2();
                response.RecipientArr = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Permission history for up to 100 mobile numbers. The input checks run before the session
        /// is validated and sit inside the try, so a rejected list comes back as an ErrUnknown
        /// response carrying the check's message, not as an exception. The 50-number status lookups
        /// behave differently and throw. TotalCount is the length of the returned list.
        /// </summary>
        public SRecipientPermissionHistoryArrResponse_V2 AddressListRecipient_GetPermissionHistoryByMobileNumber_V2(Guid sessionId, string[] mobileNumbers)
        {
            try
            {
                // Exactly 100 numbers pass and 101 are rejected. A null array makes Count() throw
                // ArgumentNullException, which also ends as ErrUnknown.
                if (mobileNumbers.Count() > 100)
                {
                    throw new Exception("Too much number. Please shorten the number list. Max limit is 100");
                }

                // telefon numaralarının kontrolü
                IEnumerable<string> wrongFormatNumber = mobileNumbers.Where(number => number.Length > 10 || number.Length < 10);
                // With the line above, every number must be exactly 10 characters long and contain
                // no letters. "1234567890" passes, "12345678901" fails the length test and
                // "12345abcde" fails the letter test. Only length and letters are checked, so
                // other non-digit characters are not rejected here. A null entry throws when its
                // Length is read.
                IEnumerable<string> wrongNumberCharacter = mobileNumbers.Where(number => number.Any(char.IsLetter));

                // The Where queries are lazy. These Count calls are what evaluate them, each
                // walking the whole array, and any exception from a null entry is raised here.
                if (wrongFormatNumber.Count() > 0 || wrongNumberCharacter.Count() > 0)
                {
                    throw new Exception("Bad format. Make sure that your phone numbers are in correct format. Please check the phone numbers");
                }

                // Reached only when the list has passed both checks, so malformed input is
                // rejected without resolving the session.
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                // The numbers are passed as received. No "+90" prefix is added, unlike
                // AddressListRecipient_GetIYSLogHistoryByMobileNumber.
                List<SAddressListRecipientCustom_V2> recipientArr = Api.AddressListRecipient_GetHistoryByMobileNumber_V2(a.UserId, mobileNumbers);

                SRecipientPermissionHistoryArrResponse_V2 response = new SRecipientPermissionHistoryArrResponse_V2();
                response.RecipientArr = recipientArr;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";
                response.TotalCount = recipientArr.Count;

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SRecipientPermissionHistoryArrResponse_V2 response = new SRecipientPermissionHistoryArrResponse_V2();
                response.RecipientArr = null;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SRecipientPermissionHistoryArrResponse_V2 response = new SRecipientPermissionHistoryArrResponse_V2();
                response.RecipientArr = null;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Opts a mobile number out per channel. Besides the source and description, it takes an
        /// optional permissionDate and one SESetStatus for each of permSMS, permIvr, permPush,
        /// permWhatsapp, permCallCenter and permEmail, all handed to RecipientMobileOptOut in that
        /// order after UserId and the number. It uses EPermissionSource rather than the
        /// SEPermissionSource of the other opt-out methods. The count comes back as AffectedCount,
        /// with 0 on error.
        /// </summary>
        public SAddressListPermissionResponse AddressListRecipient_OptOutByMobileNumber(Guid sessionId, string mobileNumber, EPermissionSource spSource, string description, DateTime? permissionDate, SESetStatus permSMS, SESetStatus permIvr, SESetStatus permPush, SESetStatus permWhatsapp, SESetStatus permCallCenter, SESetStatus permEmail)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                // A null permissionDate is passed through as null; this wrapper supplies no
                // default date.
                int affectedCount = Api.RecipientMobileOptOut(a.UserId, mobileNumber, spSource, description, permissionDate, permSMS, permIvr, permPush, permWhatsapp, permCallCenter, permEmail);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = affectedCount;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Per-channel opt-in counterpart of AddressListRecipient_OptOutByMobileNumber. It takes
        /// the same channel statuses and calls RecipientMobileOptIn with the same argument order.
        /// </summary>
        public SAddressListPermissionResponse AddressListRecipient_OptInByMobileNumber(Guid sessionId, string mobileNumber, EPermissionSource spSource, string description, DateTime? permissionDate, SESetStatus permSMS, SESetStatus permIvr, SESetStatus permPush, SESetStatus permWhatsapp, SESetStatus permCallCenter, SESetStatus permEmail)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                int affectedCount = Api.RecipientMobileOptIn(a.UserId, mobileNumber, spSource, description, permissionDate, permSMS, permIvr, permPush, permWhatsapp, permCallCenter, permEmail);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = affectedCount;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Email opt-out. It carries only the permEmail status and an optional permissionDate,
        /// passed with the source and description to RecipientEmailOptOut after UserId and the
        /// address.
        /// </summary>
        public SAddressListPermissionResponse AddressListRecipient_OptOutByEmail(Guid sessionId, string eMail, EPermissionSource spSource, string description, DateTime? permissionDate, SESetStatus permEmail)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                int affectedCount = Api.RecipientEmailOptOut(a.UserId, eMail, spSource, description, permissionDate, permEmail);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = affectedCount;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Email opt-in through RecipientEmailOptIn, with the same arguments and result handling as
        /// AddressListRecipient_OptOutByEmail.
        /// </summary>
        public SAddressListPermissionResponse AddressListRecipient_OptInByEmail(Guid sessionId, string eMail, EPermissionSource spSource, string description, DateTime? permissionDate, SESetStatus permEmail)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                int affectedCount = Api.RecipientEmailOptIn(a.UserId, eMail, spSource, description, permissionDate, permEmail);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = affectedCount;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ex.ErrorCode);
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                SAddressListPermissionResponse response = new SAddressListPermissionResponse();
                response.AffectedCount = 0;
                response.ErrorCode = (int)(ErrorCode.ErrUnknown);
                response.ErrorDescription = ex.Message;

                return response;
            }
        }

        /// <summary>
        /// Asks the API to send the thanks message of a permit request form to one mobile number.
        /// OperationSuccess carries the API's bool, and ErrOk is set whenever no exception occurs.
        /// </summary>
        public OperationResponse PermitRequestForm_SendThanksMessage(Guid sessionId, int formId, string mobileNumber)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                bool success = Api.SendThanksMessage(a.UserId, formId, mobileNumber);

                OperationResponse response = new OperationResponse();
                response.OperationSuccess = success;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";

                return response;
            }
            catch (APIException ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);
                OperationResponse response = new OperationResponse();
                response.OperationSuccess = false;
                response.ErrorCode = (int)ex.ErrorCode;
                response.ErrorDescription = ex.Message;

                return response;
            }
            catch (Exception ex)
            {
                Context.LogWebServiceInfo("WebService SOAP AddressbookAPI EXCEPTION ex: " + ex.Message + " stack :" + ex.StackTrace);

                OperationResponse response = new OperationResponse();
                response.OperationSuccess = false;
                response.ErrorCode = (int)ErrorCode.ErrUnknown;
                response.ErrorDescription = ex.Message;

                return response;
            }
        }


        /// <summary>
        /// Moves a recipient into the list addListId through AddressListRecipient_MoveToList, with
        /// UserId last. Both catch blocks build their error responses without writing to the log,
        /// so a failure here leaves no log entry from this method.
        /// </summary>
        public OperationResponse AddressListRecipient_MoveToList(Guid sessionId, int listRecipientId, int addListId)
        {
            try
            {
                AuthResponse a = Api.ValidateAuthorization(sessionId);

                bool success = Api.AddressListRecipient_MoveToList(listRecipientId, addListId, a.UserId);

                OperationResponse response = new OperationResponse();
                response.OperationSuccess = success;
                response.ErrorCode = (int)ErrorCode.ErrOk;
                response.ErrorDescription = "";
                return response;
            }
            catch (APIException ex)
            {
                OperationResponse response = new OperationResponse();
                response.OperationSuccess = false;
                // The APIException's own code is kept, as in the logged methods; only the log call
                // is absent.
                response.ErrorCode = (int)ex.ErrorCode;
                response.ErrorDescription = ex.Message;
                return response;
            }
            catch (Exception ex)
            {
                OperationResponse response = new OperationResponse();
                response.OperationSuccess = false;
                response.ErrorCode = (int)ErrorCode.ErrUnknown;
                response.ErrorDescription = ex.Message;
                return response;
            }
        }

    }
}
