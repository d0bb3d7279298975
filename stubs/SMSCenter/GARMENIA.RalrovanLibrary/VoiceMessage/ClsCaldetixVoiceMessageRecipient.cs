// Stand-in for the maker's data class of a voice-project recipient (a number and the provider's call result), kept in memory.
namespace GARMENIA.RalrovanLibrary.VoiceMessage
{
    public class ClsCaldetixVoiceMessageRecipient
    {
        public int RecipientId { get; set; }

        public int ProjectId { get; set; }

        public string MSISDN { get; set; }

        public string Response { get; set; }

        public VoiceMessageStore DataProvider { get; set; } = VoiceMessageStore.Instance;

        public bool Create()
        {
            lock (DataProvider)
            {
                RecipientId = DataProvider.NextId();
                DataProvider.Recipients.Add((ClsCaldetixVoiceMessageRecipient)MemberwiseClone());
            }
            return true;
        }

        /// <summary>Writes the response into every row of the project with the same number.</summary>
        public int UpdateByMsisdn()
        {
            int count = 0;
            lock (DataProvider)
            {
                foreach (ClsCaldetixVoiceMessageRecipient row in DataProvider.Recipients)
                {
                    if (row.ProjectId == ProjectId && row.MSISDN == MSISDN)
                    {
                        row.Response = Response;
                        count++;
                    }
                }
            }
            return count;
        }
    }
}
