namespace TalleRex.Core.WebDavPortal.Client.Events;

/// <summary>
/// Holds whether the Tickets feature is enabled for the signed-in user.
/// </summary>
public class TicketsFeatureChangedEvent
{
    /// <summary>
    /// Raised when the tickets feature is turned on or off for the signed-in user.
    /// </summary>
    public bool Enabled { get; set; }
}
