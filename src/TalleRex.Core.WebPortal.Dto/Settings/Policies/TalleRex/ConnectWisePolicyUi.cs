/*
 * Holds, as plain properties with no logic, every value of the service-desk integration settings
 * form: connection details, two write-only secrets, ticket routing per alert kind, default
 * auto-ticket flags, opportunity defaults, reporting statuses and scheduling. The class derives
 * from PolicyUiBase and has no methods, so nothing here orders calls or checks values; whatever
 * reads the form applies the rules. Most text fields start as string.Empty, most numeric fields
 * are nullable, and the flags default to false except for three that start true. Many alert kinds
 * repeat the same board, type, subtype, budget-hours and auto-close pattern under their own name
 * prefix, while newer kinds use a shared ConnectWisePolicyTicket object instead.
 */
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

/// <summary>
/// Settings form for the service-desk integration: ticket routing, priorities, auto-close rules and
/// opportunity defaults. Each ticket kind is configured by board, type and subtype names plus
/// optional budget hours.
/// </summary>
public class ConnectWisePolicyUi : PolicyUiBase
{
    /// <summary>
    /// A plain flag defaulting to false; nothing in this class clears or ignores the other fields
    /// while it is off, so their values stay as entered.
    /// </summary>
    public bool IntegrationEnabled { get; set; }
    /// <summary>
    /// These connection strings start as string.Empty rather than null, so code that tests for an
    /// unconfigured value should test for empty text.
    /// </summary>
    public string ApiUrl { get; set; } = string.Empty;
    public string CompanyId { get; set; } = string.Empty;
    public string ClientId { get; set; } = string.Empty;

