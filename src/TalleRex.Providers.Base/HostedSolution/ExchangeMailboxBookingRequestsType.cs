namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// How a resource mailbox answers booking requests: the AutomateProcessing setting of Exchange's calendar
/// processing (None, AutoUpdate: tentative until a delegate decides, AutoAccept).
/// </summary>
public enum ExchangeMailboxBookingRequestsType
{
    None,
    AutoUpdate,
    AutoAccept
}
