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
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// Microsoft 365 Backup of the organization's tenant: the provider does the backup work; the panel keeps the takeover's
/// progress (an item value of the organization) and reads the protected units it keeps (their directory objects tie
/// them to the organization's accounts) for the history calendar.
/// </summary>
public partial class MicrosoftOnlineServicesController
{
    /// <summary>The ServiceItemProperties value that keeps the takeover's progress, as JSON.</summary>
    internal const string M365BackupTakeoverProperty = "M365BackupTakeoverProgress";

    #region Protection and policies

    public M365BackupProtectionOverview GetM365BackupProtectionOverview(int itemId) =>
        MsolTenantCall(itemId, (p, s) => p.GetM365BackupProtectionOverview(s));

    public M365BackupProtectionOverview GetM365BackupProtectionOverviewWithUnits(int itemId) =>
        MsolTenantCall(itemId, (p, s) => p.GetM365BackupProtectionOverviewWithUnits(s));

    public M365BackupProtectionUnitList GetM365BackupProtectionUnits(int itemId, string workloadName, string policyId) =>
        MsolTenantCall(itemId, (p, s) => p.GetM365BackupProtectionUnits(s, workloadName, policyId));

    /// <summary>Reads the tenant's protection and writes what fell out of it (errored or unprotected units) to the audit log.</summary>
    public M365BackupRegressionReport CheckM365BackupProtection(int itemId)
    {
        var overview = GetM365BackupProtectionOverview(itemId);
        var unprotected = overview.TotalUnits - overview.ProtectedUnits;
        if (!overview.Succeeded || overview.ErroredUnits > 0 || unprotected > 0 || !overview.IsProtecting)
            _taskManager.WriteWarning("MICROSOFT_ONLINE", "CHECK_M365_BACKUP", MsoOrganization(itemId).Name,
                "The Microsoft 365 backup protection has fallen back.", $"ItemID={itemId};Protecting={overview.IsProtecting};Unprotected={unprotected};Errored={overview.ErroredUnits};Error={overview.ErrorMessage}");
        return new M365BackupRegressionReport();
    }

    public M365BackupPolicyChangeResult CreateM365BackupPolicy(int itemId, string workloadName, string displayName, string[] resourceIds) =>
        MsolBackupChange(itemId, "CREATE_M365_BACKUP_POLICY", displayName, (p, s) => p.CreateM365BackupPolicy(s, workloadName, displayName, resourceIds ?? Array.Empty<string>()));

    public M365BackupPolicyChangeResult UpdateM365BackupPolicyUnits(int itemId, string workloadName, string policyId, string[] addResourceIds, string[] removeUnitIds) =>
        MsolBackupChange(itemId, "UPDATE_M365_BACKUP_POLICY", policyId,
            (p, s) => p.UpdateM365BackupPolicyUnits(s, workloadName, policyId, addResourceIds ?? Array.Empty<string>(), removeUnitIds ?? Array.Empty<string>()));

    public M365BackupPolicyChangeResult BulkProtectM365BackupUnits(int itemId, string workloadName, string policyId, string displayName, string[] resourceIds) =>
        MsolBackupChange(itemId, "BULK_PROTECT_M365_BACKUP", policyId ?? displayName,
            (p, s) => p.BulkProtectM365BackupUnits(s, workloadName, policyId, displayName, resourceIds ?? Array.Empty<string>()));

    public M365BackupPolicyChangeResult GetM365BackupBulkJobStatus(int itemId, string workloadName, string policyId, string jobId) =>
        MsolTenantCall(itemId, (p, s) => p.GetM365BackupBulkJobStatus(s, workloadName, policyId, jobId));

    public M365BackupRuleResult CreateM365BackupInclusionRule(int itemId, string workloadName, string policyId, string expression) =>
        MsolBackupChange(itemId, "CREATE_M365_BACKUP_RULE", policyId, (p, s) => p.CreateM365BackupInclusionRule(s, workloadName, policyId, expression));

    public M365BackupPolicyChangeResult DeactivateM365BackupPolicy(int itemId, string workloadName, string policyId) =>
        MsolBackupChange(itemId, "DEACTIVATE_M365_BACKUP_POLICY", policyId, (p, s) => p.DeactivateM365BackupPolicy(s, workloadName, policyId));

