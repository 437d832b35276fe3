namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The DmarcQuarantineAction values of an anti-phishing policy, named as the cmdlets read and write them.
/// The cmdlet value is read and written by member name; no caller names a member yet.
/// </summary>
public enum ExchangeOnlineAntiPhishPolicyDmarcQuarantineActionEnum
{
}
