// Stand-in for the SMS-center core: creating sub-users and updating their settings (used by the admin page).
using System;
using System.Linq;

namespace SMSCenter.Users
{
    public partial class UserManager
    {
        private UserSettingsProvider settingsProvider;

        public UserSettingsProvider SettingsProvider => System.Threading.LazyInitializer.EnsureInitialized(ref settingsProvider, () => new UserSettingsProvider(this));

        /// <summary>A new user that is not stored yet (see AddUser).</summary>
        public User CreateUser(string userName, string password, int resellerId)
        {
            return new User { UserName = userName, Password = password, ResellerId = resellerId };
        }

        /// <summary>The id of the user with that name, 0 when there is none.</summary>
        public int GetUserId(string userName)
        {
            User user = GetUser(userName);
            return user == null ? 0 : user.UserId;
        }

        /// <summary>Stores the user under a new id and answers the id.</summary>
        public int AddUser(User user)
        {
            lock (users)
            {
                if (users.Any(u => string.Equals(u.UserName, user.UserName, StringComparison.OrdinalIgnoreCase)))
                    throw new InvalidOperationException(string.Format("user name '{0}' already exists.", user.UserName));
                user.UserId = users.Count == 0 ? 1001 : users.Max(u => u.UserId) + 1;
                users.Add(user);
                return user.UserId;
            }
        }
    }

    public partial class UserSettings
    {
        public string RedirectUrl { get; set; }
    }

    public partial class UserSettingsProvider
    {
        private readonly UserManager users;

        public UserSettingsProvider(UserManager users)
        {
            this.users = users;
        }

        public void UpdateRedirectUrl(int userId, string redirectUrl)
        {
            User user = users.GetUser(userId);
            if (user == null)
                throw new InvalidOperationException(string.Format("user {0} not found.", userId));
            user.Settings.RedirectUrl = redirectUrl;
        }
    }
}
