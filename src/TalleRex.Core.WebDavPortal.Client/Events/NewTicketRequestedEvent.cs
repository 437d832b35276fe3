namespace TalleRex.Core.WebDavPortal.Client.Events;

/// <summary>
/// Signals that the "New Ticket" action was triggered.
/// </summary>
public class NewTicketRequestedEvent
{
}
