/*
 * Relationship: Manager is 0 and the default, and DirectReport is 1.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

public enum ExchangeOnlineTransportRuleSenderManagementRelationship
{
    Manager = 0,
    DirectReport = 1
}
