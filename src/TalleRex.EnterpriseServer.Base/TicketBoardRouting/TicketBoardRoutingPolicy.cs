namespace TalleRex.EnterpriseServer.Base.TicketBoardRouting;

/// <summary>
/// The ticket board routing settings of a user: its routing rules.
/// </summary>
public class TicketBoardRoutingPolicy
{
    public List<RoutingRule> RoutingRules { get; set; } = [];
}
