using TalleRex.EnterpriseServer.Base.TicketBoardRouting;

namespace TalleRex.EnterpriseServer.Code.TicketBoardRouting
{
    public interface IConnectwiseTicketBoardRoutingController
    {
        Task<TicketBoardRoutingPolicy> GetBoardRoutingSettings(int userId);
        Task AddRule(int userId, RoutingRule rule);
        Task UpdateRule(int userId, RoutingRule rule);
        Task DeleteRule(int userId, int ruleId);
    }
}
