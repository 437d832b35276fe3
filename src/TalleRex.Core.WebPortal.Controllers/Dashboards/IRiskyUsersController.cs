namespace TalleRex.Core.WebPortal.Controllers.Dashboards
{

    using TalleRex.Core.WebPortal.Dto.Dashboards.RiskyUsers;

    /// <summary>
    /// Actions of the WebPortal server's RiskyUsersController, called by the client through its proxy.
    /// </summary>
    public interface IRiskyUsersController
    {
        Task<RiskyUserUi[]> GetRiskyUsers(RiskStatusFilterUi filter);

        Task<RiskyUserAdStateUi[]> GetRiskyUsersAdStates(RiskyUserAdStateRequestUi[] requests);

        Task<RiskyUserEntraStateUi[]> GetRiskyUsersEntraStates(RiskyUserEntraStateRequestUi[] requests);

        Task<RiskDetectionUi[]> GetUserRiskHistory(int orgItemId, int accountId);

        Task<string> GetConnectWiseUrlTemplate();

        Task RemoveRiskyUser(int orgItemId, int accountId);
    }
}
