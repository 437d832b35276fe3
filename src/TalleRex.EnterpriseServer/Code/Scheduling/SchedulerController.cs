using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Connectors;
using TalleRex.EnterpriseServer.Code.ConnectWise.Services;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.DnsServers.External;
using TalleRex.EnterpriseServer.Code.EmailSecurity;
using TalleRex.EnterpriseServer.Code.ExchangeOnline;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Ecommerce;
using TalleRex.EnterpriseServer.Code.HostedSolution.CynedexCloudFolders;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Code.Provisioning;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.SharePointOnline;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.Scheduling
{
    /// <summary>
    /// The schedules of the spaces as the scheduled tasks pages and the organization pages keep them. A space's
    /// schedules are reached by whoever reaches the space's owner (<see cref="SecurityContext.CanAccessUser"/>); the
    /// "WithNoRestrictions" calls, which the portal server makes for the schedules that its own pages set up, skip
    /// only the check of the task kind's role. Runs go through <see cref="Scheduler"/>.
    /// </summary>
    public class SchedulerController : ISchedulerController
    {
        private const int AccessDenied = -55;
        private const int ScopeTooLow = -53;

        /// <summary>
        /// The task kinds that the Base models name (the portal server schedules them itself) and those that this server
        /// runs, with their parameters, minimum role and the work that runs them (TaskType). A parameter is written as
        /// its id, or "ID:Type=default" with the type (<see cref="ScheduleTaskParameterType"/>) and default that its panel reads.
        /// </summary>
        private static readonly (string TaskId, UserRole Role, string[] Parameters, string? TaskType)[] KnownTasks =
        [
            (ScheduleTaskParamters.CloudReportTask.ScheduleTaskId, UserRole.User, CloudFoldersOverageReportTask.Parameters, typeof(CloudFoldersOverageReportTask).FullName),
            (ScheduleTaskParamters.GuestUsersReportTask.ScheduleTaskId, UserRole.User, [ScheduleTaskParamters.GuestUsersReportTask.EmailParameter, ScheduleTaskParamters.GuestUsersReportTask.OrganizationIdParameter], typeof(GuestUsersReportTask).FullName),
            (ScheduleTaskParamters.SecurityGroupsReportTask.ScheduleTaskId, UserRole.User, HostedSolution.SecurityGroupsReportTask.Parameters, typeof(HostedSolution.SecurityGroupsReportTask).FullName),
            (ScheduleTaskParamters.SharePointOnlinePermReportTask.ScheduleTaskId, UserRole.User, [ScheduleTaskParamters.SharePointOnlinePermReportTask.EmailParameter, ScheduleTaskParamters.SharePointOnlinePermReportTask.OrganizationIdParameter], typeof(SharePointOnlinePermReportTask).FullName),
            (ScheduleTaskParamters.CustomerSnapshotReportTask.ScheduleTaskId, UserRole.User, [ScheduleTaskParamters.CustomerSnapshotReportTask.Recipients, ScheduleTaskParamters.CustomerSnapshotReportTask.OrganizationID, ScheduleTaskParamters.CustomerSnapshotReportTask.DayOfMonthParameter], typeof(CustomerSnapshotReportTask).FullName),
            (ScheduleTaskParamters.AzureManagedDevicesSyncTask.ScheduleTaskId, UserRole.User, [ScheduleTaskParamters.AzureManagedDevicesSyncTask.OrganizationID], typeof(AzureManagedDevicesSyncTask).FullName),
            (ScheduleTaskParamters.ReapplyGlobalSpamFilteringTask.ScheduleTaskId, UserRole.Administrator, ReapplyGlobalSpamFilteringPolicyTask.Parameters, typeof(ReapplyGlobalSpamFilteringPolicyTask).FullName),
            (ScheduleTaskParamters.CommonUrlRewriteForAllWebsitesTask.TaskId, UserRole.Administrator, [ScheduleTaskParamters.CommonUrlRewriteForAllWebsitesTask.RulesJson], typeof(WebServers.UrlRewriteForAllWebsitesTask).FullName),
            (BackupTask.TaskId, UserRole.User, [BackupTask.BackupFileName, BackupTask.StorePackageId, BackupTask.StorePackageFolder, BackupTask.StoreServerFolder, BackupTask.DeleteTempBackup], typeof(BackupTask).FullName),
            (CreatePersonalFolderTask.TaskId, UserRole.User, CreatePersonalFolderTask.Parameters, typeof(CreatePersonalFolderTask).FullName),

            // Hosting and servers.
            (Code.System.SendMailTask.TaskId, UserRole.User, Code.System.SendMailTask.Parameters, typeof(Code.System.SendMailTask).FullName),
            (WebServers.CheckWebsiteTask.TaskId, UserRole.User, WebServers.CheckWebsiteTask.Parameters, typeof(WebServers.CheckWebsiteTask).FullName),
            (WebServers.CheckWebSitePointersTask.TaskId, UserRole.User, WebServers.CheckWebSitePointersTask.Parameters, typeof(WebServers.CheckWebSitePointersTask).FullName),
            (DatabaseServers.BackupDatabaseTask.TaskId, UserRole.User, DatabaseServers.BackupDatabaseTask.Parameters, typeof(DatabaseServers.BackupDatabaseTask).FullName),
            (Files.SendFilesViaFtpTask.TaskId, UserRole.User, Files.SendFilesViaFtpTask.Parameters, typeof(Files.SendFilesViaFtpTask).FullName),
            (Files.ZipFilesTask.TaskId, UserRole.User, Files.ZipFilesTask.Parameters, typeof(Files.ZipFilesTask).FullName),
            (OperatingSystems.ExecuteSystemCommandTask.TaskId, UserRole.Administrator, OperatingSystems.ExecuteSystemCommandTask.Parameters, typeof(OperatingSystems.ExecuteSystemCommandTask).FullName),
            (Packages.SuspendOverusedSpacesTask.TaskId, UserRole.Administrator, Packages.SuspendOverusedSpacesTask.Parameters, typeof(Packages.SuspendOverusedSpacesTask).FullName),
            (WebServers.WordpressReportTask.TaskId, UserRole.User, WebServers.WordpressReportTask.Parameters, typeof(WebServers.WordpressReportTask).FullName),
            (Code.System.UpdateServersTask.TaskId, UserRole.Administrator, Code.System.UpdateServersTask.Parameters, typeof(Code.System.UpdateServersTask).FullName),
            (Code.System.UpdateServersTask.ByScheduledTimeTaskId, UserRole.Administrator, Code.System.UpdateServersTask.Parameters, typeof(Code.System.UpdateServersTask).FullName),
            // No part holds a database size quota or a virus scanner: these two are listed, and run to "no runner" (README).
            ("SCHEDULE_TASK_NOTIFY_OVERUSED_DATABASES", UserRole.Administrator, ["MSSQL_OVERUSED:Boolean", "MYSQL_OVERUSED:Boolean", "SEND_WARNING_EMAIL:Boolean", "WARNING_USAGE_THRESHOLD:Integer", "WARNING_MAIL_FROM", "WARNING_MAIL_BCC", "WARNING_MAIL_SUBJECT", "WARNING_MAIL_BODY", "SEND_WARNING_DBSERVER:Boolean", "WARNING_DBSERVER_USAGE_THRESHOLD:Integer", "WARNING_DBSERVER_MAIL_BODY", "SEND_OVERUSED_EMAIL:Boolean", "OVERUSED_USAGE_THRESHOLD:Integer", "OVERUSED_MAIL_FROM", "OVERUSED_MAIL_BCC", "OVERUSED_MAIL_SUBJECT", "OVERUSED_MAIL_BODY", "SEND_OVERUSED_DBSERVER:Boolean", "OVERUSED_DBSERVER_USAGE_THRESHOLD:Integer", "OVERUSED_DBSERVER_MAIL_BODY"], null),
            ("SCHEDULE_TASK_ANTIVIRUS_SCAN", UserRole.Administrator, ["SERVICE_ID:Integer=0"], null),
            (Servers.MaintenanceIpAddressesTask.TaskId, UserRole.Administrator, Servers.MaintenanceIpAddressesTask.Parameters, typeof(Servers.MaintenanceIpAddressesTask).FullName),

            // The panel itself: audit log, reports on spaces and schedules, retention, copies.
            (Log.CleanAuditLogTask.LogTaskId, UserRole.Administrator, Log.CleanAuditLogTask.Parameters, typeof(Log.CleanAuditLogTask).FullName),
            (Log.CleanAuditLogTask.LogAdvancedTaskId, UserRole.Administrator, Log.CleanAuditLogTask.AdvancedParameters, typeof(Log.CleanAuditLogTask).FullName),
            (Log.CleanAuditLogTask.ArchiveTaskId, UserRole.Administrator, Log.CleanAuditLogTask.Parameters, typeof(Log.CleanAuditLogTask).FullName),
            (Log.CleanAuditLogTask.ArchiveAdvancedTaskId, UserRole.Administrator, Log.CleanAuditLogTask.AdvancedParameters, typeof(Log.CleanAuditLogTask).FullName),
            (System.MigrateAuditLogTask.TaskId, UserRole.Administrator, System.MigrateAuditLogTask.Parameters, typeof(System.MigrateAuditLogTask).FullName),
            (ScheduledTasksReportTask.TaskId, UserRole.User, ScheduledTasksReportTask.Parameters, typeof(ScheduledTasksReportTask).FullName),
            (Packages.CustomersQuotasReportTask.TaskId, UserRole.User, Packages.CustomersQuotasReportTask.Parameters, typeof(Packages.CustomersQuotasReportTask).FullName),
            (HostedSolution.HostedSolutionReportTask.TaskId, UserRole.User, HostedSolution.HostedSolutionReportTask.Parameters, typeof(HostedSolution.HostedSolutionReportTask).FullName),
            (Packages.CheckSpaceAddonsChangesTask.TaskId, UserRole.Administrator, Packages.CheckSpaceAddonsChangesTask.Parameters, typeof(Packages.CheckSpaceAddonsChangesTask).FullName),
            (GuardedActions.GuardedActionRetentionTask.TaskId, UserRole.Administrator, GuardedActions.GuardedActionRetentionTask.Parameters, typeof(GuardedActions.GuardedActionRetentionTask).FullName),
            (Documentation.Access.RemoveExpiredAccessTask.TaskId, UserRole.Administrator, Documentation.Access.RemoveExpiredAccessTask.Parameters, typeof(Documentation.Access.RemoveExpiredAccessTask).FullName),
            (Documentation.CopyDataBetweenCustomersTask.TaskId, UserRole.Administrator, Documentation.CopyDataBetweenCustomersTask.Parameters, typeof(Documentation.CopyDataBetweenCustomersTask).FullName),
            (Documentation.Certificate.ExpiringCertificatesNotificationTask.TaskId, UserRole.Administrator, Documentation.Certificate.ExpiringCertificatesNotificationTask.Parameters, typeof(Documentation.Certificate.ExpiringCertificatesNotificationTask).FullName),

            // Domains, mail filtering and addresses.
            (DomainExpirationTask.TaskId, UserRole.Administrator, DomainExpirationTask.Parameters, typeof(DomainExpirationTask).FullName),
            (DomainLookupTask.TaskId, UserRole.Administrator, DomainLookupTask.Parameters, typeof(DomainLookupTask).FullName),
            (UnprotectedDomainsReportTask.TaskId, UserRole.Administrator, UnprotectedDomainsReportTask.Parameters, typeof(UnprotectedDomainsReportTask).FullName),
            (GlobalQuarantineReportTask.TaskId, UserRole.Administrator, GlobalQuarantineReportTask.Parameters, typeof(GlobalQuarantineReportTask).FullName),
            (LocationsIpAddressesReportTask.TaskId, UserRole.Administrator, LocationsIpAddressesReportTask.Parameters, typeof(LocationsIpAddressesReportTask).FullName),

            // Organizations: directory users, groups, passwords, RDS.
            (HostedSolution.ImportFromAdTask.TaskId, UserRole.User, HostedSolution.ImportFromAdTask.Parameters, typeof(HostedSolution.ImportFromAdTask).FullName),
            (HostedSolution.OrganizationUsersReportTask.TaskId, UserRole.User, HostedSolution.OrganizationUsersReportTask.Parameters, typeof(HostedSolution.OrganizationUsersReportTask).FullName),
            (HostedSolution.OrphanedAdUsersReportTask.TaskId, UserRole.Administrator, HostedSolution.OrphanedAdUsersReportTask.Parameters, typeof(HostedSolution.OrphanedAdUsersReportTask).FullName),
            (HostedSolution.MaxPasswordAgeReportTask.TaskId, UserRole.User, HostedSolution.MaxPasswordAgeReportTask.Parameters, typeof(HostedSolution.MaxPasswordAgeReportTask).FullName),
            (HostedSolution.PasswordChangesPendingReportTask.TaskId, UserRole.User, HostedSolution.PasswordChangesPendingReportTask.Parameters, typeof(HostedSolution.PasswordChangesPendingReportTask).FullName),
            (HostedSolution.PasswordNeverExpiresUsersReportTask.TaskId, UserRole.User, HostedSolution.PasswordNeverExpiresUsersReportTask.Parameters, typeof(HostedSolution.PasswordNeverExpiresUsersReportTask).FullName),
            (HostedSolution.InactiveUserNotificationTask.TaskId, UserRole.User, HostedSolution.InactiveUserNotificationTask.Parameters, typeof(HostedSolution.InactiveUserNotificationTask).FullName),
            (HostedSolution.GenerateMissingManagersTask.TaskId, UserRole.User, HostedSolution.GenerateMissingManagersTask.Parameters, typeof(HostedSolution.GenerateMissingManagersTask).FullName),
            (HostedSolution.ActiveUserRolesComplianceCheckTask.TaskId, UserRole.Administrator, HostedSolution.ActiveUserRolesComplianceCheckTask.Parameters, typeof(HostedSolution.ActiveUserRolesComplianceCheckTask).FullName),
            (RemoteDesktopServices.RdsLocalAdminsReportTask.TaskId, UserRole.User, RemoteDesktopServices.RdsLocalAdminsReportTask.Parameters, typeof(RemoteDesktopServices.RdsLocalAdminsReportTask).FullName),

            // Cloud folders, Exchange and Exchange Online.
            (CloudFilesCheckupReportTask.TaskId, UserRole.User, CloudFilesCheckupReportTask.Parameters, typeof(CloudFilesCheckupReportTask).FullName),
            (RepairCloudFoldersTask.TaskId, UserRole.User, RepairCloudFoldersTask.Parameters, typeof(RepairCloudFoldersTask).FullName),
            (DistributionListsReportTask.ExchangeTaskId, UserRole.User, DistributionListsReportTask.Parameters, typeof(DistributionListsReportTask).FullName),
            (DistributionListsReportTask.OnlineTaskId, UserRole.User, DistributionListsReportTask.Parameters, typeof(DistributionListsReportTask).FullName),
            (DistributionListsReportTask.SecurityGroupsTaskId, UserRole.User, DistributionListsReportTask.Parameters, typeof(DistributionListsReportTask).FullName),
            (MailboxesSpaceReportTask.TaskId, UserRole.User, MailboxesSpaceReportTask.Parameters, typeof(MailboxesSpaceReportTask).FullName),
            (EmptyDistributionListsReportTask.TaskId, UserRole.User, EmptyDistributionListsReportTask.Parameters, typeof(EmptyDistributionListsReportTask).FullName),
            (MailboxAccountsMaintenanceTask.TaskId, UserRole.User, MailboxAccountsMaintenanceTask.Parameters, typeof(MailboxAccountsMaintenanceTask).FullName),
            (RemoveArchivesTask.TaskId, UserRole.User, RemoveArchivesTask.Parameters, typeof(RemoveArchivesTask).FullName),

            // Microsoft 365: users, guests, MFA, audit log, SharePoint Online, applications.
            (MosO365UserSyncTask.TaskId, UserRole.User, MosO365UserSyncTask.Parameters, typeof(MosO365UserSyncTask).FullName),
            (MissingO365UserNotificationTask.TaskId, UserRole.User, MissingO365UserNotificationTask.Parameters, typeof(MissingO365UserNotificationTask).FullName),
            (MosO365CredentialRegenerateTask.TaskId, UserRole.Administrator, MosO365CredentialRegenerateTask.Parameters, typeof(MosO365CredentialRegenerateTask).FullName),
            (RemoveExpiredGuestUsersTask.TaskId, UserRole.User, RemoveExpiredGuestUsersTask.Parameters, typeof(RemoveExpiredGuestUsersTask).FullName),
            (AutoEnforceMfaTask.TaskId, UserRole.User, AutoEnforceMfaTask.Parameters, typeof(AutoEnforceMfaTask).FullName),
            (UsersMfaReportTask.TaskId, UserRole.User, UsersMfaReportTask.Parameters, typeof(UsersMfaReportTask).FullName),
            (UnifiedAuditLogReportTask.TaskId, UserRole.User, UnifiedAuditLogReportTask.Parameters, typeof(UnifiedAuditLogReportTask).FullName),
            (SharePointOnlineStorageMonitorTask.TaskId, UserRole.User, SharePointOnlineStorageMonitorTask.Parameters, typeof(SharePointOnlineStorageMonitorTask).FullName),
            (RepairOneDriveShortcutsTask.TaskId, UserRole.User, RepairOneDriveShortcutsTask.Parameters, typeof(RepairOneDriveShortcutsTask).FullName),
            (AzureAppsExpirationMaintenanceTask.TaskId, UserRole.User, AzureAppsExpirationMaintenanceTask.Parameters, typeof(AzureAppsExpirationMaintenanceTask).FullName),
            (AzurePendingConsentCheckTask.TaskId, UserRole.User, AzurePendingConsentCheckTask.Parameters, typeof(AzurePendingConsentCheckTask).FullName),

            // Microsoft 365: devices, Intune, Autopilot, partner relationships, subscriptions, agreements.
            (ScheduleTaskParamters.AzureDevicesGroupSyncTask.ScheduleTaskId, UserRole.User, [ScheduleTaskParamters.AzureDevicesGroupSyncTask.OrganizationId, ScheduleTaskParamters.AzureDevicesGroupSyncTask.DeviceTemplateId], typeof(AzureDevicesGroupSyncTask).FullName),
            (IntuneSyncTask.TaskId, UserRole.User, [], typeof(IntuneSyncTask).FullName),
            (IntuneAppsSyncTask.TaskId, UserRole.Administrator, [IntuneAppsSyncTask.OrgItemId + ":Integer=0"], typeof(IntuneAppsSyncTask).FullName),
            (WindowsAutopilotSyncTask.TaskId, UserRole.User, [WindowsAutopilotSyncTask.OrganizationId], typeof(WindowsAutopilotSyncTask).FullName),
            (GdapAdminRelationshipsCheckingTask.TaskId, UserRole.Administrator, GdapAdminRelationshipsCheckingTask.Parameters, typeof(GdapAdminRelationshipsCheckingTask).FullName),
            (RemoveCustomersPartnerRelationshipTask.TaskId, UserRole.Administrator, RemoveCustomersPartnerRelationshipTask.Parameters, typeof(RemoveCustomersPartnerRelationshipTask).FullName),
            (ImportNewCommerceOffersTask.TaskId, UserRole.Administrator, RemoveCustomersPartnerRelationshipTask.Parameters, typeof(ImportNewCommerceOffersTask).FullName),
            (O365SubscriptionsExpirationReportTask.TaskId, UserRole.User, O365SubscriptionsExpirationReportTask.Parameters, typeof(O365SubscriptionsExpirationReportTask).FullName),
            (PartnerInvoicesReconciliationSyncTask.TaskId, UserRole.Administrator, ["DAYS_BEFORE:Integer=0"], typeof(PartnerInvoicesReconciliationSyncTask).FullName),
            (MsCloudAgreementTask.TaskId, UserRole.Administrator, ["WEB_PORTAL_URL"], typeof(MsCloudAgreementTask).FullName),
            (MsCloudAgreementReportTask.TaskId, UserRole.Administrator, ["EMAIL_ADDRESS_TO_NOTIFY"], typeof(MsCloudAgreementReportTask).FullName),

            // Azure: costs, budgets, plan utilization, backups, alerts, advisor, invoices, IoT.
            (TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.AzureAdvisorRecommendationsTask.TaskId, UserRole.Administrator, TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.AzureAdvisorRecommendationsTask.Parameters, typeof(TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.AzureAdvisorRecommendationsTask).FullName),
            (TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.AzureAlertRulesSyncTask.TaskId, UserRole.User, TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.AzureAlertRulesSyncTask.Parameters, typeof(TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.AzureAlertRulesSyncTask).FullName),
            (TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.AzureBudgetTask.ExceedTaskId, UserRole.User, TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.AzureBudgetTask.Parameters, typeof(TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.AzureBudgetTask).FullName),
            (TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.AzureBudgetTask.WarningTaskId, UserRole.User, TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.AzureBudgetTask.Parameters, typeof(TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.AzureBudgetTask).FullName),
            (TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.AzureSystemwideLimitWarningTask.TaskId, UserRole.Administrator, TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.AzureSystemwideLimitWarningTask.Parameters, typeof(TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.AzureSystemwideLimitWarningTask).FullName),
            (TalleRex.EnterpriseServer.Code.WindowsAgent.AzureIoTMessagesTask.TaskId, UserRole.Administrator, TalleRex.EnterpriseServer.Code.WindowsAgent.AzureIoTMessagesTask.Parameters, typeof(TalleRex.EnterpriseServer.Code.WindowsAgent.AzureIoTMessagesTask).FullName),
            (TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.AzurePlanUtilizationRecordsUpdateTask.TaskId, UserRole.Administrator, TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.AzurePlanUtilizationRecordsUpdateTask.Parameters, typeof(TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.AzurePlanUtilizationRecordsUpdateTask).FullName),
            (TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.AzureBackupsImportTask.TaskId, UserRole.User, TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.AzureBackupsImportTask.Parameters, typeof(TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices.AzureBackupsImportTask).FullName),
            (TalleRex.EnterpriseServer.Code.Ecommerce.AzureInvoiceCreateTask.TaskId, UserRole.Administrator, TalleRex.EnterpriseServer.Code.Ecommerce.AzureInvoiceCreateTask.Parameters, typeof(TalleRex.EnterpriseServer.Code.Ecommerce.AzureInvoiceCreateTask).FullName),

            // Devices and their agent, assets.
            (WindowsAgent.DiagnosticBundlePurgeTask.TaskId, UserRole.Administrator, ["NUMBER_OF_DAYS:Integer", "ABANDONED_UPLOAD_HOURS:Integer"], typeof(WindowsAgent.DiagnosticBundlePurgeTask).FullName),
            (WindowsAgent.DevicesLocalUsersReportTask.TaskId, UserRole.User, ["EMAIL_ADDRESS_TO_NOTIFY"], typeof(WindowsAgent.DevicesLocalUsersReportTask).FullName),
            (WindowsAgent.DexScoreReportTask.TaskId, UserRole.User, ["RECIPIENTS"], typeof(WindowsAgent.DexScoreReportTask).FullName),
            (WindowsAgent.DevicesReportTask.TaskId, UserRole.User, ["EMAIL", "SUBJECT", "ADDITIONAL_TEXT", "SHOW_DRIVE_INFO:Boolean", "DEVICE_UNKNOWN_LOCATIONS:Boolean", "ALL:Boolean", "ONLINE_DEVICES:Boolean", "OFFLINE_DEVICES:Boolean", "ORPHANED_DEVICES:Boolean", "AGENTS_NOT_UPTODATE:Boolean", "LOW_DRIVE_SPACE:Boolean", "FIREWALL_NOT_OPTIMAL:Boolean", "ANTIVIRUS_NOT_OPTIMAL:Boolean", "MISSING_UPDATES:Boolean", "NOT_MEETING_SLA:Boolean", "OS_END_OF_SERVICING:Boolean", "WINDOWS11_COMPATIBLE:Boolean", "CREATE_PM_TICKET_SLA_NOT_MET:Boolean", "CREATE_PM_TICKET_END_OF_SERVICING:Boolean", "CREATE_PM_TICKET_WINDOWS_IS_NOT_ACTIVATED:Boolean", "UNSIGNED_DRIVERS:Boolean", "NOT_JOINED_TO_AAD:Boolean", "JOINED_TO_AAD_BUT_USER_NOT_SIGNED_TO_AAD:Boolean", "NOT_JOINED_TO_INTUNE:Boolean", "NOT_COMPLIANT_IN_INTUNE:Boolean", "OS_VERSION_LESS_THAN", "WINDOWS_IS_NOT_ACTIVATED:Boolean", "HIDE_TPM:Boolean", "ORGANIZATION_ID", "GROUP_BY_LOCATION:Boolean", "UNMANAGED_DEVICES:Boolean", "ALL_DEVICES:Boolean", "NOT_ESCALATE_AFTER_HOURS:Boolean"], typeof(WindowsAgent.DevicesReportTask).FullName),
            (WindowsAgent.WindowsAgentPolicyReportTask.TaskId, UserRole.User, ["EMAIL_ADDRESS_TO_NOTIFY", "ORGANIZATION_ID", "SCHEDULED:Boolean"], typeof(WindowsAgent.WindowsAgentPolicyReportTask).FullName),
            (WindowsAgent.SolvitiaProgramReportTask.TaskId, UserRole.User, ["EMAIL_ADDRESS_TO_NOTIFY", "OFFICE_APP_REGEX", "PROJECT_APP_REGEX", "VISIO_APP_REGEX"], typeof(WindowsAgent.SolvitiaProgramReportTask).FullName),
            (WindowsAgent.DeviceConnectionAlertsTask.TaskId, UserRole.User, ["START_DATE:DateTime"], typeof(WindowsAgent.DeviceConnectionAlertsTask).FullName),
            (WindowsAgent.SendDeviceCommandTask.TaskId, UserRole.User, ["COMMAND_TYPE", "DEVICES_COUNT:Integer=0", "SERIALIZED_CONTENT"], typeof(WindowsAgent.SendDeviceCommandTask).FullName),
            (WindowsAgent.DeviceBackupReportTask.TaskId, UserRole.User, ["CREATION_DATE:DateTime", "DAYS_COUNT:Integer", "OBJECT_ID"], typeof(WindowsAgent.DeviceBackupReportTask).FullName),
            (WindowsAgent.DeviceDiagnosisTicketStatusTask.TaskId, UserRole.Administrator, ["MAX_TICKETS:Integer"], typeof(WindowsAgent.DeviceDiagnosisTicketStatusTask).FullName),
            (AssetManager.AssetDispositionUpdateReportTask.TaskId, UserRole.User, ["ORGANIZATION_ID:Integer", "EMAIL_ADDRESS_TO_NOTIFY"], typeof(AssetManager.AssetDispositionUpdateReportTask).FullName),
            (WindowsAgent.SolvitiaReportNotCompliantAccountsTask.TaskId, UserRole.User, ["EMAIL_ADDRESS_TO_NOTIFY", "OFFICE_APP_REGEX"], typeof(WindowsAgent.SolvitiaReportNotCompliantAccountsTask).FullName),
            (WindowsAgent.DeviceTelemetryRollupTask.TaskId, UserRole.User, ["ORGANIZATION_ID"], typeof(WindowsAgent.DeviceTelemetryRollupTask).FullName),
            (WindowsAgent.OsServicingStatusRefreshTask.TaskId, UserRole.Administrator, [], typeof(WindowsAgent.OsServicingStatusRefreshTask).FullName),

            // E-commerce, service desk and connectors, outside lists.
            (AccountStatementTask.TaskId, UserRole.Administrator, ["NOTIFY_ON_ADMIN:Boolean=false", "ADMIN_EMAIL_ADDRESSES_TO_NOTIFY"], typeof(AccountStatementTask).FullName),
            (EcommerceChargeTask.TaskId, UserRole.Administrator, ["BILL_THRU_DAYS:Integer=0"], typeof(EcommerceChargeTask).FullName),
            (EcommerceCreditLimitTask.TaskId, UserRole.Administrator, ["NOTIFY_ON_ADMIN:Boolean=false", "ADMIN_EMAIL_ADDRESSES_TO_NOTIFY"], typeof(EcommerceCreditLimitTask).FullName),
            (ConnectorAuthHealthMonitorTask.TaskId, UserRole.Administrator, ["NOTIFY_EMAIL", "CREATE_CW_TICKET:Boolean=false"], typeof(ConnectorAuthHealthMonitorTask).FullName),
            (TicketDashboardTask.TaskId, UserRole.Administrator, ["RECIPIENTS"], typeof(TicketDashboardTask).FullName),
            (ConnectWiseSyncTask.TaskId, UserRole.Administrator, ConnectWiseSyncTask.Parameters, typeof(ConnectWiseSyncTask).FullName),
            (Mailchimp.MailchimpSyncTask.TaskId, UserRole.Administrator, ["LIST1_USE:Boolean=false", "LIST1_ID", "LIST1_NAME", "LIST2_USE:Boolean=false", "LIST2_ID", "LIST2_NAME", "LIST3_USE:Boolean=false", "LIST3_ID", "LIST3_NAME", "EMAIL_ADDRESS_TO_NOTIFY"], typeof(Mailchimp.MailchimpSyncTask).FullName),
            (Google.GoogleDomainSharedContactsSyncTask.TaskId, UserRole.User, ["EMAIL_ADDRESS_TO_NOTIFY"], typeof(Google.GoogleDomainSharedContactsSyncTask).FullName),
            (ManageEngine.ServiceDeskConnectWiseSyncTask.TaskId, UserRole.User, ["EMAIL_ADDRESS_TO_NOTIFY", "NOT_ESCALATE_AFTER_HOURS:Boolean=false"], typeof(ManageEngine.ServiceDeskConnectWiseSyncTask).FullName),
            (UltiProSyncTask.TaskId, UserRole.Administrator, ["EMAIL_ADDRESS_TO_NOTIFY", "TEST_MODE:Boolean=false", "NOT_ESCALATE_AFTER_HOURS:Boolean=false"], typeof(UltiProSyncTask).FullName),

            // Check-in, timesheets and skillsets.
            (CheckIn.CheckInApprovalRequestsTask.DailyTaskId, UserRole.Administrator, [], typeof(CheckIn.CheckInApprovalRequestsTask).FullName),
            (CheckIn.CheckInApprovalRequestsTask.WeeklyTaskId, UserRole.Administrator, [], typeof(CheckIn.CheckInApprovalRequestsTask).FullName),
            (CheckIn.UsersCheckedInOverHoursTask.TaskId, UserRole.Administrator, ["SUMMARY_EMAIL_LIST", "HOURS_THRESHOLD:Integer=8", "WORK_MODE=All"], typeof(CheckIn.UsersCheckedInOverHoursTask).FullName),
            (CheckIn.UsersNotCheckedInTask.TaskId, UserRole.Administrator, ["EMAIL_FOR_SEND", "CHECK_TIME:DateTime"], typeof(CheckIn.UsersNotCheckedInTask).FullName),
            (CheckIn.WeeklyTimesheetLockReminderTask.TaskId, UserRole.Administrator, ["EMAIL_ADDRESSES"], typeof(CheckIn.WeeklyTimesheetLockReminderTask).FullName),
            (SkillsetDefinitions.SkillsetSelfAssessmentReminderTask.TaskId, UserRole.User, ["EMAIL_FOR_SEND"], typeof(SkillsetDefinitions.SkillsetSelfAssessmentReminderTask).FullName),
        ];

        /// <summary>The list columns, as the portal's ScheduledTaskRow reads them.</summary>
        private static readonly string[] ExportColumns = ["ScheduleName", "TaskType", "ScheduleTypeId", "NextRun", "LastRun", "Enabled", "Status", "LastResult", "PackageName", "Username", "EmailForSend", "NotificationGroups"];

        private readonly EnterpriseServerContext _db;
        private readonly SecurityContext _security;
        private readonly ITaskManager _tasks;
        private readonly IServiceScopeFactory _scopes;

        public SchedulerController(EnterpriseServerContext db, SecurityContext security, ITaskManager tasks, IServiceScopeFactory scopes)
        {
            _db = db;
            _security = security;
            _tasks = tasks;
            _scopes = scopes;
        }

        public DateTime GetSchedulerTime() => DateTime.Now;

        public List<ScheduleTaskInfo> GetScheduleTasks(int userId)
        {
            var user = userId > 0 ? userId : _security.EffectiveUserId;
            _security.CheckUserAccess(_db, user);
            var role = _db.Users.AsNoTracking().Where(u => u.UserID == user).Select(u => u.RoleID).FirstOrDefault();
            EnsureKnownTasks(_db);
            return TaskKinds().Where(t => t.RoleId >= role).OrderBy(t => t.TaskId, StringComparer.Ordinal).ToList();
        }

        public ScheduleInfo GetScheduleByTask(string taskId)
        {
            var ids = _db.Schedule.AsNoTracking().Where(s => s.TaskID == taskId).Select(s => s.ScheduleID).ToList();
            return Complete(Scheduler.Load(_db, ids)).Where(s => CanAccessPackage(s.PackageId))
                .OrderBy(s => s.ScheduleId).FirstOrDefault();
        }

        public DataSet GetSchedules(int packageId)
        {
            var schedules = SchedulesOf(packageId, false);
            var set = new DataSet();
            set.Tables.Add(SchedulesTable(schedules));
            var parameters = new DataTable("Parameters");
            parameters.Columns.Add("ScheduleID", typeof(int));
            parameters.Columns.Add("ParameterID", typeof(string));
            parameters.Columns.Add("ParameterValue", typeof(string));
            foreach (var schedule in schedules)
                foreach (var parameter in schedule.Parameters ?? [])
                    parameters.Rows.Add(schedule.ScheduleId, parameter.ParameterId, parameter.ParameterValue);
            set.Tables.Add(parameters);
            return set;
        }

        public DataSet GetSchedulesPaged(int packageId, bool recursive, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int enabledFilter, int lastResultFilter = -1)
        {
            var rows = Filtered(packageId, recursive, filterColumn, filterValue, sortColumn, enabledFilter, lastResultFilter);
            var set = new DataSet();
            var total = new DataTable("Total");
            total.Columns.Add("Total", typeof(int));
            total.Rows.Add(rows.Count);
            set.Tables.Add(total);
            var page = rows.Skip(Math.Max(0, startRow));
            set.Tables.Add(SchedulesTable(maximumRows > 0 ? page.Take(maximumRows).ToList() : page.ToList()));
            return set;
        }

        public ScheduleInfo GetSchedule(int scheduleId)
        {
            var schedule = Complete(Scheduler.Load(_db, [scheduleId])).FirstOrDefault();
            if (schedule != null)
                DemandPackage(schedule.PackageId);
            return schedule;
        }

        /// <summary>
        /// The task kind's parameters in their order, each with the schedule's value or else the default; then the
        /// schedule's values of parameters that the kind doesn't define.
        /// </summary>
        public List<ScheduleTaskParameterInfo> GetScheduleParameters(string taskId, int scheduleId)
        {
            var stored = scheduleId > 0 ? GetSchedule(scheduleId) : null;
            var values = stored != null && stored.TaskId == taskId
                ? (stored.Parameters ?? []).ToDictionary(p => p.ParameterId, p => p.ParameterValue) : new Dictionary<string, string>();
            var defined = _db.ScheduleTaskParameters.AsNoTracking().Where(p => p.TaskID == taskId)
                .OrderBy(p => p.ParameterOrder).ThenBy(p => p.ParameterID).ToList();
            var result = defined.Select(p => new ScheduleTaskParameterInfo
            {
                TaskId = taskId,
                ParameterId = p.ParameterID,
                DataTypeId = p.DataTypeID,
                DataType = Enum.TryParse(p.DataTypeID, true, out ScheduleTaskParameterType type) ? type : ScheduleTaskParameterType.String,
                DefaultValue = p.DefaultValue,
                ParameterValue = values.TryGetValue(p.ParameterID, out var value) ? value : p.DefaultValue
            }).ToList();
            result.AddRange(values.Where(v => defined.All(d => d.ParameterID != v.Key)).Select(v => new ScheduleTaskParameterInfo
            {
                TaskId = taskId, ParameterId = v.Key, DataTypeId = nameof(ScheduleTaskParameterType.String), ParameterValue = v.Value
            }));
            return result;
        }

        public List<ScheduleTaskViewConfiguration> GetScheduleTaskViewConfigurations(string taskId) =>
            _db.ScheduleTaskViewConfiguration.AsNoTracking().Where(c => c.TaskID == taskId).OrderBy(c => c.ConfigurationID)
                .Select(c => new ScheduleTaskViewConfiguration { TaskId = c.TaskID, ConfigurationId = c.ConfigurationID, Environment = c.Environment, Description = c.Description })
                .ToList();

        public ScheduleTaskViewConfiguration GetScheduleTaskViewConfiguration(string taskId, string environment) =>
            GetScheduleTaskViewConfigurations(taskId).FirstOrDefault(c => string.Equals(c.Environment, environment, StringComparison.OrdinalIgnoreCase));

        public int StartSchedule(int scheduleId)
        {
            var schedule = Scheduler.Load(_db, [scheduleId]).FirstOrDefault();
            if (schedule == null)
                return (int)ScheduleActionResult.ScheduleNotFound;
            var owner = Scheduler.OwnerOf(_db, schedule.PackageId);
            if (owner == null || !_security.CanAccessUser(_db, owner.Value))
                return AccessDenied;
            return Scheduler.Launch(_scopes, scheduleId, owner.Value) ? (int)ScheduleActionResult.Success : (int)ScheduleActionResult.AlreadyRunning;
        }

        public int StopSchedule(int scheduleId)
        {
            var schedule = Scheduler.Load(_db, [scheduleId]).FirstOrDefault();
            if (schedule == null)
                return (int)ScheduleActionResult.ScheduleNotFound;
            if (!CanAccessPackage(schedule.PackageId))
                return AccessDenied;
            return Scheduler.Stop(_db, _tasks, scheduleId) ? (int)ScheduleActionResult.Success : (int)ScheduleActionResult.NothingToStop;
        }

        public int EnableOrDisableSchedule(int scheduleId, bool enable)
        {
            var schedule = Scheduler.Load(_db, [scheduleId]).FirstOrDefault();
            if (schedule == null)
                return (int)ScheduleActionResult.ScheduleNotFound;
            if (!CanAccessPackage(schedule.PackageId))
                return AccessDenied;
            schedule.Enabled = enable;
            schedule.NextRun = enable ? Scheduler.GetNextRun(schedule, DateTimeOffset.Now) : null;
            Scheduler.Save(_db, schedule, false);
            return 0;
        }

        public int AddSchedule(ScheduleInfo schedule) => Add(schedule, true);

        public int AddScheduleWithNoRestrictions(ScheduleInfo schedule) => Add(schedule, false);

        public int UpdateSchedule(ScheduleInfo schedule) => Update(schedule, true);

        public int UpdateScheduleWithNoRestrictions(ScheduleInfo schedule) => Update(schedule, false);

        public int DeleteSchedule(int scheduleId) => Delete(scheduleId);

        public int DeleteScheduleWithNoRestrictions(int scheduleId) => Delete(scheduleId);

        public List<ScheduleInfo> GetSchedulesByTask(int packageId, string taskId) =>
            SchedulesOf(packageId, false).Where(s => s.TaskId == taskId).ToList();

        public bool IsScheduleEnabled(int packageId, string taskId) =>
            SchedulesOf(packageId, false).Any(s => s.TaskId == taskId && s.Enabled);

        public Task<ScheduleStatus> GetScheduleStatus(int scheduleId)
        {
            var schedule = GetSchedule(scheduleId);
            return Task.FromResult(schedule == null ? ScheduleStatus.Idle : Scheduler.StatusOf(_db, scheduleId));
        }

        public Dictionary<int, ScheduleStatus> GetSchedulesStatuses(int[] scheduleIds) =>
            Complete(Scheduler.Load(_db, scheduleIds ?? [])).Where(s => CanAccessPackage(s.PackageId))
                .ToDictionary(s => s.ScheduleId, s => s.Status);

        public async Task<ScheduledTasksCountResult> GetScheduledTasksCount(int userId, int packageId)
        {
            List<ScheduleInfo> schedules;
            if (packageId > 0)
            {
                schedules = SchedulesOf(packageId, false);
            }
            else
            {
                _security.CheckUserAccess(_db, userId);
                var packages = _db.Packages.AsNoTracking().Where(p => p.UserID == userId).Select(p => p.PackageID).ToList();
                schedules = Complete(Scheduler.Load(_db, Scheduler.IdsOfPackages(_db, packages)));
            }
            return new ScheduledTasksCountResult
            {
                Total = schedules.Count,
                Running = schedules.Count(s => s.Status is ScheduleStatus.Running or ScheduleStatus.Stopping),
                Failed = schedules.Count(s => s.LastRun != null && s.LastResult >= 2),
                Completed = schedules.Count(s => s.LastRun != null && s.LastResult < 2),
                CompletedForLastWeek = await _tasks.GetCompletedTasksCountForLastWeek(packageId)
            };
        }

        public Task<int[]> GetScheduleNotificationGroups(int scheduleId) =>
            Task.FromResult(scheduleId > 0 ? GetSchedule(scheduleId)?.NotificationGroupIds ?? [] : []);

        public Task SetScheduleNotificationGroups(int scheduleId, int[] notificationGroupIds)
        {
            var schedule = GetSchedule(scheduleId) ?? throw new ArgumentException($"There is no schedule {scheduleId}.", nameof(scheduleId));
            SetGroups(schedule.ScheduleId, notificationGroupIds);
            return Task.CompletedTask;
        }

        public Task<PagedData<ScheduleInfo>> GetNotificationGroupScheduledTasks(int notificationGroupId, string filterValue, string orderBy, int pageSize, int pageIndex)
        {
            var group = _db.NotificationGroups.AsNoTracking().Where(g => g.Id == notificationGroupId).Select(g => new { g.UserId }).FirstOrDefault();
            if (group == null)
                return Task.FromResult(new PagedData<ScheduleInfo> { Data = [], Total = 0 });
            _security.CheckUserAccess(_db, group.UserId);
            var ids = _db.Schedule.AsNoTracking().Where(s => s.NotificationGroup.Any(g => g.Id == notificationGroupId)).Select(s => s.ScheduleID).ToList();
            var schedules = Sort(Complete(Scheduler.Load(_db, ids)).Where(s => Matches(s.ScheduleName, filterValue)), orderBy).ToList();
            var page = pageSize > 0 ? schedules.Skip(Math.Max(0, pageIndex) * pageSize).Take(pageSize) : schedules;
            return Task.FromResult(new PagedData<ScheduleInfo> { Data = page.ToList(), Total = schedules.Count });
        }

        public byte[] ExportScheduledTasks(int packageId, bool recursive, string filterColumn, string filterValue, string sortColumn, int enabledFilter, int lastResultFilter, string[]? visibleColumns = null)
        {
            var rows = Filtered(packageId, recursive, filterColumn, filterValue, sortColumn, enabledFilter, lastResultFilter);
            if (rows.Count == 0)
                return [];
            var columns = visibleColumns is { Length: > 0 }
                ? visibleColumns.Where(c => ExportColumns.Contains(c, StringComparer.OrdinalIgnoreCase)).ToArray()
                : ExportColumns;
            return Log.AuditLogController.Xlsx("ScheduledTasks", columns, rows.Select(s => columns.Select(c => ColumnValue(s, c)).ToArray()));
        }

        private int Add(ScheduleInfo schedule, bool restricted)
        {
            if (schedule == null || string.IsNullOrWhiteSpace(schedule.TaskId))
                throw new ArgumentException("A schedule needs its task.", nameof(schedule));
            if (!CanAccessPackage(schedule.PackageId))
                return AccessDenied;
            var check = RegisterTaskKind(schedule, restricted);
            if (check < 0)
                return check;

            schedule.ScheduleId = 0;
            schedule.TaskId = schedule.TaskId.Trim();
            schedule.ScheduleName = string.IsNullOrWhiteSpace(schedule.ScheduleName) ? schedule.TaskId : schedule.ScheduleName.Trim();
            schedule.ScheduleTypeId = Scheduler.TypeName(schedule);
            schedule.LastRun = null;
            schedule.LastResult = 0;
            schedule.LastResultId = 0;
            schedule.NextRun = schedule.Enabled ? Scheduler.GetNextRun(schedule, DateTimeOffset.Now) : null;
            var id = Scheduler.Save(_db, schedule, true);
            if (schedule.NotificationGroupIds is { Length: > 0 })
                SetGroups(id, schedule.NotificationGroupIds);
            return id;
        }

        private int Update(ScheduleInfo schedule, bool restricted)
        {
            var stored = schedule == null ? null : Scheduler.Load(_db, [schedule.ScheduleId]).FirstOrDefault();
            if (stored == null)
                return (int)ScheduleActionResult.ScheduleNotFound;
            if (!CanAccessPackage(stored.PackageId) || !CanAccessPackage(schedule!.PackageId))
                return AccessDenied;
            if (string.IsNullOrWhiteSpace(schedule.TaskId))
                schedule.TaskId = stored.TaskId;
            var check = RegisterTaskKind(schedule, restricted);
            if (check < 0)
                return check;

            schedule.ScheduleName = string.IsNullOrWhiteSpace(schedule.ScheduleName) ? stored.ScheduleName : schedule.ScheduleName.Trim();
            schedule.ScheduleTypeId = Scheduler.TypeName(schedule);
            schedule.LastRun = stored.LastRun;
            schedule.LastResult = stored.LastResult;
            schedule.LastResultId = stored.LastResultId;
            schedule.NextRun = schedule.Enabled ? Scheduler.GetNextRun(schedule, DateTimeOffset.Now) : null;
            Scheduler.Save(_db, schedule, schedule.Parameters != null);
            return 0;
        }

        private int Delete(int scheduleId)
        {
            var schedule = Scheduler.Load(_db, [scheduleId]).FirstOrDefault();
            if (schedule == null)
                return (int)ScheduleActionResult.ScheduleNotFound;
            if (!CanAccessPackage(schedule.PackageId))
                return AccessDenied;
            Scheduler.Stop(_db, _tasks, scheduleId);
            Scheduler.Delete(_db, scheduleId);
            return 0;
        }

        /// <summary>
        /// A task kind that the database doesn't hold yet is recorded with the parameters that the schedule brings (so
        /// that its editor reads them back) and the caller's role; a known kind above the caller's role is refused
        /// unless the call is unrestricted.
        /// </summary>
        private int RegisterTaskKind(ScheduleInfo schedule, bool restricted)
        {
            var taskId = schedule.TaskId.Trim();
            // A known kind is recorded as known (its role, parameters and work), not as the schedule brings it.
            if (KnownTasks.Any(t => t.TaskId == taskId))
                EnsureKnownTasks(_db);
            var role = _db.ScheduleTasks.AsNoTracking().Where(t => t.TaskID == taskId).Select(t => (int?)t.RoleID).FirstOrDefault();
            if (role != null)
            {
                if (restricted && !_security.IsAdministrator && role < (int)_security.Role)
                    return ScopeTooLow;
                return 0;
            }

            var kind = new ScheduleTasksEntity { TaskID = taskId, RoleID = _security.IsAuthenticated ? (int)_security.Role : (int)UserRole.Administrator };
            var order = 1;
            foreach (var parameter in (schedule.Parameters ?? []).Where(p => !string.IsNullOrWhiteSpace(p.ParameterId)).DistinctBy(p => p.ParameterId.Trim()))
                AddKindParameter(kind, parameter.ParameterId.Trim(), null, order++, string.IsNullOrEmpty(parameter.DataTypeId) ? parameter.DataType.ToString() : parameter.DataTypeId);
            _db.ScheduleTasks.Add(kind);
            _db.SaveChanges();
            return 0;
        }

        private static void AddKindParameter(ScheduleTasksEntity kind, string parameterId, string? defaultValue, int order, string dataType = nameof(ScheduleTaskParameterType.String)) =>
            kind.ScheduleTaskParameters.Add(new ScheduleTaskParametersEntity
            {
                TaskID = kind.TaskID, ParameterID = parameterId, DataTypeID = dataType, DefaultValue = defaultValue, ParameterOrder = order, Task = kind
            });

        /// <summary>The task kinds that the Base models name, added once to a database that lacks them.</summary>
        internal static void EnsureKnownTasks(EnterpriseServerContext db)
        {
            var ids = KnownTasks.Select(t => t.TaskId).ToList();
            var present = db.ScheduleTasks.AsNoTracking().Where(t => ids.Contains(t.TaskID)).Select(t => t.TaskID).ToHashSet();
            var missing = KnownTasks.Where(t => !present.Contains(t.TaskId)).ToList();
            if (missing.Count == 0)
                return;
            foreach (var known in missing)
            {
                var kind = new ScheduleTasksEntity { TaskID = known.TaskId, RoleID = (int)known.Role, TaskType = known.TaskType };
                for (var i = 0; i < known.Parameters.Length; i++)
                {
                    var (head, defaultValue) = known.Parameters[i].Split('=', 2) is [var h, var d] ? (h, d) : (known.Parameters[i], null);
                    var (id, type) = head.Split(':', 2) is [var n, var t] ? (n, t) : (head, nameof(ScheduleTaskParameterType.String));
                    AddKindParameter(kind, id, defaultValue, i + 1, type);
                }
                db.ScheduleTasks.Add(kind);
            }
            try
            {
                db.SaveChanges();
            }
            catch (DbUpdateException)
            {
                // Another request added them meanwhile.
                db.ChangeTracker.Clear();
            }
        }

        private List<ScheduleTaskInfo> TaskKinds() =>
            _db.ScheduleTasks.AsNoTracking()
                .Select(t => new ScheduleTaskInfo { TaskId = t.TaskID, TaskName = t.TaskID, TaskType = t.TaskType ?? string.Empty, RoleId = t.RoleID })
                .ToList();

        private void SetGroups(int scheduleId, int[]? groupIds)
        {
            var entity = _db.Schedule.Include(s => s.NotificationGroup).First(s => s.ScheduleID == scheduleId);
            var wanted = (groupIds ?? []).Distinct().ToList();
            var groups = _db.NotificationGroups.Where(g => wanted.Contains(g.Id)).ToList();
            foreach (var group in groups)
                _security.CheckUserAccess(_db, group.UserId);
            entity.NotificationGroup.Clear();
            foreach (var group in groups)
                entity.NotificationGroup.Add(group);
            _db.SaveChanges();
        }

        /// <summary>The schedules of the space, or of every space of its owner's tree when recursive; of the caller's spaces for no space.</summary>
        private List<ScheduleInfo> SchedulesOf(int packageId, bool recursive)
        {
            List<int> packages;
            if (packageId > 0)
            {
                var owner = Scheduler.OwnerOf(_db, packageId);
                if (owner == null)
                    return [];
                _security.CheckUserAccess(_db, owner.Value);
                if (recursive)
                {
                    var users = Log.AuditLogController.UserTree(_db, owner.Value);
                    packages = _db.Packages.AsNoTracking().Where(p => users.Contains(p.UserID)).Select(p => p.PackageID).ToList();
                }
                else
                {
                    packages = [packageId];
                }
            }
            else
            {
                if (!_security.IsAuthenticated)
                    throw new UnauthorizedAccessException("Sign in to read the scheduled tasks.");
                var users = recursive ? Log.AuditLogController.UserTree(_db, _security.EffectiveUserId) : [_security.EffectiveUserId];
                packages = _db.Packages.AsNoTracking().Where(p => users.Contains(p.UserID)).Select(p => p.PackageID).ToList();
            }
            return Complete(Scheduler.Load(_db, Scheduler.IdsOfPackages(_db, packages)));
        }

        private List<ScheduleInfo> Filtered(int packageId, bool recursive, string filterColumn, string filterValue, string sortColumn, int enabledFilter, int lastResultFilter)
        {
            var schedules = SchedulesOf(packageId, recursive)
                .Where(s => enabledFilter < 0 || s.Enabled == (enabledFilter == 1))
                .Where(s => lastResultFilter < 0 || (s.LastRun != null && s.LastResult == lastResultFilter));
            if (!string.IsNullOrWhiteSpace(filterValue))
            {
                var column = string.IsNullOrWhiteSpace(filterColumn) ? "ScheduleName" : filterColumn.Trim();
                schedules = schedules.Where(s => column == "SP.ParameterValue"
                    ? (s.Parameters ?? []).Any(p => Matches(p.ParameterValue, filterValue))
                    : Matches(Convert.ToString(ColumnValue(s, column), CultureInfo.InvariantCulture), filterValue));
            }
            return Sort(schedules, sortColumn).ToList();
        }

        private static IEnumerable<ScheduleInfo> Sort(IEnumerable<ScheduleInfo> schedules, string sortColumn)
        {
            var parts = (sortColumn ?? string.Empty).Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var column = parts.Length > 0 ? parts[0] : "ScheduleName";
            var descending = parts.Length > 1 && parts[1].Equals("DESC", StringComparison.OrdinalIgnoreCase);
            Func<ScheduleInfo, object?> key = s => ColumnValue(s, column);
            var comparer = Comparer<object?>.Create((a, b) => a is string x && b is string y
                ? StringComparer.OrdinalIgnoreCase.Compare(x, y) : Comparer<object?>.Default.Compare(a, b));
            var sorted = descending ? schedules.OrderByDescending(key, comparer) : schedules.OrderBy(key, comparer);
            return sorted.ThenBy(s => s.ScheduleId);
        }

        private static object? ColumnValue(ScheduleInfo s, string column) => column.Replace("ID", "Id") switch
        {
            "ScheduleId" => s.ScheduleId,
            "TaskId" => s.TaskId,
            "TaskType" => s.TaskId,
            "ScheduleTypeId" or "ScheduleType" => s.ScheduleTypeId,
            "NextRun" => s.NextRun,
            "LastRun" => s.LastRun,
            "Enabled" => s.Enabled.ToString(),
            "Status" or "StatusId" => s.Status.ToString(),
            "LastResult" => s.LastRun == null ? null : ((Base.Tasks.AuditLogSeverity)s.LastResult).ToString(),
            "PackageName" => s.PackageName,
            "PackageId" => s.PackageId,
            "Username" or "UserName" => s.Username,
            "EmailForSend" => EmailOf(s),
            "NotificationGroups" => s.NotificationGroups,
            _ => s.ScheduleName
        };

        private static string? EmailOf(ScheduleInfo s) =>
            (s.Parameters ?? []).FirstOrDefault(p => p.ParameterId is "EMAIL" or "RECIPIENTS")?.ParameterValue;

        /// <summary>A contains-match ignoring case, where * and % of the page's filter stand for any text.</summary>
        private static bool Matches(string? value, string? filter)
        {
            if (string.IsNullOrWhiteSpace(filter))
                return true;
            var parts = filter.Trim().Split(['*', '%'], StringSplitOptions.RemoveEmptyEntries);
            var position = 0;
            foreach (var part in parts)
            {
                var found = (value ?? string.Empty).IndexOf(part, position, StringComparison.OrdinalIgnoreCase);
                if (found < 0)
                    return false;
                position = found + part.Length;
            }
            return true;
        }

        /// <summary>Fills the owner, the task kind, the run state and the space's name of each schedule.</summary>
        private List<ScheduleInfo> Complete(List<ScheduleInfo> schedules)
        {
            var packageIds = schedules.Select(s => s.PackageId).Distinct().ToList();
            var owners = _db.Packages.AsNoTracking().Where(p => packageIds.Contains(p.PackageID))
                .Join(_db.Users.AsNoTracking(), p => p.UserID, u => u.UserID, (p, u) => new { p.PackageID, u.UserID, u.Username })
                .ToDictionary(p => p.PackageID);
            var kinds = TaskKinds().ToDictionary(k => k.TaskId);
            foreach (var schedule in schedules)
            {
                if (owners.TryGetValue(schedule.PackageId, out var owner))
                {
                    schedule.UserId = owner.UserID;
                    schedule.Username = owner.Username;
                }
                schedule.PackageName = schedule.PackageId.ToString(CultureInfo.InvariantCulture);
                if (kinds.TryGetValue(schedule.TaskId ?? string.Empty, out var kind))
                {
                    schedule.TaskType = kind.TaskType;
                    schedule.RoleId = kind.RoleId;
                }
                schedule.ScheduleTaskName = schedule.TaskId;
                schedule.Status = Scheduler.StatusOf(_db, schedule.ScheduleId);
            }
            return schedules;
        }

        private DataTable SchedulesTable(IEnumerable<ScheduleInfo> schedules)
        {
            var table = new DataTable("Schedules");
            table.Columns.Add("ScheduleID", typeof(int));
            table.Columns.Add("TaskID", typeof(string));
            table.Columns.Add("TaskType", typeof(string));
            table.Columns.Add("PackageID", typeof(int));
            table.Columns.Add("PackageName", typeof(string));
            table.Columns.Add("UserID", typeof(int));
            table.Columns.Add("Username", typeof(string));
            table.Columns.Add("ScheduleName", typeof(string));
            table.Columns.Add("ScheduleTypeID", typeof(string));
            table.Columns.Add("StartTime", typeof(DateTimeOffset));
            table.Columns.Add("FromTime", typeof(DateTimeOffset));
            table.Columns.Add("ToTime", typeof(DateTimeOffset));
            table.Columns.Add("Interval", typeof(int));
            table.Columns.Add("MonthDay", typeof(int));
            table.Columns.Add("WeekDays", typeof(int));
            table.Columns.Add("MaxExecutionTime", typeof(int));
            table.Columns.Add("PriorityID", typeof(string));
            table.Columns.Add("Enabled", typeof(bool));
            table.Columns.Add("NextRun", typeof(DateTimeOffset));
            table.Columns.Add("LastRun", typeof(DateTimeOffset));
            table.Columns.Add("LastResult", typeof(int));
            table.Columns.Add("LastResultID", typeof(long));
            table.Columns.Add("StatusID", typeof(int));
            table.Columns.Add("EmailForSend", typeof(string));
            table.Columns.Add("NotificationGroups", typeof(string));
            foreach (var s in schedules)
                table.Rows.Add(s.ScheduleId, s.TaskId, s.TaskId, s.PackageId, s.PackageName, s.UserId, s.Username, s.ScheduleName,
                    s.ScheduleTypeId, s.StartTime, s.FromTime, s.ToTime, s.Interval, s.MonthDay, (int)s.WeekDays, s.MaxExecutionTime,
                    s.PriorityId, s.Enabled, (object?)s.NextRun ?? DBNull.Value, (object?)s.LastRun ?? DBNull.Value, s.LastResult,
                    s.LastResultId, (int)s.Status, (object?)EmailOf(s) ?? DBNull.Value, s.NotificationGroups ?? string.Empty);
            return table;
        }

        private bool CanAccessPackage(int packageId)
        {
            var owner = Scheduler.OwnerOf(_db, packageId);
            return owner != null && _security.CanAccessUser(_db, owner.Value);
        }

        private void DemandPackage(int packageId)
        {
            if (!CanAccessPackage(packageId))
                throw new UnauthorizedAccessException($"The signed-in user may not access space {packageId}.");
        }
    }
}
