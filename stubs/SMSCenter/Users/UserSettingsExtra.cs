// Stand-in for the SMS-center core: a user's permission-database (IYS) and Caldetix settings, loaded from the data file.
// Other parts of the stand-in add members to these classes in their own partial files.
using SMSCenter.Users.Configs;

namespace SMSCenter.Users
{
    public partial class User
    {
        public UserSettingsPermissionDb SettingsPermissionDb { get; set; } = new UserSettingsPermissionDb();

        public UserSettingsCaldetix SettingsCaldetix { get; set; } = new UserSettingsCaldetix();
    }
}

namespace SMSCenter.Users.Configs
{
    public partial class UserSettingsPermissionDb
    {
        public bool IsPermissionManagementSystemActive { get; set; }
    }

    public partial class UserSettingsCaldetix
    {
        public bool SMS_Turkce_IsActive { get; set; }
    }
}
