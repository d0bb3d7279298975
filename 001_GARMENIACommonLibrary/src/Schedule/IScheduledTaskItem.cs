/*
 * Contract for a scheduled task, with a Do action and a Save method that returns int.
 */
namespace GARMENIA.CommonLibrary.Schedule
{
    public interface IScheduledTaskItem
    {
        void Do();
        int Save();
    }
}
