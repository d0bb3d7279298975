/*
 * Carries, as a serializable data contract, what creating a voice project takes: its calling
 * window in dates and hours, forbidden days, retry settings, the numbers to call and the audio
 * attachment. It has no logic of its own, so any checking of these values happens wherever it is
 * consumed.
 */
using System;
using System.Runtime.Serialization;
using ZenneNia.API;

namespace SMSCenterWebService.VoiceMessage
{
    /// <summary>A new voice (IVR) project: its calling plan, its voice file and its numbers.</summary>
    [DataContract]
    public class VoiceProject
    {
        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public int Method { get; set; }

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

        [DataMember]
        public int RetryCount { get; set; }

        [DataMember]
        public int RetryMinute { get; set; }

        [DataMember]
        public string[] Msisdn { get; set; }

        [DataMember]
        public MimeAttachment VoiceFile { get; set; }
    }
}
