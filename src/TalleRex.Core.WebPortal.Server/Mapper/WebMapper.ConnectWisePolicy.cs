/*
 * Builds the settings-screen object for the ConnectWise policy from a per-user key/value store of
 * strings, turning each stored string into the typed value that a form field expects. One static
 * mapper method does all of it. After a null guard it takes a partly filled object from the core
 * mapper, then assigns the remaining properties one group at a time, and nested ticket objects are
 * created on demand. Every read goes through Safe. Absent or unparsable input falls back by type:
 * text becomes an empty string, flags become false, numbers become null, and a few fields get
 * fixed defaults.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.Bot;
using TalleRex.EnterpriseServer.Base.Users;
using System;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Maps the stored ConnectWise policy settings onto a ConnectWisePolicyUi and returns that
        /// same instance. The core mapper runs first, and the statements below then overwrite or
        /// fill its properties in source order. Because each statement reads one key and writes one
        /// property, a field can be added or removed without touching its neighbours. A property
        /// that Core also fills is overwritten here, since these assignments run after it.
        /// </summary>
        public static ConnectWisePolicyUi ToConnectWisePolicyUi(UserSettings source)
        {
            // A null store yields a null result rather than an empty object, so callers must check
            // for null. The guard also means every lambda below can index source without a null
            // check of its own.
            if (source == null)
            {
                return null;
            }

            // The later statements dereference ui outside any Safe call, so they need this to be
            // non-null. The first property after it, IntegrationEnabled, uses bool.TryParse, which
            // accepts only "true" or "false" in any case (surrounding whitespace is allowed). Any
            // other text, or a missing value, therefore leaves the integration switched off.
            ConnectWisePolicyUi ui = ToConnectWisePolicyUiCore(source);

            // MdpConnectWiseBotOnAzure
            ui.IntegrationEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_INTEGRATION_ENABLED], out var integrationEnabled) ? integrationEnabled : false);
            // Text fields follow one pattern: the raw stored string is copied unchanged, and a
            // null from the indexer becomes string.Empty. The form therefore never gets null for
            // these properties, and an empty stored value and a missing one look the same. No
            // trimming or validation happens here, so a value with stray spaces reaches the UI as
            // is.
            ui.ApiUrl = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_API_URL] ?? string.Empty);
            ui.ClientId = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_CLIENT_ID] ?? string.Empty);
            ui.CompanyId = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_COMPANY_ID] ?? string.Empty);
            // The key strings are copied like every other text field. Nothing here masks, decodes
            // or checks their format.
            ui.PrivateKey = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_PRIVATE_KEY] ?? string.Empty);
            ui.PublicKey = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_PUBLIC_KEY] ?? string.Empty);
            // These three lines read the board, type and subtype names used for incident tickets.
            // The same three-name triple recurs in almost every ticket group below.
            ui.TicketBoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_BOARD_NAME] ?? string.Empty);
            ui.TicketTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_TYPE_NAME] ?? string.Empty);
            ui.TicketSubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_SUBTYPE_NAME] ?? string.Empty);
            // This overload of double.TryParse uses the server's current culture, so how "1.5" is
            // read depends on that culture's decimal separator. The budget groups from the Apple
            // certificate block onward pass the invariant culture instead. A missing or
            // non-numeric value gives null rather than 0, so the form can tell "not set" apart
            // from zero hours.
            ui.TicketBudgetHours = Safe(() => double.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_BUDGET_HOURS], out var budget) ? budget : (double?)null);

            // Each priority level is read from the key that MapToUserSettings writes it under.
            ui.TicketIncidentPriorityInformational = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_INCIDENT_PRIORITY_INFORMATIONAL] ?? string.Empty);
            // Each level is an independent string. A level left unset comes back empty, and no
            // other level is used as a fallback for it.
            ui.TicketIncidentPriorityLow = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_INCIDENT_PRIORITY_LOW] ?? string.Empty);
            ui.TicketIncidentPriorityMedium = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_INCIDENT_PRIORITY_MEDIUM] ?? string.Empty);
            ui.TicketIncidentPriorityHigh = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_INCIDENT_PRIORITY_HIGH] ?? string.Empty);
            ui.TicketIncidentPriorityEmergency = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_INCIDENT_PRIORITY_EMERGENCY] ?? string.Empty);
            // The form `TryParse(...) ? enabled : false` gives the same result as the
            // `TryParse(...) && enabled` form used from the next group onward. Both yield true
            // only for a stored "true" in any letter case.
            ui.TicketIncidentAutoCloseEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_INCIDENT_AUTOCLOSE_ENABLED], out var enabled) ? enabled : false);

            // MailboxesSpaceReport
            ui.TicketMailboxesSpaceReportBoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_MAILBOXES_SPACE_REPORT_BOARD_NAME] ?? string.Empty);
            // The mailbox space report group has its own board, type, subtype, status, priority
            // and auto-close settings. They are separate keys from the incident settings above, so
            // changing one never affects the other.
            ui.TicketMailboxesSpaceReportTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_MAILBOXES_SPACE_REPORT_TYPE_NAME] ?? string.Empty);
            ui.TicketMailboxesSpaceReportSubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_MAILBOXES_SPACE_REPORT_SUBTYPE_NAME] ?? string.Empty);
            // The current culture is used here too, as on the incident budget. A stored "2"
            // becomes 2.0, and an empty value becomes null.
            ui.TicketMailboxesSpaceReportBudgetHours = Safe(() => double.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_MAILBOXES_SPACE_REPORT_BUDGET_HOURS], out var budgetMail) ? budgetMail : (double?)null);
            ui.TicketMailboxesSpaceReportStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_MAILBOXES_SPACE_REPORT_STATUS_NAME] ?? string.Empty);
            // Unlike the incident group, which keeps five priority strings, this report stores a
            // single priority name.
            ui.TicketMailboxesSpaceReportPriority = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_MAILBOXES_SPACE_REPORT_PRIORITY] ?? string.Empty);
            // Auto-close is true only when the key parses as a boolean and that boolean is true.
            // The status name on the next line is read whatever this flag is, so a status can be
            // kept while auto-close is off.
            ui.TicketMailboxesSpaceReportAutoCloseEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_MAILBOXES_SPACE_REPORT_AUTO_CLOSE_ENABLED], out var enabledMail) && enabledMail);
            ui.TicketMailboxesSpaceReportAutoCloseStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_MAILBOXES_SPACE_REPORT_AUTO_CLOSE_STATUS_NAME] ?? string.Empty);

            // RecommendationReport
            ui.TicketRecommendationBoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_RECOMMENDATION_BOARD_NAME] ?? string.Empty);
            // The recommendation report group has only a board, type, subtype and budget. It has
            // no status, priority or auto-close fields.
            ui.TicketRecommendationTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_RECOMMENDATION_TYPE_NAME] ?? string.Empty);
            ui.TicketRecommendationSubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_RECOMMENDATION_SUBTYPE_NAME] ?? string.Empty);
            // The budget is parsed with the current culture and is null when absent, matching the
            // two earlier budget lines.
            ui.TicketRecommendationBudgetHours = Safe(() => double.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_RECOMMENDATION_BUDGET_HOURS], out var budgetRecommendation) ? budgetRecommendation : (double?)null);

            // Others
            ui.InactiveContactTicketStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_INACTIVE_CONTACT_TICKET_STATUS_NAME] ?? string.Empty);
            // These are free-text names read from keys under the ticket prefix. They are passed to
            // the UI unchanged, with an empty string when unset.
            ui.ContactPortalSecurityLevelName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_CONTACT_PORTAL_SECURITY_LEVEL_NAME] ?? string.Empty);
            ui.ContactVipCustomFieldName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_CONTACT_VIP_CUSTOM_FIELD_NAME] ?? string.Empty);
            // Unlike its neighbours, this key carries no TICKET segment. The property is still a
            // plain text copy that defaults to empty.
            ui.RetiredContactTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_RETIRED_CONTACT_TYPE_NAME] ?? string.Empty);

            // MdpExpiringAppleCertificate
            ui.TicketExpiringAppleCertificateBoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_CERTIFICATE_BOARD_NAME] ?? string.Empty);
            // The expiring Apple certificate group repeats the board, type and subtype pattern.
            // From here on most budget parses are culture-fixed.
            ui.TicketExpiringAppleCertificateTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_CERTIFICATE_TYPE_NAME] ?? string.Empty);
            ui.TicketExpiringAppleCertificateSubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_CERTIFICATE_SUBTYPE_NAME] ?? string.Empty);
            // Passing CultureInfo.InvariantCulture makes "2.5" read as two and a half hours
            // whatever culture the server runs in. Unparsable input still yields null rather than
            // throwing.
            ui.TicketExpiringAppleCertificateBudgetHours = Safe(() => double.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_CERTIFICATE_BUDGET_HOURS], CultureInfo.InvariantCulture, out var budgetCertificate) ? budgetCertificate : (double?)null);
            // A missing or non-boolean value gives false, so auto-close stays off unless "true"
            // was stored explicitly.
            ui.TicketExpiringAppleCertificateAutoCloseEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_CERTIFICATE_AUTO_CLOSE_ENABLED], out var enabledCertificate) && enabledCertificate);
            ui.TicketExpiringAppleCertificateAutoCloseStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_CERTIFICATE_AUTO_CLOSE_STATUS_NAME] ?? string.Empty);

            // MdpExpiringVPPToken
            ui.TicketExpiringAppleVppTokenBoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_VPP_TOKEN_BOARD_NAME] ?? string.Empty);
            ui.TicketExpiringAppleVppTokenTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_VPP_TOKEN_TYPE_NAME] ?? string.Empty);
            ui.TicketExpiringAppleVppTokenSubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_VPP_TOKEN_SUBTYPE_NAME] ?? string.Empty);
            // The VPP token budget is parsed with the invariant culture, the same way as the
            // certificate budget above.
            ui.TicketExpiringAppleVppTokenBudgetHours = Safe(() => double.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_VPP_TOKEN_BUDGET_HOURS], CultureInfo.InvariantCulture, out var budget) ? budget : (double?)null);
            // The local name differs, but the rule is the same as for the other auto-close flags:
            // only a stored "true" enables it.
            ui.TicketExpiringAppleVppTokenAutoCloseEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_VPP_TOKEN_AUTO_CLOSE_ENABLED], out var enabledStorage) && enabledStorage);
            ui.TicketExpiringAppleVppTokenAutoCloseStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_VPP_TOKEN_AUTO_CLOSE_STATUS_NAME] ?? string.Empty);

            // MdpWindowsUpdateEndOfSupportReport
            ui.TicketWindowsUpdateEndOfServicingBoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_END_OF_SERVICING_BOARD_NAME] ?? string.Empty);
            // Each of the three Windows Update groups (end of servicing, SLA not met, not
            // activated) has the same nine fields. A change to one group usually needs the same
            // change in the other two.
            ui.TicketWindowsUpdateEndOfServicingTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_END_OF_SERVICING_TYPE_NAME] ?? string.Empty);
            ui.TicketWindowsUpdateEndOfServicingSubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_END_OF_SERVICING_SUBTYPE_NAME] ?? string.Empty);
            // The end-of-servicing budget is parsed with the invariant culture and becomes null
            // when missing.
            ui.TicketWindowsUpdateEndOfServicingBudgetHours = Safe(() => double.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_END_OF_SERVICING_BUDGET_HOURS], CultureInfo.InvariantCulture, out double budgetHours) ? budgetHours : (double?)null);
            // This flag and the day count on the next line are read independently. The flag can be
            // true while the count is null, and the reverse, and no combined check is made here.
            ui.WindowsUpdateEndOfServicingMoveToDispatcherAfterXDaysEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_WINDOWS_UPDATE_END_OF_SERVICING_MOVE_TO_DISPATCHER_AFTER_X_DAYS_ENABLED], out var dispatcherEnabled) && dispatcherEnabled);
            // The day count uses int.TryParse with the current culture and no range check. A
            // stored "7" gives 7, "0" or "-1" pass through as they are, and "7.5" or an empty
            // value give null.
            ui.WindowsUpdateEndOfServicingMoveToDispatcherAfterXDays = Safe(() => int.TryParse(source[UserSettings.CONNECT_WISE_POLICY_WINDOWS_UPDATE_END_OF_SERVICING_MOVE_TO_DISPATCHER_AFTER_X_DAYS], out int dispatcherDays) ? dispatcherDays : (int?)null);
            // The dispatcher status name is kept even when moving to the dispatcher is disabled,
            // so re-enabling the flag restores the earlier choice.
            ui.TicketWindowsUpdateEndOfServicingDispatcherStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_END_OF_SERVICING_DISPATCHER_STATUS_NAME] ?? string.Empty);
            ui.TicketWindowsUpdateEndOfServicingAutoCloseEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_END_OF_SERVICING_AUTO_CLOSE_ENABLED], out var closeEnabled) && closeEnabled);
            // This status name is read regardless of the auto-close flag on the previous line.
            ui.TicketWindowsUpdateEndOfServicingAutoCloseStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_END_OF_SERVICING_AUTO_CLOSE_STATUS_NAME] ?? string.Empty);

            // MdpWindowsUpdateNonComplianceStatusReport
            ui.TicketWindowsUpdateSlaNotMetBoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_SLA_NOT_MET_BOARD_NAME] ?? string.Empty);
            // The SLA-not-met group mirrors the end-of-servicing group field for field, each under
            // its own keys.
            ui.TicketWindowsUpdateSlaNotMetTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_SLA_NOT_MET_TYPE_NAME] ?? string.Empty);
            ui.TicketWindowsUpdateSlaNotMetSubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_SLA_NOT_MET_SUBTYPE_NAME] ?? string.Empty);
            // The budget is read with the invariant culture, so results do not depend on server
            // locale.
            ui.TicketWindowsUpdateSlaNotMetBudgetHours = Safe(() => double.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_SLA_NOT_MET_BUDGET_HOURS], CultureInfo.InvariantCulture, out double budgetHours) ? budgetHours : (double?)null);
            ui.WindowsUpdateSlaNotMetMoveToDispatcherAfterXDaysEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_WINDOWS_UPDATE_SLA_NOT_MET_MOVE_TO_DISPATCHER_AFTER_X_DAYS_ENABLED], out var dispatcherEnabled) && dispatcherEnabled);
            // The same rules apply as for the end-of-servicing day count: integer text only, with
            // no minimum, and null when absent.
            ui.WindowsUpdateSlaNotMetMoveToDispatcherAfterXDays = Safe(() => int.TryParse(source[UserSettings.CONNECT_WISE_POLICY_WINDOWS_UPDATE_SLA_NOT_MET_MOVE_TO_DISPATCHER_AFTER_X_DAYS], out int dispatcherDays) ? dispatcherDays : (int?)null);
            ui.TicketWindowsUpdateSlaNotMetDispatcherStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_SLA_NOT_MET_DISPATCHER_STATUS_NAME] ?? string.Empty);
            ui.TicketWindowsUpdateSlaNotMetAutoCloseEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_SLA_NOT_MET_AUTO_CLOSE_ENABLED], out var closeEnabled) && closeEnabled);
            // The auto-close status text is copied regardless of whether auto-close is enabled.
            ui.TicketWindowsUpdateSlaNotMetAutoCloseStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_SLA_NOT_MET_AUTO_CLOSE_STATUS_NAME] ?? string.Empty);

            // MdpWindowsUpdateNotActivatedStatusReport
            ui.TicketWindowsUpdateWindowsIsntActivatedBoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_WINDOWS_ISNT_ACTIVATED_BOARD_NAME] ?? string.Empty);
            // The not-activated group is the third copy of the Windows Update field set.
            ui.TicketWindowsUpdateWindowsIsntActivatedTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_WINDOWS_ISNT_ACTIVATED_TYPE_NAME] ?? string.Empty);
            ui.TicketWindowsUpdateWindowsIsntActivatedSubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_WINDOWS_ISNT_ACTIVATED_SUBTYPE_NAME] ?? string.Empty);
            // The budget is parsed with the invariant culture, and unparsable input gives null.
            ui.TicketWindowsUpdateWindowsIsntActivatedBudgetHours = Safe(() => double.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_WINDOWS_ISNT_ACTIVATED_BUDGET_HOURS], CultureInfo.InvariantCulture, out double budgetHours) ? budgetHours : (double?)null);
            ui.WindowsUpdateWindowsIsntActivatedMoveToDispatcherAfterXDaysEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_WINDOWS_UPDATE_WINDOWS_ISNT_ACTIVATED_MOVE_TO_DISPATCHER_AFTER_X_DAYS_ENABLED], out var dispatcherEnabled) && dispatcherEnabled);
            // The day count accepts any integer the current culture can parse. A missing value
            // gives null.
            ui.WindowsUpdateWindowsIsntActivatedMoveToDispatcherAfterXDays = Safe(() => int.TryParse(source[UserSettings.CONNECT_WISE_POLICY_WINDOWS_UPDATE_WINDOWS_ISNT_ACTIVATED_MOVE_TO_DISPATCHER_AFTER_X_DAYS], out int dispatcherDays) ? dispatcherDays : (int?)null);
            ui.TicketWindowsUpdateWindowsIsntActivatedDispatcherStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_WINDOWS_ISNT_ACTIVATED_DISPATCHER_STATUS_NAME] ?? string.Empty);
            ui.TicketWindowsUpdateWindowsIsntActivatedAutoCloseEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_WINDOWS_ISNT_ACTIVATED_AUTO_CLOSE_ENABLED], out var closeEnabled) && closeEnabled);
            // This is the last of the flat Windows Update properties. The groups that follow store
            // their values on nested ConnectWisePolicyTicket objects instead.
            ui.TicketWindowsUpdateWindowsIsntActivatedAutoCloseStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_WINDOWS_ISNT_ACTIVATED_AUTO_CLOSE_STATUS_NAME] ?? string.Empty);

            // MdpAzureAppsExpiringClientSecretChecker
            ui.TicketExpiringAzureApps ??= new ConnectWisePolicyTicket();
            // The `??=` on the line above creates the nested ticket only when the property is
            // null. If Core already supplied one, that object is filled in place, and any of its
            // members not assigned here keep their values.
            ui.TicketExpiringAzureApps.BoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_AZURE_APPS_BOARD_NAME] ?? string.Empty);
            ui.TicketExpiringAzureApps.TypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_AZURE_APPS_TYPE_NAME] ?? string.Empty);
            ui.TicketExpiringAzureApps.SubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_AZURE_APPS_SUBTYPE_NAME] ?? string.Empty);
            // Unlike the TryParse groups, this one checks only for null or empty and then calls
            // double.Parse with the current culture. Text such as "abc", or whitespace alone,
            // passes the check and makes double.Parse throw, so the value for such input rests on
            // Safe.
            ui.TicketExpiringAzureApps.BudgetHours = Safe(() => !string.IsNullOrEmpty(source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_AZURE_APPS_BUDGET_HOURS]) ? double.Parse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_AZURE_APPS_BUDGET_HOURS]) : (double?)null);
            // The && short-circuit means an empty or missing value is false without calling
            // bool.Parse. A value such as "yes" reaches bool.Parse, which throws, and Safe then
            // decides the result.
            ui.TicketExpiringAzureApps.AutoCloseEnabled = Safe(() => !string.IsNullOrEmpty(source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_AZURE_APPS_AUTO_CLOSE_ENABLED]) && bool.Parse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_AZURE_APPS_AUTO_CLOSE_ENABLED]));
            ui.TicketExpiringAzureApps.AutoCloseStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_AZURE_APPS_AUTO_CLOSE_STATUS_NAME] ?? string.Empty);
            // Nested ticket groups keep their priority as a single name on the ticket object, not
            // as properties on ui.
            ui.TicketExpiringAzureApps.PriorityName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_AZURE_APPS_PRIORITY_NAME] ?? string.Empty);

            // MdpAppConsentApprovalsChecker
            ui.TicketAppConsentApproval ??= new ConnectWisePolicyTicket();
            // App consent approval tickets use the same nested shape as the Azure apps group.
            ui.TicketAppConsentApproval.BoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_APP_CONSENT_APPROVAL_BOARD_NAME] ?? string.Empty);
            ui.TicketAppConsentApproval.TypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_APP_CONSENT_APPROVAL_TYPE_NAME] ?? string.Empty);
            ui.TicketAppConsentApproval.SubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_APP_CONSENT_APPROVAL_SUBTYPE_NAME] ?? string.Empty);
            // Here double.Parse is given the invariant culture, unlike the Azure apps budget
            // above, which uses the current culture.
            ui.TicketAppConsentApproval.BudgetHours = Safe(() => !string.IsNullOrEmpty(source[UserSettings.CONNECT_WISE_POLICY_TICKET_APP_CONSENT_APPROVAL_BUDGET_HOURS]) ? double.Parse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_APP_CONSENT_APPROVAL_BUDGET_HOURS], CultureInfo.InvariantCulture) : (double?)null);
            // The flag is empty-guarded before bool.Parse. A non-empty value that is not a boolean
            // throws inside the lambda passed to Safe.
            ui.TicketAppConsentApproval.AutoCloseEnabled = Safe(() => !string.IsNullOrEmpty(source[UserSettings.CONNECT_WISE_POLICY_TICKET_APP_CONSENT_APPROVAL_AUTO_CLOSE_ENABLED]) && bool.Parse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_APP_CONSENT_APPROVAL_AUTO_CLOSE_ENABLED]));
            ui.TicketAppConsentApproval.AutoCloseStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_APP_CONSENT_APPROVAL_AUTO_CLOSE_STATUS_NAME] ?? string.Empty);
            // The priority name is copied as text, with an empty string when unset.
            ui.TicketAppConsentApproval.PriorityName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_APP_CONSENT_APPROVAL_PRIORITY_NAME] ?? string.Empty);

            // MdpMissingO365UsersChecker
            ui.TicketMissingO365Users ??= new ConnectWisePolicyTicket();
            // The missing O365 users group is one of the nested groups that also sets StatusName.
            ui.TicketMissingO365Users.BoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_MISSING_O365_USERS_BOARD_NAME] ?? string.Empty);
            ui.TicketMissingO365Users.TypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_MISSING_O365_USERS_TYPE_NAME] ?? string.Empty);
            ui.TicketMissingO365Users.SubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_MISSING_O365_USERS_SUBTYPE_NAME] ?? string.Empty);
            // StatusName is assigned in only some nested groups. In the others it keeps whatever
            // the ticket object already held.
            ui.TicketMissingO365Users.StatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_MISSING_O365_USERS_STATUS_NAME] ?? string.Empty);
            // The budget is empty-guarded and then parsed with the current culture. Malformed text
            // throws, and the outcome is left to Safe.
            ui.TicketMissingO365Users.BudgetHours = Safe(() => !string.IsNullOrEmpty(source[UserSettings.CONNECT_WISE_POLICY_TICKET_MISSING_O365_USERS_BUDGET_HOURS]) ? double.Parse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_MISSING_O365_USERS_BUDGET_HOURS]) : (double?)null);
            ui.TicketMissingO365Users.PriorityName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_MISSING_O365_USERS_PRIORITY_NAME] ?? string.Empty);
            // The auto-close flag follows the empty-guard then bool.Parse pattern.
            ui.TicketMissingO365Users.AutoCloseEnabled = Safe(() => !string.IsNullOrEmpty(source[UserSettings.CONNECT_WISE_POLICY_TICKET_MISSING_O365_USERS_AUTO_CLOSE_ENABLED]) && bool.Parse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_MISSING_O365_USERS_AUTO_CLOSE_ENABLED]));
            ui.TicketMissingO365Users.AutoCloseStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_MISSING_O365_USERS_AUTO_CLOSE_STATUS_NAME] ?? string.Empty);

            // MdpUkgTerminatedUserChecker
            ui.TicketUkgTerminatedUser ??= new ConnectWisePolicyTicket();
            // This group sets no PriorityName and no StatusName. A ticket object newly created by
            // the `??=` above keeps its default values for them.
            ui.TicketUkgTerminatedUser.BoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_UKG_TERMINATED_USER_BOARD_NAME] ?? string.Empty);
            ui.TicketUkgTerminatedUser.TypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_UKG_TERMINATED_USER_TYPE_NAME] ?? string.Empty);
            ui.TicketUkgTerminatedUser.SubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_UKG_TERMINATED_USER_SUBTYPE_NAME] ?? string.Empty);
            // Budget parsing uses the current culture, as in the Azure apps group.
            ui.TicketUkgTerminatedUser.BudgetHours = Safe(() => !string.IsNullOrEmpty(source[UserSettings.CONNECT_WISE_POLICY_TICKET_UKG_TERMINATED_USER_BUDGET_HOURS]) ? double.Parse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_UKG_TERMINATED_USER_BUDGET_HOURS]) : (double?)null);
            ui.TicketUkgTerminatedUser.AutoCloseEnabled = Safe(() => !string.IsNullOrEmpty(source[UserSettings.CONNECT_WISE_POLICY_TICKET_UKG_TERMINATED_USER_AUTO_CLOSE_ENABLED]) && bool.Parse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_UKG_TERMINATED_USER_AUTO_CLOSE_ENABLED]));
            // Auto-close status text is copied whether auto-close is on or off.
            ui.TicketUkgTerminatedUser.AutoCloseStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_UKG_TERMINATED_USER_AUTO_CLOSE_STATUS_NAME] ?? string.Empty);

            // MdpExpiringGdapChecker
            ui.TicketExpiringGdap ??= new ConnectWisePolicyTicket();
            // The expiring GDAP group sets every nested field: board, type, subtype, status,
            // budget, auto-close and priority.
            ui.TicketExpiringGdap.BoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_GDAP_BOARD_NAME] ?? string.Empty);
            ui.TicketExpiringGdap.TypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_GDAP_TYPE_NAME] ?? string.Empty);
            ui.TicketExpiringGdap.SubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_GDAP_SUBTYPE_NAME] ?? string.Empty);
            // GDAP tickets carry their own status name, separate from the auto-close status below.
            ui.TicketExpiringGdap.StatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_GDAP_STATUS_NAME] ?? string.Empty);
            // The budget is empty-guarded and parsed with the current culture.
            ui.TicketExpiringGdap.BudgetHours = Safe(() => !string.IsNullOrEmpty(source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_GDAP_BUDGET_HOURS]) ? double.Parse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_GDAP_BUDGET_HOURS]) : (double?)null);
            // Only "true" or "false" in any case reaches a successful bool.Parse. Empty gives
            // false without parsing.
            ui.TicketExpiringGdap.AutoCloseEnabled = Safe(() => !string.IsNullOrEmpty(source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_GDAP_AUTO_CLOSE_ENABLED]) && bool.Parse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_GDAP_AUTO_CLOSE_ENABLED]));
            ui.TicketExpiringGdap.AutoCloseStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_GDAP_AUTO_CLOSE_STATUS_NAME] ?? string.Empty);
            ui.TicketExpiringGdap.PriorityName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EXPIRING_GDAP_PRIORITY_NAME] ?? string.Empty);

            // MdpBackupFailureReport
            ui.TicketBackupFailure ??= new ConnectWisePolicyTicket();
            // Backup failure tickets set board, type, subtype, priority and budget only.
            // Auto-close and status fields on the object are left as they were.
            ui.TicketBackupFailure.BoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_BACKUP_FAILURE_BOARD_NAME] ?? string.Empty);
            ui.TicketBackupFailure.TypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_BACKUP_FAILURE_TYPE_NAME] ?? string.Empty);
            ui.TicketBackupFailure.SubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_BACKUP_FAILURE_SUBTYPE_NAME] ?? string.Empty);
            ui.TicketBackupFailure.PriorityName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_BACKUP_FAILURE_PRIORITY_NAME] ?? string.Empty);
            // The budget is parsed with the current culture after an empty check. Malformed text
            // throws inside Safe.
            ui.TicketBackupFailure.BudgetHours = Safe(() => !string.IsNullOrEmpty(source[UserSettings.CONNECT_WISE_POLICY_TICKET_BACKUP_FAILURE_BUDGET_HOURS]) ? double.Parse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_BACKUP_FAILURE_BUDGET_HOURS]) : (double?)null);

            // MdpDeviceDiagnosisReport
            ui.TicketDeviceDiagnosisEnabled = Safe(() => string.Equals(source[UserSettings.CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_ENABLED], "True", StringComparison.OrdinalIgnoreCase));
            // The enabled flag on the line above uses an ordinal, case-insensitive comparison with
            // "True" rather than bool.TryParse. So " True" with a leading space is false here,
            // though bool.TryParse would accept it. The nested diagnosis ticket is created below
            // only if missing.
            ui.TicketDeviceDiagnosis ??= new ConnectWisePolicyTicket();
            ui.TicketDeviceDiagnosis.BoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_BOARD_NAME] ?? string.Empty);
            ui.TicketDeviceDiagnosis.TypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_TYPE_NAME] ?? string.Empty);
            ui.TicketDeviceDiagnosis.SubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_SUBTYPE_NAME] ?? string.Empty);
            // The diagnosis budget uses double.Parse with the invariant culture after an empty
            // check.
            ui.TicketDeviceDiagnosis.BudgetHours = Safe(() => !string.IsNullOrEmpty(source[UserSettings.CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_BUDGET_HOURS]) ? double.Parse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_BUDGET_HOURS], CultureInfo.InvariantCulture) : (double?)null);
            // Three priority names, now, soon and monitor, are kept as separate properties on ui
            // rather than on the nested ticket.
            ui.TicketDeviceDiagnosisPriorityNow = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_PRIORITY_NOW] ?? string.Empty);
            ui.TicketDeviceDiagnosisPrioritySoon = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_PRIORITY_SOON] ?? string.Empty);
            ui.TicketDeviceDiagnosisPriorityMonitor = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_PRIORITY_MONITOR] ?? string.Empty);
            // This flag defaults to on. Only a stored "false" in any case turns it off, while a
            // missing key, an empty value or any other text such as "no" leaves it true.
            ui.TicketDeviceDiagnosisAppendAsInternalNote = Safe(() => !string.Equals(source[UserSettings.CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_APPEND_AS_INTERNAL_NOTE], "False", StringComparison.OrdinalIgnoreCase));
            // Only a positive integer is accepted, and anything else falls back to 50. For example
            // "20" gives 20, while "0", "-5", "abc" or a missing key give 50. Parsing uses
            // NumberStyles.Integer with the invariant culture, so "1,000" is rejected and also
            // becomes 50.
            ui.TicketDeviceDiagnosisMaxAttachmentMb = Safe(() => int.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_MAX_ATTACHMENT_MB], NumberStyles.Integer, CultureInfo.InvariantCulture, out int maxAttachmentMb) && maxAttachmentMb > 0 ? maxAttachmentMb : 50);
            // Unlike the internal-note flag, this one defaults to off: only "True" in any case
            // enables it.
            ui.TicketDeviceDiagnosisAttachBundleOnAppend = Safe(() => string.Equals(source[UserSettings.CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_ATTACH_BUNDLE_ON_APPEND], "True", StringComparison.OrdinalIgnoreCase));

            // MdpConnectorsChecker / M365AppConnectorAuthFailureReport
            ui.TicketConnectorAuthFailure ??= new ConnectWisePolicyTicket();
            // Connector auth failure tickets fill board, type, subtype, priority and budget on a
            // nested ticket created on demand.
            ui.TicketConnectorAuthFailure.BoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_CONNECTOR_AUTH_FAILURE_BOARD_NAME] ?? string.Empty);
            ui.TicketConnectorAuthFailure.TypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_CONNECTOR_AUTH_FAILURE_TYPE_NAME] ?? string.Empty);
            ui.TicketConnectorAuthFailure.SubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_CONNECTOR_AUTH_FAILURE_SUBTYPE_NAME] ?? string.Empty);
            ui.TicketConnectorAuthFailure.PriorityName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_CONNECTOR_AUTH_FAILURE_PRIORITY_NAME] ?? string.Empty);
            // The budget follows the empty-guard then current-culture double.Parse pattern.
            ui.TicketConnectorAuthFailure.BudgetHours = Safe(() => !string.IsNullOrEmpty(source[UserSettings.CONNECT_WISE_POLICY_TICKET_CONNECTOR_AUTH_FAILURE_BUDGET_HOURS]) ? double.Parse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_CONNECTOR_AUTH_FAILURE_BUDGET_HOURS]) : (double?)null);

            // MdpRiskDetectionsChecker
            ui.TicketRiskDetection ??= new ConnectWisePolicyTicket();
            // Risk detection tickets fill board, type, subtype, auto-close status, budget and the
            // auto-close flag.
            ui.TicketRiskDetection.BoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_RISK_DETECTION_BOARD_NAME] ?? string.Empty);
            ui.TicketRiskDetection.TypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_RISK_DETECTION_TYPE_NAME] ?? string.Empty);
            ui.TicketRiskDetection.SubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_RISK_DETECTION_SUBTYPE_NAME] ?? string.Empty);
            // This value is read from the key named CLOSE_STATUS_NAME and stored as the ticket's
            // AutoCloseStatusName.
            ui.TicketRiskDetection.AutoCloseStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_RISK_DETECTION_CLOSE_STATUS_NAME] ?? string.Empty);
            // The budget is parsed with the current culture after an empty check.
            ui.TicketRiskDetection.BudgetHours = Safe(() => !string.IsNullOrEmpty(source[UserSettings.CONNECT_WISE_POLICY_TICKET_RISK_DETECTION_BUDGET_HOURS]) ? double.Parse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_RISK_DETECTION_BUDGET_HOURS]) : (double?)null);
            // The flag comes from the key named AUTOCLOSE_ENABLED_NAME. Empty gives false, and
            // other text goes through bool.Parse.
            ui.TicketRiskDetection.AutoCloseEnabled = Safe(() => !string.IsNullOrEmpty(source[UserSettings.CONNECT_WISE_POLICY_TICKET_RISK_DETECTION_AUTOCLOSE_ENABLED_NAME]) && bool.Parse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_RISK_DETECTION_AUTOCLOSE_ENABLED_NAME]));

            // O365SubscriptionsUpgradeReport
            ui.OpportunitySalesRepIdentityDefault = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_O365_SUBSCRIPTION_OPPORTUNITY_SALES_REP_DEFAULT] ?? string.Empty);
            // These defaults for O365 subscription opportunities are plain text copies. The won
            // and lost values are kept as separate strings and are not checked against each other.
            ui.OpportunityStatusNameDefault = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_O365_SUBSCRIPTION_OPPORTUNITY_STATUS_DEFAULT] ?? string.Empty);
            ui.OpportunityStageNameDefault = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_O365_SUBSCRIPTION_OPPORTUNITY_STAGE_DEFAULT] ?? string.Empty);
            ui.OpportunityWonStatusValue = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_O365_SUBSCRIPTION_OPPORTUNITY_WON_STATUS_VALUE] ?? string.Empty);
            // An empty string here means no lost-status value was stored.
            ui.OpportunityLostStatusValue = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_O365_SUBSCRIPTION_OPPORTUNITY_LOST_STATUS_VALUE] ?? string.Empty);

            // MailboxMaintenanceUpgradeReport
            ui.MailboxMaintenanceOpportunitySalesRepIdentityDefault = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_MAILBOX_MAINTENANCE_OPPORTUNITY_SALES_REP_DEFAULT] ?? string.Empty);
            // The mailbox maintenance opportunity defaults are three text fields: sales rep, won
            // status and lost status. There are no stage or status-name defaults like the O365
            // group has.
            ui.MailboxMaintenanceOpportunityWonStatusValue = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_MAILBOX_MAINTENANCE_OPPORTUNITY_WON_STATUS_VALUE] ?? string.Empty);
            ui.MailboxMaintenanceOpportunityLostStatusValue = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_MAILBOX_MAINTENANCE_OPPORTUNITY_LOST_STATUS_VALUE] ?? string.Empty);

            // MdpSharePointOnlineStorageUsageReport
            ui.TicketSharePointOnlineStorage ??= new ConnectWisePolicyTicket();
            // SharePoint storage usage tickets use a nested ticket with all eight fields,
            // including StatusName.
            ui.TicketSharePointOnlineStorage.BoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_SHAREPOINT_ONLINE_STORAGE_BOARD_NAME] ?? string.Empty);
            ui.TicketSharePointOnlineStorage.TypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_SHAREPOINT_ONLINE_STORAGE_TYPE_NAME] ?? string.Empty);
            ui.TicketSharePointOnlineStorage.SubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_SHAREPOINT_ONLINE_STORAGE_SUBTYPE_NAME] ?? string.Empty);
            ui.TicketSharePointOnlineStorage.StatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_SHAREPOINT_ONLINE_STORAGE_STATUS_NAME] ?? string.Empty);
            // The budget uses double.Parse with the invariant culture, guarded against empty.
            ui.TicketSharePointOnlineStorage.BudgetHours = Safe(() => !string.IsNullOrEmpty(source[UserSettings.CONNECT_WISE_POLICY_TICKET_SHAREPOINT_ONLINE_STORAGE_BUDGET_HOURS]) ? double.Parse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_SHAREPOINT_ONLINE_STORAGE_BUDGET_HOURS], CultureInfo.InvariantCulture) : (double?)null);
            ui.TicketSharePointOnlineStorage.PriorityName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_SHAREPOINT_ONLINE_STORAGE_PRIORITY_NAME] ?? string.Empty);
            // Auto-close is enabled only when a non-empty "true" is stored. Other non-empty text
            // throws in bool.Parse inside Safe.
            ui.TicketSharePointOnlineStorage.AutoCloseEnabled = Safe(() => !string.IsNullOrEmpty(source[UserSettings.CONNECT_WISE_POLICY_TICKET_SHAREPOINT_ONLINE_STORAGE_AUTO_CLOSE_ENABLED]) && bool.Parse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_SHAREPOINT_ONLINE_STORAGE_AUTO_CLOSE_ENABLED]));
            ui.TicketSharePointOnlineStorage.AutoCloseStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_SHAREPOINT_ONLINE_STORAGE_AUTO_CLOSE_STATUS_NAME] ?? string.Empty);

            // MdpSharePointOnlineStorageUpgradeReport
            ui.SharePointOnlineStorageOpportunitySalesRepIdentityDefault = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_SHAREPOINT_ONLINE_STORAGE_OPPORTUNITY_SALES_REP_DEFAULT] ?? string.Empty);
            // SharePoint upgrade opportunities mirror the mailbox maintenance set: a sales rep
            // plus won and lost status values.
            ui.SharePointOnlineStorageOpportunityWonStatusValue = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_SHAREPOINT_ONLINE_STORAGE_OPPORTUNITY_WON_STATUS_VALUE] ?? string.Empty);
            ui.SharePointOnlineStorageOpportunityLostStatusValue = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_SHAREPOINT_ONLINE_STORAGE_OPPORTUNITY_LOST_STATUS_VALUE] ?? string.Empty);

            // Security requirements
            ui.DefaultAutoTicketCreationForIncidentsEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_INCIDENTS_ENABLED], out var enabled) && enabled);
            // Every default auto-ticket-creation switch in this block uses the TryParse-and-value
            // pattern. Each is off unless the stored text is "true" in any case, and a missing key
            // is off.
            ui.DefaultAutoTicketCreationForRecommendationsHighEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_RECOMMENDATIONS_HIGH_ENABLED], out var enabled) && enabled);
            ui.DefaultAutoTicketCreationForRecommendationsMediumEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_RECOMMENDATIONS_MEDIUM_ENABLED], out var enabled) && enabled);
            ui.DefaultAutoTicketCreationForRecommendationsLowEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_RECOMMENDATIONS_LOW_ENABLED], out var enabled) && enabled);
            ui.DefaultAutoTicketCreationForRiskyUsersEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_RISKY_USERS_ENABLED], out var enabled) && enabled);
            // The risky sign-ins switch is separate from risky users and from risk detections, so
            // enabling one leaves the others unchanged.
            ui.DefaultAutoTicketCreationForRiskySignInsEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_RISKY_SIGN_INS_ENABLED], out var enabled) && enabled);
            ui.DefaultAutoTicketCreationForRiskDetectionsEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_RISK_DETECTIONS_ENABLED], out var enabled) && enabled);
            ui.DefaultAutoTicketCreationForExpiringAppleCertificatesEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_EXPIRING_APPLE_CERTIFICATES_ENABLED], out var enabled) && enabled);
            ui.DefaultAutoTicketCreationForExpiringAppleVppTokensEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_EXPIRING_APPLE_VPP_TOKENS_ENABLED], out var enabled) && enabled);
            // The global admin without MFA switch pairs with the GlobalAdminWithoutMfa ticket
            // fields set near the end of the method.
            ui.DefaultAutoTicketCreationForGlobalAdminsWithoutMfaEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_GLOBAL_ADMINS_WITHOUT_MFA_ENABLED], out var enabled) && enabled);
            ui.DefaultAutoTicketCreationForSecurityComplianceBaselinePolicyEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_SECURITY_COMPLIANCE_BASELINE_POLICY_ENABLED], out var enabled) && enabled);
            ui.DefaultAutoTicketCreationForBaselineUserConsentSettingsEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_BASELINE_USER_CONSENT_SETTINGS_ENABLED], out var enabled) && enabled);
            ui.DefaultAutoTicketCreationForBaselineStandardProtectionEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_BASELINE_STANDARD_PROTECTION_ENABLED], out var enabled) && enabled);
            // Contact sync is read with the same rule: only a stored "true" turns it on.
            ui.DefaultSyncContactsEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_DEFAULT_SYNC_CONTACTS_ENABLED], out var enabled) && enabled);
            ui.DefaultAutoTicketCreationForEmailSecurityAlertsEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_EMAIL_SECURITY_ALERTS_ENABLED], out var enabled) && enabled);
            ui.DefaultAutoTicketCreationForIntuneSettingsEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_INTUNE_SETTINGS_ENABLED], out var enabled) && enabled);
            // The DKIM signature switch is the last of the default flags and follows the same
            // rule.
            ui.DefaultAutoTicketCreationForDomainsDkimSignatureEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_DOMAINS_DKIM_SIGNATURE_ENABLED], out var enabled) && enabled);

            // MdpNewSecurityComplianceBaselinePolicyAlert
            ui.TicketSecurityComplianceBaselinePolicyBoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_SECURITY_COMPLIANCE_BASELINE_POLICY_BOARD_NAME] ?? string.Empty);
            // This block holds two board/type/subtype triples, one for baseline policy and one for
            // Intune MDM user scope. Only the baseline policy gets a budget and auto-close status
            // here.
            ui.TicketSecurityComplianceBaselinePolicyTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_SECURITY_COMPLIANCE_BASELINE_POLICY_TYPE_NAME] ?? string.Empty);
            ui.TicketSecurityComplianceBaselinePolicySubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_SECURITY_COMPLIANCE_BASELINE_POLICY_SUBTYPE_NAME] ?? string.Empty);
            ui.TicketSecurityComplianceIntuneMdmUserScopeBoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_SECURITY_COMPLIANCE_INTUNE_MDM_USER_SCOPE_BOARD_NAME] ?? string.Empty);
            ui.TicketSecurityComplianceIntuneMdmUserScopeTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_SECURITY_COMPLIANCE_INTUNE_MDM_USER_SCOPE_TYPE_NAME] ?? string.Empty);
            ui.TicketSecurityComplianceIntuneMdmUserScopeSubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_SECURITY_COMPLIANCE_INTUNE_MDM_USER_SCOPE_SUBTYPE_NAME] ?? string.Empty);
            // The budget uses double.TryParse with the invariant culture, so bad text gives null
            // instead of throwing.
            ui.TicketSecurityComplianceBaselinePolicyBudgetHours = Safe(() => double.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_SECURITY_COMPLIANCE_BASELINE_POLICY_BUDGET_HOURS], CultureInfo.InvariantCulture, out var result) ? result : (double?)null);
            // Only an auto-close status name is stored for this group, with no matching enabled
            // flag.
            ui.TicketSecurityComplianceBaselinePolicyAutoCloseStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_SECURITY_COMPLIANCE_BASELINE_POLICY_AUTO_CLOSE_STATUS_NAME] ?? string.Empty);

            // MdpEmailAlertsPeriodicReport
            ui.TicketEmailSecurityAlertBoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_ALERT_BOARD_NAME] ?? string.Empty);
            // The email security alert group adds a look-back window in days on top of the usual
            // ticket fields.
            ui.TicketEmailSecurityAlertTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_ALERT_TYPE_NAME] ?? string.Empty);
            ui.TicketEmailSecurityAlertSubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_ALERT_SUBTYPE_NAME] ?? string.Empty);
            // The budget is parsed with the invariant culture and is null when missing or
            // malformed.
            ui.TicketEmailSecurityAlertBudgetHours = Safe(() => double.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_ALERT_BUDGET_HOURS], CultureInfo.InvariantCulture, out var result) ? result : (double?)null);
            // The day window accepts integer text under the invariant culture, so "14" gives 14
            // and "" or "two weeks" give null. No lower or upper limit is applied here.
            ui.TicketEmailSecurityAlertGetDataWithinLastXDays = Safe(() => int.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_ALERT_GET_DATA_WITHIN_X_DAYS], NumberStyles.Integer, CultureInfo.InvariantCulture, out var result) ? result : (int?)null);
            ui.TicketEmailSecurityAlertAutoCloseEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_ALERT_AUTO_CLOSE_ENABLED], out var result) && result);
            // The auto-close status name is read independently of the flag above it.
            ui.TicketEmailSecurityAlertAutoCloseStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_ALERT_AUTO_CLOSE_STATUS_NAME] ?? string.Empty);

            // MdpNewIntuneSettingsAlert
            ui.TicketIntuneSettingsBoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_INTUNE_SETTINGS_BOARD_NAME] ?? string.Empty);
            // Intune settings alert tickets have board, type, subtype, budget and auto-close
            // fields.
            ui.TicketIntuneSettingsTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_INTUNE_SETTINGS_TYPE_NAME] ?? string.Empty);
            ui.TicketIntuneSettingsSubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_INTUNE_SETTINGS_SUBTYPE_NAME] ?? string.Empty);
            // The budget parse is culture-fixed, with null when absent.
            ui.TicketIntuneSettingsBudgetHours = Safe(() => double.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_INTUNE_SETTINGS_BUDGET_HOURS], CultureInfo.InvariantCulture, out var result) ? result : (double?)null);
            ui.TicketIntuneSettingsAutoCloseEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_INTUNE_SETTINGS_AUTO_CLOSE_ENABLED], out var result) && result);
            // The status name is copied even while auto-close is off.
            ui.TicketIntuneSettingsAutoCloseStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_INTUNE_SETTINGS_AUTO_CLOSE_STATUS_NAME] ?? string.Empty);

            // M365 SaaS Backup Connection String
            ui.DbConnectionString = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_DB_CONNECTION_STRING] ?? string.Empty);
            // The connection string on the line above and these status lists are each copied as
            // one string. This method does not split or validate them, so any list format is for
            // the consumer to interpret.
            ui.ClosedTicketStatuses = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_CLOSED_TICKET_STATUSES] ?? string.Empty);
            ui.MissedAppointmentStatuses = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_MISSED_APPOINTMENT_STATUSES] ?? string.Empty);
            ui.FollowUpStatuses = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_FOLLOW_UP_STATUSES] ?? string.Empty);
            // The board name for the current ticket count is plain text, defaulting to empty.
            ui.CurrentTicketCountBoard = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_CURRENT_TICKET_COUNT_BOARD] ?? string.Empty);
            // The target rate defaults to 90 when the key is missing or not an integer under the
            // invariant culture. "95" gives 95, while "95%" or "" give 90. No range check is made,
            // so "150" or "-1" pass through unchanged.
            ui.TargetSLAComplianceRate = Safe(() => int.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TARGET_SLA_COMPLIANCE_RATE], NumberStyles.Integer, CultureInfo.InvariantCulture, out var val) ? val : 90);

            // This is the one text property without `?? string.Empty`. If the indexer yields null
            // for this key, BaseTicketsUrl stays null, so UI code must handle null here as well as
            // empty.
            ui.BaseTicketsUrl = Safe(() => source[UserSettings.DASHBOARD_WIDGET_SETTINGS_POLICY_BASE_URL]);
            // Enum.TryParse ignores case here, so "last30days" matches Last30Days. Missing or
            // unknown text falls back to Last30Days. Enum.TryParse also accepts numeric strings,
            // so digits can produce a value that is not a named member.
            ui.EmployeesDefaultDateRange = Safe(() => Enum.TryParse<DateRangePeriod>(source[UserSettings.DASHBOARD_WIDGET_SETTINGS_POLICY_EMPLOYEES_DEFAULT_DATE_RANGE], true, out var range) ? range : DateRangePeriod.Last30Days);

            // MdpDomainIncorrectDnsServersChecker
            ui.TicketDomainIncorrectDnsServersBoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_DOMAIN_INCORRECT_DNS_SERVERS_BOARD_NAME] ?? string.Empty);
            // DNS server tickets have board, type, subtype, budget, priority and auto-close
            // fields, all kept as flat properties on ui.
            ui.TicketDomainIncorrectDnsServersTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_DOMAIN_INCORRECT_DNS_SERVERS_TYPE_NAME] ?? string.Empty);
            ui.TicketDomainIncorrectDnsServersSubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_DOMAIN_INCORRECT_DNS_SERVERS_SUBTYPE_NAME] ?? string.Empty);
            // Parsing is invariant-culture TryParse, so a bad value gives null rather than
            // throwing.
            ui.TicketDomainIncorrectDnsServersBudgetHours = Safe(() => double.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_DOMAIN_INCORRECT_DNS_SERVERS_BUDGET_HOURS], CultureInfo.InvariantCulture, out var budget) ? budget : (double?)null);
            ui.TicketDomainIncorrectDnsServersPriorityName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_DOMAIN_INCORRECT_DNS_SERVERS_PRIORITY_NAME] ?? string.Empty);
            // Auto-close is off unless the stored text is "true" in any case.
            ui.TicketDomainIncorrectDnsServersAutoCloseEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_DOMAIN_INCORRECT_DNS_SERVERS_AUTO_CLOSE_ENABLED], out var enabled) && enabled);
            ui.TicketDomainIncorrectDnsServersAutoCloseStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_DOMAIN_INCORRECT_DNS_SERVERS_AUTO_CLOSE_STATUS_NAME] ?? string.Empty);

            // MdpNewCustomerDnsServersSchedulesChecker
            ui.ScheduleBufferMinutes = Safe(() => int.TryParse(source[UserSettings.CONNECT_WISE_POLICY_SCHEDULE_BUFFER_MINUTES], out var bp) ? bp : (int?)null);
            // Both schedule values, buffer on the line above and interval here, parse with the
            // current culture and become null when missing. A negative or zero minute count is
            // accepted as is.
            ui.ScheduleIntervalMinutes = Safe(() => int.TryParse(source[UserSettings.CONNECT_WISE_POLICY_SCHEDULE_INTERVAL_MINUTES], out var ip) ? ip : (int?)null);

            // MdpDomainRecordsDoesNotExistChecker
            ui.TicketDomainRecordsDoesNotExistBoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_DOMAIN_RECORDS_DOES_NOT_EXIST_BOARD_NAME] ?? string.Empty);
            // The domain-records-missing group has board, type, subtype, budget and priority, with
            // its auto-close settings kept as separate properties after it.
            ui.TicketDomainRecordsDoesNotExistTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_DOMAIN_RECORDS_DOES_NOT_EXIST_TYPE_NAME] ?? string.Empty);
            ui.TicketDomainRecordsDoesNotExistSubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_DOMAIN_RECORDS_DOES_NOT_EXIST_SUBTYPE_NAME] ?? string.Empty);
            // The invariant-culture budget becomes null on any unparsable input.
            ui.TicketDomainRecordsDoesNotExistBudgetHours = Safe(() => double.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_DOMAIN_RECORDS_DOES_NOT_EXIST_BUDGET_HOURS], CultureInfo.InvariantCulture, out var b) ? b : (double?)null);
            ui.TicketDomainRecordsDoesNotExistPriorityName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_DOMAIN_RECORDS_DOES_NOT_EXIST_PRIORITY_NAME] ?? string.Empty);

            // The DMARC auto-close flag is off unless "true" is stored. Its status name below is
            // read regardless.
            ui.AutoCloseNocCompliantDmarcTicket = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_AUTO_CLOSE_NON_COMPLIANT_DMARC_TICKET], out var enabled) && enabled);
            ui.AutoCloseNonCompliantDmarcTicketStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_AUTO_CLOSE_NON_COMPLIANT_DMARC_TICKET_STATUS_NAME] ?? string.Empty);

            // Email Security Configuration Check
            ui.TicketEmailSecurityConfigurationBoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_CONFIGURATION_BOARD_NAME] ?? string.Empty);
            // Email security configuration tickets follow the same shape as the DNS records group:
            // five ticket fields followed by a separate auto-close pair.
            ui.TicketEmailSecurityConfigurationTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_CONFIGURATION_TYPE_NAME] ?? string.Empty);
            ui.TicketEmailSecurityConfigurationSubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_CONFIGURATION_SUBTYPE_NAME] ?? string.Empty);
            // The budget is parsed with the invariant culture, with null on failure.
            ui.TicketEmailSecurityConfigurationBudgetHours = Safe(() => double.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_CONFIGURATION_BUDGET_HOURS], CultureInfo.InvariantCulture, out var budget) ? budget : (double?)null);
            ui.TicketEmailSecurityConfigurationPriorityName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_CONFIGURATION_PRIORITY_NAME] ?? string.Empty);

            // Only an explicit "true" enables auto-close for these tickets.
            ui.AutoCloseEmailSecurityConfigurationTicket = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_AUTO_CLOSE_EMAIL_SECURITY_CONFIGURATION_TICKET], out var enabled) && enabled);
            ui.AutoCloseEmailSecurityConfigurationTicketStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_AUTO_CLOSE_EMAIL_SECURITY_CONFIGURATION_TICKET_STATUS_NAME] ?? string.Empty);

            // MdpBaselineUserConsentSettingsAlert
            ui.TicketBaselineUserConsentSettingsBoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_BASELINE_USER_CONSENT_SETTINGS_BOARD_NAME] ?? string.Empty);
            // Baseline user consent tickets carry only board, type, subtype and budget.
            ui.TicketBaselineUserConsentSettingsTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_BASELINE_USER_CONSENT_SETTINGS_TYPE_NAME] ?? string.Empty);
            ui.TicketBaselineUserConsentSettingsSubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_BASELINE_USER_CONSENT_SETTINGS_SUBTYPE_NAME] ?? string.Empty);
            // The budget is invariant-culture TryParse, null when missing.
            ui.TicketBaselineUserConsentSettingsBudgetHours = Safe(() => double.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_BASELINE_USER_CONSENT_SETTINGS_BUDGET_HOURS], CultureInfo.InvariantCulture, out var budget) ? budget : (double?)null);

            // MdpBaselineStandardProtectionAlert
            ui.TicketBaselineStandardProtectionBoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_BASELINE_STANDARD_PROTECTION_BOARD_NAME] ?? string.Empty);
            // Baseline standard protection mirrors the user consent group: four fields and no
            // auto-close.
            ui.TicketBaselineStandardProtectionTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_BASELINE_STANDARD_PROTECTION_TYPE_NAME] ?? string.Empty);
            ui.TicketBaselineStandardProtectionSubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_BASELINE_STANDARD_PROTECTION_SUBTYPE_NAME] ?? string.Empty);
            // Budget parsing is culture-fixed and yields null for missing or malformed text.
            ui.TicketBaselineStandardProtectionBudgetHours = Safe(() => double.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_BASELINE_STANDARD_PROTECTION_BUDGET_HOURS], CultureInfo.InvariantCulture, out var budget) ? budget : (double?)null);

            // Global admin without MFA tickets have board, type, subtype, budget and an auto-close
            // pair. They are the ticket fields for the matching default switch above.
            ui.TicketGlobalAdminWithoutMfaBoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_GLOBAL_ADMIN_WITHOUT_MFA_BOARD_NAME] ?? string.Empty);
            ui.TicketGlobalAdminWithoutMfaTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_GLOBAL_ADMIN_WITHOUT_MFA_TYPE_NAME] ?? string.Empty);
            ui.TicketGlobalAdminWithoutMfaSubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_GLOBAL_ADMIN_WITHOUT_MFA_SUBTYPE_NAME] ?? string.Empty);
            // The budget is parsed with the invariant culture and is null on failure.
            ui.TicketGlobalAdminWithoutMfaBudgetHours = Safe(() => double.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_GLOBAL_ADMIN_WITHOUT_MFA_BUDGET_HOURS], CultureInfo.InvariantCulture, out var budget) ? budget : (double?)null);
            // Auto-close stays off unless "true" is stored.
            ui.TicketGlobalAdminWithoutMfaAutoCloseEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_GLOBAL_ADMIN_WITHOUT_MFA_AUTO_CLOSE_ENABLED], out var enabled) && enabled);
            ui.TicketGlobalAdminWithoutMfaAutoCloseStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_GLOBAL_ADMIN_WITHOUT_MFA_AUTO_CLOSE_STATUS_NAME] ?? string.Empty);

            // MDP User Automation Request
            ui.TicketUserAutomationRequestBoardName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_USER_AUTOMATION_REQUEST_BOARD_NAME] ?? string.Empty);
            // User automation request tickets have board, type, subtype, priority, budget and
            // auto-close fields.
            ui.TicketUserAutomationRequestTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_USER_AUTOMATION_REQUEST_TYPE_NAME] ?? string.Empty);
            ui.TicketUserAutomationRequestSubTypeName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_USER_AUTOMATION_REQUEST_SUBTYPE_NAME] ?? string.Empty);
            ui.TicketUserAutomationRequestPriorityName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_USER_AUTOMATION_REQUEST_PRIORITY_NAME] ?? string.Empty);
            // The assignment spans two lines but follows the same invariant-culture TryParse
            // pattern, with null on failure.
            ui.TicketUserAutomationRequestBudgetHours =
                Safe(() => double.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_USER_AUTOMATION_REQUEST_BUDGET_HOURS], CultureInfo.InvariantCulture, out var budget) ? budget : (double?)null);
            // The flag is true only for a stored "true" in any case.
            ui.TicketUserAutomationRequestAutoCloseEnabled = Safe(() => bool.TryParse(source[UserSettings.CONNECT_WISE_POLICY_TICKET_USER_AUTOMATION_REQUEST_AUTO_CLOSE_ENABLED], out var result) && result);
            ui.TicketUserAutomationRequestAutoCloseStatusName = Safe(() => source[UserSettings.CONNECT_WISE_POLICY_TICKET_USER_AUTOMATION_REQUEST_AUTO_CLOSE_STATUS_NAME] ?? string.Empty);

            // The returned object is the instance from the core mapper with every property above
            // assigned. Nested tickets exist even when no related key was stored, because each
            // group creates its ticket with `??=` before filling it.
            return ui;
        }
    }
}
