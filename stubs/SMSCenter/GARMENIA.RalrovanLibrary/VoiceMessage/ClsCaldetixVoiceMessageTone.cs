// Stand-in for the maker's data class of a voice-project tone (a key-press branch with its audio), kept in memory.
using System.Linq;

namespace GARMENIA.RalrovanLibrary.VoiceMessage
{
    public class ClsCaldetixVoiceMessageTone
    {
        public int ToneId { get; set; }

        public int ProjectId { get; set; }

        public int RalrovanToneId { get; set; }

        public int ParentToneId { get; set; }

        public int ParentRalrovanToneId { get; set; }

        public int Tone { get; set; }

        public int FileMethod { get; set; }

        public string FileDescription { get; set; }

        public string ContentPath { get; set; }

        public VoiceMessageStore DataProvider { get; set; } = VoiceMessageStore.Instance;

        public bool Create()
        {
            lock (DataProvider)
            {
                ToneId = DataProvider.NextId();
                DataProvider.Tones.Add((ClsCaldetixVoiceMessageTone)MemberwiseClone());
            }
            return true;
        }

        public bool ReadByRalrovanId(int ralrovanToneId)
        {
            ClsCaldetixVoiceMessageTone row;
            lock (DataProvider)
                row = DataProvider.Tones.LastOrDefault(t => t.RalrovanToneId == ralrovanToneId);
            if (row == null)
                return false;

            ToneId = row.ToneId;
            ProjectId = row.ProjectId;
            RalrovanToneId = row.RalrovanToneId;
            ParentToneId = row.ParentToneId;
            ParentRalrovanToneId = row.ParentRalrovanToneId;
            Tone = row.Tone;
            FileMethod = row.FileMethod;
            FileDescription = row.FileDescription;
            ContentPath = row.ContentPath;
            return true;
        }
    }
}
