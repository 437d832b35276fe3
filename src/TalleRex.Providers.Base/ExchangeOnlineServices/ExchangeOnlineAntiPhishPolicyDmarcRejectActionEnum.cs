namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The DmarcRejectAction values of an anti-phishing policy, named as the cmdlets read and write them.
/// </summary>
public enum ExchangeOnlineAntiPhishPolicyDmarcRejectActionEnum
{
    MoveToJmf,
    Quarantine,
    Reject,
}
