/*
 * Manages one weekly Windows Task Scheduler entry that launches the update console application.
 * CreateSchedule first clears any earlier entry through RemoveSchedule. It then builds a weekly
 * trigger from a ScheduleInfo day and time and registers the task under LocalSystem, inside a
 * folder when the scheduler supports version 1.2 or later. GetUpdateSchedule reads that trigger
 * back. Days move between DayOfWeek and the scheduler's flag enum by matching enum names.
 */
namespace VALMEBEX.Update.Utilities
{
    using System;
    using System.IO;
    using System.Text.RegularExpressions;
    using VALMEBEX.Update.Common.DataObjects;
    using VALMEBEX.Update.Common.Framework;
    using VALMEBEX.Update.Common.Utilities;
    using Microsoft.Win32.TaskScheduler;

    public class ScheduleManager : IScheduleManager
    {
        private readonly IClock clock;

        private readonly IPath path;

        public ScheduleManager(IClock clock, IPath path)
        {
            this.clock = clock;
            this.path = path;
        }

        public void CreateSchedule(ScheduleInfo scheduleInfo)
        {
            RemoveSchedule();
            using (var service = new TaskService())
            {
                var supportedVersion = service.HighestSupportedVersion;
                var updateVersion = new Version(1, 2);
                // Scheduler version 1.2 or higher selects the branch that registers inside a
                // dedicated folder; lower versions use the root folder.
                var win7 = supportedVersion >= updateVersion;
                var task = service.NewTask();
                task.RegistrationInfo.Author = "Alvitia";
                task.RegistrationInfo.Description = "VALMEBEX Automatic Updater";
                task.Settings.Enabled = true;
                task.Settings.Hidden = false;
                task.Settings.RunOnlyIfIdle = false;
                task.Settings.RunOnlyIfNetworkAvailable = true;

                var today = clock.Now;
                var startDate = new DateTime(
                    today.Year, 
                    today.Month, 
                    today.Day, 
                    scheduleInfo.UpdateTime.Hours, 
                    scheduleInfo.UpdateTime.Minutes, 
                    scheduleInfo.UpdateTime.Seconds);
                // Moves the start to the next matching weekday: today Wednesday (3) with desired
                // Monday (1) gives (7-3+1)%7 = 5 days; the same weekday adds 0.
                startDate = startDate.AddDays(ScheduleManager.DaysToAdd(today.DayOfWeek, scheduleInfo.UpdateDay));
                var triggers = task.Triggers;
                // The Sunday given to the constructor is overwritten by DaysOfWeek, which is
                // mapped by name from the requested day; the one-hour random delay spreads run
                // times.
                var trigger = new WeeklyTrigger(DaysOfTheWeek.Sunday, 1)
                    {
                        DaysOfWeek = this.ConvertToAndFromDayOfWeek<DaysOfTheWeek, DayOfWeek>(scheduleInfo.UpdateDay),
                        Enabled = true,
                        StartBoundary = startDate,
                        RandomDelay = new TimeSpan(1, 0, 0)
                    };
                triggers.Add(trigger);
                string exeLocation = System.Reflection.Assembly.GetExecutingAssembly().Location;
                string directory = this.path.GetDirectoryName(exeLocation);

                // The console app is expected in a sibling folder of the directory holding this
                // assembly.
                var parentDir = Directory.GetParent(directory);
                string execPath = this.path.Combine(parentDir.FullName, "VALMEBEX.Update.ConsoleApp", "VALMEBEX.Update.ConsoleApp.exe");
                string execWorkingDirectory = this.path.Combine(parentDir.FullName, "VALMEBEX.Update.ConsoleApp");
                task.Actions.Add(new ExecAction(execPath, null, execWorkingDirectory));

                // Resolves the LocalSystem account name from its well-known SID, so the name
                // matches the machine's language.
                string systemUserId = new System.Security.Principal.SecurityIdentifier(
                    System.Security.Principal.WellKnownSidType.LocalSystemSid, null)
                        .Translate(typeof(System.Security.Principal.NTAccount)).Value;

                if (win7)
                {
                    task.Principal.RunLevel = TaskRunLevel.Highest;
                    var folder = service.RootFolder.CreateFolder("Alvitia", (string)null);
                    folder.RegisterTaskDefinition("FmUpdater", task, TaskCreation.CreateOrUpdate, systemUserId, password: null, logonType: TaskLogonType.ServiceAccount);
                }
                else
                {
                    task.Principal.LogonType = TaskLogonType.ServiceAccount;
                    task.Settings.RunOnlyIfLoggedOn = false;
                    task.Principal.UserId = systemUserId;
                    service.RootFolder.RegisterTaskDefinition("FmUpdater", task);
                }
            }
        }

