/*
 * Holds the Task Scheduler folder name, task name and task description strings used for the
 * automatic updater.
 */
namespace VALMEBEX.Update
{
    using System.Diagnostics.CodeAnalysis;

    [ExcludeFromCodeCoverage]
    public static class FmUpdaterConstants
    {
        public const string FmScheduleFolderName = "Alvitia";
        public const string FmScheduleTaskName = "FmUpdater";
        public const string FmScheduleTaskDescription = "VALMEBEX Automatic Updater";
    }
}