    public M365BackupRuleResult UpdateM365BackupInclusionRule(int itemId, string workloadName, string policyId, string ruleId, string expression) =>
        MsolBackupChange(itemId, "UPDATE_M365_BACKUP_RULE", ruleId, (p, s) => p.UpdateM365BackupInclusionRule(s, workloadName, policyId, ruleId, expression));

    public M365BackupRuleResult DeleteM365BackupInclusionRule(int itemId, string workloadName, string policyId, string ruleId, bool unprotectEnrolledItems, bool confirmDeletion) =>
        MsolBackupChange(itemId, "DELETE_M365_BACKUP_RULE", ruleId,
            (p, s) => p.DeleteM365BackupInclusionRule(s, workloadName, policyId, ruleId, unprotectEnrolledItems, confirmDeletion));

    public M365BackupPolicyChangeResult RenameM365BackupPolicy(int itemId, string workloadName, string policyId, string displayName) =>
        MsolBackupChange(itemId, "RENAME_M365_BACKUP_POLICY", policyId, (p, s) => p.RenameM365BackupPolicy(s, workloadName, policyId, displayName));

    public M365BackupPolicyChangeResult DeleteM365BackupPolicy(int itemId, string workloadName, string policyId, bool confirmDeletion) =>
        MsolBackupChange(itemId, "DELETE_M365_BACKUP_POLICY", policyId, (p, s) => p.DeleteM365BackupPolicy(s, workloadName, policyId, confirmDeletion));

    public M365BackupPolicyChangeResult ActivateM365BackupPolicy(int itemId, string workloadName, string policyId) =>
        MsolBackupChange(itemId, "ACTIVATE_M365_BACKUP_POLICY", policyId, (p, s) => p.ActivateM365BackupPolicy(s, workloadName, policyId));

    public M365BackupPreflightResult CheckM365BackupPreflight(int itemId) => MsolTenantCall(itemId, (p, s) => p.CheckM365BackupPreflight(s));

    public M365BackupBillingPolicyResult GetM365BackupBillingPolicies(int itemId) => MsolTenantCall(itemId, (p, s) => p.GetM365BackupBillingPolicies(s));

    public M365BackupSiteListResult GetM365BackupSites(int itemId) => MsolTenantCall(itemId, (p, s) => p.GetM365BackupSites(s));

    public OrganizationSecurityGroup[] GetM365BackupDirectoryGroups(int itemId) => MsolTenantCall(itemId, (p, s) => p.GetO365SecurityGroups(s));

    public M365BackupNotificationEnrolmentResult EnrolM365BackupNotificationRecipient(int itemId, string authCode, string redirectUri, string email) =>
        MsolBackupChange(itemId, "ENROL_M365_BACKUP_RECIPIENT", email, (p, s) => p.EnrolM365BackupNotificationRecipient(s, authCode, redirectUri, email));

    public M365BackupBillingPolicyResult ProvisionM365BackupBillingPolicy(int itemId, string subscriptionId, string resourceGroup, string region) =>
        MsolBackupChange(itemId, "PROVISION_M365_BACKUP_BILLING", subscriptionId, (p, s) => p.EnsureM365BackupBillingPolicy(s, subscriptionId, resourceGroup, region));

    public M365BackupOnboardingResult EnableM365BackupBillingService(int itemId) =>
        MsolBackupChange(itemId, "ENABLE_M365_BACKUP_BILLING", null, (p, s) => p.EnableM365BackupBilling(s));

    public M365BackupOnboardingResult ReactivateM365BackupPolicies(int itemId) =>
        MsolBackupChange(itemId, "REACTIVATE_M365_BACKUP_POLICIES", null, (p, s) => p.ReactivateM365BackupPolicies(s));

    /// <summary>A backup change on the tenant, written to the audit log.</summary>
    private T MsolBackupChange<T>(int itemId, string action, string? name, Func<MicrosoftOnlineServicesProxy, OrganizationO365Settings, T> change)
    {
        var result = MsolTenantCall(itemId, change);
        _taskManager.WriteInfo("MICROSOFT_ONLINE", action, name ?? itemId.ToString(global::System.Globalization.CultureInfo.InvariantCulture), $"ItemID={itemId}");
        return result;
    }

    #endregion

    #region Service apps and takeover

    public M365BackupServiceAppStatus GetM365BackupServiceAppStatus(int itemId) => MsolTenantCall(itemId, (p, s) => p.GetM365BackupServiceAppStatus(s));