        public void RemoveSchedule()
        {
            using (var service = new TaskService())
            {
                try
                {
                     // Win7 - delete the task folder and task
                    var folder = service.GetFolder("Alvitia");
                    // Any failure in this block, such as a missing folder, drops to the
                    // root-folder path below.
                    folder.DeleteTask("FmUpdater");
                    service.RootFolder.DeleteFolder("Alvitia");
                }
                catch (Exception)
                {
                    // Win XP - delete the task
                    var tasks = service.RootFolder.GetTasks(new Regex(@"FmUpdater"));
                    // The pattern matches any root task whose name contains FmUpdater, but only
                    // the exact name is deleted.
                    if (tasks.Count > 0)
                    {
                        service.RootFolder.DeleteTask("FmUpdater");
                    }
                }
            }
        }

        public ScheduleInfo GetUpdateSchedule()
        {
            ScheduleInfo scheduleInfo = null;

            using (var service = new TaskService())
            {
                // The second argument searches subfolders too, so both registration layouts are
                // found.
                var task = service.FindTask("FmUpdater", true);
                if (task != null)
                {
                    // Only a definition with exactly one weekly trigger is read back; anything
                    // else returns null.
                    if ((task.Definition.Triggers.Count == 1)
                        && (task.Definition.Triggers[0].TriggerType == TaskTriggerType.Weekly))
                    {
                        DateTime date = task.Definition.Triggers[0].StartBoundary;
                        var days = ((WeeklyTrigger)task.Definition.Triggers[0]).DaysOfWeek;
                        // Clearing the lowest set bit leaves a non-zero value when more than one
                        // day flag is set; e.g. Monday|Wednesday = 2|8 = 10, and 10 & 9 = 8, so
                        // the day falls back to Sunday.
                        if ((days & (days - 1)) != 0)
                        {
                            days = DaysOfTheWeek.Sunday;
                        }

                        scheduleInfo = new ScheduleInfo
                            {
                                UpdateTime = new TimeSpan(date.Hour, date.Minute, date.Second),
                                UpdateDay = this.ConvertToAndFromDayOfWeek<DayOfWeek, DaysOfTheWeek>(days)
                            };

                        return scheduleInfo;
                    }
                }

                return null;
            }
        }

        public static int DaysToAdd(
            DayOfWeek current, 
            DayOfWeek desired)
        {
            // Relies on DayOfWeek numbering Sunday as 0 through Saturday as 6; adding 7 keeps the
            // sum non-negative, so the result is 0 to 6.
            var currentDay = (int)current;
            var desiredDay = (int)desired;

            var daysToAdd = (7 - currentDay + desiredDay) % 7;
            return daysToAdd;
        }

        private T ConvertToAndFromDayOfWeek<T, U>(U day) where T : struct
        {
            T dayOfWeek;
            // Maps by name, e.g. DayOfWeek.Monday to the Monday flag; an unmatched name returns
            // default(T), which is Sunday for DayOfWeek.
            if (!Enum.TryParse<T>(day.ToString(), out dayOfWeek))
            {
                return default(T);
            }

            return dayOfWeek;
        }
    }
}
