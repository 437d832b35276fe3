namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// Mailbox settings that a mailbox manager may change (stored as text on ExchangeAccounts).
/// </summary>
[Flags]
public enum MailboxManagerActions
{
}
