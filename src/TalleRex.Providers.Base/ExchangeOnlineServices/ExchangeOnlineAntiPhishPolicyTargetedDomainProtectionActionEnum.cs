namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The TargetedDomainProtectionAction values of an anti-phishing policy, named as the cmdlets read and write them.
/// </summary>
public enum ExchangeOnlineAntiPhishPolicyTargetedDomainProtectionActionEnum
{
    NoAction,
    BccMessage,
    Delete,
    MoveToJmf,
    Quarantine,
    Redirect,
}
