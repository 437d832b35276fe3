/*
 * Sender scope: InOrganization is 0 and the default, and NotInOrganization is 1.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

public enum ExchangeOnlineTransportRuleFromScope
{
    InOrganization = 0,
    NotInOrganization = 1
}
