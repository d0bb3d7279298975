// Stand-in for the SMS-center core: the job commander (minimal piece for the incoming services until the
// API-core part is merged: the class and the Context property).
namespace SMSCenter
{
    public partial class SystemContext
    {
        private global::SMSCenter.DbJobCommander.DbJobCommander dbJobCommander;

        public global::SMSCenter.DbJobCommander.DbJobCommander DbJobCommander => dbJobCommander ?? (dbJobCommander = new global::SMSCenter.DbJobCommander.DbJobCommander());
    }
}

namespace SMSCenter.DbJobCommander
{
    public partial class DbJobCommander
    {
    }
}
