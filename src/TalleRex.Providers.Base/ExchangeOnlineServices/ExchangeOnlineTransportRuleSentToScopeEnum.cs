namespace TalleRex.Providers.Base.ExchangeOnlineServices;

public enum ExchangeOnlineTransportRuleSentToScopeEnum
{
    InOrganization,
    NotInOrganization,
    ExternalPartner,
    ExternalNonPartner
}
