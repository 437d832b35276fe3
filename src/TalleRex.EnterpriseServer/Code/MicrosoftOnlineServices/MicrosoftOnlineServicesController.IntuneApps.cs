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
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.Intune;
using TalleRex.Providers.Base.Intune.Base;
using TalleRex.Providers.Base.Intune.Configs;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAccessGroups;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// Intune apps. The catalog (IntuneApps: without an organization the administrators' apps, with one that organization's
/// own) is the panel's; an app deployed to an organization (IntuneAppsOrgs) is a mobile app in its tenant with two Entra
/// groups, one that installs it (required) and one that offers it in the Company Portal. The accounts, device policies
/// and device settings linked to a deployed app are the users that must be members of those groups; "Save" links and
/// then brings the groups in line, "Set" only links.
/// </summary>
public partial class MicrosoftOnlineServicesController
{
    #region Catalog

    public Task<IntuneApp> GetIntuneApp(int? orgItemId, int id)
    {
        IntuneDemandScope(orgItemId, change: false);
        var row = _db.IntuneApps.AsNoTracking().FirstOrDefault(a => a.Id == id && (a.OrgItemId == null || a.OrgItemId == orgItemId));
        if (row == null)
            return Task.FromResult<IntuneApp>(null!);
        var deployed = orgItemId != null && _db.IntuneAppsOrgs.Any(o => o.IntuneAppId == id && o.OrgItemId == orgItemId);
        return Task.FromResult(ToIntuneApp(row, deployed));
    }

    public Task<List<IntuneApp>> GetIntuneApps(int? orgItemId)
    {
        IntuneDemandScope(orgItemId, change: false);
        var rows = _db.IntuneApps.AsNoTracking().Where(a => !a.IsDeleted && (a.OrgItemId == null || a.OrgItemId == orgItemId))
            .OrderBy(a => a.Name).ToList();
        var deployed = orgItemId == null ? new HashSet<int>()
            : _db.IntuneAppsOrgs.Where(o => o.OrgItemId == orgItemId).Select(o => o.IntuneAppId).ToHashSet();
        return Task.FromResult(rows.Select(r => ToIntuneApp(r, deployed.Contains(r.Id))).ToList());
    }

