// Stand-in for the SMS-center core: a user's settings for the Caldetix (operator) services, loaded with the user
// from the data file. Each area adds its own members in a partial file of its own.
using System.Xml.Serialization;
using SMSCenter.Users.Configs;

namespace SMSCenter.Users
{
    public partial class User
    {
        public UserSettingsCaldetix SettingsCaldetix { get; set; } = new UserSettingsCaldetix();
    }
}

namespace SMSCenter.Users.Configs
{
    public partial class UserSettingsCaldetix
    {
    }
}
