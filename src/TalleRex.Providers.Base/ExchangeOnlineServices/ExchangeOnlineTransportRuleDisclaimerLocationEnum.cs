namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public enum ExchangeOnlineTransportRuleDisclaimerLocationEnum
{
    Prepend,
    Append
}
