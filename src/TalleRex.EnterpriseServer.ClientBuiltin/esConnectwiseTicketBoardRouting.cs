/*
 * Exposes ticket board routing settings and add, update and delete rule operations as awaitable
 * methods. Each method forwards its user id and arguments to one
 * esConnectwiseTicketBoardRoutingController built in the constructor.
 */
namespace TalleRex.EnterpriseServer.ClientBuiltin;

using TalleRex.EnterpriseServer.Base.TicketBoardRouting;
using TalleRex.EnterpriseServer.Code.TicketBoardRouting;
using TalleRex.EnterpriseServer.Controllers;

public class esConnectwiseTicketBoardRouting
{
    readonly esConnectwiseTicketBoardRoutingController _base;

    public esConnectwiseTicketBoardRouting(IConnectwiseTicketBoardRoutingController connectwiseTicketBoardRoutingController)
    {
        _base = new esConnectwiseTicketBoardRoutingController(connectwiseTicketBoardRoutingController);
    }

    public async Task<TicketBoardRoutingPolicy> GetBoardRoutingSettingsAsync(int userId)
    {
        return await _base.GetBoardRoutingSettings(userId);
    }

    /// <summary>
    /// Add, update and delete return no result; an exception from the controller surfaces at the
    /// await.
    /// </summary>
    public async Task AddRuleAsync(int userId, RoutingRule rule)
    {
        await _base.AddRule(userId, rule);
    }

    public async Task UpdateRuleAsync(int userId, RoutingRule rule)
    {
        await _base.UpdateRule(userId, rule);
    }

    public async Task DeleteRuleAsync(int userId, int ruleId)
    {
        await _base.DeleteRule(userId, ruleId);
    }
}
