namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public enum ExchangeOnlineTransportRuleAddManagerAsRecipientTypeEnum
{
    To,
    Cc,
    Bcc,
    Redirect
}
