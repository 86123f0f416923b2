/*
 * Gives callers the list of recorded progress logs and, for one log's Guid, the items it contains.
 * Both requests pass straight through to the progress log repository with no filtering or caching.
 */
using System;
using System.Collections.Generic;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Repositories;

namespace VALMEBEX.Update.Models
{
    public class HistoryModel : IHistoryModel
    {
        private readonly IProgressLogRepository progressLogRepository;

        public HistoryModel(IProgressLogRepository progressLogRepository)
        {
            this.progressLogRepository = progressLogRepository;
        }

        public IEnumerable<ProgressLog> GetAllProgressLogs()
        {
            return progressLogRepository.GetAllProgressLogs();
        }

        public IEnumerable<ProgressLogItem> GetProgressLogItems(Guid progressLogId)
        {
            return progressLogRepository.GetProgressLogItems(progressLogId);
        }
    }
}
