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

using Microsoft.EntityFrameworkCore;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Servers;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The organization's tenant reached through the Microsoft Online provider: risk and sign-in reports, application
/// reports, Microsoft 365 groups, service health, Log Analytics workspaces, OneDrive and Entra role assignments. The
/// organization is found (and access checked) by the organizations service; the provider is the one of the space's
/// MicrosoftOnlineServices service.
/// </summary>
public partial class MicrosoftOnlineServicesController
{
    /// <summary>The ServiceItemProperties value that keeps the secret of the app registered in the tenant.</summary>
    internal const string TenantAppSecretProperty = "TenantApplicationSecret";

    #region Organization, tenant and provider

    /// <summary>The tenant settings of a reachable organization, carrying the organization for the provider.</summary>
    private OrganizationO365Settings MsolTenantSettings(int itemId)
    {
        var org = MsoOrganization(itemId);
        var settings = _orgs.GetOrganizationO365SettingsWithoutCache(itemId);
        if (settings.TenantId == null)
            throw new InvalidOperationException($"Organization {itemId} is not joined to a Microsoft 365 tenant.");
        settings.Customer ??= new OrganizationO365SettingsCustomer { OrganizationId = org.OrganizationId };
        return settings;
    }

    private string MsolTenantId(int itemId) =>
        MsolTenantSettings(itemId).TenantId!.Value.ToString("D", global::System.Globalization.CultureInfo.InvariantCulture);

    /// <summary>The provider of the organization's space; the organization is checked first.</summary>
    private MicrosoftOnlineServicesProxy MsolOrgProxy(int itemId) => MsoProxyForPackage(MsoOrganization(itemId).PackageId);

    /// <summary>A provider call on the organization's tenant.</summary>
    private T MsolTenantCall<T>(int itemId, Func<MicrosoftOnlineServicesProxy, OrganizationO365Settings, T> call)
    {
        var settings = MsolTenantSettings(itemId);
        return call(MsolOrgProxy(itemId), settings);
    }

    private void MsolTenantDo(int itemId, Action<MicrosoftOnlineServicesProxy, OrganizationO365Settings> call)
    {
        var settings = MsolTenantSettings(itemId);
        call(MsolOrgProxy(itemId), settings);
    }

