namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public enum ExchangeOnlineTransportRuleADComparisonOperatorEnum
{
    Equal,
    NotEqual
}