    public M365BackupServiceAppStatus RegisterAndActivateM365BackupServiceApp(int itemId, string authCode, string redirectUri, bool confirmTakeover) =>
        MsolBackupChange(itemId, "REGISTER_M365_BACKUP_APP", null, (p, s) => p.RegisterAndActivateM365BackupServiceApp(s, authCode, redirectUri, confirmTakeover));

    public M365BackupServiceAppStatus CancelM365BackupServiceAppTakeover(int itemId, string authCode, string redirectUri, string serviceAppId) =>
        MsolBackupChange(itemId, "CANCEL_M365_BACKUP_TAKEOVER", serviceAppId, (p, s) => p.CancelM365BackupServiceAppTakeover(s, authCode, redirectUri, serviceAppId));

    /// <summary>Removal stops the tenant's backups, so it is done only once the user has confirmed it; before, the status is answered.</summary>
    public M365BackupServiceAppStatus RemoveM365BackupServiceApp(int itemId, string serviceAppId, bool confirmRemoval)
    {
        if (!confirmRemoval)
        {
            var status = GetM365BackupServiceAppStatus(itemId);
            status.ErrorMessage = "Removing the backup service app needs confirmation.";
            return status;
        }
        return MsolBackupChange(itemId, "REMOVE_M365_BACKUP_APP", serviceAppId, (p, s) => p.RemoveM365BackupServiceApp(s, serviceAppId));
    }

    /// <summary>
    /// Takes Microsoft 365 Backup of the tenant over: preflight, the panel's service app (a controller app already in
    /// place needs the confirmation), the billing policy on the Azure subscription, billing enabled, policies
    /// reactivated. Each step's outcome is kept so that <see cref="ResumeM365BackupTakeover"/> goes on from the last.
    /// </summary>
    public M365BackupTakeoverResult RunM365BackupTakeover(int itemId, string authCode, string redirectUri, bool confirmTakeover,
        string subscriptionId, string resourceGroup, string region)
    {
        var progress = MsolTakeoverProgress(itemId);
        progress.SubscriptionId = subscriptionId;
        progress.ResourceGroup = resourceGroup;
        progress.Region = region;
        progress.CompletedSteps = new List<string>();
        var result = new M365BackupTakeoverResult();
        var settings = MsolTenantSettings(itemId);
        var proxy = MsolOrgProxy(itemId);

        var preflight = proxy.CheckM365BackupPreflight(settings);
        result.Preflight = preflight;
        if (preflight == null || !preflight.CanProceed)
        {
            result.PreflightFailed = true;
            result.ErrorMessage = preflight?.ErrorMessage ?? "The preflight check failed.";
            return MsolEndTakeover(itemId, progress, result, "Preflight");
        }
        MsolTakeoverStep(progress, result, "Preflight");

        var app = proxy.RegisterAndActivateM365BackupServiceApp(settings, authCode, redirectUri, confirmTakeover);
        result.ExistingControllerAppId = app.ExistingControllerAppId;
        result.ExistingControllerStatus = app.ExistingControllerStatus;
        if (app.TakeoverRequired && !confirmTakeover || app.ActivationBlockedPendingConfirmation)
        {
            result.TakeoverConfirmationRequired = true;
            return MsolEndTakeover(itemId, progress, result, "ServiceApp");
        }
        if (app.Status == M365BackupServiceAppStatusType.Error)
        {
            result.ErrorMessage = app.ErrorMessage;
            return MsolEndTakeover(itemId, progress, result, "ServiceApp");
        }
        MsolTakeoverStep(progress, result, "ServiceApp");
        if (app.Status == M365BackupServiceAppStatusType.PendingActive)
        {
            result.ActivationPending = progress.ActivationPending = true;
            result.ActivationEffectiveDateTime = progress.ActivationEffectiveDateTimeUtc = app.EffectiveDateTime;
            result.MustRerunAfterGracePeriod = true;
            return MsolEndTakeover(itemId, progress, result, "ActivationPending");
        }
        return MsolTakeoverBilling(itemId, proxy, settings, progress, result);
    }

