/*
 * Splits overusage summary rows into a disk space list and a bandwidth list.
 */
namespace TalleRex.Core.WebPortal.Dto.Reports;

public class OverusageSummaryReportUi
{
    public OverusageRowUi[] DiskspaceOverusageRows { get; set; }
    public OverusageRowUi[] BandwidthOverusageRows { get; set; }
}
