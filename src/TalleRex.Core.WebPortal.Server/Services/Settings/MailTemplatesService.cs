/*
 * Builds the grouped list of mail-template edit links for a selected user and, in its async path,
 * adds per-template flags to each link. GetMailTemplates calls ConstructTemplates, whose twelve
 * group builders return hard-coded items. Each item pairs a localized label with a link from
 * GetSettingsLink, and that link embeds the template's settings name as a query parameter;
 * invisible groups and items are then dropped. GetMailTemplatesAsync reads that name back out of
 * each link with ExtractSettingsName. It uses the name as the join key for server customisation
 * status, the two static name sets and a server query for password-protected attachment templates.
 */
using TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.MailTemplate;

namespace TalleRex.Core.WebPortal.Server.Services.Settings
{
    /// <summary>
    /// The only per-instance state is the injected proxy provider. The two name sets are static and
    /// are only read after type initialization. Every group and item object is created fresh on
    /// each call, so a caller can change the returned objects without affecting later calls.
    /// </summary>
    public class MailTemplatesService : IScopedService
    {
        /// <summary>
        /// Used only by GetMailTemplatesAsync, for its two queries on the Users proxy. The
        /// synchronous methods never dereference it.
        /// </summary>
        private readonly IProxyProvider _proxyProvider;

        /// <summary>
        /// Templates that produce a document attachment (xlsx/xps/zip).
        /// Only these templates offer the "Protect with password" toggle.
        /// </summary>
        private static readonly HashSet<string> AttachmentTemplates = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "AccountStatementLetter",
            "AzureConsumedReportLetter",
	        "AzureBudgetWarningLetter",
	        "AzureBudgetExceedLetter",
            "AzureAggregatedConsumptionReportLetter",
            "AzureBackupReportLetter",
            "SettingsBackupReportEmailTemplate",
            "WinAgentLogs",
            "CloudFilesCheckupReportLetter",
            "OrganizationCloudFilesCheckupReportLetter",
            "CloudFoldersOverageReportLetter",
            "CustomersQuotasReportLetter",
            "DevicesMissingUpdatesLetter",
            "DevicesReportLetter",
            "DexScoreReport",
            "RdsUsersReportLetter",
            "WordpressReportLetter",
            "EmsComplianceReportLetter",
            "EmsComplianceReportLetterCustomerLevel",
            "InactiveUserAdminNotificationLetter",
            "InactiveUserNotificationLetter",
            "MissingO365UserAdminNotificationLetter",
            "MissingO365UserNotificationLetter",
            "OrganizationMaxPasswordAgeReportTaskLetter",
            "PasswordNeverExpiresUsersReportTaskLetter",
            "PasswordChangesPandingReportLetter",
            "OrganizationPasswordChangesPandingReportLetter",
            "SolvitiaProgramReportLetter",
            "SolvitiaReportNotCompliantAccountsLetter",
            "ScheduledTasksReportDefaultTemplate",
            "SharePointOnlinePermReportLetter",
            "GuestUsersReportSuccessNotificationLetter",
            "SecurityGroupsReportSuccessNotificationLetter",
            "WindowsAgentReportDefaultTemplate",
            "AzureAppsReportLetter",
	        "SettingsEcommerceEmailTemplatePaymentSuccess",
	        "SettingsEcommerceEmailTemplatePaymentFailed",
            "SettingsEcommerceEmailTemplatePackageSuspended",
            "SettingsEcommerceEmailTemplateInvoices",
            "MSCloudAgreementAcceptedLetter",
            "ExchangeDistributionListsReportLetter",
	        "ExchangeOnlineDistributionListsReportLetter",
	        "ExchangeOnlineMesgReportLetter",
	        "OrganizationUsersReportSummaryLetter",
	        "MailboxesSpaceReportLetter",
            "MailboxesSpaceReportCustomerLetter",
            "ConnectWiseSyncTaskLetter",
	        "DevicesLocalUsersLetter",
            "GoogleDomainSharedContactsSyncTaskLetter",
            "GoogleDomainSharedContactsSyncTaskLetterCustomerLevel",
            "GlobalQuarantineReportLetter",
            "GlobalQuarantineReportLetterCustomerLevel",
            "EmptyDistributionListsLetter",
            "EmptyDistributionListsLetterCustomerLevel",
            "EmptyDistributionListsLetterGroupManagerLevel",
            "ServiceDeskConnectWiseSyncTaskLetter",
            "ServiceDeskConnectWiseSyncTaskLetterCustomerLevel",
            "UnifiedAuditLogReportLetter",
            "UnifiedAuditLogReportLetterCustomerLevel",
            "CheckWebSitePointersLetter",
            "GenerateMissingManagers",
            "HostedSoluitonReportSummaryLetter",
            "UnprotectedDomainsReportLetter",
            "LocationsIPAddressesReportLetter",
            "ConnectorAuthHealthMonitorLetter",
            "AzureGdapAdminRelationshipsChecking",
            "RemoveUsersArchivesLetter",
            "UltiProSyncTaskLetter",
            "O365SubscriptionsExpirationReportLetter",
            "MailboxAccountsMaintenanceLetter",
            "AzureAdvisorRecommendationsLetter",
            "OrphanedAdUsersLetter",
        };

        /// <summary>
        /// Templates that can carry an SMS body.
        /// Only these templates offer the SMS Body textarea.
        /// </summary>
        private static readonly HashSet<string> SmsCapableTemplates = new HashSet<string>(StringComparer.OrdinalIgnoreCase)
        {
            "PasswordReminderLetter",
            "PeerTwoFactorCodeLetter",
            "OrganizationUserPasswordRequestLetter",
            "UserPasswordResetLetter",
            "UserPasswordResetPincodeLetter",
            "UserPasswordResetReminderLetter",
            "UserPeerPasswordResetLetter",
            "PAMRequestCreationConfirmLetter",
            "UserVerificationLetter",
            "UserVerificationPinCodeLetter",
        };

        /// <summary>
        /// Public and static, so it can be called without an instance, and GetMailTemplatesAsync
        /// uses it for its own attachment flag. A null name short-circuits to false before the set
        /// is consulted. Matching ignores case, so "WinAgentLogs" and "winagentlogs" both return
        /// true. A name absent from AttachmentTemplates, such as
        /// "FtpInactivityReportDefaultTemplate", returns false.
        /// </summary>
        public static bool SendsAttachment(string? settingsName)
            => settingsName != null && AttachmentTemplates.Contains(settingsName);

        /// <summary>
        /// Only GetMailTemplatesAsync dereferences the stored provider, so the synchronous list and
        /// global-link methods work regardless of what was passed here.
        /// </summary>
        public MailTemplatesService(IProxyProvider proxyProvider) => _proxyProvider = proxyProvider;