    /// <summary>Goes on with a takeover whose service app is in place: billing policy, billing, policies.</summary>
    public M365BackupTakeoverResult ResumeM365BackupTakeover(int itemId)
    {
        var progress = MsolTakeoverProgress(itemId);
        if (string.IsNullOrEmpty(progress.SubscriptionId))
            return new M365BackupTakeoverResult { WasRefused = true, RefusalReason = "No takeover was started for this organization." };
        var settings = MsolTenantSettings(itemId);
        var proxy = MsolOrgProxy(itemId);
        var result = new M365BackupTakeoverResult { CompletedSteps = progress.CompletedSteps.ToList() };
        var app = proxy.GetM365BackupServiceAppStatus(settings);
        if (app.Status == M365BackupServiceAppStatusType.PendingActive)
        {
            result.ActivationPending = true;
            result.ActivationEffectiveDateTime = app.EffectiveDateTime;
            result.MustRerunAfterGracePeriod = true;
            return MsolEndTakeover(itemId, progress, result, "ActivationPending");
        }
        progress.ActivationPending = false;
        return MsolTakeoverBilling(itemId, proxy, settings, progress, result);
    }

    private M365BackupTakeoverResult MsolTakeoverBilling(int itemId, MicrosoftOnlineServicesProxy proxy, OrganizationO365Settings settings,
        M365BackupTakeoverProgress progress, M365BackupTakeoverResult result)
    {
        var billing = proxy.EnsureM365BackupBillingPolicy(settings, progress.SubscriptionId, progress.ResourceGroup, progress.Region);
        result.BillingPolicyCreated = billing.Created;
        result.BillingPolicyUsable = billing.Succeeded && billing.OurPolicy != null;
        if (!result.BillingPolicyUsable)
        {
            result.ErrorMessage = billing.ErrorMessage ?? "The billing policy is not usable.";
            return MsolEndTakeover(itemId, progress, result, "BillingPolicy");
        }
        MsolTakeoverStep(progress, result, "BillingPolicy");

        var enabled = proxy.EnableM365BackupBilling(settings);
        result.ServiceStatus = enabled.ServiceStatusAfter;
        result.DisableReason = enabled.DisableReasonAfter;
        result.BackupServiceConsumer = enabled.BackupServiceConsumerAfter;
        if (!enabled.Succeeded)
        {
            result.ErrorMessage = enabled.ErrorMessage;
            return MsolEndTakeover(itemId, progress, result, "Billing");
        }
        MsolTakeoverStep(progress, result, "Billing");

        var policies = proxy.ReactivateM365BackupPolicies(settings);
        result.PoliciesActivated = policies.ActivatedCount;
        result.PoliciesFailed = policies.FailedCount;
        if (policies.Succeeded)
            MsolTakeoverStep(progress, result, "Policies");
        var overview = proxy.GetM365BackupProtectionOverview(settings);
        result.ProtectedUnits = overview.ProtectedUnits;
        result.TotalUnits = overview.TotalUnits;
        result.IsFullyProtecting = overview.IsProtecting && overview.ProtectedUnits == overview.TotalUnits;
        result.Succeeded = policies.Succeeded;
        result.NeedsFollowUp = !result.IsFullyProtecting || policies.FailedCount > 0 || policies.InFlightCount > 0;
        if (!policies.Succeeded)
            result.ErrorMessage = policies.ErrorMessage;
        return MsolEndTakeover(itemId, progress, result, policies.Succeeded ? "Completed" : "Policies");
    }

    private static void MsolTakeoverStep(M365BackupTakeoverProgress progress, M365BackupTakeoverResult result, string step)
    {
        progress.CompletedSteps.Add(step);
        result.CompletedSteps.Add(step);
    }

    private M365BackupTakeoverResult MsolEndTakeover(int itemId, M365BackupTakeoverProgress progress, M365BackupTakeoverResult result, string stage)
    {
        result.Stage = progress.Stage = stage;
        progress.RunCount++;
        progress.LastRunDateTimeUtc = DateTime.UtcNow;
        progress.LastOutcome = result.Succeeded ? "Succeeded" : result.TakeoverConfirmationRequired ? "ConfirmationRequired" : result.ActivationPending ? "Pending" : "Failed";
        progress.LastError = result.ErrorMessage;
        progress.NeedsResume = !result.Succeeded && !result.PreflightFailed && !result.TakeoverConfirmationRequired;
        var row = _db.ServiceItemProperties.FirstOrDefault(p => p.ItemID == itemId && p.PropertyName == M365BackupTakeoverProperty);
        if (row == null)
            _db.ServiceItemProperties.Add(row = new ServiceItemPropertiesEntity { ItemID = itemId, PropertyName = M365BackupTakeoverProperty });
        row.PropertyValue = global::System.Text.Json.JsonSerializer.Serialize(progress);
        _db.SaveChanges();
        _taskManager.WriteInfo("MICROSOFT_ONLINE", "M365_BACKUP_TAKEOVER", stage, $"ItemID={itemId};Outcome={progress.LastOutcome};Error={result.ErrorMessage}");
        return result;
    }

