namespace TalleRex.EnterpriseServer.Base.TicketBoardRouting;

/// <summary>
/// Ticket board routing: routing rule ext (a result of esBotService; no caller reads its members yet).
/// </summary>
public class RoutingRuleExt
{
}
