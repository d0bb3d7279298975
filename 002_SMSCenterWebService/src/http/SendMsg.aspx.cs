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
            System.Diagnostics.Stopwatch stp = new System.Diagnostics.Stopwatch();
            try
            {
                stp.Start();
                var _user = GetAuthenticate();
                result = GetSendMsgResponse(_user);
                stp.Stop();
                SMSCenter.MainSystem.Context.LogWebServiceInfoFormat("WebService Http SendMsgRequest ResponseTime:'{0}' -req: '{1}'  resp:'{2}'-'{3}'", stp.ElapsedMilliseconds, GetLogQuery(), DateTime.Now,result);
            }
            catch (Exception ex)
            {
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

        private string GetSendMsgResponse(User _user)
        {
            string response = "";
            DBJob dbJob = new DBJob();
            var job = new DBJobDetail();
            dbJob.UserId = _user.UserId;
            dbJob.Priority = (MessagePriority)Enum.Parse(typeof(MessagePriority), _user.Settings.ConfigDefaultMessagePriority);
            dbJob.UserIp = Request.UserHostAddress;
            dbJob.JobStatus = DbJobEnums.EDbJobStatus.Hazır;
            dbJob.UtilName = "ProcessMessage HTTPService";
            job.JobDetailStatus = DbJobEnums.EDbJobDetailStatus.OperatoraGonderime_Hazir;
            var isPermissionManagement = _user.SettingsPermissionDb.IsPermissionManagementSystemActive;
            var IsTurkceActive = _user.SettingsCaldetix.SMS_Turkce_IsActive;
            var messageType = Request["messageType"];
            messageType = string.IsNullOrEmpty(messageType) ? "sms" : messageType.ToLower();
            if (!(new List<string>() { "sms", "unicodesms", "tckimliksms", "tckimlikunicodesms","tckimlikturkcesms", "verginosms", "verginounicodesms" ,"verginoturkcesms", "turkcesms" }).Contains(messageType))
                throw new ApplicationException("ERR: 002, messageType is not valid");
            dbJob.JobType = messageType.Equals("sms") || messageType.Equals("unicodesms") || messageType.Equals("turkcesms") ? DbJobEnums.EDbJobType.Mesaj :
                (messageType.Equals("tckimliksms") || messageType.Equals("tckimlikunicodesms") || messageType.Equals("tckimlikturkcesms") ? DbJobEnums.EDbJobType.TCKimlikMesaj :
                (messageType.Equals("verginosms") || messageType.Equals("verginounicodesms") || messageType.Equals("verginoturkcesms") ? DbJobEnums.EDbJobType.VergiNosMesaj : DbJobEnums.EDbJobType.Mesaj));
            job.JobDetailType = messageType.Equals("sms") ? DbJobEnums.EDbJobDetailType.Sms :
                    (messageType.Equals("unicodesms") || messageType.Equals("turkcesms") ? (IsTurkceActive ? DbJobEnums.EDbJobDetailType.TurkceSms : DbJobEnums.EDbJobDetailType.UnicodeSms) :
                    (messageType.Equals("tckimliksms") ? DbJobEnums.EDbJobDetailType.TCkimlikSms :
                    (messageType.Equals("tckimlikunicodesms") || messageType.Equals("tckimlikturkcesms") ? (IsTurkceActive ? DbJobEnums.EDbJobDetailType.TCkimlikTurkceSms : DbJobEnums.EDbJobDetailType.TCkimlikUnicodeSms) :
                    (messageType.Equals("verginosms") ? DbJobEnums.EDbJobDetailType.VergiNoSms :
                    (messageType.Equals("verginounicodesms") || messageType.Equals("verginoturkcesms") ? (IsTurkceActive ? DbJobEnums.EDbJobDetailType.VergiNoTurkceSms : DbJobEnums.EDbJobDetailType.VergiNoUnicodeSms) : DbJobEnums.EDbJobDetailType.Sms)))));
            var iysStatus = Request["iysStatus"];
            if (!isPermissionManagement && !string.IsNullOrEmpty(iysStatus))
                throw new ApplicationException("ERR: 002, permission management system is not active. check iysStatus");
            try
            {
                job.PermissionStatus = string.IsNullOrEmpty(iysStatus) ? EPermissionStatus.IYSMesajGonderimizinedir : (EPermissionStatus)Enum.Parse(typeof(EPermissionStatus), iysStatus);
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
                job.KVKKPermissionStatus = string.IsNullOrEmpty(kvkkStatus) ? EKVKKPermissionStatus.IletisimBilgiKVKK : (EKVKKPermissionStatus)Enum.Parse(typeof(EKVKKPermissionStatus), kvkkStatus);
                if (!isPermissionManagement)
                    job.KVKKPermissionStatus = EKVKKPermissionStatus.BelirtilmemisKVKKKapsaminda;
            }
            catch
            {
                throw new ApplicationException("ERR: 002, kvkkStatus is not valid");
            }
            var from = Request["from"];
            from = string.IsNullOrEmpty(from) ? _user.Originators.Originators.Count > 0 ? _user.Originators.Originators[0] : "" : from;
            job.FromName = from;
            var text = Request["text"];
            if (string.IsNullOrEmpty(text))
                throw new ApplicationException("ERR: 002, text is not valid");
            job.Text = text;
            job.Subject = "";
            job.IsPersonalized = false;
            var sendDate = Request["sendDate"];
            DateTime sendDateParsed = DateTime.UtcNow;
            if (!string.IsNullOrEmpty(sendDate) && !DateTime.TryParse(sendDate, out sendDateParsed))
                throw new ApplicationException("ERR: 002, senddate parameter cannot be converted to date.");
            job.SendDate = sendDateParsed;
            var expireDate = Request["expireDate"];
            DateTime expireDateParsed = DateTime.UtcNow.AddDays(1);
            if (!string.IsNullOrEmpty(expireDate) && !DateTime.TryParse(expireDate, out expireDateParsed))
                throw new ApplicationException("ERR: 002, expiredate parameter cannot be converted to date.");
            job.ExpireDate = expireDateParsed;
            var to = Request["to"];
            if (string.IsNullOrEmpty(to))
                throw new ApplicationException("ERR: 002, to parameter must fill.");
            job.RecipientType = DbJobEnums.EDbJobDetailRecipientType.TelefonNo;
            job.RecipientFromInput = to;
            var jobDuplicateId = SMSCenter.MainSystem.Context.DbJobCommander.DBJobProvider.CheckJobDuplicateId(job.FromName, job.Text, (byte)job.RecipientType, job.RecipientFromInput, job.RecipientFromListStr, job.RecipientFromListRecipientStr);
            if (jobDuplicateId == 0)
            {
                dbJob = SMSCenter.MainSystem.Context.DbJobCommander.DBJobProvider.AddJobToCommanderList(dbJob, job);
                job.JobId = dbJob.JobId;
                response = string.Format("ID: {0} To: {1}\r\n", "J" + dbJob.JobId.ToString(), HttpUtility.HtmlEncode(to));
            }
            else
            {
                response = string.Format("ID: {0} To: {1}\r\n", "J" + jobDuplicateId.ToString(), HttpUtility.HtmlEncode(to));
            }
            return response;
        }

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
            User _user = SMSCenter.MainSystem.Context.Users.GetUser(userName);
            if (!_user.Settings.IsApiUsageEnabled)
                throw new ApplicationException("ERR: 003, API usage is currently disabled for your account.");
            return _user;
        }

    }
}
