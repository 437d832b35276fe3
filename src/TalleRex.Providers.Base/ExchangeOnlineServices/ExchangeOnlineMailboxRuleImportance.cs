namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The values of the importance an inbox rule tests or sets, sent to the cmdlet by member name (New-/Set-InboxRule) and read back by name: the cmdlet's values, as the portal's MailboxrRuleImportanceUi has them.
/// </summary>
public enum ExchangeOnlineMailboxRuleImportance
{
    Low,
    Normal,
    High
}
