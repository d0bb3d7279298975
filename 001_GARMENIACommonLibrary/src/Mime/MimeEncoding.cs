/*
 * Byte-backed MIME transfer encodings; each Description holds the matching RFC 2045
 * Content-Transfer-Encoding token, such as base64.
 */
using System.ComponentModel;

namespace GARMENIA.CommonLibrary.Mime
{
    public enum MimeEncoding:byte
    {
        [Description("binary")] AsIs,
        [Description("7bit")] Bit7,
        [Description("8bit")] Bit8,
        [Description("quoted-printable")] QuotedPrintable,
        [Description("base64")] Base64
    }
}
