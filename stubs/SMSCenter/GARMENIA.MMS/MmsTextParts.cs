// Stand-in for the maker's MMS composition library GARMENIA.MMS (absent): the texts of an MMS as stored with a job.
using System.IO;
using System.Xml.Serialization;

namespace GARMENIA.MMS
{
    public class MmsTextParts
    {
        /// <summary>The SMIL text, or the MIME multipart for an MMS sent as slides.</summary>
        public string MmsSmilText { get; set; }

        /// <summary>The path of the file (video or image) the MMS carries.</summary>
        public string MmsFilePathText { get; set; }

        /// <summary>The slide text sent to Avea.</summary>
        public string MmsAveaText { get; set; }

        /// <summary>The parts as XML (XmlSerializer form, root &lt;MmsTextParts&gt;).</summary>
        public static string ToXml(MmsTextParts parts)
        {
            var serializer = new XmlSerializer(typeof(MmsTextParts));
            using (var writer = new StringWriter())
            {
                serializer.Serialize(writer, parts);
                return writer.ToString();
            }
        }
    }
}
