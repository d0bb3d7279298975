// Stand-in for the SMS-center core: a user's settings for incoming messages (alert mail address, the user's own
// receiver service that incoming messages are forwarded to, and the plain auto-reply), loaded from the data file.
namespace SMSCenter.Users
{
    public partial class UserSettings
    {
        public string IncomingInfoMail { get; set; }

        public string IncomingReceiverServiceUrl { get; set; }

        public string IncomingReceiverServiceVersion { get; set; }

        public string IncomingReceiverServiceUrlShell2313 { get; set; }

        public string IncomingAutoReplyText { get; set; }
    }
}
