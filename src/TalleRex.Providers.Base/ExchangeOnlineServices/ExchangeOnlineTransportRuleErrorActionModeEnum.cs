namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public enum ExchangeOnlineTransportRuleErrorActionModeEnum
{
    Ignore,
    Defer,
    IgnoreAndContinue,
    BounceBackToSender,
    Block,
    Normal
}
