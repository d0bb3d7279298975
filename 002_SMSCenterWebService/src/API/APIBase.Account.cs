using System;
using System.Globalization;
using System.Reflection;
using SMSCenter.Users;
using static SMSCenter.MainSystem;

namespace ZenneNia.API
{
    public abstract partial class APIBase
    {
        /// <summary>
        /// The account of the user: its credit and its sender ids (originators, separated by ',').
        /// </summary>
        public AccountInfoCollection GetAccountInfo(int userId)
        {
            User user = GetApiUser(userId);
            var info = new AccountInfoCollection();
            info["userName"] = user.UserName;
            info["credit"] = user.Credit.ToString("0.##", CultureInfo.InvariantCulture);
            info["originators"] = string.Join(",", user.Originators.Originators);
            return info;
        }

        /// <summary>
        /// What the server tells a client about itself: its time, the API name and the version.
        /// </summary>
        public ServerInfoCollection GetServerInfo()
        {
            var info = new ServerInfoCollection();
            info["serverTime"] = DateTime.UtcNow.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            info["apiName"] = APIName;
            info["version"] = Assembly.GetExecutingAssembly().GetName().Version.ToString();
            return info;
        }

        protected static User GetApiUser(int userId)
        {
            User user = Context.Users.GetUser(userId);
            if (user == null)
                throw new APIException(APIError.UserAuthError, string.Format("user {0} not found.", userId));
            return user;
        }
    }
}
