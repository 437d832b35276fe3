/*
 * Disk space report with a total and per-resource rows, each row giving the space both as a plain
 * value and in bytes.
 */
namespace TalleRex.Core.WebPortal.Dto.Reports;

public class DiskSpaceDetailsReportRowUi
{
    public string Resource { get; set; } = "";
    public long Diskspace { get; set; }
    public long DiskspaceBytes { get; set; }
}

public class DiskSpaceDetailsReportUi
{
    public long DiskSpaceTotal { get; set; }
    public DiskSpaceDetailsReportRowUi[] Rows { get; set; }
}
