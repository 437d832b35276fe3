namespace TalleRex.Core.WebPortal.Dto.Reports;
public enum ExportReportTypeUi
{
    /// <summary>
    /// Overusage is 0; DiskspaceOverusage is 1 and BandwidthOverusage 2.
    /// </summary>
    Overusage = 0,
    DiskspaceOverusage,
    BandwidthOverusage,
    // Other names the overusage report page uses for the same reports.
    Summary = Overusage,
    Diskspace = DiskspaceOverusage,
    Bandwidth = BandwidthOverusage
}
