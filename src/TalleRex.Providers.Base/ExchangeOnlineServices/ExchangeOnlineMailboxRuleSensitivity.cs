namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The values of the sensitivity an inbox rule tests or sets, sent to the cmdlet by member name (New-/Set-InboxRule) and read back by name: the cmdlet's values, as the portal's MailboxrRuleSensitivityUi has them.
/// </summary>
public enum ExchangeOnlineMailboxRuleSensitivity
{
    Normal,
    Personal,
    Private,
    CompanyConfidential
}
