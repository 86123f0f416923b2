/*
 * Checks prerequisites as a set and can return the answer in several shapes: a single boolean, one
 * failing result, all results, all results except those with excluded tags, or a text report.
 */
using System.Collections.Generic;
using VALMEBEX.Update.Prerequisites;

namespace VALMEBEX.Update.Utilities
{
    public interface ICheckPrerequisites
    {
        bool CheckIfAllAreMet(bool ignoreWarnings = false);
        PrerequisiteResult CheckIfAnyFailsWithMessage(bool ignoreWarnings = false);
        List<PrerequisiteResult> CheckAllWithMessages(bool ignoreWarnings = false);
        List<PrerequisiteResult> CheckAllWithMessages(List<FilterTag> excludes, bool ignoreWarnings = false);
        /// <summary>
        /// Because excludes is a params array, callers can list tags inline after ignoreWarnings or
        /// leave them out entirely.
        /// </summary>
        string CheckWithFailureReportlet(int maxLines, bool ignoreWarnings = false, params FilterTag[] excludes);
    }
}
