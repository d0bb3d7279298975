/*
 * Checks a user name and password, or a session id, through the authorisation service and turns
 * the outcome into either the AuthResponse or an APIException. Both overloads funnel into
 * CheckAuthorization, so they share the mapping of statuses to error codes. Each concrete API
 * supplies its own APIName.
 */
using System;
using SMSCenter.Authorizes;
using SMSCenter.Users;
using static SMSCenter.MainSystem;

namespace ZenneNia.API
{
    public abstract partial class APIBase
    {
        public abstract string APIName { get; }

        public AuthResponse ValidateAuthorization(string userName, string password, bool openSession, string clientIp)
        {
            AuthResponse response = Context.Authorize.GetAuthorize(new AuthRequest(userName, password, clientIp) { OpenSession = openSession });
            return CheckAuthorization(response);
        }

        public AuthResponse ValidateAuthorization(Guid sessionId)
        {
            return CheckAuthorization(Context.Authorize.GetAuthorize(sessionId));
        }

        private static AuthResponse CheckAuthorization(AuthResponse response)
        {
            // Authenticated and Done are accepted, but an account whose settings turn API usage
            // off is refused with ApiUsageDisabled even with valid credentials. SessionExpired and
            // Suspended get their own error codes; every other status becomes UserAuthError with
            // the service's description.
            switch (response.Status)
            {
                case UserAuthorizeStatus.Authenticated:
                case UserAuthorizeStatus.Done:
                    User user = Context.Users.GetUser(response.UserId);
                    if (user != null && !user.Settings.IsApiUsageEnabled)
                        throw new APIException(APIError.ApiUsageDisabled, "API usage is currently disabled for your account.");
                    return response;
                case UserAuthorizeStatus.SessionExpired:
                    throw new APIException(APIError.SessionIdExpired, response.Description);
                case UserAuthorizeStatus.Suspended:
                    throw new APIException(APIError.UserAccountSuspended, response.Description);
                default:
                    throw new APIException(APIError.UserAuthError, response.Description);
            }
        }
    }
}
