/*
 * Turns API message submissions into job-commander jobs and reports on them. Each submission
 * becomes a DBJob (owner, priority, job type) plus a DBJobDetail (content, sender, permissions,
 * dates), built by NewJob and NewJobDetail and stored through AddJobToCommanderList. The job id
 * goes back to the client prefixed with "J", and GetUserJobId parses that form back and checks who
 * owns the job. SoapProcessJob creates jobs that are ready at once. The large-message path needs
 * three calls in order: ProcessLargeMessage creates the job in status Olusturuluyor,
 * ProcessLargeMessage_AddRecipient adds recipient batches, and ProcessLargeMessage_Send moves the
 * job to Hazır.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using SMSCenterWebService;
using SMSCenterWebService.API;
using SMSCenterWebService.API.ProcessMesage;
using SMSCenter.DbJobCommander;
using SMSCenter.Gateway.Messages;
using SMSCenter.SystemClasses.Address;
using SMSCenter.Users;
using static SMSCenter.MainSystem;
using CoreMessage = SMSCenter.Gateway.Messages.Message;

namespace ZenneNia.API
{
    public abstract partial class APIBase
    {
        /// <summary>
        /// Hands each message to the job commander as a job (its recipients from numbers, customised numbers,
        /// address lists or list recipients); a result carries the job id ("J..." ) or the error.
        /// </summary>
        public IEnumerable<ProcessMessageResult> SoapProcessJob(IEnumerable<ProcessMessage> messages, int userId, string clientIp)
        {
            var results = new List<ProcessMessageResult>();
            foreach (ProcessMessage message in messages)
            {
                // Each message has its own try, so a bad message becomes a failed result while the
                // rest are still processed; results keep the input order.
                try
                {
                    // The user is looked up per message, so an unknown user yields a failed result
                    // for every message rather than one thrown exception.
                    User user = GetApiUser(userId);
                    DBJob job = NewJob(user, message.MessageType, clientIp, DbJobEnums.EDbJobStatus.Hazır);
                    DBJobDetail detail = NewJobDetail(user, message.MessageType, message.SenderId, message.IysStatus, message.KVKKStatus, message.Subject, message.Content,
                        message.IsPersonalized, message.SendDate, message.ExpireDate, message.DiscardBulkAnnoySettings, message.BulkAnnoyPeriod);
                    // The recipient source decides which detail field is filled. Any value other
                    // than the three named ones falls to the default, which reads
                    // recipientFromNumber as plain phone numbers.
                    switch (message.RecipientFromType)
                    {
                        case ERecipientFromType.RecipientFromNumberCustomized:
                            detail.RecipientType = DbJobEnums.EDbJobDetailRecipientType.OzellestirilmisTelefonNo;
                            detail.CustomizedRecipients = ToJobRecipients(message.CustomizedRecipients);
                            break;
                        case ERecipientFromType.RecipientFromList:
                            detail.RecipientType = DbJobEnums.EDbJobDetailRecipientType.AdresListesi;
                            detail.RecipientFromListStr = message.recipientFromList;
                            break;
                        case ERecipientFromType.RecipientFromListRecipient:
                            detail.RecipientType = DbJobEnums.EDbJobDetailRecipientType.AdresListesiAlici;
                            detail.RecipientFromListRecipientStr = message.recipientFromListRecipient;
                            break;
                        default:
                            detail.RecipientType = DbJobEnums.EDbJobDetailRecipientType.TelefonNo;
                            detail.RecipientFromInput = message.recipientFromNumber;
                            break;
                    }
                    // The job id is read from the job the provider returns, which is why job is
                    // reassigned here.
                    job = Context.DbJobCommander.DBJobProvider.AddJobToCommanderList(job, detail);
                    // For example, job id 1234 is returned as "J1234", the form GetUserJobId later
                    // parses.
                    results.Add(new ProcessMessageResult { IsSuccessful = true, MessageId = "J" + job.JobId });
                }
                catch (Exception ex)
                {
                    // The exception travels inside the result instead of being thrown; MessageId
                    // is empty because no job id was obtained.
                    results.Add(new ProcessMessageResult { IsSuccessful = false, MessageId = string.Empty, Exception = ex });
                }
            }
            return results;
        }

        /// <summary>
        /// The user's job with one page of its recipients and their statuses; null when the user has no such job.
        /// </summary>
        public MessageDetailedStatus GetProcessDetailedMessageStatuses(int jobId, int page, int userId)
        {
            DBJobProvider provider = Context.DbJobCommander.DBJobProvider;
            DBJob job = provider.GetJob(jobId);
            // A missing job and another user's job are both answered with null, so the two cases
            // cannot be told apart. GetDetailedMessageStatuses throws instead.
            if (job == null || job.UserId != userId)
                return null;
            DBJobDetail detail = provider.GetJobDetail(jobId);
            // A gateway-style message is assembled from the job so that the shared
            // GetDetailedStatus paging can be reused; its MessageId holds the job id.
            var message = new CoreMessage(userId, DBJobProvider.GetMessageTypeName(detail.JobDetailType))
            {
                MessageId = jobId,
                FromName = detail.FromName,
                Subject = detail.Subject,
                Text = detail.Text,
                IsPersonalized = detail.IsPersonalized,
                CreateDate = job.CreateDate,
                SendDate = detail.SendDate,
                ExpireDate = detail.ExpireDate
            };
            // All job recipients are loaded; GetDetailedStatus then keeps one page of them.
            message.Recipients.AddRange(provider.GetJobRecipients(jobId));
            MessageDetailedStatus status = GetDetailedStatus(message, page);
            // Reference gets the "J" form of the id, and the stored permission statuses are mapped
            // back to the API's IYS and KVKK enums.
            status.Reference = "J" + jobId;
            status.IysStatus = ToIysStatus(detail.PermissionStatus);
            status.KVKKStatus = ToKVKKStatus(detail.KVKKPermissionStatus);
            return status;
        }

        /// <summary>
        /// Creates a job whose recipients come later (ProcessLargeMessage_AddRecipient) and which is sent by ProcessLargeMessage_Send.
        /// </summary>
        public ProcessMessageResult ProcessLargeMessage(ProcessLargeMessage message, int userId, string clientIp)
        {
            try
            {
                User user = GetApiUser(userId);
                // Status Olusturuluyor keeps the job in its building state until
                // ProcessLargeMessage_Send moves it to Hazır.
                DBJob job = NewJob(user, message.MessageType, clientIp, DbJobEnums.EDbJobStatus.Olusturuluyor);
                DBJobDetail detail = NewJobDetail(user, message.MessageType, message.SenderId, message.IysStatus, message.KVKKStatus, message.Subject, message.Content,
                    message.IsPersonalized, message.SendDate, message.ExpireDate, message.DiscardBulkAnnoySettings, message.BulkAnnoyPeriod);
                // The job starts with no recipients. The customised-number type matches the
                // per-recipient text that ProcessLargeMessage_AddRecipient supplies.
                detail.RecipientType = DbJobEnums.EDbJobDetailRecipientType.OzellestirilmisTelefonNo;
                job = Context.DbJobCommander.DBJobProvider.AddJobToCommanderList(job, detail);
                return new ProcessMessageResult { IsSuccessful = true, MessageId = "J" + job.JobId };
            }
            catch (Exception ex)
            {
                return new ProcessMessageResult { IsSuccessful = false, MessageId = string.Empty, Exception = ex };
            }
        }

        public ProcessMessageResult ProcessLargeMessage_AddRecipient(string messageId, CustomizedRecipientCollection recipients, int userId)
        {
            try
            {
                // Throws for a malformed id or for a job the user does not own. The catch turns
                // that into a failed result carrying the given messageId.
                int jobId = GetUserJobId(messageId, userId);
                // A null recipient collection adds an empty list.
                Context.DbJobCommander.DBJobProvider.AddJobRecipients(jobId, ToJobRecipients(recipients));
                return new ProcessMessageResult { IsSuccessful = true, MessageId = messageId };
            }
            catch (Exception ex)
            {
                return new ProcessMessageResult { IsSuccessful = false, MessageId = messageId, Exception = ex };
            }
        }

        /// <summary>
        /// Releases a large-message job for sending. Only a job still in Olusturuluyor passes the
        /// check, so this succeeds at most once per job.
        /// </summary>
        public ProcessMessageResult ProcessLargeMessage_Send(string messageId, int userId)
        {
            try
            {
                int jobId = GetUserJobId(messageId, userId);
                DBJob job = Context.DbJobCommander.DBJobProvider.GetJob(jobId);
                // A job already Hazır, or in any other status, is refused, so a second Send gives
                // a failed result.
                if (job.JobStatus != DbJobEnums.EDbJobStatus.Olusturuluyor)
                    throw new APIException(APIError.XmlNodeValue, string.Format("message {0} is already sent.", messageId));
                Context.DbJobCommander.DBJobProvider.UpdateJobStatus(jobId, DbJobEnums.EDbJobStatus.Hazır);
                return new ProcessMessageResult { IsSuccessful = true, MessageId = messageId };
            }
            catch (Exception ex)
            {
                return new ProcessMessageResult { IsSuccessful = false, MessageId = messageId, Exception = ex };
            }
        }

        private static int GetUserJobId(string messageId, int userId)
        {
            int jobId;
            // Expects "J" followed by an integer: "J42" gives 42, while "42", "J" or "Jx" throw.
            if (string.IsNullOrEmpty(messageId) || !messageId.StartsWith("J") || !int.TryParse(messageId.Substring(1), out jobId))
                throw new APIException(APIError.XmlNodeValue, string.Format("message id '{0}' is not valid.", messageId));
            DBJob job = Context.DbJobCommander.DBJobProvider.GetJob(jobId);
            // A job of another user is reported as not found, the same as a missing one.
            if (job == null || job.UserId != userId)
                throw new APIException(APIError.XmlNodeValue, string.Format("message {0} not found.", messageId));
            return jobId;
        }

        /// <summary>
        /// Priority is the user's configured default priority text parsed into MessagePriority;
        /// text that is not a valid name or number makes Enum.Parse throw, and the callers turn
        /// that into a failed result. The three TCKIMLIK message types give job type TCKimlikMesaj,
        /// the three VERGINO types VergiNosMesaj, and every other type Mesaj.
        /// </summary>
        private static DBJob NewJob(User user, EProcessMessageType messageType, string clientIp, DbJobEnums.EDbJobStatus status)
        {
            return new DBJob
            {
                UserId = user.UserId,
                Priority = (MessagePriority)Enum.Parse(typeof(MessagePriority), user.Settings.ConfigDefaultMessagePriority),
                UserIp = clientIp,
                JobStatus = status,
                UtilName = "ProcessMessage WebService",
                JobType = messageType == EProcessMessageType.TCKIMLIK_SMS || messageType == EProcessMessageType.TCKIMLIK_UNICODE_SMS || messageType == EProcessMessageType.TCKIMLIK_TURKCE_SMS ? DbJobEnums.EDbJobType.TCKimlikMesaj :
                    (messageType == EProcessMessageType.VERGINO_SMS || messageType == EProcessMessageType.VERGINO_UNICODE_SMS || messageType == EProcessMessageType.VERGINO_TURKCE_SMS ? DbJobEnums.EDbJobType.VergiNosMesaj : DbJobEnums.EDbJobType.Mesaj)
            };
        }

        private static DBJobDetail NewJobDetail(User user, EProcessMessageType messageType, string senderId, EIysStatus iysStatus, EKVKKStatus kvkkStatus, string subject, string content,
            bool isPersonalized, DateTime sendDate, DateTime expireDate, bool discardBulkAnnoySettings, byte bulkAnnoyPeriod)
        {
            bool isPermissionManagement = user.SettingsPermissionDb.IsPermissionManagementSystemActive;
            // Without the user's permission management system, both iysStatus and kvkkStatus must
            // be WhiteList, or UnauthorizedPermissionDb is thrown before anything is built.
            if (!isPermissionManagement && (iysStatus != EIysStatus.WhiteList || kvkkStatus != EKVKKStatus.WhiteList))
                throw new APIException(APIError.UnauthorizedPermissionDb, "permission management system is not active. check iysStatus and kvkkStatus.");
            // A sendDate of DateTime.MinValue means now in UTC. An unset expiry then defaults to
            // one day after the send date: sending at 10:00 UTC with no expiry gives 10:00 UTC the
            // next day.
            DateTime jobSendDate = sendDate == DateTime.MinValue ? DateTime.UtcNow : sendDate;
            // Without permission management the KVKK status is stored as
            // BelirtilmemisKVKKKapsaminda whatever the input. The IYS status is still mapped, and
            // since it must be WhiteList in that case, it becomes IYSMesajGonderimizinedir. A null
            // subject becomes empty.
            return new DBJobDetail
            {
                JobDetailStatus = DbJobEnums.EDbJobDetailStatus.OperatoraGonderime_Hazir,
                JobDetailType = GetJobDetailType(messageType, user.SettingsCaldetix.SMS_Turkce_IsActive),
                PermissionStatus = ToPermissionStatus(iysStatus),
                KVKKPermissionStatus = isPermissionManagement ? ToKVKKPermissionStatus(kvkkStatus) : EKVKKPermissionStatus.BelirtilmemisKVKKKapsaminda,
                FromName = GetSenderId(user, senderId),
                Text = content,
                Subject = subject ?? "",
                IsPersonalized = isPersonalized,
                SendDate = jobSendDate,
                ExpireDate = expireDate == DateTime.MinValue ? jobSendDate.AddDays(1) : expireDate,
                DiscardBulkAnnoySettings = discardBulkAnnoySettings,
                BulkAnnoyPeriod = bulkAnnoyPeriod
            };
        }

        /// <summary>
        /// The job detail type of a message type; the unicode types are sent with Turkish encoding when the user has it on.
        /// </summary>
        private static DbJobEnums.EDbJobDetailType GetJobDetailType(EProcessMessageType messageType, bool isTurkceActive)
        {
            // Plain SMS types map one to one. Each UNICODE/TURKCE pair gives the Turkish type when
            // the user's SMS_Turkce_IsActive setting is on and the unicode type otherwise, so the
            // setting decides, not which of the pair was requested. Unlisted types fall to Sms.
            switch (messageType)
            {
                case EProcessMessageType.UNICODE_SMS:
                case EProcessMessageType.TURKCE_SMS:
                    return isTurkceActive ? DbJobEnums.EDbJobDetailType.TurkceSms : DbJobEnums.EDbJobDetailType.UnicodeSms;
                case EProcessMessageType.TCKIMLIK_SMS:
                    return DbJobEnums.EDbJobDetailType.TCkimlikSms;
                case EProcessMessageType.TCKIMLIK_UNICODE_SMS:
                case EProcessMessageType.TCKIMLIK_TURKCE_SMS:
                    return isTurkceActive ? DbJobEnums.EDbJobDetailType.TCkimlikTurkceSms : DbJobEnums.EDbJobDetailType.TCkimlikUnicodeSms;
                case EProcessMessageType.VERGINO_SMS:
                    return DbJobEnums.EDbJobDetailType.VergiNoSms;
                case EProcessMessageType.VERGINO_UNICODE_SMS:
                case EProcessMessageType.VERGINO_TURKCE_SMS:
                    return isTurkceActive ? DbJobEnums.EDbJobDetailType.VergiNoTurkceSms : DbJobEnums.EDbJobDetailType.VergiNoUnicodeSms;
                case EProcessMessageType.MMS:
                    return DbJobEnums.EDbJobDetailType.Mms;
                default:
                    return DbJobEnums.EDbJobDetailType.Sms;
            }
        }

        private static List<DBJobRecipient> ToJobRecipients(CustomizedRecipientCollection recipients)
        {
            // A null collection gives an empty list; each recipient keeps its address, friendly
            // name and its own content as the recipient text.
            return (recipients ?? new CustomizedRecipientCollection()).Select(r => new DBJobRecipient { Address = r.Address, FriendlyName = r.FriendlyName, Text = r.Content }).ToList();
        }

        private static EPermissionStatus ToPermissionStatus(EIysStatus status)
        {
            // Values not listed become Undefined.
            switch (status)
            {
                case EIysStatus.Permitted: return EPermissionStatus.OptIn;
                case EIysStatus.NotPermitted: return EPermissionStatus.NotPermitted;
                case EIysStatus.BlackList: return EPermissionStatus.Blacklist;
                case EIysStatus.WhiteList: return EPermissionStatus.IYSMesajGonderimizinedir;
                default: return EPermissionStatus.Undefined;
            }
        }

        private static EIysStatus ToIysStatus(EPermissionStatus status)
        {
            // Used when reporting. The four opt-out style statuses all collapse to NotPermitted,
            // so a round trip does not keep which one was stored; unlisted values give Unknown.
            switch (status)
            {
                case EPermissionStatus.OptIn: return EIysStatus.Permitted;
                case EPermissionStatus.NotPermitted:
                case EPermissionStatus.OptOut:
                case EPermissionStatus.OptedOut:
                case EPermissionStatus.OptOut_WithSms: return EIysStatus.NotPermitted;
                case EPermissionStatus.Blacklist: return EIysStatus.BlackList;
                case EPermissionStatus.IYSMesajGonderimizinedir: return EIysStatus.WhiteList;
                default: return EIysStatus.Unknown;
            }
        }

        private static EKVKKPermissionStatus ToKVKKPermissionStatus(EKVKKStatus status)
        {
            // The four named values map one to one, and ToKVKKStatus reverses them exactly;
            // anything else becomes Undefined.
            switch (status)
            {
                case EKVKKStatus.Permitted: return EKVKKPermissionStatus.OptIn;
                case EKVKKStatus.NotPermitted: return EKVKKPermissionStatus.OptOut;
                case EKVKKStatus.WhiteList: return EKVKKPermissionStatus.IletisimBilgiKVKK;
                case EKVKKStatus.OnlyNotBlackList: return EKVKKPermissionStatus.BelirtilmemisKVKKKapsaminda;
                default: return EKVKKPermissionStatus.Undefined;
            }
        }

        private static EKVKKStatus ToKVKKStatus(EKVKKPermissionStatus status)
        {
            switch (status)
            {
                case EKVKKPermissionStatus.OptIn: return EKVKKStatus.Permitted;
                case EKVKKPermissionStatus.OptOut: return EKVKKStatus.NotPermitted;
                case EKVKKPermissionStatus.IletisimBilgiKVKK: return EKVKKStatus.WhiteList;
                case EKVKKPermissionStatus.BelirtilmemisKVKKKapsaminda: return EKVKKStatus.OnlyNotBlackList;
                default: return EKVKKStatus.Unknown;
            }
        }
    }
}
