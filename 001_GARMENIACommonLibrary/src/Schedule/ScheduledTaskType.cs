/*
 * Byte-backed schedule kinds: Anniversary is 0 and therefore the default, Daily is 1 and Monthly
 * is 2.
 */
namespace GARMENIA.CommonLibrary.Schedule
{
    public enum ScheduledTaskType:byte
    {
        Anniversary,
        Daily,
        Monthly
    }
}