        /// <summary>
        /// Synchronous, no server calls — composes the mail-template list.
        /// </summary>
        public IEnumerable<SettingsMailTemplateGroupUi> GetMailTemplates(int selectedUserId)
        {
            // ConstructTemplates builds every group and item from scratch on each call, with
            // localized names and with links that embed this user id.
            IEnumerable<SettingsMailTemplateGroupUi> groups = ConstructTemplates(selectedUserId);
            // ToArray turns the filter into a fixed snapshot. The caller and GetMailTemplatesAsync
            // can then enumerate it more than once without the visibility predicate running again,
            // and they always see the same group objects that the loop below changes.
            groups = groups.Where(x => x.IsVisible).ToArray();
            // Item filtering changes each surviving group in place. Groups removed by the previous
            // step are not visited, but they are no longer reachable from the result.
            foreach (SettingsMailTemplateGroupUi group in groups)
            {
                // Replaces the group's item list with a new list holding only visible items, in
                // their original order. A group whose items are all hidden still stays in the
                // result with an empty list, because the group filter has already run.
                group.MailTemplateItems = group.MailTemplateItems.Where(x => x.IsVisible).ToList();
            }

            // The array is returned typed as IEnumerable. Repeated enumeration yields the same
            // objects, which GetMailTemplatesAsync relies on when it sets flags in several passes.
            return groups;
        }

        /// <summary>
        /// Async variant that additionally fetches each template's customisation
        /// status (subject / html / text / sms) and merges the flags onto the matching UI rows.
        /// It also flags SMS-capable templates, templates that send an attachment and
        /// attachment templates whose document is password-protected.
        /// </summary>
        public async Task<IEnumerable<SettingsMailTemplateGroupUi>> GetMailTemplatesAsync(int userId)
        {
            // Starts from the filtered synchronous result. All later steps set flags on these same
            // item objects, so hidden items are never annotated and never sent to the server.
            IEnumerable<SettingsMailTemplateGroupUi> groups = GetMailTemplates(userId);

            // One server round trip fetches customisation status for all of this user's templates,
            // instead of one call per row.
            MailTemplateCustomisationStatus[]? customisations = await _proxyProvider.Users.GetMailTemplatesCustomisationStatusAsync(userId);
            // Null and empty arrays both skip the merge. Items then keep the customised flags they
            // were constructed with, while the SMS and attachment flags below are still computed.
            // Status names must be unique ignoring case: ToDictionary throws if two entries differ
            // only in casing, such as "DexScoreReport" and "dexscorereport".
            if (customisations is { Length: > 0 })
            {
                // Match case-insensitively — URLs may carry a different casing than the
                // stored template names even though both refer to the same template.
                Dictionary<string, MailTemplateCustomisationStatus> byName = customisations
                    .ToDictionary(s => s.Name!, s => s, StringComparer.OrdinalIgnoreCase);

                // Each visible row costs one URL parse and at most one dictionary lookup. The
                // nesting of groups does not affect the outcome.
                foreach (SettingsMailTemplateGroupUi group in groups)
                {
                    // Rows are matched independently by name. A template listed in two groups,
                    // such as RemoveUsersArchivesLetter, therefore gets the same status on both
                    // rows.
                    foreach (SettingsMailTemplateItemUi item in group.MailTemplateItems)
                    {
                        // Recovers the template name from the edit link built by GetSettingsLink.
                        // A link without a settingsName parameter yields null.
                        string? settingsName = ExtractSettingsName(item.Url);
                        // The null check comes first because Dictionary.TryGetValue throws on a
                        // null key. A name with no status entry leaves that row's customised flags
                        // as constructed.
                        if (settingsName != null && byName.TryGetValue(settingsName, out MailTemplateCustomisationStatus? status))
                        {
                            // All four flags are copied together, so a matched row mirrors the
                            // server's status exactly, including false values.
                            item.IsSubjectCustomised = status.IsSubjectCustomised;
                            item.IsHtmlCustomised = status.IsHtmlCustomised;
                            item.IsTextCustomised = status.IsTextCustomised;
                            item.IsSmsCustomised = status.IsSmsCustomised;
                        }
                    }
                }
            }

            // Flags computed from the template's settings name.
            List<(SettingsMailTemplateItemUi Item, string SettingsName)> attachmentItems = new();
            // This second pass runs whether or not customisation data arrived. Apart from
            // preparing the protection query, it depends only on the static name sets.
            foreach (SettingsMailTemplateGroupUi group in groups)
            {
                // Links are parsed again here instead of reusing results from the first pass,
                // because that pass is skipped entirely when no customisation data arrives.
                foreach (SettingsMailTemplateItemUi item in group.MailTemplateItems)
                {
                    string? settingsName = ExtractSettingsName(item.Url);
                    // Rows whose link carries no settings name keep their constructed HasSmsBody
                    // and SendsAttachment values and never reach the protection query.
                    if (settingsName != null)
                    {
                        // Only membership in SmsCapableTemplates decides this; server data plays
                        // no part. For example, PasswordReminderLetter in the account group gets
                        // true, while PeerPasswordChangedLetter in the same group gets false.
                        item.HasSmsBody = SmsCapableTemplates.Contains(settingsName);
                        // Goes through the public static helper, so this flag and any direct
                        // SendsAttachment(name) check always give the same answer for the same
                        // name.
                        item.SendsAttachment = SendsAttachment(settingsName);
                        // The value just assigned decides whether this row also needs the server's
                        // protection status.
                        if (item.SendsAttachment)
                        {
                            // Keeps the parsed name with the item, so the protection pass needs no
                            // further URL parsing. A template shown in several rows adds one entry
                            // per row.
                            attachmentItems.Add((item, settingsName));
                        }
                    }
                }
            }

            // When no visible row sends an attachment, the second server call is skipped and no
            // row is assigned an IsDocumentProtected value.
            if (attachmentItems.Count > 0)
            {
                // Collapses repeated names before the server call. RemoveUsersArchivesLetter
                // appears in both the account and organization groups, so it yields two entries in
                // attachmentItems but one in attachmentNames. Both rows later read the same answer
                // from protectedSet. Distinct ignores case, matching the comparer used for the
                // static sets.
                string[] attachmentNames = attachmentItems
                    .Select(x => x.SettingsName)
                    .Distinct(StringComparer.OrdinalIgnoreCase)
                    .ToArray();

                // Asks only about the attachment templates visible to this user. The reply is read
                // as the names, among those sent, whose document is password-protected.
                string[]? protectedNames = await _proxyProvider.Users.GetProtectedMailTemplatesAsync(userId, attachmentNames);
                // A null reply is treated as an empty list, so every attachment row then gets
                // IsDocumentProtected false. The set ignores case, so a name returned in different
                // casing still matches its row.
                HashSet<string> protectedSet = new HashSet<string>(protectedNames ?? Array.Empty<string>(), StringComparer.OrdinalIgnoreCase);

                // Walks every collected row, including repeats of the same template, so each row
                // of a repeated template receives the flag.
                foreach ((SettingsMailTemplateItemUi item, string settingsName) in attachmentItems)
                {
                    // Every attachment row gets an explicit true or false here. Rows that do not
                    // send attachments are never assigned this flag.
                    item.IsDocumentProtected = protectedSet.Contains(settingsName);
                }
            }

            // Returns the same group objects produced by GetMailTemplates, now carrying the merged
            // flags.
            return groups;
        }

