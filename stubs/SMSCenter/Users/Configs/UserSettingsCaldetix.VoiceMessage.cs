// Stand-in for the SMS-center core: the user's account at the voice (IVR) provider.
namespace SMSCenter.Users.Configs
{
    public partial class UserSettingsCaldetix
    {
        public string VoiceMessage_UserName { get; set; }

        public string VoiceMessage_Password { get; set; }
    }
}
