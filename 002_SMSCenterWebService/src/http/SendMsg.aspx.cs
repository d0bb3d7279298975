/*
 * Serves a plain HTTP endpoint that queues an SMS job from request parameters. Page_Load
 * authenticates the caller, and GetSendMsgResponse validates the message type, permission
 * statuses, sender, text, dates and recipients. It fills a DBJob with its DBJobDetail, then either
 * adds the job to the commander list or reuses the id of a matching earlier job. The reply is "ID:
 * J<jobId> To: <to>", which QueryMsg accepts as its referenceId. Errors are returned as "ERR: 000"
 * text, and the logged query masks the password.
 */
using SMSCenter.Authorizes;
using SMSCenter.DbJobCommander;
using SMSCenter.Gateway.Messages;
using SMSCenter.SystemClasses.Address;
using SMSCenter.Users;
using System;
using System.Collections.Generic;
using System.Web;

namespace SMSCenterWebService.http
{
    public class SendMsg : global::System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string result;
            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            try
            {
                stopwatch.Start();
                var user = GetAuthenticate();
                result = GetSendMsgResponse(user);
                stopwatch.Stop();
                // Elapsed time covers authentication and the job insert or duplicate lookup.
                SMSCenter.MainSystem.Context.LogWebServiceInfoFormat("WebService Http SendMsgRequest ResponseTime:'{0}' -req: '{1}'  resp:'{2}'-'{3}'", stopwatch.ElapsedMilliseconds, GetLogQuery(), DateTime.Now,result);
            }
            catch (Exception ex)
            {
                // Inner messages keep their own code after this prefix, for example "ERR: 000,
                // ERR: 002, text is not valid".
                result = string.Format("ERR: 000, {0}", ex.Message);
                SMSCenter.MainSystem.Context.LogWebServiceInfoFormat("WebService Http SendMsgRequest Exception -req: '{0}'  resp:'{1}'", GetLogQuery(), result);
            }
            Response.Write(result);
            Response.End();
        }

        private string GetLogQuery()
        {
            var query = HttpUtility.ParseQueryString(Request.Url.Query);
            if (query["password"] != null)
                query["password"] = "***";
            return query.ToString();
        }

        /// <summary>
        /// Validation runs in a fixed order, and the first failing parameter decides the error
        /// returned. Nothing is stored until the duplicate check at the end.
        /// </summary>
        private string GetSendMsgResponse(User user)
        {
            string response = "";
            DBJob dbJob = new DBJob();
            var jobDetail = new DBJobDetail();
            dbJob.UserId = user.UserId;
            // The priority comes from the user's configured string and not from the request. A
            // value that is not a MessagePriority name makes Enum.Parse throw, which surfaces as
            // ERR 000.
            dbJob.Priority = (MessagePriority)Enum.Parse(typeof(MessagePriority), user.Settings.ConfigDefaultMessagePriority);
            dbJob.UserIp = Request.UserHostAddress;
            dbJob.JobStatus = DbJobEnums.EDbJobStatus.Hazır;
            dbJob.UtilName = "ProcessMessage HTTPService";
            jobDetail.JobDetailStatus = DbJobEnums.EDbJobDetailStatus.OperatoraGonderime_Hazir;
            var isPermissionManagement = user.SettingsPermissionDb.IsPermissionManagementSystemActive;
            var isTurkceActive = user.SettingsCaldetix.SMS_Turkce_IsActive;
            var messageType = Request["messageType"];
            // A missing type defaults to "sms", and the value is lowercased, so "TurkceSMS" is
            // accepted as "turkcesms".
            messageType = string.IsNullOrEmpty(messageType) ? "sms" : messageType.ToLower();
            if (!(new List<string>() { "sms", "unicodesms", "tckimliksms", "tckimlikunicodesms","tckimlikturkcesms", "verginosms", "verginounicodesms" ,"verginoturkcesms", "turkcesms" }).Contains(messageType))
                throw new ApplicationException("ERR: 002, messageType is not valid");
            // The job type depends only on the prefix: the plain, unicode and turkce forms become
            // Mesaj, the tckimlik forms become TCKimlikMesaj, and the vergino forms become
            // VergiNosMesaj.
            dbJob.JobType = messageType.Equals("sms") || messageType.Equals("unicodesms") || messageType.Equals("turkcesms") ? DbJobEnums.EDbJobType.Mesaj :
                (messageType.Equals("tckimliksms") || messageType.Equals("tckimlikunicodesms") || messageType.Equals("tckimlikturkcesms") ? DbJobEnums.EDbJobType.TCKimlikMesaj :
                (messageType.Equals("verginosms") || messageType.Equals("verginounicodesms") || messageType.Equals("verginoturkcesms") ? DbJobEnums.EDbJobType.VergiNosMesaj : DbJobEnums.EDbJobType.Mesaj));
            // Unicode and turkce requests of each family collapse into one detail type chosen by
            // the user's Turkish setting. For example, "verginounicodesms" gives VergiNoTurkceSms
            // when isTurkceActive is true, and VergiNoUnicodeSms otherwise.
            jobDetail.JobDetailType = messageType.Equals("sms") ? DbJobEnums.EDbJobDetailType.Sms :
                    (messageType.Equals("unicodesms") || messageType.Equals("turkcesms") ? (isTurkceActive ? DbJobEnums.EDbJobDetailType.TurkceSms : DbJobEnums.EDbJobDetailType.UnicodeSms) :
                    (messageType.Equals("tckimliksms") ? DbJobEnums.EDbJobDetailType.TCkimlikSms :
                    (messageType.Equals("tckimlikunicodesms") || messageType.Equals("tckimlikturkcesms") ? (isTurkceActive ? DbJobEnums.EDbJobDetailType.TCkimlikTurkceSms : DbJobEnums.EDbJobDetailType.TCkimlikUnicodeSms) :
                    (messageType.Equals("verginosms") ? DbJobEnums.EDbJobDetailType.VergiNoSms :
                    (messageType.Equals("verginounicodesms") || messageType.Equals("verginoturkcesms") ? (isTurkceActive ? DbJobEnums.EDbJobDetailType.VergiNoTurkceSms : DbJobEnums.EDbJobDetailType.VergiNoUnicodeSms) : DbJobEnums.EDbJobDetailType.Sms)))));
            var iysStatus = Request["iysStatus"];
            // Permission fields are accepted only when the user's permission management is active.
            // Sending iysStatus without it is rejected instead of being ignored.
            if (!isPermissionManagement && !string.IsNullOrEmpty(iysStatus))
                throw new ApplicationException("ERR: 002, permission management system is not active. check iysStatus");
            try
            {
                // An empty value gets the default status. Otherwise Enum.Parse takes a member name
                // or a numeric string, and any parse failure is reported as ERR 002.
                jobDetail.PermissionStatus = string.IsNullOrEmpty(iysStatus) ? EPermissionStatus.IYSMesajGonderimizinedir : (EPermissionStatus)Enum.Parse(typeof(EPermissionStatus), iysStatus);
            }
            catch
            {
                throw new ApplicationException("ERR: 002, iysStatus is not valid");
            }
            var kvkkStatus = Request["kvkkStatus"];
            if (!isPermissionManagement && !string.IsNullOrEmpty(kvkkStatus))
                throw new ApplicationException("ERR: 002, permission management system is not active. check kvkkStatus");
            try
            {
                jobDetail.KVKKPermissionStatus = string.IsNullOrEmpty(kvkkStatus) ? EKVKKPermissionStatus.IletisimBilgiKVKK : (EKVKKPermissionStatus)Enum.Parse(typeof(EKVKKPermissionStatus), kvkkStatus);
                // With management inactive, kvkkStatus must be empty because of the check above.
                // The default is therefore always overwritten with this status.
                if (!isPermissionManagement)
                    jobDetail.KVKKPermissionStatus = EKVKKPermissionStatus.BelirtilmemisKVKKKapsaminda;
            }
            catch
            {
                throw new ApplicationException("ERR: 002, kvkkStatus is not valid");
            }
            var from = Request["from"];
            // When from is missing, the user's first originator is used, or an empty string if the
            // user has none.
            from = string.IsNullOrEmpty(from) ? user.Originators.Originators.Count > 0 ? user.Originators.Originators[0] : "" : from;
            jobDetail.FromName = from;
            var text = Request["text"];
            if (string.IsNullOrEmpty(text))
                throw new ApplicationException("ERR: 002, text is not valid");
            jobDetail.Text = text;
            jobDetail.Subject = "";
            jobDetail.IsPersonalized = false;
            var sendDate = Request["sendDate"];
            DateTime sendDateParsed = DateTime.UtcNow;
            // Both dates default when absent: sendDate to now in UTC, and expireDate to one day
            // after that. A supplied value is parsed with the server culture, and an unparsable
            // one is rejected instead of defaulting.
            if (!string.IsNullOrEmpty(sendDate) && !DateTime.TryParse(sendDate, out sendDateParsed))
                throw new ApplicationException("ERR: 002, senddate parameter cannot be converted to date.");
            jobDetail.SendDate = sendDateParsed;
            var expireDate = Request["expireDate"];
            DateTime expireDateParsed = DateTime.UtcNow.AddDays(1);
            if (!string.IsNullOrEmpty(expireDate) && !DateTime.TryParse(expireDate, out expireDateParsed))
                throw new ApplicationException("ERR: 002, expiredate parameter cannot be converted to date.");
            jobDetail.ExpireDate = expireDateParsed;
            var to = Request["to"];
            if (string.IsNullOrEmpty(to))
                throw new ApplicationException("ERR: 002, to parameter must fill.");
            jobDetail.RecipientType = DbJobEnums.EDbJobDetailRecipientType.TelefonNo;
            // The raw "to" string is stored as given, and splitting it into phone numbers is left
            // to the job processing.
            jobDetail.RecipientFromInput = to;
            // The duplicate lookup compares sender, text, recipient type and recipient input,
            // together with the list fields, which this page does not set.
            var jobDuplicateId = SMSCenter.MainSystem.Context.DbJobCommander.DBJobProvider.CheckJobDuplicateId(jobDetail.FromName, jobDetail.Text, (byte)jobDetail.RecipientType, jobDetail.RecipientFromInput, jobDetail.RecipientFromListStr, jobDetail.RecipientFromListRecipientStr);
            // Zero means no match, so a new job is queued and its id is returned. A non-zero id
            // makes the page repeat that id, and no second job is added.
            if (jobDuplicateId == 0)
            {
                dbJob = SMSCenter.MainSystem.Context.DbJobCommander.DBJobProvider.AddJobToCommanderList(dbJob, jobDetail);
                jobDetail.JobId = dbJob.JobId;
                response = string.Format("ID: {0} To: {1}\r\n", "J" + dbJob.JobId.ToString(), HttpUtility.HtmlEncode(to));
            }
            else
            {
                response = string.Format("ID: {0} To: {1}\r\n", "J" + jobDuplicateId.ToString(), HttpUtility.HtmlEncode(to));
            }
            return response;
        }

        /// <summary>
        /// Same credential handling as QueryMsg: userName, or the composed
        /// "&lt;api_id&gt;-&lt;user&gt;" form, plus a password and the client IP. This version also
        /// blocks accounts whose API usage is disabled, returning ERR 003 after successful
        /// authentication.
        /// </summary>
        private User GetAuthenticate()
        {
            string userName = Request["userName"];
            if (string.IsNullOrEmpty(userName))
            {
                int userId;
                if (!int.TryParse(Request["api_id"], out userId))
                    throw new ApplicationException("ERR: 001, userName is not valid.");

                var systemUser = Request["user"];
                if (string.IsNullOrEmpty(systemUser))
                    throw new ApplicationException("ERR: 001, userName is not valid.");
                userName = userId.ToString() + "-" + systemUser;
            }
            string password = Request["password"];
            if (string.IsNullOrEmpty(password))
                throw new ApplicationException("ERR: 001, password is not valid");

            var authRequest = new AuthRequest(userName, password, Request.UserHostAddress);
            AuthResponse authResponse = SMSCenter.MainSystem.Context.Authorize.GetAuthorize(authRequest);
            if (authResponse.Status != UserAuthorizeStatus.Authenticated)
                throw new ApplicationException(string.Format("ERR: 001, {0}", authResponse.Description));
            User user = SMSCenter.MainSystem.Context.Users.GetUser(userName);
            if (!user.Settings.IsApiUsageEnabled)
                throw new ApplicationException("ERR: 003, API usage is currently disabled for your account.");
            return user;
        }

    }
}
