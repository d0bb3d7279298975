/*
 * Serves an HTTP admin endpoint that authenticates the caller from the userName and password
 * request values, then dispatches on serviceType to create a sub-user or to reset a user's
 * password. Page_Load drives the flow: GetAuthenticate must succeed before ProcessAdminRequest
 * runs. Every outcome is written as plain text, either the handler's result or an 'ERR: 000, ...'
 * line built from the thrown exception's message. Validation failures are raised as
 * ApplicationException with a coded prefix: 001 for authentication, 002 for the service type and
 * 003 for parameters.
 */
using System;
using System.Web;
using SMSCenter.Authorizes;
using SMSCenter.Users;

namespace SMSCenterWebService.admin
{
    public class AdminService : System.Web.UI.Page
    {
        protected void Page_Load(object sender, EventArgs e)
        {
            string result;
            try
            {
                // Authentication runs first; any failure throws, so ProcessAdminRequest is skipped
                // and the catch below formats the error.
                User adminUser = GetAuthenticate();
                result = ProcessAdminRequest(adminUser);
                // Only the masked query is logged; success entries also include the current time.
                SMSCenter.MainSystem.Context.LogWebServiceInfoFormat("WebService Http  req: '{0}-{1}'  resp:'{2}'", GetLoggableQuery(), DateTime.Now, result);
            }
            catch (Exception ex)
            {
                // Messages thrown below already carry their own code, so a missing userName
                // produces 'ERR: 000, ERR: 001, userName is not valid.'
                result = string.Format("ERR: 000, {0}", ex.Message);
                SMSCenter.MainSystem.Context.LogWebServiceInfoFormat("WebService Http AdminService Exception -req: '{0}'  resp:'{1}'", GetLoggableQuery(), result);
            }
            // Writing and ending sit outside the try, so the ThreadAbortException that
            // Response.End raises is not caught and reported as an error.
            Response.Write(result);
            Response.End();
        }

        private string GetLoggableQuery()
        {
            // Only the URL query string is parsed, so the logged text reflects query parameters
            // alone.
            var query = HttpUtility.ParseQueryString(Request.Url.Query);
            foreach (string key in new[] { "password", "newPassword", "newUserPassword" })
            {
                if (query[key] != null)
                {
                    // For example userName=a&password=secret is logged as userName=a&password=***;
                    // keys that are absent are left untouched.
                    query[key] = "***";
                }
            }
            return query.ToString();
        }

        private string ProcessAdminRequest(User adminUser)
        {
            string result = "";
            // Any serviceType other than the two known names, including a missing one, ends in
            // ERR: 002.
            switch (Request["serviceType"])
            {
                case "addUser":
                    result = AddNewUser(adminUser.ResellerId);
                    break;
                case "updatePassword":
                    result = UpdatePassword();
                    break;
                default:
                    throw new ApplicationException("ERR: 002, serviceType is not valid.");
            }
            return result;
        }

        private string UpdatePassword()
        {
            string userIdText = Request["userId"];
            if (string.IsNullOrWhiteSpace(userIdText))
            {
                throw new ApplicationException("ERR: 003, userId is not valid");
            }
            int userId;
            try
            {
                // Text that fails int.Parse, such as '12a' or '99999999999', is reported as ERR:
                // 003.
                userId = int.Parse(userIdText);
            }
            catch
            {
                throw new ApplicationException("ERR: 003, userId is not number");
            }
            string newPassword = Request["newPassword"];
            if (string.IsNullOrEmpty(newPassword))
            {
                throw new ApplicationException("ERR: 003, newPassword is not valid");
            }
            User adminUser = SMSCenter.MainSystem.Context.Users.GetUser(Request["userName"]);
            User user = SMSCenter.MainSystem.Context.Users.GetUser(userId);
            // The change goes ahead when the caller is the target user, is its main user (as
            // AddNewUser sets), or holds the System or Administrator role; otherwise ERR: 003 is
            // raised.
            if (adminUser.UserId != user.UserId && user.MainUserId != adminUser.UserId && !adminUser.Role.IsInRole(SMSCenter.Users.Roles.Role.System) && !adminUser.Role.IsInRole(SMSCenter.Users.Roles.Role.Administrator))
            {
                throw new ApplicationException("ERR: 003, You are not the administrator of this user.");
            }
            SMSCenter.MainSystem.Context.Authorize.ChangeUserPassword(user.UserHint, newPassword, true);
            return "ok";
        }

        private string AddNewUser(int resellerId)
        {
            // All three inputs are checked before anything is created, so a missing redirectUrl
            // leaves no half-made user behind.
            string newUserName = Request["newUserName"];
            if (string.IsNullOrEmpty(newUserName))
            {
                throw new ApplicationException("ERR: 003, newUserName is not valid");
            }
            string newUserPassword = Request["newUserPassword"];
            if (string.IsNullOrEmpty(newUserPassword))
            {
                throw new ApplicationException("ERR: 003, _newUserPassword is not valid");
            }
            string redirectUrl = Request["redirectUrl"];
            if (string.IsNullOrEmpty(redirectUrl))
            {
                throw new ApplicationException("ERR: 003, _redirectUrl is not valid");
            }
            User newUser = SMSCenter.MainSystem.Context.Users.CreateUser(newUserName, newUserPassword, resellerId);
            // The requesting admin becomes the main user, which later lets that admin pass the
            // UpdatePassword ownership check for this account.
            newUser.MainUserId = SMSCenter.MainSystem.Context.Users.GetUserId(Request["userName"]);
            int newUserId = SMSCenter.MainSystem.Context.Users.AddUser(newUser);
            // The redirect URL can be stored only after AddUser returns the new id, and that same
            // id becomes the text response.
            SMSCenter.MainSystem.Context.Users.SettingsProvider.UpdateRedirectUrl(newUserId, redirectUrl);
            return newUserId.ToString();
        }

        private User GetAuthenticate()
        {
            string userName = Request["userName"];
            if (string.IsNullOrEmpty(userName))
            {
                throw new ApplicationException("ERR: 001, userName is not valid.");
            }
            string password = Request["password"];
            if (string.IsNullOrEmpty(password))
            {
                throw new ApplicationException("ERR: 001, password is not valid");
            }
            AuthRequest authRequest = new AuthRequest(userName, password, Request.UserHostAddress);
            authRequest.IsApiRequest = true;
            AuthResponse authResponse = SMSCenter.MainSystem.Context.Authorize.GetAuthorize(authRequest);
            if (authResponse.Status != UserAuthorizeStatus.Done)
            {
                // The authorizer's own description is passed to the client after the ERR: 001
                // prefix.
                throw new ApplicationException(string.Format("ERR: 001, {0}", authResponse.Description));
            }
            return SMSCenter.MainSystem.Context.Users.GetUser(userName);
        }
    }
}
