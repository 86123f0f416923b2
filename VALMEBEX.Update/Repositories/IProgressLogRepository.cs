/*
 * Stores update progress logs. StartUpdate and StartExtensions each return a Guid. LogProgress,
 * LogError, LogWarning and EndUpdate take that Guid as progressLogId to add entries to the log and
 * close it. GetProgressLogItems takes the same Guid to read the entries back.
 */
using System;
using System.Collections.Generic;
using VALMEBEX.Update.Common.DataObjects;

namespace VALMEBEX.Update.Repositories
{
  public interface IProgressLogRepository
  {
    Guid StartUpdate(Version version, string text, bool isManual, UpdaterAction updaterAction);
    void LogProgress(Guid progressLogId, string progressText);
    void LogError(Guid progressLogId, string error);
    void LogWarning(Guid progressLogId, string warning);
    void EndUpdate(Guid progressLogId, string text, bool success);
    IEnumerable<ProgressLog> GetAllProgressLogs();
    IEnumerable<ProgressLogItem> GetProgressLogItems(Guid progressLogId);
    ILastSuccessfulUpdateInfo GetLastSuccessfulUpdateDateTime();
    Guid StartExtensions(string text, bool isManual);
  }
}
