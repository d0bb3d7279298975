// Stand-in for the maker's data class of a voice project (a row of the voice-project table), kept in memory.
using System;
using System.Linq;

namespace GARMENIA.RalrovanLibrary.VoiceMessage
{
    public class ClsCaldetixVoiceMessage
    {
        public int ProjectId { get; set; }

        public int RalrovanId { get; set; }

        public string Name { get; set; }

        public int Method { get; set; }

        public DateTime StartDate { get; set; }

        public DateTime EndDate { get; set; }

        public TimeSpan StartHour { get; set; }

        public TimeSpan EndHour { get; set; }

        public string ForbiddenDays { get; set; }

        public int RetryCount { get; set; }

        public int RetryMinute { get; set; }

        public int ProjectStatus { get; set; }

        public int UserId { get; set; }

        public bool IsReported { get; set; }

        public DateTime CreateDate { get; set; }

        public string ContentPath { get; set; }

        public VoiceMessageStore DataProvider { get; set; } = VoiceMessageStore.Instance;

        public bool Create()
        {
            lock (DataProvider)
            {
                ProjectId = DataProvider.NextId();
                DataProvider.Messages.Add((ClsCaldetixVoiceMessage)MemberwiseClone());
            }
            return true;
        }

        public bool Update()
        {
            lock (DataProvider)
            {
                int index = DataProvider.Messages.FindIndex(m => m.ProjectId == ProjectId);
                if (index < 0)
                    return false;
                DataProvider.Messages[index] = (ClsCaldetixVoiceMessage)MemberwiseClone();
            }
            return true;
        }

        public bool ReadByRalrovanId(int ralrovanId)
        {
            ClsCaldetixVoiceMessage row;
            lock (DataProvider)
                row = DataProvider.Messages.LastOrDefault(m => m.RalrovanId == ralrovanId);
            if (row == null)
                return false;

            ProjectId = row.ProjectId;
            RalrovanId = row.RalrovanId;
            Name = row.Name;
            Method = row.Method;
            StartDate = row.StartDate;
            EndDate = row.EndDate;
            StartHour = row.StartHour;
            EndHour = row.EndHour;
            ForbiddenDays = row.ForbiddenDays;
            RetryCount = row.RetryCount;
            RetryMinute = row.RetryMinute;
            ProjectStatus = row.ProjectStatus;
            UserId = row.UserId;
            IsReported = row.IsReported;
            CreateDate = row.CreateDate;
            ContentPath = row.ContentPath;
            return true;
        }
    }
}