    /// <summary>
    /// The partner-wide provider (calls that name no tenant): the first Microsoft Online service of the panel. Only a
    /// signed-in panel user reaches it.
    /// </summary>
    private MicrosoftOnlineServicesProxy MsolPartnerProxy()
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Partner-wide Microsoft Online calls need a signed-in user.");
        var serviceId = MsoAllServiceIds().FirstOrDefault();
        if (serviceId == 0)
            throw new InvalidOperationException("No Microsoft Online service is set up.");
        return ServiceProxyFactory.GetServiceProxy<MicrosoftOnlineServicesProxy>(_db, serviceId);
    }

    /// <summary>An account of a reachable organization.</summary>
    private ExchangeAccountsEntity MsolAccount(int itemId, int accountId)
    {
        MsoOrganization(itemId);
        return _db.ExchangeAccounts.FirstOrDefault(a => a.AccountID == accountId && a.ItemID == itemId)
            ?? throw new InvalidOperationException($"Account {accountId} of organization {itemId} is not found.");
    }

    /// <summary>The app registered in the tenant: its client ID from the tenant settings, its secret kept on the organization.</summary>
    private TenantAppCredentials MsolTenantApp(int itemId, OrganizationO365Settings settings) => new()
    {
        AppId = settings.TenantApplicationClientId,
        AppSecret = _db.ServiceItemProperties.Where(p => p.ItemID == itemId && p.PropertyName == TenantAppSecretProperty)
            .Select(p => p.PropertyValue).FirstOrDefault()!,
    };

    private void MsolSaveTenantApp(int itemId, TenantAppCredentials credentials)
    {
        var settings = _orgs.GetOrganizationO365SettingsWithoutCache(itemId);
        settings.TenantApplicationClientId = credentials.AppId;
        _orgs.UpdateOrganizationO365Settings(itemId, settings);
        var row = _db.ServiceItemProperties.FirstOrDefault(p => p.ItemID == itemId && p.PropertyName == TenantAppSecretProperty);
        if (row == null)
            _db.ServiceItemProperties.Add(row = new ServiceItemPropertiesEntity { ItemID = itemId, PropertyName = TenantAppSecretProperty });
        row.PropertyValue = credentials.AppSecret ?? "";
        _db.SaveChanges();
    }

    private static ResultObject MsolOk() => new() { IsSuccess = true };

    private static ResultObject MsolFailed(Exception ex)
    {
        var result = new ResultObject { IsSuccess = false };
        result.ErrorCodes.Add(ex.Message);
        return result;
    }

    /// <summary>Runs provider work whose caller reads a result object: a provider failure comes back in it; access refusal still throws.</summary>
    private static ResultObject MsolResult(Action work)
    {
        try
        {
            work();
            return MsolOk();
        }
        catch (UnauthorizedAccessException)
        {
            throw;
        }
        catch (Exception ex)
        {
            return MsolFailed(ex);
        }
    }

    #endregion

    #region Risk and sign-ins

    public List<RiskDetection> GetRiskDetections(int itemId, int? startWithinLastXDays) =>
        MsolRiskDetections(itemId, startWithinLastXDays, MsolObjectIds(itemId));

    public List<RiskySignIn> GetRiskySignIns(int itemId, int? startWithinLastXDays, RiskySignInRiskState[] riskStates)
    {
        var model = MsolTenantCall(itemId, (p, s) => p.GetRiskySignIns(s, startWithinLastXDays, riskStates, MsolObjectIds(itemId)));
        if (model.HasErrors)
            throw new InvalidOperationException($"Risky sign-ins were not read ({model.ErrorStatusCode}): {model.ErrorResponseContent}");
        return model.RiskySignIns;
    }

    public List<RiskDetection> GetRiskDetectionsForUser(int itemId, int accountId)
    {
        var account = MsolAccount(itemId, accountId);
        if (string.IsNullOrEmpty(account.AzureObjectId))
            return new List<RiskDetection>();
        return MsolRiskDetections(itemId, null, new[] { account.AzureObjectId });
    }

    /// <summary>The object ids of the organization's accounts in its tenant: the users whose risks the provider reads.</summary>
    private string[] MsolObjectIds(int itemId) => _db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.AzureObjectId != null && a.AzureObjectId != "")
        .Select(a => a.AzureObjectId!).Distinct().ToArray();

    private List<RiskDetection> MsolRiskDetections(int itemId, int? days, string[]? userIds)
    {
        var model = MsolTenantCall(itemId, (p, s) => p.GetRiskDetections(s, days, userIds!, [], [], [], []));
        if (model.HasErrors)
            throw new InvalidOperationException($"Risk detections were not read ({model.ErrorStatusCode}): {model.ErrorResponseContent}");
        return model.RiskDetections;
    }

    public ApplicationExpiration[] GetTenantApplicationExpirations(int itemId) =>
        MsolOrgProxy(itemId).GetApplicationsExpirations(MsolTenantId(itemId));

    public ConsentedAppReportItem[] GetTenantConsentedApps(int itemId) =>
        MsolOrgProxy(itemId).GetConsentedAppsReport(MsolTenantId(itemId));

    public AppRegistrationHygieneItem[] GetTenantAppRegistrationHygiene(int itemId) =>
        MsolOrgProxy(itemId).GetAppRegistrationsHygiene(MsolTenantId(itemId));

    public AppConsentAuditItem[] GetTenantConsentedAppsAudit(int itemId) =>
        MsolOrgProxy(itemId).GetConsentedAppsAudit(MsolTenantId(itemId));

    public AppSignInActivityItem[] GetTenantServicePrincipalSignInActivities(int itemId) =>
        MsolOrgProxy(itemId).GetServicePrincipalSignInActivities(MsolTenantId(itemId));

    public AppSignInActivitiesPage GetTenantServicePrincipalSignInActivitiesPage(int itemId, int pageSize, string? pageToken) =>
        MsolOrgProxy(itemId).GetServicePrincipalSignInActivitiesPage(MsolTenantId(itemId), pageSize, pageToken!);

    public SignInLogModel[] GetUserSignInLogs(int itemId, string userPrincipalName, int days)
    {
        var to = DateTime.UtcNow;
        return MsolTenantCall(itemId, (p, s) => p.GetSignInLogs(userPrincipalName, s, to.AddDays(-Math.Max(days, 1)), to));
    }

    public SignInLogsPage GetTenantSignInLogsPage(int itemId, DateTime? fromUtc, DateTime? toUtc, string? userPrincipalName, string? ipAddress,
        string? appDisplayName, string? result, string[]? eventTypes, int pageSize, string? pageToken)
    {
        var query = new TenantSignInLogQuery
        {
            FromUtc = fromUtc, ToUtc = toUtc, UserPrincipalName = userPrincipalName!, IpAddress = ipAddress!,
            AppDisplayName = appDisplayName!, Result = result!, EventTypes = eventTypes!,
        };
        return MsolOrgProxy(itemId).GetTenantSignInLogsPage(MsolTenantId(itemId), query, pageSize, pageToken!);
    }

    public LegacyAuthSignInSummaryItem[] GetTenantLegacyAuthSignInSummary(int itemId, int days) =>
        MsolOrgProxy(itemId).GetLegacyAuthSignInSummary(MsolTenantId(itemId), days);

    public UserAccountEnabled[] GetUsersAccountEnabled(int itemId, string[] userIds) =>
        MsolTenantCall(itemId, (p, s) => p.GetUsersAccountEnabled(s, userIds ?? Array.Empty<string>()));

    #endregion

    #region Microsoft 365 groups

    /// <summary>The groups the panel keeps for the organization (its Microsoft 365 group accounts).</summary>
    public Microsoft365Group[] GetAllMicrosoft365Groups(int itemId)
    {
        MsoOrganization(itemId);
        return _db.ExchangeAccounts.AsNoTracking()
            .Where(a => a.ItemID == itemId && a.AccountType == (int)ExchangeAccountType.Microsoft365Group)
            .OrderBy(a => a.DisplayName).ToList()
            .Select(a => new Microsoft365Group
            {
                DisplayName = a.DisplayName!, ObjectId = a.AzureObjectId!, Mail = a.PrimaryEmailAddress!, MailNickname = a.AccountName!,
                MailEnabled = !string.IsNullOrEmpty(a.PrimaryEmailAddress),
            }).ToArray();
    }

    public Microsoft365Group[] GetAllMicrosoft365GroupsFromAzure(int itemId) =>
        MsolTenantCall(itemId, (p, s) => p.GetAllMicrosoft365Groups(s));

    public Microsoft365Group GetMicrosoft365Group(int itemId, string groupDisplayNameOrId) =>
        MsolTenantCall(itemId, (p, s) => Guid.TryParse(groupDisplayNameOrId, out _)
            ? p.GetMicrosoft365Group(s, groupDisplayNameOrId)
            : p.GetMicrosoft365GroupsByDisplayName(s, groupDisplayNameOrId)?.FirstOrDefault()!);

    /// <summary>Reads the group from the tenant and brings the panel's account of it up to date (added when missing).</summary>
    public Microsoft365Group GetMicrosoft365GroupAndRefreshAccount(int itemId, string groupId)
    {
        var group = MsolTenantCall(itemId, (p, s) => p.GetMicrosoft365Group(s, groupId));
        if (group == null)
            return null!;
        MsolRefreshGroupAccount(itemId, group);
        return group;
    }

    private void MsolRefreshGroupAccount(int itemId, Microsoft365Group group)
    {
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.ItemID == itemId
            && a.AccountType == (int)ExchangeAccountType.Microsoft365Group && a.AzureObjectId == group.ObjectId);
        if (account == null)
        {
            account = new ExchangeAccountsEntity
            {
                ItemID = itemId, AccountType = (int)ExchangeAccountType.Microsoft365Group, AzureObjectId = group.ObjectId,
                CreatedDate = DateTime.UtcNow, IsO365Account = true,
            };
            _db.ExchangeAccounts.Add(account);
        }
        account.DisplayName = group.DisplayName;
        account.AccountName = group.MailNickname ?? group.DisplayName;
        account.PrimaryEmailAddress = group.Mail;
        _db.SaveChanges();
    }

    public ExchangeAccount[] GetGroupMembers(int itemId, string groupId)
    {
        var settings = MsolTenantSettings(itemId);
        var proxy = MsolOrgProxy(itemId);
        var group = proxy.GetMicrosoft365Group(settings, groupId)
            ?? throw new InvalidOperationException($"Group {groupId} is not found in the tenant.");
        return proxy.GetO365GroupMembers(settings, group.DisplayName) ?? Array.Empty<ExchangeAccount>();
    }

    public void SetGroupMembers(int itemId, string groupId, ExchangeAccount[] members)
    {
        var settings = MsolTenantSettings(itemId);
        var proxy = MsolOrgProxy(itemId);
        var group = proxy.GetMicrosoft365Group(settings, groupId)
            ?? throw new InvalidOperationException($"Group {groupId} is not found in the tenant.");
        proxy.SetO365GroupUsers(settings, group.DisplayName, members ?? Array.Empty<ExchangeAccount>(), false);
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "SET_GROUP_MEMBERS", group.DisplayName, $"ItemID={itemId};Members={members?.Length ?? 0}");
    }

    public void DeleteMicrosoft365Group(int itemId, string groupId)
    {
        MsolTenantDo(itemId, (p, s) => p.DeleteMicrosoft365Group(s, groupId));
        _db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.AccountType == (int)ExchangeAccountType.Microsoft365Group && a.AzureObjectId == groupId)
            .ExecuteDelete();
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "DELETE_M365_GROUP", groupId, $"ItemID={itemId}");
    }

    public void UpdateMicrosoft365Group(int itemId, string groupId, string displayName, string mailNickname, string description, string[] ownersUserPrincipalNames)
    {
        MsolTenantDo(itemId, (p, s) => p.UpdateMicrosoft365Group(s, groupId, displayName, mailNickname, description, ownersUserPrincipalNames ?? Array.Empty<string>()));
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.ItemID == itemId && a.AccountType == (int)ExchangeAccountType.Microsoft365Group && a.AzureObjectId == groupId);
        if (account != null)
        {
            account.DisplayName = displayName;
            account.AccountName = mailNickname;
            _db.SaveChanges();
        }
    }

    public string CreateMicrosoft365Group(int itemId, string displayName, string mailNickname, string description, string[] ownersUserPrincipalNames)
    {
        var groupId = MsolTenantCall(itemId, (p, s) => p.CreateMicrosoft365Group(s, displayName, description, mailNickname, ownersUserPrincipalNames ?? Array.Empty<string>()));
        MsolRefreshGroupAccount(itemId, new Microsoft365Group { ObjectId = groupId, DisplayName = displayName, MailNickname = mailNickname, Description = description });
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "CREATE_M365_GROUP", displayName, $"ItemID={itemId};GroupId={groupId}");
        return groupId;
    }

    public OrganizationSecurityGroup[] GetPartnerSecurityGroups() => MsolPartnerProxy().GetPartnerSecurityGroups();

    public OrganizationSecurityGroup[] GetAllO365SecurityGroups(int itemId) =>
        MsolTenantCall(itemId, (p, s) => p.GetO365SecurityGroups(s));

    #endregion

    #region Health, devices and Log Analytics

    public ServiceHealth[] GetHealthOverviews(int itemId) => MsolTenantCall(itemId, (p, s) => p.GetHealthOverviews(s));

    public IntuneEnrollmentStatusPage[] GetEnrollmentStatusPages(int orgItemId) =>
        MsolTenantCall(orgItemId, (p, s) => p.GetEnrollmentStatusPages(s));

    public Task<IntuneDevicesProfile[]> GetIntuneDevicesProfiles(int orgItemId)
    {
        var settings = MsolTenantSettings(orgItemId);
        return MsolOrgProxy(orgItemId).GetIntuneDevicesProfilesAsync(settings);
    }

    public ResultObject CreateOrUpdateAzureOMSWorkspace(int itemId, string resourceGroupName, string workspaceName, string azureLocation,
        int retentionInDays, string[] windowsEventLogNames, SkuNameEnum sku) =>
        MsolResult(() => MsolTenantDo(itemId, (p, s) => p.CreateOrUpdateAzureOMSWorkspace(s, resourceGroupName, workspaceName, azureLocation,
            retentionInDays, windowsEventLogNames ?? Array.Empty<string>(), sku)));

    public ResultObject RemoveAzureOMSWorkspace(int itemId, string resourceGroupName, string workspaceName) =>
        MsolResult(() => MsolTenantDo(itemId, (p, s) => p.RemoveAzureOMSWorkspace(s, resourceGroupName, workspaceName)));

    /// <summary>The organization's workspace: the first that the tenant's subscription holds.</summary>
    public AzureOMSWorkspace GetAzureOMSWorkspace(int itemId) => GetAzureOMSWorkspaces(itemId).FirstOrDefault()!;

    public AzureOMSWorkspace[] GetAzureOMSWorkspaces(int itemId) =>
        MsolTenantCall(itemId, (p, s) => p.GetAzureOMSWorkspaces(s)) ?? Array.Empty<AzureOMSWorkspace>();

    public AzureActivityItem[] QueryAzureActivityAlerts(int itemId, string resourceGroupName, string workspaceName) =>
        MsolTenantCall(itemId, (p, s) => p.QueryAzureActivityAlerts(s, resourceGroupName, workspaceName));

    #endregion
}
