using TalleRex.EnterpriseServer.Base.AgentModel;

namespace TalleRex.EnterpriseServer.Code.AgentModels
{
    /// <summary>
    /// Stores the AI models configured per user; GetAgentModelsWithSecrets also returns their keys.
    /// A null model type lists the models of every type.
    /// </summary>
    public interface IAgentModelsController
    {
        Task<AgentModelSettingsExt> AddAgentModel(int userId, AgentModelSettingsExt agentModel);
        Task DeleteAgentModel(int userId, int agentModelId);
        Task<AgentModelSettingsExt> GetAgentModel(int userId, int agentModelId);
        Task<List<AgentModelSettingsExt>> GetAgentModels(int userId, AgentModelType? modelType);
        Task<List<AgentModelSettingsExt>> GetAgentModelsWithSecrets(int userId, AgentModelType? modelType);
        Task UpdateAgentModel(int userId, AgentModelSettingsExt agentModel);
        Task SetAgentModelAsDefault(int userId, AgentModelSettings agentModel);
    }
}
