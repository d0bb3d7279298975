// Stand-in for the SMS-center core: logging an error given as text only.
namespace SMSCenter
{
    public partial class SystemContext
    {
        public void LogWebServiceError(string message)
        {
            LogWebServiceError(message, null);
        }
    }
}
