using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Settings.AzureGdap;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.AzureGdap;

/// <summary>
/// The primary constructor's two parameters go straight to ProxyBase. The class implements the same
/// interface it passes as ProxyBase's type argument, so code typed against
/// IDelegatedAdminRelationshipsController can be handed this proxy.
/// </summary>
public class DelegatedAdminRelationshipsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IDelegatedAdminRelationshipsController>(httpClientFactory, navigationManager), IDelegatedAdminRelationshipsController
{

    /// <summary>
    /// The three flags travel as one anonymous object whose property names are taken from the
    /// parameter names. A call with (true, false, true) posts onlyCreatedInControlPanel = true,
    /// onlyPolicyNonCompliant = false and onlyActive = true. Renaming a parameter therefore renames
    /// the posted property as well.
    /// </summary>
    public async Task<DelegatedAdminRelationshipUi[]> GetDelegatedAdminRelationships(bool onlyCreatedInControlPanel, bool onlyPolicyNonCompliant, bool onlyActive)
    {
        var returnValue1 =
            await Post<DelegatedAdminRelationshipUi[]>(
                $"Settings/AzureGdap/DelegatedAdminRelationships/GetDelegatedAdminRelationships", new { onlyCreatedInControlPanel, onlyPolicyNonCompliant, onlyActive });
        return returnValue1;
    }

    /// <summary>
    /// When a caller passes only the three flags, C# overload resolution picks the shorter overload
    /// above, because that overload needs no default values filled in. This overload is reached
    /// only when a token or timeout is supplied, and both are forwarded to Post as given, null
    /// included.
    /// </summary>
    public async Task<DelegatedAdminRelationshipUi[]> GetDelegatedAdminRelationships(bool onlyCreatedInControlPanel, bool onlyPolicyNonCompliant, bool onlyActive, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        var returnValue1 =
            await Post<DelegatedAdminRelationshipUi[]>(
                $"Settings/AzureGdap/DelegatedAdminRelationships/GetDelegatedAdminRelationships", new { onlyCreatedInControlPanel, onlyPolicyNonCompliant, onlyActive }, cancellationToken: cancellationToken, timeout: timeout);
        return returnValue1;
    }

    /// <summary>
    /// The body is the same as in GetDelegatedAdminRelationships with orgItemId added in front. For
    /// example, (42, false, true, false) posts orgItemId = 42 alongside the three flags, to the
    /// ForTenant route.
    /// </summary>
    public async Task<DelegatedAdminRelationshipUi[]> GetDelegatedAdminRelationshipsForTenant(int orgItemId, bool onlyCreatedInControlPanel, bool onlyPolicyNonCompliant, bool onlyActive)
    {
        var returnValue1 =
            await Post<DelegatedAdminRelationshipUi[]>(
                $"Settings/AzureGdap/DelegatedAdminRelationships/GetDelegatedAdminRelationshipsForTenant", new { orgItemId, onlyCreatedInControlPanel, onlyPolicyNonCompliant, onlyActive });
        return returnValue1;
    }

    public async Task<DelegatedAdminRelationshipUi[]> GetDelegatedAdminRelationshipsForTenant(int orgItemId, bool onlyCreatedInControlPanel, bool onlyPolicyNonCompliant, bool onlyActive, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        var returnValue1 =
            await Post<DelegatedAdminRelationshipUi[]>(
                $"Settings/AzureGdap/DelegatedAdminRelationships/GetDelegatedAdminRelationshipsForTenant", new { orgItemId, onlyCreatedInControlPanel, onlyPolicyNonCompliant, onlyActive }, cancellationToken: cancellationToken, timeout: timeout);
        return returnValue1;
    }

    /// <summary>
    /// The parentheses around adminRelationshipId are plain grouping, not a one-element tuple. The
    /// bare string is therefore the body, unlike the multi-argument methods, which always post an
    /// anonymous object.
    /// </summary>
    public async Task<AccessAssignmentUi[]> GetAccessAssignments(string adminRelationshipId)
    {
        var returnValue1 =
            await Post<AccessAssignmentUi[]>(
                $"Settings/AzureGdap/DelegatedAdminRelationships/GetAccessAssignments", (adminRelationshipId));
        return returnValue1;
    }

    public async Task<AccessAssignmentUi[]> GetAccessAssignments(string adminRelationshipId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        var returnValue1 =
            await Post<AccessAssignmentUi[]>(
                $"Settings/AzureGdap/DelegatedAdminRelationships/GetAccessAssignments", (adminRelationshipId), cancellationToken: cancellationToken, timeout: timeout);
        return returnValue1;
    }

    /// <summary>
    /// The whole DelegatedAdminRelationshipUi is posted as the body, and the answer is read back as
    /// a bool through Post&lt;bool&gt;. The check itself is not done in this method.
    /// </summary>
    public async Task<bool> CheckAccessAssignments(DelegatedAdminRelationshipUi adminRelationship)
    {
        var returnValue1 =
            await Post<bool>(
                $"Settings/AzureGdap/DelegatedAdminRelationships/CheckAccessAssignments", (adminRelationship));
        return returnValue1;
    }

    public async Task<bool> CheckAccessAssignments(DelegatedAdminRelationshipUi adminRelationship, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        var returnValue1 =
            await Post<bool>(
                $"Settings/AzureGdap/DelegatedAdminRelationships/CheckAccessAssignments", (adminRelationship), cancellationToken: cancellationToken, timeout: timeout);
        return returnValue1;
    }

