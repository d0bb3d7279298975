// Stand-in for the SMS-center core: the permission database (IYS) of the short numbers. A user's permission
// settings (from the data file) name the short number and keyword the user owns; an incoming message to that
// short number is matched by keyword (or to the user whose keyword is "*"), classified as opt-in, opt-out or
// related by its words, and saved in the user's inbox (an opt-out in the opt-out inbox).
using System;
using System.Linq;
using SMSCenter.Gateway.Incoming;
using SMSCenter.Users.PermissionDb;

namespace SMSCenter.Users
{
    public partial class User
    {
        /// <summary>The permission settings of the 2313 short number.</summary>
        public UserPermissionSettings SettingsPermissionDb2313 { get; set; } = new UserPermissionSettings();
    }

    public partial class UserManager
    {
        private PermissionDbManager permissionDb;

        public PermissionDbManager PermissionDb => System.Threading.LazyInitializer.EnsureInitialized(ref permissionDb, () => new PermissionDbManager(this));
    }
}

namespace SMSCenter.Users.PermissionDb
{
    public partial class UserPermissionSettings
    {
        public int UserId { get; set; }

        /// <summary>The short number the keyword belongs to.</summary>
        public string ShortNumber { get; set; }

        public string ShortNumberKeyword { get; set; }

        public bool IsPermissionManagementSystemActive { get; set; }

        public int PermissionTariffId { get; set; }

        public string OptInAutoReplyText { get; set; }

        public string OptOutAutoReplyText { get; set; }

        public string Orginator { get; set; }
    }

    public class PermissionDbManager
    {
        /// <summary>Words that make a message an opt-out or an opt-in.</summary>
        public static readonly string[] OptOutWords = { "RET", "IPTAL", "İPTAL", "STOP" };
        public static readonly string[] OptInWords = { "EVET", "KABUL", "ONAY" };

        private readonly UserManager users;

        public PermissionDbManager(UserManager users)
        {
            this.users = users;
        }

        public int InsertPermissionDbIncomingMessage(IncomingMessageIYS message, string censoredContent, out int messageId, out int userId, out byte iysType, out string code)
        {
            return Insert(message, censoredContent, u => u.SettingsPermissionDb, "", out messageId, out userId, out iysType, out code);
        }

        public int InsertPermissionDbIncomingMessage2113(IncomingMessageIYS message, string censoredContent, out int messageId, out int userId, out byte iysType, out string code)
        {
            return Insert(message, censoredContent, u => u.SettingsPermissionDb2313, "2313", out messageId, out userId, out iysType, out code);
        }

        public UserPermissionSettings UserPermissionSettings_Read(int userId)
        {
            return Read(userId, u => u.SettingsPermissionDb);
        }

        public UserPermissionSettings UserPermissionSettings_Read_2313(int userId)
        {
            return Read(userId, u => u.SettingsPermissionDb2313);
        }

        private UserPermissionSettings Read(int userId, Func<User, UserPermissionSettings> settingsOf)
        {
            User user = users.GetUser(userId);
            UserPermissionSettings settings = user == null ? null : settingsOf(user);
            if (settings == null) return new UserPermissionSettings { UserId = userId };
            settings.UserId = userId;
            return settings;
        }

        /// <summary>Answers 1 when the message was saved for a user, -1 when no user owns its short number and keyword.</summary>
        private int Insert(IncomingMessageIYS message, string censoredContent, Func<User, UserPermissionSettings> settingsOf, string label, out int messageId, out int userId, out byte iysType, out string code)
        {
            messageId = 0;
            userId = 0;
            iysType = 0;
            code = string.Empty;

            string[] words = (censoredContent ?? string.Empty).Split(new[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(w => w.ToUpperInvariant()).ToArray();
            var owners = users.All.Where(u => settingsOf(u) != null && settingsOf(u).ShortNumber == message.RecipientAddress).ToList();
            User owner = owners.FirstOrDefault(u => settingsOf(u).ShortNumberKeyword != "*" && !string.IsNullOrEmpty(settingsOf(u).ShortNumberKeyword) && words.Contains(settingsOf(u).ShortNumberKeyword.ToUpperInvariant()))
                ?? owners.FirstOrDefault(u => settingsOf(u).ShortNumberKeyword == "*");
            if (owner == null)
            {
                MainSystem.Context.LogWebServiceInfoFormat("PERMISSIONDB{0} no user for short number '{1}' and '{2}'", label, message.RecipientAddress, censoredContent);
                return -1;
            }

            IncomingMessageIYSType type = words.Any(w => OptOutWords.Contains(w)) ? IncomingMessageIYSType.OptOut
                : words.Any(w => OptInWords.Contains(w)) ? IncomingMessageIYSType.OptIn
                : IncomingMessageIYSType.Related;

            userId = owner.UserId;
            iysType = (byte)type;
            code = settingsOf(owner).ShortNumberKeyword;
            message.UserId = userId;
            message.RouteKey = code;
            message.Content = censoredContent;
            message.iysType = iysType;
            message.Code = code;
            message.IsOptOut = type == IncomingMessageIYSType.OptOut;
            messageId = MainSystem.Context.Gateway.Incoming.SaveIncomingMessage(message);
            MainSystem.Context.LogWebServiceInfoFormat("PERMISSIONDB{0} message {1} from {2} to {3} -> user {4} keyword '{5}' type {6}", label, messageId, message.SenderAddress, message.RecipientAddress, userId, code, type);
            return 1;
        }
    }
}
