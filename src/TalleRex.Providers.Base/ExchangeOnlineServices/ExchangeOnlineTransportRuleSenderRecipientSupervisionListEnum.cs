namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public enum ExchangeOnlineTransportRuleSenderRecipientSupervisionListEnum
{
    Allow,
    Reject
}
