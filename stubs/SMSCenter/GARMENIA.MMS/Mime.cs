// Stand-in for the maker's MMS composition library GARMENIA.MMS (absent): the MIME multipart/related body of an MMS
// (the SMIL part first, then the media parts).
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using GARMENIA.MMS.Enums;

namespace GARMENIA.MMS.Mime
{
    public class ContentPart
    {
        public ContentPart(string contentType, string fileName, ETransferEncodingTypes transferEncoding, byte[] data)
        {
            ContentType = contentType;
            FileName = fileName;
            TransferEncoding = transferEncoding;
            Data = data;
        }

        public string ContentType { get; private set; }

        public string FileName { get; private set; }

        public ETransferEncodingTypes TransferEncoding { get; private set; }

        public byte[] Data { get; private set; }

        /// <summary>The part's headers, an empty line and its encoded content.</summary>
        public override string ToString()
        {
            var part = new StringBuilder();
            part.Append("Content-Type: ").Append(ContentType).Append("\r\n");
            part.Append("Content-ID: <").Append(FileName).Append(">\r\n");
            part.Append("Content-Location: ").Append(FileName).Append("\r\n");
            part.Append("Content-Transfer-Encoding: ").Append(TransferEncoding == ETransferEncodingTypes.Base64 ? "base64" : "8bit").Append("\r\n");
            part.Append("\r\n");
            if (TransferEncoding == ETransferEncodingTypes.Base64)
                part.Append(Convert.ToBase64String(Data ?? new byte[0], Base64FormattingOptions.InsertLineBreaks));
            else
                part.Append(Encoding.UTF8.GetString(Data ?? new byte[0]));
            return part.ToString();
        }
    }

    public class Multipart
    {
        public Multipart(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public List<ContentPart> Parts { get; } = new List<ContentPart>();

        /// <summary>
        /// The whole multipart/related text. The boundary is made of the name and a hash of the parts, so it cannot
        /// occur in them; the first part is the start part.
        /// </summary>
        public override string ToString()
        {
            var parts = new List<string>();
            foreach (ContentPart part in Parts)
                parts.Add(part.ToString());

            string boundary;
            using (var md5 = MD5.Create())
                boundary = "----=_" + Name + "_" + BitConverter.ToString(md5.ComputeHash(Encoding.UTF8.GetBytes(string.Join("\r\n", parts)))).Replace("-", "");

            var text = new StringBuilder();
            text.Append("Content-Type: multipart/related; boundary=\"").Append(boundary).Append("\"");
            if (Parts.Count > 0)
            {
                string startType = Parts[0].ContentType.Split(';')[0].Trim();
                text.Append("; type=\"").Append(startType).Append("\"; start=\"<").Append(Parts[0].FileName).Append(">\"");
            }
            text.Append("\r\n\r\n");
            foreach (string part in parts)
                text.Append("--").Append(boundary).Append("\r\n").Append(part).Append("\r\n");
            text.Append("--").Append(boundary).Append("--\r\n");
            return text.ToString();
        }
    }
}
