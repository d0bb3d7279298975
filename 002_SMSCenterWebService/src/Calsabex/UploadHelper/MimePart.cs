using System.Collections.Specialized;
using System.IO;
using System.Text;

namespace Calsabex.UploadHelper
{
    /// <summary>One part of a multipart/form-data body: its headers and its data.</summary>
    public abstract class MimePart
    {
        private NameValueCollection _headers = new NameValueCollection();
        private byte[] _header;

        public NameValueCollection Headers
        {
            get { return _headers; }
        }

        /// <summary>The boundary line and the headers, as made by GenerateHeaderFooterData.</summary>
        public byte[] Header
        {
            get { return _header; }
        }

        public abstract Stream Data { get; }

        /// <summary>
        /// Makes the boundary line and the header lines of this part and gives the length of the whole part:
        /// header, data and the line break after the data.
        /// </summary>
        public long GenerateHeaderFooterData(string boundary)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("--").Append(boundary).Append("\r\n");
            foreach (string key in _headers.AllKeys)
                sb.Append(key).Append(": ").Append(_headers[key]).Append("\r\n");
            sb.Append("\r\n");

            _header = Encoding.UTF8.GetBytes(sb.ToString());

            return _header.Length + Data.Length + 2;
        }
    }
}
