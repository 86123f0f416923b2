/*
 * Forwards progress, warning and error messages to IProgressLogRepository under the log id of the
 * run started most recently. StartUpdate or StartExtensions must be called first. Each of them
 * replaces the stored id, and later calls use whichever id is current.
 */
using System;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Repositories;

namespace VALMEBEX.Update.Utilities
{
    internal class ProgressLogger : IProgressLogger
    {
        #region Declarations

        private readonly IProgressLogRepository progressLogRepository;

        /// <summary>
        /// Guid.Empty until a run is started, and that value is passed to the repository if logging
        /// begins earlier.
        /// </summary>
        private Guid currentLogId = Guid.Empty;

        #endregion

        #region Constructor

        public ProgressLogger(IProgressLogRepository progressLogRepository)
        {
            this.progressLogRepository = progressLogRepository;
        }

        #endregion

        #region Methods

        public Guid StartUpdate(Version version, string text, bool isManual, UpdaterAction updaterAction)
        {
            // Stores the repository's new id and returns it in one expression.
            return currentLogId = progressLogRepository.StartUpdate(version, text, isManual, updaterAction);
        }

        public Guid StartExtensions(string text, bool isManual)
        {
            return currentLogId = progressLogRepository.StartExtensions(text, isManual);
        }

        public void LogProgress(string progressText)
        {
            progressLogRepository.LogProgress(currentLogId, progressText);
        }
        public void LogError(string error)
        {
            progressLogRepository.LogError(currentLogId, error);
        }
        public void LogWarning(string warning)
        {
            progressLogRepository.LogWarning(currentLogId, warning);
        }

        public void EndUpdate(string text, bool success)
        {
            progressLogRepository.EndUpdate(currentLogId, text, success);
        }

        #endregion
    }
}
