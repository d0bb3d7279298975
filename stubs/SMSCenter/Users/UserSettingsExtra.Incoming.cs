// Stand-in for the SMS-center core: a user's permission-database (IYS) settings, loaded from the data file.
// Minimal piece for the incoming services until the API-core part (UserSettingsExtra.cs) is merged: the callers
// assign SettingsPermissionDb to SMSCenter.Users.PermissionDb.UserPermissionSettings (IncomingServiceHelper_.cs:26,
// _5650/DispatchSMS.cs:115), so that is its type.
using SMSCenter.Users.PermissionDb;

namespace SMSCenter.Users
{
    public partial class User
    {
        public UserPermissionSettings SettingsPermissionDb { get; set; } = new UserPermissionSettings();
    }
}

namespace SMSCenter.Users.Configs
{
    public partial class UserSettingsCaldetix
    {
    }
}
