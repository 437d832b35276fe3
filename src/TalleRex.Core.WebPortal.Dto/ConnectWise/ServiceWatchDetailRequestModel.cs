namespace TalleRex.Core.WebPortal.Dto.ConnectWise;

/// <summary>
/// A page of the tickets behind a service watch figure (missed, follow-ups, old tickets) of an owner in
/// the date range; FollowUpThreshold and OldTicketAgeDays are the limits the figure was counted with.
/// </summary>
public class ServiceWatchDetailRequestModel
{
    public DateTime DateFrom { get; set; }
    public DateTime DateTo { get; set; }
    public int Page { get; set; }
    public int PageSize { get; set; }
    public string Owner { get; set; }
    public int FollowUpThreshold { get; set; }
    public int OldTicketAgeDays { get; set; }
}
