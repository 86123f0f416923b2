/*
 * Contract for creating, removing and reading back the updater's weekly schedule.
 */
namespace VALMEBEX.Update.Utilities
{
    using VALMEBEX.Update.Common.DataObjects;

    public interface IScheduleManager
    {
        void CreateSchedule(ScheduleInfo scheduleInfo);

        void RemoveSchedule();

        ScheduleInfo GetUpdateSchedule();
    }
}
