namespace TalleRex.Core.WebPortal.Dto.ConnectWise;

/// <summary>
/// A page of the SLA tickets of an owner and ticket type: either the given TicketIds (already sliced to
/// the page) or, without ids, those of the DateFrom..DateTo range.
/// </summary>
public class SlaTicketDetailsRequestModel
{
    public int Page { get; set; }
    public int PageSize { get; set; }
    public string? Owner { get; set; }
    public string? Type { get; set; }
    public IList<int>? TicketIds { get; set; }
    public DateTime? DateFrom { get; set; }
    public DateTime? DateTo { get; set; }
}
