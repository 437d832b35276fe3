/*
 * Gives client code the IAgentModelsController interface by turning each call into a POST through
 * the inherited ProxyBase Post helpers, with one route per operation under Settings/AgentModels.
 * Every operation comes in two overloads: one plain and one that also takes a nullable
 * cancellation token and timeout. Both overloads of a pair post the same route and body, so a
 * change to one must be copied to the other. The type argument given to Post<T> sets what the call
 * returns, and operations with no result use the non-generic Post.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.AgentModels;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

/// <summary>
/// Proxy class for agent models controller
/// </summary>
public class AgentModelsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IAgentModelsController>(httpClientFactory, navigationManager), IAgentModelsController
{
    /// <inheritdoc />
    public async Task<int> AddAgentModel(int userId, AgentModelSettingsExt agentModel)
    {
        // The anonymous object's member names come from the parameter names, so the body object
        // holds userId and agentModel, and renaming a parameter renames that member.
        return await Post<int>("Settings/AgentModels/AddAgentModel",
            new { userId, agentModel });
    }
    
    /// <inheritdoc />
    public async Task<int> AddAgentModel(int userId, AgentModelSettingsExt agentModel, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<int>("Settings/AgentModels/AddAgentModel",
            new { userId, agentModel }, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task DeleteAgentModel(int userId, int agentModelId)
    {
        // Passing default for both nullable arguments hands Post null for the cancellation token
        // and for the timeout.
        await Post("Settings/AgentModels/DeleteAgentModel",
            new { userId, agentModelId}, default, default);
    }
    
    /// <inheritdoc />
    public async Task DeleteAgentModel(int userId, int agentModelId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post("Settings/AgentModels/DeleteAgentModel",
            new { userId, agentModelId }, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task<AgentModelSettingsExt> GetAgentModel(int userId, int agentModelId)
    {
        // The ! only silences the compiler's nullable warning, so a null from Post still reaches
        // the caller with no runtime check.
        return (await Post<AgentModelSettingsExt>("Settings/AgentModels/GetAgentModel",
            new { userId, agentModelId }))!;
    }

    /// <inheritdoc />
    public async Task<AgentModelSettingsExt> GetAgentModel(int userId, int agentModelId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return (await Post<AgentModelSettingsExt>("Settings/AgentModels/GetAgentModel",
            new { userId, agentModelId }, cancellationToken, timeout))!;
    }

    /// <inheritdoc />
    public async Task<AgentModelSettings[]> GetAgentModels(int userId)
    {
        // Unlike the other routes here, the body is the bare userId integer rather than an object
        // wrapping it.
        return (await Post<AgentModelSettings[]>("Settings/AgentModels/GetAgentModels",
            userId))!;
    }

    /// <inheritdoc />
    public async Task<AgentModelSettings[]> GetAgentModels(int userId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return (await Post<AgentModelSettings[]>("Settings/AgentModels/GetAgentModels",
            userId, cancellationToken, timeout))!;
    }

    /// <inheritdoc />
    public async Task<AgentModelSettings[]> GetCompletionAgentModels(int userId)
    {
        return (await Post<AgentModelSettings[]>("Settings/AgentModels/GetCompletionAgentModels",
            userId))!;
    }

    /// <inheritdoc />
    public async Task<AgentModelSettings[]> GetCompletionAgentModels(int userId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return (await Post<AgentModelSettings[]>("Settings/AgentModels/GetCompletionAgentModels",
            userId, cancellationToken, timeout))!;
    }

    /// <inheritdoc />
    public async Task SetModelAsDefault(int userId, AgentModelSettings selectedAgentModel)
    {
        // The whole model object is sent as selectedAgentModel, not just an id for it.
        await Post("Settings/AgentModels/SetModelAsDefault",
            new { userId, selectedAgentModel});
    }

    /// <inheritdoc />
    public async Task SetModelAsDefault(int userId, AgentModelSettings selectedAgentModel, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/AgentModels/SetModelAsDefault",
            new { userId, selectedAgentModel }, cancellationToken, timeout);
    }

    /// <inheritdoc />
    public async Task UpdateAgentModel(int userId, AgentModelSettingsExt agentModel)
    {
        // Update sends the same userId and agentModel body shape as AddAgentModel but to its own
        // route, and it returns nothing, where the add yields an int.
        await Post("Settings/AgentModels/UpdateAgentModel",
            new { userId, agentModel });
    }

    /// <inheritdoc />
    public async Task UpdateAgentModel(int userId, AgentModelSettingsExt agentModel, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/AgentModels/UpdateAgentModel",
            new { userId, agentModel }, cancellationToken, timeout);
    }
}
