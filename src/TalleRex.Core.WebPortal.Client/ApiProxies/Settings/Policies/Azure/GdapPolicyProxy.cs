/*
 * Client-side implementation of IGdapPolicyController that loads lookup data, namely directory
 * roles and partner security groups. It also loads or saves policy settings in two shapes, a
 * single GdapPolicyUi and a GdapPolicies value. All calls go through ProxyBase's Post under
 * Settings/Policies/Azure/GdapPolicy, and each endpoint has an overload that adds a cancellation
 * token and timeout.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies.Azure;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Azure;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Policies.Azure;

public class GdapPolicyProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IGdapPolicyController>(httpClientFactory, navigationManager), IGdapPolicyController {
    /// <summary>
    /// The role list takes no inputs, so a NoParameters instance fills the payload. DirectoryRoleUi
    /// comes from the Dto.Organizations.Azure namespace, not from the policy DTOs.
    /// </summary>
    public async Task<DirectoryRoleUi[]> GetDirectoryRoles() =>
        await Post<DirectoryRoleUi[]>($"Settings/Policies/Azure/GdapPolicy/{nameof(GetDirectoryRoles)}", new NoParameters());

    public async Task<DirectoryRoleUi[]> GetDirectoryRoles(CancellationToken? cancellationToken, TimeSpan? timeout) =>
        await Post<DirectoryRoleUi[]>($"Settings/Policies/Azure/GdapPolicy/{nameof(GetDirectoryRoles)}", new NoParameters(), cancellationToken, timeout);

    /// <summary>
    /// Uses the same empty-payload pattern as GetDirectoryRoles and returns the partner security
    /// groups as SecurityGroupUi values.
    /// </summary>
    public async Task<SecurityGroupUi[]> GetPartnerSecurityGroups() =>
        await Post<SecurityGroupUi[]>($"Settings/Policies/Azure/GdapPolicy/{nameof(GetPartnerSecurityGroups)}", new NoParameters());

    public async Task<SecurityGroupUi[]> GetPartnerSecurityGroups(
        CancellationToken? cancellationToken,
        TimeSpan? timeout) => await Post<SecurityGroupUi[]>(
        $"Settings/Policies/Azure/GdapPolicy/{nameof(GetPartnerSecurityGroups)}", new NoParameters(), cancellationToken, timeout);

    /// <summary>
    /// The singular and plural getters differ by one letter in their names, and nameof makes that
    /// letter part of the route, so mixing them up calls a different endpoint.
    /// </summary>
    public async Task<GdapPolicyUi> GetAzureGdapPolicySettings(int userId) =>
        await Post<GdapPolicyUi>($"Settings/Policies/Azure/GdapPolicy/{nameof(GetAzureGdapPolicySettings)}", userId);

    public async Task<GdapPolicyUi> GetAzureGdapPolicySettings(
        int userId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) => await Post<GdapPolicyUi>(
        $"Settings/Policies/Azure/GdapPolicy/{nameof(GetAzureGdapPolicySettings)}", userId, cancellationToken, timeout);

    public async Task<GdapPolicies> GetAzureGdapPoliciesSettings(int userId) =>
        await Post<GdapPolicies>($"Settings/Policies/Azure/GdapPolicy/{nameof(GetAzureGdapPoliciesSettings)}", userId);

    public async Task<GdapPolicies> GetAzureGdapPoliciesSettings(
        int userId,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) => await Post<GdapPolicies>(
        $"Settings/Policies/Azure/GdapPolicy/{nameof(GetAzureGdapPoliciesSettings)}", userId, cancellationToken, timeout);

    /// <summary>
    /// userId and policyModel are bundled into an anonymous object whose property names come from
    /// the parameter names.
    /// </summary>
    public async Task SaveAzureGdapPolicySettings(int userId, GdapPolicyUi policyModel) => await Post(
        $"Settings/Policies/Azure/GdapPolicy/{nameof(SaveAzureGdapPolicySettings)}", new { userId, policyModel });

    public async Task SaveAzureGdapPolicySettings(
        int userId,
        GdapPolicyUi policyModel,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) => await Post($"Settings/Policies/Azure/GdapPolicy/{nameof(SaveAzureGdapPolicySettings)}",
        new { userId, policyModel }, cancellationToken, timeout);

    /// <summary>
    /// Uses the same policyModel property name as the singular save, so only the route and the
    /// GdapPolicies type tell the two payloads apart.
    /// </summary>
    public async Task SaveAzureGdapPoliciesSettings(int userId, GdapPolicies policyModel) => await Post(
        $"Settings/Policies/Azure/GdapPolicy/{nameof(SaveAzureGdapPoliciesSettings)}", new { userId, policyModel });

    public async Task SaveAzureGdapPoliciesSettings(
        int userId,
        GdapPolicies policyModel,
        CancellationToken? cancellationToken,
        TimeSpan? timeout) => await Post($"Settings/Policies/Azure/GdapPolicy/{nameof(SaveAzureGdapPoliciesSettings)}",
        new { userId, policyModel }, cancellationToken, timeout);
}
