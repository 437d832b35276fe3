/*
 * Converts a bot policy edited in the web UI into the flat, string-keyed UserSettings store, with
 * each setting held under its own key as text or null. ToUserSettings returns null for a null
 * policy. Otherwise its local Construct function fills one object initializer with the fixed
 * settings, then adds one entry per recognised ticket runbook. Strings are trimmed, optional ones
 * are coalesced to empty text first, flags and numbers become text, lists are comma-joined,
 * manifest bytes are Base64-encoded and business hours are JSON-serialized. The built settings
 * then go, together with the source, to FillUserSettingsTypeCore before being returned, so that
 * call sees the completed key set.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.Bot;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Bot.Policy;
using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.Core.WebPortal.Server.Mapper;

public static partial class WebMapper
{
    /// <summary>
    /// Returns null only when source is null; otherwise the result is a new UserSettings built from
    /// source. Values are turned into text in two styles: most flags go through ToStringCc, while
    /// the ticket security, email action, agentic and numeric settings use plain ToString, so code
    /// reading a key back must parse the form written for that key. Sixteen of the security and
    /// email action keys are string literals rather than UserSettings constants, so their exact
    /// spelling is the only link to the code that reads them. Stored text can differ from what was
    /// typed, because of trimming and quote stripping.
    /// </summary>
    public static UserSettings? ToUserSettings(BotPolicyUi? source)
    {
        // Local function whose parameter is never null, because it is called only after the null
        // check below. String properties fall into two groups. Those trimmed directly must be
        // non-null, or a NullReferenceException aborts the whole conversion. Those first passed
        // through `?? string.Empty` or `?.Trim() ?? string.Empty` (API keys, the bus connection
        // string, the diagnostics fields and most later optional fields) are stored as empty text
        // when null. Nullable agent model IDs use `?.ToString()`, so a missing model stores null
        // rather than empty text, and readers of those keys must accept a null value.
        UserSettings Construct(BotPolicyUi src)
        {
            // Values that are not strings are encoded to fit one text slot per key.
            // AppManifestData is Base64-encoded; an empty array stores "", while a null array
            // makes Convert.ToBase64String throw. Business hours are JSON with default serializer
            // options. Priority lists are cast to int and comma-joined: values 1 and 3 store
            // "1,3", and an empty list stores "". The CDB path loses whitespace first, then double
            // quotes, so ` "C:\Tools\cdb.exe" ` stores C:\Tools\cdb.exe. Scheduling group orgs are
            // trimmed and blank or null entries dropped: [" A ", "", null, "B"] stores "A,B".
            UserSettings settings = new()
            {
                [UserSettings.BOT_POLICY_ENABLED] = src.PolicyEnabled.ToStringCc(),
                [UserSettings.BOT_POLICY_FUNCTION_AGENT_MODEL] = src.FunctionAgentModelId.ToString(),
                [UserSettings.BOT_POLICY_GET_HISTORY_API_ENDPOINT] = src.GetHistoryApiEndpoint.Trim(),
                [UserSettings.BOT_POLICY_GET_HISTORY_API_KEY] = (src.GetHistoryApiKey ?? string.Empty).Trim(),
                [UserSettings.BOT_POLICY_APP_MANIFEST_ID] = src.AppManifestId.Trim(),
                [UserSettings.BOT_POLICY_APP_MANIFEST_VERSION] = src.AppManifestVersion.Trim(),
                [UserSettings.BOT_POLICY_APP_MANIFEST_FILE_NAME] = src.AppManifestFileName.Trim(),
                [UserSettings.BOT_POLICY_APP_MANIFEST_DATA] = Convert.ToBase64String(src.AppManifestData),
                [UserSettings.BOT_POLICY_AZURE_SEARCH_ENDPOINT] = src.AzureSearchEndpoint.Trim(),
                [UserSettings.BOT_POLICY_AZURE_SEARCH_API_KEY] = (src.AzureSearchApiKey ?? string.Empty).Trim(),
                [UserSettings.BOT_POLICY_AZURE_SEARCH_TICKET_NAME] = src.TicketIndexName.Trim(),
                [UserSettings.BOT_POLICY_AZURE_ALT_SEARCH_ENDPOINT] = src.AltAzureSearchEndpoint.Trim(),
                [UserSettings.BOT_POLICY_AZURE_ALT_SEARCH_API_KEY] = (src.AltAzureSearchApiKey ?? string.Empty).Trim(),
                [UserSettings.BOT_POLICY_AZURE_ALT_SEARCH_TICKET_NAME] = src.AltTicketIndexName.Trim(),
                [UserSettings.BOT_POLICY_AZURE_BUS_CONNECTION_STRING] = (src.AzureBusConnectionString ?? string.Empty).Trim(),
                [UserSettings.BOT_POLICY_AZURE_BUS_PRIMARY_QUEUE] = src.AzureBusPrimaryQueue.Trim(),
                [UserSettings.BOT_POLICY_AZURE_BUS_SECONDARY_QUEUE] = src.AzureBusSecondaryQueue.Trim(),
                [UserSettings.BOT_POLICY_AZURE_BUS_SECURITY_QUEUE] = src.AzureBusSecurityQueue.Trim(),
                [UserSettings.BOT_POLICY_TICKET_CLASSIFICATION_AGENT_MODEL] = src.TicketClassificationAgentModelId?.ToString(),
                [UserSettings.BOT_POLICY_DIAGNOSTICS_AGENT_MODEL] = src.DiagnosticsAgentModelId?.ToString(),
                [UserSettings.BOT_POLICY_DIAGNOSTICS_MANAGED_PRODUCTS] = (src.DiagnosticsManagedProducts ?? string.Empty).Trim(),
                [UserSettings.BOT_POLICY_DIAGNOSTICS_AGENT_PRODUCT_NAME] = (src.DiagnosticsAgentProductName ?? string.Empty).Trim(),
                [UserSettings.BOT_POLICY_DIAGNOSTICS_AGENT_PROCESS_PATTERN] = (src.DiagnosticsAgentProcessPattern ?? string.Empty).Trim(),
                [UserSettings.BOT_POLICY_DIAGNOSTICS_CDB_PATH] = (src.DiagnosticsCdbPath ?? string.Empty).Trim().Trim('"'),
                [UserSettings.BOT_POLICY_TICKET_CLASSIFICATION_BOARD] = src.TicketClassificationBoard.Trim(),
                [UserSettings.BOT_POLICY_TICKET_CLASSIFICATION_TEAMS_CHAT] = src.TicketClassificationTeamsChat.Trim(),
                [UserSettings.BOT_POLICY_TICKET_CLASSIFICATION_UNCLASSIFIED_TYPE] = src.TicketClassificationUnclassifiedType.Trim(),
                [UserSettings.BOT_POLICY_TICKET_CLASSIFICATION_UNCLASSIFIED_SUBTYPE] = src.TicketClassificationUnclassifiedSubType.Trim(),
                [UserSettings.BOT_POLICY_TICKET_CLASSIFICATION_UNCLASSIFIED_ITEM] = src.TicketClassificationUnclassifiedItem.Trim(),
                [UserSettings.BOT_POLICY_TICKET_CLASSIFICATION_CHANGE_TYPE] = src.TicketClassificationChangeType.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_CLASSIFICATION_ADD_NOTE] = src.TicketClassificationAddNote.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_CLASSIFICATION_SEND_MESSAGE] = src.TicketClassificationSendMessage.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_AFTERHOURS_AGENT_MODEL] = src.TicketAfterHoursAgentModelId?.ToString(),
                [UserSettings.BOT_POLICY_TICKET_AFTERHOURS_BOARD] = src.TicketAfterHoursBoard.Trim(),
                [UserSettings.BOT_POLICY_TICKET_AFTERHOURS_TEAMS_CHAT] = src.TicketAfterHoursTeamsChat.Trim(),
                [UserSettings.BOT_POLICY_TICKET_AFTERHOURS_BUSINESS_HOURS] = System.Text.Json.JsonSerializer.Serialize(src.TicketAfterHoursBusinessHours),
                [UserSettings.BOT_POLICY_TICKET_AFTERHOURS_STATUS] = src.TicketAfterHoursStatus.Trim(),
                [UserSettings.BOT_POLICY_TICKET_AFTERHOURS_PRIORITIES] = string.Join(',', src.TicketAfterHoursPriorities.Cast<int>()),
                [UserSettings.BOT_POLICY_TICKET_AFTERHOURS_CHANGE_STATUS] = src.TicketAfterHoursChangeStatus.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_AFTERHOURS_ADD_NOTE] = src.TicketAfterHoursAddNote.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_AFTERHOURS_SEND_MESSAGE] = src.TicketAfterHoursSendMessage.ToStringCc(),
                [UserSettings.BOT_POLICY_AFTERHOURS_ESCALATION] = src.AfterHoursEscalation.ToStringCc(),
                [UserSettings.BOT_POLICY_AFTERHOURS_ESCALATION_TEAMS_CHAT] = src.AfterHoursEscalationTeamsChat.Trim(),
                [UserSettings.BOT_POLICY_AFTERHOURS_ESCALATION_MINUTES_BEFORE_ESCALATION] = src.AfterHoursNumberOfMinutesBeforeEscalation.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY] = src.TicketSecurity.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_AGENT_MODEL] = src.TicketSecurityAgentModelId.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_TEAMS_CHAT] = src.TicketSecurityTeamsChat.Trim(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_FULL_FEED_TEAMS_CHAT] = src.TicketSecurityFullFeedTeamsChat.Trim(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_SOC_BOARDS] = (src.TicketSecuritySocBoards ?? string.Empty).Trim(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_PROCESSING_STATUS] = (src.TicketSecurityProcessingStatus ?? string.Empty).Trim(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_PROCESSED_STATUS] = (src.TicketSecurityProcessedStatus ?? string.Empty).Trim(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_SYNC_USER] = src.TicketSecuritySyncUser.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_ADD_NOTE] = src.TicketSecurityAddNote.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_ADD_DISCUSSION_NOTE] = src.TicketSecurityAddDiscussionNote.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_ADD_REMEDIATION_TASKS] = src.TicketSecurityAddRemediationTasks.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_SEND_MESSAGE] = src.TicketSecuritySendMessage.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_PRIORITIES] = string.Join(',', src.TicketSecurityPriorities.Cast<int>()),
                ["BotPolicyTicketSecurityDisableCompromisedUser"] = src.TicketSecurityDisableCompromisedUser.ToString(),
                ["BotPolicyTicketSecurityRevokeMfaSessions"] = src.TicketSecurityRevokeMfaSessions.ToString(),
                ["BotPolicyTicketSecurityResetPassword"] = src.TicketSecurityResetPassword.ToString(),
                ["BotPolicyTicketEmailReleaseQuarantine"] = src.TicketEmailReleaseQuarantine.ToString(),
                ["BotPolicyTicketEmailReleaseQuarantineAllowSender"] = src.TicketEmailReleaseQuarantineAllowSender.ToString(),
                ["BotPolicyTicketEmailDeleteQuarantine"] = src.TicketEmailDeleteQuarantine.ToString(),
                ["BotPolicyTicketEmailBlockSender"] = src.TicketEmailBlockSender.ToString(),
                ["BotPolicyTicketEmailBlockDomain"] = src.TicketEmailBlockDomain.ToString(),
                ["BotPolicyTicketEmailAllowSender"] = src.TicketEmailAllowSender.ToString(),
                ["BotPolicyTicketEmailRemoveListEntry"] = src.TicketEmailRemoveListEntry.ToString(),
                ["BotPolicyTicketEmailRemediate"] = src.TicketEmailRemediate.ToString(),
                ["BotPolicyTicketEmailRestoreRemediated"] = src.TicketEmailRestoreRemediated.ToString(),
                ["BotPolicyTicketEmailBlockSpamExperts"] = src.TicketEmailBlockSpamExperts.ToString(),
                ["BotPolicyTicketEmailAllowSpamExperts"] = src.TicketEmailAllowSpamExperts.ToString(),
                ["BotPolicyTicketEmailRemoveSpamExpertsEntry"] = src.TicketEmailRemoveSpamExpertsEntry.ToString(),
                ["BotPolicyTicketEmailSubmitToMicrosoft"] = src.TicketEmailSubmitToMicrosoft.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_ALERT_ON_COMPROMISE_SUSPECTED] = src.TicketSecurityAlertOnCompromiseSuspected.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_EVIDENCE_SCORE_MIN] = src.TicketSecurityEvidenceScoreMin.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_MODEL_CONFIDENCE_MIN] = src.TicketSecurityModelConfidenceMin.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_AGENTIC_ANALYSIS] = src.TicketSecurityAgenticAnalysis.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_AGENTIC_ANALYSIS_SHADOW_MODE] = src.TicketSecurityAgenticAnalysisShadowMode.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_AGENTIC_MAX_ITERATIONS] = src.TicketSecurityAgenticMaxIterations.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_AGENTIC_MAX_TOOL_CALLS] = src.TicketSecurityAgenticMaxToolCalls.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_AGENTIC_TIMEOUT_MINUTES] = src.TicketSecurityAgenticTimeoutMinutes.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_AGENTIC_MAX_TOTAL_TOKENS] = src.TicketSecurityAgenticMaxTotalTokens.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_AGENTIC_MAX_OUTPUT_TOKENS] = src.TicketSecurityAgenticMaxOutputTokens.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_AGENTIC_POST_SHADOW_TO_TEAMS] = src.TicketSecurityAgenticPostShadowToTeams.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SECURITY_AGENTIC_TEAMS_CHAT] = src.TicketSecurityAgenticTeamsChat.Trim(),
                [UserSettings.BOT_POLICY_TICKET_PIPELINE_AGENTIC] = src.TicketPipelineAgentic.ToString(),
                [UserSettings.BOT_POLICY_TICKET_PIPELINE_AGENTIC_SHADOW_MODE] = src.TicketPipelineAgenticShadowMode.ToString(),
                [UserSettings.BOT_POLICY_TICKET_ORCHESTRATOR_AGENT_MODEL] = src.TicketOrchestratorAgentModelId?.ToString(),
                [UserSettings.BOT_POLICY_TICKET_ORCHESTRATOR_TEAMS_CHAT] = (src.TicketOrchestratorTeamsChat ?? string.Empty).Trim(),
                [UserSettings.BOT_POLICY_TICKET_AGENTIC_MAX_ITERATIONS_PER_RUN] = src.TicketAgenticMaxIterationsPerRun.ToString(),
                [UserSettings.BOT_POLICY_TICKET_AGENTIC_MAX_TOOL_CALLS_PER_RUN] = src.TicketAgenticMaxToolCallsPerRun.ToString(),
                [UserSettings.BOT_POLICY_TICKET_AGENTIC_MAX_MINUTES_PER_RUN] = src.TicketAgenticMaxMinutesPerRun.ToString(),
                [UserSettings.BOT_POLICY_TICKET_AGENTIC_MAX_TOKENS_PER_RUN] = src.TicketAgenticMaxTokensPerRun.ToString(),
                [UserSettings.BOT_POLICY_TICKET_AGENTIC_MAX_OUTPUT_TOKENS_PER_TURN] = src.TicketAgenticMaxOutputTokensPerTurn.ToString(),
                [UserSettings.BOT_POLICY_TICKET_AGENTIC_MAX_TOKENS_PER_TICKET] = src.TicketAgenticMaxTokensPerTicket.ToString(),
                [UserSettings.BOT_POLICY_TICKET_AGENTIC_MAX_TOOL_CALLS_PER_TICKET] = src.TicketAgenticMaxToolCallsPerTicket.ToString(),
                [UserSettings.BOT_POLICY_TICKET_AGENTIC_MAX_MINUTES_PER_TICKET] = src.TicketAgenticMaxMinutesPerTicket.ToString(),
                [UserSettings.BOT_POLICY_TICKET_PRIORITIZING_BOARD] = src.TicketPrioritizingBoard.Trim(),
                [UserSettings.BOT_POLICY_TICKET_PRIORITIZING_IGNORE_STATUSES] = src.TicketPrioritizingIgnoreStatuses.Trim(),
                [UserSettings.BOT_POLICY_TICKET_PRIORITIZING_AGENT_MODEL] = src.TicketPrioritizingAgentModelId.ToString(),
                [UserSettings.BOT_POLICY_TICKET_PRIORITIZING_TEAMS_CHAT] = src.TicketPrioritizingTeamsChat.Trim(),
                [UserSettings.BOT_POLICY_TICKET_PRIORITIZING_EBOX] = src.TicketPrioritizingEbox.Trim(),
                [UserSettings.BOT_POLICY_TICKET_PRIORITIZING_CHANGE_PRIORITY] = src.TicketPrioritizingChangePriority.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_PRIORITIZING_ADD_NOTE] = src.TicketPrioritizingAddNote.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_PRIORITIZING_SEND_MESSAGE] = src.TicketPrioritizingSendMessage.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_SUMMARY_REWRITE_AGENT_MODEL] = src.TicketSummaryRewriteAgentModelId?.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SUMMARY_REWRITE_BOARD] = src.TicketSummaryRewriteBoard.Trim(),
                [UserSettings.BOT_POLICY_TICKET_SUMMARY_REWRITE] = src.TicketSummaryRewrite.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_SUMMARY_REWRITE_TEAMS_CHAT] = src.TicketSummaryRewriteTeamsChat.Trim(),
                [UserSettings.BOT_POLICY_TICKET_SUMMARY_REWRITE_EBOX] = src.TicketSummaryRewriteEbox.Trim(),
                [UserSettings.BOT_POLICY_TICKET_SUMMARY_REWRITE_CHANGE_OLD_SUMMARY] = src.TicketSummaryRewriteChangeOldSummary.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_SUMMARY_REWRITE_ADD_NOTE] = src.TicketSummaryRewriteAddNote.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_SUMMARY_REWRITE_SEND_MESSAGE] = src.TicketSummaryRewriteSendMessage.ToStringCc(),
                [UserSettings.TICKET_DUPLICATE_DETECTION_AGENT_MODEL] = src.TicketDuplicateDetectionAgentModelId?.ToString(),
                [UserSettings.TICKET_DUPLICATE_DETECTION_BOARD] = src.TicketDuplicateDetectionBoard.Trim(),
                [UserSettings.TICKET_DUPLICATE_DETECTION] = src.TicketDuplicateDetection.ToStringCc(),
                [UserSettings.TICKET_DUPLICATE_DETECTION_TEAMS_CHAT] = src.TicketDuplicateDetectionTeamsChat.Trim(),
                [UserSettings.TICKET_MERGE_DUPLICATES_FOR_SAME_CONTACT] = src.TicketMergeDuplicatesForSameContact.ToStringCc(),
                [UserSettings.TICKET_PARENT_CHILD_LINK_SAME_CUSTOMER] = src.TicketParentChildLinkSameCustomer.ToStringCc(),
                [UserSettings.TICKET_DETECT_POTENTIAL_SERVICE_OUTAGE_THRESHOLD_IN_MIN] = src.TicketDetectPotentialServiceOutageThresholdInMin.ToString(),
                [UserSettings.TICKET_DETECT_POTENTIAL_SERVICE_OUTAGE] = src.TicketDetectPotentialServiceOutage.ToStringCc(),
                [UserSettings.TICKET_DUPLICATE_DETECTION_ADD_NOTE] = src.TicketDuplicateDetectionAddNote.ToStringCc(),
                [UserSettings.TICKET_DUPLICATE_DETECTION_SEND_MESSAGE] = src.TicketDuplicateDetectionSendMessage.ToStringCc(),
                [UserSettings.TICKET_DUPLICATE_DETECTION_IGNORE_TEMPLATES] = src.TicketDuplicateDetectionIgnoreTicketsFromTemplates.ToStringCc(),
                [UserSettings.TICKET_DUPLICATE_DETECTION_IGNORE_COMPANIES] = src.TicketDuplicateDetectionIgnoreCompanies.Trim(),
                [UserSettings.BOT_POLICY_TICKET_PLANNER_BOARD] = src.TicketPlannerBoard.Trim(),
                [UserSettings.BOT_POLICY_TICKET_PLANNER_AGENT_MODEL] = src.TicketPlannerAgentModelId.ToString(),
                [UserSettings.BOT_POLICY_TICKET_PLANNER_TEAMS_CHAT] = src.TicketPlannerTeamsChat.Trim(),
                [UserSettings.BOT_POLICY_TICKET_PLANNER_ADD_TASK] = src.TicketPlannerAddTask.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_PLANNER_ADD_BUDGET] = src.TicketPlannerAddBudget.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_PLANNER_CHANGE_STATUS] = src.TicketPlannerChangeStatus.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_PLANNER_ADD_NOTE] = src.TicketPlannerAddNote.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_PLANNER_SEND_MESSAGE] = src.TicketPlannerSendMessage.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_PLANNER_COMPANY_TEMPLATES] = src.TicketPlannerAllowCompanyTemplates.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_PLANNER_GLOBAL_TEMPLATES] = src.TicketPlannerAllowGlobalTemplates.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_PLANNER_TEMPLATES_ALL_BOARDS] = src.TicketPlannerTemplatesAllBoards.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_QA_BOARD] = src.TicketQaBoard.Trim(),
                [UserSettings.BOT_POLICY_TICKET_QA_AGENT_MODEL] = src.TicketQaAgentModelId.ToString(),
                [UserSettings.BOT_POLICY_TICKET_QA_TEAMS_CHAT] = src.TicketQaTeamsChat.Trim(),
                [UserSettings.BOT_POLICY_TICKET_QA_COMPLETED_STATUS] = src.TicketQaCompletedStatus.Trim(),
                [UserSettings.BOT_POLICY_TICKET_QA_CLOSED_STATUS_CHANGE] = src.TicketQaClosedStatusChange.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_QA_CLOSED_STATUS] = src.TicketQaClosedStatus.Trim(),
                [UserSettings.BOT_POLICY_TICKET_QA_CYCLEBACK_STATUS_CHANGE] = src.TicketQaCycleBackStatusChange.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_QA_CYCLEBACK_STATUS] = src.TicketQaCycleBackStatus.Trim(),
                [UserSettings.BOT_POLICY_TICKET_QA_REVIEW_TASKS] = src.TicketQaReviewTasks.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_QA_REVIEW_TIMES] = src.TicketQaReviewTimes.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_QA_REVIEW_WORK] = src.TicketQaReviewWork.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_QA_REVIEW_USER] = src.TicketQaReviewUser.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_QA_REVIEW_SENSITIVE] = src.TicketQaReviewSensitive.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_QA_REVIEW_OTHER] = src.TicketQaReviewOther.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_QA_REVIEW_VIP_STATUS] = src.TicketQaReviewVipStatus.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_QA_REVIEW_CLIENT_CALLED_TECH] = src.TicketQaReviewClientCalledTech.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_QA_ADD_NOTE] = src.TicketQaAddNote.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_QA_SEND_MESSAGE] = src.TicketQaSendMessage.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_QA_REMOVE_UPCOMING_SCHEDULES] = src.TicketQaRemoveUpcomingSchedules.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_QA_ADD_ON_REVIEW_ENABLED] = src.TicketQaAddOnReviewEnabled.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_QA_ADD_ON_REVIEW_STATUS] = src.TicketQaAddOnReviewStatus?.Trim() ?? string.Empty,
                [UserSettings.BOT_POLICY_TICKET_QA_ADD_ON_REVIEW_ADD_NOTE] = src.TicketQaAddOnReviewAddNote.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_QA_ADD_ON_REVIEW_TEAMS_CHAT] = src.TicketQaAddOnReviewTeamsChat?.Trim() ?? string.Empty,
                [UserSettings.BOT_POLICY_TICKET_SALES_BOARD] = src.TicketSalesBoard?.Trim() ?? string.Empty,
                [UserSettings.BOT_POLICY_TICKET_SALES_AGENT_MODEL] = src.TicketSalesAgentModelId.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SALES_STATUS_CHANGE] = src.TicketSalesStatusChange.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_SALES] = src.TicketSales.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_SALES_STATUS] = src.TicketSalesStatus?.Trim() ?? string.Empty,
                [UserSettings.BOT_POLICY_TICKET_SALES_STAGE] = src.TicketSalesStage?.Trim() ?? string.Empty,
                [UserSettings.BOT_POLICY_TICKET_SALES_ADD_NOTE] = src.TicketSalesAddNote.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_SALES_ADD_OPPORTUNITY] = src.TicketSalesAddOpportunity.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_SALES_SEND_MESSAGE] = src.TicketSalesSendMessage.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_SALES_TEAMS_CHAT] = src.TicketSalesTeamsChat?.Trim() ?? string.Empty,
                [UserSettings.BOT_POLICY_TICKET_SENTIMENT_AGENT_MODEL] = src.TicketSentimentAgentModelId?.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SENTIMENT_BOARD] = src.TicketSentimentBoard.Trim(),
                [UserSettings.BOT_POLICY_SEND_NEGATIVE_SENTIMENT_NOTIFICATION] = src.SendNegativeSentimentNotification.ToStringCc(),
                [UserSettings.BOT_POLICY_NEGATIVE_SENTIMENT_THRESHOLD] = src.NegativeSentimentThreshold.ToString(),
                [UserSettings.BOT_POLICY_NEGATIVE_SENTIMENT_TEAMS_CHAT] = src.NegativeSentimentTeamsChat?.Trim() ?? string.Empty,
                [UserSettings.BOT_POLICY_TICKET_ERROR_TEAMS_CHAT] = src.TicketErrorTeamsChat.Trim(),
                [UserSettings.BOT_POLICY_TICKET_ERROR_SEND_MESSAGE] = src.TicketErrorSendMessage.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_CREATION_MODIFICATION_AUDIT_TRAIL] = src.TicketCreationModificationAuditTrail.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_STALE_ENABLED] = src.StaleTicketEnabled.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_STALE_BOARDS] = src.StaleTicketBoards?.Trim() ?? string.Empty,
                [UserSettings.BOT_POLICY_TICKET_STALE_STATUSES_TO_PROCESS] = src.StaleTicketStatusesToProcess?.Trim() ?? string.Empty,
                [UserSettings.BOT_POLICY_TICKET_STALE_TEAMS_CHAT] = src.StaleTicketTeamsChat?.Trim() ?? string.Empty,
                [UserSettings.BOT_POLICY_TICKET_STALE_SEND_NOTIFICATION_TEAMS] = src.StaleTicketSendNotificationToTeams.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_STALE_SEND_MESSAGE_ASSIGNEE] = src.StaleTicketSendMessageToAssignee.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_STALE_DAYS] = src.StaleTicketDays.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SERVICE_BOARD_SELECTOR_AGENT_MODEL] = src.TicketServiceBoardSelectorAgentModelId?.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SERVICE_BOARD_SELECTOR] = src.TicketServiceBoardSelector.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_SERVICE_BOARD_SELECTOR_UPDATE_BOARD] = src.TicketServiceBoardSelectorBoardUpdateEnabled.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_SERVICE_BOARD_SELECTOR_TEAMS_CHAT] = src.TicketServiceBoardSelectorTeamsChat?.Trim() ?? string.Empty,
                [UserSettings.BOT_POLICY_TICKET_SERVICE_BOARD_SELECTOR_STATUSES] = src.TicketServiceBoardSelectorStatusesToProcess?.Trim() ?? string.Empty,
                [UserSettings.BOT_POLICY_TICKET_SERVICE_BOARD_SELECTOR_ADD_NOTE] = src.TicketServiceBoardSelectorAddNote.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_SERVICE_BOARD_SELECTOR_SEND_MESSAGE] = src.TicketServiceBoardSelectorSendMessage.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_SCHEDULING_GROUP_ENABLED] = src.SchedulingGroupEnabled.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_SCHEDULING_AGENT_MODEL] = src.SchedulingGroupAgentModelId.ToString(),
                [UserSettings.BOT_POLICY_TICKET_SCHEDULING_GROUP_TEST_MODE] = src.SchedulingGroupTestMode.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_SCHEDULING_GROUP_TEST_MODE_TEAMS_CHAT] = src.SchedulingGroupTestModeTeamsChat?.Trim() ?? string.Empty,
                [UserSettings.BOT_POLICY_TICKET_SCHEDULING_GROUP_ALL_ORGS] = src.SchedulingGroupAllOrgs.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_SCHEDULING_GROUP_ORGS] = string.Join(',', (src.SchedulingGroupOrgs ?? []).Select(o => o?.Trim()).Where(o => !string.IsNullOrEmpty(o))),
                [UserSettings.BOT_POLICY_TICKET_METRICS_TAGGING_ENABLED] = src.TicketMetricsTaggingEnabled.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_METRICS_TAGGING_BOARDS] = src.TicketMetricsTaggingBoards?.Trim() ?? string.Empty,
                [UserSettings.BOT_POLICY_TICKET_METRICS_TAGGING_MISSED_APPOINTMENT_STATUSES] = src.TicketMetricsTaggingMissedAppointmentStatuses?.Trim() ?? string.Empty,
                [UserSettings.BOT_POLICY_TICKET_METRICS_TAGGING_ESCALATION_STATUSES] = src.TicketMetricsTaggingEscalationStatuses?.Trim() ?? string.Empty,
                [UserSettings.BOT_POLICY_TICKET_CATCHALL_ENABLED] = src.TicketCatchAllEnabled.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_CATCHALL_BOARDS] = src.TicketCatchAllBoards.Trim(),
                [UserSettings.BOT_POLICY_TICKET_CATCHALL_TEAMS_CHAT] = src.TicketCatchAllTeamsChat.Trim(),
                [UserSettings.BOT_POLICY_TICKET_CATCHALL_ID] = src.TicketCatchAllId.Trim(),
                [UserSettings.BOT_POLICY_TICKET_CATCHALL_EXCLUDE_ID] = src.TicketCatchAllExcludeId.Trim(),
                [UserSettings.BOT_POLICY_TICKET_CATCHALL_ADD_NOTE] = src.TicketCatchAllAddNote.ToStringCc(),
                [UserSettings.BOT_POLICY_TICKET_CATCHALL_SEND_TEAMS_CHAT] = src.TicketCatchAllSendTeamsChat.ToStringCc(),
                [UserSettings.BOT_POLICY_NEW_HIRE_LISTENER_ENABLED] = src.NewHireListenerEnabled.ToStringCc(),
                [UserSettings.BOT_POLICY_NEW_HIRE_LISTENER_CHAT_MAPPINGS] = src.NewHireListenerChatMappings?.Trim() ?? string.Empty,
                [UserSettings.BOT_POLICY_NEW_HIRE_AGENT_MODEL] = src.NewHireListenerAgentModelId?.ToString()
            };
            // Runbooks are written after the initializer because their keys depend on runbook
            // names that are known only at run time. A null TicketRunbooks list is treated as
            // empty, so no runbook keys are written at all. A runbook that does not appear in src
            // gets no key from this method, so removing a runbook in the UI leaves nothing here
            // that would overwrite a value already stored under its key.
            foreach (var rb in src.TicketRunbooks ?? [])
            {
                // Only names listed in TicketPipelineRunbooks.Names are stored. The comparison
                // ignores letter case, so a submitted name that differs from a listed one only in
                // case still matches. Unlisted names are skipped silently, with no exception and
                // no entry, which keeps arbitrary user-supplied names from creating settings keys.
                if (TicketPipelineRunbooks.Names.Contains(rb.Name, StringComparer.OrdinalIgnoreCase))
                {
                    // The key is built from rb.Name as submitted, not from the matching entry in
                    // Names, so its letter case follows the input. Whether two names differing
                    // only in case end up under one key depends on BotPolicyTicketRunbook and on
                    // how UserSettings compares keys. Null runbook text reaches ToStored as an
                    // empty string. When two runbooks share a name, the setter runs once for each,
                    // and the later one in the list is assigned last.
                    settings[UserSettings.BotPolicyTicketRunbook(rb.Name)] = TicketPipelineRunbooks.ToStored(rb.Name, rb.Text ?? string.Empty);
                }
            }
            // At this point the settings hold both the fixed keys from the initializer and any
            // runbook keys. The caller still passes this instance to FillUserSettingsTypeCore
            // before it leaves ToUserSettings, so this is not yet the final state of the result.
            return settings;
        }

        // The null check runs before Construct is called, even though Construct is declared above
        // it. Construct reads properties of src directly, so moving this check below the call
        // would turn a null policy into a NullReferenceException instead of a null result.
        if (source == null)
        {
            // A null policy maps to null, not to an empty UserSettings, so callers must handle the
            // absence of a policy separately from a policy whose optional values are all empty
            // strings.
            return null;
        }
        // Construct runs to completion before anything else sees the result. If any conversion
        // inside it throws, such as a null required string or null manifest data, no settings
        // object is produced and FillUserSettingsTypeCore is never called.
        var result = Construct(source);
        // FillUserSettingsTypeCore receives both the source and the fully built settings, so any
        // key it writes is written after every key from Construct, runbook keys included. It
        // cannot run earlier, because the instance it receives exists only once Construct returns.
        FillUserSettingsTypeCore(source, result);
        // The returned object is the same instance FillUserSettingsTypeCore received, so anything
        // that call changed is part of the result.
        return result;
    }
}
