using TalleRex.EnterpriseServer.Code.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Code.MailServers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AuditLog;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.CustomerSnapshotReport;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;
using TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// Work on an organization's tenant: Entra Domain Services, conditional access and device registration, diagnostic
/// settings and data collection rules, Microsoft 365 Backup's service app, device groups, audit queries and the security
/// widgets. The cloud work goes to the provider; the panel keeps what the tenant has no place for (the BPRT token in
/// the organization's tenant settings, data collection rules and protected item settings by organization).
/// </summary>
public partial class MicrosoftOnlineServicesController
{
    /// <summary>The code the diagnostic settings page shows as "the workspace already has a setting".</summary>
    public const int MsoErrorDiagnosticSettingConflict = -5105;
    public const int MsoErrorAccessDenied = -55;
    public const int MsoErrorOrgNotFound = -2702;
    /// <summary>The provider's call failed; the task log holds its message.</summary>
    public const int MsoErrorProvider = -2720;

    private const string StorageAccountType = "Microsoft.Storage/storageAccounts";
    private const string ProtectedItemsSettingsPrefix = "BackupProtectedItemsSettings:";

    #region Entra Domain Services and Azure locations

    public AzureResource GetAzureADDomainService(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetAzureADDomainService(t.Settings);
    }

    public ResultObject RemoveAzureADDomainService(int itemId, bool removeVirtualNetwotkAndResourceGroup)
    {
        var result = new ResultObject { IsSuccess = true };
        try
        {
            var t = MsoTenantOf(itemId);
            MsoInTask("REMOVE_AZURE_AD_DOMAIN_SERVICE", t.Org.Name,
                () => t.Proxy.RemoveAzureADDomainService(t.Settings, removeVirtualNetwotkAndResourceGroup));
        }
        catch (Exception ex) when (ex is not UnauthorizedAccessException)
        {
            result.IsSuccess = false;
            result.ErrorCodes.Add(ex.Message);
        }
        return result;
    }

    public AzureLocation[] GetAzureDomainServiceLocations(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetAzureDomainServiceLocations(t.Settings) ?? [];
    }

