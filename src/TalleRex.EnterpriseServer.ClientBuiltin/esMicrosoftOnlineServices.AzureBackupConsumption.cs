/*
 * Gives asynchronous counterparts to synchronous operations on _base, covering Azure alert rules,
 * backup reporting, Microsoft 365 backup service apps, rate cards, consumption reports, role
 * assignments and Azure subscriptions. Every method but GetAzureBackupUsersAsync returns the task
 * from Task.Run around one call to the _base method of the same name without the Async suffix.
 * Arguments are passed through in their declared order and unchanged. GetAzureBackupUsersAsync
 * instead awaits that call and converts the result to an array. No method keeps state of its own;
 * they all share the _base field of the partial class, so concurrent calls reach _base from
 * several pool threads at once.
 */
namespace TalleRex.EnterpriseServer.ClientBuiltin;

public partial class esMicrosoftOnlineServices
{
    /// <exclude/>
    public System.Threading.Tasks.Task CreateOrUpdateAzureAlertRulesAsync(int itemId, string resourceGroup, string locationForNewResourceGroup, int alertTemplateId)
    {
        // Task.Run queues the synchronous call on the thread pool and returns at once. An
        // exception from _base is therefore not thrown here; it is stored in the returned task and
        // rethrown when the caller awaits it, so a caller that never awaits or inspects the task
        // never sees the failure.
        return System.Threading.Tasks.Task.Run(() =>
        {
            _base.CreateOrUpdateAzureAlertRules(itemId, resourceGroup, locationForNewResourceGroup, alertTemplateId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.ActivityLogOperation[]> GetAzureActivityLogOperationsAsync(int userId, string resourceType)
    {
        // The array from _base comes back untouched, including null if _base returns null; nothing
        // here filters by resourceType or checks userId.
        return System.Threading.Tasks.Task.Run(() =>
        {
            return _base.GetAzureActivityLogOperations(userId, resourceType);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.MetricDefinition[]> GetAzureMetricDefinitionsAsync(int userId, int itemId, string resourceType)
    {
        // The lambda captures userId, itemId and resourceType when this method is called. Ints and
        // strings are immutable, so later changes to the caller's variables cannot change what
        // _base receives.
        return System.Threading.Tasks.Task.Run(() =>
        {
            return _base.GetAzureMetricDefinitions(userId, itemId, resourceType);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.SavedSearch[]> GetAzureSavedSearchesAsync(int userId)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // The userId is the only input and is not checked here; any validation happens inside
            // _base.
            return _base.GetAzureSavedSearches(userId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> SyncAlertRulesFromAzureAsync(int itemId)
    {
        // Apart from a thrown exception, the ResultObject from _base is the only sign of success
        // or failure, and awaiting the task hands it back as is.
        return System.Threading.Tasks.Task.Run(() =>
        {
            return _base.SyncAlertRulesFromAzure(itemId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.AlertTemplate> AddOrUpdateAzureLogAlertActionTemplateAsync(int userId, int templateId, bool enable, bool disablingAlertOnCustomerLevel, string name, string description, string emailAddresses, string savedSearchQuery, string savedSearchId, string thresholdOperator, decimal thresholdValue, string customEmailSubject, string severity, int scheduleInterval, int scheduleQueryTimeSpan, string timeAggregation, string metricMeasureColumn, int numberOfEvaluationPeriods, int minFailingPeriodsToAlert)
    {
        // All nineteen arguments are forwarded by position. Several neighbours share a type, such
        // as scheduleInterval and scheduleQueryTimeSpan or numberOfEvaluationPeriods and
        // minFailingPeriodsToAlert. Reordering either signature would still compile but would
        // silently swap those values, so both lists must change together.
        return System.Threading.Tasks.Task.Run(() =>
        {
            return _base.AddOrUpdateAzureLogAlertActionTemplate(userId, templateId, enable, disablingAlertOnCustomerLevel, name, description, emailAddresses, savedSearchQuery, savedSearchId, thresholdOperator, thresholdValue, customEmailSubject, severity, scheduleInterval, scheduleQueryTimeSpan, timeAggregation, metricMeasureColumn, numberOfEvaluationPeriods, minFailingPeriodsToAlert);
        });
    }

    /// <exclude/>
    public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Users.UserInfo[]> GetAzureBackupUsersAsync()
    {
        // Unlike the other methods, this one is async and awaits the Task.Run result, so the
        // conversion below runs as a continuation after _base has returned.
        var result = await System.Threading.Tasks.Task.Run(() =>
        {
            return _base.GetAzureBackupUsers();
        });
        // ToArray turns the value from _base into the UserInfo[] this signature declares. Because
        // the method is async, an exception raised here or inside _base is captured in the
        // returned task rather than thrown straight to the caller.
        return result.ToArray();
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportEvent[]> GetBackupReportEventsAsync(TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportViewType viewType, int? userId, System.DateTime start, System.DateTime end)
    {
        // userId is nullable and a null reaches _base unchanged. start and end are forwarded with
        // no check that start comes before end.
        return System.Threading.Tasks.Task.Run(() =>
        {
            return _base.GetBackupReportEvents(viewType, userId, start, end);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportEvent[]> GetScopedBackupReportEventsAsync(TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportViewType viewType, int? userId, System.DateTime start, System.DateTime end, int? excludeType)
    {
        // Differs from GetBackupReportEventsAsync only by the nullable excludeType. It is
        // forwarded as given, so null is not replaced by any default here.
        return System.Threading.Tasks.Task.Run(() =>
        {
            return _base.GetScopedBackupReportEvents(viewType, userId, start, end, excludeType);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportNotificationSettings> GetBackupNotificationSettingsAsync(int userId)
    {
        // Each call starts its own thread-pool work item. A SetBackupNotificationSettingsAsync
        // call followed by this method, without awaiting the first, can run in either order; await
        // the setter before reading the settings back.
        return System.Threading.Tasks.Task.Run(() =>
        {
            return _base.GetBackupNotificationSettings(userId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<System.Data.DataTable> GetAzureBackupMetricsAsync(int? userId)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            return _base.GetAzureBackupMetrics(userId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task SetBackupNotificationSettingsAsync(int userId, TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportNotificationSettings settings)
    {
        // The returned Task carries no result, so finishing without an exception is the only
        // confirmation that _base accepted the settings.
        return System.Threading.Tasks.Task.Run(() =>
        {
            // settings is a reference captured by the lambda. If the caller changes its properties
            // before the pool thread reaches this line, _base sees the changed values.
            _base.SetBackupNotificationSettings(userId, settings);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<System.Data.DataTable> GetBackupReportObjectsByDateAsync(int? userId, System.DateTime date, int? result, int? category, TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportMetric metric)
    {
        // The three nullable filters and the metric are forwarded as given. The DataTable is
        // returned as _base built it, so its columns are defined there and not here.
        return System.Threading.Tasks.Task.Run(() =>
        {
            return _base.GetBackupReportObjectsByDate(userId, date, result, category, metric);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureProtectedItem> GetAzureBackupProtectedItemAsync(int id)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // The id is forwarded without a range check, so zero or negative values reach _base.
            return _base.GetAzureBackupProtectedItem(id);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<System.Data.DataTable> GetAzureBackupMetricDetailsAsync(int? itemId, TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportMetric metric)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // itemId is nullable and passes null straight through, as GetAzureBackupMetricsAsync
            // does with userId.
            return _base.GetAzureBackupMetricDetails(itemId, metric);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportPolicy> GetBackupReportPolicyByDateAsync(int? userId, System.DateTime date)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // date keeps whatever time of day and DateTimeKind the caller supplied; nothing here
            // trims it to a calendar day.
            return _base.GetBackupReportPolicyByDate(userId, date);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<System.DateTime?> GetLatestAzureBackupReportDateAsync(int? userId)
    {
        // The result type is a nullable DateTime, so the awaited value can be null and callers
        // must check for it before using it as a date.
        return System.Threading.Tasks.Task.Run(() =>
        {
            return _base.GetLatestAzureBackupReportDate(userId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<System.Data.DataTable> GetBackupReportObjectCopiesAsync(int deviceId, int objectId, int? result)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // The object is identified here by an int objectId, while the history methods below
            // take a Guid objectId; the compiler keeps the two from being mixed up.
            return _base.GetBackupReportObjectCopies(deviceId, objectId, result);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<System.Data.DataTable> GetObjectHistoryAsync(int deviceId, System.Guid objectId, System.DateTime date)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // deviceId, objectId and date are forwarded in this order, which matches
            // GetObjectBriefHistoryAsync, so the two can be called with the same arguments.
            return _base.GetObjectHistory(deviceId, objectId, date);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<System.Data.DataTable> GetObjectBriefHistoryAsync(int deviceId, System.Guid objectId, System.DateTime date)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            return _base.GetObjectBriefHistory(deviceId, objectId, date);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.WindowsAgent.BackupJob> GetBackupJobAsync(int deviceId, System.Guid id)
    {
        // The backup job, session, storage and restore point lookups below are each keyed by
        // deviceId plus a Guid. Each call is independent here; any link between the returned ids
        // is handled by the caller.
        return System.Threading.Tasks.Task.Run(() =>
        {
            return _base.GetBackupJob(deviceId, id);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.WindowsAgent.BackupJobSession> GetBackupJobSessionAsync(int deviceId, System.Guid id)
    {
        // id is a session Guid and is forwarded with deviceId; no check is made that the session
        // belongs to that device.
        return System.Threading.Tasks.Task.Run(() =>
        {
            return _base.GetBackupJobSession(deviceId, id);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.WindowsAgent.BackupStorage> GetBackupStorageAsync(int deviceId, System.Guid sessionId)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // sessionId is passed as the only Guid key, so a caller holding a session can ask for
            // its storage with the same deviceId.
            return _base.GetBackupStorage(deviceId, sessionId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.WindowsAgent.BackupRestorePointWithObject[]> GetBackupRestorePointsAsync(int deviceId, System.Guid storageId, System.DateTime date)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // date goes to _base unchanged with deviceId and storageId; the array result may be
            // empty or null depending on _base.
            return _base.GetBackupRestorePoints(deviceId, storageId, date);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportObjectHistoryItem> GetLastBackupReportObjectHistoryItemAsync(int deviceId, System.Guid objectId, System.DateTime? date)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // date is nullable here, unlike the history methods above, and a null date is
            // forwarded as null.
            return _base.GetLastBackupReportObjectHistoryItem(deviceId, objectId, date);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task SetLastBackupReportObjectHistoryItemAsync(int deviceId, System.Guid objectId, TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportObjectHistoryItem item)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // item is a reference captured by the lambda, so changes to it before the pool thread
            // runs are visible to _base. Reading it back with
            // GetLastBackupReportObjectHistoryItemAsync is only ordered if this task is awaited
            // first.
            _base.SetLastBackupReportObjectHistoryItem(deviceId, objectId, item);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus> GetM365BackupServiceAppStatusAsync(int itemId)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // Returns the same status type as the register, cancel and remove methods below, so
            // callers can compare the state before and after those calls.
            return _base.GetM365BackupServiceAppStatus(itemId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus> RegisterAndActivateM365BackupServiceAppAsync(int itemId, string authCode, string redirectUri, bool confirmTakeover)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // authCode, redirectUri and confirmTakeover are forwarded as given. This layer neither
            // validates nor retries them, so a rejected code shows up only through the awaited
            // task.
            return _base.RegisterAndActivateM365BackupServiceApp(itemId, authCode, redirectUri, confirmTakeover);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus> CancelM365BackupServiceAppTakeoverAsync(int itemId, string authCode, string redirectUri, string serviceAppId)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // Takes serviceAppId in addition to the authCode and redirectUri used for
            // registration, and forwards all four in declared order.
            return _base.CancelM365BackupServiceAppTakeover(itemId, authCode, redirectUri, serviceAppId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus> RemoveM365BackupServiceAppAsync(int itemId, string serviceAppId, bool confirmRemoval)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // confirmRemoval is forwarded as a plain flag; passing false still makes the call, and
            // what happens then is decided by _base.
            return _base.RemoveM365BackupServiceApp(itemId, serviceAppId, confirmRemoval);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureBackupsProtectedItemsSettings> GetBackupProtectedItemsSettingsAsync(int itemId, string azureId)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // itemId and azureId are forwarded together; an empty or null azureId is not rejected
            // here.
            return _base.GetBackupProtectedItemsSettings(itemId, azureId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task UpdateBackupProtectedItemsSettingsAsync(TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.AzureBackupsProtectedItemsSettings settings)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // Only the settings object is passed, so everything _base needs to locate the item
            // must already be set on it. Its reference is captured, so late changes by the caller
            // are visible.
            _base.UpdateBackupProtectedItemsSettings(settings);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling.MetersPaged> GetAzureRateCadrMetersPagedAsync(string filterColumn, string filterValue, string filterAdditionalExpression, int maximumRows, int startRowIndex, string sortColumn)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // maximumRows and startRowIndex are forwarded unchanged, so values such as 20 and 40
            // reach _base exactly as given. No bounds check is made here for zero or negative
            // values, and the filter strings may be null.
            return _base.GetAzureRateCadrMetersPaged(filterColumn, filterValue, filterAdditionalExpression, maximumRows, startRowIndex, sortColumn);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling.Rate[]> GetAzureRateCardMeteRatesAsync(long meterId)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // meterId is a long, unlike the int ids used elsewhere in this class, and is forwarded
            // without conversion.
            return _base.GetAzureRateCardMeteRates(meterId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling.RateCard[]> GetAzureRateCardsAsync()
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // Takes no arguments, so every call returns whatever rate cards _base currently
            // provides.
            return _base.GetAzureRateCards();
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBilling.AzureProductUpgradesEligibility> CheckAzureProductUpgradeEligibilityAsync(int itemId)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // The eligibility result is returned as _base produces it; itemId is not checked here.
            return _base.CheckAzureProductUpgradeEligibility(itemId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Azure.BurnRateData> GetAzureBurnRateDataAsync(int organizationItemId, int billingYear, int billingMonth, int currentDay, bool isSystemLevelMode, string[] resourceGroups, string[] subscriptions)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // resourceGroups and subscriptions are array references shared with the caller.
            // Changing their elements before the pool thread runs alters what _base receives; null
            // arrays are forwarded as null.
            return _base.GetAzureBurnRateData(organizationItemId, billingYear, billingMonth, currentDay, isSystemLevelMode, resourceGroups, subscriptions);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.ResourcesChart.AzureResourcesDataChart> GetAzureCostByResourcesDataAsync(int organizationItemId, int billingYear, int billingMonth, int currentDay, string resourceCategory, string resourceGroup, bool isSystemLevelMode, string[] resourceGroups, string[] subscriptions)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // Both the single resourceGroup string and the resourceGroups array are forwarded, in
            // this order: billing period, then resourceCategory and resourceGroup, then the mode
            // flag and arrays.
            return _base.GetAzureCostByResourcesData(organizationItemId, billingYear, billingMonth, currentDay, resourceCategory, resourceGroup, isSystemLevelMode, resourceGroups, subscriptions);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task SetMinAzureBillingDateAsync(int packageId, System.DateTime minAzureBillingDate)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // The task completes without a value; completion only means _base returned without
            // throwing.
            _base.SetMinAzureBillingDate(packageId, minAzureBillingDate);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task GenerateConsumptionReportFileAsync(int itemId, int packageId, string directory, string file, int billingYear, int billingMonth, bool isAdminFormat)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // directory and file are passed as separate strings and are not combined or checked
            // here.
            _base.GenerateConsumptionReportFile(itemId, packageId, directory, file, billingYear, billingMonth, isAdminFormat);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<byte[]> GenerateConsumptionReportDataAsync(int itemId, int packageId, int billingYear, int billingMonth, bool isAdminFormat)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // Returns the report bytes from _base instead of writing a file as
            // GenerateConsumptionReportFileAsync does; the two take the same period and format
            // arguments apart from the path.
            return _base.GenerateConsumptionReportData(itemId, packageId, billingYear, billingMonth, isAdminFormat);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<byte[]> GenerateAggregatedConsumptionReportDataAsync(int itemId, int billingYearFrom, int billingMonthFrom, int billingYearTo, int billingMonthTo)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // The period is four separate ints, for example months 1 to 3 of one year as
            // billingYearFrom = billingYearTo with billingMonthFrom 1 and billingMonthTo 3. No
            // check here that the start precedes the end.
            return _base.GenerateAggregatedConsumptionReportData(itemId, billingYearFrom, billingMonthFrom, billingYearTo, billingMonthTo);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<int> RunGenerateAggregatedConsumptionReportDataTaskAsync(int itemId, int billingYearFrom, int billingMonthFrom, int billingYearTo, int billingMonthTo, TalleRex.EnterpriseServer.Base.Users.UserInfo userForNotification)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // Returns the int from _base. userForNotification is a reference captured by the
            // lambda, so changes to it before the pool thread runs are visible to _base.
            return _base.RunGenerateAggregatedConsumptionReportDataTask(itemId, billingYearFrom, billingMonthFrom, billingYearTo, billingMonthTo, userForNotification);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Azure.PerDayStackData> GetAzurePerDayPerOrganizationDataAsync(int billingYear, int billingMonth, int currentDay)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // Takes no organization id, unlike GetAzurePerDayPerResourceDataAsync, and forwards
            // only the billing year, month and currentDay.
            return _base.GetAzurePerDayPerOrganizationData(billingYear, billingMonth, currentDay);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Azure.PerDayStackData> GetAzurePerDayPerResourceDataAsync(int organizationItemId, int billingYear, int billingMonth, int currentDay, bool isAdminReport, string[] resourceGroups, string[] subscriptions)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // isAdminReport takes the place that isSystemLevelMode holds in
            // GetAzureBurnRateDataAsync; both are forwarded unchanged along with the arrays.
            return _base.GetAzurePerDayPerResourceData(organizationItemId, billingYear, billingMonth, currentDay, isAdminReport, resourceGroups, subscriptions);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Azure.ConsumedReport> GetAzureConsumedReportAsync(int billingYear, int billingMonth, int organizationItemId)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // The parameter order here is billingYear, billingMonth, organizationItemId, unlike
            // the methods above that put organizationItemId first, so positional calls copied from
            // them would swap values silently.
            return _base.GetAzureConsumedReport(billingYear, billingMonth, organizationItemId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<System.DateTime?> GetAzureUtilizationRecordsLastTimeAsync(int itemId)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // The nullable result can be null, and callers must handle that case.
            return _base.GetAzureUtilizationRecordsLastTime(itemId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task AssignRequiredRolesIfNotExistsAsync(int itemId)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // Runs with no result; whether roles were already present or were added cannot be told
            // from the returned Task.
            _base.AssignRequiredRolesIfNotExists(itemId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task AssignAzureRoleToUserAsync(int itemId, string userPrincipalName, string objectId, string roleName, string subscriptionId = null)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // The default null for subscriptionId is applied at each caller's call site by the
            // compiler and forwarded here as null.
            _base.AssignAzureRoleToUser(itemId, userPrincipalName, objectId, roleName, subscriptionId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task DeleteAzureRoleFromUserAsync(int itemId, string userPrincipalName, string objectId, string roleName, string subscriptionId = null)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // Mirrors AssignAzureRoleToUserAsync with the same parameters in the same order, so
            // both can be called with the same arguments.
            _base.DeleteAzureRoleFromUser(itemId, userPrincipalName, objectId, roleName, subscriptionId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM.AzureRoleDefinition[]> GetAzureRoleDefinitionsAsync(int itemId, string subscriptionId = null)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // subscriptionId defaults to null and is passed through as null when omitted.
            return _base.GetAzureRoleDefinitions(itemId, subscriptionId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM.AzureUserRoleAssignment[]> GetAzureUserRoleAssignmentsAsync(int itemId, string subscriptionId = null)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // Same optional subscriptionId as GetAzureRoleDefinitionsAsync, forwarded unchanged.
            return _base.GetAzureUserRoleAssignments(itemId, subscriptionId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> SyncAzureCustomerBudgetAsync(int itemId)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // The ResultObject from _base reports the outcome; nothing here inspects it.
            return _base.SyncAzureCustomerBudget(itemId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<int> RunAzureTransitionToAzurePlanTaskAsync(int itemId)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // Returns the int produced by _base as the task result.
            return _base.RunAzureTransitionToAzurePlanTask(itemId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Azure.CloudSolutionPartnerType> GetCloudSolutionPartnerTypeAsync(int userId)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // Keyed by userId, unlike the item-keyed subscription methods that follow.
            return _base.GetCloudSolutionPartnerType(userId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.MosSubscription[]> GetExistingAzureSubscriptionsAsync(int itemId)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // The array from _base is returned as is, including empty or null results.
            return _base.GetExistingAzureSubscriptions(itemId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> AddOrAttachAzureSubscriptionAsync(int itemId, string azureOfferId, int userId, string subscriptionId)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // azureOfferId and subscriptionId are forwarded unchanged, so null or empty values
            // reach _base.
            return _base.AddOrAttachAzureSubscription(itemId, azureOfferId, userId, subscriptionId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> OrderNewAzurePlanAsync(int itemId, int userId)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // Forwards itemId and userId in the same order as AddOrAttachAzureSubscriptionAsync.
            return _base.OrderNewAzurePlan(itemId, userId);
        });
    }

    /// <exclude/>
    public System.Threading.Tasks.Task<TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.PartnerSubscription> GetCustomerAzureSubscriptionAsync(int itemId)
    {
        return System.Threading.Tasks.Task.Run(() =>
        {
            // Returns the subscription object from _base; a null result passes through to the
            // caller unchanged.
            return _base.GetCustomerAzureSubscription(itemId);
        });
    }
}
