namespace TalleRex.Providers.Base.ExchangeOnlineServices;

/// <summary>
/// The MailboxIntelligenceProtectionAction values of an anti-phishing policy, named as the cmdlets read and write them.
/// </summary>
public enum ExchangeOnlineAntiPhishPolicyMailboxIntelligenceProtectionActionEnum
{
    NoAction,
    BccMessage,
    Delete,
    MoveToJmf,
    Quarantine,
    Redirect,
}
