namespace TalleRex.Core.WebPortal.Controllers.Settings
{

    using TalleRex.Core.WebPortal.Dto.Settings.AgentModels;

    /// <summary>
    /// Actions of the WebPortal server's AgentModelsController, called by the client through its proxy.
    /// </summary>
    public interface IAgentModelsController
    {
        Task<int> AddAgentModel(int userId, AgentModelSettingsExt agentModel);

        Task DeleteAgentModel(int userId, int agentModelId);

        Task<AgentModelSettingsExt> GetAgentModel(int userId, int agentModelId);

        Task<AgentModelSettings[]> GetAgentModels(int userId);

        Task<AgentModelSettings[]> GetCompletionAgentModels(int userId);

        Task SetModelAsDefault(int userId, AgentModelSettings selectedAgentModel);

        Task UpdateAgentModel(int userId, AgentModelSettingsExt agentModel);
    }
}
