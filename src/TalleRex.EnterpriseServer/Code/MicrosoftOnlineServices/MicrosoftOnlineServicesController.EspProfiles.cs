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
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using EspPage = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneEnrollmentStatusPage;
using EspPageAssignment = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneEnrollmentStatusPageAssignment;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// Enrollment Status Page profiles: the panel keeps the profiles (without an organization: templates of the
/// administrators; with one: that organization's own), their deployments to organizations (the tenant's page ID) and
/// the deployments' group assignments; deploying writes the page into the tenant through the provider.
/// </summary>
public partial class MicrosoftOnlineServicesController
{
    private const string EspGroupTargetType = "#microsoft.graph.groupAssignmentTarget";
    private const string EspDefaultErrorMessage = "Setup could not be completed. Please try again or contact your support person for help.";

    #region Profiles

    public Task<PagedData<IntuneEspProfile>?> GetEspProfiles(string filterValue, string orderBy, int pageSize, int pageIndex, int? orgItemId)
    {
        if (orgItemId != null)
            MsoOrganization(orgItemId.Value);
        var query = _db.IntuneEspProfile.AsNoTracking().Include(p => p.IntuneEspOrganizationProfile).ThenInclude(o => o.IntuneEspProfileAssignment)
            .Where(p => p.OrgItemId == null || p.OrgItemId == orgItemId);
        if (!string.IsNullOrWhiteSpace(filterValue))
        {
            var f = filterValue.Trim().ToLower();
            query = query.Where(p => (p.DisplayName != null && p.DisplayName.ToLower().Contains(f)) || (p.Description != null && p.Description.ToLower().Contains(f)));
        }
        var total = query.Count();
        query = (orderBy ?? "").Trim().ToLowerInvariant() switch
        {
            "displayname desc" or "name desc" => query.OrderByDescending(p => p.DisplayName),
            "createddate" => query.OrderBy(p => p.CreatedDate),
            "createddate desc" => query.OrderByDescending(p => p.CreatedDate),
            "description" => query.OrderBy(p => p.Description),
            "description desc" => query.OrderByDescending(p => p.Description),
            _ => query.OrderByDescending(p => p.IsDefault).ThenBy(p => p.DisplayName),
        };
        if (pageSize > 0)
            query = query.Skip(Math.Max(pageIndex, 0) * pageSize).Take(pageSize);
        var data = query.ToList().Select(p => ToEspProfile(p, orgItemId)).ToList();
        return Task.FromResult<PagedData<IntuneEspProfile>?>(new PagedData<IntuneEspProfile> { Data = data, Total = total });
    }

    public Task<IntuneEspProfile?> GetEspProfile(int id)
    {
        var row = _db.IntuneEspProfile.AsNoTracking().Include(p => p.IntuneEspOrganizationProfile).ThenInclude(o => o.IntuneEspProfileAssignment)
            .FirstOrDefault(p => p.Id == id);
        if (row == null)
            return Task.FromResult<IntuneEspProfile?>(null);
        EspDemandRead(row);
        return Task.FromResult<IntuneEspProfile?>(ToEspProfile(row, row.OrgItemId));
    }

