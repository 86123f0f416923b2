using System;

namespace VALMEBEX.Update.Common.Framework.Models
{
    /// <summary>
    /// One progress report: main and sub text, and whether it replaces the last line shown.
    /// </summary>
    public class ProgressReportInfo : EventArgs
    {
        public ProgressReportInfo(string mainText, string subText, bool replaceLast)
        {
            MainText = mainText;
            SubText = subText;
            ReplaceLast = replaceLast;
        }

        public string MainText { get; private set; }

        public string SubText { get; private set; }

        public bool ReplaceLast { get; private set; }
    }
}
