// Stand-in for the SMS-center core: the user settings the address book reads (loaded with the user from the data
// file): the permit-request-form switch of the permission database, the OTP account through which permit-request
// SMS go out, and the date of the user's last address-book report call.
using System;
using System.Xml.Serialization;
using SMSCenter.Users.Configs;

namespace SMSCenter.Users
{
    public partial class User
    {
        public UserSettingsOTP SettingsOTP { get; set; } = new UserSettingsOTP();
    }

    public partial class UserSettings
    {
        [XmlIgnore]
        public DateTime LastAddressBookAPICallDate { get; set; }
    }

    public partial class UserSettingsProvider
    {
        public void UpdateLastAddressBookAPICallDate(int userId)
        {
            User user = users.GetUser(userId);
            if (user == null)
                throw new InvalidOperationException(string.Format("user {0} not found.", userId));
            user.Settings.LastAddressBookAPICallDate = DateTime.Now;
        }
    }
}

namespace SMSCenter.Users.PermissionDb
{
    public partial class UserPermissionSettings
    {
        /// <summary>Permit request forms (and KVKK history) are on for the user.</summary>
        public bool IsFacebookAppActive { get; set; }
    }
}

namespace SMSCenter.Users.Configs
{
    /// <summary>The account of the user's OTP SMS service: base URL (its http/SendMsg.aspx is called), credentials, sender.</summary>
    public class UserSettingsOTP
    {
        public string ServiceUrl { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }

        public string Sender { get; set; }
    }
}
