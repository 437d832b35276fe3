namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The values of the sensitivity an inbox rule tests or sets, sent to the cmdlet by member name; no caller names a member yet.
/// </summary>
public enum ExchangeOnlineMailboxRuleSensitivity
{

}
