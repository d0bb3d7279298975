// Stand-in for the SMS-center core: the job commander (job-based sending: one job, many recipients).
// Jobs, their details and their recipients are kept in memory. A job that is ready (JobStatus Hazır) is released:
// its recipients are resolved (numbers, customised numbers, address lists, list recipients) and handed to the
// message gateway as one message, whose recipients then carry the delivery statuses.
using System;
using System.Collections.Generic;
using System.Linq;
using SMSCenter.Gateway.Messages;
using SMSCenter.SystemClasses.Address;

namespace SMSCenter
{
    public partial class SystemContext
    {
        private global::SMSCenter.DbJobCommander.JobCommander dbJobCommander;

        public global::SMSCenter.DbJobCommander.JobCommander DbJobCommander => System.Threading.LazyInitializer.EnsureInitialized(ref dbJobCommander, () => new global::SMSCenter.DbJobCommander.JobCommander(this));
    }
}

namespace SMSCenter.DbJobCommander
{
    public class DbJobEnums
    {
        public enum EDbJobStatus
        {
            Hazır = 0,
            Olusturuluyor = 1,
            Gonderildi = 2
        }

        public enum EDbJobDetailStatus
        {
            OperatoraGonderime_Hazir = 0,
            OperatoraGonderildi = 1
        }

        public enum EDbJobType
        {
            Mesaj = 0,
            TCKimlikMesaj = 1,
            VergiNosMesaj = 2
        }

        public enum EDbJobDetailType
        {
            Sms = 0,
            TurkceSms = 1,
            UnicodeSms = 2,
            TCkimlikSms = 3,
            TCkimlikTurkceSms = 4,
            TCkimlikUnicodeSms = 5,
            VergiNoSms = 6,
            VergiNoTurkceSms = 7,
            VergiNoUnicodeSms = 8,
            Mms = 9
        }

        public enum EDbJobDetailRecipientType : byte
        {
            TelefonNo = 0,
            OzellestirilmisTelefonNo = 1,
            AdresListesi = 2,
            AdresListesiAlici = 3
        }
    }

    public class DBJob
    {
        public int JobId { get; set; }

        public int UserId { get; set; }

        public MessagePriority Priority { get; set; }

        public string UserIp { get; set; }

        public DbJobEnums.EDbJobStatus JobStatus { get; set; }

        public string UtilName { get; set; }

        public DbJobEnums.EDbJobType JobType { get; set; }

        public DateTime CreateDate { get; set; }

        /// <summary>The gateway message the job became when it was released (0 before).</summary>
        public int MessageId { get; set; }
    }

    public class DBJobDetail
    {
        public int JobId { get; set; }

        public DbJobEnums.EDbJobDetailStatus JobDetailStatus { get; set; }

        public DbJobEnums.EDbJobDetailType JobDetailType { get; set; }

        public EPermissionStatus PermissionStatus { get; set; }

        public EKVKKPermissionStatus KVKKPermissionStatus { get; set; }

        public string FromName { get; set; }

        public string Text { get; set; }

        public string Subject { get; set; }

        public bool IsPersonalized { get; set; }

        public DateTime SendDate { get; set; }

        public DateTime ExpireDate { get; set; }

        public DbJobEnums.EDbJobDetailRecipientType RecipientType { get; set; }

        /// <summary>Phone numbers separated by ',', ';' or line breaks.</summary>
        public string RecipientFromInput { get; set; }

        /// <summary>Address list ids separated by ',' or ';'.</summary>
        public string RecipientFromListStr { get; set; }

        /// <summary>Address list recipient ids separated by ',' or ';'.</summary>
        public string RecipientFromListRecipientStr { get; set; }

        /// <summary>Recipients with their own text (RecipientType OzellestirilmisTelefonNo).</summary>
        public List<DBJobRecipient> CustomizedRecipients { get; set; } = new List<DBJobRecipient>();

        public bool DiscardBulkAnnoySettings { get; set; }

        public byte BulkAnnoyPeriod { get; set; }
    }

    public class DBJobRecipient
    {
        public string Address { get; set; }

        public string FriendlyName { get; set; }

        /// <summary>The recipient's own text; null for the job's text.</summary>
        public string Text { get; set; }
    }

    public partial class JobCommander
    {
        public JobCommander(SystemContext context)
        {
            DBJobProvider = new DBJobProvider(context);
        }

        public DBJobProvider DBJobProvider { get; private set; }
    }

