/*
 * Overridable policy that holds an ordered list of routing rules, empty on construction.
 */
namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TicketBoardRouting
{
    public class TicketBoardRoutingPolicyUi : PolicyUiBase
    {
        public List<RoutingRuleUi> RoutingRules { get; set; } = [];
    }
}
