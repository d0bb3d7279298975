/*
 * Holds the stream, form field name, file name and content type for one file upload; the
 * path-based constructors open the file and chain down to the stream constructor.
 */
using System.IO;

namespace Calsabex.UploadHelper
{
    /// <summary>A file to send in a multipart/form-data post.</summary>
    public class UploadFile
    {
        public UploadFile(Stream data, string fieldName, string fileName, string contentType)
        {
            Data = data;
            FieldName = fieldName;
            FileName = fileName;
            ContentType = contentType;
        }

        /// <summary>
        /// Path.GetFileName keeps only the name and drops the directories. The stream that
        /// File.OpenRead opens stays open in Data until it is disposed.
        /// </summary>
        public UploadFile(string fileName, string fieldName, string contentType)
            : this(File.OpenRead(fileName), fieldName, Path.GetFileName(fileName), contentType)
        {
        }

        public UploadFile(string fileName, string fieldName)
            : this(fileName, fieldName, "application/octet-stream")
        {
        }

        public Stream Data { get; set; }

        public string FieldName { get; set; }

        public string FileName { get; set; }

        public string ContentType { get; set; }
    }
}
