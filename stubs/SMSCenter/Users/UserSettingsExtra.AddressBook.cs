// Stand-in for the SMS-center core: a user's permission-database (IYS) settings and the user settings provider.
// TEMPORARY copy of what the API-core part defines in UserSettingsExtra.cs / UserAdministration.cs (same names),
// kept here only until that part is merged; drop this file then.
using SMSCenter.Users.Configs;

namespace SMSCenter.Users
{
    public partial class User
    {
        public UserSettingsPermissionDb SettingsPermissionDb { get; set; } = new UserSettingsPermissionDb();
    }

    public partial class UserManager
    {
        private UserSettingsProvider settingsProvider;

        public UserSettingsProvider SettingsProvider => settingsProvider ?? (settingsProvider = new UserSettingsProvider(this));
    }

    public partial class UserSettingsProvider
    {
        private readonly UserManager users;

        public UserSettingsProvider(UserManager users)
        {
            this.users = users;
        }
    }
}

namespace SMSCenter.Users.Configs
{
    public partial class UserSettingsPermissionDb
    {
        public bool IsPermissionManagementSystemActive { get; set; }
    }
}
