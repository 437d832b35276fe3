using TalleRex.EnterpriseServer.Base.AgentModel;
using TalleRex.EnterpriseServer.Code.AgentModels;
using TalleRex.EnterpriseServer.Code.Bot;


namespace TalleRex.EnterpriseServer.Controllers
{
    public class esAgentModelsController
    {
        private readonly IAgentModelsController _agentModelsController;
        private readonly IBotController _botController;

        public esAgentModelsController(IAgentModelsController agentModelsController, IBotController botController)
        {
            _agentModelsController = agentModelsController;
            _botController = botController;
        }

        public Task<AgentModelSettingsExt> AddAgentModel(int userId, AgentModelSettingsExt agentModel) => _agentModelsController.AddAgentModel(userId, agentModel);

        public Task DeleteAgentModel(int userId, int agentModelId) => _agentModelsController.DeleteAgentModel(userId, agentModelId);

        public Task<AgentModelSettingsExt> GetAgentModel(int userId, int agentModelId) => _agentModelsController.GetAgentModel(userId, agentModelId);

        public Task<List<AgentModelSettingsExt>> GetAgentModels(int userId, AgentModelType? modelType) => _agentModelsController.GetAgentModels(userId, modelType);

        public Task<List<AgentModelSettingsExt>> GetAgentModelsWithSecrets(int userId, AgentModelType? modelType) => _agentModelsController.GetAgentModelsWithSecrets(userId, modelType);

        public Task UpdateAgentModel(int userId, AgentModelSettingsExt agentModel) => _agentModelsController.UpdateAgentModel(userId, agentModel);

        public Task SetAgentModelAsDefault(int userId, AgentModelSettings agentModel) => _agentModelsController.SetAgentModelAsDefault(userId, agentModel);
    }
}
