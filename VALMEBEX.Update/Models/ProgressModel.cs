/*
 * Turns update progress reports into localized text and raises ProgressChanged with a
 * ProgressReportInfo for each one. Every public report method funnels into RaiseProgressChanged,
 * which passes null as the main text. It also writes the text to the debug log even when no
 * handler is attached. UpdateVersion should be set before percentage reports, because it is placed
 * into that message.
 */
using System;
using System.Globalization;
using VALMEBEX.Update.Common.DataObjects;
using VALMEBEX.Update.Common.Framework.Models;
using VALMEBEX.Update.Common.Utilities;
using VALMEBEX.Update.Common.Framework.I18N;

namespace VALMEBEX.Update.Models
{
    public class ProgressModel : IProgressModel
    {
        public event EventHandler ProgressChanged;
        public string UpdateVersion { get; set; }

        public I18NProperties I18N { get { return I18NProperties.Instance; } }

        public void ReportProgressInPercentage(int value)
        {
            var message = I18N.ProgressDownloadProgressMsg(UpdateVersion, value.ToString(CultureInfo.InvariantCulture));

            // Percentage reports set the replace-last flag, marking each one to replace the
            // previous report rather than add to it. ReportProgressMessage sets the same flag.
            RaiseProgressChanged(null, message, true);
        }

        public void ReportProgressInSteps(int step, string message, string progressMessage)
        {
            // A non-empty progressMessage goes on a new line under the step text. For step 3,
            // message "Copy" and progressMessage "12 files", the result is the localized step
            // line, a newline, then "12 files". An empty or null progressMessage adds nothing.
            var text = string.Format("{0}{1}", I18N.ProgressStepAndMessage(step, message), string.IsNullOrEmpty(progressMessage) ? "" : "\n" + progressMessage);

            RaiseProgressChanged(null, text);
        }

        public void ReportRollbackErrorMessage(string message)
        {
            RaiseProgressChanged(null, I18N.ProgressRollbackReportErrorMessage(message));
        }

        public void ReportErrorMessage(string message)
        {
            RaiseProgressChanged(null, I18N.ProgressDefaultErrorMessage(message));
        }

        public void ReportMessage(string message)
        {
            RaiseProgressChanged(null, message);
        }

        public void ReportProgressMessage(string message)
        {
            RaiseProgressChanged(null, message, true);
        }

        private void RaiseProgressChanged(string mainText, string subText, bool replaceLast = false)
        {
            DebugLogger.Log(subText);
            if (ProgressChanged != null)
            {
                ProgressChanged(this, new ProgressReportInfo(mainText, subText, replaceLast));
            }
        }
    }
}
