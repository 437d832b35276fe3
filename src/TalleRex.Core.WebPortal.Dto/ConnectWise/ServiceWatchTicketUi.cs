namespace TalleRex.Core.WebPortal.Dto.ConnectWise;

/// <summary>
/// A ticket behind a service watch figure; IsExceeded marks one past the figure's limit.
/// </summary>
public class ServiceWatchTicketUi
{
    public string TicketId { get; set; } = string.Empty;
    public string Summary { get; set; } = string.Empty;
    public string Priority { get; set; } = string.Empty;
    public string Status { get; set; } = string.Empty;
    public string Contact { get; set; } = string.Empty;
    public string Company { get; set; } = string.Empty;
    public string Board { get; set; } = string.Empty;
    public string DateEntered { get; set; } = string.Empty;
    public int AgeDays { get; set; }
    public bool IsExceeded { get; set; }
}
