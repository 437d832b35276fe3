namespace TalleRex.EnterpriseServer.Base.Scheduling;

/// <summary>
/// Task ids and parameter ids of the scheduled tasks that the WebPortal server creates and reads for
/// one organization; the same keys the portal's schedule task pages (ScheduledTasks/AddEdit) read and write.
/// </summary>
public static class ScheduleTaskParamters
{
    private const string EmailParameterId = "EMAIL";
    private const string OrganizationIdParameterId = "ORGANIZATION_ID";
    private const string RemoveScheduleAfterExecutionParameterId = "REMOVE_SCHEDULE_AFTER_EXECUTION";

    /// <summary>Cloud folders overage report of an organization.</summary>
    public static class CloudReportTask
    {
        public const string ScheduleTaskId = "SCHEDULE_TASK_CLOUD_FOLDERS_OVERAGE_REPORT";
        public const string EmailParameter = EmailParameterId;
        public const string OrganizationIdParameter = OrganizationIdParameterId;
        public const string RemoveScheduleAfterExecutionParameter = RemoveScheduleAfterExecutionParameterId;
        public const string IncludeSharedFolders = "INCLUDE_SHARED_FOLDERS";
        public const string IncludePersonalFolders = "INCLUDE_PERSONAL_FOLDERS";
    }

    public static class GuestUsersReportTask
    {
        public const string ScheduleTaskId = "SCHEDULE_TASK_GUEST_USERS_REPORT";
        public const string EmailParameter = EmailParameterId;
        public const string OrganizationIdParameter = OrganizationIdParameterId;
        public const string RemoveScheduleAfterExecutionParameter = RemoveScheduleAfterExecutionParameterId;
    }

    public static class SecurityGroupsReportTask
    {
        public const string ScheduleTaskId = "SCHEDULE_TASK_SECURITY_GROUPS_REPORT";
        public const string EmailParameter = EmailParameterId;
        public const string OrganizationIdParameter = OrganizationIdParameterId;
        public const string RemoveScheduleAfterExecutionParameter = RemoveScheduleAfterExecutionParameterId;
    }

    public static class SharePointOnlinePermReportTask
    {
        public const string ScheduleTaskId = "SCHEDULE_TASK_SHARE_POINT_ONLINE_PERM_REPORT";
        public const string EmailParameter = EmailParameterId;
        public const string OrganizationIdParameter = OrganizationIdParameterId;
        public const string RemoveScheduleAfterExecutionParameter = RemoveScheduleAfterExecutionParameterId;
    }

    public static class CustomerSnapshotReportTask
    {
        public const string ScheduleTaskId = "SCHEDULE_TASK_CUSTOMER_SNAPSHOT_REPORT";
        public const string Recipients = "RECIPIENTS";
        public const string OrganizationID = OrganizationIdParameterId;
        public const string DayOfMonthParameter = "DAY_OF_MONTH";
    }

    public static class AzureManagedDevicesSyncTask
    {
        public const string ScheduleTaskId = "SCHEDULE_TASK_AZURE_MANAGED_DEVICES_SYNC";
        public const string OrganizationID = OrganizationIdParameterId;
    }

    /// <summary>The daily sync of an organization's Entra devices groups (device profiles).</summary>
    public static class AzureDevicesGroupSyncTask
    {
        public const string ScheduleTaskId = "SCHEDULE_TASK_AZURE_DEVICES_GROUP_SYNC";
        public const string OrganizationId = OrganizationIdParameterId;
        public const string DeviceTemplateId = "DEVICE_TEMPLATE_ID";
    }

    public static class ReapplyGlobalSpamFilteringTask
    {
        public const string ScheduleTaskId = "SCHEDULE_TASK_REAPPLY_GLOBAL_SPAM_FILTERING_POLICY";
    }

    /// <summary>The web policy's URL rewrite rules (as JSON) applied to every website.</summary>
    public static class CommonUrlRewriteForAllWebsitesTask
    {
        public const string TaskId = "SCHEDULE_TASK_URL_REWRITE_FOR_ALL_WEBSITES";
        public const string RulesJson = "RULES_JSON";
    }
}
