/*
 * Builds the bot policy view object from a flat UserSettings store in which every setting is kept
 * as text under a key. ToBotPolicyUi starts from the partly filled object that ToBotPolicyUiCore
 * returns, then reads one key per property and converts the stored string. Booleans go through
 * ToBooleanCc, integers through ToInt, and the manifest bytes through Base64 decoding; priorities,
 * business hours, organisation lists and runbooks go to their own helpers. Each read and
 * conversion is a separate lambda handed to Safe. Where a text entry has a fallback, most use
 * string.Empty, and a few keys carry their own literal defaults.
 */
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex.Bot;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Users;
using System;
using System.Text.Json;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        /// <summary>
        /// Returns null when source is null, so callers must handle a null view. Otherwise every
        /// assignment below runs in order on the object that ToBotPolicyUiCore returned. Adding a
        /// setting means appending one more Safe(...) assignment with the right key and conversion.
        /// Where ToBotPolicyUiCore already set one of these properties, the value assigned here
        /// replaces it.
        /// </summary>
        public static BotPolicyUi ToBotPolicyUi(UserSettings source)
        {
            // Checked before anything else because every lambda below dereferences source through
            // its indexer, and the core mapper receives source as well.
            if (source == null)
                return null;

            // The core mapper supplies the instance that is filled and returned. Assignments here
            // come after it, so they take precedence for any property both places set.
            var view = ToBotPolicyUiCore(source);

            // Stored text becomes a bool through ToBooleanCc, and this line adds no fallback of
            // its own. Whatever ToBooleanCc yields for a missing key is therefore the value. The
            // shadow-mode, remediation-task and all-organisations flags further down differ
            // because they supply an explicit default.
            view.PolicyEnabled = Safe(() => source[UserSettings.BOT_POLICY_ENABLED].ToBooleanCc());

            // ToInt yields a nullable int, and ?? 0 collapses a null result to 0. For example, if
            // ToInt returns null for this key, FunctionAgentModelId becomes 0. The diagnostics
            // model id on the next assignment has no such fallback.
            view.FunctionAgentModelId = Safe(
                () => source[UserSettings.BOT_POLICY_FUNCTION_AGENT_MODEL].ToInt() ?? 0);

            // There is no ?? 0 here, so the property receives ToInt's result unchanged, null
            // included. Several model ids below follow this form and others use ?? 0. Keep each
            // one as it is, because a consumer can tell null and 0 apart.
            view.DiagnosticsAgentModelId = Safe(() =>
                source[UserSettings.BOT_POLICY_DIAGNOSTICS_AGENT_MODEL].ToInt());

            // Text settings share one pattern. The stored string is used exactly as stored, and
            // only a null from the indexer is replaced with string.Empty. No trimming, splitting
            // or validation happens here.
            view.DiagnosticsManagedProducts = Safe(() =>
                source[UserSettings.BOT_POLICY_DIAGNOSTICS_MANAGED_PRODUCTS] ?? string.Empty);

            view.DiagnosticsAgentProductName = Safe(() =>
                source[UserSettings.BOT_POLICY_DIAGNOSTICS_AGENT_PRODUCT_NAME] ?? string.Empty);

            view.DiagnosticsAgentProcessPattern = Safe(() =>
                source[UserSettings.BOT_POLICY_DIAGNOSTICS_AGENT_PROCESS_PATTERN] ?? string.Empty);

            // The path is passed through as plain text, and this mapper does not check whether the
            // path exists.
            view.DiagnosticsCdbPath = Safe(() =>
                source[UserSettings.BOT_POLICY_DIAGNOSTICS_CDB_PATH] ?? string.Empty);

            // GetTicketPriorities is handed the whole settings object rather than a single entry,
            // so that helper decides which keys it reads. This line only places its result on the
            // view.
            view.TicketPriorities = Safe(() => GetTicketPriorities(source));

            // The key and endpoint are copied verbatim onto the view, so whatever later serializes
            // or displays the view carries them exactly as they are stored.
            view.GetHistoryApiKey = Safe(() =>
                source[UserSettings.BOT_POLICY_GET_HISTORY_API_KEY] ?? string.Empty);

            view.GetHistoryApiEndpoint = Safe(() =>
                source[UserSettings.BOT_POLICY_GET_HISTORY_API_ENDPOINT] ?? string.Empty);

            // The manifest id, version and file name are read as three independent strings.
            // Nothing here checks that they describe the same manifest as the decoded data below.
            view.AppManifestId = Safe(() => source[UserSettings.BOT_POLICY_APP_MANIFEST_ID] ?? string.Empty);

            view.AppManifestVersion = Safe(() =>
                source[UserSettings.BOT_POLICY_APP_MANIFEST_VERSION] ?? string.Empty);

            view.AppManifestFileName = Safe(() =>
                source[UserSettings.BOT_POLICY_APP_MANIFEST_FILE_NAME] ?? string.Empty);

            // Convert.FromBase64String turns the stored text into bytes. For a missing entry it
            // throws ArgumentNullException, and for text that is not valid Base64 it throws
            // FormatException. In those cases the outcome for AppManifestData depends on how Safe
            // handles the exception.
            view.AppManifestData = Safe(() =>
                Convert.FromBase64String(source[UserSettings.BOT_POLICY_APP_MANIFEST_DATA]) ?? []);

            // The primary and alternate search settings come from separate keys. The Alt fields
            // never fall back to the primary ones, so an unset alternate endpoint maps to
            // string.Empty even when the primary endpoint is set.
            view.AzureSearchEndpoint = Safe(() =>
                source[UserSettings.BOT_POLICY_AZURE_SEARCH_ENDPOINT] ?? string.Empty);

            view.AzureSearchApiKey = Safe(() =>
                source[UserSettings.BOT_POLICY_AZURE_SEARCH_API_KEY] ?? string.Empty);

            view.TicketIndexName = Safe(() =>
                source[UserSettings.BOT_POLICY_AZURE_SEARCH_TICKET_NAME] ?? string.Empty);

            view.AltAzureSearchEndpoint = Safe(() =>
                source[UserSettings.BOT_POLICY_AZURE_ALT_SEARCH_ENDPOINT] ?? string.Empty);

            view.AltAzureSearchApiKey = Safe(() =>
                source[UserSettings.BOT_POLICY_AZURE_ALT_SEARCH_API_KEY] ?? string.Empty);

            view.AltTicketIndexName = Safe(() =>
                source[UserSettings.BOT_POLICY_AZURE_ALT_SEARCH_TICKET_NAME] ?? string.Empty);

            // The connection string and the three queue names are kept as raw strings. Each queue
            // has its own key, and the three are not compared or checked against each other here.
            view.AzureBusConnectionString = Safe(() =>
                source[UserSettings.BOT_POLICY_AZURE_BUS_CONNECTION_STRING] ?? string.Empty);

            view.AzureBusPrimaryQueue = Safe(() =>
                source[UserSettings.BOT_POLICY_AZURE_BUS_PRIMARY_QUEUE] ?? string.Empty);

            view.AzureBusSecondaryQueue = Safe(() =>
                source[UserSettings.BOT_POLICY_AZURE_BUS_SECONDARY_QUEUE] ?? string.Empty);

            view.AzureBusSecurityQueue = Safe(() =>
                source[UserSettings.BOT_POLICY_AZURE_BUS_SECURITY_QUEUE] ?? string.Empty);

            // This model id keeps ToInt's nullable result with no ?? 0 fallback, the same form as
            // the diagnostics id.
            view.TicketClassificationAgentModelId = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_CLASSIFICATION_AGENT_MODEL]
                    .ToInt());

            view.TicketClassificationBoard = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_CLASSIFICATION_BOARD] ?? string.Empty);

            view.TicketClassificationTeamsChat = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_CLASSIFICATION_TEAMS_CHAT] ?? string.Empty);

            // The three unclassified labels default to literal text, but only when the indexer
            // returns null. A stored empty string is not null, so it stays empty. For example, a
            // missing entry gives "Unclassified Type", while a stored "" gives "".
            view.TicketClassificationUnclassifiedType = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_CLASSIFICATION_UNCLASSIFIED_TYPE]
                ?? "Unclassified Type");

            view.TicketClassificationUnclassifiedSubType = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_CLASSIFICATION_UNCLASSIFIED_SUBTYPE]
                ?? "Unclassified Subtype");

            view.TicketClassificationUnclassifiedItem = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_CLASSIFICATION_UNCLASSIFIED_ITEM]
                ?? "Unclassified Item");

            // The classification change, note and message switches are three independent flags.
            // Nothing here links them to each other or to the classification board being set.
            view.TicketClassificationChangeType = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_CLASSIFICATION_CHANGE_TYPE].ToBooleanCc());

            view.TicketClassificationAddNote = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_CLASSIFICATION_ADD_NOTE].ToBooleanCc());

            view.TicketClassificationSendMessage = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_CLASSIFICATION_SEND_MESSAGE].ToBooleanCc());

            // The prioritizing board and the ignore-statuses list are stored as single strings and
            // passed through without splitting. How the list is separated is decided wherever
            // these strings are consumed.
            view.TicketPrioritizingBoard =
                Safe(() => source[UserSettings.BOT_POLICY_TICKET_PRIORITIZING_BOARD] ?? string.Empty);

            view.TicketPrioritizingIgnoreStatuses = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_PRIORITIZING_IGNORE_STATUSES]
                ?? string.Empty);

            // Unlike the classification model id, this one falls back to 0 when ToInt yields null.
            view.TicketPrioritizingAgentModelId = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_PRIORITIZING_AGENT_MODEL]
                    .ToInt() ?? 0);

            view.TicketPrioritizingTeamsChat = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_PRIORITIZING_TEAMS_CHAT] ?? string.Empty);

            // A null entry yields the literal placeholder "[EBOX]" instead of string.Empty. As
            // with the labels above, a stored empty string is kept unchanged.
            view.TicketPrioritizingEbox =
                Safe(() => source[UserSettings.BOT_POLICY_TICKET_PRIORITIZING_EBOX] ?? "[EBOX]");

            view.TicketPrioritizingChangePriority = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_PRIORITIZING_CHANGE_PRIORITY]
                    .ToBooleanCc());

            view.TicketPrioritizingAddNote = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_PRIORITIZING_ADD_NOTE].ToBooleanCc());

            view.TicketPrioritizingSendMessage = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_PRIORITIZING_SEND_MESSAGE]
                    .ToBooleanCc());

            // The summary-rewrite model id is left nullable, with no ?? 0.
            view.TicketSummaryRewriteAgentModelId = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SUMMARY_REWRITE_AGENT_MODEL]
                    .ToInt());

            view.TicketSummaryRewriteBoard = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SUMMARY_REWRITE_BOARD] ?? string.Empty);

            view.TicketSummaryRewrite =
                Safe(() => source[UserSettings.BOT_POLICY_TICKET_SUMMARY_REWRITE].ToBooleanCc());

            view.TicketSummaryRewriteTeamsChat = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SUMMARY_REWRITE_TEAMS_CHAT]
                ?? string.Empty);

            // The same "[EBOX]" fallback as the prioritizing setting, read from its own key, so
            // the two can differ.
            view.TicketSummaryRewriteEbox =
                Safe(() => source[UserSettings.BOT_POLICY_TICKET_SUMMARY_REWRITE_EBOX] ?? "[EBOX]");

            view.TicketSummaryRewriteAddNote = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SUMMARY_REWRITE_ADD_NOTE].ToBooleanCc());

            view.TicketSummaryRewriteSendMessage = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SUMMARY_REWRITE_SEND_MESSAGE]
                    .ToBooleanCc());

            view.TicketSummaryRewriteChangeOldSummary = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SUMMARY_REWRITE_CHANGE_OLD_SUMMARY]
                    .ToBooleanCc());

            // The duplicate-detection keys are UserSettings constants whose names lack the
            // BOT_POLICY_ prefix used by most keys here. Refer to them by these names when moving
            // or renaming settings.
            view.TicketDuplicateDetectionAgentModelId = Safe(() =>
                source[UserSettings.TICKET_DUPLICATE_DETECTION_AGENT_MODEL].ToInt());

            view.TicketDuplicateDetectionBoard =
                Safe(() => source[UserSettings.TICKET_DUPLICATE_DETECTION_BOARD] ?? string.Empty);

            view.TicketDuplicateDetection =
                Safe(() => source[UserSettings.TICKET_DUPLICATE_DETECTION].ToBooleanCc());

            view.TicketDuplicateDetectionTeamsChat = Safe(() =>
                source[UserSettings.TICKET_DUPLICATE_DETECTION_TEAMS_CHAT] ?? string.Empty);

            view.TicketMergeDuplicatesForSameContact = Safe(() =>
                source[UserSettings.TICKET_MERGE_DUPLICATES_FOR_SAME_CONTACT].ToBooleanCc());

            view.TicketParentChildLinkSameCustomer = Safe(() =>
                source[UserSettings.TICKET_PARENT_CHILD_LINK_SAME_CUSTOMER].ToBooleanCc());

            // The threshold falls back to 0 when ToInt yields null. No range check is applied, so
            // any integer ToInt produces is stored as is.
            view.TicketDetectPotentialServiceOutageThresholdInMin = Safe(() =>
                source[UserSettings.TICKET_DETECT_POTENTIAL_SERVICE_OUTAGE_THRESHOLD_IN_MIN]
                    .ToInt() ?? 0);

            view.TicketDetectPotentialServiceOutage = Safe(() =>
                source[UserSettings.TICKET_DETECT_POTENTIAL_SERVICE_OUTAGE].ToBooleanCc());

            view.TicketDuplicateDetectionAddNote = Safe(() =>
                source[UserSettings.TICKET_DUPLICATE_DETECTION_ADD_NOTE].ToBooleanCc());

            view.TicketDuplicateDetectionSendMessage = Safe(() =>
                source[UserSettings.TICKET_DUPLICATE_DETECTION_SEND_MESSAGE].ToBooleanCc());

            view.TicketDuplicateDetectionIgnoreTicketsFromTemplates = Safe(() =>
                source[UserSettings.TICKET_DUPLICATE_DETECTION_IGNORE_TEMPLATES]
                    .ToBooleanCc());

            // The ignored-companies list stays one raw string, unlike SchedulingGroupOrgs further
            // down, which is turned into an array through GetStringArray.
            view.TicketDuplicateDetectionIgnoreCompanies = Safe(() =>
                source[UserSettings.TICKET_DUPLICATE_DETECTION_IGNORE_COMPANIES]
                ?? string.Empty);

            view.TicketAfterHoursAgentModelId = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_AFTERHOURS_AGENT_MODEL]
                    .ToInt());

            view.TicketAfterHoursBoard =
                Safe(() => source[UserSettings.BOT_POLICY_TICKET_AFTERHOURS_BOARD] ?? string.Empty);

            view.TicketAfterHoursTeamsChat = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_AFTERHOURS_TEAMS_CHAT] ?? string.Empty);

            // The raw stored text, possibly null, is handed to DeserializeBusinessHours. What
            // comes back for a missing or malformed entry is decided by that helper and by Safe.
            view.TicketAfterHoursBusinessHours = Safe(() =>
                DeserializeBusinessHours(
                    source[UserSettings.BOT_POLICY_TICKET_AFTERHOURS_BUSINESS_HOURS]));

            view.TicketAfterHoursStatus =
                Safe(() => source[UserSettings.BOT_POLICY_TICKET_AFTERHOURS_STATUS] ?? string.Empty);

            // Priorities are parsed from the stored text by GetEnumArray into TicketPriorityDto
            // values. The security priorities below use the same helper with a different key.
            view.TicketAfterHoursPriorities = Safe(() =>
                GetEnumArray<TicketPriorityDto>(
                    source[UserSettings.BOT_POLICY_TICKET_AFTERHOURS_PRIORITIES]));

            view.TicketAfterHoursChangeStatus = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_AFTERHOURS_CHANGE_STATUS].ToBooleanCc());

            view.TicketAfterHoursAddNote = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_AFTERHOURS_ADD_NOTE].ToBooleanCc());

            view.TicketAfterHoursSendMessage = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_AFTERHOURS_SEND_MESSAGE]
                    .ToBooleanCc());

            // Escalation has its own enable flag, Teams chat and minute count, read independently
            // of the after-hours switches above.
            view.AfterHoursEscalation =
                Safe(() => source[UserSettings.BOT_POLICY_AFTERHOURS_ESCALATION].ToBooleanCc());

            view.AfterHoursEscalationTeamsChat = Safe(() =>
                source[UserSettings.BOT_POLICY_AFTERHOURS_ESCALATION_TEAMS_CHAT]
                ?? string.Empty);

            // The minutes before escalation fall back to 0 when ToInt yields null, so an unset
            // delay and an explicit 0 look the same on the view.
            view.AfterHoursNumberOfMinutesBeforeEscalation = Safe(() =>
                source[UserSettings.BOT_POLICY_AFTERHOURS_ESCALATION_MINUTES_BEFORE_ESCALATION]
                    .ToInt() ?? 0);

            // The security master flag is read like any other boolean. It does not gate the reads
            // that follow, so every security field is filled whether or not this flag is on.
            view.TicketSecurity =
                Safe(() => source[UserSettings.BOT_POLICY_TICKET_SECURITY].ToBooleanCc());

            view.TicketSecurityAgentModelId = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_AGENT_MODEL].ToInt() ?? 0);

            view.TicketSecurityTeamsChat = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_TEAMS_CHAT] ?? string.Empty);

            view.TicketSecurityFullFeedTeamsChat = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_FULL_FEED_TEAMS_CHAT]
                ?? string.Empty);

            // The SOC boards are kept as one unsplit string.
            view.TicketSecuritySocBoards =
                Safe(() =>
                    source[UserSettings.BOT_POLICY_TICKET_SECURITY_SOC_BOARDS] ?? string.Empty);

            view.TicketSecurityProcessingStatus = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_PROCESSING_STATUS]
                ?? string.Empty);

            view.TicketSecurityProcessedStatus = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_PROCESSED_STATUS]
                ?? string.Empty);

            view.TicketSecuritySyncUser = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_SYNC_USER].ToBooleanCc());

            view.TicketSecurityAddNote = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_ADD_NOTE].ToBooleanCc());

            view.TicketSecurityAddDiscussionNote = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_ADD_DISCUSSION_NOTE]
                    .ToBooleanCc());

            // This flag defaults to true. If the entry is null or empty, IsNullOrEmpty
            // short-circuits to true. Only a non-empty value reaches ToBooleanCc. For example, a
            // missing entry gives true, "" gives true, and a stored value gives whatever
            // ToBooleanCc makes of it. The key is read up to twice.
            view.TicketSecurityAddRemediationTasks = Safe(() =>
                string.IsNullOrEmpty(source[UserSettings.BOT_POLICY_TICKET_SECURITY_ADD_REMEDIATION_TASKS]) ||
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_ADD_REMEDIATION_TASKS].ToBooleanCc());

            view.TicketSecuritySendMessage = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_SEND_MESSAGE].ToBooleanCc());

            // The same GetEnumArray<TicketPriorityDto> parsing as the after-hours priorities, but
            // from the security key.
            view.TicketSecurityPriorities = Safe(() =>
                GetEnumArray<TicketPriorityDto>(
                    source[UserSettings.BOT_POLICY_TICKET_SECURITY_PRIORITIES]));

            // From here through the email actions, keys are string literals rather than
            // UserSettings constants. The stored key must match these exact texts, including case
            // as the indexer compares it, or the read finds nothing.
            view.TicketSecurityDisableCompromisedUser = Safe(() =>
                source["BotPolicyTicketSecurityDisableCompromisedUser"].ToBooleanCc());

            view.TicketSecurityRevokeMfaSessions = Safe(() =>
                source["BotPolicyTicketSecurityRevokeMfaSessions"].ToBooleanCc());

            view.TicketSecurityResetPassword = Safe(() =>
                source["BotPolicyTicketSecurityResetPassword"].ToBooleanCc());

            view.TicketEmailReleaseQuarantine = Safe(() =>
                source["BotPolicyTicketEmailReleaseQuarantine"].ToBooleanCc());

            view.TicketEmailReleaseQuarantineAllowSender = Safe(() =>
                source["BotPolicyTicketEmailReleaseQuarantineAllowSender"].ToBooleanCc());

            view.TicketEmailDeleteQuarantine = Safe(() =>
                source["BotPolicyTicketEmailDeleteQuarantine"].ToBooleanCc());

            view.TicketEmailBlockSender = Safe(() =>
                source["BotPolicyTicketEmailBlockSender"].ToBooleanCc());

            view.TicketEmailBlockDomain = Safe(() =>
                source["BotPolicyTicketEmailBlockDomain"].ToBooleanCc());

            view.TicketEmailAllowSender = Safe(() =>
                source["BotPolicyTicketEmailAllowSender"].ToBooleanCc());

            view.TicketEmailRemoveListEntry = Safe(() =>
                source["BotPolicyTicketEmailRemoveListEntry"].ToBooleanCc());

            view.TicketEmailRemediate = Safe(() =>
                source["BotPolicyTicketEmailRemediate"].ToBooleanCc());

            view.TicketEmailRestoreRemediated = Safe(() =>
                source["BotPolicyTicketEmailRestoreRemediated"].ToBooleanCc());

            view.TicketEmailBlockSpamExperts = Safe(() =>
                source["BotPolicyTicketEmailBlockSpamExperts"].ToBooleanCc());

            view.TicketEmailAllowSpamExperts = Safe(() =>
                source["BotPolicyTicketEmailAllowSpamExperts"].ToBooleanCc());

            view.TicketEmailRemoveSpamExpertsEntry = Safe(() =>
                source["BotPolicyTicketEmailRemoveSpamExpertsEntry"].ToBooleanCc());

            view.TicketEmailSubmitToMicrosoft = Safe(() =>
                source["BotPolicyTicketEmailSubmitToMicrosoft"].ToBooleanCc());

            // The compromise alert flag goes back to a UserSettings constant key and uses plain
            // ToBooleanCc with no default.
            view.TicketSecurityAlertOnCompromiseSuspected = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_ALERT_ON_COMPROMISE_SUSPECTED]
                    .ToBooleanCc());

            // The minimum score and confidence fall back to 0 when ToInt yields null. No bounds
            // are enforced here, so a stored integer outside any expected range is passed through.
            view.TicketSecurityEvidenceScoreMin = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_EVIDENCE_SCORE_MIN]
                    .ToInt() ?? 0);

            view.TicketSecurityModelConfidenceMin = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_MODEL_CONFIDENCE_MIN]
                    .ToInt() ?? 0);

            view.TicketSecurityAgenticAnalysis = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_AGENTIC_ANALYSIS]
                    .ToBooleanCc());

            // Shadow mode is on by default, but only for a null entry. The first operand is true
            // when the indexer returns null, and otherwise ToBooleanCc decides. Unlike the
            // remediation-tasks flag, a stored empty string is not treated as missing and goes to
            // ToBooleanCc.
            view.TicketSecurityAgenticAnalysisShadowMode = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_AGENTIC_ANALYSIS_SHADOW_MODE] == null ||
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_AGENTIC_ANALYSIS_SHADOW_MODE].ToBooleanCc());

            // The agentic limits for security analysis (iterations, tool calls, timeout, total and
            // output tokens) each fall back to 0 when ToInt yields null. The code does not say
            // whether 0 means unlimited or disabled.
            view.TicketSecurityAgenticMaxIterations = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_AGENTIC_MAX_ITERATIONS]
                    .ToInt() ?? 0);

            view.TicketSecurityAgenticMaxToolCalls = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_AGENTIC_MAX_TOOL_CALLS]
                    .ToInt() ?? 0);

            view.TicketSecurityAgenticTimeoutMinutes = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_AGENTIC_TIMEOUT_MINUTES]
                    .ToInt() ?? 0);

            view.TicketSecurityAgenticMaxTotalTokens = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_AGENTIC_MAX_TOTAL_TOKENS]
                    .ToInt() ?? 0);

            view.TicketSecurityAgenticMaxOutputTokens = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_AGENTIC_MAX_OUTPUT_TOKENS]
                    .ToInt() ?? 0);

            // Posting shadow results to Teams uses the same null-means-true pattern as shadow
            // mode. A missing key gives true, and any stored text goes through ToBooleanCc.
            view.TicketSecurityAgenticPostShadowToTeams = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_AGENTIC_POST_SHADOW_TO_TEAMS] == null ||
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_AGENTIC_POST_SHADOW_TO_TEAMS].ToBooleanCc());

            // The agentic Teams chat is separate from the security chat and full-feed chat above.
            view.TicketSecurityAgenticTeamsChat = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SECURITY_AGENTIC_TEAMS_CHAT] ?? string.Empty);

            // The ticket pipeline flag and its shadow mode mirror the security pair above, under
            // their own keys.
            view.TicketPipelineAgentic = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_PIPELINE_AGENTIC].ToBooleanCc());

            // Null means true here as well, so a settings store that lacks this key maps to shadow
            // mode on.
            view.TicketPipelineAgenticShadowMode = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_PIPELINE_AGENTIC_SHADOW_MODE] == null ||
                source[UserSettings.BOT_POLICY_TICKET_PIPELINE_AGENTIC_SHADOW_MODE].ToBooleanCc());

            // The orchestrator model id is nullable, with no ?? 0.
            view.TicketOrchestratorAgentModelId = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_ORCHESTRATOR_AGENT_MODEL].ToInt());

            view.TicketOrchestratorTeamsChat = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_ORCHESTRATOR_TEAMS_CHAT] ?? string.Empty);

            // ReadRunbooks, like GetTicketPriorities, receives the whole settings object and
            // decides which keys make up the runbook list.
            view.TicketRunbooks = Safe(() => ReadRunbooks(source));

            // These limits come in two groups, per run and per ticket, and each falls back to 0 on
            // its own. The mapper does not check that per-run limits stay below per-ticket ones.
            // For example, a stored 50 tokens per run and 10 per ticket pass through unchanged.
            view.TicketAgenticMaxIterationsPerRun = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_AGENTIC_MAX_ITERATIONS_PER_RUN]
                    .ToInt() ?? 0);
            view.TicketAgenticMaxToolCallsPerRun = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_AGENTIC_MAX_TOOL_CALLS_PER_RUN].ToInt() ?? 0);
            view.TicketAgenticMaxMinutesPerRun = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_AGENTIC_MAX_MINUTES_PER_RUN].ToInt() ?? 0);
            view.TicketAgenticMaxTokensPerRun = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_AGENTIC_MAX_TOKENS_PER_RUN].ToInt() ?? 0);
            view.TicketAgenticMaxOutputTokensPerTurn = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_AGENTIC_MAX_OUTPUT_TOKENS_PER_TURN].ToInt() ?? 0);
            view.TicketAgenticMaxTokensPerTicket = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_AGENTIC_MAX_TOKENS_PER_TICKET].ToInt() ?? 0);
            view.TicketAgenticMaxToolCallsPerTicket = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_AGENTIC_MAX_TOOL_CALLS_PER_TICKET].ToInt() ?? 0);
            view.TicketAgenticMaxMinutesPerTicket = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_AGENTIC_MAX_MINUTES_PER_TICKET].ToInt() ?? 0);

            // Planner settings pair a board, a model id that falls back to 0, a chat, and a set of
            // independent action flags.
            view.TicketPlannerBoard = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_PLANNER_BOARD] ?? string.Empty);

            view.TicketPlannerAgentModelId = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_PLANNER_AGENT_MODEL].ToInt() ?? 0);

            view.TicketPlannerTeamsChat = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_PLANNER_TEAMS_CHAT] ?? string.Empty);

            view.TicketPlannerAddTask = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_PLANNER_ADD_TASK].ToBooleanCc());

            view.TicketPlannerAddBudget = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_PLANNER_ADD_BUDGET].ToBooleanCc());

            view.TicketPlannerChangeStatus = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_PLANNER_CHANGE_STATUS].ToBooleanCc());

            view.TicketPlannerAddNote = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_PLANNER_ADD_NOTE].ToBooleanCc());

            view.TicketPlannerSendMessage = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_PLANNER_SEND_MESSAGE].ToBooleanCc());

            // The company and global template flags and the all-boards flag are read separately,
            // so any combination can be stored and shown.
            view.TicketPlannerAllowCompanyTemplates = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_PLANNER_COMPANY_TEMPLATES]
                    .ToBooleanCc());

            view.TicketPlannerAllowGlobalTemplates = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_PLANNER_GLOBAL_TEMPLATES].ToBooleanCc());

            view.TicketPlannerTemplatesAllBoards = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_PLANNER_TEMPLATES_ALL_BOARDS]
                    .ToBooleanCc());

            // The QA model id falls back to 0. The board, chat and status fields fall back to
            // string.Empty.
            view.TicketQaBoard =
                Safe(() => source[UserSettings.BOT_POLICY_TICKET_QA_BOARD] ?? string.Empty);

            view.TicketQaAgentModelId = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_QA_AGENT_MODEL].ToInt() ?? 0);

            view.TicketQaTeamsChat = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_QA_TEAMS_CHAT] ?? string.Empty);

            view.TicketQaCompletedStatus = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_QA_COMPLETED_STATUS] ?? string.Empty);

            // Each status-change flag and its target status are read from separate keys with no
            // cross-check. A flag can be true while its status is string.Empty.
            view.TicketQaClosedStatusChange = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_QA_CLOSED_STATUS_CHANGE].ToBooleanCc());

            view.TicketQaClosedStatus =
                Safe(() => source[UserSettings.BOT_POLICY_TICKET_QA_CLOSED_STATUS] ?? string.Empty);

            view.TicketQaCycleBackStatusChange = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_QA_CYCLEBACK_STATUS_CHANGE]
                    .ToBooleanCc());

            view.TicketQaCycleBackStatus = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_QA_CYCLEBACK_STATUS] ?? string.Empty);

            // Each review category is its own flag, so enabling one category does not affect the
            // others.
            view.TicketQaReviewTasks =
                Safe(() => source[UserSettings.BOT_POLICY_TICKET_QA_REVIEW_TASKS].ToBooleanCc());

            view.TicketQaReviewTimes =
                Safe(() => source[UserSettings.BOT_POLICY_TICKET_QA_REVIEW_TIMES].ToBooleanCc());

            view.TicketQaReviewWork =
                Safe(() => source[UserSettings.BOT_POLICY_TICKET_QA_REVIEW_WORK].ToBooleanCc());

            view.TicketQaReviewUser =
                Safe(() => source[UserSettings.BOT_POLICY_TICKET_QA_REVIEW_USER].ToBooleanCc());

            view.TicketQaReviewSensitive = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_QA_REVIEW_SENSITIVE].ToBooleanCc());

            view.TicketQaReviewOther =
                Safe(() => source[UserSettings.BOT_POLICY_TICKET_QA_REVIEW_OTHER].ToBooleanCc());

            view.TicketQaReviewVipStatus = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_QA_REVIEW_VIP_STATUS].ToBooleanCc());

            view.TicketQaReviewClientCalledTech = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_QA_REVIEW_CLIENT_CALLED_TECH]
                    .ToBooleanCc());

            view.TicketQaRemoveUpcomingSchedules = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_QA_REMOVE_UPCOMING_SCHEDULES]
                    .ToBooleanCc());

            view.TicketQaAddNote = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_QA_ADD_NOTE].ToBooleanCc());

            view.TicketQaSendMessage =
                Safe(() => source[UserSettings.BOT_POLICY_TICKET_QA_SEND_MESSAGE].ToBooleanCc());

            // The add-on review has its own enable flag, status, note flag and chat, distinct from
            // the main QA settings above.
            view.TicketQaAddOnReviewEnabled = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_QA_ADD_ON_REVIEW_ENABLED]
                    .ToBooleanCc());

            view.TicketQaAddOnReviewStatus = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_QA_ADD_ON_REVIEW_STATUS]
                ?? string.Empty);

            view.TicketQaAddOnReviewAddNote = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_QA_ADD_ON_REVIEW_ADD_NOTE]
                    .ToBooleanCc());

            view.TicketQaAddOnReviewTeamsChat = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_QA_ADD_ON_REVIEW_TEAMS_CHAT] ??
                string.Empty);

            // The sales model id falls back to 0, while the stage and status stay raw strings.
            view.TicketSalesBoard =
                Safe(() => source[UserSettings.BOT_POLICY_TICKET_SALES_BOARD] ?? string.Empty);

            view.TicketSalesAgentModelId = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SALES_AGENT_MODEL].ToInt() ?? 0);

            view.TicketSalesStatusChange = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SALES_STATUS_CHANGE].ToBooleanCc());

            view.TicketSales =
                Safe(() => source[UserSettings.BOT_POLICY_TICKET_SALES].ToBooleanCc());

            view.TicketSalesStatus =
                Safe(() => source[UserSettings.BOT_POLICY_TICKET_SALES_STATUS] ?? string.Empty);

            view.TicketSalesStage =
                Safe(() => source[UserSettings.BOT_POLICY_TICKET_SALES_STAGE] ?? string.Empty);

            view.TicketSalesAddNote = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SALES_ADD_NOTE].ToBooleanCc());

            view.TicketSalesAddOpportunity = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SALES_ADD_OPPORTUNITY]
                    .ToBooleanCc());

            view.TicketSalesSendMessage = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SALES_SEND_MESSAGE].ToBooleanCc());

            view.TicketSalesTeamsChat = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SALES_TEAMS_CHAT] ?? string.Empty);

            // The sentiment model id keeps ToInt's nullable result.
            view.TicketSentimentAgentModelId = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SENTIMENT_AGENT_MODEL].ToInt());

            view.TicketSentimentBoard = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SENTIMENT_BOARD] ?? string.Empty);

            view.SendNegativeSentimentNotification = Safe(() =>
                source[UserSettings.BOT_POLICY_SEND_NEGATIVE_SENTIMENT_NOTIFICATION]
                    .ToBooleanCc());

            // Unlike the other integers, a null from ToInt falls back to 33 rather than 0. For
            // example, an unset threshold shows 33, while a stored "10" gives whatever ToInt
            // returns for it.
            view.NegativeSentimentThreshold = Safe(() =>
                source[UserSettings.BOT_POLICY_NEGATIVE_SENTIMENT_THRESHOLD].ToInt() ?? 33);

            view.NegativeSentimentTeamsChat = Safe(() =>
                source[UserSettings.BOT_POLICY_NEGATIVE_SENTIMENT_TEAMS_CHAT] ?? string.Empty);

            // The error chat and error message flag are read independently of the per-feature
            // chats above.
            view.TicketErrorTeamsChat = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_ERROR_TEAMS_CHAT] ?? string.Empty);

            view.TicketErrorSendMessage = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_ERROR_SEND_MESSAGE].ToBooleanCc());

            // The audit trail switch is a plain flag with no default of its own.
            view.TicketCreationModificationAuditTrail = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_CREATION_MODIFICATION_AUDIT_TRAIL]
                    .ToBooleanCc());

            // The stale-ticket boards and statuses are unsplit strings. The day count falls back
            // to 0 when ToInt yields null.
            view.StaleTicketEnabled = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_STALE_ENABLED].ToBooleanCc());

            view.StaleTicketBoards = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_STALE_BOARDS] ?? string.Empty);

            view.StaleTicketStatusesToProcess = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_STALE_STATUSES_TO_PROCESS] ??
                string.Empty);

            view.StaleTicketTeamsChat = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_STALE_TEAMS_CHAT] ?? string.Empty);

            view.StaleTicketSendNotificationToTeams = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_STALE_SEND_NOTIFICATION_TEAMS]
                    .ToBooleanCc());

            view.StaleTicketSendMessageToAssignee = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_STALE_SEND_MESSAGE_ASSIGNEE]
                    .ToBooleanCc());

            view.StaleTicketDays = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_STALE_DAYS].ToInt() ?? 0);

            // The board selector model id is nullable. Its statuses-to-process list is one raw
            // string.
            view.TicketServiceBoardSelectorAgentModelId = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SERVICE_BOARD_SELECTOR_AGENT_MODEL]
                    .ToInt());

            view.TicketServiceBoardSelector = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SERVICE_BOARD_SELECTOR]
                    .ToBooleanCc());

            view.TicketServiceBoardSelectorBoardUpdateEnabled = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SERVICE_BOARD_SELECTOR_UPDATE_BOARD]
                    .ToBooleanCc());

            view.TicketServiceBoardSelectorTeamsChat = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SERVICE_BOARD_SELECTOR_TEAMS_CHAT]
                ?? string.Empty);

            view.TicketServiceBoardSelectorStatusesToProcess = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SERVICE_BOARD_SELECTOR_STATUSES]
                ?? string.Empty);

            view.TicketServiceBoardSelectorAddNote = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SERVICE_BOARD_SELECTOR_ADD_NOTE]
                    .ToBooleanCc());

            view.TicketServiceBoardSelectorSendMessage = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SERVICE_BOARD_SELECTOR_SEND_MESSAGE]
                    .ToBooleanCc());

            // The scheduling model id falls back to 0. The test-mode chat is used as stored, or
            // string.Empty.
            view.SchedulingGroupEnabled = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SCHEDULING_GROUP_ENABLED]
                    .ToBooleanCc());

            view.SchedulingGroupAgentModelId = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SCHEDULING_AGENT_MODEL].ToInt() ?? 0);

            view.SchedulingGroupTestMode = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SCHEDULING_GROUP_TEST_MODE]
                    .ToBooleanCc());

            view.SchedulingGroupTestModeTeamsChat = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_SCHEDULING_GROUP_TEST_MODE_TEAMS_CHAT] ??
                string.Empty);

            // Here the default is substituted before parsing. A null entry becomes the text
            // "True", which then goes through ToBooleanCc like any stored value. A stored empty
            // string is passed to ToBooleanCc unchanged.
            view.SchedulingGroupAllOrgs = Safe(() =>
                (source[UserSettings.BOT_POLICY_TICKET_SCHEDULING_GROUP_ALL_ORGS] ?? "True").ToBooleanCc());

            // The organisation list is handed to GetStringArray as raw text, possibly null, so how
            // it is split and what a missing entry gives is up to that helper.
            view.SchedulingGroupOrgs = Safe(() =>
                GetStringArray(source[UserSettings.BOT_POLICY_TICKET_SCHEDULING_GROUP_ORGS]));

            // The metrics tagging boards and the two status lists are raw strings, each with
            // string.Empty as the fallback.
            view.TicketMetricsTaggingEnabled = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_METRICS_TAGGING_ENABLED]
                    .ToBooleanCc());

            view.TicketMetricsTaggingBoards = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_METRICS_TAGGING_BOARDS]
                ?? string.Empty);

            view.TicketMetricsTaggingMissedAppointmentStatuses = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_METRICS_TAGGING_MISSED_APPOINTMENT_STATUSES] ??
                string.Empty);

            view.TicketMetricsTaggingEscalationStatuses = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_METRICS_TAGGING_ESCALATION_STATUSES] ??
                string.Empty);

            // The catch-all id and exclude id are strings, not parsed numbers, so no conversion
            // can fail for them here.
            view.TicketCatchAllEnabled = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_CATCHALL_ENABLED].ToBooleanCc());

            view.TicketCatchAllBoards =
                Safe(() => source[UserSettings.BOT_POLICY_TICKET_CATCHALL_BOARDS] ??
                                                string.Empty);

            view.TicketCatchAllTeamsChat = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_CATCHALL_TEAMS_CHAT] ?? string.Empty);

            view.TicketCatchAllId =
                Safe(() =>
                    source[UserSettings.BOT_POLICY_TICKET_CATCHALL_ID] ?? string.Empty);

            view.TicketCatchAllExcludeId = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_CATCHALL_EXCLUDE_ID] ?? string.Empty);

            view.TicketCatchAllAddNote = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_CATCHALL_ADD_NOTE].ToBooleanCc());

            // The chat mappings remain one raw string. Parsing them into pairs is left to whatever
            // consumes the view.
            view.NewHireListenerEnabled = Safe(() =>
                source[UserSettings.BOT_POLICY_NEW_HIRE_LISTENER_ENABLED].ToBooleanCc());

            view.NewHireListenerChatMappings = Safe(() =>
                source[UserSettings.BOT_POLICY_NEW_HIRE_LISTENER_CHAT_MAPPINGS] ??
                string.Empty);

            view.NewHireListenerAgentModelId = Safe(() =>
                source[UserSettings.BOT_POLICY_NEW_HIRE_AGENT_MODEL].ToInt());

            // This catch-all flag is read after the new-hire settings. Its position has no effect
            // because each assignment reads its own key.
            view.TicketCatchAllSendTeamsChat = Safe(() =>
                source[UserSettings.BOT_POLICY_TICKET_CATCHALL_SEND_TEAMS_CHAT]
                    .ToBooleanCc());

            // Returns the same instance that ToBotPolicyUiCore created, now carrying every value
            // assigned above.
            return view;
        }
    }
}
