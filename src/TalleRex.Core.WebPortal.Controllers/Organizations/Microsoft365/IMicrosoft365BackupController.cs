namespace TalleRex.Core.WebPortal.Controllers.Organizations.Microsoft365
{

    using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
    using TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Backup;

    /// <summary>
    /// Actions of the WebPortal server's Microsoft365BackupController, called by the client through its proxy.
    /// </summary>
    public interface IMicrosoft365BackupController
    {
        Task<M365BackupServiceAppStatusUi?> GetM365BackupServiceAppStatus(int orgItemId);

        Task<BackupReportEventUi[]?> GetM365BackupHistoryEvents(int orgItemId, DateTime startDate, DateTime endDate);

        Task<M365BackupHistoryRowUi[]?> GetM365BackupHistoryObjects(int orgItemId, DateTime date, BackupReportEventResultTypeUi result);

        Task<M365BackupProtectionOverviewUi?> GetM365BackupProtectionOverview(int orgItemId);

        Task<M365BackupProtectionOverviewUi?> GetM365BackupProtectionOverviewWithUnits(int orgItemId);

        Task<M365BackupProtectionUnitListUi?> GetM365BackupProtectionUnits(int orgItemId, string workloadName, string policyId);

        Task<M365BackupRestorePointSearchUi?> SearchM365BackupRestorePoints(int orgItemId, string[] protectionUnitIds, DateTime startDateTime, DateTime endDateTime, string preference);

        Task<M365BackupRestoreSessionUi?> StartM365BackupRestore(int orgItemId, string workloadName, string[] restorePointIds, string destinationType, bool activate);

        Task<M365BackupRestoreSessionUi?> StartM365BackupGranularRestore(int orgItemId, string workloadName, string restorePointId, string searchResponseId, string destinationType, bool activate);

        Task<M365BackupRestoreSessionUi?> GetM365BackupRestoreSession(int orgItemId, string workloadName, string restoreSessionId);

        Task<M365BackupRestoreSessionListUi?> GetM365BackupRestoreSessions(int orgItemId);

        Task<M365BackupPolicyChangeResultUi?> BulkProtectM365BackupUnits(int orgItemId, string workloadName, string policyId, string displayName, string[] resourceIds);

        Task<M365BackupRuleResultUi?> UpdateM365BackupInclusionRule(int orgItemId, string workloadName, string policyId, string ruleId, string expression);

        Task<M365BackupRuleResultUi?> DeleteM365BackupInclusionRule(int orgItemId, string workloadName, string policyId, string ruleId, bool unprotectEnrolledItems, bool confirmDeletion);

        Task<M365BackupPolicyChangeResultUi?> RenameM365BackupPolicy(int orgItemId, string workloadName, string policyId, string displayName);

        Task<M365BackupPolicyChangeResultUi?> DeleteM365BackupPolicy(int orgItemId, string workloadName, string policyId, bool confirmDeletion);

        Task<M365BackupPolicyChangeResultUi?> DeactivateM365BackupPolicy(int orgItemId, string workloadName, string policyId);

        Task<M365BackupAzureSubscriptionUi[]> GetM365BackupAzureSubscriptions(int orgItemId);

        Task<M365BackupDirectoryUserUi[]> GetM365BackupDirectoryUsers(int orgItemId);

        Task<M365BackupSiteUi[]> GetM365BackupSites(int orgItemId);

        Task<M365BackupDirectoryGroupUi[]> GetM365BackupDirectoryGroups(int orgItemId);

        Task<string> GetM365BackupNotifyOAuthStartUrl(int orgItemId, string email);

        Task<M365BackupNotificationEnrolmentUi?> FinishM365BackupNotificationEnrolment(string sessionKey, int orgItemId);

        Task<M365BackupPreflightResultUi?> CheckM365BackupPreflight(int orgItemId);

        Task<M365BackupTakeoverProgressUi?> GetM365BackupTakeoverProgress(int orgItemId);

        Task<M365BackupTakeoverResultUi?> ResumeM365BackupTakeover(int orgItemId);

        Task<M365BackupBillingPolicyResultUi?> GetM365BackupBillingPolicies(int orgItemId);

        Task<M365BackupBillingPolicyResultUi?> ProvisionM365BackupBillingPolicy(int orgItemId, string subscriptionId, string resourceGroup, string region);

        Task<M365BackupOnboardingResultUi?> EnableM365BackupBillingService(int orgItemId);

        Task<M365BackupOnboardingResultUi?> ReactivateM365BackupPolicies(int orgItemId);

        Task<M365BackupPolicyChangeResultUi?> ActivateM365BackupPolicy(int orgItemId, string workloadName, string policyId);

        Task<M365BackupPolicyChangeResultUi?> CreateM365BackupPolicy(int orgItemId, string workloadName, string displayName, string[] resourceIds);

        Task<M365BackupPolicyChangeResultUi?> UpdateM365BackupPolicyUnits(int orgItemId, string workloadName, string policyId, string[] addResourceIds, string[] removeUnitIds);

        Task<M365BackupPolicyChangeResultUi?> GetM365BackupBulkJobStatus(int orgItemId, string workloadName, string policyId, string jobId);

        Task<M365BackupRuleResultUi?> CreateM365BackupInclusionRule(int orgItemId, string workloadName, string policyId, string expression);

        Task<M365BackupRestorePointSearchUi?> BrowseM365BackupRestorePoints(int orgItemId, string protectionUnitId, DateTime startDateTime, DateTime endDateTime, string queryExpression);

        Task<string> GetM365BackupOAuthStartUrl(int orgItemId, bool confirmTakeover);

        Task<M365BackupServiceAppStatusUi?> FinishM365BackupServiceAppRegistration(string sessionKey, int orgItemId, bool confirmTakeover);

        Task<M365BackupTakeoverResultUi?> FinishM365BackupGuidedTakeover(string sessionKey, int orgItemId, bool confirmTakeover);

        Task<string> GetM365BackupCancelTakeoverOAuthStartUrl(int orgItemId);

        Task<M365BackupServiceAppStatusUi?> FinishM365BackupServiceAppTakeoverCancellation(string sessionKey, int orgItemId, string serviceAppId);

        Task<M365BackupServiceAppStatusUi?> RemoveM365BackupServiceApp(int orgItemId, string serviceAppId, bool confirmRemoval);
    }
}
