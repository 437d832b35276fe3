namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;

/// <summary>
/// The members of the providers' ExchangeTransportRuleSentToScopeEnum, in its order: the server's mappers cast the value across.
/// </summary>
public enum ExchangeTransportRuleSentToScopeEnumUi
{
    InOrganization,
    NotInOrganization,
    ExternalPartner,
    ExternalNonPartner
}
