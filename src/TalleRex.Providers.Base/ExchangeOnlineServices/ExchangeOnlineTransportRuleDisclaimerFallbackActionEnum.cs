namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public enum ExchangeOnlineTransportRuleDisclaimerFallbackActionEnum
{
    Wrap,
    Ignore,
    Reject
}
