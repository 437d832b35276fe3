/*
 * Counts unresolved incidents and incidents at high, medium and low severity, each as a long.
 */
namespace TalleRex.Core.WebPortal.Dto.Reports;

public sealed class IncidentsCountModelUi
{
    public long UnresolvedCount { get; set; }
    public long HighSeverityCount { get; set; }
    public long MediumSeverityCount { get; set; }
    public long LowSeverityCount { get; set; }
}
