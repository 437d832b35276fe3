using TalleRex.EnterpriseServer.Base.TicketBoardRouting;
using TalleRex.EnterpriseServer.Code.TicketBoardRouting;

namespace TalleRex.EnterpriseServer.Controllers
{
    public class esConnectwiseTicketBoardRoutingController
    {
        private readonly IConnectwiseTicketBoardRoutingController _connectwiseTicketBoardRoutingController;

        public esConnectwiseTicketBoardRoutingController(IConnectwiseTicketBoardRoutingController connectwiseTicketBoardRoutingController)
        {
            _connectwiseTicketBoardRoutingController = connectwiseTicketBoardRoutingController;
        }

        public Task<TicketBoardRoutingPolicy> GetBoardRoutingSettings(int userId) => _connectwiseTicketBoardRoutingController.GetBoardRoutingSettings(userId);

        public Task AddRule(int userId, RoutingRule rule) => _connectwiseTicketBoardRoutingController.AddRule(userId, rule);

        public Task UpdateRule(int userId, RoutingRule rule) => _connectwiseTicketBoardRoutingController.UpdateRule(userId, rule);

        public Task DeleteRule(int userId, int ruleId) => _connectwiseTicketBoardRoutingController.DeleteRule(userId, ruleId);
    }
}
