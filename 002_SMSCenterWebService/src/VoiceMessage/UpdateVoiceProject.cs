using System;
using System.Runtime.Serialization;
using ZenneNia.API;

namespace SMSCenterWebService.VoiceMessage
{
    /// <summary>
    /// The fields of a voice project to change; a field left at its "not given" value (null, DateTime.MinValue,
    /// TimeSpan.Zero, -1) is left as it is.
    /// </summary>
    [DataContract]
    public class UpdateVoiceProject
    {
        /// <summary>
        /// Always sent. It is the remote project id, which UpdateProjectDb uses to find the local
        /// record through ReadByRalrovanId.
        /// </summary>
        [DataMember]
        public int ProjectId { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public MimeAttachment VoiceFile { get; set; }

        [DataMember]
        public DateTime StartDate { get; set; }

        [DataMember]
        public DateTime EndDate { get; set; }

        [DataMember]
        public string ForbiddenDays { get; set; }

        [DataMember]
        public TimeSpan StartHour { get; set; }

        [DataMember]
        public TimeSpan EndHour { get; set; }

        /// <summary>
        /// Here -1, not 0, means "not given", so 0 is a real value that is sent.
        /// </summary>
        [DataMember]
        public int RetryCount { get; set; }

        [DataMember]
        public int RetryMinute { get; set; }
    }
}
