/*
 * Byte-backed multipart kinds; None is 0, which makes it the default, and Related is 1.
 */
namespace GARMENIA.CommonLibrary.Mime
{
    public enum MultipartTypes:byte
    {
        None,
        Related
    }
}
