// Stand-in for the SMS-center core: the data file it loads at start (users and their settings, routes, ...).
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using SMSCenter.Users;

namespace SMSCenter
{
    [XmlRoot("SMSCenterData")]
    public partial class SMSCenterData
    {
        public List<User> Users { get; set; } = new List<User>();

        public static SMSCenterData Load(string path)
        {
            if (!File.Exists(path)) return new SMSCenterData();
            using (var stream = File.OpenRead(path))
                return (SMSCenterData)new XmlSerializer(typeof(SMSCenterData)).Deserialize(stream);
        }
    }
}
