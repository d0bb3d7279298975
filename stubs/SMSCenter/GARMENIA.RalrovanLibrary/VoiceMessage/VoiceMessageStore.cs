// Stand-in for the maker's data access of voice projects (GARMENIA.RalrovanLibrary.VoiceMessage), which wrote to
// the voice-project tables of the SMS-center database: here the rows are kept in memory for the life of the process.
using System.Collections.Generic;

namespace GARMENIA.RalrovanLibrary.VoiceMessage
{
    public class VoiceMessageStore
    {
        public static readonly VoiceMessageStore Instance = new VoiceMessageStore();

        public readonly List<ClsCaldetixVoiceMessage> Messages = new List<ClsCaldetixVoiceMessage>();

        public readonly List<ClsCaldetixVoiceMessageRecipient> Recipients = new List<ClsCaldetixVoiceMessageRecipient>();

        public readonly List<ClsCaldetixVoiceMessageTone> Tones = new List<ClsCaldetixVoiceMessageTone>();

        private int lastId;

        public int NextId()
        {
            return ++lastId;
        }
    }
}
