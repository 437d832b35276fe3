/*
 * Comparison operator: Equal is 0 and the default, and NotEqual is 1.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

public enum ExchangeOnlineTransportRuleAdComparisonOperator
{
    Equal = 0,
    NotEqual = 1
}
