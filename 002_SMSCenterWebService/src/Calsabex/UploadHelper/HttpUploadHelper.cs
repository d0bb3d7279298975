/*
 * Builds a multipart/form-data POST from form fields and file streams and sends it over
 * HttpWebRequest. The string overload creates the request, sends through the HttpWebRequest
 * overload, reads the answer as text and disposes the file streams. The HttpWebRequest overload
 * turns each field and file into a MimePart, computes the exact content length from the parts'
 * headers and data, then writes headers, data and line breaks before the closing boundary.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Net;
using System.Text;

namespace Calsabex.UploadHelper
{
    /// <summary>Sends form fields and files as one multipart/form-data POST.</summary>
    public class HttpUploadHelper
    {
        /// <summary>
        /// Only static members are used, so no instance is made.
        /// </summary>
        private HttpUploadHelper()
        {
        }

        /// <summary>Posts the form and the files to the address and gives back the text of the answer.</summary>
        public static string Upload(string url, UploadFile[] files, NameValueCollection form)
        {
            try
            {
                HttpWebRequest req = (HttpWebRequest)WebRequest.Create(url);

                using (HttpWebResponse resp = Upload(req, files, form))
                using (StreamReader reader = new StreamReader(resp.GetResponseStream()))
                {
                    return reader.ReadToEnd();
                }
            }
            finally
            {
                // Runs on failure as well, so the caller's file streams are always disposed here.
                foreach (UploadFile file in files)
                    file.Data.Dispose();
            }
        }

        public static HttpWebResponse Upload(HttpWebRequest req, UploadFile[] files, NameValueCollection form)
        {
            List<MimePart> mimeParts = new List<MimePart>();

            try
            {
                foreach (string key in form.AllKeys)
                {
                    StringMimePart part = new StringMimePart();
                    part.Headers["Content-Disposition"] = "form-data; name=\"" + key + "\"";
                    // A null field value is sent as an empty part.
                    part.StringData = form[key] ?? string.Empty;
                    mimeParts.Add(part);
                }

                int nameIndex = 0;
                foreach (UploadFile file in files)
                {
                    StreamMimePart part = new StreamMimePart();
                    // Unnamed files get file0, file1, and so on, counting only unnamed ones; the
                    // generated name is also written back to the UploadFile.
                    if (string.IsNullOrEmpty(file.FieldName))
                        file.FieldName = "file" + nameIndex++;
                    part.Headers["Content-Disposition"] = "form-data; name=\"" + file.FieldName + "\"; filename=\"" + file.FileName + "\"";
                    part.Headers["Content-Type"] = file.ContentType;
                    part.SetStream(file.Data);
                    mimeParts.Add(part);
                }

                // The boundary comes from the current clock ticks in hex.
                string boundary = "----------" + DateTime.Now.Ticks.ToString("x");
                req.ContentType = "multipart/form-data; boundary=" + boundary;
                req.Method = "POST";

                byte[] footer = Encoding.UTF8.GetBytes("--" + boundary + "--\r\n");
                byte[] lineBreak = Encoding.UTF8.GetBytes("\r\n");

                // ContentLength must be known before the request stream opens; each
                // GenerateHeaderFooterData call also builds that part's Header bytes, which are
                // written below.
                long contentLength = footer.Length;
                foreach (MimePart part in mimeParts)
                    contentLength += part.GenerateHeaderFooterData(boundary);
                req.ContentLength = contentLength;

                byte[] buffer = new byte[8192];
                using (Stream requestStream = req.GetRequestStream())
                {
                    foreach (MimePart part in mimeParts)
                    {
                        requestStream.Write(part.Header, 0, part.Header.Length);

                        int read;
                        // Data is copied in 8 KB chunks from each stream's current position.
                        while ((read = part.Data.Read(buffer, 0, buffer.Length)) > 0)
                            requestStream.Write(buffer, 0, read);

                        // This line break is the 2 bytes counted at the end of each part's length.
                        requestStream.Write(lineBreak, 0, lineBreak.Length);
                    }
                    requestStream.Write(footer, 0, footer.Length);
                }

                return (HttpWebResponse)req.GetResponse();
            }
            finally
            {
                // Part streams are disposed whether the request succeeded or not.
                foreach (MimePart part in mimeParts)
                {
                    if (part.Data != null)
                        part.Data.Dispose();
                }
            }
        }
    }
}
