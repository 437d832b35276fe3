namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// ApplyHtmlDisclaimerFallbackAction of New/Set-TransportRule.
/// </summary>
public enum ExchangeTransportRuleDisclaimerFallbackActionEnum
{
    Wrap,
    Ignore,
    Reject
}
