/*
 * Pairs a file name with the raw bytes of an exported report.
 */
namespace TalleRex.Core.WebPortal.Dto.Reports;

public class ExportReportData
{
    public string FileName { get; set; }
    public byte[] Bytes { get; set; }
}
