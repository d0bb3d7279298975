using System.Runtime.Serialization;
using ZenneNia.API;

namespace SMSCenterWebService.VoiceMessage
{
    /// <summary>A tone (key-press branch) of a voice project, optionally under a parent tone, with its audio.</summary>
    [DataContract]
    public class VoiceMessageTone
    {
        [DataMember]
        public int ProjectId { get; set; }

        [DataMember]
        public int ToneId { get; set; }

        /// <summary>
        /// Tone is the pressed key. ToneId is the id read back for the addtone action
        /// (VoiceMessageResult.ToneId).
        /// </summary>
        [DataMember]
        public int Tone { get; set; }

        [DataMember]
        public int FileMethod { get; set; }

        [DataMember]
        public string FileDescription { get; set; }

        [DataMember]
        public MimeAttachment VoiceFile { get; set; }
    }
}
