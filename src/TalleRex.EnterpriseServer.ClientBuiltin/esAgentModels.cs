/*
 * Forwards agent-model operations to an esAgentModelsController created in the constructor from
 * the agent-model and bot controllers. Every method awaits the controller's task directly, without
 * Task.Run, and passes userId as the first argument.
 */
using TalleRex.EnterpriseServer.Base.AgentModel;
using TalleRex.EnterpriseServer.Code.AgentModels;
using TalleRex.EnterpriseServer.Code.Bot;
using TalleRex.EnterpriseServer.Controllers;
using System.Threading.Tasks;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esAgentModels
    {
        private readonly esAgentModelsController _base;

        public esAgentModels(IAgentModelsController agentModelsController,
            IBotController botController)
        {
            _base = new esAgentModelsController(agentModelsController, botController);
        }

        public async Task<AgentModelSettingsExt> AddAgentModelAsync(
            int userId,
            AgentModelSettingsExt agentModel
            )
        {
            return await _base.AddAgentModel(userId, agentModel);
        }

        public async Task DeleteAgentModelAsync(
            int userId,
            int agentModelId
            )
        {
            await _base.DeleteAgentModel(userId, agentModelId);
        }

        public async Task<AgentModelSettingsExt> GetAgentModelAsync(
            int userId,
            int agentModelId
            )
        {
            return await _base.GetAgentModel(userId, agentModelId);
        }

        /// <summary>
        /// modelType is nullable and passed through unchanged; the awaited sequence is converted to
        /// an array.
        /// </summary>
        public async Task<AgentModelSettingsExt[]> GetAgentModelsAsync(
            int userId,
            AgentModelType? modelType
            )
        {
            return (await _base.GetAgentModels(userId, modelType)).ToArray();
        }

        /// <summary>
        /// Same shape as GetAgentModelsAsync but calls the controller's WithSecrets method; the
        /// result is likewise converted to an array.
        /// </summary>
        public async Task<AgentModelSettingsExt[]> GetAgentModelsWithSecretsAsync(
            int userId,
            AgentModelType? modelType
            )
        {
            return (await _base.GetAgentModelsWithSecrets(userId, modelType)).ToArray();
        }

        public async Task UpdateAgentModelAsync(
            int userId,
            AgentModelSettingsExt agentModel
            )
        {
            await _base.UpdateAgentModel(userId, agentModel);
        }

        /// <summary>
        /// Unlike the other methods, this takes the base AgentModelSettings type rather than
        /// AgentModelSettingsExt.
        /// </summary>
        public async Task SetAgentModelAsDefaultAsync(
            int userId,
            AgentModelSettings agentModel
            )
        {
            await _base.SetAgentModelAsDefault(userId, agentModel);
        }

    }
}
