// Stand-in for the SMS-center core: authorisation of users and their API sessions.
using System;
using System.Collections.Generic;
using SMSCenter.Users;

namespace SMSCenter.Authorizes
{
    public enum UserAuthorizeStatus
    {
        Authenticated,
        Done,
        UserNotFound,
        WrongPassword,
        Suspended,
        SessionExpired
    }

    public class AuthRequest
    {
        public AuthRequest(string userName, string password, string clientIp)
        {
            UserName = userName;
            Password = password;
            ClientIp = clientIp;
        }

        public string UserName { get; private set; }

        public string Password { get; private set; }

        public string ClientIp { get; private set; }

        /// <summary>An API caller: a good login answers Done instead of Authenticated.</summary>
        public bool IsApiRequest { get; set; }

        public bool OpenSession { get; set; }
    }

    public class AuthResponse
    {
        public UserAuthorizeStatus Status { get; set; }

        public string Description { get; set; }

        public Guid SessionId { get; set; }

        public int UserId { get; set; }
    }

    public partial class Authorize
    {
        private readonly UserManager users;
        private readonly Dictionary<Guid, Session> sessions = new Dictionary<Guid, Session>();

        public static TimeSpan SessionTimeout = TimeSpan.FromMinutes(30);

        public Authorize(UserManager users)
        {
            this.users = users;
        }

        public AuthResponse GetAuthorize(AuthRequest request)
        {
            User user = users.GetUser(request.UserName ?? string.Empty);
            if (user == null)
                return new AuthResponse { Status = UserAuthorizeStatus.UserNotFound, Description = "user not found." };
            if (user.Password != request.Password)
                return new AuthResponse { Status = UserAuthorizeStatus.WrongPassword, Description = "wrong password.", UserId = user.UserId };
            if (user.IsSuspended)
                return new AuthResponse { Status = UserAuthorizeStatus.Suspended, Description = "account is suspended.", UserId = user.UserId };
            var response = new AuthResponse { Status = request.IsApiRequest ? UserAuthorizeStatus.Done : UserAuthorizeStatus.Authenticated, Description = "ok", UserId = user.UserId };
            if (request.OpenSession)
            {
                response.SessionId = Guid.NewGuid();
                lock (sessions) sessions[response.SessionId] = new Session { UserId = user.UserId, LastUse = DateTime.UtcNow };
            }
            return response;
        }

        public AuthResponse GetAuthorize(Guid sessionId)
        {
            lock (sessions)
            {
                Session session;
                if (!sessions.TryGetValue(sessionId, out session) || DateTime.UtcNow - session.LastUse > SessionTimeout)
                {
                    sessions.Remove(sessionId);
                    return new AuthResponse { Status = UserAuthorizeStatus.SessionExpired, Description = "session id is not valid or expired.", SessionId = sessionId };
                }
                session.LastUse = DateTime.UtcNow;
                User user = users.GetUser(session.UserId);
                if (user == null || user.IsSuspended)
                    return new AuthResponse { Status = UserAuthorizeStatus.Suspended, Description = "account is suspended.", SessionId = sessionId };
                return new AuthResponse { Status = UserAuthorizeStatus.Authenticated, Description = "ok", SessionId = sessionId, UserId = session.UserId };
            }
        }

        private class Session
        {
            public int UserId;
            public DateTime LastUse;
        }
    }
}
