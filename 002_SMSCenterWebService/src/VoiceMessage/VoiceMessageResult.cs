/*
 * Turns the voice provider's XML reply into a serializable result. The constructor parses the
 * reply and reads result, description and projectid from the root, then reads the one extra field
 * that the action name calls for.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Xml;

namespace SMSCenterWebService.VoiceMessage
{
    /// <summary>
    /// The answer of a voice-message call; built from the voice provider's reply, whose root holds
    /// result, description and, by action, projectid, toneid, status, msisdnlist/msisdn or reports/report.
    /// </summary>
    [DataContract]
    public class VoiceMessageResult
    {
        [DataMember]
        public int Result { get; set; }

        [DataMember]
        public string ResultDescription { get; set; }

        [DataMember]
        public int ProjectId { get; set; }

        [DataMember]
        public int ToneId { get; set; }

        [DataMember]
        public int ProjectStatus { get; set; }

        [DataMember]
        public string[] MsisdnList { get; set; }

        [DataMember]
        public string ReportXml { get; set; }

        public VoiceMessageResult()
        {
        }

        public VoiceMessageResult(string response, string action)
        {
            XmlDocument xmlDocument = new XmlDocument();
            // With no resolver, the document does not fetch external DTDs or entities while the
            // reply is loaded.
            xmlDocument.XmlResolver = null;
            xmlDocument.LoadXml(response);
            XmlElement root = xmlDocument.DocumentElement;

            // A missing or empty element gives 0 through GetInt, so a reply without projectid
            // leaves ProjectId at 0.
            Result = GetInt(root, "result");
            // A reply without a description element leaves ResultDescription null rather than
            // empty.
            ResultDescription = root["description"] == null ? null : root["description"].InnerText;
            ProjectId = GetInt(root, "projectid");

            // Action names match case-sensitively. Any other action, including null, falls through
            // every case and sets only the three common fields.
            switch (action)
            {
                case "addtone":
                    ToneId = GetInt(root, "toneid");
                    break;

                case "listproject":
                case "cancelproject":
                case "commitproject":
                case "starttestrun":
                    ProjectStatus = GetInt(root, "status");
                    break;

                case "getmsisdnlist":
                    // Without a msisdnlist element the result is an empty array, not null. Only
                    // direct msisdn children of msisdnlist are read.
                    List<string> msisdnList = new List<string>();
                    if (root["msisdnlist"] != null)
                    {
                        foreach (XmlNode msisdnNode in root["msisdnlist"].SelectNodes("msisdn"))
                            msisdnList.Add(msisdnNode.InnerText);
                    }
                    MsisdnList = msisdnList.ToArray();
                    break;

                case "report":
                    // ReportXml keeps the whole reports element as text, tags included, for the
                    // caller to parse. It is null when that element is absent.
                    ReportXml = root["reports"] == null ? null : root["reports"].OuterXml;
                    break;
            }
        }

        /// <summary>
        /// Only a missing element or empty text gives 0. Any other text must parse as an int, so
        /// "abc" or "1.5" throws FormatException. For example, &lt;toneid&gt;42&lt;/toneid&gt;
        /// gives 42, while &lt;toneid/&gt; gives 0.
        /// </summary>
        private static int GetInt(XmlElement root, string name)
        {
            XmlElement element = root[name];
            return element == null || element.InnerText == string.Empty ? 0 : int.Parse(element.InnerText);
        }
    }
}
