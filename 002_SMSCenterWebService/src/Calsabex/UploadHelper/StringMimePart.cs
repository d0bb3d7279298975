/*
 * Supplies a MIME part whose body is a string, encoded as UTF-8 into a fresh in-memory stream each
 * time StringData is set.
 */
using System.IO;
using System.Text;

namespace Calsabex.UploadHelper
{
    public class StringMimePart : MimePart
    {
        private Stream _data;

        public string StringData
        {
            set { _data = new MemoryStream(Encoding.UTF8.GetBytes(value)); }
        }

        public override Stream Data
        {
            get { return _data; }
        }
    }
}
