/*
 * Recipient scopes numbered 0 to 3; InOrganization is 0 and the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

public enum ExchangeOnlineTransportRuleSentToScope
{
    InOrganization = 0,
    NotInOrganization = 1,
    ExternalPartner = 2,
    ExternalNonPartner = 3
}
