namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The values of the anti-spam policy setting of this name, as the cmdlets read and write them.
/// The cmdlet value is read and written by member name; no caller names a member yet.
/// </summary>
public enum ExchangeOnlineHostedContentFilterPolicySpamActionEnum
{
}
