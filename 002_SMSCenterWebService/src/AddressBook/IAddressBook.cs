/*
 * Declares the WCF service contract for address-book work: lists and list groups, recipients,
 * custom fields, permit request forms, and permission status and history, including opt-in,
 * opt-out, blacklist, KVKK and IYS. openSession trades a username and password for a Guid, and
 * every other operation takes a Guid sessionId as its first parameter. Most operations return
 * wrapper types from SMSCenterWebService.API.AddressBook.AddressBookResponses. Three return bare
 * values instead: AddressList_IsPermissionSystemActive returns a bool, and the IYS and KVKK batch
 * status lookups return enum arrays.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;

using SMSCenterWebService.API.AddressBook;

namespace SMSCenterWebService.AddressBook
{
    [ServiceContract]
    public interface IAddressBook
    {
        /// <summary>
        /// Produces the Guid that every other operation here takes as sessionId. The username and
        /// password are the only credentials this contract accepts.
        /// </summary>
        [OperationContract]
        Guid openSession(String username, String password);

        #region PermitRequestForm
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SPermitRequestFormResponse PermitRequestForm_GetList(Guid sessionId);

        /// <summary>
        /// This is the minimal form request, with only a mobile number and a code. The parameter is
        /// spelled VerificationCode here and verificationCode in the details variant. WCF uses
        /// parameter names as message element names, so renaming either one changes what callers
        /// must send.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.OperationResponse PermitRequestForm_CreateRequest(Guid sessionId, int formId, String mobileNumber, String VerificationCode);

        /// <summary>
        /// The null defaults for customFields and verificationCode help only code compiled against
        /// this interface. WCF service metadata does not carry C# default values. The custom field
        /// type comes from the DTO namespace, not from the API.AddressBook types used elsewhere in
        /// this contract.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.OperationResponse PermitRequestForm_CreateRequestWithDetails(Guid sessionId, int formId, String mobileNumber, String email, String name, String surname, List<SMSCenterWebService.AddressBook.DTO.SPermitRequestFormRecipientCustomField> customFields = null, String verificationCode = null);

        #endregion

        #region AddressBook_Group
        /// <summary>
        /// The hasSublist flag is set when the group is created. AddressGroupListCreate takes a
        /// parentId instead of this flag.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListResponse AddressGroupCreate(Guid sessionId, string listName, string listComment, Boolean hasSublist);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListArrResponse AddressGroup_GetList(Guid sessionId);

        /// <summary>
        /// Returns the same SAddressListResponse type as AddressGroupCreate and AddressList_Create,
        /// so callers read all three results the same way.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListResponse AddressGroupListCreate(Guid sessionId, string listName, string listComment, int parentId);

        #endregion 

        #region AddressBook

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListResponse AddressList_Create(Guid sessionId, String listName, String listComment);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListResponse AddressList_Get(Guid sessionId, int listId);

        /// <summary>
        /// Returns a single SAddressListResponse for a name, so one call can yield at most one
        /// list.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListResponse AddressList_GetByName(Guid sessionId, String listName);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.OperationResponse AddressList_Delete(Guid sessionId, int listId);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.OperationResponse AddressList_Update(Guid sessionId, int listId, String listName, String listComment);

        /// <summary>
        /// Has exactly the same parameters and return type as AddressList_GetAllList; only the
        /// operation name separates them.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListArrResponse AddressList_GetList(Guid sessionId);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListArrResponse AddressList_GetAllList(Guid sessionId);

        /// <summary>
        /// The pageId default of 1 is shared with the _V2 permission history and KVKK list queries.
        /// Like every default in this contract, it reaches only callers that compile against the
        /// interface.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListRecipientArrResponse AddressList_GetRecipients(Guid sessionId, int listId, int pageId = 1);

        /// <summary>
        /// The list-level permission calls take a listId. The AddressListRecipient_ counterparts
        /// take a mobile number instead, but use the same source and description parameters.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListPermissionResponse AddressList_OptOut(Guid sessionId, int listId, SEPermissionSource spSource, String description);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListPermissionResponse AddressList_OptIn(Guid sessionId, int listId, SEPermissionSource spSource, String description);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListPermissionResponse AddressList_BlackList(Guid sessionId, int listId, SEPermissionSource spSource, String description);

        /// <summary>
        /// The KVKK variants swap in SEKVKKPermissionSource and return
        /// SAddressListKVKKPermissionResponse instead of the general permission types.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListKVKKPermissionResponse AddressList_KVKKOptOut(Guid sessionId, int listId, SEKVKKPermissionSource spSource, String description);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListKVKKPermissionResponse AddressList_KVKKOptIn(Guid sessionId, int listId, SEKVKKPermissionSource spSource, String description);
        
        #region AddressListRecipient

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListRecipientResponse AddressListRecipient_Create(Guid sessionId, SAddressListRecipient recipient);

        /// <summary>
        /// BulkCreate takes no list id. BulkCreateForList passes one listId separately from the
        /// recipients.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListRecipientArrResponse AddressListRecipient_BulkCreate(Guid sessionId, List<SAddressListRecipient> recipientArr);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListRecipientArrResponse AddressListRecipient_BulkCreateForList(Guid sessionId, List<SAddressListRecipient> recipientArr, int listId);

        /// <summary>
        /// Get, GetV2 and GetV3 take the same recipientId and differ only in response type. WCF
        /// needs each operation name in a contract to be unique, so the variants carry distinct
        /// names rather than being overloads.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListRecipientResponse AddressListRecipient_Get(Guid sessionId, int recipientId);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListRecipientResponseV2 AddressListRecipient_GetV2(Guid sessionId, int recipientId);
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListRecipientResponseV3 AddressListRecipient_GetV3(Guid sessionId, int recipientId);

        /// <summary>
        /// The mobile-number and email lookups exist only in V2 and V3 response shapes; neither has
        /// an unsuffixed form.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListRecipientResponseV2 AddressListRecipient_GetByMobileNumber(Guid sessionId, string mobileNumber);
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListRecipientResponseV3 AddressListRecipient_GetByMobileNumber_V3(Guid sessionId, string mobileNumber);


        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListRecipientResponseV2 AddressListRecipient_GetByEmailAddress(Guid sessionId, string email);
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListRecipientResponseV3 AddressListRecipient_GetByEmailAddress_V3(Guid sessionId, string email);

        /// <summary>
        /// No separate id is passed, so the recipient to update is identified only through the
        /// SAddressListRecipient object.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListRecipientResponse AddressListRecipient_Update(Guid sessionId, SAddressListRecipient recipient);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.OperationResponse AddressListRecipient_Delete(Guid sessionId, int recipientId);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListPermissionResponse AddressListRecipient_OptOut(Guid sessionId, String mobileNumber, SEPermissionSource spSource, String description);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListPermissionResponse AddressListRecipient_OptIn(Guid sessionId, String mobileNumber, SEPermissionSource spSource, String description);

        /// <summary>
        /// Same as AddressListRecipient_OptOut plus a required processDate; the opt-in counterpart
        /// below follows the same pattern.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListPermissionResponse AddressListRecipient_OptOutWithProcessDate(Guid sessionId, String mobileNumber, SEPermissionSource spSource, String description, DateTime processDate);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListPermissionResponse AddressListRecipient_OptInWithProcessDate(Guid sessionId, String mobileNumber, SEPermissionSource spSource, String description, DateTime processDate);

        /// <summary>
        /// Unlike AddressList_BlackList and the opt-in/opt-out calls, this takes no permission
        /// source, only the number and a description.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListPermissionResponse AddressListRecipient_BlackList(Guid sessionId, String mobileNumber, String description);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListKVKKPermissionResponse AddressListRecipient_KVKKOptOut(Guid sessionId, String mobileNumber, SEKVKKPermissionSource spSource, String description);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListKVKKPermissionResponse AddressListRecipient_KVKKOptIn(Guid sessionId, String mobileNumber, SEKVKKPermissionSource spSource, String description);
        
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListKVKKPermissionResponse AddressListRecipient_KVKKOptOutWithProcessDate(Guid sessionId, String mobileNumber, SEKVKKPermissionSource spSource, String description, DateTime processDate);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListKVKKPermissionResponse AddressListRecipient_KVKKOptInWithProcessDate(Guid sessionId, String mobileNumber, SEKVKKPermissionSource spSource, String description, DateTime processDate);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SRecipientPermissionHistoryResponse AddressListRecipient_GetPermissionHistory(Guid sessionId, int recipientId);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SRecipientKVKKPermissionHistoryResponse AddressListRecipient_GetKVKKPermissionHistory(Guid sessionId, int recipientId);

        #endregion

        /// <summary>
        /// Returns a bare bool rather than a response wrapper, so no error code or message travels
        /// with the answer.
        /// </summary>
        [OperationContract]
        bool AddressList_IsPermissionSystemActive(Guid sessionId);
        
        #region AddressListCustomField

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListCustomFieldArrResponse AddressListCustomField_GetList(Guid sessionId, int listId);
        
        /// <summary>
        /// isMandatory is fixed when the field is created; no update operation for a field
        /// definition appears in this contract.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListCustomFieldResponse AddressListCustomField_Create(Guid sessionId, int listId, String fieldName, SECustomFieldType customFieldType, bool isMandatory);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListCustomFieldResponse AddressListCustomField_Get(Guid sessionId, int listId, int customFieldId);

        /// <summary>
        /// Addressed by recipientId and customFieldId only, while Get and Delete for a field
        /// definition also need the listId.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListRecipientCustomFieldResponse AddressListCustomField_GetValue(Guid sessionId, int recipientId, int customFieldId);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.OperationResponse AddressListCustomField_Delete(Guid sessionId, int listId, int customFieldId);

        /// <summary>
        /// Sits in the custom field region but is named as a recipient operation. It replaces field
        /// values for one recipient in a single call.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.OperationResponse AddressListRecipient_UpdateCustomFields(Guid sessionId, int recipientId, List<SAddressListRecipientCustomField> customFields);

        #endregion

        /// <summary>
        /// Batch lookup: a String[] of mobile numbers goes in and a bare SEPermissionStatus[] comes
        /// out, with no wrapper for error details. AddressListRecipient_GetKVKKStatusByMobileNumber
        /// has the same shape.
        /// </summary>
        [OperationContract]
        SEPermissionStatus[] AddressListRecipient_GetIYSStatusByMobileNumber(Guid sessionId, String[] mobileNumbers);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SRecipientAddressListIYSLogHistory AddressListRecipient_GetIYSLogHistoryByMobileNumber(Guid sessionId, String mobileNumber);
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SRecipientAddressListIYSLogHistory AddressListRecipient_GetIYSLogHistoryByEmail(Guid sessionId, String email);

        /// <summary>
        /// The by-number, by-email and date-range IYS history queries all return the same
        /// SRecipientAddressListIYSLogHistory type.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SRecipientAddressListIYSLogHistory AddressList_GetIYSLogHistoryBetweenDate(Guid sessionId, DateTime startDate, DateTime endDate);

        
        [OperationContract]
        SEKVKKPermissionStatus[] AddressListRecipient_GetKVKKStatusByMobileNumber(Guid sessionId, String[] mobileNumbers);
        
        /// <summary>
        /// The unsuffixed form takes no page argument. The _V2 form adds pageId, defaulting to 1,
        /// and returns SRecipientPermissionHistoryArrResponse_V2.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SRecipientPermissionHistoryArrResponse AddressListRecipient_GetPermissionHistoryBetweenDate(Guid sessionId, DateTime startDate, DateTime endDate);
        
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SRecipientPermissionHistoryArrResponse_V2 AddressListRecipient_GetPermissionHistoryBetweenDate_V2(Guid sessionId, DateTime startDate, DateTime endDate, int pageId = 1);

        /// <summary>
        /// kvkkStatus is a free String rather than the SEKVKKPermissionStatus enum used by the
        /// status lookup, so the contract does not restrict its values.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListRecipientResponseForKVKKList AddressListRecipient_GetKVKKListBetweenDate(Guid sessionId, DateTime startDate, DateTime endDate, String kvkkStatus, int pageId = 1);

        /// <summary>
        /// Shares the _V2 history response type but selects by an array of mobile numbers, with no
        /// date range or paging.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SRecipientPermissionHistoryArrResponse_V2 AddressListRecipient_GetPermissionHistoryByMobileNumber_V2(Guid sessionId, string[] mobileNumbers);



        /// <summary>
        /// Uses EPermissionSource and SESetStatus from SMSCenter.SystemClasses.Address instead of
        /// SEPermissionSource. It takes one status per channel: SMS, IVR, push, WhatsApp, call
        /// center and email. permissionDate is nullable, unlike the required processDate of the
        /// WithProcessDate operations.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListPermissionResponse AddressListRecipient_OptOutByMobileNumber(Guid sessionId, String mobileNumber, SMSCenter.SystemClasses.Address.EPermissionSource spSource, String description, DateTime? permissionDate, SMSCenter.SystemClasses.Address.SESetStatus permSMS, SMSCenter.SystemClasses.Address.SESetStatus permIvr, SMSCenter.SystemClasses.Address.SESetStatus permPush, SMSCenter.SystemClasses.Address.SESetStatus permWhatsapp, SMSCenter.SystemClasses.Address.SESetStatus permCallCenter, SMSCenter.SystemClasses.Address.SESetStatus permEmail);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListPermissionResponse AddressListRecipient_OptInByMobileNumber(Guid sessionId, String mobileNumber, SMSCenter.SystemClasses.Address.EPermissionSource spSource, String description, DateTime? permissionDate, SMSCenter.SystemClasses.Address.SESetStatus permSMS, SMSCenter.SystemClasses.Address.SESetStatus permIvr, SMSCenter.SystemClasses.Address.SESetStatus permPush, SMSCenter.SystemClasses.Address.SESetStatus permWhatsapp, SMSCenter.SystemClasses.Address.SESetStatus permCallCenter, SMSCenter.SystemClasses.Address.SESetStatus permEmail);

        /// <summary>
        /// The email variants carry only the permEmail channel status, not the six channel statuses
        /// of the mobile-number form.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListPermissionResponse AddressListRecipient_OptOutByEmail(Guid sessionId, String eMail, SMSCenter.SystemClasses.Address.EPermissionSource spSource, String description, DateTime? permissionDate, SMSCenter.SystemClasses.Address.SESetStatus permEmail);

        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.SAddressListPermissionResponse AddressListRecipient_OptInByEmail(Guid sessionId, String eMail, SMSCenter.SystemClasses.Address.EPermissionSource spSource, String description, DateTime? permissionDate, SMSCenter.SystemClasses.Address.SESetStatus permEmail);

        #region PermitRequestForm
        /// <summary>
        /// Declared in a second PermitRequestForm region nested inside the AddressBook region,
        /// apart from the other form operations.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.OperationResponse PermitRequestForm_SendThanksMessage(Guid sessionId, int formId, String mobileNumber);
        #endregion

        /// <summary>
        /// Takes the recipient and the destination list only; no source list id is passed.
        /// </summary>
        [OperationContract]
        SMSCenterWebService.API.AddressBook.AddressBookResponses.OperationResponse AddressListRecipient_MoveToList(Guid sessionId, int listRecipientId, int addListId);    

        #endregion
    }

}
