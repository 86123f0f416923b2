/*
 * Records each updater run in the database as one progress log row plus time-stamped item rows,
 * and reads them back. A run begins with StartUpdate or StartExtensions, which insert the log row
 * and its start item and return the new id. Callers pass that id to LogProgress, LogWarning,
 * LogError and finally EndUpdate, which also sets the row's success flag. Every public call opens
 * its own data context from the provider and saves at most once, so the class holds no state
 * between calls beyond the injected provider and clock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using VALMEBEX.Update.Common;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Repositories.Impl;

namespace VALMEBEX.Update.Repositories
{
    public class ProgressLogRepository : IProgressLogRepository
    {
        private readonly IDataContextProvider dataContextProvider;
        /// <summary>
        /// Supplies both the log's Started time and every item's Time, so the order of logs and
        /// items comes from this clock and not from the database.
        /// </summary>
        private readonly IClock clock;

        public ProgressLogRepository(IDataContextProvider dataContextProvider, IClock clock)
        {
            this.dataContextProvider = dataContextProvider;
            this.clock = clock;
        }

        /// <summary>
        /// Adds the log row and its start item to one data context and saves both with a single
        /// SaveChanges. A null version is stored as null, which is what extension runs pass.
        /// </summary>
        private Guid LogStart(Version version, string text, bool isManual, UpdaterAction updaterAction)
        {
            DebugLogger.Log(text);
            using (FmUpdateDataContext db = this.dataContextProvider.GetNewDataContext())
            {
                var progressLogId = Guid.NewGuid();

                db.ProgressLog.AddObject(new ProgressLogEntity
                {
                    Id = progressLogId,
                    Version = (version != null) ? version.ToString() : null,
                    Started = this.clock.Now,
                    IsManualUpdate = isManual,
                    Action = (int)updaterAction,
                });

                AddLogItem(db, progressLogId, text, TypeToStatus(ProgressLogItem.ProgressLogItemType.Start));
                db.SaveChanges();

                return progressLogId;
            }
        }

        public Guid StartUpdate(Version version, string text, bool isManual, UpdaterAction updaterAction)
        {
            return LogStart(version, text, isManual, updaterAction);
        }

        public Guid StartExtensions(string text, bool isManual)
        {
            // Extension runs store no version and use the UninstallExtensions action, which
            // GetLastSuccessfulUpdateDateTime leaves out.
            return LogStart(null, text, isManual, UpdaterAction.UninstallExtensions);
        }
        
        public void LogProgress(Guid progressLogId, string progressText)
        {
            SaveProgressItem(progressLogId, progressText, ProgressLogItem.ProgressLogItemType.Progress);
        }

        public void LogError(Guid progressLogId, string error)
        {
            SaveProgressItem(progressLogId, error, ProgressLogItem.ProgressLogItemType.Error);
        }

        public void LogWarning(Guid progressLogId, string warning)
        {
            SaveProgressItem(progressLogId, warning, ProgressLogItem.ProgressLogItemType.Warning);
        }

        public void EndUpdate(Guid progressLogId, string text, bool success)
        {
            // EndUpdate is the only caller that sets the success flag. A run that never reaches it
            // keeps whatever Success the entity starts with, since LogStart does not set it.
            SaveProgressItem(progressLogId, text, ProgressLogItem.ProgressLogItemType.End, true, success);
        }

        public ILastSuccessfulUpdateInfo GetLastSuccessfulUpdateDateTime()
        {
            using (FmUpdateDataContext db = this.dataContextProvider.GetNewDataContext())
            {
                // Takes the most recently started log whose Success is true, skipping
                // UninstallExtensions and ConfigureFMView runs. It returns null when no such log
                // exists.
                var lastUpdate =
                    db.ProgressLog.Where(log => log.Success.HasValue && log.Success.Value &&
                                                log.Action != (int)UpdaterAction.UninstallExtensions &&
                                                log.Action != (int)UpdaterAction.ConfigureFMView)
                        .OrderByDescending(log => log.Started)
                        .FirstOrDefault();

                // The stored version string is parsed back into a Version, so "2.1.0" becomes
                // Version 2.1.0.
                return lastUpdate == null ? null : new LastSuccessfulUpdateInfo
                {
                    UpdatedOn = lastUpdate.Started,
                    UpdatedToVersion = new Version(lastUpdate.Version)
                };
            }
        }

        /// <summary>
        /// Changes only the tracked entity; the caller's SaveChanges persists it. An id with no
        /// matching row is ignored without error.
        /// </summary>
        private void SetSuccessFlag(FmUpdateDataContext db, Guid progressLogId, bool success)
        {
            var log = db.ProgressLog
                .Where(l => l.Id == progressLogId)
                .FirstOrDefault();

            if (log != null)
            {
                log.Success = success;
            }
        }

        /// <summary>
        /// Writes one item for the given log id. When setSucessFlag is true, the log's Success is
        /// updated in the same save. The id is not checked against existing logs before the item is
        /// added.
        /// </summary>
        private void SaveProgressItem(Guid progressLogId, string progressText, ProgressLogItem.ProgressLogItemType type,
            bool setSucessFlag = false,
            bool sucess = false)
        {
            DebugLogger.Log(progressText);
            using (FmUpdateDataContext db = this.dataContextProvider.GetNewDataContext())
            {
                if (setSucessFlag)
                {
                    SetSuccessFlag(db, progressLogId, sucess);
                }

                AddLogItem(db, progressLogId, progressText, TypeToStatus(type));
                db.SaveChanges();
            }
        }

        public IEnumerable<ProgressLog> GetAllProgressLogs()
        {
            using (FmUpdateDataContext db = this.dataContextProvider.GetNewDataContext())
            {
                // ToList runs the query while the context is still open. The Select after it is
                // lazy and maps the in-memory list after the context is disposed, so the ToList
                // must stay before it. The stored Action int is cast back to UpdaterAction.
                return db.ProgressLog.OrderByDescending(l => l.Started).ToList().Select(l => new ProgressLog
                {
                    Id = l.Id,
                    Version = l.Version != null ? new Version(l.Version) : null,
                    Started = l.Started,
                    Success = l.Success,
                    IsManualUpdate = l.IsManualUpdate,
                    Action = (UpdaterAction)l.Action,
                });
            }
        }

        public IEnumerable<ProgressLogItem> GetProgressLogItems(Guid progressLogId)
        {
            using (var db = this.dataContextProvider.GetNewDataContext())
            {
                // Returns one log's items oldest first, and ToList comes before Select for the
                // same reason as above. An unknown stored status makes StatusToType throw when the
                // caller enumerates the result, not here.
                return db.ProgressLogItems
                    .Where(entity => entity.ProgressLogId == progressLogId)
                    .OrderBy(entity => entity.Time)
                    .ToList()
                    .Select(entity => new ProgressLogItem
                    {
                        Id = entity.Id,
                        ProgressLogId = entity.ProgressLogId,
                        Text = entity.Text,
                        Time = entity.Time,
                        Status = StatusToType(entity.Status),
                    });
            }
        }

        /// <summary>
        /// Only queues the new item; it is written when the caller calls SaveChanges.
        /// </summary>
        private void AddLogItem(FmUpdateDataContext db, Guid progressLogId, string text, string status)
        {
            db.ProgressLogItems.AddObject(new ProgressLogItemEntity 
            {
                Id = Guid.NewGuid(),
                ProgressLogId = progressLogId,
                Status = status,
                Text = text,
                Time = this.clock.Now
            });
        }

        /// <summary>
        /// Maps each type to a one-letter code stored in the database. End uses "X" because "E" is
        /// taken by Error. This method must stay the exact inverse of StatusToType: Warning becomes
        /// "W", which reads back as Warning.
        /// </summary>
        private static string TypeToStatus(ProgressLogItem.ProgressLogItemType type)
        {
            switch (type)
            {
                case ProgressLogItem.ProgressLogItemType.Start:
                    return "S";
                case ProgressLogItem.ProgressLogItemType.End:
                    return "X";
                case ProgressLogItem.ProgressLogItemType.Progress:
                    return "P";
                case ProgressLogItem.ProgressLogItemType.Warning:
                    return "W";
                case ProgressLogItem.ProgressLogItemType.Error:
                    return "E";
                default:
                    throw new ArgumentException(string.Format("Unknown progress log type: [{0}]", type));
            }
        }

        /// <summary>
        /// Reverses TypeToStatus. Any other stored value, including null, reaches the default
        /// branch and throws ArgumentException.
        /// </summary>
        private static ProgressLogItem.ProgressLogItemType StatusToType(string status)
        {
            switch (status)
            {
                case "S":
                    return ProgressLogItem.ProgressLogItemType.Start;
                case "X":
                    return ProgressLogItem.ProgressLogItemType.End;
                case "P":
                    return ProgressLogItem.ProgressLogItemType.Progress;
                case "W":
                    return ProgressLogItem.ProgressLogItemType.Warning;
                case "E":
                    return ProgressLogItem.ProgressLogItemType.Error;
                default:
                    throw new ArgumentException(string.Format("Unknown progress log status: [{0}]", status));
            }
        }
    }
}
