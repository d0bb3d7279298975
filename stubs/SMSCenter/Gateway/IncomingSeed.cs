// Stand-in for the SMS-center core: incoming messages already held when the core starts (from the data file).
using System.Collections.Generic;
using SMSCenter.Gateway.Incoming;

namespace SMSCenter
{
    public partial class SMSCenterData
    {
        public List<IncomingMessage> IncomingMessages { get; set; } = new List<IncomingMessage>();
    }

    public partial class SystemContext
    {
        partial void Initialize()
        {
            foreach (IncomingMessage message in Data.IncomingMessages)
                Gateway.Incoming.SaveIncomingMessage(message);
        }
    }
}