    /// <summary>
    /// This uses the untyped Post, so the task carries no result. The caller learns only that the
    /// await finished, and any failure reaches it only in whatever form Post surfaces.
    /// </summary>
    public async Task CreateDelegatedAdminRelationship(int orgItemId, string selectedPolicyName)
    {
        await Post(
                $"Settings/AzureGdap/DelegatedAdminRelationships/CreateDelegatedAdminRelationship", new { orgItemId, selectedPolicyName });
    }

    public async Task CreateDelegatedAdminRelationship(int orgItemId, string selectedPolicyName, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
                $"Settings/AzureGdap/DelegatedAdminRelationships/CreateDelegatedAdminRelationship", new { orgItemId, selectedPolicyName }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// Unlike the create call, which sends a policy name, deletion posts the full relationship
    /// object next to orgItemId, under the property name adminRelationshipUi.
    /// </summary>
    public async Task DeleteDelegatedAdminRelationship(int orgItemId, DelegatedAdminRelationshipUi adminRelationshipUi)
    {
        await Post(
                $"Settings/AzureGdap/DelegatedAdminRelationships/DeleteDelegatedAdminRelationship", new { orgItemId, adminRelationshipUi });
    }

    public async Task DeleteDelegatedAdminRelationship(int orgItemId, DelegatedAdminRelationshipUi adminRelationshipUi, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
                $"Settings/AzureGdap/DelegatedAdminRelationships/DeleteDelegatedAdminRelationship", new { orgItemId, adminRelationshipUi }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// Approval and termination requests post only the relationship id string, with no orgItemId.
    /// SendAdminRelationshipInvitation below wraps orgItemId and the id together in one object.
    /// </summary>
    public async Task CreateAdminRelationshipApprovalRequest(string adminRelationshipId)
    {
        await Post(
                $"Settings/AzureGdap/DelegatedAdminRelationships/CreateAdminRelationshipApprovalRequest", (adminRelationshipId));
    }

    public async Task CreateAdminRelationshipApprovalRequest(string adminRelationshipId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
                $"Settings/AzureGdap/DelegatedAdminRelationships/CreateAdminRelationshipApprovalRequest", (adminRelationshipId), cancellationToken: cancellationToken, timeout: timeout);
    }

    public async Task SendAdminRelationshipInvitation(int orgItemId, string adminRelationshipId)
    {
        await Post(
                $"Settings/AzureGdap/DelegatedAdminRelationships/SendAdminRelationshipInvitation", new { orgItemId, adminRelationshipId });
    }

    public async Task SendAdminRelationshipInvitation(int orgItemId, string adminRelationshipId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
                $"Settings/AzureGdap/DelegatedAdminRelationships/SendAdminRelationshipInvitation", new { orgItemId, adminRelationshipId }, cancellationToken: cancellationToken, timeout: timeout);
    }

    public async Task CreateAdminRelationshipTerminateRequest(string adminRelationshipId)
    {
        await Post(
                $"Settings/AzureGdap/DelegatedAdminRelationships/CreateAdminRelationshipTerminateRequest", (adminRelationshipId));
    }

    public async Task CreateAdminRelationshipTerminateRequest(string adminRelationshipId, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
                $"Settings/AzureGdap/DelegatedAdminRelationships/CreateAdminRelationshipTerminateRequest", (adminRelationshipId), cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// The body pairs orgItemId with the whole relationship object under the property name
    /// adminRelationship. This is the same object shape that DeleteDelegatedAdminRelationship sends
    /// under a different property name.
    /// </summary>
    public async Task CreateAdminRelationshipAccessAssignments(int orgItemId, DelegatedAdminRelationshipUi adminRelationship)
    {
        await Post(
                $"Settings/AzureGdap/DelegatedAdminRelationships/CreateAdminRelationshipAccessAssignments", new { orgItemId, adminRelationship });
    }

    public async Task CreateAdminRelationshipAccessAssignments(int orgItemId, DelegatedAdminRelationshipUi adminRelationship, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        await Post(
                $"Settings/AzureGdap/DelegatedAdminRelationships/CreateAdminRelationshipAccessAssignments", new { orgItemId, adminRelationship }, cancellationToken: cancellationToken, timeout: timeout);
    }

    /// <summary>
    /// CheckPolicyMatch has the same body shape and bool result as CheckAccessAssignments; only the
    /// route's last segment differs. Because each route is a literal string, renaming a method here
    /// leaves its route unchanged.
    /// </summary>
    public async Task<bool> CheckPolicyMatch(DelegatedAdminRelationshipUi adminRelationship)
    {
        var returnValue1 =
            await Post<bool>(
                $"Settings/AzureGdap/DelegatedAdminRelationships/CheckPolicyMatch", (adminRelationship));
        return returnValue1;
    }

    public async Task<bool> CheckPolicyMatch(DelegatedAdminRelationshipUi adminRelationship, CancellationToken? cancellationToken = null, TimeSpan? timeout = null)
    {
        var returnValue1 =
            await Post<bool>(
                $"Settings/AzureGdap/DelegatedAdminRelationships/CheckPolicyMatch", (adminRelationship), cancellationToken: cancellationToken, timeout: timeout);
        return returnValue1;
    }

}