    /// <summary>
    /// Write-only: the stored key is never sent back to the form, so an empty value here does not
    /// by itself mean "no key".
    /// </summary>
    [WriteOnlySecret]
    public string PrivateKey { get; set; } = string.Empty;
    /// <summary>
    /// Defaults to true so that saving the form without typing a new private key keeps the stored
    /// one; set it to false only when PrivateKey carries a replacement.
    /// </summary>
    public bool UseExistingPrivateKey { get; set; } = true;
    /// <summary>
    /// Unlike PrivateKey, this key has no WriteOnlySecret attribute and no keep flag, so it is
    /// handled like any ordinary text field.
    /// </summary>
    public string PublicKey { get; set; } = string.Empty;
    /// <summary>
    /// These three names are the routing for incident tickets; each later alert kind repeats the
    /// same board, type and subtype trio under its own prefix.
    /// </summary>
    public string TicketBoardName { get; set; } = string.Empty;
    public string TicketTypeName { get; set; } = string.Empty;
    public string TicketSubTypeName { get; set; } = string.Empty;
    /// <summary>
    /// The five incident priority fields map incident severities to priority names on the service
    /// desk, from informational up to emergency.
    /// </summary>
    public string TicketIncidentPriorityInformational { get; set; } = string.Empty;
    public string TicketIncidentPriorityLow { get; set; } = string.Empty;
    public string TicketIncidentPriorityMedium { get; set; } = string.Empty;
    public string TicketIncidentPriorityHigh { get; set; } = string.Empty;
    public string TicketIncidentPriorityEmergency { get; set; } = string.Empty;
    /// <summary>
    /// Nullable budget hours: null means no budget is set, which is different from a budget of zero
    /// hours.
    /// </summary>
    public double? TicketBudgetHours { get; set; }
    /// <summary>
    /// This incident auto-close flag has no matching status-name field, unlike the auto-close flags
    /// of most later ticket kinds.
    /// </summary>
    public bool TicketIncidentAutoCloseEnabled { get; set; }
    /// <summary>
    /// The mailbox space report group carries its own status name and priority text besides the
    /// usual routing trio, fields most other groups lack.
    /// </summary>
    public string TicketMailboxesSpaceReportBoardName { get; set; } = string.Empty;
    public string TicketMailboxesSpaceReportTypeName { get; set; } = string.Empty;
    public string TicketMailboxesSpaceReportSubTypeName { get; set; } = string.Empty;
    public string TicketMailboxesSpaceReportStatusName { get; set; } = string.Empty;
    public string TicketMailboxesSpaceReportPriority { get; set; } = string.Empty;
    public double? TicketMailboxesSpaceReportBudgetHours { get; set; }
    public bool TicketMailboxesSpaceReportAutoCloseEnabled { get; set; }
    /// <summary>
    /// The status name pairs with the auto-close flag above; the class does not tie the two
    /// together, so a name can remain while the flag is off.
    /// </summary>
    public string TicketMailboxesSpaceReportAutoCloseStatusName { get; set; } = string.Empty;
    /// <summary>
    /// The recommendation group has routing and budget hours only, with no auto-close fields.
    /// </summary>
    public string TicketRecommendationBoardName { get; set; } = string.Empty;
    public string TicketRecommendationTypeName { get; set; } = string.Empty;
    public string TicketRecommendationSubTypeName { get; set; } = string.Empty;
    public double? TicketRecommendationBudgetHours { get; set; }
    /// <summary>
    /// These contact-related names are plain text values with empty defaults; an empty value is not
    /// distinguished from an unset one.
    /// </summary>
    public string InactiveContactTicketStatusName { get; set; } = string.Empty;
    public string ContactPortalSecurityLevelName { get; set; } = string.Empty;
    public string ContactVipCustomFieldName { get; set; } = string.Empty;
    public string RetiredContactTypeName { get; set; } = string.Empty;
    /// <summary>
    /// Grouped ticket settings start as empty objects rather than null, so a form that omits them
    /// still binds to a usable default.
    /// </summary>
    public ConnectWisePolicyTicket TicketRiskDetection { get; set; } = new ConnectWisePolicyTicket();
    /// <summary>
    /// Each grouped ticket property is initialized with its own new instance, so changing one group
    /// never changes another.
    /// </summary>
    public ConnectWisePolicyTicket TicketMissingO365Users { get; set; } = new ConnectWisePolicyTicket();
    /// <summary>
    /// The expiring-certificate group follows the full pattern: nullable budget hours, routing
    /// trio, then an auto-close flag with its status name.
    /// </summary>
    public double? TicketExpiringAppleCertificateBudgetHours { get; set; }
    public string TicketExpiringAppleCertificateBoardName { get; set; } = string.Empty;
    public string TicketExpiringAppleCertificateTypeName { get; set; } = string.Empty;
    public string TicketExpiringAppleCertificateSubTypeName { get; set; } = string.Empty;
    public bool TicketExpiringAppleCertificateAutoCloseEnabled { get; set; }
    public string TicketExpiringAppleCertificateAutoCloseStatusName { get; set; } = string.Empty;
    /// <summary>
    /// The expiring-token group has the same shape as the certificate group.
    /// </summary>
    public double? TicketExpiringAppleVppTokenBudgetHours { get; set; }
    public string TicketExpiringAppleVppTokenBoardName { get; set; } = string.Empty;
    public string TicketExpiringAppleVppTokenTypeName { get; set; } = string.Empty;
    public string TicketExpiringAppleVppTokenSubTypeName { get; set; } = string.Empty;
    public bool TicketExpiringAppleVppTokenAutoCloseEnabled { get; set; }
    public string TicketExpiringAppleVppTokenAutoCloseStatusName { get; set; } = string.Empty;
    /// <summary>
    /// The end-of-servicing group adds a dispatcher status name to the usual pattern, used together
    /// with the move-after-days pair below.
    /// </summary>
    public double? TicketWindowsUpdateEndOfServicingBudgetHours { get; set; }
    public string TicketWindowsUpdateEndOfServicingBoardName { get; set; } = string.Empty;
    public string TicketWindowsUpdateEndOfServicingTypeName { get; set; } = string.Empty;
    public string TicketWindowsUpdateEndOfServicingSubTypeName { get; set; } = string.Empty;
    public string TicketWindowsUpdateEndOfServicingDispatcherStatusName { get; set; } = string.Empty;
    /// <summary>
    /// The flag and the day count work as a pair: the day count is only meaningful while the flag
    /// is on, and null leaves it unset.
    /// </summary>
    public bool WindowsUpdateEndOfServicingMoveToDispatcherAfterXDaysEnabled { get; set; }
    /// <summary>
    /// The class sets no range on the day count, so zero or negative values are not rejected here.
    /// </summary>
    public int? WindowsUpdateEndOfServicingMoveToDispatcherAfterXDays { get; set; }
    public bool TicketWindowsUpdateEndOfServicingAutoCloseEnabled { get; set; }
    public string TicketWindowsUpdateEndOfServicingAutoCloseStatusName { get; set; } = string.Empty;
    /// <summary>
    /// The SLA-not-met group repeats the end-of-servicing layout, including its own dispatcher
    /// status and move-after-days pair.
    /// </summary>
    public double? TicketWindowsUpdateSlaNotMetBudgetHours { get; set; }
    public string TicketWindowsUpdateSlaNotMetBoardName { get; set; } = string.Empty;
    public string TicketWindowsUpdateSlaNotMetTypeName { get; set; } = string.Empty;
    public string TicketWindowsUpdateSlaNotMetSubTypeName { get; set; } = string.Empty;
    public string TicketWindowsUpdateSlaNotMetDispatcherStatusName { get; set; } = string.Empty;
    public bool WindowsUpdateSlaNotMetMoveToDispatcherAfterXDaysEnabled { get; set; }
    public int? WindowsUpdateSlaNotMetMoveToDispatcherAfterXDays { get; set; }
    public bool TicketWindowsUpdateSlaNotMetAutoCloseEnabled { get; set; }
    public string TicketWindowsUpdateSlaNotMetAutoCloseStatusName { get; set; } = string.Empty;
    /// <summary>
    /// The WindowsIsntActivated group repeats the same layout again, with its own independent flag
    /// and day count.
    /// </summary>
    public double? TicketWindowsUpdateWindowsIsntActivatedBudgetHours { get; set; }
    public string TicketWindowsUpdateWindowsIsntActivatedBoardName { get; set; } = string.Empty;
    public string TicketWindowsUpdateWindowsIsntActivatedTypeName { get; set; } = string.Empty;
    public string TicketWindowsUpdateWindowsIsntActivatedSubTypeName { get; set; } = string.Empty;
    public string TicketWindowsUpdateWindowsIsntActivatedDispatcherStatusName { get; set; } = string.Empty;
    public bool WindowsUpdateWindowsIsntActivatedMoveToDispatcherAfterXDaysEnabled { get; set; }
    public int? WindowsUpdateWindowsIsntActivatedMoveToDispatcherAfterXDays { get; set; }
    public bool TicketWindowsUpdateWindowsIsntActivatedAutoCloseEnabled { get; set; }
    public string TicketWindowsUpdateWindowsIsntActivatedAutoCloseStatusName { get; set; } = string.Empty;
    /// <summary>
    /// The DefaultAutoTicketCreation flags are starting values for automatic ticket creation per
    /// alert kind; all are false unless set.
    /// </summary>
    public bool DefaultAutoTicketCreationForIncidentsEnabled { get; set; }
    public bool DefaultAutoTicketCreationForRecommendationsHighEnabled { get; set; }
    public bool DefaultAutoTicketCreationForRecommendationsMediumEnabled { get; set; }
    public bool DefaultAutoTicketCreationForRecommendationsLowEnabled { get; set; }
    public bool DefaultAutoTicketCreationForRiskyUsersEnabled { get; set; }
    public bool DefaultAutoTicketCreationForRiskySignInsEnabled { get; set; }
    public bool DefaultAutoTicketCreationForRiskDetectionsEnabled { get; set; }
    public bool DefaultAutoTicketCreationForExpiringAppleCertificatesEnabled { get; set; }
    public bool DefaultAutoTicketCreationForExpiringAppleVppTokensEnabled { get; set; }
    public bool DefaultAutoTicketCreationForSecurityComplianceBaselinePolicyEnabled { get; set; }
    public bool DefaultAutoTicketCreationForBaselineUserConsentSettingsEnabled { get; set; }
    public bool DefaultAutoTicketCreationForBaselineStandardProtectionEnabled { get; set; }
    /// <summary>
    /// Sits among the auto-ticket defaults but concerns contact syncing rather than tickets; like
    /// the rest it starts false.
    /// </summary>
    public bool DefaultSyncContactsEnabled { get; set; }
    /// <summary>
    /// The baseline-policy group follows the full pattern with budget hours and an auto-close pair.
    /// </summary>
    public double? TicketSecurityComplianceBaselinePolicyBudgetHours { get; set; }
    public string TicketSecurityComplianceBaselinePolicyBoardName { get; set; } = string.Empty;
    public string TicketSecurityComplianceBaselinePolicyTypeName { get; set; } = string.Empty;
    public string TicketSecurityComplianceBaselinePolicySubTypeName { get; set; } = string.Empty;
    public bool TicketSecurityComplianceBaselinePolicyAutoCloseEnabled { get; set; }
    public string TicketSecurityComplianceBaselinePolicyAutoCloseStatusName { get; set; } = string.Empty;
    /// <summary>
    /// This user-scope group has routing names only, with no budget hours or auto-close fields.
    /// </summary>
    public string TicketSecurityComplianceIntuneMdmUserScopeBoardName { get; set; } = string.Empty;
    public string TicketSecurityComplianceIntuneMdmUserScopeTypeName { get; set; } = string.Empty;
    public string TicketSecurityComplianceIntuneMdmUserScopeSubTypeName { get; set; } = string.Empty;
    public ConnectWisePolicyTicket TicketExpiringAzureApps { get; set; } = new ConnectWisePolicyTicket();
    public ConnectWisePolicyTicket TicketAppConsentApproval { get; set; } = new ConnectWisePolicyTicket();
    public ConnectWisePolicyTicket TicketUkgTerminatedUser { get; set; } = new ConnectWisePolicyTicket();
    public ConnectWisePolicyTicket TicketExpiringGdap { get; set; } = new ConnectWisePolicyTicket();
    public ConnectWisePolicyTicket TicketBackupFailure { get; set; } = new ConnectWisePolicyTicket();
    public ConnectWisePolicyTicket TicketDeviceDiagnosis { get; set; } = new ConnectWisePolicyTicket();
    /// <summary>
    /// The on/off flag and the extra diagnosis options sit beside the TicketDeviceDiagnosis group
    /// object rather than inside it.
    /// </summary>
    public bool TicketDeviceDiagnosisEnabled { get; set; }
    public bool TicketDeviceDiagnosisAttachBundleOnAppend { get; set; }
    /// <summary>
    /// Three priority names map the diagnosis urgency levels Now, Soon and Monitor; each starts as
    /// empty text.
    /// </summary>
    public string TicketDeviceDiagnosisPriorityNow { get; set; } = string.Empty;
    public string TicketDeviceDiagnosisPrioritySoon { get; set; } = string.Empty;
    public string TicketDeviceDiagnosisPriorityMonitor { get; set; } = string.Empty;
    /// <summary>
    /// Defaults to true, so diagnosis results are appended as internal notes unless turned off.
    /// </summary>
    public bool TicketDeviceDiagnosisAppendAsInternalNote { get; set; } = true;
    /// <summary>
    /// Attachment cap in megabytes, defaulting to 50; unlike the other numeric settings it is not
    /// nullable, so it always has a value.
    /// </summary>
    public int TicketDeviceDiagnosisMaxAttachmentMb { get; set; } = 50;
    /// <summary>
    /// Another grouped ticket object, initialized like the others so it is never null on a newly
    /// built form.
    /// </summary>
    public ConnectWisePolicyTicket TicketConnectorAuthFailure { get; set; } = new ConnectWisePolicyTicket();
    /// <summary>
    /// Opportunity defaults: won and lost outcomes are stored as text values, not flags or numbers.
    /// </summary>
    public string OpportunitySalesRepIdentityDefault { get; set; } = string.Empty;
    public string OpportunityStatusNameDefault { get; set; } = string.Empty;
    public string OpportunityStageNameDefault { get; set; } = string.Empty;
    public string OpportunityWonStatusValue { get; set; } = string.Empty;
    public string OpportunityLostStatusValue { get; set; } = string.Empty;
    /// <summary>
    /// The mailbox-maintenance opportunity fields keep their own sales rep and won/lost values but
    /// have no status or stage defaults.
    /// </summary>
    public string MailboxMaintenanceOpportunitySalesRepIdentityDefault { get; set; } = string.Empty;
    public string MailboxMaintenanceOpportunityWonStatusValue { get; set; } = string.Empty;
    public string MailboxMaintenanceOpportunityLostStatusValue { get; set; } = string.Empty;
    /// <summary>
    /// This storage kind combines a grouped ticket object with its own set of opportunity fields.
    /// </summary>
    public ConnectWisePolicyTicket TicketSharePointOnlineStorage { get; set; } = new ConnectWisePolicyTicket();
    public string SharePointOnlineStorageOpportunitySalesRepIdentityDefault { get; set; } = string.Empty;
    public string SharePointOnlineStorageOpportunityWonStatusValue { get; set; } = string.Empty;
    public string SharePointOnlineStorageOpportunityLostStatusValue { get; set; } = string.Empty;
    public string TicketEmailSecurityAlertBoardName { get; set; } = string.Empty;
    public string TicketEmailSecurityAlertTypeName { get; set; } = string.Empty;
    public string TicketEmailSecurityAlertSubTypeName { get; set; } = string.Empty;
    public double? TicketEmailSecurityAlertBudgetHours { get; set; }
    /// <summary>
    /// A nullable day count for how far back data is read; null leaves the window unset.
    /// </summary>
    public int? TicketEmailSecurityAlertGetDataWithinLastXDays { get; set; }
    public bool TicketEmailSecurityAlertAutoCloseEnabled { get; set; }
    public string TicketEmailSecurityAlertAutoCloseStatusName { get; set; } = string.Empty;
    /// <summary>
    /// The Intune settings group follows the full pattern: routing trio, budget hours and an
    /// auto-close pair.
    /// </summary>
    public string TicketIntuneSettingsBoardName { get; set; } = string.Empty;
    public string TicketIntuneSettingsTypeName { get; set; } = string.Empty;
    public string TicketIntuneSettingsSubTypeName { get; set; } = string.Empty;
    public double? TicketIntuneSettingsBudgetHours { get; set; }
    public bool TicketIntuneSettingsAutoCloseEnabled { get; set; }
    public string TicketIntuneSettingsAutoCloseStatusName { get; set; } = string.Empty;

