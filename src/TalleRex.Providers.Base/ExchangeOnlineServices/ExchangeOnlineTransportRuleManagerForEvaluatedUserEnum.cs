namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public enum ExchangeOnlineTransportRuleManagerForEvaluatedUserEnum
{
    Sender,
    Recipient
}