    public Task<int> CreateEspProfile(IntuneEspProfile profile)
    {
        ArgumentNullException.ThrowIfNull(profile);
        if (string.IsNullOrWhiteSpace(profile.DisplayName))
            throw new ArgumentException("An Enrollment Status Page profile needs a name.", nameof(profile));
        var row = new IntuneEspProfileEntity { OrgItemId = profile.OrgItemId };
        EspDemandChange(row);
        EspCopy(profile, row);
        row.CreatedBy = _security.UserName ?? "";
        row.CreatedDate = DateTime.UtcNow;
        row.IsDefault = profile.IsDefault && !_db.IntuneEspProfile.Any(p => p.OrgItemId == profile.OrgItemId && p.IsDefault)
            || !_db.IntuneEspProfile.Any(p => p.OrgItemId == profile.OrgItemId);
        _db.IntuneEspProfile.Add(row);
        _db.SaveChanges();
        if (profile.IsDefault && !row.IsDefault)
            EspMakeDefault(row);
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "CREATE_ESP_PROFILE", row.DisplayName, $"Id={row.Id};OrgItemId={row.OrgItemId}");
        return Task.FromResult(row.Id);
    }

    /// <summary>Saves the profile and writes it into every tenant that it is deployed to.</summary>
    public Task UpdateEspProfile(IntuneEspProfile profile)
    {
        ArgumentNullException.ThrowIfNull(profile);
        var row = EspRowForChange(profile.Id);
        EspCopy(profile, row);
        row.ModifiedDate = DateTime.UtcNow;
        _db.SaveChanges();
        if (profile.IsDefault && !row.IsDefault)
            EspMakeDefault(row);
        EspPushDeployments(row);
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "UPDATE_ESP_PROFILE", row.DisplayName, $"Id={row.Id}");
        return Task.CompletedTask;
    }

    /// <summary>A profile still deployed to an organization, or the default one, is not deleted.</summary>
    public Task DeleteEspProfile(int id)
    {
        var row = EspRowForChange(id);
        if (row.IsDefault)
            throw new InvalidOperationException("The default Enrollment Status Page profile is not deleted; make another the default first.");
        if (_db.IntuneEspOrganizationProfile.Any(o => o.EspProfileId == id))
            throw new InvalidOperationException($"Profile {row.DisplayName} is deployed to organizations; undeploy it first.");
        _db.IntuneEspProfile.Remove(row);
        _db.SaveChanges();
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "DELETE_ESP_PROFILE", row.DisplayName, $"Id={id}");
        return Task.CompletedTask;
    }

    /// <summary>Gives the profile the settings of its scope's default profile (Intune's own defaults when it is the default).</summary>
    public Task ResetEspProfileToDefault(int id)
    {
        var row = EspRowForChange(id);
        var source = _db.IntuneEspProfile.AsNoTracking().FirstOrDefault(p => p.IsDefault && p.Id != id && p.OrgItemId == row.OrgItemId)
            ?? (row.OrgItemId != null ? _db.IntuneEspProfile.AsNoTracking().FirstOrDefault(p => p.IsDefault && p.OrgItemId == null && p.Id != id) : null);
        if (source != null)
        {
            row.ShowInstallationProgress = source.ShowInstallationProgress;
            row.BlockDeviceSetupRetryByUser = source.BlockDeviceSetupRetryByUser;
            row.AllowDeviceResetOnInstallFailure = source.AllowDeviceResetOnInstallFailure;
            row.AllowLogCollectionOnInstallFailure = source.AllowLogCollectionOnInstallFailure;
            row.CustomErrorMessage = source.CustomErrorMessage;
            row.InstallProgressTimeoutInMinutes = source.InstallProgressTimeoutInMinutes;
            row.AllowDeviceUseOnInstallFailure = source.AllowDeviceUseOnInstallFailure;
            row.SelectedMobileAppIds = source.SelectedMobileAppIds;
            row.AllowNonBlockingAppInstallation = source.AllowNonBlockingAppInstallation;
            row.InstallQualityUpdates = source.InstallQualityUpdates;
            row.TrackInstallProgressForAutopilotOnly = source.TrackInstallProgressForAutopilotOnly;
            row.DisableUserStatusTrackingAfterFirstUser = source.DisableUserStatusTrackingAfterFirstUser;
        }
        else
        {
            row.ShowInstallationProgress = true;
            row.BlockDeviceSetupRetryByUser = false;
            row.AllowDeviceResetOnInstallFailure = false;
            row.AllowLogCollectionOnInstallFailure = false;
            row.CustomErrorMessage = EspDefaultErrorMessage;
            row.InstallProgressTimeoutInMinutes = 60;
            row.AllowDeviceUseOnInstallFailure = false;
            row.SelectedMobileAppIds = "";
            row.AllowNonBlockingAppInstallation = false;
            row.InstallQualityUpdates = false;
            row.TrackInstallProgressForAutopilotOnly = false;
            row.DisableUserStatusTrackingAfterFirstUser = true;
        }
        row.ModifiedDate = DateTime.UtcNow;
        _db.SaveChanges();
        EspPushDeployments(row);
        return Task.CompletedTask;
    }

    public Task SetDefaultEspProfile(int id)
    {
        EspMakeDefault(EspRowForChange(id));
        return Task.CompletedTask;
    }

    /// <summary>One default per scope (the templates, or one organization's own profiles).</summary>
    private void EspMakeDefault(IntuneEspProfileEntity row)
    {
        foreach (var other in _db.IntuneEspProfile.Where(p => p.OrgItemId == row.OrgItemId && p.IsDefault && p.Id != row.Id))
            other.IsDefault = false;
        row.IsDefault = true;
        _db.SaveChanges();
    }

    #endregion

    #region Deployments

    /// <summary>Writes the profile into the organization's tenant (updated when already there) and records the deployment.</summary>
    public Task<IntuneEspOrganizationProfile> DeployEspProfile(int orgItemId, int espProfileId)
    {
        MsoOrganization(orgItemId);
        var profile = _db.IntuneEspProfile.FirstOrDefault(p => p.Id == espProfileId && (p.OrgItemId == null || p.OrgItemId == orgItemId))
            ?? throw new InvalidOperationException($"Enrollment Status Page profile {espProfileId} is not found for organization {orgItemId}.");
        var deployment = _db.IntuneEspOrganizationProfile.Include(o => o.IntuneEspProfileAssignment)
            .FirstOrDefault(o => o.EspProfileId == espProfileId && o.OrgItemId == orgItemId);
        var page = ToEspPage(profile);
        if (deployment != null && !string.IsNullOrEmpty(deployment.GraphId))
        {
            page.Id = deployment.GraphId;
            MsolTenantDo(orgItemId, (p, s) => p.UpdateEnrollmentStatusPage(s, page));
        }
        else
        {
            var created = MsolTenantCall(orgItemId, (p, s) => p.CreateEnrollmentStatusPage(s, page));
            if (deployment == null)
                _db.IntuneEspOrganizationProfile.Add(deployment = new IntuneEspOrganizationProfileEntity { EspProfileId = espProfileId, OrgItemId = orgItemId });
            deployment.GraphId = created?.Id ?? "";
            _db.SaveChanges();
        }
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "DEPLOY_ESP_PROFILE", profile.DisplayName, $"ItemID={orgItemId};GraphId={deployment.GraphId}");
        return Task.FromResult(ToEspOrgProfile(deployment));
    }

    public Task UndeployEspProfile(int orgItemId, int espOrgProfileId)
    {
        var deployment = EspDeployment(orgItemId, espOrgProfileId);
        if (!string.IsNullOrEmpty(deployment.GraphId))
            MsolTenantDo(orgItemId, (p, s) => p.DeleteEnrollmentStatusPage(s, deployment.GraphId));
        _db.IntuneEspProfileAssignment.RemoveRange(deployment.IntuneEspProfileAssignment);
        _db.IntuneEspOrganizationProfile.Remove(deployment);
        _db.SaveChanges();
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "UNDEPLOY_ESP_PROFILE", deployment.GraphId, $"ItemID={orgItemId};Id={espOrgProfileId}");
        return Task.CompletedTask;
    }

    public Task<IntuneEspProfileAssignment> CreateEspAssignment(int orgItemId, int espOrgProfileId, string groupId)
    {
        if (string.IsNullOrWhiteSpace(groupId))
            throw new ArgumentException("A group is needed for the assignment.", nameof(groupId));
        var deployment = EspDeployment(orgItemId, espOrgProfileId);
        var existing = deployment.IntuneEspProfileAssignment.FirstOrDefault(a => string.Equals(a.GroupId, groupId, StringComparison.OrdinalIgnoreCase));
        if (existing != null)
            return Task.FromResult(ToEspAssignment(existing));
        MsolTenantCall(orgItemId, (p, s) => p.CreateEnrollmentStatusPageAssignment(s, deployment.GraphId,
            new EspPageAssignment { Target = new IntuneWindowsAutopilotProfileAssignmentTarget { Type = EspGroupTargetType, GroupId = groupId } }));
        var row = new IntuneEspProfileAssignmentEntity { EspOrganizationProfileId = deployment.Id, GroupId = groupId };
        _db.IntuneEspProfileAssignment.Add(row);
        _db.SaveChanges();
        return Task.FromResult(ToEspAssignment(row));
    }

    public Task DeleteEspAssignment(int orgItemId, int espOrgProfileId, int assignmentId)
    {
        var deployment = EspDeployment(orgItemId, espOrgProfileId);
        var row = deployment.IntuneEspProfileAssignment.FirstOrDefault(a => a.Id == assignmentId)
            ?? throw new InvalidOperationException($"Assignment {assignmentId} is not found.");
        var settings = MsolTenantSettings(orgItemId);
        var proxy = MsolOrgProxy(orgItemId);
        var inTenant = proxy.GetEnrollmentStatusPageAssignments(settings, deployment.GraphId)?
            .FirstOrDefault(a => string.Equals(a.Target?.GroupId, row.GroupId, StringComparison.OrdinalIgnoreCase));
        if (inTenant != null)
            proxy.DeleteEnrollmentStatusPageAssignment(settings, deployment.GraphId, inTenant.Id);
        _db.IntuneEspProfileAssignment.Remove(row);
        _db.SaveChanges();
        return Task.CompletedTask;
    }

    private IntuneEspOrganizationProfileEntity EspDeployment(int orgItemId, int espOrgProfileId)
    {
        MsoOrganization(orgItemId);
        return _db.IntuneEspOrganizationProfile.Include(o => o.IntuneEspProfileAssignment)
            .FirstOrDefault(o => o.Id == espOrgProfileId && o.OrgItemId == orgItemId)
            ?? throw new InvalidOperationException($"Deployment {espOrgProfileId} of organization {orgItemId} is not found.");
    }

    /// <summary>Brings the tenants that hold the profile up to date with it.</summary>
    private void EspPushDeployments(IntuneEspProfileEntity row)
    {
        foreach (var deployment in _db.IntuneEspOrganizationProfile.AsNoTracking().Where(o => o.EspProfileId == row.Id && o.OrgItemId != null && o.GraphId != null).ToList())
        {
            var page = ToEspPage(row);
            page.Id = deployment.GraphId;
            MsolTenantDo(deployment.OrgItemId!.Value, (p, s) => p.UpdateEnrollmentStatusPage(s, page));
        }
    }

    #endregion

    #region Access and mapping

    /// <summary>A template (no organization) is read by anyone signed in; an organization's profile by who reaches it.</summary>
    private void EspDemandRead(IntuneEspProfileEntity row)
    {
        if (row.OrgItemId != null)
            MsoOrganization(row.OrgItemId.Value);
        else if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Sign in to read Enrollment Status Page templates.");
    }

    /// <summary>Templates are changed by administrators only; an organization's profile by who reaches it.</summary>
    private void EspDemandChange(IntuneEspProfileEntity row)
    {
        if (row.OrgItemId != null)
            MsoOrganization(row.OrgItemId.Value);
        else if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator changes Enrollment Status Page templates.");
    }

    private IntuneEspProfileEntity EspRowForChange(int id)
    {
        var row = _db.IntuneEspProfile.FirstOrDefault(p => p.Id == id)
            ?? throw new InvalidOperationException($"Enrollment Status Page profile {id} is not found.");
        EspDemandChange(row);
        return row;
    }

    private static void EspCopy(IntuneEspProfile from, IntuneEspProfileEntity to)
    {
        to.DisplayName = from.DisplayName?.Trim() ?? "";
        to.Description = from.Description ?? "";
        to.ShowInstallationProgress = from.ShowInstallationProgress;
        to.BlockDeviceSetupRetryByUser = from.BlockDeviceSetupRetryByUser;
        to.AllowDeviceResetOnInstallFailure = from.AllowDeviceResetOnInstallFailure;
        to.AllowLogCollectionOnInstallFailure = from.AllowLogCollectionOnInstallFailure;
        to.CustomErrorMessage = from.CustomErrorMessage ?? "";
        to.InstallProgressTimeoutInMinutes = from.InstallProgressTimeoutInMinutes;
        to.AllowDeviceUseOnInstallFailure = from.AllowDeviceUseOnInstallFailure;
        to.SelectedMobileAppIds = from.SelectedMobileAppIds ?? "";
        to.AllowNonBlockingAppInstallation = from.AllowNonBlockingAppInstallation;
        to.InstallQualityUpdates = from.InstallQualityUpdates;
        to.TrackInstallProgressForAutopilotOnly = from.TrackInstallProgressForAutopilotOnly;
        to.DisableUserStatusTrackingAfterFirstUser = from.DisableUserStatusTrackingAfterFirstUser;
    }

    private static IntuneEspProfile ToEspProfile(IntuneEspProfileEntity p, int? orgItemId) => new()
    {
        Id = p.Id, OrgItemId = p.OrgItemId, DisplayName = p.DisplayName, Description = p.Description,
        ShowInstallationProgress = p.ShowInstallationProgress, BlockDeviceSetupRetryByUser = p.BlockDeviceSetupRetryByUser,
        AllowDeviceResetOnInstallFailure = p.AllowDeviceResetOnInstallFailure, AllowLogCollectionOnInstallFailure = p.AllowLogCollectionOnInstallFailure,
        CustomErrorMessage = p.CustomErrorMessage, InstallProgressTimeoutInMinutes = p.InstallProgressTimeoutInMinutes,
        AllowDeviceUseOnInstallFailure = p.AllowDeviceUseOnInstallFailure, SelectedMobileAppIds = p.SelectedMobileAppIds,
        AllowNonBlockingAppInstallation = p.AllowNonBlockingAppInstallation, InstallQualityUpdates = p.InstallQualityUpdates,
        TrackInstallProgressForAutopilotOnly = p.TrackInstallProgressForAutopilotOnly,
        DisableUserStatusTrackingAfterFirstUser = p.DisableUserStatusTrackingAfterFirstUser,
        IsDefault = p.IsDefault, CreatedBy = p.CreatedBy, CreatedDate = p.CreatedDate, ModifiedDate = p.ModifiedDate,
        AssignedDeviceTemplateNames = Array.Empty<string>(),
        IntuneEspOrganizationProfile = p.IntuneEspOrganizationProfile.Where(o => orgItemId == null || o.OrgItemId == orgItemId).Select(ToEspOrgProfile).ToList(),
    };

    private static IntuneEspOrganizationProfile ToEspOrgProfile(IntuneEspOrganizationProfileEntity o) => new()
    {
        Id = o.Id, EspProfileId = o.EspProfileId, GraphId = o.GraphId, OrgItemId = o.OrgItemId,
        IntuneEspProfileAssignment = o.IntuneEspProfileAssignment.Select(ToEspAssignment).ToList(),
    };

    private static IntuneEspProfileAssignment ToEspAssignment(IntuneEspProfileAssignmentEntity a) => new()
    {
        Id = a.Id, EspOrganizationProfileId = a.EspOrganizationProfileId, GroupId = a.GroupId,
    };

    /// <summary>The tenant's page of a profile; the app IDs are kept as a comma-separated list.</summary>
    private static EspPage ToEspPage(IntuneEspProfileEntity p) => new()
    {
        DisplayName = p.DisplayName, Description = p.Description,
        ShowInstallationProgress = p.ShowInstallationProgress, BlockDeviceSetupRetryByUser = p.BlockDeviceSetupRetryByUser,
        AllowDeviceResetOnInstallFailure = p.AllowDeviceResetOnInstallFailure, AllowLogCollectionOnInstallFailure = p.AllowLogCollectionOnInstallFailure,
        CustomErrorMessage = p.CustomErrorMessage, InstallProgressTimeoutInMinutes = p.InstallProgressTimeoutInMinutes,
        AllowDeviceUseOnInstallFailure = p.AllowDeviceUseOnInstallFailure,
        SelectedMobileAppIds = (p.SelectedMobileAppIds ?? "").Split(new[] { ',', ';' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries),
        AllowNonBlockingAppInstallation = p.AllowNonBlockingAppInstallation, InstallQualityUpdates = p.InstallQualityUpdates,
        TrackInstallProgressForAutopilotOnly = p.TrackInstallProgressForAutopilotOnly,
        DisableUserStatusTrackingAfterFirstUser = p.DisableUserStatusTrackingAfterFirstUser,
    };

    #endregion
}
