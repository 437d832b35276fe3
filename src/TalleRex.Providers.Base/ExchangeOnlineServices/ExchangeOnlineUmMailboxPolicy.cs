namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// A unified messaging mailbox policy of the tenant (Get-UMMailboxPolicy), offered for a mailbox's features.
/// </summary>
public class ExchangeOnlineUmMailboxPolicy
{
    public string Id { get; set; }
    public ExchangeOnlineUmDialPlan UmDialPlan { get; set; }
}
