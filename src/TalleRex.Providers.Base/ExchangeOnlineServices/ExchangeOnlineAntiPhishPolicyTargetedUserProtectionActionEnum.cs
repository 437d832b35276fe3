namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The TargetedUserProtectionAction values of an anti-phishing policy, named as the cmdlets read and write them.
/// </summary>
public enum ExchangeOnlineAntiPhishPolicyTargetedUserProtectionActionEnum
{
    NoAction,
    BccMessage,
    Delete,
    MoveToJmf,
    Quarantine,
    Redirect,
}
