namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public enum ExchangeOnlineTransportRuleWithImportanceEnum
{
    Low,
    Normal,
    High
}
