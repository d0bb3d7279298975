// Stand-in for the SMS-center core: the table of message types and the grouping of recipient statuses.
using System.Collections.Generic;
using System.Linq;

namespace SMSCenter.Gateway
{
    public partial class GatewayManager
    {
        public MessageTypeProvider MessageTypes { get; } = new MessageTypeProvider();
    }

    public class MessageType
    {
        public int MessageTypeId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }
    }

    public class MessageTypeProvider
    {
        private readonly List<MessageType> types = new List<MessageType>
        {
            new MessageType { MessageTypeId = 1, Name = "sms", Description = "SMS" },
            new MessageType { MessageTypeId = 2, Name = "unicodesms", Description = "Unicode SMS" },
            new MessageType { MessageTypeId = 3, Name = "turkcesms", Description = "Türkçe SMS" },
            new MessageType { MessageTypeId = 4, Name = "mms", Description = "MMS" },
            new MessageType { MessageTypeId = 5, Name = "wappush", Description = "WAP Push" },
            new MessageType { MessageTypeId = 6, Name = "tckimliksms", Description = "TC Kimlik SMS" },
            new MessageType { MessageTypeId = 7, Name = "tckimlikunicodesms", Description = "TC Kimlik Unicode SMS" },
            new MessageType { MessageTypeId = 8, Name = "tckimlikturkcesms", Description = "TC Kimlik Türkçe SMS" },
            new MessageType { MessageTypeId = 9, Name = "verginosms", Description = "Vergi No SMS" },
            new MessageType { MessageTypeId = 10, Name = "verginounicodesms", Description = "Vergi No Unicode SMS" },
            new MessageType { MessageTypeId = 11, Name = "verginoturkcesms", Description = "Vergi No Türkçe SMS" }
        };

        public IEnumerable<MessageType> All => types;

        /// <summary>The type with that id; an unknown id answers a type described as "unknown (id)".</summary>
        public MessageType GetMessageTypeById(int messageTypeId)
        {
            return types.FirstOrDefault(t => t.MessageTypeId == messageTypeId)
                ?? new MessageType { MessageTypeId = messageTypeId, Name = "unknown", Description = "unknown (" + messageTypeId + ")" };
        }

        /// <summary>The type with that name (as in Message.Type), or null.</summary>
        public MessageType GetMessageTypeByName(string name)
        {
            return types.FirstOrDefault(t => t.Name == (name ?? string.Empty).ToLowerInvariant());
        }
    }
}

namespace SMSCenter.Gateway.Messages
{
    public static class MessageProvider
    {
        /// <summary>The group a recipient status (a RecipientStatus value) belongs to: waiting, delivered or undelivered.</summary>
        public static string GetRecipientStatusGroupName(int statusId)
        {
            switch ((RecipientStatus)statusId)
            {
                case RecipientStatus.Waiting:
                case RecipientStatus.Uncertain:
                case RecipientStatus.Unknown:
                    return "Waiting";
                case RecipientStatus.Delivered:
                    return "Delivered";
                case RecipientStatus.Undeliverable:
                case RecipientStatus.Failed:
                case RecipientStatus.Cancelled:
                case RecipientStatus.Expired:
                    return "Undelivered";
                default:
                    return "Unknown";
            }
        }
    }
}
