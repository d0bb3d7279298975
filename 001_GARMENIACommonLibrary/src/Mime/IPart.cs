/*
 * Contract for a MIME part exposing its multipart type, headers, line count after headers, and a
 * Compile method that returns a string.
 */
using System.Collections.Generic;

namespace GARMENIA.CommonLibrary.Mime
{
    public interface IPart
    {
        MultipartTypes MultipartType { get; }
        IDictionary<string, string> Headers { get; }
        int LinesAfterHeaders { get; }
        string Compile(bool headers, bool content);
    }
}
