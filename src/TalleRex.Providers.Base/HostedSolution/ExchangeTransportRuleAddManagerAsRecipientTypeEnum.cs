namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// AddManagerAsRecipientType of New/Set-TransportRule.
/// </summary>
public enum ExchangeTransportRuleAddManagerAsRecipientTypeEnum
{
    To,
    Cc,
    Bcc,
    Redirect
}
