using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement;
using System.Threading.Tasks;
using System;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Code;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureInformationProtection;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.EnterpriseServer.Models;
using System.Linq;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Sql;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderForCloud;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Databases;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ActivityLog;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Compute;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataProtection;
using TalleRex.Providers.Base.MicrosoftOnlineServices.LogAnalytics;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Network;
using TalleRex.Providers.Base.MicrosoftOnlineServices.RecoveryServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ResourceManagement;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AiServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AuditLog;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Copilot;
using TalleRex.Providers.Base.MicrosoftOnlineServices.KeyVault;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Web;
using System.Collections.Generic;
using TalleRex.EnterpriseServer.Base.Intune;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;
using TalleRex.Providers.Base.MicrosoftOnlineServices.CustomerSnapshotReport;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EDiscovery;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SensitivityLabels;
using TalleRex.EnterpriseServer.Base.o365;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth;
using global::System.Data;
using RiskyUser = TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskyUser;
using RiskStatusFilter = TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskStatusFilter;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SecurityCenter;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim;

using System.Net.Http;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Servers;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The tenant's users, OneDrive, Entra role assignments, the Defender security contacts and the app that the panel
/// registers in the tenant. Provider work goes to the organization's Microsoft Online provider; the panel keeps the
/// accounts' cloud IDs and the app's credentials.
/// </summary>
public partial class MicrosoftOnlineServicesController
{
    /// <summary>The Entra ID P2 service plan (AAD_PREMIUM_P2) that risk and PIM pages need.</summary>
    private const string AadPremiumP2ServicePlanId = "eec0eb4f-6444-4f95-aba0-50c24d67f998";

    /// <summary>The Graph application roles that a mailbox archive export needs.</summary>
    private static readonly string[] MailboxArchiveExportRoles = ["MailboxItem.ImportExport.All", "MailboxFolder.Read.All"];

    #region OneDrive

    public Task<List<O365OneDriveInfo>> GetO365OneDrivesInfo(int itemId, string[] usersPrincipalNames) =>
        Task.FromResult((MsolTenantCall(itemId, (p, s) => p.GetO365OneDrivesInfo(s, usersPrincipalNames ?? Array.Empty<string>()))
            ?? Array.Empty<O365OneDriveInfo>()).ToList());

    public Task<OneDriveInfo> GetOneDriveInfo(int organizationItemId, string userPrincipalName)
    {
        var drive = MsolTenantCall(organizationItemId, (p, s) => p.GetO365OneDrivesInfo(s, new[] { userPrincipalName }))?.FirstOrDefault();
        return Task.FromResult(drive == null ? null! : new OneDriveInfo
        {
            StorageQuotaMB = drive.StorageQuotaMB,
            StorageUsageCurrentMB = drive.StorageUsageCurrentMB,
        });
    }

