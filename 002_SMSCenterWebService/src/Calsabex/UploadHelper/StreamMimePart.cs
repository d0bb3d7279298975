/*
 * Supplies a MIME part whose body is the stream last passed to SetStream; Data stays null until
 * then.
 */
using System.IO;

namespace Calsabex.UploadHelper
{
    public class StreamMimePart : MimePart
    {
        private Stream _data;

        public void SetStream(Stream stream)
        {
            _data = stream;
        }

        public override Stream Data
        {
            get { return _data; }
        }
    }
}
