/*
 * Reads every stored progress log and, given a log's Guid, the items that belong to that log.
 */
using System;
using System.Collections.Generic;
using VALMEBEX.Update.Common.DataObjects;

namespace VALMEBEX.Update.Common.Framework.Models
{
    public interface IHistoryModel
    {
        IEnumerable<ProgressLog> GetAllProgressLogs();

        IEnumerable<ProgressLogItem> GetProgressLogItems(Guid progressLogId);
    }
}
