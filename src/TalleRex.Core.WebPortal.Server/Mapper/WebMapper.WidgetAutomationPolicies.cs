/*
 * Converts between the flat string store `UserSettings`, which is read and written through its
 * indexer by key constant, and the typed UI objects for dashboard widgets, the user automation
 * integration policy, ticket priorities and the account profile policy. On the read side, each UI
 * property comes from one key, parsed into a bool, an int or a JSON object, with a fixed default
 * when the stored text is missing. On the write side, `ToUserSettings` builds a new store holding
 * only the six policy keys that `ToUserAutomationIntegrationPolicyUi` reads back. The methods are
 * static and share no state. Where a method checks its input, a null source gives a null result.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Newtonsoft.Json;
using TalleRex.EnterpriseServer.Base.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.Bot;
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    /// <summary>
    /// Mapperly generated mapping class for TalleRex EnterpriseServer Base and WebPortal Dto Settings.
    /// </summary>
    public static partial class WebMapper
    {
        /// <summary>
        /// Builds the widget dashboard object in two steps: the local `Construct` reads every
        /// widget key, and the result is then handed to `FillWidgetSettingsUiCore`. Stored text
        /// that is missing or empty is replaced by a default rather than rejected. A user who has
        /// never saved widget settings therefore gets every display and option flag set to true,
        /// page sizes of 5, refresh times of 60, a follow-up threshold of 3 and an old-ticket age
        /// of 14.
        /// </summary>
        public static WidgetSettingsUi ToWidgetSettingsUi(UserSettings source)
        {
            // Returning early keeps `Construct` from indexing into a null source, so callers get
            // null rather than an object filled with defaults.
            if (source == null)
            {
                return null;
            }

            // `Construct` must run first so that the object passed on below already holds every
            // value read from source.
            var target = Construct(source);
            FillWidgetSettingsUiCore(source, target);
            return target;

            // Display flags use `GetParsedDisplaySettingValue`, where null or "" give true and any
            // other text goes through `bool.TryParse`. So "false" gives false, "TRUE" gives true,
            // and "yes" or "  " give false. Option flags use `GetValue`, where null, "" or
            // whitespace give true and any other text goes to `bool.Parse`, so it must spell true
            // or false in any letter case. Numeric fields use their default only for null or "".
            // Otherwise the text goes to `int.Parse` with no range check, so "10" gives 10 and
            // "-1" gives -1, and each numeric key is read twice.
            WidgetSettingsUi Construct(UserSettings src) => new()
            {
                GridTemplate12 = src[UserSettings.WIDGET_GRID_SETTINGS_12],
                GridTemplate24 = src[UserSettings.WIDGET_GRID_SETTINGS_24],
                DisplaySettings = new DisplaySettingsUi { AccountInformation = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_ACCOUNT_INFORMATION]),
                                                          Accounts = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_ACCOUNTS]),
                                                          Account = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_ACCOUNT]),
                                                          HostingSpaces = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_HOSTING_SPACES]),
                                                          TopCustomersByTickets = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_TOP_CUSTOMERS_BY_TICKETS]),
                                                          Tickets = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_TICKETS]),
                                                          MicrosoftLinks = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_MICROSOFT_LINKS]),
                                                          TopTicketsbyType = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_TOP_TICKETS_BY_TYPE]),
                                                          Sla = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_SLA]),
                                                          Employees = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_EMPLOYEES]),
                                                          EmployeesTimecard = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_EMPLOYEES_TIMECARD]),
                                                          Documentation = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_DOCUMENTATION]),
                                                          SmileBack = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_SMILE_BACK]),
                                                          HyperV = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_HYPERV]),
                                                          Organizations = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_ORGANIZATIONS]),
                                                          ScheduledTasks = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_SCHEDULED_TASKS]),
                                                          Web = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_WEB]),
                                                          Databases = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_DATABASES]),
                                                          Mail = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_MAIL]),
                                                          Domains = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_DOMAINS]),
                                                          OnBoarding = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_ONBOARDING]),
                                                          SentimentGrading = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_SENTIMENT_GRADING]),
                                                          ServiceWatch = GetParsedDisplaySettingValue(src[UserSettings.WIDGET_DISPLAY_SERVICE_WATCH]) },
                AccountsSettings = new AccountsSettingsUi { ShowNumberOfAccounts = GetValue(src[UserSettings.WIDGET_ACCOUNTS_SHOW_NUMBER_OF_ACCOUNTS]),
                                                            ShowActiveStatus = GetValue(src[UserSettings.WIDGET_ACCOUNTS_SHOW_ACTIVE_STATUS]),
                                                            ShowSuspendedStatus = GetValue(src[UserSettings.WIDGET_ACCOUNTS_SHOW_SUSPENDED_STATUS]),
                                                            ShowCancelledStatus = GetValue(src[UserSettings.WIDGET_ACCOUNTS_SHOW_CANCELLED_STATUS]),
                                                            ShowCustomerRole = GetValue(src[UserSettings.WIDGET_ACCOUNTS_SHOW_CUSTOMER_ROLE]),
                                                            ShowResellerRole = GetValue(src[UserSettings.WIDGET_ACCOUNTS_SHOW_RESELLER_ROLE]),
                                                            ShowOptionsByType = GetValue(src[UserSettings.WIDGET_ACCOUNTS_SHOW_BY_TYPE_OPTIONS])},
                AccountSettings = new AccountSettingsUi { ShowSubscriptions = GetValue(src[UserSettings.WIDGET_ACCOUNT_SHOW_SUBSCRIPTIONS]),
                                                          ShowHostingSpaces = GetValue(src[UserSettings.WIDGET_ACCOUNT_SHOW_HOSTING_SPACES]),
                                                          ShowSpaceStatistics = GetValue(src[UserSettings.WIDGET_ACCOUNT_SHOW_SPACE_STATISTICS]),
                                                          ShowSpaceAddons = GetValue(src[UserSettings.WIDGET_ACCOUNT_SHOW_SPACE_ADDONS]),
                                                          ShowPeers = GetValue(src[UserSettings.WIDGET_ACCOUNT_SHOW_PEERS]),
                                                          ShowPeerRoles = GetValue(src[UserSettings.WIDGET_ACCOUNT_SHOW_PEER_ROLES]),
                                                          ShowPeerInvitations = GetValue(src[UserSettings.WIDGET_ACCOUNT_SHOW_PEER_INVITATIONS]),
                                                          ShowScheduledTasks = GetValue(src[UserSettings.WIDGET_ACCOUNT_SHOW_SCHEDULED_TASKS]),
                                                          ShowRunningTasks = GetValue(src[UserSettings.WIDGET_ACCOUNT_SHOW_RUNNING_TASKS]),
                                                          ShowEmailRoutes = GetValue(src[UserSettings.WIDGET_ACCOUNT_SHOW_EMAIL_ROUTES]),
                                                          ShowAuditLog = GetValue(src[UserSettings.WIDGET_ACCOUNT_SHOW_AUDIT_LOG]),
                                                          ShowTelrivan = GetValue(src[UserSettings.WIDGET_ACCOUNT_SHOW_TELRIVAN]),
                                                          ShowDomains = GetValue(src[UserSettings.WIDGET_ACCOUNT_SHOW_DOMAINS])},
                TicketSettings = new TicketSettingsUi { TopTicketsByTypePageSize = string.IsNullOrEmpty(src[UserSettings.WIDGET_TICKETS_TOP_TICKETS_BY_TYPE_PAGE_SIZE]) ? 5 : int.Parse(src[UserSettings.WIDGET_TICKETS_TOP_TICKETS_BY_TYPE_PAGE_SIZE]),
                                                        TopCustomersPageSize = string.IsNullOrEmpty(src[UserSettings.WIDGET_TICKETS_TOP_CUSTOMERS_PAGE_SIZE]) ? 5 : int.Parse(src[UserSettings.WIDGET_TICKETS_TOP_CUSTOMERS_PAGE_SIZE]),
                                                        RefreshTime = string.IsNullOrEmpty(src[UserSettings.WIDGET_TICKETS_REFRESH_TIME]) ? 60 : int.Parse(src[UserSettings.WIDGET_TICKETS_REFRESH_TIME]),
                                                        RefreshTimeCustomers = string.IsNullOrEmpty(src[UserSettings.WIDGET_TICKETS_REFRESH_TIME_CUSTOMERS]) ? 60 : int.Parse(src[UserSettings.WIDGET_TICKETS_REFRESH_TIME_CUSTOMERS]) },
                ServiceWatchSettings = new ServiceWatchSettingsUi { FollowUpThreshold = string.IsNullOrEmpty(src[UserSettings.WIDGET_SERVICE_WATCH_FOLLOW_UP_THRESHOLD]) ? 3 : int.Parse(src[UserSettings.WIDGET_SERVICE_WATCH_FOLLOW_UP_THRESHOLD]),
                                                                    OldTicketAgeDays = string.IsNullOrEmpty(src[UserSettings.WIDGET_SERVICE_WATCH_OLD_TICKET_AGE_DAYS]) ? 14 : int.Parse(src[UserSettings.WIDGET_SERVICE_WATCH_OLD_TICKET_AGE_DAYS])},
                AccountInformationSettings = new AccountInformationSettingsUi { ShowAccountData = GetValue(src[UserSettings.WIDGET_ACCOUNT_INFORMATION_SHOW_ACCOUNT_DATA]) },
                DocumentationSettings = new DocumentationSettingsUi { ShowAssets = GetValue(src[UserSettings.WIDGET_DOCUMENTATION_SHOW_ASSETS]),
                                                                      ShowAuthorizerSettings = GetValue(src[UserSettings.WIDGET_DOCUMENTATION_SHOW_AUTHORIZER_SETTINGS]),
                                                                      ShowCertificates = GetValue(src[UserSettings.WIDGET_DOCUMENTATION_SHOW_CERTIFICATES]),
                                                                      ShowNotes = GetValue(src[UserSettings.WIDGET_DOCUMENTATION_SHOW_NOTES]),
                                                                      ShowPhotos = GetValue(src[UserSettings.WIDGET_DOCUMENTATION_SHOW_PHOTOS]),
                                                                      ShowPasswords = GetValue(src[UserSettings.WIDGET_DOCUMENTATION_SHOW_PASSWORDS]),
                                                                      ShowPAM = GetValue(src[UserSettings.WIDGET_DOCUMENTATION_SHOW_PAM]),
                                                                      ShowPAMHistory = GetValue(src[UserSettings.WIDGET_DOCUMENTATION_SHOW_PAM_HISTORY])},
                SmileBackSettings = new SmileBackSettingsUi { ShowNetScore = GetValue(src[UserSettings.WIDGET_SMILE_BACK_SHOW_NET_CSAT_SCORE]),
                                                              ShowReviews = GetValue(src[UserSettings.WIDGET_SMILE_BACK_SHOW_REVIEWS]),
                                                              ShowResponseRate = GetValue(src[UserSettings.WIDGET_SMILE_BACK_SHOW_SURVEY_RESPONSE_RATE]) },
                HyperVSettings = new HyperVSettingsUi { ShowVPS = GetValue(src[UserSettings.WIDGET_HYPER_V_SHOW_VPS]),
                                                        ShowRAM = GetValue(src[UserSettings.WIDGET_HYPER_V_SHOW_RAM]),
                                                        ShowHDD = GetValue(src[UserSettings.WIDGET_HYPER_V_SHOW_HDD]),
                                                        ShowCPU = GetValue(src[UserSettings.WIDGET_HYPER_V_SHOW_CPU]),
                                                        ShowVirtualMachines = GetValue(src[UserSettings.WIDGET_HYPER_V_SHOW_VIRTUAL_MACHINES]),
                                                        ShowVirtualNetwork = GetValue(src[UserSettings.WIDGET_HYPER_V_SHOW_VIRTUAL_NETWORK]),
                                                        ShowAuditLogs = GetValue(src[UserSettings.WIDGET_HYPER_V_SHOW_AUDIT_LOGS])},
                ScheduledTasksSettings = new ScheduledTasksSettingsUi { ShowTotal = GetValue(src[UserSettings.WIDGET_SCHEDULED_TASKS_TOTAL]),
                                                                        ShowFailed = GetValue(src[UserSettings.WIDGET_SCHEDULED_TASKS_FAILED]),
                                                                        ShowRunning = GetValue(src[UserSettings.WIDGET_SCHEDULED_TASKS_RUNNING]),
                                                                        ShowCompleted = GetValue(src[UserSettings.WIDGET_SCHEDULED_TASKS_COMPLETED]),
                                                                        ShowDiagram = GetValue(src[UserSettings.WIDGET_SCHEDULED_TASKS_DIAGRAM]) },
                WebSettings = new WebSettingsUi { ShowWebsites = GetValue(src[UserSettings.WIDGET_WEB_SHOW_WEBSITES]),
                                                  ShowIPAddresses = GetValue(src[UserSettings.WIDGET_WEB_SHOW_IP_ADDRESSES]),
                                                  ShowFTPAccounts = GetValue(src[UserSettings.WIDGET_WEB_SHOW_FTP_ACCOUNTS]),
                                                  ShowFileManager = GetValue(src[UserSettings.WIDGET_WEB_SHOW_FILE_MANAGER]) },
                DatabasesSettings = new DatabaseSettingsUi { ShowSqlServer = GetValue(src[UserSettings.WIDGET_DATABASES_SHOW_SQL_SERVER]),
                                                             ShowMsSqlServerLinux = GetValue(src[UserSettings.WIDGET_DATABASES_SHOW_SQL_SERVER_LINUX]),
                                                             ShowMySql = GetValue(src[UserSettings.WIDGET_DATABASES_SHOW_MY_SQL]),
                                                             ShowMySqlLinux = GetValue(src[UserSettings.WIDGET_DATABASES_SHOW_MY_SQL_LINUX]),
                                                             ShowODBCDSNs = GetValue(src[UserSettings.WIDGET_DATABASES_SHOW_ODBC_DSNS])},
                MailSettings = new MailSettingsUi { ShowAccounts = GetValue(src[UserSettings.WIDGET_MAIL_SHOW_ACCOUNTS]),
                                                    ShowMailAliases = GetValue(src[UserSettings.WIDGET_MAIL_SHOW_MAIL_ALIASES]),
                                                    ShowGroups = GetValue(src[UserSettings.WIDGET_MAIL_SHOW_GROUPS]),
                                                    ShowLists = GetValue(src[UserSettings.WIDGET_MAIL_SHOW_LISTS]),
                                                    ShowDomains = GetValue(src[UserSettings.WIDGET_MAIL_SHOW_DOMAINS]) },
                DomainsSettings = new DomainsSettingsUi { ShowDomains = GetValue(src[UserSettings.WIDGET_DOMAINS_SHOW_DOMAINS]),
                                                ShowSubDomains = GetValue(src[UserSettings.WIDGET_DOMAINS_SHOW_SUB_DOMAINS]),
                                                ShowExpiringDomains = GetValue(src[UserSettings.WIDGET_DOMAINS_SHOW_EXPIRING_DOMAINS]),
                                                ShowDomainsWithInvalidDns = GetValue(src[UserSettings.WIDGET_DOMAINS_SHOW_DOMAINS_WITH_INVALID_DNS])},
            };
        }

        /// <summary>
        /// Only allocates the policy object; no property is set here. The `NotNullIfNotNull`
        /// attribute tells nullable analysis that a non-null source yields a non-null result, which
        /// lets the public wrapper use the returned object directly.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        private static UserAutomationIntegrationPolicyUi ToUserAutomationIntegrationPolicyUiCore(UserSettings source)
        {
            // A null source maps to a null policy, which matches the check the public wrapper
            // makes before calling this.
            if (source == null)
            {
                return null;
            }

            var target = new UserAutomationIntegrationPolicyUi();
            return target;
        }
        /// <summary>
        /// Read-side counterpart of `ToUserSettings`: each of the six keys that method writes is
        /// read back here into the matching property. Each assignment is wrapped in its own `Safe`
        /// call, so each key is converted independently of the others.
        /// </summary>
        public static UserAutomationIntegrationPolicyUi ToUserAutomationIntegrationPolicyUi(UserSettings source)
        {
            if (source == null)
            {
                return null;
            }

            // The source is known to be non-null at this point, so the core call returns a fresh
            // instance whose properties are all set by the lines below.
            var target = ToUserAutomationIntegrationPolicyUiCore(source);
            // The stored text is turned into ids by `StringHelper.ToIdsFromString`, and each id
            // goes through `ParseInt` into an array. The same key is written by
            // `StringHelper.ToStringFromIds` in `ToUserSettings`, so the two helpers must agree on
            // the format.
            target.Authorizers = Safe(() => ToArray(StringHelper.ToIdsFromString(source[UserSettings.USER_AUTOMATION_INTEGRATION_POLICY_AUTHORIZERS]), ParseInt));
            // This flag and the three after it are read with `StringHelper.ToBooleanCc` and
            // written with `StringHelper.ToStringCc`. Changing the text form on one side alone
            // would make saved values read back differently.
            target.AutoApproveCreateUser = Safe(() => StringHelper.ToBooleanCc(source[UserSettings.USER_AUTOMATION_INTEGRATION_POLICY_AUTO_APPROVE_CREATE_USER]));
            target.AutoApproveUpdateUser = Safe(() => StringHelper.ToBooleanCc(source[UserSettings.USER_AUTOMATION_INTEGRATION_POLICY_AUTO_APPROVE_UPDATE_USER]));
            target.AutoApproveDisableUser = Safe(() => StringHelper.ToBooleanCc(source[UserSettings.USER_AUTOMATION_INTEGRATION_POLICY_AUTO_APPROVE_DISABLE_USER]));
            target.DisableAutoCreateConnectWiseTicketOnUserRequestApproval = Safe(() => StringHelper.ToBooleanCc(source[UserSettings.USER_AUTOMATION_INTEGRATION_POLICY_DISABLE_AUTO_CREATE_CONNECTWISE_TICKET]));
            // A missing key becomes "", which `JsonConvert.DeserializeObject` turns into null. The
            // stored text "null", which `ToUserSettings` writes when `RequiredFields` is null,
            // also deserializes to null. In both cases the `??` supplies a new default
            // `CreateUserAutomationIntegrationRequiredFieldsUi`, so `RequiredFields` is never left
            // null.
            target.RequiredFields = Safe(() => JsonConvert.DeserializeObject<CreateUserAutomationIntegrationRequiredFieldsUi>(source[UserSettings.USER_AUTOMATION_INTEGRATION_POLICY_REQUIRED_FIELDS] ?? string.Empty) ?? new CreateUserAutomationIntegrationRequiredFieldsUi());
            return target;
        }

        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        private static void FillUserSettingsTypeCore(UserAutomationIntegrationPolicyUi source, UserSettings target)
        {
            if (source == null)
            {
                return;
            }
        }
        /// <summary>
        /// Write-side counterpart of `ToUserAutomationIntegrationPolicyUi`: a null policy gives
        /// null, otherwise a new store is built that holds only the policy keys. Saving it
        /// therefore carries no widget or other user settings with it.
        /// </summary>
        public static UserSettings ToUserSettings(UserAutomationIntegrationPolicyUi source)
        {
            return source == null
                ? null
                : Construct(source);

            // Builds the store first and then passes it to `FillUserSettingsTypeCore`, so that
            // call sees all six keys already set.
            UserSettings Construct(UserAutomationIntegrationPolicyUi src)
            {
                // The object initializer assigns through the indexer, so each of the six keys is
                // set exactly once on a store that starts empty. `Authorizers` and the four flags
                // are written as text by the `StringHelper` methods. `RequiredFields` is stored as
                // a JSON string, and a null value becomes the text "null".
                var target = new UserSettings
                {
                    [UserSettings.USER_AUTOMATION_INTEGRATION_POLICY_AUTHORIZERS] = StringHelper.ToStringFromIds(src.Authorizers),
                    [UserSettings.USER_AUTOMATION_INTEGRATION_POLICY_AUTO_APPROVE_CREATE_USER] = StringHelper.ToStringCc(src.AutoApproveCreateUser),
                    [UserSettings.USER_AUTOMATION_INTEGRATION_POLICY_AUTO_APPROVE_UPDATE_USER] = StringHelper.ToStringCc(src.AutoApproveUpdateUser),
                    [UserSettings.USER_AUTOMATION_INTEGRATION_POLICY_AUTO_APPROVE_DISABLE_USER] = StringHelper.ToStringCc(src.AutoApproveDisableUser),
                    [UserSettings.USER_AUTOMATION_INTEGRATION_POLICY_DISABLE_AUTO_CREATE_CONNECTWISE_TICKET] = StringHelper.ToStringCc(src.DisableAutoCreateConnectWiseTicketOnUserRequestApproval),
                    [UserSettings.USER_AUTOMATION_INTEGRATION_POLICY_REQUIRED_FIELDS] = JsonConvert.SerializeObject(src.RequiredFields),
                };
                FillUserSettingsTypeCore(src, target);
                return target;
            }
        }

        /// <summary>
        /// Maps each of the five UI priority values to the string that `settings.GetTicketPriority`
        /// returns for the matching `TicketPriority`. The result always has exactly five entries,
        /// `Priority1` through `Priority5`. `settings` is used without a null check, so callers
        /// must pass an instance.
        /// </summary>
        public static Dictionary<TicketPriorityDto, string> GetTicketPriorities(UserSettings settings)
        {
            // The keys in this collection initializer must stay distinct, since `Dictionary.Add`
            // throws on a duplicate key. Adding a sixth priority means adding a line to both the
            // `TicketPriorityDto` side and the `TicketPriority` side here.
            return new Dictionary<TicketPriorityDto, string>
            {
                { TicketPriorityDto.Priority1, settings.GetTicketPriority(TicketPriority.Priority1) },
                { TicketPriorityDto.Priority2, settings.GetTicketPriority(TicketPriority.Priority2) },
                { TicketPriorityDto.Priority3, settings.GetTicketPriority(TicketPriority.Priority3) },
                { TicketPriorityDto.Priority4, settings.GetTicketPriority(TicketPriority.Priority4) },
                { TicketPriorityDto.Priority5, settings.GetTicketPriority(TicketPriority.Priority5) }
            };
        }

        // default value = "true"
        private static bool GetValue(string source) => string.IsNullOrWhiteSpace(source) || bool.Parse(source);

        // default value = "true"
        private static bool GetParsedDisplaySettingValue(string source) =>
            string.IsNullOrEmpty(source) || bool.TryParse(source, out var result) && result;
        
        /// <summary>
        /// Only allocates an `AccountProfilePolicyUi`, setting none of its properties, and gives
        /// null for a null source. As above, the `NotNullIfNotNull` attribute lets callers treat
        /// the result as non-null when they pass a non-null source.
        /// </summary>
        [global::System.CodeDom.Compiler.GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull("source")]
        private static AccountProfilePolicyUi ToAccountProfilePolicyUiCore(UserSettings source)
        {
            if (source == null)
            {
                return null;
            }

            // The object keeps whatever defaults `AccountProfilePolicyUi` itself gives its
            // properties, since nothing here reads from source.
            var target = new AccountProfilePolicyUi();
            return target;
        }
    }
}
