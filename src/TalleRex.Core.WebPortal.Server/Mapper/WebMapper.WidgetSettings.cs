/*
 * Flattens a nested widget-settings object from the web UI into one UserSettings key/value
 * collection, so that each widget option is stored under its own UserSettings constant key. The
 * single method reads every settings group of the source (accounts, display, documentation,
 * Hyper-V, mail, domains and others), turns each value into text with the invariant culture, and
 * writes it through the UserSettings indexer. A group that is null produces null for all of its
 * keys instead of throwing. The two grid templates are copied as they are. The result is a new
 * object built on each call.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;
using TalleRex.EnterpriseServer.Base.Users;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Takes a fully nested UI settings object and returns a new UserSettings with one entry
        /// per listed key. The src argument itself must not be null: every line dereferences src
        /// directly, so a null src throws NullReferenceException on the first entry. Only its
        /// sub-objects may be null. The method sets every listed key on each call, even when the
        /// value is null, so the returned object never depends on which groups the caller filled
        /// in.
        /// </summary>
        internal static UserSettings ToUserSettings2(WidgetSettingsUi src)
        {
            UserSettings tmp = new UserSettings()
                {
                    [UserSettings.WIDGET_ACCOUNTS_SHOW_NUMBER_OF_ACCOUNTS] = src.AccountsSettings?.ShowNumberOfAccounts.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_ACCOUNTS_SHOW_ACTIVE_STATUS] = src.AccountsSettings?.ShowActiveStatus.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_ACCOUNTS_SHOW_SUSPENDED_STATUS] = src.AccountsSettings?.ShowSuspendedStatus.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_ACCOUNTS_SHOW_CANCELLED_STATUS] = src.AccountsSettings?.ShowCancelledStatus.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_ACCOUNTS_SHOW_CUSTOMER_ROLE] = src.AccountsSettings?.ShowCustomerRole.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_ACCOUNTS_SHOW_RESELLER_ROLE] = src.AccountsSettings?.ShowResellerRole.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_ACCOUNTS_SHOW_BY_TYPE_OPTIONS] = src.AccountsSettings?.ShowOptionsByType.ToString(CultureInfo.InvariantCulture),

                    [UserSettings.WIDGET_ACCOUNT_SHOW_SUBSCRIPTIONS] = src.AccountSettings?.ShowSubscriptions.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_ACCOUNT_SHOW_HOSTING_SPACES] = src.AccountSettings?.ShowHostingSpaces.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_ACCOUNT_SHOW_SPACE_STATISTICS] = src.AccountSettings?.ShowSpaceStatistics.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_ACCOUNT_SHOW_SPACE_ADDONS] = src.AccountSettings?.ShowSpaceAddons.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_ACCOUNT_SHOW_PEERS] = src.AccountSettings?.ShowPeers.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_ACCOUNT_SHOW_PEER_ROLES] = src.AccountSettings?.ShowPeerRoles.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_ACCOUNT_SHOW_PEER_INVITATIONS] = src.AccountSettings?.ShowPeerInvitations.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_ACCOUNT_SHOW_SCHEDULED_TASKS] = src.AccountSettings?.ShowScheduledTasks.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_ACCOUNT_SHOW_RUNNING_TASKS] = src.AccountSettings?.ShowRunningTasks.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_ACCOUNT_SHOW_EMAIL_ROUTES] = src.AccountSettings?.ShowEmailRoutes.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_ACCOUNT_SHOW_AUDIT_LOG] = src.AccountSettings?.ShowAuditLog.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_ACCOUNT_SHOW_TELRIVAN] = src.AccountSettings?.ShowTelrivan.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_ACCOUNT_SHOW_DOMAINS] = src.AccountSettings?.ShowDomains.ToString(CultureInfo.InvariantCulture),

                    [UserSettings.WIDGET_ACCOUNT_INFORMATION_SHOW_ACCOUNT_DATA] = src.AccountInformationSettings?.ShowAccountData.ToString(CultureInfo.InvariantCulture),

                    [UserSettings.WIDGET_TICKETS_TOP_CUSTOMERS_PAGE_SIZE] = src.TicketSettings?.TopCustomersPageSize.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_TICKETS_TOP_TICKETS_BY_TYPE_PAGE_SIZE] = src.TicketSettings?.TopTicketsByTypePageSize.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_TICKETS_REFRESH_TIME] = src.TicketSettings?.RefreshTime.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_TICKETS_REFRESH_TIME_CUSTOMERS] = src.TicketSettings?.RefreshTimeCustomers.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_SERVICE_WATCH_FOLLOW_UP_THRESHOLD] = src.ServiceWatchSettings?.FollowUpThreshold.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_SERVICE_WATCH_OLD_TICKET_AGE_DAYS] = src.ServiceWatchSettings?.OldTicketAgeDays.ToString(CultureInfo.InvariantCulture),

                    [UserSettings.WIDGET_GRID_SETTINGS_12] = src.GridTemplate12,
                    [UserSettings.WIDGET_GRID_SETTINGS_24] = src.GridTemplate24,

                    [UserSettings.WIDGET_DISPLAY_ACCOUNT_INFORMATION] = src.DisplaySettings?.AccountInformation.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DISPLAY_ACCOUNTS] = src.DisplaySettings?.Accounts.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DISPLAY_ACCOUNT] = src.DisplaySettings?.Account.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DISPLAY_HOSTING_SPACES] = src.DisplaySettings?.HostingSpaces.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DISPLAY_TOP_CUSTOMERS_BY_TICKETS] = src.DisplaySettings?.TopCustomersByTickets.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DISPLAY_TICKETS] = src.DisplaySettings?.Tickets.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DISPLAY_MICROSOFT_LINKS] = src.DisplaySettings?.MicrosoftLinks.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DISPLAY_TOP_TICKETS_BY_TYPE] = src.DisplaySettings?.TopTicketsbyType.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DISPLAY_SLA] = src.DisplaySettings?.Sla.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DISPLAY_EMPLOYEES] = src.DisplaySettings?.Employees.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DISPLAY_EMPLOYEES_TIMECARD] = src.DisplaySettings?.EmployeesTimecard.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DISPLAY_DOCUMENTATION] = src.DisplaySettings?.Documentation.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DISPLAY_SMILE_BACK] = src.DisplaySettings?.SmileBack.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DISPLAY_HYPERV] = src.DisplaySettings?.HyperV.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DISPLAY_ORGANIZATIONS] = src.DisplaySettings?.Organizations.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DISPLAY_SCHEDULED_TASKS] = src.DisplaySettings?.ScheduledTasks.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DISPLAY_WEB] = src.DisplaySettings?.Web.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DISPLAY_DATABASES] = src.DisplaySettings?.Databases.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DISPLAY_MAIL] = src.DisplaySettings?.Mail.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DISPLAY_DOMAINS] = src.DisplaySettings?.Domains.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DISPLAY_ONBOARDING] = src.DisplaySettings?.OnBoarding.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DISPLAY_SENTIMENT_GRADING] = src.DisplaySettings?.SentimentGrading.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DISPLAY_SERVICE_WATCH] = src.DisplaySettings?.ServiceWatch.ToString(CultureInfo.InvariantCulture),

                    [UserSettings.WIDGET_DOCUMENTATION_SHOW_ASSETS] = src.DocumentationSettings?.ShowAssets.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DOCUMENTATION_SHOW_AUTHORIZER_SETTINGS] = src.DocumentationSettings?.ShowAuthorizerSettings.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DOCUMENTATION_SHOW_CERTIFICATES] = src.DocumentationSettings?.ShowCertificates.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DOCUMENTATION_SHOW_NOTES] = src.DocumentationSettings?.ShowNotes.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DOCUMENTATION_SHOW_PHOTOS] = src.DocumentationSettings?.ShowPhotos.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DOCUMENTATION_SHOW_PASSWORDS] = src.DocumentationSettings?.ShowPasswords.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DOCUMENTATION_SHOW_PAM] = src.DocumentationSettings?.ShowPAM.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DOCUMENTATION_SHOW_PAM_HISTORY] = src.DocumentationSettings?.ShowPAMHistory.ToString(CultureInfo.InvariantCulture),

                    [UserSettings.WIDGET_SMILE_BACK_SHOW_NET_CSAT_SCORE] = src.SmileBackSettings?.ShowNetScore.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_SMILE_BACK_SHOW_REVIEWS] = src.SmileBackSettings?.ShowReviews.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_SMILE_BACK_SHOW_SURVEY_RESPONSE_RATE] = src.SmileBackSettings?.ShowResponseRate.ToString(CultureInfo.InvariantCulture),

                    [UserSettings.WIDGET_HYPER_V_SHOW_VPS] = src.HyperVSettings?.ShowVPS.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_HYPER_V_SHOW_RAM] = src.HyperVSettings?.ShowRAM.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_HYPER_V_SHOW_HDD] = src.HyperVSettings?.ShowHDD.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_HYPER_V_SHOW_CPU] = src.HyperVSettings?.ShowCPU.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_HYPER_V_SHOW_VIRTUAL_MACHINES] = src.HyperVSettings?.ShowVirtualMachines.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_HYPER_V_SHOW_VIRTUAL_NETWORK] = src.HyperVSettings?.ShowVirtualNetwork.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_HYPER_V_SHOW_AUDIT_LOGS] = src.HyperVSettings?.ShowAuditLogs.ToString(CultureInfo.InvariantCulture),

                    [UserSettings.WIDGET_SCHEDULED_TASKS_TOTAL] = src.ScheduledTasksSettings?.ShowTotal.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_SCHEDULED_TASKS_FAILED] = src.ScheduledTasksSettings?.ShowFailed.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_SCHEDULED_TASKS_RUNNING] = src.ScheduledTasksSettings?.ShowRunning.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_SCHEDULED_TASKS_COMPLETED] = src.ScheduledTasksSettings?.ShowCompleted.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_SCHEDULED_TASKS_DIAGRAM] = src.ScheduledTasksSettings?.ShowDiagram.ToString(CultureInfo.InvariantCulture),

                    [UserSettings.WIDGET_WEB_SHOW_WEBSITES] = src.WebSettings?.ShowWebsites.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_WEB_SHOW_IP_ADDRESSES] = src.WebSettings?.ShowIPAddresses.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_WEB_SHOW_FTP_ACCOUNTS] = src.WebSettings?.ShowFTPAccounts.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_WEB_SHOW_FILE_MANAGER] = src.WebSettings?.ShowFileManager.ToString(CultureInfo.InvariantCulture),

                    [UserSettings.WIDGET_DATABASES_SHOW_SQL_SERVER] = src.DatabasesSettings?.ShowSqlServer.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DATABASES_SHOW_SQL_SERVER_LINUX] = src.DatabasesSettings?.ShowMsSqlServerLinux.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DATABASES_SHOW_MY_SQL] = src.DatabasesSettings?.ShowMySql.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DATABASES_SHOW_MY_SQL_LINUX] = src.DatabasesSettings?.ShowMySqlLinux.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DATABASES_SHOW_ODBC_DSNS] = src.DatabasesSettings?.ShowODBCDSNs.ToString(CultureInfo.InvariantCulture),

                    [UserSettings.WIDGET_MAIL_SHOW_ACCOUNTS] = src.MailSettings?.ShowAccounts.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_MAIL_SHOW_MAIL_ALIASES] = src.MailSettings?.ShowMailAliases.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_MAIL_SHOW_GROUPS] = src.MailSettings?.ShowGroups.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_MAIL_SHOW_LISTS] = src.MailSettings?.ShowLists.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_MAIL_SHOW_DOMAINS] = src.MailSettings?.ShowDomains.ToString(CultureInfo.InvariantCulture),

                    [UserSettings.WIDGET_DOMAINS_SHOW_DOMAINS] = src.DomainsSettings?.ShowDomains.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DOMAINS_SHOW_SUB_DOMAINS] = src.DomainsSettings?.ShowSubDomains.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DOMAINS_SHOW_EXPIRING_DOMAINS] = src.DomainsSettings?.ShowExpiringDomains.ToString(CultureInfo.InvariantCulture),
                    [UserSettings.WIDGET_DOMAINS_SHOW_DOMAINS_WITH_INVALID_DNS] = src.DomainsSettings?.ShowDomainsWithInvalidDns.ToString(CultureInfo.InvariantCulture),
                };
            // Returns the newly built instance, which is not shared with src or with earlier
            // calls, so the caller can change or persist it freely. The local variable only holds
            // the initializer's result. Returning the initializer expression directly would behave
            // the same way.
            return tmp;
        }
    }
}