        /// <summary>
        /// 'AccountStatementLetter' from a URL such as
        /// '/settings/users/edit-settings/<id>?settingsName=AccountStatementLetter&amp;…'.
        /// </summary>
        private static string? ExtractSettingsName(string? url)
        {
            // Null or empty links yield null, which both passes in GetMailTemplatesAsync treat as
            // "no template name" and skip.
            if (string.IsNullOrEmpty(url))
                return null;

            // The search ignores case and scans the whole string, so the key is found whatever
            // casing the link uses.
            int idx = url.IndexOf("settingsName=", StringComparison.OrdinalIgnoreCase);
            // A link without the parameter has no name. GetSettingsLink produces such links when
            // given a blank settings name.
            if (idx < 0)
                return null;

            // Skips the 13 characters of "settingsName=" to reach the first character of the
            // value. For "?settingsName=DexScoreReport&tab=2", idx is 1 and start is 14.
            int start = idx + "settingsName=".Length;
            // The search for '&' begins at the value's start, so ampersands earlier in the URL
            // cannot cut the value short. In the example above the '&' is at index 28.
            int end = url.IndexOf('&', start);
            // Returns url[14..28], which is "DexScoreReport", for the example. With no later '&'
            // the value runs to the end of the string. The text is returned exactly as it appears
            // in the link, without percent-decoding, so lookups compare the raw query value.
            return end < 0 ? url[start..] : url[start..end];
        }

        /// <summary>
        /// Builds the single link to the shared CSS editor. It targets a different control from the
        /// template rows and is kept outside the groups, so GetMailTemplatesAsync never sets flags
        /// on it.
        /// </summary>
        public SettingsMailTemplateItemUi GetMailTemplatesGlobalCssSettings(int selectedUserId)
        {
            // A new item on each call, with only Name and Url set, so every other property keeps
            // its default. The settings name GlobalMailTemplateCSS is in neither static set.
            SettingsMailTemplateItemUi item = new()
            {
                Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkGlobalMailTemplateCSS", null),
                Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettingsTemplateCss, "GlobalMailTemplateCSS", selectedUserId),
            };

