namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;

/// <summary>
/// The members of the providers' ExchangeTransportRuleFromScopeEnum, in its order: the server's mappers cast the value across.
/// </summary>
public enum ExchangeTransportRuleFromScopeEnumUi
{
    InOrganization,
    NotInOrganization
}
