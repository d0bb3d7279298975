/*
 * Serves a plain HTTP endpoint that reports the detailed status of a message job. Page_Load
 * authenticates the caller from request parameters, parses the reference id returned by SendMsg,
 * fetches the job's statuses for that user and writes them as "<br/>"-separated lines. Every
 * outcome, including failures, is written as text, and the query string is logged with the
 * password masked.
 */
using SMSCenter.Authorizes;
using System;
using System.Text;
using System.Web;

namespace SMSCenterWebService.http
{
    public class QueryMsg : global::System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            // result is always written, either the status text or an "ERR: 000" line, so the
            // caller never gets an unhandled error page.
            string result;
            System.Diagnostics.Stopwatch stopwatch = new System.Diagnostics.Stopwatch();
            try
            {
                stopwatch.Start();
                var user = GetAuthenticate();
                result = GetQueryMsgResponse(user);
                stopwatch.Stop();
                // The elapsed time covers authentication and the status lookup, and stops before
                // logging.
                SMSCenter.MainSystem.Context.LogWebServiceInfoFormat("WebService Http QueryMsgRequest ResponseTime:'{0}' -req: '{1}'  resp:'{2}'-'{3}'", stopwatch.ElapsedMilliseconds, GetLogQuery(), DateTime.Now, result);
            }
            catch (Exception ex)
            {
                // The inner exceptions already carry their own code, so a bad password returns
                // "ERR: 000, ERR: 001, password is not valid".
                result = string.Format("ERR: 000, {0}", ex.Message);
                SMSCenter.MainSystem.Context.LogWebServiceInfoFormat("WebService Http QueryMsgRequest Exception -req: '{0}'  resp:'{1}'", GetLogQuery(), result);
            }
            Response.Write(result);
            // Response.End ends the request once the text is written, so no page markup follows
            // it. It sits outside the try, so the abort it raises is not caught above.
            Response.End();
        }

        /// <summary>
        /// Only the URL query string is logged. Values sent as form fields are read through
        /// Request[] but never appear in the log, and a query password is replaced by "***".
        /// </summary>
        private string GetLogQuery()
        {
            var query = HttpUtility.ParseQueryString(Request.Url.Query);
            if (query["password"] != null)
                query["password"] = "***";
            return query.ToString();
        }

        /// <summary>
        /// Builds the status listing. Free-text fields are HTML-encoded because the output is meant
        /// to be read as HTML lines.
        /// </summary>
        private string GetQueryMsgResponse(SMSCenter.Users.User user)
        {

            StringBuilder response = new StringBuilder();

            var referenceId = Request["referenceId"];

            if (string.IsNullOrEmpty(referenceId))
                throw new ApplicationException("ERR: 003, referenceId is not valid");


            int jobId = 0;
            // The first character is skipped because SendMsg returns ids as "J" plus the job id:
            // "J123" parses to 123. A single character such as "J" leaves an empty string, fails
            // TryParse and gives ERR 003.
            if (!int.TryParse(referenceId.Substring(1), out jobId))
                throw new ApplicationException("ERR: 003, referenceId is not valid");

            ZenneNia.XmlWebService.API api = new ZenneNia.XmlWebService.API();
            // The user id is passed along, so the lookup is scoped to the authenticated account's
            // jobs.
            MessageDetailedStatus messageDetailedStatus = api.GetProcessDetailedMessageStatuses(jobId, 1, user.UserId);

            response.Append("Reference :" + messageDetailedStatus.Reference + "<br/>");
            response.Append("MessageId :" + messageDetailedStatus.MessageId.ToString() + "<br/>");
            response.Append("TotalRecipientCount :" + messageDetailedStatus.TotalRecipientCount.ToString() + "<br/>");
            response.Append("MessageType :" + messageDetailedStatus.MessageType.ToString() + "<br/>");
            response.Append("FromName :" + HttpUtility.HtmlEncode(messageDetailedStatus.FromName) + "<br/>");
            response.Append("IysStatus :" + messageDetailedStatus.IysStatus.ToString() + "<br/>");
            response.Append("KVKKStatus :" + messageDetailedStatus.KVKKStatus.ToString() + "<br/>");
            response.Append("IsPersonalized :" + messageDetailedStatus.IsPersonalized.ToString() + "<br/>");
            response.Append("CreateDate :" + messageDetailedStatus.CreateDate.ToString() + "<br/>");
            response.Append("SendDate :" + messageDetailedStatus.SendDate.ToString() + "<br/>");
            response.Append("ExpireDate :" + messageDetailedStatus.ExpireDate.ToString() + "<br/>");
            response.Append(" Content :" + HttpUtility.HtmlEncode(messageDetailedStatus.Content) + "<br/>");
            // Each recipient part is emitted as its own block, preceded by a "--" line.
            foreach (RecipientDetailedStatus recipient in messageDetailedStatus.DetailedRecipientStatus)
            {
                response.Append("--<br/>");
                response.Append("Address :" + HttpUtility.HtmlEncode(recipient.Address) + "<br/>");
                response.Append("OrderId :" + recipient.OrderId.ToString() + "<br/>");
                response.Append("PartCount :" + recipient.PartCount.ToString() + "<br/>");
                response.Append("PartId :" + recipient.PartId.ToString() + "<br/>");
                response.Append("PartText :" + HttpUtility.HtmlEncode(recipient.PartText) + "<br/>");
                response.Append("StatusId :" + recipient.StatusId.ToString() + "<br/>");
                response.Append("StatusDate :" + recipient.StatusDate.ToString() + "<br/>");
                response.Append("Status :" + recipient.Status + "<br/>");
                response.Append("RemoteStatus :" + HttpUtility.HtmlEncode(recipient.RemoteStatus) + "<br/>");
            }
        
            return response.ToString();
        }

        /// <summary>
        /// Accepts either userName directly, or api_id and user combined into
        /// "&lt;api_id&gt;-&lt;user&gt;". For example, api_id=42 and user=ops give "42-ops". A
        /// non-numeric api_id or a missing user fails with ERR 001.
        /// </summary>
        private SMSCenter.Users.User GetAuthenticate()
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

            // The client address is part of the authorization request, so a result other than
            // Authenticated adds its description to ERR 001.
            var authRequest = new AuthRequest(userName, password, Request.UserHostAddress);
            AuthResponse authResponse = SMSCenter.MainSystem.Context.Authorize.GetAuthorize(authRequest);
            if (authResponse.Status != UserAuthorizeStatus.Authenticated)
                throw new ApplicationException(string.Format("ERR: 001, {0}", authResponse.Description));
            // The user is loaded by the same composed name that was authorized.
            return SMSCenter.MainSystem.Context.Users.GetUser(userName);
        }

    }
}
