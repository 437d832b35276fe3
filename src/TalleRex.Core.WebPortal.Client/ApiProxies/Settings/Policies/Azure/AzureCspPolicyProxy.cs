/*
 * Client-side implementation of IAzureCspPolicyController covering policy settings, refresh-token
 * state, a two-call authorization exchange, watch-list tenants and Msol services. Each call is
 * routed by ProxyBase's Post to Settings/Policies/Azure/AzureCspPolicy plus the method name. A
 * single scalar such as userId or msolServiceId is posted as the whole payload, while
 * multi-argument calls are wrapped in anonymous objects. The class declares no fields, so every
 * value the server needs is passed in on each call.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Policies.Azure;

public class AzureCspPolicyProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IAzureCspPolicyController>(httpClientFactory, navigationManager), IAzureCspPolicyController {
    /// <summary>
    /// Both overloads resolve to the same route because nameof ignores the parameter list. Only the
    /// second overload lets the caller cancel the call or bound the wait.
    /// </summary>
    public async Task<AzureCspPolicyUi> GetAzureCspPolicySettings(int userId) =>
        await Post<AzureCspPolicyUi>($"Settings/Policies/Azure/AzureCspPolicy/{nameof(GetAzureCspPolicySettings)}", userId);

    public async Task<AzureCspPolicyUi> GetAzureCspPolicySettings(
        int userId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) => await Post<AzureCspPolicyUi>(
        $"Settings/Policies/Azure/AzureCspPolicy/{nameof(GetAzureCspPolicySettings)}",
        userId,
        cancellationToken,
        timeout);

    /// <summary>
    /// Property names are spelled out here (userId = userId), which gives the same anonymous type
    /// as the shorthand used in the sibling proxies. Changing either name changes the payload's
    /// property names.
    /// </summary>
    public async Task SaveAzureCspPolicySettings(int userId, AzureCspPolicyUi policyUi) =>
        await Post($"Settings/Policies/Azure/AzureCspPolicy/{nameof(SaveAzureCspPolicySettings)}", new {
            userId = userId,
            policyUi = policyUi
        });

    public async Task SaveAzureCspPolicySettings(
        int userId,
        AzureCspPolicyUi policyUi,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) => await Post(
        $"Settings/Policies/Azure/AzureCspPolicy/{nameof(SaveAzureCspPolicySettings)}",
        new {
            userId = userId,
            policyUi = policyUi
        },
        cancellationToken,
        timeout);

    /// <summary>
    /// Only userId is sent, so the state returned is whatever the server reports for that user.
    /// </summary>
    public async Task<RefreshTokenState> GetRefreshTokenState(int userId) =>
        await Post<RefreshTokenState>($"Settings/Policies/Azure/AzureCspPolicy/{nameof(GetRefreshTokenState)}", userId);

    public async Task<RefreshTokenState> GetRefreshTokenState(
        int userId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) => await Post<RefreshTokenState>($"Settings/Policies/Azure/AzureCspPolicy/{nameof(GetRefreshTokenState)}", userId, cancellationToken,
        timeout);

    /// <summary>
    /// Sends the policy form ui together with userId and returns the server's reply as a string.
    /// Nothing is stored on the proxy, so the caller must keep userId for the matching
    /// AuthProcessFinish call.
    /// </summary>
    public async Task<string> GetAuthProcessStartUrl(AzureCspPolicyUi ui, int userId) =>
        await Post<string>($"Settings/Policies/Azure/AzureCspPolicy/{nameof(GetAuthProcessStartUrl)}", new {
            ui = ui,
            userId = userId
        });

    public async Task<string> GetAuthProcessStartUrl(
        AzureCspPolicyUi ui,
        int userId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) => await Post<string>(
        $"Settings/Policies/Azure/AzureCspPolicy/{nameof(GetAuthProcessStartUrl)}",
        new {
            ui = ui,
            userId = userId
        },
        cancellationToken,
        timeout);

    /// <summary>
    /// authSessionKey may be null and is forwarded unchanged next to userId. The call returns no
    /// value.
    /// </summary>
    public async Task AuthProcessFinish(int userId, string? authSessionKey) => await Post(
        $"Settings/Policies/Azure/AzureCspPolicy/{nameof(AuthProcessFinish)}",
        new {
            userId = userId,
            authSessionKey = authSessionKey
        });

    public async Task AuthProcessFinish(
        int userId,
        string? authSessionKey,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) => await Post(
        $"Settings/Policies/Azure/AzureCspPolicy/{nameof(AuthProcessFinish)}",
        new {
            userId = userId,
            authSessionKey = authSessionKey
        },
        cancellationToken,
        timeout);

    /// <summary>
    /// Returns ListItem values, the shared item type from Dto.Shared, rather than a policy-specific
    /// type.
    /// </summary>
    public async Task<ListItem[]> GetWatchListTenants(int userId) =>
        await Post<ListItem[]>($"Settings/Policies/Azure/AzureCspPolicy/{nameof(GetWatchListTenants)}", userId);

    public async Task<ListItem[]> GetWatchListTenants(
        int userId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) => await Post<ListItem[]>(
        $"Settings/Policies/Azure/AzureCspPolicy/{nameof(GetWatchListTenants)}",
        userId,
        cancellationToken,
        timeout);

    /// <summary>
    /// The parameter is named effectiveUserId rather than userId, but it is posted the same way, as
    /// the bare payload.
    /// </summary>
    public async Task<ListItem[]> GetMsolServices(int effectiveUserId) => await Post<ListItem[]>(
        $"Settings/Policies/Azure/AzureCspPolicy/{nameof(GetMsolServices)}", effectiveUserId);

    public async Task<ListItem[]> GetMsolServices(
        int effectiveUserId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) => await Post<ListItem[]>(
        $"Settings/Policies/Azure/AzureCspPolicy/{nameof(GetMsolServices)}", effectiveUserId, cancellationToken, timeout);

    /// <summary>
    /// Sends only the msolServiceId integer and returns no data to the caller.
    /// </summary>
    public async Task TestMsolService(int msolServiceId) =>
        await Post($"Settings/Policies/Azure/AzureCspPolicy/{nameof(TestMsolService)}", msolServiceId);

    public async Task TestMsolService(
        int msolServiceId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) => await Post(
        $"Settings/Policies/Azure/AzureCspPolicy/{nameof(TestMsolService)}", msolServiceId, cancellationToken, timeout);
}