    /// <summary>
    /// Write-only like PrivateKey: the stored connection string is not returned to the form.
    /// </summary>
    [WriteOnlySecret]
    public string DbConnectionString { get; set; } = string.Empty;
    /// <summary>
    /// Defaults to true so the stored connection string survives a save unless a new one is
    /// supplied and this is cleared.
    /// </summary>
    public bool UseExistingDbConnectionString { get; set; } = true;
    /// <summary>
    /// Status lists such as this one are held as single strings, not arrays.
    /// </summary>
    public string ClosedTicketStatuses { get; set; } = string.Empty;
    /// <summary>
    /// Not nullable, so an unset form yields 0 rather than "no target".
    /// </summary>
    public int TargetSLAComplianceRate { get; set; }
    /// <summary>
    /// Declared as a nullable string with no initializer, so unlike most text fields here it is
    /// null until set.
    /// </summary>
    public string? BaseTicketsUrl { get; set; }
    public string CurrentTicketCountBoard { get; set; } = string.Empty;
    /// <summary>
    /// These status lists are single strings as well, like ClosedTicketStatuses.
    /// </summary>
    public string MissedAppointmentStatuses { get; set; } = string.Empty;
    public string FollowUpStatuses { get; set; } = string.Empty;
    /// <summary>
    /// Defaults to the last 30 days when no range is chosen.
    /// </summary>
    public DateRangePeriod EmployeesDefaultDateRange { get; set; } = DateRangePeriod.Last30Days;
    /// <summary>
    /// The incorrect-DNS group adds a priority name to the full pattern.
    /// </summary>
    public double? TicketDomainIncorrectDnsServersBudgetHours { get; set; }
    public string TicketDomainIncorrectDnsServersBoardName { get; set; } = string.Empty;
    public string TicketDomainIncorrectDnsServersTypeName { get; set; } = string.Empty;
    public string TicketDomainIncorrectDnsServersSubTypeName { get; set; } = string.Empty;
    public string TicketDomainIncorrectDnsServersPriorityName { get; set; } = string.Empty;
    public bool TicketDomainIncorrectDnsServersAutoCloseEnabled { get; set; }
    public string TicketDomainIncorrectDnsServersAutoCloseStatusName { get; set; } = string.Empty;
    /// <summary>
    /// Both schedule values are in minutes; null leaves them unset.
    /// </summary>
    public int? ScheduleIntervalMinutes { get; set; }
    /// <summary>
    /// Paired with ScheduleIntervalMinutes; neither value has a range check in this class.
    /// </summary>
    public int? ScheduleBufferMinutes { get; set; }
    /// <summary>
    /// This group has routing, budget hours and a priority name; its auto-close settings follow
    /// under the DMARC names below.
    /// </summary>
    public double? TicketDomainRecordsDoesNotExistBudgetHours { get; set; }
    public string TicketDomainRecordsDoesNotExistBoardName { get; set; } = string.Empty;
    public string TicketDomainRecordsDoesNotExistTypeName { get; set; } = string.Empty;
    public string TicketDomainRecordsDoesNotExistSubTypeName { get; set; } = string.Empty;
    public string TicketDomainRecordsDoesNotExistPriorityName { get; set; } = string.Empty;
    /// <summary>
    /// The DMARC auto-close flag and its status name use their own naming instead of the
    /// Ticket...AutoClose pattern, so search for them by these names as they stand.
    /// </summary>
    public bool AutoCloseNocCompliantDmarcTicket { get; set; }
    public string AutoCloseNonCompliantDmarcTicketStatusName { get; set; } = string.Empty;
    public double? TicketEmailSecurityConfigurationBudgetHours { get; set; }
    public string TicketEmailSecurityConfigurationBoardName { get; set; } = string.Empty;
    public string TicketEmailSecurityConfigurationTypeName { get; set; } = string.Empty;
    public string TicketEmailSecurityConfigurationSubTypeName { get; set; } = string.Empty;
    public string TicketEmailSecurityConfigurationPriorityName { get; set; } = string.Empty;
    /// <summary>
    /// This auto-close pair also uses its own naming, tied to the email security configuration
    /// group above by the shared name only.
    /// </summary>
    public bool AutoCloseEmailSecurityConfigurationTicket { get; set; }
    public string AutoCloseEmailSecurityConfigurationTicketStatusName { get; set; } = string.Empty;
    /// <summary>
    /// The user-consent baseline group has routing and budget hours only, with no auto-close
    /// fields.
    /// </summary>
    public double? TicketBaselineUserConsentSettingsBudgetHours { get; set; }
    public string TicketBaselineUserConsentSettingsBoardName { get; set; } = string.Empty;
    public string TicketBaselineUserConsentSettingsTypeName { get; set; } = string.Empty;
    public string TicketBaselineUserConsentSettingsSubTypeName { get; set; } = string.Empty;
    /// <summary>
    /// The standard-protection baseline group has the same reduced shape as the user-consent group.
    /// </summary>
    public double? TicketBaselineStandardProtectionBudgetHours { get; set; }
    public string TicketBaselineStandardProtectionBoardName { get; set; } = string.Empty;
    public string TicketBaselineStandardProtectionTypeName { get; set; } = string.Empty;
    public string TicketBaselineStandardProtectionSubTypeName { get; set; } = string.Empty;
    /// <summary>
    /// The admin-without-MFA group follows the full pattern with an auto-close pair.
    /// </summary>
    public double? TicketGlobalAdminWithoutMfaBudgetHours { get; set; }
    public string TicketGlobalAdminWithoutMfaBoardName { get; set; } = string.Empty;
    public string TicketGlobalAdminWithoutMfaTypeName { get; set; } = string.Empty;
    public string TicketGlobalAdminWithoutMfaSubTypeName { get; set; } = string.Empty;
    public bool TicketGlobalAdminWithoutMfaAutoCloseEnabled { get; set; }
    public string TicketGlobalAdminWithoutMfaAutoCloseStatusName { get; set; } = string.Empty;
    /// <summary>
    /// More DefaultAutoTicketCreation flags, kept apart from the earlier block; all start false
    /// like the rest.
    /// </summary>
    public bool DefaultAutoTicketCreationForEmailSecurityAlertsEnabled { get; set; }
    public bool DefaultAutoTicketCreationForDomainsDkimSignatureEnabled { get; set; }
    public bool DefaultAutoTicketCreationForIntuneSettingsEnabled { get; set; }
    public bool DefaultAutoTicketCreationForGlobalAdminsWithoutMfaEnabled { get; set; }
    /// <summary>
    /// The user automation request group carries a priority name besides the full pattern.
    /// </summary>
    public double? TicketUserAutomationRequestBudgetHours { get; set; }
    public string TicketUserAutomationRequestBoardName { get; set; } = string.Empty;
    public string TicketUserAutomationRequestTypeName { get; set; } = string.Empty;
    public string TicketUserAutomationRequestSubTypeName { get; set; } = string.Empty;
    public string TicketUserAutomationRequestPriorityName { get; set; } = string.Empty;
    public bool TicketUserAutomationRequestAutoCloseEnabled { get; set; }
    public string TicketUserAutomationRequestAutoCloseStatusName { get; set; } = string.Empty;
    /// <summary>
    /// These six trailing fields are nullable strings with no initializer, so they are null rather
    /// than empty until set; each Title field sits next to the value it goes with.
    /// </summary>
    public string? CompanyIdTitle { get; set; }
    public string? ConnectWiseCompanyId { get; set; }
    public string? ConnectWiseDeviceId { get; set; }
    public string? PingHoursTitle { get; set; }
    public string? PingHours { get; set; }
    public string? ConnectWisePingHours { get; set; }
}
