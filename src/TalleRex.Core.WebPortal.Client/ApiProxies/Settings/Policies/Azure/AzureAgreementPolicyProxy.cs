/*
 * Exposes the agreement policy settings endpoints to client code by implementing
 * IAzureAgreementPolicyController. Each interface call becomes a Post through ProxyBase under the
 * Settings/Policies/Azure/AzureAgreementPolicy route. Every operation has a plain overload and one
 * that forwards a cancellation token and timeout.
 */
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Policies.Azure;

public class AzureAgreementPolicyProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IAzureAgreementPolicyController>(httpClientFactory, navigationManager), IAzureAgreementPolicyController {
    /// <summary>
    /// The route's last segment comes from nameof, so both overloads reach the same endpoint, and
    /// renaming the method changes the URL.
    /// </summary>
    public async Task<AgreementPolicyUi> GetAzureAgreementPolicySettings(int userId) =>
        await Post<AgreementPolicyUi>($"Settings/Policies/Azure/AzureAgreementPolicy/{nameof(GetAzureAgreementPolicySettings)}", userId);

    public async Task<AgreementPolicyUi> GetAzureAgreementPolicySettings(
        int userId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) => await Post<AgreementPolicyUi>(
        $"Settings/Policies/Azure/AzureAgreementPolicy/{nameof(GetAzureAgreementPolicySettings)}",
        userId, cancellationToken, timeout);

    /// <summary>
    /// The anonymous object's property names, userId and model, are taken from the parameter names.
    /// This overload passes a null token and a null timeout explicitly.
    /// </summary>
    public async Task SaveAzureAgreementPolicySettings(int userId, AgreementPolicyUi model) =>
        await Post($"Settings/Policies/Azure/AzureAgreementPolicy/{nameof(SaveAzureAgreementPolicySettings)}", new { userId, model }, cancellationToken: null, timeout: null);

    public async Task SaveAzureAgreementPolicySettings(
        int userId,
        AgreementPolicyUi model,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) => await Post($"Settings/Policies/Azure/AzureAgreementPolicy/{nameof(SaveAzureAgreementPolicySettings)}", new { userId, model }, cancellationToken,
        timeout);
}
