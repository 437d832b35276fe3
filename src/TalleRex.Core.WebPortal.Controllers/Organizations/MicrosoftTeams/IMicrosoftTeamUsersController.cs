namespace TalleRex.Core.WebPortal.Controllers.Organizations.MicrosoftTeams
{
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;

    /// <summary>
    /// Actions of the WebPortal server's MicrosoftTeamUsersController, called by the client through its proxy.
    /// </summary>
    public interface IMicrosoftTeamUsersController
    {
        Task<TablePagedDataUi<TeamsUserUi>> GetTeamsUsersPaged(TeamsUserTableFilter filter);

        Task<TeamsUserUi[]> GetTeamsUsersByPlanId(int itemId, int planId);

        Task<TeamsUserUi> GetTeamsUserGeneralSettings(int itemId, int accountId);

        Task<TeamsUserPlanUi[]> GetTeamsUserPlans(int itemId, int customerId);

        Task<TeamsUserPlanUi> GetTeamsUserPlan(int planId);

        Task<TeamsUserPlanUi> GetTeamsUserPlanWithGlobalSettings(int itemId);

        Task<string[]> GetTeamsPstnUsagesAll();

        Task<int> DeleteTeamsUserPlan(int planId);

        Task<int> SetOrganizationDefaultTeamsUserPlan(int itemId, int planId);

        Task<bool> SetTeamsUserPlan(int itemId, int accountId, int planId);

        Task AddOrUpdateTeamsUserPlan(TeamsUserPlanUi plan);

        Task RunAssignTeamsUserPlanTask(int userId, int itemId, int accountId, int sourcePlanId, int destinationPlanId, bool notChangeOrgWidePolicies);
    }
}
