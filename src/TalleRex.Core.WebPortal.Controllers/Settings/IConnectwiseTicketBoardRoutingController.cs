namespace TalleRex.Core.WebPortal.Controllers.Settings
{

    using TalleRex.Core.WebPortal.Dto.Settings.Policies.TicketBoardRouting;

    /// <summary>
    /// Actions of the WebPortal server's ConnectwiseTicketBoardRoutingController, called by the client through its proxy.
    /// </summary>
    public interface IConnectwiseTicketBoardRoutingController
    {
        Task<TicketBoardRoutingPolicyUi> GetBoardRoutingSettings(int userId);

        Task AddRule(int userId, RoutingRuleUi rule);

        Task UpdateRule(int userId, RoutingRuleUi rule);

        Task DeleteRule(int userId, int ruleId);
    }
}
