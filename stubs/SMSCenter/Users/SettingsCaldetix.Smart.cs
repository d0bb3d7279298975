// Stand-in for the SMS-center core: the user's service account at the Caldetix (operator) smart-capability services
// (service provider id, password, service variant id), loaded with the user from the data file.
namespace SMSCenter.Users.Configs
{
    public partial class UserSettingsCaldetix
    {
        public string SmartCapabilities_UserId { get; set; }

        public string SmartCapabilities_Password { get; set; }

        public string SmartCapabilities_VariantId { get; set; }
    }
}