    /// <summary>The takeover's progress kept for the organization; a fresh one when none was run.</summary>
    private M365BackupTakeoverProgress MsolTakeoverProgress(int itemId)
    {
        MsoOrganization(itemId);
        var json = _db.ServiceItemProperties.Where(p => p.ItemID == itemId && p.PropertyName == M365BackupTakeoverProperty)
            .Select(p => p.PropertyValue).FirstOrDefault();
        return string.IsNullOrEmpty(json)
            ? new M365BackupTakeoverProgress { Stage = "NotStarted" }
            : global::System.Text.Json.JsonSerializer.Deserialize<M365BackupTakeoverProgress>(json)!;
    }

    public M365BackupTakeoverProgress GetM365BackupTakeoverProgress(int itemId)
    {
        var progress = MsolTakeoverProgress(itemId);
        progress.ActivationDue = progress.ActivationPending && progress.ActivationEffectiveDateTimeUtc is { } due && due <= DateTime.UtcNow;
        return progress;
    }

    #endregion

    #region Restore

    public M365BackupRestorePointSearch SearchM365BackupRestorePoints(int itemId, string[] protectionUnitIds, DateTime startDateTime, DateTime endDateTime, string preference) =>
        MsolTenantCall(itemId, (p, s) => p.SearchM365BackupRestorePoints(s, protectionUnitIds ?? Array.Empty<string>(), startDateTime, endDateTime, preference));

    public M365BackupRestorePointSearch BrowseM365BackupRestorePoints(int itemId, string protectionUnitId, DateTime startDateTime, DateTime endDateTime, string queryExpression) =>
        MsolTenantCall(itemId, (p, s) => p.BrowseM365BackupRestorePoints(s, protectionUnitId, startDateTime, endDateTime, queryExpression));

    public M365BackupRestoreSession StartM365BackupRestore(int itemId, string workloadName, string[] restorePointIds, string destinationType, bool activate) =>
        MsolBackupChange(itemId, "START_M365_RESTORE", workloadName,
            (p, s) => p.StartM365BackupRestore(s, workloadName, restorePointIds ?? Array.Empty<string>(), destinationType, activate));

    public M365BackupRestoreSession StartM365BackupGranularRestore(int itemId, string workloadName, string restorePointId, string searchResponseId, string destinationType, bool activate) =>
        MsolBackupChange(itemId, "START_M365_GRANULAR_RESTORE", workloadName,
            (p, s) => p.StartM365BackupGranularRestore(s, workloadName, restorePointId, searchResponseId, destinationType, activate));

    public M365BackupRestoreSession GetM365BackupRestoreSession(int itemId, string workloadName, string restoreSessionId) =>
        MsolTenantCall(itemId, (p, s) => p.GetM365BackupRestoreSession(s, workloadName, restoreSessionId));

    public M365BackupRestoreSessionList GetM365BackupRestoreSessions(int itemId) => MsolTenantCall(itemId, (p, s) => p.GetM365BackupRestoreSessions(s));

    #endregion

    #region History (the protected units the panel keeps)

    /// <summary>One event a day and result: how many of the organization's protected units had that outcome that day.</summary>
    public BackupReportEvent[] GetM365BackupReportEvents(int itemId, DateTime start, DateTime end)
    {
        var units = MsolM365BackupUnits(itemId);
        return units.Where(u => u.Date is { } d && d >= start.Date && d <= end)
            .GroupBy(u => (Day: u.Date!.Value.Date, u.Result))
            .OrderBy(g => g.Key.Day).ThenBy(g => g.Key.Result)
            .Select(g => new BackupReportEvent
            {
                Id = $"{itemId}-{g.Key.Day:yyyyMMdd}-{(int)g.Key.Result}",
                Name = g.Count().ToString(global::System.Globalization.CultureInfo.InvariantCulture),
                NameFormatResourceKey = "M365Backup_" + g.Key.Result,
                Start = g.Key.Day,
                End = g.Key.Day,
                AllDay = true,
                Result = g.Key.Result,
                EventOrder = (int)g.Key.Result,
            }).ToArray();
    }

