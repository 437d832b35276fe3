/*
 * Holds the lowest and highest rule priority and the rule count, unvalidated.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;

public class ExchangeTransportRuleMinMaxPriorityUi
{
    public int MinPriority { get; set; }
    public int MaxPriority { get; set; }
    public int TransportRulesCount { get; set; }
}
