/*
 * Gives client-side code typed methods for reading, adding, updating and deleting service levels.
 * Each method posts to a fixed route under "Organizations/Organization/ServiceLevels/" through the
 * inherited Post or Post<T>. As with the other proxies, the full overloads take an optional
 * cancellation token and timeout, and the interface forms pass null for both.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization;

/// <summary>
/// Implements IServiceLevelsController so this proxy can stand wherever that interface is expected.
/// </summary>
public class ServiceLevelsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IServiceLevelsController>(httpClientFactory, navigationManager), IServiceLevelsController
{
    #region Sync
    public async Task<ServiceLevelUi[]> GetServiceLevels(CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        // There are no parameters, but an empty anonymous object is still posted as the body.
        return await Post<ServiceLevelUi[]>($"Organizations/Organization/ServiceLevels/GetServiceLevels", new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// The whole ServiceLevelUi is the body. The int read from the reply is returned to the caller
    /// unchanged.
    /// </summary>
    public async Task<int> AddServiceLevel(ServiceLevelUi serviceLevel, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<int>($"Organizations/Organization/ServiceLevels/AddServiceLevel", serviceLevel, cancellationToken, timeout);
    }

    /// <summary>
    /// The id is posted as the bare body. DeleteServiceLevel sends it the same way.
    /// </summary>
    public async Task<ServiceLevelUi> GetServiceLevel(int serviceLevelId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        return await Post<ServiceLevelUi>($"Organizations/Organization/ServiceLevels/GetServiceLevel", serviceLevelId, cancellationToken, timeout);
    }

    public async Task DeleteServiceLevel(int serviceLevelId, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        await Post($"Organizations/Organization/ServiceLevels/DeleteServiceLevel", serviceLevelId, cancellationToken, timeout);
    }

    /// <summary>
    /// The whole ServiceLevelUi is posted as the body, with no separate id argument.
    /// </summary>
    public async Task UpdateServiceLevel(ServiceLevelUi serviceLevel, CancellationToken? cancellationToken = default, TimeSpan? timeout = default)
    {
        await Post($"Organizations/Organization/ServiceLevels/UpdateServiceLevel", serviceLevel, cancellationToken, timeout);
    }
    #endregion

    #region IServiceLevelsController Impl

    /// <inheritdoc />
    public Task<ServiceLevelUi[]> GetServiceLevels() => GetServiceLevels(null, null);

    /// <inheritdoc />
    public Task<int> AddServiceLevel(ServiceLevelUi serviceLevel) => AddServiceLevel(serviceLevel, null, null);

    /// <inheritdoc />
    public Task<ServiceLevelUi> GetServiceLevel(int serviceLevelId) => GetServiceLevel(serviceLevelId, null, null);

    /// <inheritdoc />
    public Task DeleteServiceLevel(int serviceLevelId) => DeleteServiceLevel(serviceLevelId, null, null);

    /// <inheritdoc />
    public Task UpdateServiceLevel(ServiceLevelUi serviceLevel) => UpdateServiceLevel(serviceLevel, null, null);

    #endregion
}
