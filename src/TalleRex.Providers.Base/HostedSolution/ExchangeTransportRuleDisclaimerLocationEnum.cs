namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// ApplyHtmlDisclaimerLocation of New/Set-TransportRule.
/// </summary>
public enum ExchangeTransportRuleDisclaimerLocationEnum
{
    Append,
    Prepend
}