    /// <summary>A name is used once per scope; a deleted app keeps its name (its row stays, marked).</summary>
    public Task<int> CreateIntuneApp(IntuneApp intuneApp)
    {
        ArgumentNullException.ThrowIfNull(intuneApp);
        if (string.IsNullOrWhiteSpace(intuneApp.Name))
            throw new ArgumentException("An Intune app needs a name.", nameof(intuneApp));
        IntuneDemandScope(intuneApp.OrgItemId, change: true);
        var name = intuneApp.Name.Trim();
        if (_db.IntuneApps.Any(a => a.OrgItemId == intuneApp.OrgItemId && a.Name == name))
            throw new InvalidOperationException($"An Intune app named {name} already exists.");
        var row = new IntuneAppsEntity { OrgItemId = intuneApp.OrgItemId, LogoUrl = "" };
        IntuneCopy(intuneApp, row);
        _db.IntuneApps.Add(row);
        _db.SaveChanges();
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "CREATE_INTUNE_APP", row.Name, $"Id={row.Id};OrgItemId={row.OrgItemId}");
        return Task.FromResult(row.Id);
    }

    /// <summary>Saves the app; the tenants it is deployed to get it at their next sync.</summary>
    public Task UpdateIntuneApp(IntuneApp intuneApp)
    {
        ArgumentNullException.ThrowIfNull(intuneApp);
        var row = _db.IntuneApps.FirstOrDefault(a => a.Id == intuneApp.Id && !a.IsDeleted)
            ?? throw new InvalidOperationException($"Intune app {intuneApp.Id} is not found.");
        IntuneDemandScope(row.OrgItemId, change: true);
        var name = intuneApp.Name?.Trim();
        if (string.IsNullOrEmpty(name))
            throw new ArgumentException("An Intune app needs a name.", nameof(intuneApp));
        if (_db.IntuneApps.Any(a => a.OrgItemId == row.OrgItemId && a.Name == name && a.Id != row.Id))
            throw new InvalidOperationException($"An Intune app named {name} already exists.");
        IntuneCopy(intuneApp, row);
        _db.SaveChanges();
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "UPDATE_INTUNE_APP", row.Name, $"Id={row.Id}");
        return Task.CompletedTask;
    }

    /// <summary>
    /// With an organization: the app leaves that tenant and the deployment's links go. Without: the catalog app is
    /// marked deleted (an organization's own app too, once it is out of its tenant) and leaves no tenant behind.
    /// </summary>
    public Task DeleteIntuneApp(int? orgItemId, int id)
    {
        IntuneDemandScope(orgItemId, change: true);
        var row = _db.IntuneApps.FirstOrDefault(a => a.Id == id && (a.OrgItemId == null || a.OrgItemId == orgItemId))
            ?? throw new InvalidOperationException($"Intune app {id} is not found.");
        var deployments = _db.IntuneAppsOrgs.Include(o => o.Account).Include(o => o.Profile).Include(o => o.DeviceSetting)
            .Where(o => o.IntuneAppId == id && (orgItemId == null || o.OrgItemId == orgItemId)).ToList();
        foreach (var deployment in deployments)
        {
            MsolTenantDo(deployment.OrgItemId, (p, s) => p.DeleteIntuneApp(s, deployment.AppId));
            IntuneRemoveDeployment(deployment);
        }
        if (orgItemId == null || row.OrgItemId == orgItemId)
        {
            row.IsDeleted = true;
            row.LastUpdated = DateTimeOffset.UtcNow;
        }
        _db.SaveChanges();
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "DELETE_INTUNE_APP", row.Name, $"Id={id};OrgItemId={orgItemId}");
        return Task.CompletedTask;
    }

    /// <summary>Forgets the deployment (and its links) but leaves the app in the tenant.</summary>
    public Task DetachIntuneApp(int? orgItemId, int id)
    {
        IntuneDemandScope(orgItemId, change: true);
        foreach (var deployment in _db.IntuneAppsOrgs.Include(o => o.Account).Include(o => o.Profile).Include(o => o.DeviceSetting)
                     .Where(o => o.IntuneAppId == id && (orgItemId == null || o.OrgItemId == orgItemId)).ToList())
            IntuneRemoveDeployment(deployment);
        _db.SaveChanges();
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "DETACH_INTUNE_APP", id.ToString(global::System.Globalization.CultureInfo.InvariantCulture), $"OrgItemId={orgItemId}");
        return Task.CompletedTask;
    }

    private void IntuneRemoveDeployment(IntuneAppsOrgsEntity deployment)
    {
        deployment.Account.Clear();
        deployment.Profile.Clear();
        deployment.DeviceSetting.Clear();
        _db.UserRoleIntuneAppsOrgs.RemoveRange(_db.UserRoleIntuneAppsOrgs.Where(r => r.IntuneAppOrgId == deployment.Id));
        _db.IntuneAppsOrgs.Remove(deployment);
    }

    /// <summary>
    /// Brings the tenants up to date with the catalog: each deployed app is written again (only those changed since
    /// their last sync when asked), and an organization's own apps not yet in its tenant are deployed.
    /// </summary>
    public Task SyncIntuneApps(int? orgItemId, bool skipNotChangedApps)
    {
        IntuneDemandScope(orgItemId, change: true);
        var orgIds = orgItemId != null ? new List<int> { orgItemId.Value }
            : _db.IntuneAppsOrgs.Select(o => o.OrgItemId).Distinct().ToList();
        foreach (var org in orgIds)
        {
            foreach (var own in _db.IntuneApps.Where(a => a.OrgItemId == org && !a.IsDeleted && !_db.IntuneAppsOrgs.Any(o => o.IntuneAppId == a.Id && o.OrgItemId == org)).ToList())
                IntuneDeploy(org, own);
            foreach (var deployment in _db.IntuneAppsOrgs.Include(o => o.IntuneApp).Where(o => o.OrgItemId == org).ToList())
            {
                if (deployment.IntuneApp.IsDeleted || skipNotChangedApps && deployment.IntuneApp.LastUpdated <= deployment.LastUpdated)
                    continue;
                var info = ToIntuneAppInfo(deployment.IntuneApp, deployment.AppId);
                var config = IntuneConfig(deployment.IntuneApp);
                var settings = MsolTenantSettings(org);
                var proxy = MsolOrgProxy(org);
                switch (config)
                {
                    case IntuneWinAppConfig win:
                        proxy.UpdateIntuneWinApp(settings, info, win);
                        break;
                    case IntuneMicrosoft365AppConfig office:
                        proxy.UpdateIntuneMicrosoft365App(settings, info, office);
                        break;
                    default:
                        throw new InvalidOperationException($"Intune app {deployment.IntuneApp.Name} has no configuration that the tenant takes.");
                }
                IntuneAssign(proxy, settings, deployment);
                deployment.LastUpdated = DateTimeOffset.UtcNow;
                _db.SaveChanges();
            }
        }
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "SYNC_INTUNE_APPS", orgItemId?.ToString(global::System.Globalization.CultureInfo.InvariantCulture) ?? "all",
            $"Organizations={orgIds.Count};SkipNotChanged={skipNotChangedApps}");
        return Task.CompletedTask;
    }

    /// <summary>Creates the app in the tenant with its install and Company Portal groups, and records the deployment.</summary>
    private IntuneAppsOrgsEntity IntuneDeploy(int orgItemId, IntuneAppsEntity app)
    {
        var settings = MsolTenantSettings(orgItemId);
        var proxy = MsolOrgProxy(orgItemId);
        var info = ToIntuneAppInfo(app, Guid.Empty);
        var appId = IntuneConfig(app) switch
        {
            IntuneWinAppConfig win => proxy.CreateIntuneWinApp(settings, info, win),
            IntuneMicrosoft365AppConfig office => proxy.CreateIntuneMicrosoft365App(settings, info, office),
            _ => throw new InvalidOperationException($"Intune app {app.Name} has no configuration that the tenant takes."),
        };
        var nick = new string(app.Name.Where(char.IsLetterOrDigit).Take(40).ToArray());
        var required = proxy.CreateO365SecurityGroupIfNotExists(settings, $"Intune App - {app.Name} - Required", $"Installs {app.Name}", $"intuneapp{nick}req");
        var portal = proxy.CreateO365SecurityGroupIfNotExists(settings, $"Intune App - {app.Name} - Company Portal", $"Offers {app.Name}", $"intuneapp{nick}cp");
        var row = new IntuneAppsOrgsEntity
        {
            OrgItemId = orgItemId, IntuneAppId = app.Id, AppId = appId,
            AssignedGroupId = Guid.TryParse(required, out var r) ? r : Guid.Empty,
            CompanyPortalGroupId = Guid.TryParse(portal, out var c) ? c : Guid.Empty,
            LastUpdated = DateTimeOffset.UtcNow,
        };
        IntuneAssign(proxy, settings, row);
        _db.IntuneAppsOrgs.Add(row);
        _db.SaveChanges();
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "DEPLOY_INTUNE_APP", app.Name, $"ItemID={orgItemId};AppId={appId}");
        return row;
    }

    /// <summary>The app in the tenant assigned to its deployment's groups: installed for the install group, offered in the Company Portal to the other.</summary>
    private static void IntuneAssign(MicrosoftOnlineServicesProxy proxy, OrganizationO365Settings settings, IntuneAppsOrgsEntity deployment) =>
        proxy.SetAppAssignments(settings, deployment.AppId, [.. new[] { deployment.AssignedGroupId }.Where(g => g != Guid.Empty)],
            [.. new[] { deployment.CompanyPortalGroupId }.Where(g => g != Guid.Empty)]);

    /// <summary>The deployment of a catalog app to an organization, deployed first when it is not there yet.</summary>
    private IntuneAppsOrgsEntity IntuneDeployment(int orgItemId, int intuneAppId)
    {
        var existing = _db.IntuneAppsOrgs.Include(o => o.Account).Include(o => o.Profile).Include(o => o.DeviceSetting)
            .FirstOrDefault(o => o.OrgItemId == orgItemId && o.IntuneAppId == intuneAppId);
        if (existing != null)
            return existing;
        var app = _db.IntuneApps.FirstOrDefault(a => a.Id == intuneAppId && !a.IsDeleted && (a.OrgItemId == null || a.OrgItemId == orgItemId))
            ?? throw new InvalidOperationException($"Intune app {intuneAppId} is not found for organization {orgItemId}.");
        return IntuneDeploy(orgItemId, app);
    }

    public bool IsIntuneAppLogoEnabled() => _security.IsAuthenticated;

    /// <summary>Keeps the logo (an empty one removes it) and gives it to the app in the organization's tenant when deployed there.</summary>
    public Task<string> SetIntuneAppLogo(int orgItemId, int intuneAppId, byte[] logo)
    {
        var row = _db.IntuneApps.FirstOrDefault(a => a.Id == intuneAppId) ?? throw new InvalidOperationException($"Intune app {intuneAppId} is not found.");
        IntuneDemandScope(row.OrgItemId ?? (orgItemId > 0 ? orgItemId : null), change: row.OrgItemId != null || orgItemId <= 0);
        var path = IntuneLogoPath(intuneAppId);
        if (logo == null || logo.Length == 0)
        {
            if (File.Exists(path))
                File.Delete(path);
            row.LogoUrl = "";
        }
        else
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path)!);
            File.WriteAllBytes(path, logo);
            row.LogoUrl = $"intune-app-logo/{intuneAppId}";
            var deployment = orgItemId > 0 ? _db.IntuneAppsOrgs.FirstOrDefault(o => o.OrgItemId == orgItemId && o.IntuneAppId == intuneAppId) : null;
            if (deployment != null)
                MsolTenantDo(orgItemId, (p, s) => p.SetIntuneAppLogo(s, deployment.AppId, logo));
        }
        row.LastUpdated = DateTimeOffset.UtcNow;
        _db.SaveChanges();
        return Task.FromResult(row.LogoUrl);
    }

    public Task<byte[]> GetIntuneAppLogo(int intuneAppId)
    {
        var row = _db.IntuneApps.AsNoTracking().FirstOrDefault(a => a.Id == intuneAppId);
        if (row == null)
            return Task.FromResult<byte[]>(null!);
        IntuneDemandScope(row.OrgItemId, change: false);
        var path = IntuneLogoPath(intuneAppId);
        return Task.FromResult(File.Exists(path) ? File.ReadAllBytes(path) : null!);
    }

    private static string IntuneLogoPath(int intuneAppId) =>
        Path.Combine(AppContext.BaseDirectory, "App_Data", "IntuneAppLogos", $"{intuneAppId}.img");

    #endregion

    #region Deployments and links

    public Task<List<IntuneAppOrg>> GetOrgIntuneApps(int? orgItemId)
    {
        IntuneDemandScope(orgItemId, change: false);
        return Task.FromResult(_db.IntuneAppsOrgs.AsNoTracking().Where(o => orgItemId == null || o.OrgItemId == orgItemId).ToList().Select(ToIntuneAppOrg).ToList());
    }

    public Task<List<IntuneAppOrg>> GetOrgIntuneAppsByAccountId(int? orgItemId, int accountId)
    {
        var account = IntuneAccount(orgItemId, accountId);
        return Task.FromResult(_db.IntuneAppsOrgs.AsNoTracking().Where(o => o.Account.Any(a => a.AccountID == account.AccountID)).ToList().Select(ToIntuneAppOrg).ToList());
    }

    public Task<List<IntuneAppOrg>> GetOrgIntuneAppsByPolicyId(int? orgItemId, int profileId)
    {
        var profile = IntunePolicy(orgItemId, profileId);
        return Task.FromResult(_db.IntuneAppsOrgs.AsNoTracking().Where(o => o.Profile.Any(p => p.Id == profile.Id)).ToList().Select(ToIntuneAppOrg).ToList());
    }

    public Task<List<IntuneAppOrg>> GetOrgIntuneAppsByDeviceSettingId(int? orgItemId, int settingId)
    {
        var setting = IntuneDeviceSetting(orgItemId, settingId);
        return Task.FromResult(_db.IntuneAppsOrgs.AsNoTracking().Where(o => o.DeviceSetting.Any(s => s.Id == setting.Id)).ToList().Select(ToIntuneAppOrg).ToList());
    }

    public Task<List<int>> GetAccountIdsByIntuneAppId(int? orgItemId, int intuneAppId)
    {
        IntuneDemandScope(orgItemId, change: false);
        return Task.FromResult(_db.IntuneAppsOrgs.Where(o => o.IntuneAppId == intuneAppId && (orgItemId == null || o.OrgItemId == orgItemId))
            .SelectMany(o => o.Account.Select(a => a.AccountID)).Distinct().ToList());
    }

    public Task<List<int>> GetPolicyIdsByIntuneAppId(int? orgItemId, int intuneAppId)
    {
        IntuneDemandScope(orgItemId, change: false);
        return Task.FromResult(_db.IntuneAppsOrgs.Where(o => o.IntuneAppId == intuneAppId && (orgItemId == null || o.OrgItemId == orgItemId))
            .SelectMany(o => o.Profile.Select(p => p.Id)).Distinct().ToList());
    }

    public Task<List<int>> GetDeviceSettingIdsByIntuneAppId(int? orgItemId, int intuneAppId)
    {
        IntuneDemandScope(orgItemId, change: false);
        return Task.FromResult(_db.IntuneAppsOrgs.Where(o => o.IntuneAppId == intuneAppId && (orgItemId == null || o.OrgItemId == orgItemId))
            .SelectMany(o => o.DeviceSetting.Select(s => s.Id)).Distinct().ToList());
    }

    /// <summary>The account's apps become the given catalog apps (deployed to its organization where they are not yet).</summary>
    public Task SetIntuneAppsToAccount(int? orgItemId, int accountId, List<int> appIds)
    {
        var account = IntuneAccount(orgItemId, accountId, track: true);
        IntuneSetLinks(account.ItemID, appIds, o => o.Account, account);
        return Task.CompletedTask;
    }

    public Task SetIntuneAppsToPolicy(int? orgItemId, int profileId, List<int> appIds)
    {
        var profile = IntunePolicy(orgItemId, profileId, track: true);
        IntuneSetLinks(profile.OrgItemId, appIds, o => o.Profile, profile);
        return Task.CompletedTask;
    }

    public Task SetIntuneAppAccountIds(int? orgItemId, int intuneAppId, List<int> accountIds)
    {
        IntuneDemandScope(orgItemId, change: true);
        var wanted = (accountIds ?? new List<int>()).Distinct().ToList();
        var accounts = _db.ExchangeAccounts.Where(a => wanted.Contains(a.AccountID) && (orgItemId == null || a.ItemID == orgItemId)).ToList();
        if (accounts.Count != wanted.Count)
            throw new InvalidOperationException("Some of the accounts are not found in the organization.");
        foreach (var org in accounts.Select(a => a.ItemID).Distinct())
            MsoOrganization(org);
        IntuneSetMembers(orgItemId, intuneAppId, accounts, a => a.ItemID, o => o.Account);
        return Task.CompletedTask;
    }

    public Task SetIntuneAppPolicyIds(int? orgItemId, int intuneAppId, List<int> policyIds)
    {
        IntuneDemandScope(orgItemId, change: true);
        var wanted = (policyIds ?? new List<int>()).Distinct().ToList();
        var profiles = _db.IntuneAgentlessDeviceProfile.Where(p => wanted.Contains(p.Id) && (orgItemId == null || p.OrgItemId == orgItemId)).ToList();
        if (profiles.Count != wanted.Count)
            throw new InvalidOperationException("Some of the device policies are not found in the organization.");
        foreach (var org in profiles.Select(p => p.OrgItemId).Distinct())
            MsoOrganization(org);
        IntuneSetMembers(orgItemId, intuneAppId, profiles, p => p.OrgItemId, o => o.Profile);
        return Task.CompletedTask;
    }

    public async Task SaveIntuneAppUsers(int? orgItemId, int intuneAppId, List<int> accountIds)
    {
        await SetIntuneAppAccountIds(orgItemId, intuneAppId, accountIds);
        await ReconcileIntuneAppAccountMemberships(intuneAppId);
    }

    public async Task SaveIntuneAppsForAccount(int? orgItemId, int accountId, List<int> appIds)
    {
        await SetIntuneAppsToAccount(orgItemId, accountId, appIds);
        await ReconcileAccountIntuneAppMemberships(accountId);
    }

    public async Task SaveIntuneAppPolicies(int? orgItemId, int intuneAppId, List<int> policyIds)
    {
        await SetIntuneAppPolicyIds(orgItemId, intuneAppId, policyIds);
        await ReconcileIntuneAppPolicyMemberships(intuneAppId);
    }

    public async Task SaveIntuneAppsForPolicy(int? orgItemId, int profileId, List<int> appIds)
    {
        await SetIntuneAppsToPolicy(orgItemId, profileId, appIds);
        await ReconcilePolicyIntuneAppMemberships(profileId);
    }

    public Task SaveIntuneAppDeviceSettings(int? orgItemId, int intuneAppId, List<int> settingIds)
    {
        IntuneDemandScope(orgItemId, change: true);
        var wanted = (settingIds ?? new List<int>()).Distinct().ToList();
        var settings = _db.WinAgentSettings.Where(s => wanted.Contains(s.Id) && s.ItemId != null && (orgItemId == null || s.ItemId == orgItemId)).ToList();
        if (settings.Count != wanted.Count)
            throw new InvalidOperationException("Some of the device settings are not found in the organization.");
        foreach (var org in settings.Select(s => s.ItemId!.Value).Distinct())
            MsoOrganization(org);
        IntuneSetMembers(orgItemId, intuneAppId, settings, s => s.ItemId!.Value, o => o.DeviceSetting);
        foreach (var setting in settings)
            IntuneReconcile(IntuneSettingMembers(setting.Id), setting.ItemId!.Value, o => o.DeviceSetting.Any(s => s.Id == setting.Id) && o.IntuneAppId == intuneAppId,
                s => s.SettingId = setting.Id, fix: true);
        return Task.CompletedTask;
    }

    public Task SaveIntuneAppsForDeviceSetting(int? orgItemId, int settingId, List<int> appIds)
    {
        var setting = IntuneDeviceSetting(orgItemId, settingId, track: true);
        IntuneSetLinks(setting.ItemId!.Value, appIds, o => o.DeviceSetting, setting);
        IntuneReconcile(IntuneSettingMembers(settingId), setting.ItemId!.Value, o => o.DeviceSetting.Any(s => s.Id == settingId), s => s.SettingId = settingId, fix: true);
        return Task.CompletedTask;
    }

    /// <summary>Links one holder (account, policy or setting) to exactly the given catalog apps of its organization.</summary>
    private void IntuneSetLinks<T>(int orgItemId, List<int> appIds, Func<IntuneAppsOrgsEntity, ICollection<T>> links, T holder) where T : class
    {
        var wanted = (appIds ?? new List<int>()).Distinct().ToHashSet();
        var deployments = _db.IntuneAppsOrgs.Include(o => o.Account).Include(o => o.Profile).Include(o => o.DeviceSetting)
            .Where(o => o.OrgItemId == orgItemId).ToList();
        foreach (var deployment in deployments.Where(d => !wanted.Contains(d.IntuneAppId)))
            links(deployment).Remove(holder);
        foreach (var appId in wanted)
        {
            var deployment = deployments.FirstOrDefault(d => d.IntuneAppId == appId) ?? IntuneDeployment(orgItemId, appId);
            if (!links(deployment).Contains(holder))
                links(deployment).Add(holder);
        }
        _db.SaveChanges();
    }

    /// <summary>Links one catalog app to exactly the given holders, in each holder's organization (or in the one given).</summary>
    private void IntuneSetMembers<T>(int? orgItemId, int intuneAppId, List<T> holders, Func<T, int> orgOf, Func<IntuneAppsOrgsEntity, ICollection<T>> links) where T : class
    {
        var orgs = holders.Select(orgOf).Distinct().ToList();
        var existing = _db.IntuneAppsOrgs.Include(o => o.Account).Include(o => o.Profile).Include(o => o.DeviceSetting)
            .Where(o => o.IntuneAppId == intuneAppId && (orgItemId == null || o.OrgItemId == orgItemId)).ToList();
        foreach (var deployment in existing)
            foreach (var gone in links(deployment).Where(h => !holders.Contains(h)).ToList())
                links(deployment).Remove(gone);
        foreach (var org in orgs)
        {
            var deployment = existing.FirstOrDefault(d => d.OrgItemId == org) ?? IntuneDeployment(org, intuneAppId);
            foreach (var holder in holders.Where(h => orgOf(h) == org && !links(deployment).Contains(h)))
                links(deployment).Add(holder);
        }
        _db.SaveChanges();
    }

    #endregion

    #region Group memberships

    public Task ReconcileAccountIntuneAppMemberships(int accountId)
    {
        var account = IntuneAccount(null, accountId);
        IntuneReconcile(IntuneAccountMembers(account), account.ItemID, o => o.Account.Any(a => a.AccountID == accountId), s => { }, fix: true);
        return Task.CompletedTask;
    }

    public Task ReconcileIntuneAppAccountMemberships(int intuneAppId)
    {
        foreach (var deployment in IntuneReachableDeployments(intuneAppId))
            IntuneReconcile(IntuneAccountMembers(deployment.Account), deployment.OrgItemId, o => o.Id == deployment.Id, s => { }, fix: true);
        return Task.CompletedTask;
    }

    public Task<List<IntuneAppMembershipStatus>> GetAccountIntuneAppMembershipStatuses(int accountId)
    {
        var account = IntuneAccount(null, accountId);
        return Task.FromResult(IntuneReconcile(IntuneAccountMembers(account), account.ItemID, o => o.Account.Any(a => a.AccountID == accountId), s => { }, fix: false));
    }

    public Task<List<IntuneAppMembershipStatus>> GetIntuneAppAccountMembershipStatuses(int? orgItemId, int intuneAppId)
    {
        IntuneDemandScope(orgItemId, change: false);
        var result = new List<IntuneAppMembershipStatus>();
        foreach (var deployment in IntuneReachableDeployments(intuneAppId).Where(d => orgItemId == null || d.OrgItemId == orgItemId))
            result.AddRange(IntuneReconcile(IntuneAccountMembers(deployment.Account), deployment.OrgItemId, o => o.Id == deployment.Id, s => { }, fix: false));
        return Task.FromResult(result);
    }

    public Task ReconcilePolicyIntuneAppMemberships(int profileId)
    {
        var profile = IntunePolicy(null, profileId);
        IntuneReconcile(IntunePolicyMembers(profile), profile.OrgItemId, o => o.Profile.Any(p => p.Id == profileId), s => s.ProfileId = profileId, fix: true);
        return Task.CompletedTask;
    }

    public Task ReconcileIntuneAppPolicyMemberships(int intuneAppId)
    {
        foreach (var deployment in IntuneReachableDeployments(intuneAppId))
            foreach (var profile in deployment.Profile)
                IntuneReconcile(IntunePolicyMembers(profile), deployment.OrgItemId, o => o.Id == deployment.Id, s => s.ProfileId = profile.Id, fix: true);
        return Task.CompletedTask;
    }

    public Task<List<IntuneAppMembershipStatus>> GetPolicyIntuneAppMembershipStatuses(int profileId)
    {
        var profile = IntunePolicy(null, profileId);
        return Task.FromResult(IntuneReconcile(IntunePolicyMembers(profile), profile.OrgItemId, o => o.Profile.Any(p => p.Id == profileId), s => s.ProfileId = profileId, fix: false));
    }

    public Task<List<IntuneAppMembershipStatus>> GetIntuneAppPolicyMembershipStatuses(int? orgItemId, int intuneAppId)
    {
        IntuneDemandScope(orgItemId, change: false);
        var result = new List<IntuneAppMembershipStatus>();
        foreach (var deployment in IntuneReachableDeployments(intuneAppId).Where(d => orgItemId == null || d.OrgItemId == orgItemId))
            foreach (var profile in deployment.Profile)
                result.AddRange(IntuneReconcile(IntunePolicyMembers(profile), deployment.OrgItemId, o => o.Id == deployment.Id, s => s.ProfileId = profile.Id, fix: false));
        return Task.FromResult(result);
    }

    public Task<List<IntuneAppMembershipStatus>> GetDeviceSettingIntuneAppMembershipStatuses(int settingId)
    {
        var setting = IntuneDeviceSetting(null, settingId);
        return Task.FromResult(IntuneReconcile(IntuneSettingMembers(settingId), setting.ItemId!.Value, o => o.DeviceSetting.Any(s => s.Id == settingId),
            s => s.SettingId = settingId, fix: false));
    }

    public Task<List<IntuneAppMembershipStatus>> GetIntuneAppDeviceSettingMembershipStatuses(int? orgItemId, int intuneAppId)
    {
        IntuneDemandScope(orgItemId, change: false);
        var result = new List<IntuneAppMembershipStatus>();
        foreach (var deployment in IntuneReachableDeployments(intuneAppId).Where(d => orgItemId == null || d.OrgItemId == orgItemId))
            foreach (var setting in deployment.DeviceSetting)
                result.AddRange(IntuneReconcile(IntuneSettingMembers(setting.Id), deployment.OrgItemId, o => o.Id == deployment.Id, s => s.SettingId = setting.Id, fix: false));
        return Task.FromResult(result);
    }

    /// <summary>The users (account and cloud object) behind a holder.</summary>
    private static List<(int AccountId, string? ObjectId)> IntuneAccountMembers(params ExchangeAccountsEntity[] accounts) =>
        accounts.Select(a => (a.AccountID, a.AzureObjectId)).ToList();

    private static List<(int AccountId, string? ObjectId)> IntuneAccountMembers(IEnumerable<ExchangeAccountsEntity> accounts) =>
        accounts.Select(a => (a.AccountID, a.AzureObjectId)).ToList();

    /// <summary>A device policy's users: the accounts of its organization that have it as their device profile.</summary>
    private List<(int AccountId, string? ObjectId)> IntunePolicyMembers(IntuneAgentlessDeviceProfileEntity profile) =>
        _db.ExchangeAccounts.AsNoTracking().Where(a => a.ItemID == profile.OrgItemId && a.DeviceProfileOverride == profile.Id)
            .Select(a => new { a.AccountID, a.AzureObjectId }).ToList().Select(a => (a.AccountID, a.AzureObjectId)).ToList();

    /// <summary>A device setting's users: the primary users of its devices, matched to the organization's accounts.</summary>
    private List<(int AccountId, string? ObjectId)> IntuneSettingMembers(int settingId)
    {
        var setting = _db.WinAgentSettings.AsNoTracking().First(s => s.Id == settingId);
        var objectIds = _db.Device.Where(d => d.SettingId == settingId && d.PrimaryUserObjectId != null)
            .Select(d => d.PrimaryUserObjectId!.Value).Distinct().ToList().Select(g => g.ToString("D")).ToList();
        var accounts = _db.ExchangeAccounts.AsNoTracking().Where(a => a.ItemID == setting.ItemId && a.AzureObjectId != null)
            .Select(a => new { a.AccountID, a.AzureObjectId }).ToList();
        return objectIds.Select(id => (accounts.FirstOrDefault(a => string.Equals(a.AzureObjectId, id, StringComparison.OrdinalIgnoreCase))?.AccountID ?? 0, (string?)id)).ToList();
    }

    /// <summary>
    /// Each member against each deployed app of the organization that the filter picks: whether it is in the app's
    /// install and Company Portal groups; with <paramref name="fix"/> the missing memberships are added in the tenant.
    /// </summary>
    private List<IntuneAppMembershipStatus> IntuneReconcile(List<(int AccountId, string? ObjectId)> members, int orgItemId,
        global::System.Linq.Expressions.Expression<Func<IntuneAppsOrgsEntity, bool>> apps, Action<IntuneAppMembershipStatus> scope, bool fix)
    {
        var deployments = _db.IntuneAppsOrgs.AsNoTracking().Where(o => o.OrgItemId == orgItemId).Where(apps).ToList();
        var result = new List<IntuneAppMembershipStatus>();
        if (deployments.Count == 0 || members.Count == 0)
            return result;
        var settings = MsolTenantSettings(orgItemId);
        var proxy = MsolOrgProxy(orgItemId);
        var groups = new Dictionary<Guid, (HashSet<string> Members, string Name)>();
        (HashSet<string> Members, string Name) Group(Guid id)
        {
            if (!groups.TryGetValue(id, out var g))
            {
                var key = id.ToString("D");
                var direct = proxy.GetEntraGroupDirectMembers(settings, key) ?? Array.Empty<EntraGroupMember>();
                g = (direct.Select(m => m.ObjectId).ToHashSet(StringComparer.OrdinalIgnoreCase), proxy.GetEntraGroupInfo(settings, key)?.DisplayName ?? key);
                groups[id] = g;
            }
            return g;
        }
        foreach (var deployment in deployments)
            foreach (var member in members)
            {
                var status = new IntuneAppMembershipStatus
                {
                    AccountId = member.AccountId, IntuneAppId = deployment.IntuneAppId,
                    AssignedGroupId = deployment.AssignedGroupId, CompanyPortalGroupId = deployment.CompanyPortalGroupId,
                };
                scope(status);
                if (string.IsNullOrEmpty(member.ObjectId))
                {
                    status.Note = "The account has no cloud user.";
                    result.Add(status);
                    continue;
                }
                foreach (var (groupId, isRequired) in new[] { (deployment.AssignedGroupId, true), (deployment.CompanyPortalGroupId, false) })
                {
                    if (groupId == Guid.Empty)
                    {
                        if (isRequired) status.IsRequiredGroupMember = true; else status.IsCompanyPortalGroupMember = true;
                        continue;
                    }
                    var group = Group(groupId);
                    var inGroup = group.Members.Contains(member.ObjectId);
                    if (!inGroup && fix)
                    {
                        proxy.AddEntraGroupMember(settings, groupId.ToString("D"), member.ObjectId);
                        group.Members.Add(member.ObjectId);
                        inGroup = true;
                    }
                    if (!inGroup)
                        status.MissingGroupNames.Add(group.Name);
                    if (isRequired) status.IsRequiredGroupMember = inGroup; else status.IsCompanyPortalGroupMember = inGroup;
                }
                status.IsResolved = status.IsRequiredGroupMember && status.IsCompanyPortalGroupMember;
                result.Add(status);
            }
        if (fix)
            _taskManager.WriteInfo("MICROSOFT_ONLINE", "RECONCILE_INTUNE_APPS", orgItemId.ToString(global::System.Globalization.CultureInfo.InvariantCulture),
                $"Apps={deployments.Count};Members={members.Count}");
        return result;
    }

    /// <summary>The app's deployments in the organizations the caller reaches.</summary>
    private List<IntuneAppsOrgsEntity> IntuneReachableDeployments(int intuneAppId) =>
        _db.IntuneAppsOrgs.AsNoTracking().Include(o => o.Account).Include(o => o.Profile).Include(o => o.DeviceSetting)
            .Where(o => o.IntuneAppId == intuneAppId).ToList()
            .Where(o => IntuneReaches(o.OrgItemId)).ToList();

    private bool IntuneReaches(int orgItemId)
    {
        try
        {
            return _orgs.GetOrganization(orgItemId) != null;
        }
        catch (UnauthorizedAccessException)
        {
            return false;
        }
    }

    #endregion

    #region Access and mapping

    /// <summary>An organization's scope is reached through the organization; the panel-wide catalog is read by the signed-in and changed by administrators.</summary>
    private void IntuneDemandScope(int? orgItemId, bool change)
    {
        if (orgItemId is > 0)
            MsoOrganization(orgItemId.Value);
        else if (change ? !_security.IsAdministrator : !_security.IsAuthenticated)
            throw new UnauthorizedAccessException(change ? "Only an administrator changes the panel's Intune app catalog." : "Sign in to read Intune apps.");
    }

    private ExchangeAccountsEntity IntuneAccount(int? orgItemId, int accountId, bool track = false)
    {
        var query = track ? _db.ExchangeAccounts : _db.ExchangeAccounts.AsNoTracking();
        var account = query.FirstOrDefault(a => a.AccountID == accountId && (orgItemId == null || a.ItemID == orgItemId))
            ?? throw new InvalidOperationException($"Account {accountId} is not found.");
        MsoOrganization(account.ItemID);
        return account;
    }

    private IntuneAgentlessDeviceProfileEntity IntunePolicy(int? orgItemId, int profileId, bool track = false)
    {
        var query = track ? _db.IntuneAgentlessDeviceProfile : _db.IntuneAgentlessDeviceProfile.AsNoTracking();
        var profile = query.FirstOrDefault(p => p.Id == profileId && (orgItemId == null || p.OrgItemId == orgItemId))
            ?? throw new InvalidOperationException($"Device policy {profileId} is not found.");
        MsoOrganization(profile.OrgItemId);
        return profile;
    }

    private WinAgentSettingsEntity IntuneDeviceSetting(int? orgItemId, int settingId, bool track = false)
    {
        var query = track ? _db.WinAgentSettings : _db.WinAgentSettings.AsNoTracking();
        var setting = query.FirstOrDefault(s => s.Id == settingId && s.ItemId != null && (orgItemId == null || s.ItemId == orgItemId))
            ?? throw new InvalidOperationException($"Device setting {settingId} of an organization is not found.");
        MsoOrganization(setting.ItemId!.Value);
        return setting;
    }

    /// <summary>The configuration classes by app type, found once from the provider types.</summary>
    private static readonly Lazy<Dictionary<IntuneAppType, Type>> IntuneConfigTypes = new(() =>
        typeof(IIntuneAppConfig).Assembly.GetTypes()
            .Where(t => t.IsClass && !t.IsAbstract && typeof(IIntuneAppConfig).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null)
            .Select(t => (Type: t, Config: (IIntuneAppConfig)Activator.CreateInstance(t)!))
            .GroupBy(x => x.Config.Type).ToDictionary(g => g.Key, g => g.First().Type));

    private static IIntuneAppConfig? IntuneConfig(IntuneAppsEntity row)
    {
        if (string.IsNullOrEmpty(row.Config) || !IntuneConfigTypes.Value.TryGetValue((IntuneAppType)row.Type, out var type))
            return null;
        return (IIntuneAppConfig?)global::System.Text.Json.JsonSerializer.Deserialize(row.Config, type);
    }

    private static void IntuneCopy(IntuneApp from, IntuneAppsEntity to)
    {
        to.Name = from.Name.Trim();
        to.Os = (int)(from.Config?.Os ?? from.Os);
        to.Type = (int)(from.Config?.Type ?? from.Type);
        to.Description = from.Description ?? "";
        to.Publisher = from.Publisher ?? "";
        to.Config = from.Config == null ? "" : global::System.Text.Json.JsonSerializer.Serialize(from.Config, from.Config.GetType());
        to.IsFeatured = from.IsFeatured;
        to.InformationUrl = from.InformationUrl ?? "";
        to.PrivacyInformationUrl = from.PrivacyInformationUrl ?? "";
        to.Developer = from.Developer ?? "";
        to.Owner = from.Owner ?? "";
        to.Notes = from.Notes ?? "";
        to.LastUpdated = DateTimeOffset.UtcNow;
    }

    private static IntuneApp ToIntuneApp(IntuneAppsEntity r, bool deployed)
    {
        var config = IntuneConfig(r);
        return new IntuneApp
        {
            Id = r.Id, Name = r.Name, OrgItemId = r.OrgItemId, Os = (IntuneAppOs)r.Os, Type = (IntuneAppType)r.Type, Description = r.Description,
            Publisher = r.Publisher, Config = config!, IsFeatured = r.IsFeatured == true, InformationUrl = r.InformationUrl,
            PrivacyInformationUrl = r.PrivacyInformationUrl, Developer = r.Developer, Owner = r.Owner, Notes = r.Notes, LogoUrl = r.LogoUrl,
            IsDeleted = r.IsDeleted, LastUpdated = r.LastUpdated, OdataType = config?.ODataType!, IsAssigned = deployed,
        };
    }

    private static IntuneAppInfo ToIntuneAppInfo(IntuneAppsEntity r, Guid appId) => new()
    {
        AppId = appId, Name = r.Name, Description = r.Description, Publisher = r.Publisher, IsFeatured = r.IsFeatured == true,
        InformationUrl = r.InformationUrl, PrivacyInformationUrl = r.PrivacyInformationUrl, Developer = r.Developer, Owner = r.Owner,
        Notes = r.Notes, Os = (IntuneAppOs)r.Os, Type = (IntuneAppType)r.Type, ODataType = IntuneConfig(r)?.ODataType!,
    };

    private static IntuneAppOrg ToIntuneAppOrg(IntuneAppsOrgsEntity o) => new()
    {
        Id = o.Id, OrgItemId = o.OrgItemId, IntuneAppId = o.IntuneAppId, AppId = o.AppId, AssignedGroupId = o.AssignedGroupId,
        CompanyPortalGroupId = o.CompanyPortalGroupId, LastUpdated = o.LastUpdated,
    };

    #endregion
}
