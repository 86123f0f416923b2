/*
 * Runs every IPrerequisite the service locator returns, in ascending Order, and reports the
 * outcome as a boolean, as the first failing result, or as every failing result. Warnings can be
 * passed over, and prerequisites can be left out by tag. Each public check reloads the list into
 * the prerequisites field. GetFailureReportlet reads that field again to count warnings, so it
 * depends on a check having run first, which CheckWithFailureReportlet ensures. The failures are
 * then folded into short text that fits within maxLines.
 */
using System.Linq;
using System.Collections.Generic;
using VALMEBEX.Update.Common.Framework;
using VALMEBEX.Update.Prerequisites;
using VALMEBEX.Update.Common.Framework.I18N;

namespace VALMEBEX.Update.Utilities
{
    public class CheckPrerequisites : ICheckPrerequisites
    {
        private readonly IServiceLocator locator;
        /// <summary>
        /// Holds the list from the most recent check, already filtered by any excludes, and is
        /// reused by GetFailureReportlet.
        /// </summary>
        private List<IPrerequisite> prerequisites;

        protected I18NProperties I18N { get { return I18NProperties.Instance; } }

        public CheckPrerequisites(IServiceLocator locator)
        {
            this.locator = locator;
        }

        public bool CheckIfAllAreMet(bool ignoreWarnings = false)
        {
            prerequisites = locator.GetAll<IPrerequisite>().OrderBy(x => x.Order).ToList();
            // TrueForAll stops at the first prerequisite that fails, so later ones are not
            // checked.
            return prerequisites.TrueForAll(x => x.Check(ignoreWarnings));
        }

        public PrerequisiteResult CheckIfAnyFailsWithMessage(bool ignoreWarnings = false)
        {
            prerequisites = locator.GetAll<IPrerequisite>().OrderBy(x => x.Order).ToList();
            // Select is lazy, so checks run only up to the first failing result. When nothing
            // fails, the default PrerequisiteResult is returned.
            return prerequisites.Select(prerequisite => prerequisite.CheckIfFailsWithMessage())
                .FirstOrDefault(result => result.Result == CheckResult.Error ||
                                          (!ignoreWarnings && result.Result == CheckResult.Warning));
        }

        public List<PrerequisiteResult> CheckAllWithMessages(bool ignoreWarnings = false)
        {
            prerequisites = locator.GetAll<IPrerequisite>().OrderBy(x => x.Order).ToList();
            return prerequisites.Select(prerequisite => prerequisite.CheckIfFailsWithMessage())
                .Where(result => result.Result == CheckResult.Error ||
                                 (!ignoreWarnings && result.Result == CheckResult.Warning))
                .ToList();
        }

        public List<PrerequisiteResult> CheckAllWithMessages(List<FilterTag> excludes, bool ignoreWarnings = false)
        {
            // Ordering happens before the exclude filter, so kept prerequisites stay in Order. The
            // excludes list must not be null.
            prerequisites = locator.GetAll<IPrerequisite>()
                .OrderBy(x => x.Order).Where(x => !excludes.Contains(x.Tag)).ToList();
            return prerequisites.Select(prerequisite => prerequisite.CheckIfFailsWithMessage())
                .Where(result => result.Result == CheckResult.Error ||
                                 (!ignoreWarnings && result.Result == CheckResult.Warning))
                .ToList();
        }

        public string CheckWithFailureReportlet(int maxLines, bool ignoreWarnings = false, params FilterTag[] excludes)
        {
            // A null or empty excludes array goes to the unfiltered overload.
            var failures = excludes != null && excludes.Any() ?
                CheckAllWithMessages(excludes.ToList(), ignoreWarnings) :
                CheckAllWithMessages(ignoreWarnings);
            return GetFailureReportlet(maxLines, failures.Select(failure => failure.Message).ToList(), ignoreWarnings);
        }

        private string GetFailureReportlet(int maxLines, List<string> failures, bool reportWarningCount)
        {
            // Warnings are counted only when they are ignored, because otherwise they are already
            // among the failures. Counting runs every check a second time.
            var warnings = reportWarningCount ? prerequisites
                .Select(prerequisite => prerequisite.CheckIfFailsWithMessage())
                .Count(result => result.Result == CheckResult.Warning) : 0;
            // Returns null when nothing failed, even if warnings were counted.
            if (!failures.Any())
            {
                return null;
            }
            if (maxLines > 2)
            {
                if (warnings > 0)
                {
                    // One line is kept for the warning count. With maxLines 5, 6 failures and 2
                    // warnings, this shows 3 failures, "... 3", then the warning line. With 4
                    // failures or fewer, it shows all of them plus the warning line.
                    return failures.Count <= (maxLines - 1) ?
                        string.Format("{0}\n{1}",
                            string.Join("\n", failures), I18N.PrerequisiteWarningCount(warnings)) :
                        I18N.PrerequisiteMoreThanOnePrerequisiteFailedWithWarningCountReport(
                            string.Join("\n", failures.GetRange(0, maxLines - 2)),
                            string.Format("\n ... {0}", (failures.Count - maxLines + 2)),
                            string.Format("{0}\n", I18N.PrerequisiteWarningCount(warnings))
                        );
                }
                else // no warnings
                {
                    // With maxLines 5 and 7 failures, this shows the first 4 failures and "... 3".
                    return failures.Count() <= maxLines ? string.Join("\n", failures) :
                        I18N.PrerequisiteMoreThanOnePrerequisiteFailedAndMore(
                            string.Join("\n", failures.GetRange(0, maxLines - 1)),
                            string.Format("\n ... {0}", (failures.Count - maxLines + 1))
                        );
                }
            }
            else if (maxLines == 2)
            {
                if (warnings > 0)
                {
                    // With two lines, this shows either the single failure or the failure count,
                    // followed by the warning count.
                    return failures.Count <= 1 ?
                        string.Format("{1}\n{0}", I18N.PrerequisiteWarningCount(warnings), failures[0]) :
                        string.Format("{1}\n{0}", I18N.PrerequisiteWarningCount(warnings), I18N.PrerequisiteFailureCount(failures.Count));
                }
                else // no warnings
                {
                    // With up to two failures, all are shown. With more, it shows the first
                    // failure and "... n-1".
                    return failures.Count() <= maxLines ? string.Join("\n", failures) :
                        I18N.PrerequisiteMoreThanOnePrerequisiteFailedAndMore(string.Join("\n", new[] { failures[0] }),
                            string.Format("\n ... {0}", (failures.Count - 1)));
                }
            }
            else // no maxLines
            {
                if (warnings > 0)
                {
                    // For maxLines below 2, this is one line holding the failure count and the
                    // warning count.
                    return string.Format("{1}, {0}", I18N.PrerequisiteWarningCount(warnings), I18N.PrerequisiteFailureCount(failures.Count));
                }
                else // no warnings
                {
                    // With maxLines 1 and 3 failures, this shows the first failure and a remaining
                    // count of 2. With maxLines 0, the list is empty and the count covers every
                    // failure.
                    return failures.Count() <= maxLines ? string.Join("\n", failures) :
                        I18N.PrerequisiteMoreThanOnePrerequisiteFailedAndMore(string.Join("\n", failures.GetRange(0, maxLines)), (failures.Count - maxLines));
                }
            }
        }
    }
}
