// Stand-in for the SMS-center core: the parts of the connected context.
using SMSCenter.Authorizes;
using SMSCenter.Gateway;
using SMSCenter.Users;

namespace SMSCenter
{
    public partial class SystemContext
    {
        private UserManager users;
        private Authorize authorize;

        public UserManager Users => System.Threading.LazyInitializer.EnsureInitialized(ref users, () => new UserManager(Data.Users));

        public Authorize Authorize => System.Threading.LazyInitializer.EnsureInitialized(ref authorize, () => new Authorize(Users));

        public GatewayManager Gateway { get; } = new GatewayManager();
    }
}
