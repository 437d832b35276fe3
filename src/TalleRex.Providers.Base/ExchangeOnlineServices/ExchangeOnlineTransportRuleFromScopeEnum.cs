namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public enum ExchangeOnlineTransportRuleFromScopeEnum
{
    InOrganization,
    NotInOrganization
}
