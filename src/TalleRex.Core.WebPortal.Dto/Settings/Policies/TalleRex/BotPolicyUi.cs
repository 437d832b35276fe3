/*
 * Carries the bot policy settings edited in the portal as one flat, mutable object derived from
 * PolicyUiBase, with no methods and so no required call order. Properties are grouped by shared
 * name prefixes, and most groups pair an enable flag, an optional agent model id, a board filter,
 * a chat target and note or message switches. Almost every string, array, list and dictionary is
 * initialized to an empty value, so a new instance has no null collections. The last five strings
 * have no initializer and start out null. Each secret is paired with a UseExisting flag that
 * starts out true.
 */
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.Bot;

namespace TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

public class BotPolicyUi : PolicyUiBase
{
    /// <summary>
    /// Defaults to false, like every bool here without an initializer; the bools that start true
    /// are the ones with an explicit initializer, such as the UseExisting flags and the shadow-mode
    /// flags.
    /// </summary>
    public bool PolicyEnabled { get; set; }
    /// <summary>
    /// Model ids are nullable so that no model chosen (null, the default) stays distinct from an id
    /// of 0; the same holds for every AgentModelId property below.
    /// </summary>
    public int? FunctionAgentModelId { get; set; }
    public int? DiagnosticsAgentModelId { get; set; }
    /// <summary>
    /// Held as a single string rather than a collection, like the other plural-sounding settings
    /// (board, status and company lists); this class enforces no format on them.
    /// </summary>
    public string DiagnosticsManagedProducts { get; set; } = string.Empty;
    public string DiagnosticsAgentProductName { get; set; } = string.Empty;
    public string DiagnosticsAgentProcessPattern { get; set; } = string.Empty;
    public string DiagnosticsCdbPath { get; set; } = string.Empty;
    public string AzureSearchEndpoint { get; set; } = string.Empty;
    /// <summary>
    /// Marked with WriteOnlySecret and starts empty, while the UseExistingAzureSearchApiKey flag
    /// that follows starts true; keep each pair together when adding or renaming secrets, as the
    /// same pattern repeats for the alternate search key, the history API key and the bus
    /// connection string.
    /// </summary>
    [WriteOnlySecret]
    public string AzureSearchApiKey { get; set; } = string.Empty;
    public bool UseExistingAzureSearchApiKey { get; set; } = true;
    public string TicketIndexName { get; set; } = string.Empty;
    /// <summary>
    /// The alternate search settings mirror the primary endpoint, key, flag and index name one for
    /// one, and nothing here requires both sets to be filled.
    /// </summary>
    public string AltAzureSearchEndpoint { get; set; } = string.Empty;
    [WriteOnlySecret]
    public string AltAzureSearchApiKey { get; set; } = string.Empty;
    public bool UseExistingAltAzureSearchApiKey { get; set; } = true;
    public string AltTicketIndexName { get; set; } = string.Empty;
    public string SourceTicketId { get; set; } = string.Empty;
    public string GetHistoryApiEndpoint { get; set; } = string.Empty;
    [WriteOnlySecret]
    public string GetHistoryApiKey { get; set; } = string.Empty;
    public bool UseExistingGetHistoryApiKey { get; set; } = true;
    /// <summary>
    /// Keyed by Bot.TicketPriorityDto, so lookups use that type's equality; the dictionary indexer
    /// overwrites on a duplicate key while Add throws, and a new instance starts empty rather than
    /// null.
    /// </summary>
    public Dictionary<Bot.TicketPriorityDto, string> TicketPriorities { get; set; } = new();
    public string AppManifestId { get; set; } = string.Empty;
    public string AppManifestVersion { get; set; } = string.Empty;
    /// <summary>
    /// Raw manifest bytes, starting as an empty array rather than null; the id, version and file
    /// name around it are separate strings, so nothing here keeps them consistent with the bytes.
    /// </summary>
    public byte[] AppManifestData { get; set; } = Array.Empty<byte>();
    public string AppManifestFileName { get; set; } = string.Empty;
    [WriteOnlySecret]
    public string AzureBusConnectionString { get; set; } = string.Empty;
    public bool UseExistingAzureBusConnectionString { get; set; } = true;
    public string AzureBusPrimaryQueue { get; set; } = string.Empty;
    public string AzureBusSecondaryQueue { get; set; } = string.Empty;
    public string AzureBusSecurityQueue { get; set; } = string.Empty;
    public int? TicketClassificationAgentModelId { get; set; }
    public string TicketClassificationBoard { get; set; } = string.Empty;
    public bool TicketClassificationChangeType { get; set; }
    public string TicketClassificationTeamsChat { get; set; } = string.Empty;
    public bool TicketClassificationAddNote { get; set; }
    public bool TicketClassificationSendMessage { get; set; }
    /// <summary>
    /// The three Unclassified fallback strings default to empty just like the board and chat
    /// strings, so an unset fallback and a deliberately blank one look the same.
    /// </summary>
    public string TicketClassificationUnclassifiedType { get; set; } = string.Empty;
    public string TicketClassificationUnclassifiedSubType { get; set; } = string.Empty;
    public string TicketClassificationUnclassifiedItem { get; set; } = string.Empty;
    public int? TicketPrioritizingAgentModelId { get; set; }
    public string TicketPrioritizingBoard { get; set; } = string.Empty;
    public string TicketPrioritizingIgnoreStatuses { get; set; } = string.Empty;
    public bool TicketPrioritizingChangePriority { get; set; }
    public string TicketPrioritizingTeamsChat { get; set; } = string.Empty;
    public string TicketPrioritizingEbox { get; set; } = string.Empty;
    public bool TicketPrioritizingAddNote { get; set; }
    public bool TicketPrioritizingSendMessage { get; set; }
    public int? TicketSummaryRewriteAgentModelId { get; set; }
    public bool TicketSummaryRewrite { get; set; }
    public string TicketSummaryRewriteBoard { get; set; } = string.Empty;
    public bool TicketSummaryRewriteChangeOldSummary { get; set; }
    public string TicketSummaryRewriteTeamsChat { get; set; } = string.Empty;
    public string TicketSummaryRewriteEbox { get; set; } = string.Empty;
    public bool TicketSummaryRewriteAddNote { get; set; }
    public bool TicketSummaryRewriteSendMessage { get; set; }
    public int? TicketDuplicateDetectionAgentModelId { get; set; }
    public bool TicketDuplicateDetection { get; set; }
    public string TicketDuplicateDetectionBoard { get; set; } = string.Empty;
    public bool TicketMergeDuplicatesForSameContact { get; set; }
    public bool TicketParentChildLinkSameCustomer { get; set; }
    /// <summary>
    /// Plain int with no initializer, so it starts at 0 minutes; nothing here rejects zero or
    /// negative values.
    /// </summary>
    public int TicketDetectPotentialServiceOutageThresholdInMin { get; set; }
    public bool TicketDetectPotentialServiceOutage { get; set; }
    public string TicketDuplicateDetectionTeamsChat { get; set; } = string.Empty;
    public string TicketDuplicateDetectionIgnoreCompanies { get; set; } = string.Empty;
    public bool TicketDuplicateDetectionAddNote { get; set; }
    public bool TicketDuplicateDetectionSendMessage { get; set; }
    public bool TicketDuplicateDetectionIgnoreTicketsFromTemplates { get; set; }
    public int? TicketAfterHoursAgentModelId { get; set; }
    public bool TicketAfterHoursChangeStatus { get; set; }
    public string TicketAfterHoursBoard { get; set; } = string.Empty;
    public string TicketAfterHoursTeamsChat { get; set; } = string.Empty;
    /// <summary>
    /// Constructed eagerly so callers can read or edit the business hours without a null check.
    /// </summary>
    public BusinessHoursDto TicketAfterHoursBusinessHours { get; set; } = new();
    public string TicketAfterHoursStatus { get; set; } = string.Empty;
    /// <summary>
    /// Starts as an empty array; arrays have a fixed length, so adding a priority means assigning a
    /// new array.
    /// </summary>
    public TicketPriorityDto[] TicketAfterHoursPriorities { get; set; } = Array.Empty<TicketPriorityDto>();
    public bool TicketAfterHoursAddNote { get; set; }
    public bool TicketAfterHoursSendMessage { get; set; }
    public bool AfterHoursEscalation { get; set; }
    /// <summary>
    /// Like the outage threshold above, this starts at 0 minutes and has no bound enforced here.
    /// </summary>
    public int AfterHoursNumberOfMinutesBeforeEscalation { get; set; }
    public string AfterHoursEscalationTeamsChat { get; set; } = string.Empty;
    public bool TicketSecurity { get; set; }
    public string TicketSecurityTeamsChat { get; set; } = string.Empty;
    public string TicketSecurityFullFeedTeamsChat { get; set; } = string.Empty;
    public int? TicketSecurityAgentModelId { get; set; }
    public string TicketSecuritySocBoards { get; set; } = string.Empty;
    public string TicketSecurityProcessingStatus { get; set; } = string.Empty;
    public string TicketSecurityProcessedStatus { get; set; } = string.Empty;
    public bool TicketSecuritySyncUser { get; set; }
    public bool TicketSecurityAddNote { get; set; }
    public bool TicketSecurityAddDiscussionNote { get; set; }
    public bool TicketSecuritySendMessage { get; set; }
    /// <summary>
    /// One of the few bools with a true default, so a new instance has it set unless it is cleared
    /// explicitly.
    /// </summary>
    public bool TicketSecurityAddRemediationTasks { get; set; } = true;
    public bool TicketSecurityDisableCompromisedUser { get; set; }
    public bool TicketSecurityRevokeMfaSessions { get; set; }
    public bool TicketSecurityResetPassword { get; set; }
    public bool TicketEmailReleaseQuarantine { get; set; }
    public bool TicketEmailReleaseQuarantineAllowSender { get; set; }
    public bool TicketEmailDeleteQuarantine { get; set; }
    public bool TicketEmailBlockSender { get; set; }
    public bool TicketEmailBlockDomain { get; set; }
    public bool TicketEmailAllowSender { get; set; }
    public bool TicketEmailRemoveListEntry { get; set; }
    public bool TicketEmailRemediate { get; set; }
    public bool TicketEmailRestoreRemediated { get; set; }
    public bool TicketEmailBlockSpamExperts { get; set; }
    public bool TicketEmailAllowSpamExperts { get; set; }
    public bool TicketEmailRemoveSpamExpertsEntry { get; set; }
    public bool TicketEmailSubmitToMicrosoft { get; set; }
    public bool TicketSecurityAlertOnCompromiseSuspected { get; set; }
    /// <summary>
    /// Both minimums are ints that start at 0; this class fixes no scale for them and clamps
    /// neither to a range.
    /// </summary>
    public int TicketSecurityEvidenceScoreMin { get; set; }
    public int TicketSecurityModelConfidenceMin { get; set; }
    public TicketPriorityDto[] TicketSecurityPriorities { get; set; } = Array.Empty<TicketPriorityDto>();
    public bool TicketSecurityAgenticAnalysis { get; set; }
    /// <summary>
    /// Shadow mode and posting shadow results to chat both start true, while
    /// TicketSecurityAgenticAnalysis starts false, so switching analysis on alone leaves both
    /// shadow flags set.
    /// </summary>
    public bool TicketSecurityAgenticAnalysisShadowMode { get; set; } = true;
    public bool TicketSecurityAgenticPostShadowToTeams { get; set; } = true;
    public string TicketSecurityAgenticTeamsChat { get; set; } = string.Empty;
    /// <summary>
    /// The five agentic limits start at 0 and carry no validation here, so a reader that sees 0
    /// cannot tell an unset limit from an explicit zero.
    /// </summary>
    public int TicketSecurityAgenticMaxIterations { get; set; }
    public int TicketSecurityAgenticMaxToolCalls { get; set; }
    public int TicketSecurityAgenticTimeoutMinutes { get; set; }
    public int TicketSecurityAgenticMaxTotalTokens { get; set; }
    public int TicketSecurityAgenticMaxOutputTokens { get; set; }
    public bool TicketPipelineAgentic { get; set; }
    /// <summary>
    /// Starts true like the security shadow flag, while TicketPipelineAgentic above starts false.
    /// </summary>
    public bool TicketPipelineAgenticShadowMode { get; set; } = true;
    /// <summary>
    /// A mutable list created with new, so runbooks can be added in place; the list itself does not
    /// prevent duplicate entries.
    /// </summary>
    public List<TicketRunbookDto> TicketRunbooks { get; set; } = new();
    public int? TicketOrchestratorAgentModelId { get; set; }
    public string TicketOrchestratorTeamsChat { get; set; } = string.Empty;
    /// <summary>
    /// Per-run limits come first, then per-ticket limits for tokens, tool calls and minutes; all
    /// are ints starting at 0, and the class does not check that a per-ticket limit is at least its
    /// per-run counterpart.
    /// </summary>
    public int TicketAgenticMaxIterationsPerRun { get; set; }
    public int TicketAgenticMaxToolCallsPerRun { get; set; }
    public int TicketAgenticMaxMinutesPerRun { get; set; }
    public int TicketAgenticMaxTokensPerRun { get; set; }
    public int TicketAgenticMaxOutputTokensPerTurn { get; set; }
    public int TicketAgenticMaxTokensPerTicket { get; set; }
    public int TicketAgenticMaxToolCallsPerTicket { get; set; }
    public int TicketAgenticMaxMinutesPerTicket { get; set; }
    public int? TicketPlannerAgentModelId { get; set; }
    public string TicketPlannerBoard { get; set; } = string.Empty;
    public string TicketPlannerTeamsChat { get; set; } = string.Empty;
    public bool TicketPlannerAddTask { get; set; }
    public bool TicketPlannerAddBudget { get; set; }
    public bool TicketPlannerChangeStatus { get; set; }
    public bool TicketPlannerAddNote { get; set; }
    public bool TicketPlannerSendMessage { get; set; }
    public bool TicketPlannerAllowCompanyTemplates { get; set; }
    public bool TicketPlannerAllowGlobalTemplates { get; set; }
    public bool TicketPlannerTemplatesAllBoards { get; set; }
    public int? TicketQaAgentModelId { get; set; }
    public string TicketQaBoard { get; set; } = string.Empty;
    public string TicketQaTeamsChat { get; set; } = string.Empty;
    public string TicketQaCompletedStatus { get; set; } = string.Empty;
    public bool TicketQaClosedStatusChange { get; set; }
    public string TicketQaClosedStatus { get; set; } = string.Empty;
    public bool TicketQaCycleBackStatusChange { get; set; }
    public string TicketQaCycleBackStatus { get; set; } = string.Empty;
    public bool TicketQaReviewTasks { get; set; }
    public bool TicketQaReviewTimes { get; set; }
    public bool TicketQaReviewWork { get; set; }
    public bool TicketQaReviewUser { get; set; }
    public bool TicketQaReviewSensitive { get; set; }
    public bool TicketQaReviewOther { get; set; }
    public bool TicketQaReviewClientCalledTech { get; set; }
    public bool TicketQaAddNote { get; set; }
    public bool TicketQaSendMessage { get; set; }
    public bool TicketQaReviewVipStatus { get; set; }
    public bool TicketQaRemoveUpcomingSchedules { get; set; }
    public bool TicketQaAddOnReviewEnabled { get; set; }
    public string TicketQaAddOnReviewStatus { get; set; } = string.Empty;
    public bool TicketQaAddOnReviewAddNote { get; set; }
    public string TicketQaAddOnReviewTeamsChat { get; set; } = string.Empty;
    public int? TicketSalesAgentModelId { get; set; }
    public string TicketSalesBoard { get; set; } = string.Empty;
    public bool TicketSalesStatusChange { get; set; }
    public string TicketSalesStatus { get; set; } = string.Empty;
    public string TicketSalesStage { get; set; } = string.Empty;
    public bool TicketSales { get; set; }
    public string TicketSalesTeamsChat { get; set; } = string.Empty;
    public bool TicketSalesAddNote { get; set; }
    public bool TicketSalesAddOpportunity { get; set; }
    public bool TicketSalesSendMessage { get; set; }
    public bool SchedulingGroupEnabled { get; set; }
    public int? SchedulingGroupAgentModelId { get; set; }
    public bool SchedulingGroupTestMode { get; set; }
    public string SchedulingGroupTestModeTeamsChat { get; set; } = string.Empty;
    /// <summary>
    /// Starts true while SchedulingGroupOrgs starts empty, so a new instance names no orgs and
    /// relies on the all-orgs flag; the flag and the list can disagree, since nothing links them.
    /// </summary>
    public bool SchedulingGroupAllOrgs { get; set; } = true;
    public string[] SchedulingGroupOrgs { get; set; } = Array.Empty<string>();
    public int? TicketSentimentAgentModelId { get; set; }
    public string TicketSentimentBoard { get; set; } = string.Empty;
    public bool SendNegativeSentimentNotification { get; set; }
    /// <summary>
    /// Starts at 33, the only int in this class with a nonzero initializer; its range is not
    /// checked here.
    /// </summary>
    public int NegativeSentimentThreshold { get; set; } = 33;
    public string NegativeSentimentTeamsChat { get; set; } = string.Empty;
    public bool TicketErrorSendMessage { get; set; }
    public string TicketErrorTeamsChat { get; set; } = string.Empty;
    public bool TicketCreationModificationAuditTrail { get; set; }
    public bool StaleTicketEnabled { get; set; }
    public string StaleTicketBoards { get; set; } = string.Empty;
    public string StaleTicketStatusesToProcess { get; set; } = string.Empty;
    public bool StaleTicketSendNotificationToTeams { get; set; }
    public string StaleTicketTeamsChat { get; set; } = string.Empty;
    public bool StaleTicketSendMessageToAssignee { get; set; }
    /// <summary>
    /// Starts at 0 days, with no lower bound enforced.
    /// </summary>
    public int StaleTicketDays { get; set; }
    public int? TicketServiceBoardSelectorAgentModelId { get; set; }
    public bool TicketServiceBoardSelector { get; set; }
    public bool TicketServiceBoardSelectorBoardUpdateEnabled { get; set; }
    public string TicketServiceBoardSelectorStatusesToProcess { get; set; } = string.Empty;
    public bool TicketServiceBoardSelectorAddNote { get; set; }
    public bool TicketServiceBoardSelectorSendMessage { get; set; }
    public string TicketServiceBoardSelectorTeamsChat { get; set; } = string.Empty;
    public bool TicketMetricsTaggingEnabled { get; set; }
    public string TicketMetricsTaggingBoards { get; set; } = string.Empty;
    public string TicketMetricsTaggingMissedAppointmentStatuses { get; set; } = string.Empty;
    public string TicketMetricsTaggingEscalationStatuses { get; set; } = string.Empty;
    public bool TicketCatchAllEnabled { get; set; }
    public string TicketCatchAllBoards { get; set; } = string.Empty;
    public bool TicketCatchAllAddNote { get; set; }
    public string TicketCatchAllTeamsChat { get; set; } = string.Empty;
    public bool TicketCatchAllSendTeamsChat { get; set; }
    /// <summary>
    /// The include and exclude ids are independent strings; nothing here stops the same value from
    /// appearing in both.
    /// </summary>
    public string TicketCatchAllId { get; set; } = string.Empty;
    public string TicketCatchAllExcludeId { get; set; } = string.Empty;
    public bool NewHireListenerEnabled { get; set; }
    public int? NewHireListenerAgentModelId { get; set; }
    /// <summary>
    /// The mappings are stored as one string, which this class neither parses nor validates.
    /// </summary>
    public string NewHireListenerChatMappings { get; set; } = string.Empty;
    /// <summary>
    /// This and the four strings after it have no initializer, unlike the rest of the class, so
    /// they are null on a new instance and need null checks, not just empty checks.
    /// </summary>
    public string BotPromptPolicies { get; set; }
    public string PolicyKey { get; set; }
    public string Version { get; set; }
    public string Locale { get; set; }
    public string CallSchedule { get; set; }
}