    /// <summary>The organization's protected units of a day (and, when given, of a result), in the columns the history page reads.</summary>
    public DataTable GetM365BackupReportObjectsByDate(int itemId, DateTime date, int? result)
    {
        var table = new DataTable("M365BackupObjects");
        table.Columns.Add("Id", typeof(int));
        table.Columns.Add("TypeStr", typeof(string));
        table.Columns.Add("Name", typeof(string));
        table.Columns.Add("M365Email", typeof(string));
        table.Columns.Add("ResultStr", typeof(string));
        table.Columns.Add("CategoryStr", typeof(string));
        table.Columns.Add("M365ProtectionStatus", typeof(string));
        table.Columns.Add("M365RestorePointCount", typeof(int));
        table.Columns.Add("M365LastRestorePointDateTime", typeof(DateTime));
        table.Columns.Add("M365Error", typeof(string));
        foreach (var u in MsolM365BackupUnits(itemId).Where(u => u.Date?.Date == date.Date && (result == null || (int)u.Result == result)))
        {
            table.Rows.Add(u.Row.ProtectedItemId, ((Microsoft365BackupUnitType)u.Row.UnitType).ToString(), u.Name, (object?)u.Row.Email ?? DBNull.Value,
                u.Result.ToString(), "Microsoft365", (object?)u.Row.ProtectionStatus ?? DBNull.Value, (object?)u.Row.RestorePointCount ?? DBNull.Value,
                (object?)u.Row.LastRestorePointDateTime ?? DBNull.Value, (object?)u.Row.Error ?? DBNull.Value);
        }
        return table;
    }

    private sealed record M365BackupUnit(AzureBackupsProtectedItemMicrosoft365BackupsEntity Row, string Name, DateTime? Date, BackupReportObjectResult Result);

    /// <summary>
    /// The protected units of the organization: those whose directory object or address is one of its accounts'.
    /// A unit in error is an error, one not protected a warning; its day is that of its last restore point (else its change).
    /// </summary>
    private List<M365BackupUnit> MsolM365BackupUnits(int itemId)
    {
        MsoOrganization(itemId);
        var accounts = _db.ExchangeAccounts.AsNoTracking().Where(a => a.ItemID == itemId)
            .Select(a => new { a.AzureObjectId, a.PrimaryEmailAddress, a.UserPrincipalName, a.DisplayName }).ToList();
        var byObject = accounts.Where(a => !string.IsNullOrEmpty(a.AzureObjectId)).GroupBy(a => a.AzureObjectId!, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(g => g.Key, g => g.First().DisplayName, StringComparer.OrdinalIgnoreCase);
        var byMail = accounts.SelectMany(a => new[] { a.PrimaryEmailAddress, a.UserPrincipalName }.Where(m => !string.IsNullOrEmpty(m)).Select(m => (Mail: m!, a.DisplayName)))
            .GroupBy(m => m.Mail, StringComparer.OrdinalIgnoreCase).ToDictionary(g => g.Key, g => g.First().DisplayName, StringComparer.OrdinalIgnoreCase);
        var objectIds = byObject.Keys.ToList();
        var mails = byMail.Keys.ToList();
        var rows = _db.AzureBackupsProtectedItemMicrosoft365Backups.AsNoTracking()
            .Where(r => (r.DirectoryObjectId != null && objectIds.Contains(r.DirectoryObjectId)) || (r.Email != null && mails.Contains(r.Email)))
            .ToList();
        return rows.Select(r =>
        {
            var name = (r.DirectoryObjectId != null && byObject.TryGetValue(r.DirectoryObjectId, out var n) ? n : null)
                ?? (r.Email != null && byMail.TryGetValue(r.Email, out var m) ? m : null) ?? r.Email ?? r.DirectoryObjectId ?? "";
            var outcome = !string.IsNullOrEmpty(r.Error) ? BackupReportObjectResult.Error
                : string.Equals(r.ProtectionStatus, "protected", StringComparison.OrdinalIgnoreCase) ? BackupReportObjectResult.Success
                : BackupReportObjectResult.Warning;
            return new M365BackupUnit(r, name, r.LastRestorePointDateTime ?? r.LastModifiedDateTime ?? r.CreatedDateTime, outcome);
        }).ToList();
    }

    #endregion
}
