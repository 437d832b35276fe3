namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// NotifySender of New/Set-TransportRule.
/// </summary>
public enum ExchangeTransportRuleNotifySenderEnum
{
    NotifyOnly,
    RejectMessage,
    RejectUnlessFalsePositiveOverride,
    RejectUnlessSilentOverride,
    RejectUnlessExplicitOverride
}
