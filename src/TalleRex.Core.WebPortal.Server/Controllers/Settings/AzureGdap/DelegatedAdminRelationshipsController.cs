/*
 * Exposes POST actions for Azure GDAP delegated admin relationships (listing, checking policy
 * matches, creating, deleting, inviting and requesting approval or termination). Each action hands
 * its work to Proxies.MicrosoftOnline. WebMapper converts incoming UI objects to service objects
 * and maps service results back to UI objects. The controller keeps no state of its own beyond the
 * proxies and authorized user handed to its base class. List results are sorted by DisplayName,
 * and the per-tenant list is also narrowed to the organization's own tenant id.
 */
using TalleRex.Core.WebPortal.Controllers.Settings.AzureGdap;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureGdap;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.AzureGdap;

/// <summary>
/// Every action needs an authenticated caller, and the action method's name forms the last segment
/// of its route.
/// </summary>
[Authorize]
[ApiController]
[Route("api/Settings/AzureGdap/[controller]/[action]")]
public class DelegatedAdminRelationshipsController(IProxyProvider proxies,
    AuthorizedUserProvider authorizedUser)
        : ControllerBaseExt(proxies, authorizedUser), IDelegatedAdminRelationshipsController
{
    [HttpPost]
    public async Task<DelegatedAdminRelationshipUi[]> GetDelegatedAdminRelationships(
        bool onlyCreatedInControlPanel, bool onlyPolicyNonCompliant, bool onlyActive)
    {
        var delegatedAdminRelationships = await Proxies.MicrosoftOnline
            .GetDelegatedAdminRelationshipsAsync(onlyCreatedInControlPanel, onlyPolicyNonCompliant, onlyActive);

        // Sorting happens after mapping, so the order follows the UI DisplayName using the default
        // string comparer.
        var retList = WebMapper.ToArray(delegatedAdminRelationships,
                WebMapper.ToDelegatedAdminRelationshipUi)
            .OrderBy(r => r.DisplayName);

        return retList.ToArray();
    }

    [HttpPost]
    public async Task<DelegatedAdminRelationshipUi[]> GetDelegatedAdminRelationshipsForTenant(
        int orgItemId, bool onlyCreatedInControlPanel, bool onlyPolicyNonCompliant, bool onlyActive)
    {
        var orgSettings = await Proxies.Organizations.GetOrganizationO365SettingsAsync(
            orgItemId);

        // The tenant id is rendered in "D" form, with hyphens and no braces, for the string
        // comparison below; an organization without a tenant id fails here before any relationship
        // is fetched.
        var targetTenantId = orgSettings.TenantId!.Value.ToString("D", CultureInfo.InvariantCulture);

         // This call is already scoped to the organization, but its result is still filtered by
         // tenant below.
         var delegatedAdminRelationships = await Proxies.MicrosoftOnline
            .GetDelegatedAdminRelationshipsForOrgExtAsync(orgItemId, onlyCreatedInControlPanel,
                onlyPolicyNonCompliant,onlyActive);

        // The first filter below drops relationships with no Customer, which lets the second
        // filter dereference Customer. The tenant match ignores case, so an upper-case customer
        // tenant id still equals the lower-case "D" string.
        DelegatedAdminRelationshipUi[] retList = WebMapper.ToArray(delegatedAdminRelationships,
                WebMapper.ToDelegatedAdminRelationshipUi);

        // filter out the relationships not matching the org
        var retList1 = retList.Where(r => r.Customer != null)
            .Where(r => r.Customer!.TenantId.Equals(targetTenantId, StringComparison.InvariantCultureIgnoreCase))
            .OrderBy(r => r.DisplayName);

        return retList1.ToArray();
    }

    [HttpPost]
    public async Task<AccessAssignmentUi[]> GetAccessAssignments(string adminRelationshipId)
    {
        // The relationship id passes through unchanged, and the mapped array keeps the service's
        // order.
        var accessAssignments = await Proxies.MicrosoftOnline.GetAccessAssignmentsAsync(adminRelationshipId);

        var retList = WebMapper.ToArray(accessAssignments, WebMapper.ToAccessAssignmentUi);

        return retList;
    }

    [HttpPost]
    public async Task<bool> CheckAccessAssignments(DelegatedAdminRelationshipUi adminRelationship)
    {
        // The UI object is converted back to the service type because the policy check works on
        // service objects; true or false comes straight from the service.
        var adminRelationshipConverted = WebMapper.ToDelegatedAdminRelationship(adminRelationship);

        var retVal =  await Proxies.MicrosoftOnline
            .CheckPolicyMatchForAdminRelationshipAccessAssignmentsAsync(adminRelationshipConverted);

        return retVal;
    }

    [HttpPost]
    public async Task CreateDelegatedAdminRelationship(int orgItemId, string selectedPolicyName)
    {
        // Which policy shapes the new relationship is decided by the service from the selected
        // policy name.
        await Proxies.MicrosoftOnline.CreateDelegatedAdminRelationshipAsync(orgItemId,selectedPolicyName);
    }

    [HttpPost]
    public async Task DeleteDelegatedAdminRelationship(int orgItemId, DelegatedAdminRelationshipUi adminRelationshipUi)
    {
        // Deletion needs both the organization id and the full converted relationship, not just
        // its id.
        var adminRelationship = WebMapper.ToDelegatedAdminRelationship(adminRelationshipUi);

        await Proxies.MicrosoftOnline.DeleteDelegatedAdminRelationshipAsync(orgItemId, adminRelationship);
    }

    [HttpPost]
    public async Task CreateAdminRelationshipApprovalRequest(string adminRelationshipId)
    {
        // Only the relationship id is sent; the approval request itself is built by the service.
        await Proxies.MicrosoftOnline.CreateAdminRelationshipApprovalRequestAsync(adminRelationshipId);
    }

    [HttpPost]
    public async Task SendAdminRelationshipInvitation(int orgItemId , string adminRelationshipId)
    {
        // The invitation is tied to the organization as well as to the relationship id.
        await Proxies.MicrosoftOnline.SendAdminRelationshipInvitationAsync(orgItemId, adminRelationshipId);
    }

    [HttpPost]
    public async Task CreateAdminRelationshipTerminateRequest(string adminRelationshipId)
    {
        await Proxies.MicrosoftOnline.CreateAdminRelationshipTerminateRequestAsync(adminRelationshipId);
    }

    [HttpPost]
    public async Task CreateAdminRelationshipAccessAssignments(int orgItemId, 
        DelegatedAdminRelationshipUi adminRelationship)
    {
        var adminRelationshipConverted = WebMapper.ToDelegatedAdminRelationship(adminRelationship);

        // Assignments are created from the converted relationship within the given organization.
        await Proxies.MicrosoftOnline
            .CreateAdminRelationshipAccessAssignmentsAsync(orgItemId, adminRelationshipConverted);
    }

    [HttpPost]
    public async Task<bool> CheckPolicyMatch(DelegatedAdminRelationshipUi adminRelationship)
    {
        // Checks the relationship itself against policy, whereas CheckAccessAssignments checks its
        // access assignments.
        var adminRelationshipConverted = WebMapper.ToDelegatedAdminRelationship(adminRelationship);

        var retVal = await Proxies.MicrosoftOnline.CheckPolicyMatchForAdminRelationshipAsync(adminRelationshipConverted);

        return retVal;
    }
}
