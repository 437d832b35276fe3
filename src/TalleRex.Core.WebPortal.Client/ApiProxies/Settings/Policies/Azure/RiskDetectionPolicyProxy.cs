/*
 * Client-side implementation of IRiskDetectionPolicyController that loads and saves the risk
 * detection policy for a user. It posts through ProxyBase to
 * Settings/Policies/Azure/RiskDetectionPolicy plus the method name, with overloads that add a
 * cancellation token and timeout.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure.RiskDetection;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Policies.Azure;

public class RiskDetectionPolicyProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IRiskDetectionPolicyController>(httpClientFactory, navigationManager), IRiskDetectionPolicyController {
    /// <summary>
    /// userId is sent as the whole payload, and the reply is read as RiskDetectionPolicyUi.
    /// </summary>
    public async Task<RiskDetectionPolicyUi> GetRiskDetectionPolicySettings(int userId) =>
        await Post<RiskDetectionPolicyUi>($"Settings/Policies/Azure/RiskDetectionPolicy/{nameof(GetRiskDetectionPolicySettings)}", userId);

    public async Task<RiskDetectionPolicyUi> GetRiskDetectionPolicySettings(
        int userId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) => await Post<RiskDetectionPolicyUi>(
        $"Settings/Policies/Azure/RiskDetectionPolicy/{nameof(GetRiskDetectionPolicySettings)}", userId, cancellationToken, timeout);

    /// <summary>
    /// The save payload is an anonymous object whose userId and policyModel properties are named
    /// after the parameters, so renaming a parameter changes the payload's property names.
    /// </summary>
    public async Task SaveRiskDetectionPolicySettings(int userId, RiskDetectionPolicyUi policyModel) => await Post(
        $"Settings/Policies/Azure/RiskDetectionPolicy/{nameof(SaveRiskDetectionPolicySettings)}",
        new { userId, policyModel });

    public async Task SaveRiskDetectionPolicySettings(
        int userId,
        RiskDetectionPolicyUi policyModel,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) => await Post($"Settings/Policies/Azure/RiskDetectionPolicy/{nameof(SaveRiskDetectionPolicySettings)}",
        new { userId, policyModel }, cancellationToken, timeout);
}
