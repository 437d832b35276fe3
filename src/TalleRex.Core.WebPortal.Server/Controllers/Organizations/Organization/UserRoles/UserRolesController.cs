/*
 * Exposes one organization's user roles to the web portal as POST-only API actions: role
 * definitions, matching, per-account assignment with previews, single and bulk compliance checks
 * and fixes, drift reports with an Excel export, and self-service templates. Every action first
 * awaits DemandAnyAsync, which passes when the current user holds at least one of the listed peer
 * permissions at the given access level and otherwise throws ForbiddenAccessException. The action
 * then forwards its arguments to Proxies.Organizations and maps the reply to UI DTOs through
 * WebMapper. Most collection replies treat a null result as an empty array. The bulk actions blank
 * error, reason or message text before returning.
 */
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using System.Globalization;
using UserRoleConditionType = TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles.UserRoleConditionType;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.UserRoles;

/// <summary>
/// Requires an authenticated caller, and the route template puts the action method name in the URL.
/// The proxies and authorizedUser constructor arguments go to ControllerBaseExt, which exposes them
/// here as Proxies and AuthorizedUser. The other three services are captured by the primary
/// constructor and used directly by the actions.
/// </summary>
[Authorize]
[ApiController]
[Route("api/Organizations/Organization/UserRoles/[controller]/[action]")]
public class UserRolesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser,
    PackageContextService packageContextService, UserOffice365LicensesService licensesService,
    PeerRoleService peerRoleService)
    : ControllerBaseExt(proxies, authorizedUser), IUserRolesController
{
    [HttpPost]
    public async Task<UserRoleDefinitionUi[]> GetUserRoles(int orgItemId, int packageId)
    {
        // A caller passes with any one of the three permissions at ORGANIZATION_READ level.
        // Holding ORGANIZATION_ACTIVE_USERS_READ alone is enough to list roles.
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_READ, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE,
            PeerPerm.ORGANIZATION_ACTIVE_USERS_READ);

        var roles = await Proxies.Organizations.GetUserRolesAsync(orgItemId);
        // A null reply from the proxy becomes an empty array, so the client always receives an
        // array.
        return (roles ?? []).ToArray(WebMapper.ToUserRoleDefinitionUi);
    }

    [HttpPost]
    public async Task<UserRoleReferenceUi[]> GetUserRoleReferences(int orgItemId)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_READ, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE,
            PeerPerm.ORGANIZATION_ACTIVE_USERS_READ);

        var references = await Proxies.Organizations.GetUserRoleReferencesAsync(orgItemId);
        return (references ?? []).ToArray(WebMapper.ToUserRoleReferenceUi);
    }

    [HttpPost]
    public async Task<bool> HasUserRoles(int orgItemId)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_READ, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE,
            PeerPerm.ORGANIZATION_ACTIVE_USERS_READ);

        return await Proxies.Organizations.HasUserRolesAsync(orgItemId);
    }

    [HttpPost]
    public async Task<UserRoleOptionsUi> GetUserRoleOptions(int orgItemId, int packageId)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_READ, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE,
            PeerPerm.ORGANIZATION_ACTIVE_USERS_READ);

        // The package context, Office 365 settings and license resource groups are gathered first.
        // The flags below are computed from them together with the caller's permissions.
        var packageContext = await packageContextService.GetCachedPackageContext(packageId);
        var o365Settings = await Proxies.Organizations.GetOrganizationO365SettingsAsync(orgItemId);
        var resourceGroups = await licensesService.GetOrgUsersO365ResourceGroups(orgItemId);

        // Missing O365 settings count as a tenant that is not read-only. With null settings,
        // IsReadOnlyTenant is false and IsO365Tenant is false.
        var isReadOnlyTenant = o365Settings?.AppPermissionsReadOnly ?? false;
        // This single-argument HasPerm overload is not the four-argument form used by
        // DemandAnyAsync.
        var rdsAdmin = await peerRoleService.HasPerm(PeerPerm.ORGANIZATION_USE_RDS_ADMIN);
        var cloudFoldersRead = await peerRoleService.HasPerm(PeerPerm.ORGANIZATION_CLOUD_FOLDERS_READ);

        // Each section flag needs both a package feature and a permission. For example, a package
        // with an "RDS.Users" quota but a caller without ORGANIZATION_USE_RDS_ADMIN gets
        // RdsSectionVisible false. A read-only tenant hides Intune apps even when the caller holds
        // the application-access permission.
        return new UserRoleOptionsUi
        {
            RdsSectionVisible = packageContext.Quotas.ContainsKey("RDS.Users") && rdsAdmin,
            IntuneAppsVisible = await peerRoleService.HasPerm(PeerPerm.ORGANIZATION_APPLICATION_ACCESS_READ)
                                && !isReadOnlyTenant,
            CloudFoldersSectionVisible = packageContext.Groups.ContainsKey("CynedexCloudFolders") && cloudFoldersRead,
            IsO365Tenant = o365Settings?.TenantId.HasValue ?? false,
            ExchangeOnlineEnabled = resourceGroups.Any(r => r.Name == "ExchangeOnline"),
            SharePointOnlineEnabled = resourceGroups.Any(r => r.Name == "SharePointOnline"),
            IsReadOnlyTenant = isReadOnlyTenant
        };
    }

    [HttpPost]
    public async Task<int> AddOrUpdateUserRole(int orgItemId, int packageId, UserRoleDefinitionUi userRole,
        int? sourceTemplateId = null)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_RW, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE);

        // Normalization runs before the location check, so the check sees the normalized
        // conditions.
        UserRoleDefinitionUiGuard.Normalize(userRole);

        // Only the first Location condition is validated. Its value must parse as an
        // invariant-culture integer under NumberStyles.Integer, so " -5 " and "12" pass, while
        // "12a", "", "1,000" and null fail and raise a localized ApiException.
        var locationCondition = userRole.Conditions.FirstOrDefault(c => c.Type == UserRoleConditionType.Location);
        if (locationCondition != null && !int.TryParse(locationCondition.Value, NumberStyles.Integer,
                CultureInfo.InvariantCulture, out _))
        {
            throw new ApiException(this.Localize("Error.LOCATION_CONDITION_INVALID"));
        }

        // The proxy's int result is returned unchanged. sourceTemplateId is forwarded as given,
        // including null.
        return await Proxies.Organizations.AddOrUpdateUserRoleAsync(orgItemId, userRole.ToUserRoleDefinition(), sourceTemplateId);
    }

    [HttpPost]
    public async Task RemoveUserRole(int orgItemId, int userRoleId)
    {
        // Removing a role demands ORGANIZATION_READ_WRITE_DELETE, a different access level from
        // the ORGANIZATION_RW that adding or updating requires.
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_READ_WRITE_DELETE,
            PeerPerm.ORGANIZATION_USER_ROLES_MANAGE);

        await Proxies.Organizations.RemoveUserRoleAsync(orgItemId, userRoleId);
    }

    [HttpPost]
    public async Task<int[]> GetMatchingUserRoleIds(int orgItemId, string jobTitle, string department, int locationId)
    {
        // Matching is allowed with ORGANIZATION_ACTIVE_USERS_READ alone and does not require the
        // user-roles management permission.
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_READ, PeerPerm.ORGANIZATION_ACTIVE_USERS_READ);

        // Null job title and department are sent as empty strings, and a null reply becomes an
        // empty array.
        return await Proxies.Organizations.GetMatchingUserRoleIdsAsync(orgItemId, jobTitle ?? string.Empty,
            department ?? string.Empty, locationId) ?? [];
    }

    [HttpPost]
    public async Task<UserRoleMergeResultUi> MergeUserRoles(int orgItemId, int[] userRoleIds)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_READ, PeerPerm.ORGANIZATION_ACTIVE_USERS_READ);

        // A null id list is sent as an empty array. The merge itself needs only read access.
        var merged = await Proxies.Organizations.MergeUserRolesAsync(orgItemId, userRoleIds ?? []);
        return WebMapper.ToUserRoleMergeResultUi(merged);
    }

    [HttpPost]
    public async Task<UserRoleReferenceUi[]> GetUserRoleAssignments(int orgItemId, int accountId)
    {
        // Per-account reads from here on need the user-roles management permission and no longer
        // accept ORGANIZATION_ACTIVE_USERS_READ.
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_READ, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE);

        var assignments = await Proxies.Organizations.GetUserRoleAssignmentsAsync(orgItemId, accountId);
        return (assignments ?? []).ToArray(WebMapper.ToUserRoleReferenceUi);
    }

    [HttpPost]
    public async Task<UserRoleComplianceResultUi> CheckCompliance(int orgItemId, int accountId)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_READ, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE);

        var compliance = await Proxies.Organizations.CheckUserRolesComplianceAsync(orgItemId, accountId);
        return WebMapper.ToUserRoleComplianceResultUi(compliance);
    }

    [HttpPost]
    public async Task<UserRoleChangePreviewUi> PreviewAssign(int orgItemId, int accountId, int userRoleId)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_READ, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE);

        // Previews need only read access. The matching AssignUserRole and UnassignUserRole calls
        // need ORGANIZATION_RW.
        var preview = await Proxies.Organizations.PreviewAssignUserRoleAsync(orgItemId, accountId, userRoleId);
        return WebMapper.ToUserRoleChangePreviewUi(preview);
    }

    [HttpPost]
    public async Task<UserRoleChangePreviewUi> PreviewRemove(int orgItemId, int accountId, int userRoleId)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_READ, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE);

        var preview = await Proxies.Organizations.PreviewRemoveUserRoleAsync(orgItemId, accountId, userRoleId);
        return WebMapper.ToUserRoleChangePreviewUi(preview);
    }

    [HttpPost]
    public async Task<UserRoleApplyResultUi> AssignUserRole(int orgItemId, int accountId, int userRoleId,
        string[] changeKeys)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_RW, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE);

        // changeKeys is forwarded unchanged, null included, unlike the id arrays of the bulk
        // actions, which are replaced by an empty array.
        var result = await Proxies.Organizations.AssignUserRoleAsync(orgItemId, accountId, userRoleId, changeKeys);
        return WebMapper.ToUserRoleApplyResultUi(result);
    }

    [HttpPost]
    public async Task<UserRoleApplyResultUi> UnassignUserRole(int orgItemId, int accountId, int userRoleId,
        string[] changeKeys)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_RW, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE);

        var result = await Proxies.Organizations.UnassignUserRoleAsync(orgItemId, accountId, userRoleId, changeKeys);
        return WebMapper.ToUserRoleApplyResultUi(result);
    }

    [HttpPost]
    public async Task<UserRoleApplyResultUi> FixIssues(int orgItemId, int accountId, string[] issueKeys)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_RW, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE);

        // issueKeys is forwarded as given. The single-account fix demands ORGANIZATION_RW.
        var result = await Proxies.Organizations.FixUserRoleIssuesAsync(orgItemId, accountId, issueKeys);
        return WebMapper.ToUserRoleApplyResultUi(result);
    }

    [HttpPost]
    public async Task<UserRoleBulkCheckSummaryUi> CheckComplianceBulk(int orgItemId, int[] accountIds)
    {
        // This bulk check demands ORGANIZATION_RW, while the single-account CheckCompliance
        // accepts ORGANIZATION_READ.
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_RW, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE);

        var summary = await Proxies.Organizations.CheckUserRolesComplianceBulkAsync(orgItemId, accountIds ?? []);
        var result = WebMapper.ToUserRoleBulkCheckSummaryUi(summary);

        // Raw failure text is not passed to the client; a generic message is shown instead.
        foreach (var user in result.Users.Where(u => !string.IsNullOrEmpty(u.Error)))
        {
            // Only entries with a non-empty Error are rewritten. Entries whose Error is null or
            // empty keep the value WebMapper produced.
            user.Error = "failed";
        }

        return result;
    }

    [HttpPost]
    public async Task<UserRoleBulkFixPreviewUi> PreviewFixBulk(int orgItemId, int[] accountIds)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_READ, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE);

        var preview = await Proxies.Organizations.PreviewFixUserRoleIssuesBulkAsync(orgItemId, accountIds ?? []);
        var result = WebMapper.ToUserRoleBulkFixPreviewUi(preview);

        // Skip reasons carry provider detail — drop them server-side.
        foreach (var skipped in result.Skipped)
        {
            // Every skipped entry is cleared, whatever its reason text. The other fields of the
            // entry are kept.
            skipped.Reason = null;
        }

        return result;
    }

    [HttpPost]
    public async Task<UserRoleBulkResultUi[]> FixIssuesBulk(int orgItemId, [FromQuery] int[] accountIds,
        [FromQuery] string[] excludedKinds, bool includeLicenses = false)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_RW, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE);

        var results = await Proxies.Organizations.FixUserRoleIssuesBulkAsync(
            orgItemId, accountIds ?? [], excludedKinds ?? [], includeLicenses);
        // A null reply becomes an empty array before mapping, and WithoutRawMessages then clears
        // each Message.
        return WithoutRawMessages((results ?? []).ToArray(WebMapper.ToUserRoleBulkResultUi));
    }

    [HttpPost]
    public async Task<UserRoleBulkResultUi[]> AssignUserRoleRecordOnly(int orgItemId, int[] accountIds, int userRoleId)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_RW, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE);

        // A null account list is sent as an empty array, and the results are blanked the same way
        // as in FixIssuesBulk.
        var results = await Proxies.Organizations.AssignUserRoleRecordOnlyAsync(orgItemId, accountIds ?? [], userRoleId);
        return WithoutRawMessages((results ?? []).ToArray(WebMapper.ToUserRoleBulkResultUi));
    }

    // Bulk results drop their raw message text as well.
    private static UserRoleBulkResultUi[] WithoutRawMessages(UserRoleBulkResultUi[] results)
    {
        // The elements are changed in place and the same array instance is returned. An empty
        // array comes back unchanged.
        foreach (var result in results)
        {
            result.Message = null;
        }

        return results;
    }

    [HttpPost]
    public async Task<UserRoleAssignmentInfoUi[]> GetUserRoleAssignmentDetails(int orgItemId, int accountId)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_READ, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE);

        var details = await Proxies.Organizations.GetUserRoleAssignmentDetailsAsync(orgItemId, accountId);
        return (details ?? []).ToArray(WebMapper.ToUserRoleAssignmentInfoUi);
    }

    [HttpPost]
    public async Task<UserRoleAssignedUserUi[]> GetUserRoleAssignedUsers(int orgItemId, int userRoleId)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_READ, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE);

        var users = await Proxies.Organizations.GetUserRoleAssignedUsersAsync(orgItemId, userRoleId);
        return (users ?? []).ToArray(WebMapper.ToUserRoleAssignedUserUi);
    }

    [HttpPost]
    public async Task<int[]> GetUsersWithUserRoleIds(int orgItemId)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_READ, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE);

        return await Proxies.Organizations.GetUsersWithUserRoleIdsAsync(orgItemId) ?? [];
    }

    [HttpPost]
    public async Task<UserRoleAssignmentHistoryEntryUi[]> GetUserRoleAssignmentHistory(
        int orgItemId, int? accountId = null, int? userRoleId = null, int top = 100)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_READ, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE);

        // The optional account and role filters are forwarded as null when omitted, and top
        // defaults to 100. How these values limit the entries is decided by the proxy.
        var history = await Proxies.Organizations.GetUserRoleAssignmentHistoryAsync(orgItemId, accountId, userRoleId, top);
        return (history ?? []).ToArray(WebMapper.ToUserRoleAssignmentHistoryEntryUi);
    }

    [HttpPost]
    public async Task<UserRoleDriftReportRowUi[]> GetUserRolesDriftReport(int orgItemId)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_READ, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE);

        var report = await Proxies.Organizations.GetUserRolesDriftReportAsync(orgItemId);
        return (report ?? []).ToArray(WebMapper.ToUserRoleDriftReportRowUi);
    }

    [HttpPost]
    public async Task<UserRolesDriftExcelUi> GetUserRolesDriftExcel(int orgItemId, UserRolesDriftExcelLabelsUi labels)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_READ, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE);

        // The data is the same drift report that GetUserRolesDriftReport returns, mapped to the
        // same row DTOs before the sheet is built.
        var report = await Proxies.Organizations.GetUserRolesDriftReportAsync(orgItemId);
        var rows = (report ?? []).ToArray(WebMapper.ToUserRoleDriftReportRowUi);
        // An empty report returns a default UserRolesDriftExcelUi. In that case no workbook is
        // built and the organization is not looked up.
        if (rows.Length == 0)
        {
            return new UserRolesDriftExcelUi();
        }

        string organizationName = null;
        // Failing to read the organization does not fail the export. The exception is written to
        // the console, organizationName stays null, and GetFileName receives null together with
        // orgItemId. A null organization reply also leaves the name null.
        try
        {
            var organization = await Proxies.Organizations.GetOrganizationAsync(orgItemId);
            organizationName = organization?.Name;
        }
        catch (Exception ex)
        {
            Console.WriteLine($"User Roles: the name of organization {orgItemId} could not be read, its id is used in the file name. {ex.Message}");
        }

        // The file name is built from the current UTC time. The sheet name, headers and cell text
        // all come from the client-supplied labels, and RowCount equals the number of mapped rows.
        return new UserRolesDriftExcelUi
        {
            FileName = UserRolesDriftTable.GetFileName(organizationName, orgItemId, DateTime.UtcNow),
            RowCount = rows.Length,
            Content = XlsxTableWriter.Build(labels.SheetName, UserRolesDriftTable.GetHeaders(labels),
                UserRolesDriftTable.GetRows(rows, labels))
        };
    }

    [HttpPost]
    public async Task<UserRoleMatchExplanationUi[]> ExplainUserRoleMatch(int orgItemId, string jobTitle,
        string department, int locationId)
    {
        // Uses the same permission and the same null-to-empty string handling as
        // GetMatchingUserRoleIds.
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_READ, PeerPerm.ORGANIZATION_ACTIVE_USERS_READ);

        var matches = await Proxies.Organizations.ExplainUserRoleMatchAsync(orgItemId, jobTitle ?? string.Empty,
            department ?? string.Empty, locationId);
        return (matches ?? []).ToArray(WebMapper.ToUserRoleMatchExplanationUi);
    }

    [HttpPost]
    public async Task<UserRoleDefinitionUi[]> GetSelfServiceTemplates(int orgItemId, int packageId)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_READ, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE,
            PeerPerm.ORGANIZATION_ACTIVE_USERS_READ);

        // Templates are looked up by organization only. packageId is accepted but not passed to
        // the proxy.
        var templates = await Proxies.Organizations.GetSelfServiceTemplatesForOrgAsync(orgItemId);
        return (templates ?? []).ToArray(WebMapper.ToUserRoleDefinitionUi);
    }

    [HttpPost]
    public async Task<UserRoleTemplateResolveUi> ResolveSelfServiceTemplate(int orgItemId, int packageId, int templateId)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_READ, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE,
            PeerPerm.ORGANIZATION_ACTIVE_USERS_READ);

        // The resolve call passes orgItemId and templateId, and the single result is mapped
        // without a null check in this method.
        var resolved = await Proxies.Organizations.ResolveSelfServiceTemplateForOrgAsync(orgItemId, templateId);
        return WebMapper.ToUserRoleTemplateResolveUi(resolved);
    }

    [HttpPost]
    public async Task<UserRoleTemplateComparisonUi> GetUserRoleTemplateComparison(int orgItemId, int userRoleId)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_READ, PeerPerm.ORGANIZATION_USER_ROLES_MANAGE);

        var comparison = await Proxies.Organizations.GetUserRoleTemplateComparisonAsync(orgItemId, userRoleId);
        return WebMapper.ToUserRoleTemplateComparisonUi(comparison);
    }

    [HttpPost]
    public async Task DetachUserRoleFromTemplate(int orgItemId, int userRoleId)
    {
        // Detaching and adopting templates both change the role, so they demand ORGANIZATION_RW.
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_RW,
            PeerPerm.ORGANIZATION_USER_ROLES_MANAGE);

        await Proxies.Organizations.DetachUserRoleFromTemplateAsync(orgItemId, userRoleId);
    }

    [HttpPost]
    public async Task AdoptUserRoleTemplate(int orgItemId, int userRoleId, int templateId)
    {
        await DemandAnyAsync(RoleAccessTypeUi.ORGANIZATION_RW,
            PeerPerm.ORGANIZATION_USER_ROLES_MANAGE);

        await Proxies.Organizations.AdoptUserRoleTemplateAsync(orgItemId, userRoleId, templateId);
    }

    private async Task DemandAnyAsync(RoleAccessTypeUi access, params PeerPerm[] perms)
    {
        // The user is fetched once and reused for every permission check.
        var user = await AuthorizedUser.GetUser();
        // Permissions are tried in the order given, all at the same access level, and the loop
        // returns at the first match without checking later ones. For example, a caller holding
        // only ORGANIZATION_ACTIVE_USERS_READ fails the first two checks in GetUserRoles and
        // passes on the third.
        foreach (var perm in perms)
        {
            if (await peerRoleService.HasPerm(user, perm, access, false))
            {
                return;
            }
        }
        // The thrown exception carries the full list of requested permissions. A call with no
        // permissions listed always reaches this line.
        throw new ForbiddenAccessException(perms);
    }

}
