/*
 * Converts a DocAccessPeriod to a number of hours; every value except Month is read as its own
 * numeric value.
 */
using TalleRex.Core.WebPortal.Dto.Documentation;

namespace TalleRex.Core.WebPortal.Shared.Helpers;

public static class DocumetationHelper
{
    public static int Hours(this DocAccessPeriod period) => period.Hours(DateTime.Now);

    /// <summary>
    /// Month counts the real hours in one calendar month from startDate, e.g. 1 Feb to 1 Mar in a
    /// 28-day year gives 672.
    /// </summary>
    public static int Hours(this DocAccessPeriod period, DateTime startDate) =>
        period != DocAccessPeriod.Month ? (int)period : (int)(startDate.AddMonths(1) - startDate).TotalHours;
}
