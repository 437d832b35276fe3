namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The DmarcQuarantineAction values of an anti-phishing policy, named as the cmdlets read and write them.
/// </summary>
public enum ExchangeOnlineAntiPhishPolicyDmarcQuarantineActionEnum
{
    MoveToJmf,
    Quarantine,
}