    public void RemoveOneDriveOwner(int itemId, string userPrincipalName, string ownerIdentity)
    {
        MsolTenantDo(itemId, (p, s) => p.RemoveOneDriveOwner(s, userPrincipalName, ownerIdentity));
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "REMOVE_ONEDRIVE_OWNER", userPrincipalName, $"ItemID={itemId};Owner={ownerIdentity}");
    }

    public void SetOneDriveNewOwner(int itemId, string userPrincipalName, string newOwnerIdentity)
    {
        MsolTenantDo(itemId, (p, s) => p.SetOneDriveNewOwner(s, userPrincipalName, newOwnerIdentity));
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "SET_ONEDRIVE_OWNER", userPrincipalName, $"ItemID={itemId};Owner={newOwnerIdentity}");
    }

    public SiteUser[] GetOneDriveOwners(int itemId, string userPrincipalName) =>
        MsolTenantCall(itemId, (p, s) => p.GetSiteCollectionAdmins(s, userPrincipalName)) ?? Array.Empty<SiteUser>();

    public string GetLinkToOneDrive(int itemId, string userPrincipalName) =>
        MsolTenantCall(itemId, (p, s) => p.GetO365OneDrivesInfo(s, new[] { userPrincipalName }))?.FirstOrDefault()?.Url!;

    /// <summary>The organization's licensed accounts whose OneDrive the tenant answers for.</summary>
    public List<OrganizationUser> GetO365UserPrincipalNamesWithOneDriveLicenses(int itemId)
    {
        MsoOrganization(itemId);
        var licensed = _db.ExchangeAccounts.AsNoTracking()
            .Where(a => a.ItemID == itemId && a.UserPrincipalName != null && _db.O365UserLicenses.Any(l => l.AccountID == a.AccountID))
            .Select(a => new { a.AccountID, a.UserPrincipalName, a.DisplayName, a.AzureObjectId }).ToList();
        if (licensed.Count == 0)
            return new List<OrganizationUser>();
        var drives = MsolTenantCall(itemId, (p, s) => p.GetO365OneDrivesInfo(s, licensed.Select(a => a.UserPrincipalName!).ToArray()))
            ?? Array.Empty<O365OneDriveInfo>();
        var owners = new HashSet<string>(drives.Where(d => !string.IsNullOrEmpty(d.Url) && d.Owner != null).Select(d => d.Owner), StringComparer.OrdinalIgnoreCase);
        return licensed.Where(a => owners.Contains(a.UserPrincipalName!))
            .Select(a => new OrganizationUser { AccountId = a.AccountID, UserPrincipalName = a.UserPrincipalName!, DisplayName = a.DisplayName!, AzureObjectId = a.AzureObjectId! })
            .ToList();
    }

    #endregion

    #region Entra roles (PIM)

    public EntraRoleAssignment[] GetRoleAssignmentInstances(int itemId, string userPrincipalId) =>
        MsolTenantCall(itemId, (p, s) => p.GetRoleAssignmentInstances(s, userPrincipalId));

    public EntraRoleAssignment[] GetRoleEligibilityInstances(int itemId, string userPrincipalId) =>
        MsolTenantCall(itemId, (p, s) => p.GetRoleEligibilityInstances(s, userPrincipalId));

    public EntraRoleAssignment[] GetExpiredRoleAssignments(int itemId, string userPrincipalId) =>
        MsolTenantCall(itemId, (p, s) => p.GetExpiredRoleAssignments(s, userPrincipalId));

    public DirectoryRole[] GetDirectoryRoleTemplates(int itemId) => MsolTenantCall(itemId, (p, s) => p.GetDirectoryRoleTemplates(s));

    public void RemoveRoleEligibility(int itemId, string userPrincipalId, string roleDefinitionId) =>
        MsolRoleChange(itemId, "REMOVE_ROLE_ELIGIBILITY", userPrincipalId, roleDefinitionId, (p, s) => p.RemoveRoleEligibility(s, userPrincipalId, roleDefinitionId));

    public void CreateRoleEligibility(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime) =>
        MsolRoleChange(itemId, "CREATE_ROLE_ELIGIBILITY", userPrincipalId, roleDefinitionId,
            (p, s) => p.CreateRoleEligibility(s, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime));

    public void RemoveRoleAssignment(int itemId, string userPrincipalId, string roleDefinitionId) =>
        MsolRoleChange(itemId, "REMOVE_ROLE_ASSIGNMENT", userPrincipalId, roleDefinitionId, (p, s) => p.RemoveRoleAssignment(s, userPrincipalId, roleDefinitionId));

    public void ActivateEligibleRoleAssignment(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime) =>
        MsolRoleChange(itemId, "ACTIVATE_ROLE", userPrincipalId, roleDefinitionId,
            (p, s) => p.ActivateEligibleRoleAssignment(s, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime));

    public void CreateRoleAssignment(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime) =>
        MsolRoleChange(itemId, "CREATE_ROLE_ASSIGNMENT", userPrincipalId, roleDefinitionId,
            (p, s) => p.CreateRoleAssignment(s, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime));

    public void UpdateRoleAssignment(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime) =>
        MsolRoleChange(itemId, "UPDATE_ROLE_ASSIGNMENT", userPrincipalId, roleDefinitionId,
            (p, s) => p.UpdateRoleAssignment(s, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime));

    public void UpdateRoleEligibility(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime) =>
        MsolRoleChange(itemId, "UPDATE_ROLE_ELIGIBILITY", userPrincipalId, roleDefinitionId,
            (p, s) => p.UpdateRoleEligibility(s, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime));

    public void ExtendRoleAssignment(int itemId, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset? endDateTime) =>
        MsolRoleChange(itemId, "EXTEND_ROLE_ASSIGNMENT", userPrincipalId, roleDefinitionId,
            (p, s) => p.ExtendRoleAssignment(s, userPrincipalId, roleDefinitionId, justification, endDateTime));

    /// <summary>A role change in the tenant, written to the audit log as the signed-in user's action.</summary>
    private void MsolRoleChange(int itemId, string action, string userPrincipalId, string roleDefinitionId,
        Action<MicrosoftOnlineServicesProxy, OrganizationO365Settings> change)
    {
        MsolTenantDo(itemId, change);
        _taskManager.WriteInfo("MICROSOFT_ONLINE", action, userPrincipalId, $"ItemID={itemId};RoleDefinitionId={roleDefinitionId}");
    }

    /// <summary>Whether the tenant has the Entra ID P2 plan enabled.</summary>
    public bool CheckAzurePremiumP2License(int itemId)
    {
        // An organization not joined to a tenant yet (the Azure settings page's new tenant form) has none of the tenant's.
        if (_orgs.GetOrganizationO365TenantId(itemId) == null)
            return false;
        var info = MsolTenantCall(itemId, (p, s) => p.GetTenantSkuInfo(s));
        return info?.AssignedPlans?.Any(plan => string.Equals(plan.ServicePlanId, AadPremiumP2ServicePlanId, StringComparison.OrdinalIgnoreCase)
            && string.Equals(plan.CapabilityStatus, "Enabled", StringComparison.OrdinalIgnoreCase)) == true;
    }

    #endregion

    #region Defender security contacts

    public SecurityPolicy GetSecurityPolicy(int itemId, string subscriptionId, string tenantId)
    {
        MsolDemandOwnTenant(itemId, tenantId);
        return MsolTenantCall(itemId, (p, s) => p.GetSecurityPolicy(s, subscriptionId));
    }

    public void UpdateSecurityPolicySecurityContactEmails(int itemId, string subscriptionId, List<string> securityEmails, string tenantId)
    {
        MsolDemandOwnTenant(itemId, tenantId);
        var settings = MsolTenantSettings(itemId);
        var proxy = MsolOrgProxy(itemId);
        var policy = proxy.GetSecurityPolicy(settings, subscriptionId)
            ?? throw new InvalidOperationException($"Subscription {subscriptionId} has no security policy.");
        policy.Properties ??= new SecurityPolicyProperties();
        policy.Properties.SecurityContactConfiguration ??= new SecurityContactConfiguration();
        policy.Properties.SecurityContactConfiguration.SecurityContactEmails =
            (securityEmails ?? new List<string>()).Where(e => !string.IsNullOrWhiteSpace(e)).Select(e => e.Trim()).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
        proxy.UpdateSubscriptionSecurityPolicy(settings, policy);
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "UPDATE_SECURITY_CONTACTS", subscriptionId, $"ItemID={itemId}");
    }

    /// <summary>A tenant named by the caller must be the organization's own: another organization's tenant is refused.</summary>
    private void MsolDemandOwnTenant(int itemId, string tenantId)
    {
        var own = MsolTenantSettings(itemId).TenantId!.Value;
        if (!string.IsNullOrEmpty(tenantId) && (!Guid.TryParse(tenantId, out var given) || given != own))
            throw new UnauthorizedAccessException($"Tenant {tenantId} is not the tenant of organization {itemId}.");
    }

    #endregion

    #region The panel's app in the tenant

    public TalleRex.Providers.Base.ResultObjects.ResultObject RegenerateO365ApiClientCredential(int itemId) => MsolResult(() =>
    {
        var settings = MsolTenantSettings(itemId);
        var credentials = MsolOrgProxy(itemId).RegenerateApplicationCredentials(MsolTenantId(itemId), MsolTenantApp(itemId, settings));
        MsolSaveTenantApp(itemId, credentials);
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "REGENERATE_TENANT_APP", credentials.AppId, $"ItemID={itemId}");
    });

    public TalleRex.Providers.Base.MicrosoftOnlineServices.Office365.O365RegisterNewApiClientResult O365RegisterNewApiClient(int itemId)
    {
        var result = new O365RegisterNewApiClientResult();
        var outcome = MsolResult(() =>
        {
            var settings = MsolTenantSettings(itemId);
            var credentials = MsolOrgProxy(itemId).CreateOrUpdateApplication(MsolTenantId(itemId), MsolTenantApp(itemId, settings), Array.Empty<string>());
            MsolSaveTenantApp(itemId, credentials);
            _taskManager.WriteInfo("MICROSOFT_ONLINE", "REGISTER_TENANT_APP", credentials.AppId, $"ItemID={itemId}");
        });
        result.IsSuccess = outcome.IsSuccess;
        result.ErrorCodes.AddRange(outcome.ErrorCodes);
        return result;
    }

    public ResultObject AdjustTenantApplication(int itemId, string refreshToken) => MsolResult(() =>
    {
        var settings = MsolTenantSettings(itemId);
        var credentials = MsolOrgProxy(itemId).CreateOrUpdateApplicationByAdminCredentials(MsolTenantId(itemId), MsolTenantApp(itemId, settings),
            refreshToken, Array.Empty<string>());
        MsolSaveTenantApp(itemId, credentials);
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "ADJUST_TENANT_APP", credentials.AppId, $"ItemID={itemId}");
    });

    /// <summary>
    /// Trades the tenant admin's sign-in code for a refresh token at Microsoft's sign-in service, as the panel's
    /// multi-tenant app (its client ID and secret are the settings of the space's Microsoft Online service). An empty
    /// tenant means the organization's own.
    /// </summary>
    public async Task<string> GetTenantAdminRefreshToken(int itemId, string tenantId, string authorizationCode, string redirectUri)
    {
        var tenant = string.IsNullOrEmpty(tenantId) ? MsolTenantId(itemId) : tenantId;
        var org = MsoOrganization(itemId);
        var serviceId = Servers.ServiceProxyFactory.GetPackageServiceId(_db, org.PackageId, ResourceGroups.MicrosoftOnlineServices);
        if (serviceId == 0)
            throw new InvalidOperationException($"The space of organization {itemId} has no Microsoft Online service.");
        var values = Servers.ServiceProxyFactory.GetProviderSettings(_db, serviceId).Select(v => v.Split('=', 2))
            .ToDictionary(v => v[0], v => v.Length > 1 ? v[1] : "", StringComparer.OrdinalIgnoreCase);
        using var http = new HttpClient();
        var form = new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["client_id"] = values.GetValueOrDefault("TalleRexApplicationClientId") ?? "",
            ["client_secret"] = values.GetValueOrDefault("TalleRexApplicationClientSecret") ?? "",
            ["grant_type"] = "authorization_code",
            ["code"] = authorizationCode ?? "",
            ["redirect_uri"] = redirectUri ?? "",
            ["scope"] = "https://graph.microsoft.com/.default offline_access",
        });
        var response = await http.PostAsync($"https://login.microsoftonline.com/{Uri.EscapeDataString(tenant)}/oauth2/v2.0/token", form);
        var body = await response.Content.ReadAsStringAsync();
        if (!response.IsSuccessStatusCode)
            throw new InvalidOperationException($"The sign-in code was refused ({(int)response.StatusCode}): {body}");
        using var json = global::System.Text.Json.JsonDocument.Parse(body);
        return json.RootElement.TryGetProperty("refresh_token", out var token) ? token.GetString()! : null!;
    }

    public bool CheckApplicationExistence(int itemId)
    {
        if (_orgs.GetOrganizationO365TenantId(itemId) == null)
            return false;
        var settings = MsolTenantSettings(itemId);
        if (string.IsNullOrEmpty(settings.TenantApplicationClientId))
            return false;
        return MsolOrgProxy(itemId).CheckApplicationExists(MsolTenantId(itemId), MsolTenantApp(itemId, settings));
    }

    public void AddApplicationApiPermissions(int itemId, TenantAppPermissionsScope permissionsScope)
    {
        var settings = MsolTenantSettings(itemId);
        MsolOrgProxy(itemId).AddApplicationApiPermissions(MsolTenantId(itemId), MsolTenantApp(itemId, settings), permissionsScope);
    }

    public void AddApplicationApiPermissionsOnBehalfOfTenantAdmin(int itemId, TenantAppPermissionsScope permissionsScope, string tenantAdminRefreshToken)
    {
        var settings = MsolTenantSettings(itemId);
        MsolOrgProxy(itemId).AddApplicationApiPermissionsOnBehalfOfTenantAdmin(MsolTenantId(itemId), MsolTenantApp(itemId, settings), permissionsScope, tenantAdminRefreshToken);
    }

    public bool RemoveApplicationApiPermissions(int itemId)
    {
        var settings = MsolTenantSettings(itemId);
        return MsolOrgProxy(itemId).RemoveApplicationApiPermissions(MsolTenantId(itemId), MsolTenantApp(itemId, settings));
    }

    public bool RemoveApplicationApiPermissionsOnBehalfOfTenantAdmin(int itemId, string tenantAdminRefreshToken)
    {
        var settings = MsolTenantSettings(itemId);
        return MsolOrgProxy(itemId).RemoveApplicationApiPermissionsOnBehalfOfTenantAdmin(MsolTenantId(itemId), MsolTenantApp(itemId, settings), tenantAdminRefreshToken);
    }

    public void RegenerateApplicationCredentials(int itemId)
    {
        var settings = MsolTenantSettings(itemId);
        MsolSaveTenantApp(itemId, MsolOrgProxy(itemId).RegenerateApplicationCredentials(MsolTenantId(itemId), MsolTenantApp(itemId, settings)));
    }

    /// <summary>The export's Graph roles that the tenant's app has not been granted.</summary>
    public string[] GetMissingMailboxArchiveExportPermissions(int itemId)
    {
        var settings = MsolTenantSettings(itemId);
        var granted = MsolOrgProxy(itemId).GetTenantApplicationGrantedGraphRoles(MsolTenantId(itemId), MsolTenantApp(itemId, settings)) ?? Array.Empty<string>();
        return MailboxArchiveExportRoles.Where(r => !granted.Contains(r, StringComparer.OrdinalIgnoreCase)).ToArray();
    }

    public TenantAppPermissionsScope GetApiPermissionsScope(int itemId)
    {
        var settings = MsolTenantSettings(itemId);
        return MsolOrgProxy(itemId).GetApiPermissionsScope(MsolTenantId(itemId), MsolTenantApp(itemId, settings));
    }

    public TenantAppPermissionsScope GetApiPermissionsScopeOnBehalfOfTenantAdmin(int itemId, string tenantAdminRefreshToken)
    {
        var settings = MsolTenantSettings(itemId);
        return MsolOrgProxy(itemId).GetApiPermissionsScopeOnBehalfOfTenantAdmin(MsolTenantId(itemId), MsolTenantApp(itemId, settings), tenantAdminRefreshToken);
    }

    public void AssignRolesForTenantApplication(int itemId) =>
        MsolOrgProxy(itemId).AssignRolesForTenantApplication(MsolTenantSettings(itemId).TenantId!.Value);

    public void AssignRolesForTenantApplicationOnBehalfOfTenantAdmin(int itemId, string tenantAdminRefreshToken) =>
        MsolOrgProxy(itemId).AssignRolesForTenantApplicationOnBehalfOfTenantAdmin(MsolTenantSettings(itemId).TenantId!.Value, tenantAdminRefreshToken);

    public void DeleteRolesForTenantApplication(int itemId) =>
        MsolOrgProxy(itemId).DeleteRolesForTenantApplication(MsolTenantSettings(itemId).TenantId!.Value);

    public void DeleteRolesForTenantApplicationOnBehalfOfTenantAdmin(int itemId, string tenantAdminRefreshToken) =>
        MsolOrgProxy(itemId).DeleteRolesForTenantApplicationOnBehalfOfTenantAdmin(MsolTenantSettings(itemId).TenantId!.Value, tenantAdminRefreshToken);

    #endregion
}
