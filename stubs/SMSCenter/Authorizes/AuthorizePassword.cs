// Stand-in for the SMS-center core: changing a user's password.
using System;
using SMSCenter.Users;

namespace SMSCenter.Authorizes
{
    public partial class Authorize
    {
        /// <summary>Sets the password of the user named by the hint; with closeSessions the user's open sessions end.</summary>
        public bool ChangeUserPassword(string userHint, string newPassword, bool closeSessions)
        {
            User user = users.GetUser(userHint);
            if (user == null)
                throw new InvalidOperationException(string.Format("user '{0}' not found.", userHint));
            user.Password = newPassword;
            if (closeSessions)
            {
                lock (sessions)
                {
                    var ended = new System.Collections.Generic.List<Guid>();
                    foreach (var pair in sessions)
                        if (pair.Value.UserId == user.UserId) ended.Add(pair.Key);
                    foreach (Guid sessionId in ended)
                        sessions.Remove(sessionId);
                }
            }
            return true;
        }
    }
}
