// Stand-in for the SMS-center core: the address-book records (lists, recipients, their contact data, custom fields
// and permission histories) and the rows the core's history reports answer with.
using System;

namespace SMSCenter.SystemClasses.Address
{
    public class AddressList
    {
        public int ListId { get; set; }

        public int UserId { get; set; }

        public int ParentId { get; set; }

        public string ListName { get; set; }

        public string ListComment { get; set; }

        /// <summary>A group: a list that holds sub-lists.</summary>
        public bool HasSubList { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime UpdateDate { get; set; }

        public int ActiveRecipientCount { get; set; }

        public int PermittedRecipientCount { get; set; }

        public int KVKKPermittedRecipientCount { get; set; }

        public AddressList Clone()
        {
            return (AddressList)MemberwiseClone();
        }
    }

    public class AddressListRecipient
    {
        public int ListRecipientId { get; set; }

        /// <summary>The list the recipient is in.</summary>
        public int ListId { get; set; }

        public int UserId { get; set; }

        public string Name { get; set; }

        public string Surname { get; set; }

        public string MobilePhone { get; set; }

        public string FixedMobilePhone { get; set; }

        public string Email { get; set; }

        public string TcKimlik { get; set; }

        public string VergiNo { get; set; }

        /// <summary>"M", "F" or "U".</summary>
        public string Gender { get; set; }

        public DateTime Birthdate { get; set; }

        public EPermissionStatus PermissionStatus { get; set; }

        public EKVKKPermissionStatus KVKKPermissionStatus { get; set; }

        public bool IsActiveSms { get; set; }

        public bool IsActiveMail { get; set; }

        public bool IsActiveMms { get; set; }

        public bool IsActiveIvr { get; set; }

        public bool IsActivePush { get; set; }

        public bool IsActiveWhatsapp { get; set; }

        public bool IsActiveCallCenter { get; set; }

        public string Description { get; set; }

        public string CustomerId { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime UpdateDate { get; set; }

        /// <summary>When IYS registered the number's message / call and the e-mail's permission (null: not yet).</summary>
        public DateTime? IysMsgCreationDate { get; set; }

        public DateTime? IysCallCreationDate { get; set; }

        public DateTime? IysEmailCreationDate { get; set; }

        public AddressListRecipient Clone()
        {
            return (AddressListRecipient)MemberwiseClone();
        }
    }

    public class AddressListRecipientContact
    {
        public int ListRecipientId { get; set; }

        public int CityId { get; set; }

        public int DistrictId { get; set; }

        public string FullAddress { get; set; }

        public AddressListRecipientContact Clone()
        {
            return (AddressListRecipientContact)MemberwiseClone();
        }
    }

    public class AddressListCustomField
    {
        public int CustomFieldId { get; set; }

        public int ListId { get; set; }

        public string FieldName { get; set; }

        /// <summary>1 text, 2 number, 3 date.</summary>
        public byte FieldType { get; set; }

        public bool IsMandatory { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime UpdateDate { get; set; }

        public AddressListCustomField Clone()
        {
            return (AddressListCustomField)MemberwiseClone();
        }
    }

    public class AddressListRecipientCustomField
    {
        /// <summary>The recipient (ListRecipientId).</summary>
        public int IdenticalId { get; set; }

        public int ListId { get; set; }

        public int CustomFieldId { get; set; }

        public string CustomFieldValue { get; set; }

        public AddressListRecipientCustomField Clone()
        {
            return (AddressListRecipientCustomField)MemberwiseClone();
        }
    }

    public class RecipientPermissionHistory
    {
        public int PermissionId { get; set; }

        /// <summary>The recipient (ListRecipientId).</summary>
        public int IdenticalId { get; set; }

        public int UserId { get; set; }

        public string MobileNumber { get; set; }

        public EPermissionStatus PermissionStatus { get; set; }

        public EPermissionSource PermissionSource { get; set; }

        public DateTime ProcessDate { get; set; }

        public string Description { get; set; }

        /// <summary>True when the row records a change of an existing recipient.</summary>
        public bool IsUpdate { get; set; }

        public string ResponseText { get; set; }

        public RecipientPermissionHistory Clone()
        {
            return (RecipientPermissionHistory)MemberwiseClone();
        }
    }

    public class RecipientKVKKPermissionHistory
    {
        public int PermissionId { get; set; }

        public int IdenticalId { get; set; }

        public int UserId { get; set; }

        public string MobileNumber { get; set; }

        public EKVKKPermissionStatus KVKKPermissionStatus { get; set; }

        public EKVKKPermissionSource KVKKPermissionSource { get; set; }

        public DateTime ProcessDate { get; set; }

        public string Description { get; set; }

        public string ResponseText { get; set; }

        public RecipientKVKKPermissionHistory Clone()
        {
            return (RecipientKVKKPermissionHistory)MemberwiseClone();
        }
    }

    /// <summary>A row of the permission-history report: a history row joined with its recipient (status and source by number).</summary>
    public class AddressListRecipientPermissionHistoryItem
    {
        public int ListId { get; set; }

        public int ListRecipientId { get; set; }

        public string MobilePhone { get; set; }

        public string Email { get; set; }

        public int PermissionStatus { get; set; }

        public int PermissionSource { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime UpdateDate { get; set; }

        public bool IsActiveSms { get; set; }

        public bool IsActiveMail { get; set; }

        public string CustomerId { get; set; }
    }

    /// <summary>The paged permission-history report row, with the channels as active/passive.</summary>
    public class AddressListRecipientPermissionHistoryItemV2
    {
        public int ListId { get; set; }

        public int ListRecipientId { get; set; }

        public string MobilePhone { get; set; }

        public string Email { get; set; }

        public int PermissionStatus { get; set; }

        public int PermissionSource { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime UpdateDate { get; set; }

        public SEActiveStatus IsActiveSms { get; set; }

        public SEActiveStatus IsActiveMail { get; set; }

        public SEActiveStatus IsActiveCallCenter { get; set; }

        public string CustomerId { get; set; }
    }

    /// <summary>A row of the KVKK report: a recipient with its last KVKK change (status and source by number).</summary>
    public class AddressListRecipientKVKKListItem
    {
        public int ListRecipientId { get; set; }

        public string Name { get; set; }

        public string Surname { get; set; }

        public string FixedMobilePhone { get; set; }

        public string Email { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime KVKKProcessDate { get; set; }

        public SEActiveStatus IsActiveSms { get; set; }

        public SEActiveStatus IsActiveMail { get; set; }

        public SEActiveStatus IsActiveCallCenter { get; set; }

        public int KVKKPermissionStatus { get; set; }

        public int KVKKPermissionSource { get; set; }

        public string KVKKPermissionDescription { get; set; }
    }
}
