namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;

/// <summary>
/// Written from its callers: the members that the portal pages, server mappers and DTOs name, at the
/// numbers of the provider's ExchangeTransportRuleModeEnum, which WebMapper casts it to and from.
/// </summary>
public enum ExchangeTransportRuleModeEnumUi
{
    Audit,
    AuditAndNotify,
    Enforce,
}