            // Returned directly; no visibility filtering applies to it, unlike the rows returned
            // by GetMailTemplates.
            return item;
        }

        /// <summary>
        /// Follows the CSS link's pattern for the shared footer. It also uses its own control and
        /// is never annotated by GetMailTemplatesAsync.
        /// </summary>
        public SettingsMailTemplateItemUi GetMailTemplatesGlobalFooterSettings(int selectedUserId)
        {
            // The settings name GlobalMailTemplateFooter appears in neither the SMS set nor the
            // attachment set.
            SettingsMailTemplateItemUi item = new()
            {
                Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkGlobalMailTemplateFooter", null),
                Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettingsTemplateFooter, "GlobalMailTemplateFooter", selectedUserId),
            };

            // The caller receives a fresh object each time, so changing it has no effect on later
            // calls.
            return item;
        }

        /// <summary>
        /// Assembles the full, unfiltered catalogue. Visibility is applied afterwards by
        /// GetMailTemplates.
        /// </summary>
        private IEnumerable<SettingsMailTemplateGroupUi> ConstructTemplates(int selectedUserId)
        {
            // Group order here becomes the order of the result, since neither filter in
            // GetMailTemplates reorders anything. Every builder receives true, so each group's
            // IsVisible is true and all twelve survive the group filter; passing false to a
            // builder is how a whole group would be dropped.
            List<SettingsMailTemplateGroupUi> groups = new()
            {
                CreateCheckInOutTemplatesGroup(true, selectedUserId),
                CreateAccountTemplateGroup(true, selectedUserId),
                CreateAzureTemplatesGroup(true, selectedUserId),
                CreateOrganizationTemplatesGroup(true, selectedUserId),
                ReportTemplatesGroup(true, selectedUserId),
                CreateVpsTemplatesGroup(true, selectedUserId),
                CreateWebTemplatesGroup(true, selectedUserId),
                CreateEcommeceTemplatesGroup(true, selectedUserId),
                CreateSettingsTemplatesGroup(true, selectedUserId),
                CreateDocumentationTemplatesGroup(true, selectedUserId),
                CreateAutomationIntegrationGroup(true, selectedUserId),
                CreateSkillsetUpdateRequestGroup(true, selectedUserId),
            };

            // Returned as a List typed as IEnumerable. GetMailTemplates copies the visible groups
            // into a new array and does not change this list.
            return groups;
        }

        /// <summary>
        /// Builds the check-in/out group: check-in and check-out notices, change-request approvals,
        /// Pto approvals, overtime approvals, timesheet lock reminders and missed-checkout
        /// summaries. None of its settings names is in the SMS or attachment set, so
        /// GetMailTemplatesAsync sets both flags to false on all its rows.
        /// </summary>
        private SettingsMailTemplateGroupUi CreateCheckInOutTemplatesGroup(bool isVisible, int selectedUserId)
        {
            // The isVisible argument becomes the group's IsVisible, which is the only input to the
            // group filter in GetMailTemplates. No row here sets its own IsVisible, so each row
            // keeps the item type's default.
            SettingsMailTemplateGroupUi group = new()
            {
                Name = LocalizationHelper.Localize<MailTemplatesService>(this, "secCheckInOutTemplates", null),
                IsVisible = isVisible,
                MailTemplateItems = new List<SettingsMailTemplateItemUi>()
                {
                    // user check in/out
                    new SettingsMailTemplateItemUi
                    {
                        // Several rows pair a label key with a differently named settings name.
                        // For example, lnkBulkChangeRequestApprovalEmail opens
                        // BulkChangeRequestApprovalEmailForAuthorizer, and
                        // lnkPtoApprovalRequestNotification opens PtoRequestApprovalNotification.
                        // Flags and server status are matched on the settings name, not the label
                        // key.
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkUserCheckedIn", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "UserCheckedIn", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkUserCheckedOut", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "UserCheckedOut", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDailyChangeRequestApprovalEmail", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DailyChangeRequestApprovalEmail", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDailyChangeRequestApprovalEmailForUser", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DailyChangeRequestApprovalEmailForUser", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDailyChangeRequestApprovalEmailForAuthorizer", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DailyChangeRequestApprovalEmailForAuthorizer", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkBulkChangeRequestApprovalEmail", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "BulkChangeRequestApprovalEmailForAuthorizer", selectedUserId),
                    },

                    // User Productivity
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkPtoApprovalRequestNotification", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "PtoRequestApprovalNotification", selectedUserId),
                    },
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkPtoApprovalRequestNotificationForUser", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "PtoRequestApprovalNotificationForUser", selectedUserId),
					},
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkPtoApprovalRequestNotificationForAuthorizers", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "PtoRequestApprovalNotificationForAuthorizers", selectedUserId),
                    },
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkApprovedPtoDeletedNotification", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "ApprovedPtoDeletedNotification", selectedUserId)
					},
					//Overtime
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkWeeklyOvertimeApprovalRequestNotificationForManager", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "WeeklyOvertimeApprovalRequest", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkWeeklyOvertimeApprovalNotificationSummaryForAuthorizers", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "WeeklyOvertimeApprovalSummary", selectedUserId)
					},
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkBulkWeeklyOvertimeApprovalEmailForAuthorizer", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "BulkWeeklyOvertimeApprovalEmailForAuthorizer", selectedUserId),
                    },
					//Lock Timer
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkTimesheetLockReminderEmployee", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "TimesheetLockReminderEmployee", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkTimesheetLockSummaryWeekly", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "TimesheetLockSummaryWeekly", selectedUserId)
					},
                    new SettingsMailTemplateItemUi
                    {
						//Missed checkout reminder
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkUserCheckOutReminderOver8Hours", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "CheckOutReminderOver8Hours", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
						//No checkout summary
                        Name= LocalizationHelper.Localize<MailTemplatesService>(this, "lnkNoCheckoutSummaryOverNHours", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "NoCheckoutSummaryOverNHours", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
						//Users Not Checked In By HH:MM
                        Name=LocalizationHelper.Localize<MailTemplatesService>(this, "lnkUsersNotCheckedInReportTemplate", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "UsersNotCheckedInReport", selectedUserId)
                    }
					 
				}
            };
            // The item list keeps the order written above, which is also its order in the filtered
            // result.
            return group;
        }

        /// <summary>
        /// Builds the account group: account and self-signup letters, password and peer notices,
        /// login alerts, package and peer invitation letters, and several sync, archive and
        /// maintenance task letters.
        /// </summary>
        private SettingsMailTemplateGroupUi CreateAccountTemplateGroup(bool isVisible, int selectedUserId)
        {
            // The group label comes from the localized key secAccount, resolved on every call, so
            // the label follows the current localization rather than being cached.
            SettingsMailTemplateGroupUi group = new()
            {
                Name = LocalizationHelper.Localize<MailTemplatesService>(this, "secAccount", null),
                IsVisible = isVisible,
                MailTemplateItems = new List<SettingsMailTemplateItemUi>()
                {
                    // account letter
                    new SettingsMailTemplateItemUi
                    {
                        // Rows whose settings name is in SmsCapableTemplates are
                        // PasswordReminderLetter, PeerTwoFactorCodeLetter and
                        // UserPeerPasswordResetLetter. Rows in AttachmentTemplates are
                        // UltiProSyncTaskLetter, RemoveUsersArchivesLetter and
                        // MailboxAccountsMaintenanceLetter. This first row's label key
                        // lnkAccountLetter opens AccountSummaryLetter.
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAccountLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AccountSummaryLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAccountSelfCreatedLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AccountSelfCreatedLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAccountSelfCreatedApproveLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AccountSelfCreatedApproveLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAccountSelfCreatedInviteLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AccountSelfCreatedInviteLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAccountSelfCreatedRejectionLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AccountSelfCreatedRejectionLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkPasswordReminder", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "PasswordReminderLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkPeerVerificationCode", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "PeerTwoFactorCodeLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkPeerPasswordChanged", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "PeerPasswordChangedLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkPeerPasswordExpiration", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "PeerPasswordExpirationLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkWebDevLoginSuccessMessageLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "WebDevLoginSuccessMessage", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkWebDevLoginFailMessageLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "WebDevLoginFailMessage", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkManyUsenamesLoginFail", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "ManyUsernamesLoginFailMessage", selectedUserId),
                    },
                    // new packages
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkPackageLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "PackageSummaryLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkPeerAccountCreated", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "PeerInvitationLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkPeerPasswordResetLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "UserPeerPasswordResetLetter", selectedUserId),
                    },

					//MailChimp
					new SettingsMailTemplateItemUi()
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkMailchimpSyncReportTemplate", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "MailChimpSyncReportLetter", selectedUserId),
                    },
					//UlitiPro

					new SettingsMailTemplateItemUi()
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnlUltiProSyncReportTemplate", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "UltiProSyncTaskLetter", selectedUserId),
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkRemoveUsersArchivesLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "RemoveUsersArchivesLetter", selectedUserId),
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkMailboxAccountsMaintenanceTaskLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "MailboxAccountsMaintenanceLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkConnectWiseAzureSearchTaskLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "ConnectWiseAzureSearchSyncTaskLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkCustomerSnapshotReport", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "CustomerSnapshotDefaultTemplate", selectedUserId)
					}
				}
            };

            // RemoveUsersArchivesLetter also appears in the organization group. Both rows resolve
            // to the same template name, so they receive identical customisation status, flags and
            // protection answers.
            return group;
        }


        /// <summary>
        /// Builds the Azure group: consumption, budget and limit letters, plus domain service,
        /// sync, cloud agreement, partner, admin relationship and app consent letters. No settings
        /// name here is SMS-capable. Exactly ten are attachment templates:
        /// AzureConsumedReportLetter, AzureAggregatedConsumptionReportLetter,
        /// AzureBudgetWarningLetter, AzureBudgetExceedLetter, MSCloudAgreementAcceptedLetter,
        /// AzureGdapAdminRelationshipsChecking, AzureAppsReportLetter,
        /// AzureAdvisorRecommendationsLetter, O365SubscriptionsExpirationReportLetter and
        /// SharePointOnlinePermReportLetter.
        /// </summary>
        private SettingsMailTemplateGroupUi CreateAzureTemplatesGroup(bool isVisible, int selectedUserId)
        {
            // Group label key is secAzure. Like the other builders, it returns a brand-new group
            // and item list on each call.
            SettingsMailTemplateGroupUi group = new()
            {
                Name = LocalizationHelper.Localize<MailTemplatesService>(this, "secAzure", null),
                IsVisible = isVisible,
                MailTemplateItems = new List<SettingsMailTemplateItemUi>()
                {
                    // Azure consumed
                    new SettingsMailTemplateItemUi
                    {
                        // Similar names do not share flags. MSCloudAgreementAcceptedLetter sends
                        // an attachment, but MSCloudAgreementLetter and
                        // MSCloudAgreementReportLetter do not. AzureAppsReportLetter does, while
                        // AzureAppsExpirationReportLetter does not. A new attachment template
                        // needs its exact settings name added to AttachmentTemplates as well as a
                        // row here.
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAzureConsumedReport", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AzureConsumedReportLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAzureAggregatedConsumedReport", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AzureAggregatedConsumptionReportLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnlAzurePlanUtilizationUpdate", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AzurePlanUtilizationRecordsUpdateLetter", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAzureBudgetWarningLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AzureBudgetWarningLetter", selectedUserId),
                    },
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAzureBudgetExceedLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AzureBudgetExceedLetter", selectedUserId),
					},

					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAzureSystemwideLimitWarningLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AzureSystemwideLimitWarningLetter", selectedUserId)
					},

					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkM365BackupProtectionAlertLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "M365BackupProtectionAlertLetter", selectedUserId)
					},

					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAzureDomainServiceLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AzureDomainServiceCreateNotificationLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAzureDomainServiceRemoveLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AzureDomainServiceRemoveNotificationLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAzureADSyncLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AADSyncTaskLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAzureAlertRulesSyncLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AzureAlertRulesSyncTaskLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAzureTransitionToAzurePlanLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AzureTransitionToAzurePlanLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkCloudAgreementLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "MSCloudAgreementLetter", selectedUserId)
					},
                    new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lncCloudAgreementAcceptedLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "MSCloudAgreementAcceptedLetter", selectedUserId)
					},
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkCloudAgreementsReport", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "MSCloudAgreementReportLetter", selectedUserId)
                    },
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkRemoveExpiredAzureGuestsUsers", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AzureRemoveExpiredGuestUsersLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkImportNewCommerceOffersLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "ImportNewCommerceOffersLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkRemoveCustomersPartnerRelationshipLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "RemoveCustomersPartnerRelationshipLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkChangeAzureSubscriptionFriendlyName", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AzureChangeSubscriptionFriendlyNameLetter", selectedUserId)
					},
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAzurePlanSuspendAfterCancel", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AzurePlanSuspendAfterCancelLetter", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkMosO365CredentialsRegenerate", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "MosO365CredentialsRegenerateLetter", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkGdapAdminRelationshipsChecking", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AzureGdapAdminRelationshipsChecking", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkGdapAdminRelationshipsInvitation", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AdminRelationshipInvitationLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAzureAppsReport", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AzureAppsReportLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAdvisorRecommendationsReport", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AzureAdvisorRecommendationsLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkPartnerInvitationLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "PartnerInvitationLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkO365SubscriptionsExpirationReportLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "O365SubscriptionsExpirationReportLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi 
					{ 
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkSharePointOnlinePermReportLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SharePointOnlinePermReportLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAzureAppsExpirationReport", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AzureAppsExpirationReportLetter", selectedUserId)
					},
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAzureAppConsentApprovalRequestLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AzureAppConsentApprovalRequestLetter", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAzureAppConsentApprovedLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AzureAppConsentApprovedLetter", selectedUserId)
                    }
				}
            };

            // Rows stay in the written order. Items whose settings name is not in a static set
            // still get explicit false values for HasSmsBody and SendsAttachment in
            // GetMailTemplatesAsync.
            return group;
        }

        /// <summary>
        /// Builds the organization group, the largest one, with user, mailbox, password, license,
        /// device, distribution list, audit, sync and verification letters. Six rows are
        /// SMS-capable: UserPasswordResetLetter, UserPasswordResetReminderLetter,
        /// UserPasswordResetPincodeLetter, OrganizationUserPasswordRequestLetter,
        /// UserVerificationLetter and UserVerificationPinCodeLetter. Many report and task rows are
        /// attachment templates.
        /// </summary>
        private SettingsMailTemplateGroupUi CreateOrganizationTemplatesGroup(bool isVisible, int selectedUserId)
        {
            // Group label key secOganization is used exactly as written; changing its spelling
            // here changes which localized text is looked up.
            SettingsMailTemplateGroupUi group = new()
            {
                Name = LocalizationHelper.Localize<MailTemplatesService>(this, "secOganization", null),
                IsVisible = isVisible,
                MailTemplateItems = new List<SettingsMailTemplateItemUi>()
                {
                    new SettingsMailTemplateItemUi
                    {
                        // Attachment membership has to be checked name by name.
                        // OrganizationUsersReportSummaryLetter is in AttachmentTemplates but
                        // OrganizationUserSummaryLetter is not.
                        // SharePointOnlineStorageReportLetter and
                        // ActiveUserRolesComplianceReportLetter are not either, so those rows get
                        // SendsAttachment false and no protection query.
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkMaxPasswordAgeReport", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "OrganizationMaxPasswordAgeReportTaskLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkPasswordNeverExpiresReport", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "PasswordNeverExpiresUsersReportTaskLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkExchangeMailboxSetup", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "ExchangeMailboxSetupLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkRdsSetupLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "RDSSetupLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkRdsUsersReportLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "RdsUsersReportLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkHostedSolutionReport", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "HostedSoluitonReportSummaryLetter", selectedUserId),
                    },

                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkOrganizationUserSummaryLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "OrganizationUserSummaryLetter", selectedUserId),
                    },
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkOrganizationUsersReport", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "OrganizationUsersReportSummaryLetter", selectedUserId),
					},
					new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDistributionListsReport", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "ExchangeDistributionListsReportLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkOnlineDistributionListsReport", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "ExchangeOnlineDistributionListsReportLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkOnlineMesgReport", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "ExchangeOnlineMesgReportLetter", selectedUserId),
                    },

                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkUserPasswordExpirationLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "UserPasswordExpirationLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkOrganizationUserPasswordResetLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "UserPasswordResetLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkPasswordResetReminder", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "UserPasswordResetReminderLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkPasswordChangesPendingLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "PasswordChangesPandingReportLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkCustomerPasswordChangesPendingLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "OrganizationPasswordChangesPandingReportLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkOrganizationUserPasswordResetPincodeLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "UserPasswordResetPincodeLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkOrganizationUserPasswordRequestLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "OrganizationUserPasswordRequestLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkOrganizationUserPasswordChangeLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "OrganizationUserPasswordChangeNotificationLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkInactiveUserNotificationLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "InactiveUserNotificationLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkInactiveUserAdminNotificationLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "InactiveUserAdminNotificationLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkMissingO365UserNotificationLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "MissingO365UserNotificationLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkMissingO365UserAdminNotificationLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "MissingO365UserAdminNotificationLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkNewO365User", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "O365UserNotificationLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAADUsersImportLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AADUsersImportLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkSyncUsersWithO365", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SyncUsersWithO365Letter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkChangeO365Licenses", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "ChangeOffice365Licenses", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAssignO365License", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AssignOffice365License", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkChangeO365ServicePlans", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "ChangeO365ServicePlansLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkMigrateToNewCommerce", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "NewCommerceMigrationTaskLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkCreateAccountSuccessNotificationLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "CreateUserSuccessLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkCreateAccountFailNotificationLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "CreateUserFinishedWithErrorsLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDeleteAccountSuccessNotificationLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DeleteAccountSuccessMessage", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDeleteAccountFailNotificationLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DeleteAccountFailMessage", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAccountRestoreResultMessage", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AccountRestoreResultMessage", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDeleteMailboxSuccessNotificationLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DeleteMailboxSuccessMessage", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDeleteMailboxFailNotificationLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DeleteMailboxFailMessage", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAddNewOneDriveAccountLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AssignNewOneDriveOwner", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkMailboxArchiveResultMessage", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "MailboxArchiveResultMessage", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkPstEDiscoverySearchResultLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "PstEDiscoverySearchResultLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkBackupReportEmailTemplate", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SettingsBackupReportEmailTemplate", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAzureBackupReportEmailTemplate", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AzureBackupReportLetter", selectedUserId)
					},
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkCloudFoldersOverageReportTemplate", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "CloudFoldersOverageReportLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkCloudFilesCheckupReportTemplate", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "CloudFilesCheckupReportLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkCustomerCloudFilesCheckupReportTemplate", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "OrganizationCloudFilesCheckupReportLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDevicesMissingUpdatesReportTemplate", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DevicesMissingUpdatesLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDevicesReportTemplate", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DevicesReportLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDexScoreReport", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DexScoreReport", selectedUserId),
					},
					new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkWinAgentLogs", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "WinAgentLogs", selectedUserId),
                    },
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkSolvitiaProgramReport", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SolvitiaProgramReportLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkSolvitiaReportNotCompliantAccounts", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SolvitiaReportNotCompliantAccountsLetter", selectedUserId)
					},
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkRemoveArchives", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "RemoveUsersArchivesLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkCreatePersonalFolder", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "CreatePersonalFolder", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkMailboxesSpaceReport", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "MailboxesSpaceReportLetter", selectedUserId),
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkSharePointOnlineStorageReport", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SharePointOnlineStorageReportLetter", selectedUserId),
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkConnectorAuthHealthMonitor", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "ConnectorAuthHealthMonitorLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkMailboxesSpaceReportCustomer", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "MailboxesSpaceReportCustomerLetter", selectedUserId)
					},
                    new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkGenerateMissingManagers", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "GenerateMissingManagers", selectedUserId)
					},
                    new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkRepairCloudFolders", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "RepairCloudFoldersLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkRepairOneDriveShortcuts", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "RepairOneDriveShortcutsLetter", selectedUserId)
					},
                    new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkActiveUserRolesComplianceReport", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "ActiveUserRolesComplianceReportLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkEmsComplianceReport", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "EmsComplianceReportLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkEmsComplianceReportCustomerLevel", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "EmsComplianceReportLetterCustomerLevel", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkUserMfaNotConfiguredWarning", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "UserMfaNotConfiguredWarningLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkSpacesAddonsChangesNotification", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SpaceAddonsHistoryNotificationLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkEmptyDistributionListsLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "EmptyDistributionListsLetter", selectedUserId)
					},
                    new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkEmptyDistributionListsLetterCustomerLevel", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "EmptyDistributionListsLetterCustomerLevel", selectedUserId)
					},
                    new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkEmptyDistributionListsLetterGroupManagerLevel", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "EmptyDistributionListsLetterGroupManagerLevel", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAddManagerAsMemberLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AddManagerAsMemberOfEmptyGroupLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDevicesLocalUsersLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DevicesLocalUsersLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkFaultSetFolderPermissionsLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "FaultSetFolderPermissionsLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkUnifiedAuditLogReportLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "UnifiedAuditLogReportLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkUnifiedAuditLogReportLetterCustomerLevel", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "UnifiedAuditLogReportLetterCustomerLevel", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkSetLocationForMultipleUsersCompleteLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SetLocationForMultipleUsersCompleteLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkEnableMailboxArchiveCompleteLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "EnableMailboxArchiveCompleteLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkGoogleDomainSharedContactsSyncTaskLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "GoogleDomainSharedContactsSyncTaskLetter", selectedUserId)
					},
                    new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkGoogleDomainSharedContactsSyncTaskLetterCustomerLevel", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "GoogleDomainSharedContactsSyncTaskLetterCustomerLevel", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkConnectWiseSyncTaskLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "ConnectWiseSyncTaskLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkGlobalQuarantineReportLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "GlobalQuarantineReportLetter", selectedUserId)
					},
                    new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkGlobalQuarantineReportLetterCustomerLevel", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "GlobalQuarantineReportLetterCustomerLevel", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkServiceDeskConnectWiseSyncTaskLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "ServiceDeskConnectWiseSyncTaskLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkServiceDeskConnectWiseSyncTaskLetterCustomerLevel", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "ServiceDeskConnectWiseSyncTaskLetterCustomerLevel", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkOrphanedAdUsersLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "OrphanedAdUsersLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAssignGlobalAdminNotificationLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AssignGlobalAdminNotificationLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDeviceAppsUpdateReport", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DeviceAppsRebootNotificationDefaultTemplate", selectedUserId)
					},
                    new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkSecurityGroupsReportSuccessNotificationLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SecurityGroupsReportSuccessNotificationLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkSecurityGroupsReportFailedNotificationLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SecurityGroupsReportFailedNotificationLetter", selectedUserId)
					},
                    new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkImplementDisableUserOptionsLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "ImplementDisableUserOptionsLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkOrganizationUserVerificationLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "UserVerificationLetter", selectedUserId),
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkOrganizationUserVerificationPinCodeLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "UserVerificationPinCodeLetter", selectedUserId),
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkOrganizationUserVerificationNotificationLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "UserVerificationNotificationLetter", selectedUserId),
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkGuestUsersReportSuccessNotificationLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "GuestUsersReportSuccessNotificationLetter", selectedUserId)
					}

				}
            };

            // Returns a fresh group. RemoveUsersArchivesLetter here shares its template with the
            // account group row.
            return group;
        }

        /// <summary>
        /// Builds the reports group. All four of its settings names, CustomersQuotasReportLetter,
        /// UnprotectedDomainsReportLetter, LocationsIPAddressesReportLetter and
        /// WindowsAgentReportDefaultTemplate, are in AttachmentTemplates. Every row here therefore
        /// gets SendsAttachment true and is included in the protection query when visible.
        /// </summary>
        private SettingsMailTemplateGroupUi ReportTemplatesGroup(bool isVisible, int selectedUserId)
        {
            // Group label key is secReports. The group is still built through the same IsVisible
            // path as the others.
            SettingsMailTemplateGroupUi group = new()
            {
                Name = LocalizationHelper.Localize<MailTemplatesService>(this, "secReports", null),
                IsVisible = isVisible,
                MailTemplateItems = new List<SettingsMailTemplateItemUi>()
                {
                    new SettingsMailTemplateItemUi
                    {
                        // None of these four names is SMS-capable, so HasSmsBody is false on every
                        // row of this group.
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkSendCustomersQuotasReportTemplate", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "CustomersQuotasReportLetter", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkUnprotectedDomainsReportTemplate", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "UnprotectedDomainsReportLetter", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkLocationsIPAddressesReportTemplate", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "LocationsIPAddressesReportLetter", selectedUserId)
					},
                    new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkWindowsAgentPolicyReport", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "WindowsAgentReportDefaultTemplate", selectedUserId)
					}
				}
            };

            // Rows stay in the written order shown above.
            return group;
        }

        /// <summary>
        /// Builds the VPS group, which holds a single row, VpsSummaryLetter. That name is in
        /// neither static set.
        /// </summary>
        private SettingsMailTemplateGroupUi CreateVpsTemplatesGroup(bool isVisible, int selectedUserId)
        {
            // Group label key is secVPS. The group stays in the result even with a single row, as
            // long as isVisible is true.
            SettingsMailTemplateGroupUi group = new()
            {
                Name = LocalizationHelper.Localize<MailTemplatesService>(this, "secVPS", null),
                IsVisible = isVisible,
                MailTemplateItems = new List<SettingsMailTemplateItemUi>()
                {
                    new SettingsMailTemplateItemUi
                    {
                        // Label key lnkVpsSummaryLetter opens the VpsSummaryLetter template.
                        // GetMailTemplatesAsync sets both of this row's static flags to false.
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkVpsSummaryLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "VpsSummaryLetter", selectedUserId),
                    }
				}
            };

            // Returns a fresh one-row group.
            return group;
        }

        /// <summary>
        /// Builds the web group: domain expiry and renewal letters, certificate renewal notices,
        /// site checks, site and Wordpress install results, and several default report templates.
        /// Only CheckWebSitePointersLetter, WordpressReportLetter and
        /// ScheduledTasksReportDefaultTemplate are attachment templates.
        /// FtpInactivityReportDefaultTemplate and DeviceConnectionAlertsDefaultTemplate are not,
        /// and no row is SMS-capable.
        /// </summary>
        private SettingsMailTemplateGroupUi CreateWebTemplatesGroup(bool isVisible, int selectedUserId)
        {
            // Group label key is secWeb. One row further down uses the label key
            // CheckWebSitePointers without the lnk prefix, and it is looked up as written.
            SettingsMailTemplateGroupUi group = new()
            {
                Name = LocalizationHelper.Localize<MailTemplatesService>(this, "secWeb", null),
                IsVisible = isVisible,
                MailTemplateItems = new List<SettingsMailTemplateItemUi>()
                {
                    new SettingsMailTemplateItemUi
                    {
                        // InstallWordpressSuccessLetter is opened by two rows in this group,
                        // labelled lnkInstallWebsiteSuccessLetter and
                        // lnkInstallWordpressSuccessLetter. Both rows carry the same settings
                        // name, so they always receive identical status and flags.
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDomainExpirationLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DomainExpirationLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDomainExpirationLetterCustomerLevel", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DomainExpirationLetterCustomerLevel", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDomainExpiringNotificationDisabledLetterCustomerLevel", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DomainExpiringNotificationDisabledLetterCustomerLevel", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDomainEnableAutoRenewLetterCustomerLevel", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DomainEnableAutoRenewLetterCustomerLevel", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDomainDisableNotifyLetterCustomerLevel", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DomainDisableNotifyLetterCustomerLevel", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDomainLookupLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DomainLookupLetter", selectedUserId),
                    },
                    new SettingsMailTemplateItemUi
                    {
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkLetsEncryptRenewalNotificationLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "LetsEncryptRenewalNotificationLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkLetsEncryptRenewalAdminNotificationLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "LetsEncryptRenewalAdminNotificationLetter", selectedUserId)
					},

                    new SettingsMailTemplateItemUi
					{
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "CheckWebSitePointers", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "CheckWebSitePointersLetter", selectedUserId)
					},
                    new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkCheckWebSiteAvailability", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "CheckWebSiteAvailabilityLetter", selectedUserId)
					},					
                    new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkInstallWebsiteSuccessLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "InstallWordpressSuccessLetter", selectedUserId),
					},					
                    new SettingsMailTemplateItemUi
					{                        
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkInstalllWebsiteFailLette", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AddSiteFailAdminLetter", selectedUserId)
					}, 
                    new SettingsMailTemplateItemUi
					{                        
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAddSiteSuccessAdminLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AddSiteSuccessAdminLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkInstallWordpressSuccessLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "InstallWordpressSuccessLetter", selectedUserId)
					},

					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkInstallWordpressFailLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "InstallWordpressFailLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkInstallWordpressSuccessAdminLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "InstallWordpressSuccessAdminLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkInstallWordpressFailAdminLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "InstallWordpressFailAdminLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkWordpressReportTemplate", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "WordpressReportLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkFtpInactivityReport", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "FtpInactivityReportDefaultTemplate", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkScheduledTasksReport", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "ScheduledTasksReportDefaultTemplate", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDeviceConnectionAlerts", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DeviceConnectionAlertsDefaultTemplate", selectedUserId)
					}
				}
            };

            // Rows keep their written order, including both rows for the repeated template.
            return group;
        }

        /// <summary>
        /// Builds the e-commerce group: payment, suspension, charge, invoice, credit limit,
        /// subscription, addon and term letters, plus the account statement. Five rows are
        /// attachment templates: SettingsEcommerceEmailTemplatePaymentSuccess,
        /// SettingsEcommerceEmailTemplatePaymentFailed,
        /// SettingsEcommerceEmailTemplatePackageSuspended, SettingsEcommerceEmailTemplateInvoices
        /// and AccountStatementLetter.
        /// </summary>
        private SettingsMailTemplateGroupUi CreateEcommeceTemplatesGroup(bool isVisible, int selectedUserId)
        {
            // Group label key is secEcommerce. No row in this group is SMS-capable.
            SettingsMailTemplateGroupUi group = new()
            {
                Name = LocalizationHelper.Localize<MailTemplatesService>(this, "secEcommerce", null),
                IsVisible = isVisible,
                MailTemplateItems = new List<SettingsMailTemplateItemUi>()
                {
                    new SettingsMailTemplateItemUi
                    {
                        // SettingsEcommerceEmailTemplateFailedCharges,
                        // SettingsEcommerceEmailTemplateCreditLimitExceed and
                        // SettingsEcommerceEmailTemplateAllSuspended are not in
                        // AttachmentTemplates despite sharing the prefix. Their rows get
                        // SendsAttachment false.
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkPaymentSuccess", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SettingsEcommerceEmailTemplatePaymentSuccess", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkPaymentFailed", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SettingsEcommerceEmailTemplatePaymentFailed", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkPackageSuspended", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SettingsEcommerceEmailTemplatePackageSuspended", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkFailedCharges", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SettingsEcommerceEmailTemplateFailedCharges", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkInvoices", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SettingsEcommerceEmailTemplateInvoices", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkCreditLimitExceed", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SettingsEcommerceEmailTemplateCreditLimitExceed", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkSubscriptionsSuspended", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SettingsEcommerceEmailTemplateAllSuspended", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkNewSubscription", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "EcommerceSubscriptionAddedLetter", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkNewAddon", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "EcommerceAddonAddedLetter", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkSubscriptionCancelled", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "EcommerceSubscriptionCancelledLetter", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkSubscriptionTermChanged", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "EcommerceTermChangedLetter", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAccountStatement", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AccountStatementLetter", selectedUserId)
                    }
                }
            };

            // Rows stay in the written order, with AccountStatementLetter last.
            return group;
        }

        /// <summary>
        /// Builds the settings group with maintenance-mode entry and exit letters and the database
        /// migration failure notice. None of these names is in either static set.
        /// </summary>
        private SettingsMailTemplateGroupUi CreateSettingsTemplatesGroup(bool isVisible, int selectedUserId)
        {
            // The group label uses the key lnkSettings, unlike most other groups, whose keys start
            // with sec.
            SettingsMailTemplateGroupUi group = new()
            {
                Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkSettings", null),
                IsVisible = isVisible,
				MailTemplateItems = new List<SettingsMailTemplateItemUi>()
				{
					new SettingsMailTemplateItemUi
					{
						// Label keys are spelled Maintaince, while the settings names are spelled
						// Maintenance. Only the settings name is used for matching.
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkSettingsSystemGoesIntoMaintainceMode", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SettingsSystemGoesIntoMaintenanceModeLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkSettingsSystemGoesOutMaintainceMode", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SettingsSystemGoesOutMaintenanceModeLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDbMigrationFailedNotification", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DbMigrationFailedNotificationLetter", selectedUserId)
					}
				}
            };

            // Returns a fresh three-row group.
            return group;
        }

        /// <summary>
        /// Builds the documentation group: item-view requests and approvals, access pins, expiring
        /// certificate notices, password list and access notices, privileged access requests and
        /// replies, and asset disposition updates. PAMRequestCreationConfirmLetter is its only
        /// SMS-capable row, and none of its rows is an attachment template.
        /// </summary>
        private SettingsMailTemplateGroupUi CreateDocumentationTemplatesGroup(bool isVisible, int selectedUserId)
        {
            // Group label key is lnkDocumentations.
            SettingsMailTemplateGroupUi group = new()
            {
                Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDocumentations", null),
                IsVisible = isVisible,
                MailTemplateItems = new List<SettingsMailTemplateItemUi>()
                {
                    new SettingsMailTemplateItemUi
                    {
                        // Label keys and settings names differ in places. For example,
                        // lnkDocPasswordsListView opens DocumentationsPasswordsListViewLetter and
                        // lnkDocumentationAssetDispositionUpdateReport opens
                        // AssetDispositionUpdateReport.
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkRequestForItemView", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "RequestForItemViewLetter", selectedUserId)
                    },
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDocRequestItemAccessPinLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DocRequestItemAccessPinLetter", selectedUserId)
					},
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkApprovedRequestForItemView", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "ApprovedRequestForItemViewLetter", selectedUserId)
                    },
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkExpiringCerts", null),
                       Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "ExpiringCertificatesNotificationLetter", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDocPasswordsListView", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DocumentationsPasswordsListViewLetter", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkPrivilegedAccessRequestLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "PrivilegedAccessRequestLetter", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkPamRequestCreationConfirmLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "PAMRequestCreationConfirmLetter", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkPrivilegedAccessRequestReplyLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "PrivilegedAccessRequestReplyLetter", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkPAMRequestReviewedAuthorizerLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "PAMRequestReviewedAuthorizerLetter", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDocumentationPasswordAccessNotificationLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "DocumentationPasswordAccessNotificationLetter", selectedUserId)
                    },
                    new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkDocumentationAssetDispositionUpdateReport", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AssetDispositionUpdateReport", selectedUserId)
                    },
                }
            };

            // Returns a fresh group; its row order is the written order.
            return group;
        }

        /// <summary>
        /// Builds the automation and integration group with active-user request, decision and
        /// outcome notices and the new team member activation notice. None of these names is in
        /// either static set.
        /// </summary>
        private SettingsMailTemplateGroupUi CreateAutomationIntegrationGroup(bool isVisible, int selectedUserId)
        {
            // Group label key is lnkAutomationIntegration.
            SettingsMailTemplateGroupUi group = new()
            {
                Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkAutomationIntegration", null),
                IsVisible = isVisible,
                MailTemplateItems = new List<SettingsMailTemplateItemUi>()
                {
                    new SettingsMailTemplateItemUi
					{
						// Settings names here carry an Automation prefix that the label keys lack.
						// For example, lnkActiveUserRequestNotificationLetter opens
						// AutomationActiveUserRequestNotificationLetter.
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkActiveUserRequestNotificationLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AutomationActiveUserRequestNotificationLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkActiveUserRequestDecisionNotificationLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AutomationActiveUserRequestDecisionNotificationLetter", selectedUserId)
					},
					new SettingsMailTemplateItemUi
					{
						Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkActiveUserRequestOutcomeNotificationLetter", null),
						Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "AutomationActiveUserRequestOutcomeNotificationLetter", selectedUserId)
					},
                    new SettingsMailTemplateItemUi
                    {
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkNewTeamMemberActivationNoticeLetter", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "NewTeamMemberActivationNoticeLetter", selectedUserId)
                    }
				}
            };

            // Returns a fresh group in the written row order.
            return group;
        }

        /// <summary>
        /// Builds the skillset update request group: invitations, authorizer notifications and
        /// approval status, peer decisions and the overdue self-assessment report. No row is in
        /// either static set.
        /// </summary>
        private SettingsMailTemplateGroupUi CreateSkillsetUpdateRequestGroup(bool isVisible, int selectedUserId)
        {
            // Group label key is secSkillsetUpdateRequestTemplates. Each of its settings names
            // ends in Letter, unlike its label keys.
            SettingsMailTemplateGroupUi group = new()
            {
                Name = LocalizationHelper.Localize<MailTemplatesService>(this, "secSkillsetUpdateRequestTemplates", null),
                IsVisible = isVisible,
                MailTemplateItems = new List<SettingsMailTemplateItemUi>()
                {
                    new SettingsMailTemplateItemUi
                    {
                        // Every row opens its editor through the same EditSettings control as the
                        // other groups' rows.
                        Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkSkillsetUpdateRequestInvitation", null),
                        Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SkillsetUpdateRequestInvitationLetter", selectedUserId)
                    },
				    new SettingsMailTemplateItemUi
				    {
					   Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkSkillsetUpdateRequestNotificationForAuthorizers", null),
					   Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SkillsetUpdateRequestNotificationForAuthorizersLetter", selectedUserId)
				    },
				    new SettingsMailTemplateItemUi
				    {
					   Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkSkillsetUpdateRequestApprovalStatusForAuthorizers", null),
					   Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SkillsetUpdateRequestApprovalStatusForAuthorizersLetter", selectedUserId)
				    },
				    new SettingsMailTemplateItemUi
				    {
					   Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkSkillsetUpdateRequestDecisionForPeer", null),
					   Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SkillsetUpdateRequestDecisionForPeerLetter", selectedUserId)
				    },
				    new SettingsMailTemplateItemUi
				    {
					   Name = LocalizationHelper.Localize<MailTemplatesService>(this, "lnkSkillsetSelfAssessmentOverdueReport", null),
					   Url = GetSettingsLink(Control.UserAccountMailTemplateSettings_EditSettings, "SkillsetSelfAssessmentOverdueReportLetter", selectedUserId)
				    }
			    }
            };

            // This group comes last in ConstructTemplates and so ends the returned list.
            return group;
        }




        /// <summary>
        /// Builds the edit link for a mail template.
        /// </summary>
        /// <param name="control"></param>
        /// <param name="settingsName"></param>
        /// <param name="selectedUserId"></param>
        /// <returns></returns>
        private static string GetSettingsLink(Control control, string settingsName, int selectedUserId)
        {
            // A fresh parameter collection is created for each link, so no query parameters carry
            // over between rows.
            QueryParams parameters = new();

            // Blank or whitespace names add no parameter, and ExtractSettingsName then returns
            // null for such a link, leaving the row unflagged in GetMailTemplatesAsync. Every call
            // in this class passes a non-blank literal.
            if (!string.IsNullOrWhiteSpace(settingsName))
            {
                // Flag and status matching in GetMailTemplatesAsync depends on this key appearing
                // as "settingsName=" in the finished URL, because that is the text
                // ExtractSettingsName searches for.
                parameters.Add(QueryParam.UserAccountMailTemplateSettings_SettingsName, settingsName);
            }

            // The control chooses which editor page the link targets, the user id is passed
            // alongside it, and the two remaining arguments are null.
            string result = UrlInfo.BuildUrl(control, selectedUserId, null, null, parameters);

            // Returned unchanged and stored as the item's Url. It is the only place a row keeps
            // its template name.
            return result;
        }

    }
}