    public AzureLocation[] GetAzureLocations(int itemId, string providerNameSpace, string resourceTypeName)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetAzureLocationsForResourceType(t.Settings, providerNameSpace, resourceTypeName) ?? [];
    }

    public AzureResourceGroup[] GetAzureResourceGroups(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetAzureResourceGroups(t.Settings) ?? [];
    }

    public AzureVirtualNetwork[] GetAzureVirtualNetworks(int itemId, string resourceGroupName)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetAzureVirtualNetworks(t.Settings, resourceGroupName) ?? [];
    }

    /// <summary>
    /// Creates the managed domain as a task of the audit log; 0 when the provider took it, else the error code (the
    /// page marks the creation pending only on success). The workload subnet is named after the domain's subnet.
    /// </summary>
    public int RunAzureADDomainServiceCreateTask(int itemId, string azureLocation, string managedDomain, string resourceGroupName,
        string virtualNetworkName, string virtualNetworkAddressSpace, string domainServiceSubnetName,
        string domainServiceSubnetAddressRange, string workloadSubnetAddressRange)
    {
        if (string.IsNullOrWhiteSpace(azureLocation) || string.IsNullOrWhiteSpace(managedDomain) || string.IsNullOrWhiteSpace(resourceGroupName))
            return ExchangeServer.ExchangeServerController.ErrorInvalidData;
        return DomainServiceLetter(itemId, managedDomain, "AzureDomainServiceCreateNotificationLetter", "created",
            MsoRunOnTenant(itemId, "CREATE_AZURE_AD_DOMAIN_SERVICE", t => t.Proxy.CreateAzureADDomainService(t.Settings,
            azureLocation, managedDomain, resourceGroupName, virtualNetworkName, virtualNetworkAddressSpace,
            domainServiceSubnetName, (domainServiceSubnetName ?? "aadds") + "-workload", domainServiceSubnetAddressRange,
            workloadSubnetAddressRange)));
    }

    public int RunAzureADDomainServiceRemoveTask(int itemId, string managedDomain, bool removeVirtualNetwotkAndResourceGroup) =>
        DomainServiceLetter(itemId, managedDomain, "AzureDomainServiceRemoveNotificationLetter", "removed",
            MsoRunOnTenant(itemId, "REMOVE_AZURE_AD_DOMAIN_SERVICE", t => t.Proxy.RemoveAzureADDomainService(t.Settings, removeVirtualNetwotkAndResourceGroup)));

    /// <summary>Tells the user who ran the managed domain's task how it ended (its result, given back).</summary>
    private int DomainServiceLetter(int itemId, string managedDomain, string template, string done, int result)
    {
        var organization = _db.ServiceItems.Where(i => i.ItemID == itemId).Select(i => i.ItemName).FirstOrDefault();
        Users.UserTaskLetter.Send(_db, _system, _taskManager, _security.UserId, template,
            $"{organization}: the managed domain {managedDomain} {(result == 0 ? "is " + done : "was not " + done)}", ["Managed domain", "Result"],
            [[managedDomain, result == 0 ? done : result.ToString(global::System.Globalization.CultureInfo.InvariantCulture)]],
            new Dictionary<string, string?> { ["Organization"] = organization, ["ManagedDomain"] = managedDomain });
        return result;
    }

    /// <summary>Runs a change on the tenant as a task; the access and provider failures become error codes.</summary>
    private int MsoRunOnTenant(int itemId, string taskName, Action<MsoTenant> work)
    {
        MsoTenant t;
        try
        {
            t = MsoTenantOf(itemId);
        }
        catch (UnauthorizedAccessException)
        {
            return MsoErrorAccessDenied;
        }
        catch (InvalidOperationException)
        {
            return MsoErrorOrgNotFound;
        }
        try
        {
            MsoInTask(taskName, t.Org.Name, () => work(t));
            return 0;
        }
        catch (Exception)
        {
            return MsoErrorProvider;
        }
    }

    #endregion

    #region Conditional access, device registration, consents, BPRT

    public List<AadConditionalAccessPolicy> GetAllConditionalAccessPolicies(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return (t.Proxy.GetAllConditionalAccessPolicies(t.Settings) ?? []).ToList();
    }

    public DeviceRegistrationServicePolicy GetADDDeviceRegistrationServicePolicy(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetADDDeviceRegistrationServicePolicy(t.Settings);
    }

    /// <summary>The object ID the panel keeps for the account, else the tenant's answer.</summary>
    public string GetO365UserAzureObjectId(int itemId, string userPrincipalName)
    {
        var t = MsoTenantOf(itemId);
        var kept = _db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.UserPrincipalName == userPrincipalName)
            .Select(a => a.AzureObjectId).FirstOrDefault();
        return !string.IsNullOrEmpty(kept) ? kept : t.Proxy.GetO365UserAzureObjectId(t.Settings, userPrincipalName);
    }

    public void ExcludeUserFromConditionalAccessPolicy(int itemId, string policyId, string userObjectId)
    {
        var t = MsoTenantOf(itemId);
        MsoInTask("EXCLUDE_USER_FROM_CA_POLICY", t.Org.Name,
            () => t.Proxy.ExcludeUserFromConditionalAccessPolicy(t.Settings, policyId, userObjectId));
    }

    public void SetDeviceRegistrationQuota(int itemId, int quota)
    {
        if (quota < 0)
            throw new ArgumentOutOfRangeException(nameof(quota), "The device quota can't be negative.");
        var t = MsoTenantOf(itemId);
        MsoInTask("SET_DEVICE_REGISTRATION_QUOTA", t.Org.Name, () => t.Proxy.SetDeviceRegistrationQuota(t.Settings, quota));
    }

    public bool IsServicePrincipalConsented(int itemId, string appId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.IsServicePrincipalConsented(t.Settings, appId);
    }

    public void ProvisionWcdBulkEnrollmentConsent(int itemId)
    {
        var t = MsoTenantOf(itemId);
        MsoInTask("PROVISION_WCD_CONSENT", t.Org.Name, () => t.Proxy.ProvisionWcdBulkEnrollmentConsent(t.Settings));
    }

    /// <summary>The Entra join package, made from the bulk token that <see cref="GenerateBprt"/> kept.</summary>
    public Task<byte[]> GenerateJoinAadProvisioningPackage(int itemId)
    {
        var t = MsoTenantOf(itemId);
        var token = t.Settings.AzureBulkToken?.Token;
        if (string.IsNullOrEmpty(token))
            throw new InvalidOperationException("No BPRT token is configured for this organization.");
        if (t.Settings.AzureBulkToken!.ExpirationDate != default && t.Settings.AzureBulkToken.ExpirationDate < DateTime.UtcNow)
            throw new InvalidOperationException("The organization's BPRT token has expired: generate a new one.");
        return Task.FromResult(t.Proxy.GenerateJoinAadProvisioningPackage(token));
    }

    /// <summary>Redeems the sign-in code for a bulk token and keeps it in the organization's tenant settings.</summary>
    public Task GenerateBprt(int orgItemId, string authCode, string redirectUri, int expirationDays)
    {
        if (expirationDays <= 0 || expirationDays > 180)
            throw new ArgumentOutOfRangeException(nameof(expirationDays), "A bulk token lasts 1 to 180 days.");
        var t = MsoTenantOf(orgItemId);
        var result = MsoInTask("GENERATE_BPRT", t.Org.Name,
            () => t.Proxy.GenerateBprtToken(t.Settings, authCode, redirectUri, expirationDays));
        var settings = _orgs.GetOrganizationO365Settings(orgItemId) ?? new OrganizationO365Settings();
        settings.AzureBulkToken = new OrganizationO365SettingsAzureBulkToken
        {
            Token = result.Token,
            ExpirationDate = result.ExpirationDate,
            PackageUserUpn = result.PackageUserUpn,
            TokenHasVersionPrefix = OrganizationO365SettingsAzureBulkToken.HasVersionPrefix(result.Token),
        };
        _orgs.UpdateOrganizationO365Settings(orgItemId, settings);
        return Task.CompletedTask;
    }

    public bool IsExchangeOnlineServiceAvailable(int itemId)
    {
        var t = MsoTenantOf(itemId);
        if (t.Settings.TenantId == null || string.IsNullOrEmpty(t.Settings.TenantApplicationClientId))
            return false;
        return t.Proxy.IsExchangeOnlinePrincipalExists(t.TenantId, t.Settings.TenantApplicationClientId);
    }

    #endregion

    #region Microsoft 365 Backup protected items (the service app members are in MicrosoftOnlineServicesController.M365Backup.cs)

    /// <summary>The panel's settings of a protected item (kept on the organization by the item's Azure ID).</summary>
    public AzureBackupsProtectedItemsSettings GetBackupProtectedItemsSettings(int itemId, string azureId)
    {
        MsoOrganization(itemId);
        var json = SpaceItems.Properties(_db, itemId).GetValueOrDefault(ProtectedItemsSettingsPrefix + azureId);
        var settings = string.IsNullOrEmpty(json) ? null
            : global::System.Text.Json.JsonSerializer.Deserialize<AzureBackupsProtectedItemsSettings>(json);
        settings ??= new AzureBackupsProtectedItemsSettings();
        settings.ItemId = itemId;
        settings.AzureId = azureId;
        return settings;
    }

    public void UpdateBackupProtectedItemsSettings(AzureBackupsProtectedItemsSettings settings)
    {
        ArgumentNullException.ThrowIfNull(settings);
        if (string.IsNullOrEmpty(settings.AzureId))
            throw new ArgumentException("The protected item's Azure ID is missing.", nameof(settings));
        if (settings.MinSqlRetentionDaysCount is < 0)
            throw new ArgumentOutOfRangeException(nameof(settings), "The retention can't be negative.");
        MsoOrganization(settings.ItemId);
        SpaceItems.SetProperties(_db, settings.ItemId, new Dictionary<string, string?>
        {
            [ProtectedItemsSettingsPrefix + settings.AzureId] = global::System.Text.Json.JsonSerializer.Serialize(settings),
        });
    }

    #endregion

    #region Diagnostic settings, workspaces, data collection rules

    public DiagnosticSettingsModel[] GetDiagnosticSettings(int itemId, string workspaceId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetDiagnosticSettings(t.Settings, workspaceId) ?? [];
    }

    /// <summary>A new Entra diagnostic setting sending the sign-in and audit logs to the workspace.</summary>
    public int CreateDiagnosticSetting(CreateOrUpdateOfDiagnosticSettingsDataModel data) => MsoSaveDiagnosticSetting(data, true);

    public int UpdateDiagnosticSetting(CreateOrUpdateOfDiagnosticSettingsDataModel data) => MsoSaveDiagnosticSetting(data, false);

    private int MsoSaveDiagnosticSetting(CreateOrUpdateOfDiagnosticSettingsDataModel data, bool create)
    {
        if (data == null || string.IsNullOrWhiteSpace(data.DiagnosticSettingName) || string.IsNullOrWhiteSpace(data.WorkspaceId))
            return ExchangeServer.ExchangeServerController.ErrorInvalidData;
        MsoTenant t;
        try
        {
            t = MsoTenantOf(data.ItemId);
        }
        catch (UnauthorizedAccessException)
        {
            return MsoErrorAccessDenied;
        }
        var existing = t.Proxy.GetDiagnosticSettings(t.Settings, data.WorkspaceId) ?? [];
        var same = existing.FirstOrDefault(s => string.Equals(s.Name, data.DiagnosticSettingName, StringComparison.OrdinalIgnoreCase));
        // One setting per workspace: another one sending to it is the conflict the page names.
        if (create ? same != null || existing.Any(s => !s.HasErrors && string.Equals(s.WorkspaceId, data.WorkspaceId, StringComparison.OrdinalIgnoreCase))
                   : existing.Any(s => s != same && string.Equals(s.WorkspaceId, data.WorkspaceId, StringComparison.OrdinalIgnoreCase)))
            return MsoErrorDiagnosticSettingConflict;
        var request = new CreateOrUpdateDiagnosticSettingsRequest
        {
            Name = data.DiagnosticSettingName,
            WorkspaceId = data.WorkspaceId,
            Logs = same?.Logs ?? DiagnosticSettingsHelper.RequiredLogCategories
                .Select(c => new DiagnosticSettingsModelLog { Category = c, Enabled = true }).ToArray(),
            Metrics = same?.Metrics ?? [],
        };
        try
        {
            var saved = MsoInTask(create ? "CREATE_DIAGNOSTIC_SETTING" : "UPDATE_DIAGNOSTIC_SETTING", t.Org.Name,
                () => t.Proxy.CreateOrUpdateDiagnosticSettings(t.Settings, request));
            return saved?.HasErrors == true ? MsoErrorProvider : 0;
        }
        catch (Exception)
        {
            return MsoErrorProvider;
        }
    }

    /// <summary>The workspaces of the organization's first Azure subscription.</summary>
    public AzureOMSWorkspace[] GetAzureWorkspacesSimplify(int itemId)
    {
        var t = MsoTenantOf(itemId);
        var subscriptionId = t.Settings.OrganizationAzureSettings?.SubscriptionsIds?.FirstOrDefault(s => !string.IsNullOrEmpty(s));
        return subscriptionId == null ? [] : t.Proxy.GetAzureWorkspacesSimplify(t.Settings, subscriptionId) ?? [];
    }

    public AzureOMSWorkspace[] GetAzureWorkspacesBySubscriptionSimplify(int orgItemId, string subcriptionId)
    {
        var t = MsoTenantOf(orgItemId);
        return t.Proxy.GetAzureWorkspacesSimplify(t.Settings, subcriptionId) ?? [];
    }

    /// <summary>The rule the panel keeps for the organization's workspace, null when it keeps none.</summary>
    public DataCollectionRuleModel? GetDataCollectionRule(int orgItemId, int workspaceId)
    {
        MsoOrganization(orgItemId);
        var row = _db.DataCollectionRules.FirstOrDefault(r => r.OrgItemId == orgItemId && r.WorkspaceId == workspaceId);
        if (row == null)
            return null;
        return new DataCollectionRuleModel
        {
            Id = row.Id.ToString(global::System.Globalization.CultureInfo.InvariantCulture),
            PerformanceCounters = new PerformanceCountersModel
            {
                SamplingFrequencyInSeconds = row.SamplingFrequencyInSeconds,
                IncludeCpuData = row.IncludePerfomanceCounters && row.IncludeProcessorTime,
                IncludeMemoryData = row.IncludePerfomanceCounters && row.IncludeCommitedBytes,
                IncludeDiskData = row.IncludePerfomanceCounters && (row.IncludeAvgDiskQueueLength || row.IncludeFreeMegabytes),
            },
            EventLogs = new EventLogsModel
            {
                IncludeSecurityEvents = row.SecurityEventsEnabled,
                SystemEventsLogsLevels = row.IncludeSystemEvents ? [1, 2, 3] : [],
                ApplicationEventsLogsLevels = row.IncludeApplicationEvents ? [1, 2, 3] : [],
                Custom = row.IncludeCustomEvents && !string.IsNullOrEmpty(row.SecurityEvents)
                    ? row.SecurityEvents.Split(['\n', ';'], StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries) : [],
            },
        };
    }

    /// <summary>Creates or updates the rule beside the workspace (its resource group and location).</summary>
    public Task UpdateDataCollectionRule(DataCollectionRuleModel dataCollectionRule, string azureWorkspaceId, int orgItemId, string subscriptionId)
    {
        ArgumentNullException.ThrowIfNull(dataCollectionRule);
        var t = MsoTenantOf(orgItemId);
        var workspace = (t.Proxy.GetAzureWorkspacesSimplify(t.Settings, subscriptionId) ?? [])
            .FirstOrDefault(w => string.Equals(w.Id, azureWorkspaceId, StringComparison.OrdinalIgnoreCase));
        var request = new UpdateDataCollectionRuleRequest
        {
            DataCollectionRule = dataCollectionRule,
            ResourceGroupName = workspace?.GroupName ?? MsoResourceGroupOf(azureWorkspaceId),
            Location = workspace?.LocationName!,
            WorkspaceResourceId = azureWorkspaceId,
        };
        MsoInTask("UPDATE_DATA_COLLECTION_RULE", t.Org.Name, () => t.Proxy.UpdateDataCollectionRule(t.Settings, request, subscriptionId));
        return Task.CompletedTask;
    }

    public Task RemoveDataCollectionRule(string ruleName, string azureWorkspaceId, int orgItemId, string subscriptionId)
    {
        var t = MsoTenantOf(orgItemId);
        MsoInTask("REMOVE_DATA_COLLECTION_RULE", t.Org.Name,
            () => t.Proxy.RemoveDataCollectionRule(t.Settings, ruleName, MsoResourceGroupOf(azureWorkspaceId), subscriptionId));
        return Task.CompletedTask;
    }

    public Task<DataCollectionRuleModel[]> GetDataCollectionRules(int orgItemId, string azureWorkspaceId, string subscriptionId)
    {
        var t = MsoTenantOf(orgItemId);
        return Task.FromResult(t.Proxy.GetDataCollectionRules(t.Settings, MsoResourceGroupOf(azureWorkspaceId), subscriptionId) ?? []);
    }

    /// <summary>The resource group named in an Azure resource ID (…/resourceGroups/{name}/…).</summary>
    private static string MsoResourceGroupOf(string resourceId)
    {
        var parts = (resourceId ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
        var at = Array.FindIndex(parts, p => p.Equals("resourceGroups", StringComparison.OrdinalIgnoreCase));
        return at >= 0 && at + 1 < parts.Length ? parts[at + 1]
            : throw new ArgumentException($"'{resourceId}' names no resource group.", nameof(resourceId));
    }

    #endregion

    #region Tenant reads the pages shape

    /// <summary>The tenant's storage accounts, for the pickers that choose where to keep exports.</summary>
    public AzureResource[] GetTenantAzureStorageAccountResources(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return (t.Proxy.GetAzureResources(t.Settings) ?? [])
            .Where(r => string.Equals(r.Type, StorageAccountType, StringComparison.OrdinalIgnoreCase)).ToArray();
    }

    public AzureAdvisorRecommendationItem[] GetTenantAdvisorRecommendations(int itemId, string category)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetAdvisorRecommendationsByCategory(t.Settings, category) ?? [];
    }

    public AuditLogQuery StartTenantCopilotInteractionAuditQuery(int itemId, int daysBack)
    {
        if (daysBack <= 0 || daysBack > 180)
            throw new ArgumentOutOfRangeException(nameof(daysBack), "The audit log keeps 1 to 180 days.");
        var now = DateTimeOffset.UtcNow;
        return MsoStartAuditQuery(itemId, "Copilot interactions", now.AddDays(-daysBack), now);
    }

    /// <summary>
    /// Starts a Purview audit query over the period. The query model carries the period alone, so the other filters
    /// name the query (the provider's model has no place for them).
    /// </summary>
    public AuditLogQuery StartTenantAuditLogQuery(int itemId, DateTime fromUtc, DateTime? toUtc, string[] operations,
        string[] userPrincipalNames, string[] recordTypes, string[] objectIds, string freeText)
    {
        var to = toUtc ?? DateTime.UtcNow;
        if (to <= fromUtc)
            throw new ArgumentException("The period ends before it starts.", nameof(toUtc));
        var filters = new[]
        {
            MsoJoinFilter("operations", operations), MsoJoinFilter("users", userPrincipalNames),
            MsoJoinFilter("records", recordTypes), MsoJoinFilter("objects", objectIds),
            string.IsNullOrWhiteSpace(freeText) ? null : "text " + freeText.Trim(),
        }.Where(f => f != null);
        var name = "Audit " + string.Join("; ", filters);
        return MsoStartAuditQuery(itemId, name.Length > 200 ? name[..200] : name,
            new DateTimeOffset(DateTime.SpecifyKind(fromUtc, DateTimeKind.Utc)), new DateTimeOffset(DateTime.SpecifyKind(to, DateTimeKind.Utc)));
    }

    public AuditLogQuery GetTenantAuditLogQueryStatus(int itemId, string queryId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetAuditLogQuery(t.TenantId, queryId);
    }

    public AuditLogRecord[] GetTenantAuditLogQueryRecords(int itemId, string queryId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetAuditLogRecords(t.TenantId, queryId) ?? [];
    }

    public AuditLogRecordsPage GetTenantAuditLogQueryRecordsPage(int itemId, string queryId, int pageSize, string pageToken)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetAuditLogRecordsPage(t.TenantId, queryId, Math.Clamp(pageSize, 1, 1000), pageToken);
    }

    private AuditLogQuery MsoStartAuditQuery(int itemId, string displayName, DateTimeOffset from, DateTimeOffset to)
    {
        var t = MsoTenantOf(itemId);
        return MsoInTask("START_AUDIT_LOG_QUERY", t.Org.Name, () => t.Proxy.CreateAuditLogQuery(t.TenantId, new AuditLogQuery
        {
            DisplayName = displayName,
            FilterStartDateTime = from,
            FilterEndDateTime = to,
        }));
    }

    private static string? MsoJoinFilter(string name, string[]? values)
    {
        var list = (values ?? []).Where(v => !string.IsNullOrWhiteSpace(v)).Select(v => v.Trim()).ToArray();
        return list.Length == 0 ? null : name + " " + string.Join(",", list);
    }

    #endregion

    #region Security widgets and risky users

    public CustomerSnapshotReportScoresModel GetCustomerSnapshotReportData(int itemId)
    {
        var t = MsoTenantOf(itemId);
        return t.Proxy.GetCustomerSnapshotReportData(t.Settings);
    }

    /// <summary>The secure score widget: the snapshot's scores without the raw responses it was computed from.</summary>
    public CustomerSnapshotReportScoresModel GetSecurityScoresForWidget(int itemId)
    {
        var scores = GetCustomerSnapshotReportData(itemId);
        if (scores != null)
        {
            scores.ScoreResponse = null!;
            scores.ControlProfilesResponse = null!;
        }
        return scores!;
    }

    /// <summary>The unresolved incidents by severity; null when the space has no Microsoft Online service.</summary>
    public IncidentsCountModel? GetMicrosoftDefenderIncidentsCount(int packageId, int orgItemId)
    {
        var org = MsoOrganization(orgItemId);
        if (org.PackageId != packageId)
            throw new UnauthorizedAccessException($"Organization {orgItemId} is not in space {packageId}.");
        if (MsoServiceIdOfPackage(packageId) == 0)
            return null;
        var t = MsoTenantOf(orgItemId);
        var incidents = t.Proxy.GetMicrosoftDefenderUnresolvedIncidents(t.Settings);
        if (incidents == null || incidents.HasErrors)
            return null;
        var list = incidents.Incidents ?? [];
        long Count(MicrosoftDefenderIncidentSeverityEnum severity) => list.LongCount(i => i.Severity?.EnumValue == severity);
        return new IncidentsCountModel
        {
            UnresolvedCount = list.Count,
            HighSeverityCount = Count(MicrosoftDefenderIncidentSeverityEnum.High),
            MediumSeverityCount = Count(MicrosoftDefenderIncidentSeverityEnum.Medium),
            LowSeverityCount = Count(MicrosoftDefenderIncidentSeverityEnum.Low),
        };
    }

    public bool HasMicrosoftOnlineService(int orgItemId)
    {
        var org = MsoOrganization(orgItemId);
        return MsoServiceIdOfPackage(org.PackageId) != 0;
    }

    /// <summary>The risk state of the organization's tenant accounts (the ones the panel knows the object IDs of).</summary>
    public List<RiskyUserModel> GetRiskyUsers(int itemId)
    {
        var t = MsoTenantOf(itemId);
        var ids = _db.ExchangeAccounts.Where(a => a.ItemID == itemId && a.AzureObjectId != null && a.AzureObjectId != "")
            .Select(a => a.AzureObjectId!).Distinct().ToArray();
        if (ids.Length == 0)
            return [];
        var result = t.Proxy.GetRiskyUsers(t.Settings, ids);
        if (result?.HasErrors == true)
            throw new InvalidOperationException($"The tenant's risky users were not read: {result.ErrorStatusCode} {result.ErrorResponseContent}");
        return result?.RiskyUsers ?? [];
    }

    #endregion
}