    public class DBJobProvider
    {
        private readonly SystemContext context;
        private readonly List<StoredJob> jobs = new List<StoredJob>();
        private int lastJobId = 300000;

        /// <summary>How long an identical job counts as a duplicate of an earlier one.</summary>
        public static TimeSpan DuplicateWindow = TimeSpan.FromMinutes(10);

        public DBJobProvider(SystemContext context)
        {
            this.context = context;
        }

        /// <summary>The id of a job created within DuplicateWindow with the same sender, text and recipients; 0 when there is none.</summary>
        public int CheckJobDuplicateId(string fromName, string text, byte recipientType, string recipientFromInput, string recipientFromListStr, string recipientFromListRecipientStr)
        {
            lock (jobs)
            {
                DateTime since = DateTime.UtcNow - DuplicateWindow;
                StoredJob duplicate = jobs.LastOrDefault(j => j.Job.CreateDate >= since
                    && j.Detail.FromName == fromName && j.Detail.Text == text && (byte)j.Detail.RecipientType == recipientType
                    && (j.Detail.RecipientFromInput ?? "") == (recipientFromInput ?? "")
                    && (j.Detail.RecipientFromListStr ?? "") == (recipientFromListStr ?? "")
                    && (j.Detail.RecipientFromListRecipientStr ?? "") == (recipientFromListRecipientStr ?? ""));
                return duplicate == null ? 0 : duplicate.Job.JobId;
            }
        }

        /// <summary>Stores the job under a new id; a job that is ready (Hazır) is released at once. Answers the stored job.</summary>
        public DBJob AddJobToCommanderList(DBJob dbJob, DBJobDetail detail)
        {
            var stored = new StoredJob { Job = dbJob, Detail = detail };
            lock (jobs)
            {
                dbJob.JobId = ++lastJobId;
                dbJob.CreateDate = DateTime.UtcNow;
                detail.JobId = dbJob.JobId;
                stored.Recipients.AddRange(ResolveRecipients(dbJob.UserId, detail));
                jobs.Add(stored);
            }
            if (dbJob.JobStatus == DbJobEnums.EDbJobStatus.Hazır)
                Release(stored);
            return dbJob;
        }

        public DBJob GetJob(int jobId)
        {
            lock (jobs) return jobs.Where(j => j.Job.JobId == jobId).Select(j => j.Job).FirstOrDefault();
        }

        public DBJobDetail GetJobDetail(int jobId)
        {
            lock (jobs) return jobs.Where(j => j.Job.JobId == jobId).Select(j => j.Detail).FirstOrDefault();
        }

        /// <summary>The job's recipients; once released, the gateway recipients with their statuses.</summary>
        public List<MessageRecipient> GetJobRecipients(int jobId)
        {
            StoredJob stored;
            lock (jobs) stored = jobs.FirstOrDefault(j => j.Job.JobId == jobId);
            if (stored == null) return new List<MessageRecipient>();
            if (stored.Job.MessageId != 0)
            {
                Message message = context.Gateway.Messages.GetMessage(stored.Job.MessageId);
                if (message != null) return message.Recipients.ToList();
            }
            return stored.Recipients.Select(r => new MessageRecipient { Address = r.Address, Name = r.FriendlyName, Text = r.Text, Status = RecipientStatus.Waiting, StatusDate = stored.Job.CreateDate }).ToList();
        }

        /// <summary>Adds recipients to a job that is not released yet; answers how many were added.</summary>
        public int AddJobRecipients(int jobId, IEnumerable<DBJobRecipient> recipients)
        {
            lock (jobs)
            {
                StoredJob stored = jobs.FirstOrDefault(j => j.Job.JobId == jobId);
                if (stored == null)
                    throw new InvalidOperationException(string.Format("job {0} not found.", jobId));
                if (stored.Job.JobStatus != DbJobEnums.EDbJobStatus.Olusturuluyor)
                    throw new InvalidOperationException(string.Format("job {0} is already released.", jobId));
                int count = stored.Recipients.Count;
                stored.Recipients.AddRange(CleanRecipients(recipients));
                return stored.Recipients.Count - count;
            }
        }

