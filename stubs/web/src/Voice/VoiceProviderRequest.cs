// Stand-in for the voice (IVR) provider's HTTP API: reads a posted form, url-encoded or multipart/form-data
// (with the voice file), as the provider's script did.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Text;
using System.Web;

namespace StubServices.Voice
{
    public class VoiceProviderFile
    {
        public string FieldName { get; set; }

        public string FileName { get; set; }

        public byte[] Data { get; set; }
    }

    public class VoiceProviderRequest
    {
        public NameValueCollection Form { get; } = new NameValueCollection();

        public List<VoiceProviderFile> Files { get; } = new List<VoiceProviderFile>();

        /// <summary>Reads the body of a form post; the query string's fields come after the body's.</summary>
        public static VoiceProviderRequest Read(string contentType, Stream body, NameValueCollection query)
        {
            var request = new VoiceProviderRequest();
            byte[] data;
            using (var buffer = new MemoryStream())
            {
                body.CopyTo(buffer);
                data = buffer.ToArray();
            }

            contentType = contentType ?? string.Empty;
            if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase))
                request.ReadMultipart(data, GetBoundary(contentType));
            else
                request.Form.Add(HttpUtility.ParseQueryString(Encoding.UTF8.GetString(data)));

            if (query != null)
            {
                foreach (string key in query.AllKeys)
                {
                    if (key != null && request.Form[key] == null)
                        request.Form[key] = query[key];
                }
            }
            return request;
        }

        private static string GetBoundary(string contentType)
        {
            foreach (string part in contentType.Split(';'))
            {
                string item = part.Trim();
                if (item.StartsWith("boundary=", StringComparison.OrdinalIgnoreCase))
                    return item.Substring("boundary=".Length).Trim('"');
            }
            throw new InvalidDataException("multipart body without boundary");
        }

        private void ReadMultipart(byte[] data, string boundary)
        {
            byte[] delimiter = Encoding.ASCII.GetBytes("--" + boundary);
            int position = IndexOf(data, delimiter, 0);
            while (position >= 0)
            {
                int start = position + delimiter.Length;
                if (start + 2 <= data.Length && data[start] == '-' && data[start + 1] == '-')
                    break;
                start += 2; // line break after the boundary
                int next = IndexOf(data, delimiter, start);
                if (next < 0)
                    break;
                ReadPart(data, start, next - 2 - start); // the part ends with a line break before the next boundary
                position = next;
            }
        }

        private void ReadPart(byte[] data, int start, int length)
        {
            int headerEnd = IndexOf(data, Encoding.ASCII.GetBytes("\r\n\r\n"), start);
            if (headerEnd < 0 || headerEnd > start + length)
                return;
            string headers = Encoding.UTF8.GetString(data, start, headerEnd - start);
            int bodyStart = headerEnd + 4;
            byte[] body = new byte[start + length - bodyStart];
            Array.Copy(data, bodyStart, body, 0, body.Length);

            string name = null;
            string fileName = null;
            foreach (string line in headers.Split(new[] { "\r\n" }, StringSplitOptions.RemoveEmptyEntries))
            {
                if (!line.StartsWith("Content-Disposition:", StringComparison.OrdinalIgnoreCase))
                    continue;
                name = GetHeaderParameter(line, "name");
                fileName = GetHeaderParameter(line, "filename");
            }
            if (name == null)
                return;
            if (fileName != null)
                Files.Add(new VoiceProviderFile { FieldName = name, FileName = fileName, Data = body });
            else
                Form.Add(name, Encoding.UTF8.GetString(body));
        }

        private static string GetHeaderParameter(string line, string parameter)
        {
            foreach (string part in line.Split(';'))
            {
                string item = part.Trim();
                if (item.StartsWith(parameter + "=", StringComparison.OrdinalIgnoreCase))
                    return item.Substring(parameter.Length + 1).Trim('"');
            }
            return null;
        }

        private static int IndexOf(byte[] data, byte[] pattern, int start)
        {
            for (int i = start; i <= data.Length - pattern.Length; i++)
            {
                int j = 0;
                while (j < pattern.Length && data[i + j] == pattern[j])
                    j++;
                if (j == pattern.Length)
                    return i;
            }
            return -1;
        }
    }
}
