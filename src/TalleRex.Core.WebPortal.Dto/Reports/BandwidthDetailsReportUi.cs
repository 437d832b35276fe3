/*
 * Bandwidth report with a total and per-resource rows; each row holds received, sent and total
 * traffic in both bytes and megabytes, filled separately since nothing here converts one to the
 * other.
 */
namespace TalleRex.Core.WebPortal.Dto.Reports;

public class BandwidthDetailsReportRowUi
{
    public string Resource { get; set; } = "";
    public long BytesTotal { get; set; }
    public long MegaBytesTotal { get; set; }
    public long BytesReceived { get; set; }
    public long MegaBytesReceived { get; set; }
    public long BytesSent { get; set; }
    public long MegaBytesSent { get; set; }
}

public class BandwidthDetailsReportUi
{
    public long BandwidthTotal { get; set; }
    public BandwidthDetailsReportRowUi[] Rows { get; set; }
}