        /// <summary>Sets the job's status; setting Hazır releases a job that is being created.</summary>
        public void UpdateJobStatus(int jobId, DbJobEnums.EDbJobStatus status)
        {
            StoredJob stored;
            lock (jobs)
            {
                stored = jobs.FirstOrDefault(j => j.Job.JobId == jobId);
                if (stored == null)
                    throw new InvalidOperationException(string.Format("job {0} not found.", jobId));
                stored.Job.JobStatus = status;
            }
            if (status == DbJobEnums.EDbJobStatus.Hazır)
                Release(stored);
        }

        private void Release(StoredJob stored)
        {
            DBJob job = stored.Job;
            DBJobDetail detail = stored.Detail;
            var message = new Message(job.UserId, GetMessageTypeName(detail.JobDetailType))
            {
                FromName = detail.FromName,
                Subject = detail.Subject,
                Text = detail.Text,
                IsPersonalized = detail.IsPersonalized || stored.Recipients.Any(r => r.Text != null),
                SendDate = detail.SendDate,
                ExpireDate = detail.ExpireDate,
                Priority = job.Priority,
                UtilName = job.UtilName,
                ClientIp = job.UserIp
            };
            foreach (DBJobRecipient recipient in stored.Recipients)
                message.AddRecipient(recipient.Address, recipient.Text).Name = recipient.FriendlyName;
            job.MessageId = context.Gateway.Messages.SaveMessage(message);
            job.JobStatus = DbJobEnums.EDbJobStatus.Gonderildi;
            detail.JobDetailStatus = DbJobEnums.EDbJobDetailStatus.OperatoraGonderildi;
        }

        /// <summary>The gateway message type of a job detail type (the names of Context.Gateway.MessageTypes).</summary>
        public static string GetMessageTypeName(DbJobEnums.EDbJobDetailType type)
        {
            switch (type)
            {
                case DbJobEnums.EDbJobDetailType.TurkceSms: return "turkcesms";
                case DbJobEnums.EDbJobDetailType.UnicodeSms: return "unicodesms";
                case DbJobEnums.EDbJobDetailType.TCkimlikSms: return "tckimliksms";
                case DbJobEnums.EDbJobDetailType.TCkimlikTurkceSms: return "tckimlikturkcesms";
                case DbJobEnums.EDbJobDetailType.TCkimlikUnicodeSms: return "tckimlikunicodesms";
                case DbJobEnums.EDbJobDetailType.VergiNoSms: return "verginosms";
                case DbJobEnums.EDbJobDetailType.VergiNoTurkceSms: return "verginoturkcesms";
                case DbJobEnums.EDbJobDetailType.VergiNoUnicodeSms: return "verginounicodesms";
                case DbJobEnums.EDbJobDetailType.Mms: return "mms";
                default: return "sms";
            }
        }

        private IEnumerable<DBJobRecipient> ResolveRecipients(int userId, DBJobDetail detail)
        {
            switch (detail.RecipientType)
            {
                case DbJobEnums.EDbJobDetailRecipientType.OzellestirilmisTelefonNo:
                    return CleanRecipients(detail.CustomizedRecipients);
                case DbJobEnums.EDbJobDetailRecipientType.AdresListesi:
                    return SplitIds(detail.RecipientFromListStr).SelectMany(listId => context.AddressListManager.GetListRecipients(userId, listId)).ToList();
                case DbJobEnums.EDbJobDetailRecipientType.AdresListesiAlici:
                    return context.AddressListManager.GetListRecipientsById(userId, SplitIds(detail.RecipientFromListRecipientStr)).ToList();
                default:
                    return Split(detail.RecipientFromInput).Select(number => new DBJobRecipient { Address = number }).ToList();
            }
        }

        /// <summary>The recipients that have an address, trimmed; an empty own text means the job's text.</summary>
        private static List<DBJobRecipient> CleanRecipients(IEnumerable<DBJobRecipient> recipients)
        {
            return recipients.Where(r => !string.IsNullOrWhiteSpace(r.Address))
                .Select(r => new DBJobRecipient { Address = r.Address.Trim(), FriendlyName = r.FriendlyName, Text = string.IsNullOrEmpty(r.Text) ? null : r.Text }).ToList();
        }

        private static IEnumerable<string> Split(string value)
        {
            return (value ?? string.Empty).Split(new[] { ',', ';', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s.Length > 0);
        }

        private static IEnumerable<int> SplitIds(string value)
        {
            return Split(value).Select(int.Parse);
        }

        private class StoredJob
        {
            public DBJob Job;
            public DBJobDetail Detail;
            public readonly List<DBJobRecipient> Recipients = new List<DBJobRecipient>();
        }
    }
}
