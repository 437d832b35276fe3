namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// AutoReplyState of Get/Set-MailboxAutoReplyConfiguration.
/// </summary>
public enum ExchangeOOFState
{
    Disabled,
    Enabled,
    Scheduled
}
