/*
 * Byte-backed service states; Passive is 0, so it is the default value.
 */
namespace GARMENIA.CommonLibrary.Services
{
    public enum ServiceStatus:byte
    {
        Passive,
        Running,
        Stopped
    }
}
