// Stand-in for the SMS-center core: permit request forms (web forms through which a number gives its IYS/KVKK
// permission; loaded from the data file) and the recipients waiting for a form's answer (kept in memory).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using SMSCenter.SystemClasses.Address;
using SMSCenter.Users.PermitRequestForms;

namespace SMSCenter
{
    public partial class SMSCenterData
    {
        [XmlArrayItem("PermitRequestForm")]
        public List<PermitRequestForm> PermitRequestForms { get; set; } = new List<PermitRequestForm>();
    }
}

namespace SMSCenter.Users
{
    public partial class UserManager
    {
        private PermitRequestFormManager permitRequestForm;

        public PermitRequestFormManager PermitRequestForm => System.Threading.LazyInitializer.EnsureInitialized(ref permitRequestForm, () => new PermitRequestFormManager(MainSystem.Context.Data.PermitRequestForms));
    }
}

namespace SMSCenter.Users.PermitRequestForms
{
    public class PermitRequestForm
    {
        public int Id { get; set; }

        public int UserId { get; set; }

        public string Name { get; set; }

        /// <summary>The list the answering recipients go to.</summary>
        public int ListId { get; set; }

        public bool IsDefault { get; set; }

        /// <summary>The SMS text inviting to the form; "{link}" becomes the form's short link.</summary>
        public string BeforeSMS { get; set; }

        /// <summary>The thank-you SMS text; "{link}" becomes the result short link.</summary>
        public string AfterSMS { get; set; }

        public DateTime CreateDate { get; set; }

        public DateTime? UpdateDate { get; set; }

        public PermitRequestForm Clone()
        {
            return (PermitRequestForm)MemberwiseClone();
        }
    }

    /// <summary>A number asked to fill in a form, kept until it answers.</summary>
    public class PermitRequestFormRecipient_Temp
    {
        public int ListRecipientId { get; set; }

        public int PermitRequestFormId { get; set; }

        public int ListId { get; set; }

        public int UserId { get; set; }

        public int CreatedBy { get; set; }

        public string FixedMobilePhone { get; set; }

        public string Name { get; set; }

        public string Surname { get; set; }

        public string Email { get; set; }

        public EPermissionStatus PermissionStatus { get; set; }

        public EKVKKPermissionStatus KVKKPermissionStatus { get; set; }

        public bool IsActiveSms { get; set; }

        public bool IsActiveMail { get; set; }

        public bool IsActiveMms { get; set; }

        public bool IsActiveIvr { get; set; }

        public bool IsActivePush { get; set; }

        public bool IsActiveWhatsapp { get; set; }

        public bool IsActiveCallCenter { get; set; }

        public DateTime CreateDate { get; set; }
    }

    public class PermitRequestFormRecipientCustomField_Temp
    {
        public int ListRecipientId { get; set; }

        public int ListId { get; set; }

        public int CustomFieldId { get; set; }

        public string CustomFieldValue { get; set; }
    }

    public class PermitRequestFormManager
    {
        private readonly List<PermitRequestForm> forms;
        private readonly List<PermitRequestFormRecipient_Temp> recipients = new List<PermitRequestFormRecipient_Temp>();
        private readonly List<PermitRequestFormRecipientCustomField_Temp> customFields = new List<PermitRequestFormRecipientCustomField_Temp>();
        private int lastListRecipientId = 90000;

        public PermitRequestFormManager(List<PermitRequestForm> forms)
        {
            this.forms = forms;
        }

        public List<PermitRequestForm> PermitRequestForm_GetByUserId(int userId)
        {
            lock (forms) return forms.Where(f => f.UserId == userId).Select(f => f.Clone()).ToList();
        }

        /// <summary>The form, or an empty form (Id 0) when there is none with that id.</summary>
        public PermitRequestForm PermitRequestForm_Read(int formId)
        {
            lock (forms)
            {
                PermitRequestForm form = forms.FirstOrDefault(f => f.Id == formId);
                return form == null ? new PermitRequestForm() : form.Clone();
            }
        }

        /// <summary>Stores the waiting recipient under a new (temporary) recipient id.</summary>
        public PermitRequestFormRecipient_Temp PermitRequestFormRecipient_Temp_Create(PermitRequestFormRecipient_Temp recipient)
        {
            lock (recipients)
            {
                recipient.ListRecipientId = ++lastListRecipientId;
                recipient.CreateDate = DateTime.Now;
                recipients.Add(recipient);
                return recipient;
            }
        }

        public PermitRequestFormRecipientCustomField_Temp PermitRequestFormRecipientCustomField_Temp_Create(PermitRequestFormRecipientCustomField_Temp customField)
        {
            lock (recipients)
            {
                customFields.Add(customField);
                return customField;
            }
        }
    }
}
