// Stand-in for the SMS-center core: a user's permission-database (IYS) and Caldetix settings, loaded from the data file.
// Other parts of the stand-in add members to these classes in their own partial files.
using SMSCenter.Users.Configs;

namespace SMSCenter.Users
{
    public partial class User
    {
        public PermissionDb.UserPermissionSettings SettingsPermissionDb { get; set; } = new PermissionDb.UserPermissionSettings();

        public UserSettingsCaldetix SettingsCaldetix { get; set; } = new UserSettingsCaldetix();
    }
}

namespace SMSCenter.Users.Configs
{
    public partial class UserSettingsCaldetix
    {
        public bool SMS_Turkce_IsActive { get; set; }
    }
}
