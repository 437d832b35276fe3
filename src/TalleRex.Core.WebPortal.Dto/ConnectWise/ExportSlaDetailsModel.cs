namespace TalleRex.Core.WebPortal.Dto.ConnectWise;

/// <summary>
/// The SLA tickets to export to Excel: those of an owner and ticket type in the date range.
/// </summary>
public class ExportSlaDetailsModel
{
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
    public string? Owner { get; set; }
    public string? Type { get; set; }
}
