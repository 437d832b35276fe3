/*
 * Exposes agent model settings as HTTP POST actions under api/Settings/AgentModels. Each action
 * takes the userId and forwards to Proxies.AgentModels. Reads map server-side
 * AgentModelSettingsExt records to web DTOs through WebMapper, then pass every mapped item through
 * AgentModelSecrets.Hide before returning it. Writes map the web DTO back to the server type
 * before calling the proxy, and updates also run AgentModelSecrets.PrepareForSave on the mapped
 * object first.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

using TalleRex.Base.Access;
using TalleRex.EnterpriseServer.Base.AgentModel;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings;

using AgentModelSettings = TalleRex.Core.WebPortal.Dto.Settings.AgentModels.AgentModelSettings;
using AgentModelSettingsExt = TalleRex.Core.WebPortal.Dto.Settings.AgentModels.AgentModelSettingsExt;
using ServerAgentModelSettings = TalleRex.EnterpriseServer.Base.AgentModel.AgentModelSettings;
using ServerAgentModelSettingsExt = TalleRex.EnterpriseServer.Base.AgentModel.AgentModelSettingsExt;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings;

/// <summary>
/// Endpoints for application settings related to AI agent models and configuration.
/// </summary>
[Authorize]
[ApiController]
[Route("api/Settings/[controller]/[action]")]
public class AgentModelsController : ControllerBaseExt, IAgentModelsController
{
    /// <summary>
    /// Only hands the proxies and the authorized user to ControllerBaseExt, which supplies the
    /// Proxies property that every action uses.
    /// </summary>
    public AgentModelsController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser) : base(proxies, authorizedUser)
    {
    }

    [HttpPost]
    public async Task<AgentModelSettings[]> GetAgentModels(int userId)
    {
        // Passes null as the model type, whereas GetCompletionAgentModels passes
        // AgentModelType.Completion.
        ServerAgentModelSettingsExt[] agentModelsExt = await Proxies.AgentModels.GetAgentModelsAsync(userId, null);
        AgentModelSettingsExt[] result = WebMapper.ToArray<ServerAgentModelSettingsExt, AgentModelSettingsExt>(agentModelsExt, WebMapper.ToAgentModelSettingsExt);

        // Hide runs on each mapped web DTO, not on the server records. The AgentModelSettingsExt
        // array is then returned as AgentModelSettings[] through array covariance, so callers
        // receive Ext instances.
        foreach (var item in result)
        {
            AgentModelSecrets.Hide(item);
        }

        return result;
    }

    [HttpPost]
    public async Task<AgentModelSettings[]> GetCompletionAgentModels(int userId)
    {
        ServerAgentModelSettingsExt[] agentModelsExt = await Proxies.AgentModels.GetAgentModelsAsync(userId, AgentModelType.Completion);
        AgentModelSettingsExt[] result = WebMapper.ToArray<ServerAgentModelSettingsExt, AgentModelSettingsExt>(agentModelsExt, WebMapper.ToAgentModelSettingsExt);

        foreach (var item in result)
        {
            AgentModelSecrets.Hide(item);
        }

        return result;
    }

    [HttpPost]
    public async Task<AgentModelSettingsExt> GetAgentModel(int userId, int agentModelId)
    {
        ServerAgentModelSettingsExt agentModelExt = await Proxies.AgentModels.GetAgentModelAsync(userId, agentModelId);
        AgentModelSettingsExt result = WebMapper.ToAgentModelSettingsExt(agentModelExt);

        // Applies the same hiding as the list actions, here to the single mapped result.
        AgentModelSecrets.Hide(result);

        return result;
    }

    [HttpPost]
    public async Task<int> AddAgentModel(int userId, AgentModelSettingsExt agentModel)
    {
        ServerAgentModelSettingsExt agentModelExt = WebMapper.ToAgentModelSettingsExt(agentModel);
        ServerAgentModelSettingsExt result = await Proxies.AgentModels.AddAgentModelAsync(userId, agentModelExt);

        // The proxy returns the full added record, but only its Id is sent back, read through the
        // ServerAgentModelSettings type.
        return ((ServerAgentModelSettings)result).Id;
    }

    [HttpPost]
    public async Task UpdateAgentModel(int userId, AgentModelSettingsExt agentModel)
    {
        ServerAgentModelSettingsExt agentModelExt = WebMapper.ToAgentModelSettingsExt(agentModel);
        // Runs on the server-side copy after mapping and before the update call, so the proxy
        // receives the prepared object rather than the raw DTO values.
        AgentModelSecrets.PrepareForSave(agentModelExt);

        await Proxies.AgentModels.UpdateAgentModelAsync(userId, agentModelExt);
    }

    [HttpPost]
    public async Task DeleteAgentModel(int userId, int agentModelId)
    {
        await Proxies.AgentModels.DeleteAgentModelAsync(userId, agentModelId);
    }

    public async Task SetModelAsDefault(int userId, AgentModelSettings selectedAgentModel)
    {
        // Uses WebMapper.ToAgentModelSettings, the base-type mapping, instead of the Ext mapping
        // used by the other write actions.
        ServerAgentModelSettings internalSelectedAgentModel = WebMapper.ToAgentModelSettings(selectedAgentModel);
        await Proxies.AgentModels.SetAgentModelAsDefaultAsync(userId, internalSelectedAgentModel);
    }
}
