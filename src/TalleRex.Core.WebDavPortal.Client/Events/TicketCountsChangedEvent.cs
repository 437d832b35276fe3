namespace TalleRex.Core.WebDavPortal.Client.Events;

/// <summary>
/// The number of open tickets and how many of them are critical.
/// </summary>
public class TicketCountsChangedEvent
{
    /// <summary>
    /// Critical is counted within Open.
    /// </summary>
    public int Open { get; set; }

    public int Critical { get; set; }
}
