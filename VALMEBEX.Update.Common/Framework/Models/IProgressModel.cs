using System;

namespace VALMEBEX.Update.Common.Framework.Models
{
    /// <summary>
    /// Progress reports of a download, install or extension run; each raises ProgressChanged with a
    /// ProgressReportInfo.
    /// </summary>
    public interface IProgressModel
    {
        event EventHandler ProgressChanged;

        /// <summary>
        /// The version being downloaded, shown in the percentage reports.
        /// </summary>
        string UpdateVersion { get; set; }

        void ReportProgressInPercentage(int value);

        void ReportProgressInSteps(int step, string message, string progressMessage = null);

        void ReportRollbackErrorMessage(string message);

        void ReportErrorMessage(string message);

        void ReportMessage(string message);

        void ReportProgressMessage(string message);
    }
}
