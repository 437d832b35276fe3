using System.Runtime.CompilerServices;

namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// One named group of a user's settings (a policy such as "ExchangePolicy"): name/value pairs kept in
/// <see cref="SettingsArray"/> and read or written by name through the indexer. The constants name the
/// settings groups and the keys inside them; each constant's value is its name in Pascal case.
/// </summary>
public class UserSettings
{
    public const string AIP_ACCOUNT_NAME = "AipAccountName";
    public const string AIP_APP_CLIENT_ID = "AipAppClientId";
    public const string AIP_APP_DISPLAY_NAME = "AipAppDisplayName";
    public const string AIP_ENABLED = "AipEnabled";
    public const string AIP_TENANT_ID = "AipTenantId";
    public const string AI_REPORTING_BLOB_CONNECTION_STRING = "AiReportingBlobConnectionString";
    public const string AI_REPORTING_ENABLED = "AiReportingEnabled";
    public const string AI_REPORTING_POLICY = "AiReportingPolicy";
    public const string ASSETS_POLICY = "AssetsPolicy";
    public const string AUTHORIZER_POLICY = "AuthorizerPolicy";
    public const string AZURE_AUTHORIZE_POLICY_CYNEDEX_APP_CLIENT_ID = "AzureAuthorizePolicyCynedexAppClientId";
    public const string AZURE_AUTHORIZE_POLICY_CYNEDEX_APP_CLIENT_SECRET = "AzureAuthorizePolicyCynedexAppClientSecret";
    public const string AZURE_AUTHORIZE_POLICY_CYNEDEX_APP_NAME = "AzureAuthorizePolicyCynedexAppName";
    public const string AZURE_AUTHORIZE_POLICY_DAYS_BEFORE_CREDENTIALS_EXPIRE = "AzureAuthorizePolicyDaysBeforeCredentialsExpire";
    public const string AZURE_AUTHORIZE_POLICY_PARTNER_CENTER_REFRESH_TOKEN = "AzureAuthorizePolicyPartnerCenterRefreshToken";
    public const string AZURE_AUTHORIZE_POLICY_PARTNER_ID = "AzureAuthorizePolicyPartnerId";
    public const string AZURE_BACKUP_REPORT_POLICY = "AzureBackupReportPolicy";
    public const string AZURE_BACKUP_REPORT_POLICY_AI_SUMMARY_PROMPT_HINT = "AzureBackupReportPolicyAiSummaryPromptHint";
    public const string AZURE_BACKUP_REPORT_POLICY_MAX_DISK_LAST_SEEN_DAYS_COUNT = "AzureBackupReportPolicyMaxDiskLastSeenDaysCount";
    public const string AZURE_BACKUP_REPORT_POLICY_MAX_LAST_SEEN_DAYS_COUNT = "AzureBackupReportPolicyMaxLastSeenDaysCount";
    public const string AZURE_BACKUP_REPORT_POLICY_MIN_DISK_RESTORE_POINTS_COUNT = "AzureBackupReportPolicyMinDiskRestorePointsCount";
    public const string AZURE_BACKUP_REPORT_POLICY_MIN_RESTORE_POINTS_COUNT = "AzureBackupReportPolicyMinRestorePointsCount";
    public const string AZURE_BACKUP_REPORT_POLICY_MIN_SQL_RETENTION_DAYS_COUNT = "AzureBackupReportPolicyMinSqlRetentionDaysCount";
    public const string AZURE_BACKUP_REPORT_POLICY_MIN_STORAGE_RESTORABLE_DAYS_COUNT = "AzureBackupReportPolicyMinStorageRestorableDaysCount";
    public const string AZURE_BILLING_POLICY = "AzureBillingPolicy";
    public const string AZURE_BLOB_CONNECTION_POLICY = "AzureBlobConnectionPolicy";
    public const string AZURE_DEVICE_LOG_ANALYTICS_ENABLED = "AzureDeviceLogAnalyticsEnabled";
    public const string AZURE_GDAP_ACCESS_ASSIGNMEENTS = "AzureGdapAccessAssignmeents";
    public const string AZURE_GDAP_PARTNER_NAME = "AzureGdapPartnerName";
    public const string AZURE_GDAP_POLICY = "AzureGdapPolicy";
    public const string AZURE_GDAP_POLICY_VALUE = "AzureGdapPolicyValue";
    public const string AZURE_GDAP_RELATIONSHIP_DURATION = "AzureGdapRelationshipDuration";
    public const string AZURE_GDAP_ROLE_DEFINITIONS_IDS = "AzureGdapRoleDefinitionsIds";
    public const string AZURE_KEY_VAULT_BASE_URL = "AzureKeyVaultBaseUrl";
    public const string AZURE_KEY_VAULT_CLIENT_ID = "AzureKeyVaultClientId";
    public const string AZURE_KEY_VAULT_CLIENT_SECRET = "AzureKeyVaultClientSecret";
    public const string AZURE_KEY_VAULT_ENABLED = "AzureKeyVaultEnabled";
    public const string AZURE_KEY_VAULT_EXPIRATION_OF_PASSWORDS_LIST_VIEW_LINK_IN_HOURS = "AzureKeyVaultExpirationOfPasswordsListViewLinkInHours";
    public const string AZURE_KEY_VAULT_POLICY = "AzureKeyVaultPolicy";
    public const string AZURE_KEY_VAULT_TENANT_ID = "AzureKeyVaultTenantId";
    public const string AZURE_PARTNER_INVITATION_LINK = "AzurePartnerInvitationLink";
    public const string AZURE_POLICY = "AzurePolicy";
    public const string AZURE_POLICY_SYNC_SENTINEL_WATCHLISTS = "AzurePolicySyncSentinelWatchlists";
    public const string AZURE_POLICY_SYNC_SENTINEL_WATCHLISTS_TENANT_ID = "AzurePolicySyncSentinelWatchlistsTenantId";
    public const string AZURE_POLICY_SYNC_SENTINEL_WATCHLISTS_WORKSPACE_ID = "AzurePolicySyncSentinelWatchlistsWorkspaceId";
    public const string AZURE_SECURITY_POLICY = "AzureSecurityPolicy";
    public const string AZURE_SECURITY_POLICY_WORKSPACE_NAME_SUFFIX = "AzureSecurityPolicyWorkspaceNameSuffix";
    public const string AZURE_SECURITY_POLICY_WORKSPACE_REGION = "AzureSecurityPolicyWorkspaceRegion";
    public const string AZURE_SECURITY_POLICY_WORKSPACE_RETENTION_DAYS = "AzureSecurityPolicyWorkspaceRetentionDays";
    public const string BOT_POLICY = "BotPolicy";
    public const string BOT_POLICY_AFTERHOURS_ESCALATION = "BotPolicyAfterhoursEscalation";
    public const string BOT_POLICY_AFTERHOURS_ESCALATION_MINUTES_BEFORE_ESCALATION = "BotPolicyAfterhoursEscalationMinutesBeforeEscalation";
    public const string BOT_POLICY_AFTERHOURS_ESCALATION_TEAMS_CHAT = "BotPolicyAfterhoursEscalationTeamsChat";
    public const string BOT_POLICY_APP_MANIFEST_DATA = "BotPolicyAppManifestData";
    public const string BOT_POLICY_APP_MANIFEST_FILE_NAME = "BotPolicyAppManifestFileName";
    public const string BOT_POLICY_APP_MANIFEST_ID = "BotPolicyAppManifestId";
    public const string BOT_POLICY_APP_MANIFEST_VERSION = "BotPolicyAppManifestVersion";
    public const string BOT_POLICY_AZURE_ALT_SEARCH_API_KEY = "BotPolicyAzureAltSearchApiKey";
    public const string BOT_POLICY_AZURE_ALT_SEARCH_ENDPOINT = "BotPolicyAzureAltSearchEndpoint";
    public const string BOT_POLICY_AZURE_ALT_SEARCH_TICKET_NAME = "BotPolicyAzureAltSearchTicketName";
    public const string BOT_POLICY_AZURE_BUS_CONNECTION_STRING = "BotPolicyAzureBusConnectionString";
    public const string BOT_POLICY_AZURE_BUS_PRIMARY_QUEUE = "BotPolicyAzureBusPrimaryQueue";
    public const string BOT_POLICY_AZURE_BUS_SECONDARY_QUEUE = "BotPolicyAzureBusSecondaryQueue";
    public const string BOT_POLICY_AZURE_BUS_SECURITY_QUEUE = "BotPolicyAzureBusSecurityQueue";
    public const string BOT_POLICY_AZURE_SEARCH_API_KEY = "BotPolicyAzureSearchApiKey";
    public const string BOT_POLICY_AZURE_SEARCH_ENDPOINT = "BotPolicyAzureSearchEndpoint";
    public const string BOT_POLICY_AZURE_SEARCH_TICKET_NAME = "BotPolicyAzureSearchTicketName";
    public const string BOT_POLICY_DIAGNOSTICS_AGENT_MODEL = "BotPolicyDiagnosticsAgentModel";
    public const string BOT_POLICY_DIAGNOSTICS_AGENT_PROCESS_PATTERN = "BotPolicyDiagnosticsAgentProcessPattern";
    public const string BOT_POLICY_DIAGNOSTICS_AGENT_PRODUCT_NAME = "BotPolicyDiagnosticsAgentProductName";
    public const string BOT_POLICY_DIAGNOSTICS_CDB_PATH = "BotPolicyDiagnosticsCdbPath";
    public const string BOT_POLICY_DIAGNOSTICS_MANAGED_PRODUCTS = "BotPolicyDiagnosticsManagedProducts";
    public const string BOT_POLICY_ENABLED = "BotPolicyEnabled";
    public const string BOT_POLICY_FUNCTION_AGENT_MODEL = "BotPolicyFunctionAgentModel";
    public const string BOT_POLICY_GET_HISTORY_API_ENDPOINT = "BotPolicyGetHistoryApiEndpoint";
    public const string BOT_POLICY_GET_HISTORY_API_KEY = "BotPolicyGetHistoryApiKey";
    public const string BOT_POLICY_NEGATIVE_SENTIMENT_TEAMS_CHAT = "BotPolicyNegativeSentimentTeamsChat";
    public const string BOT_POLICY_NEGATIVE_SENTIMENT_THRESHOLD = "BotPolicyNegativeSentimentThreshold";
    public const string BOT_POLICY_NEW_HIRE_AGENT_MODEL = "BotPolicyNewHireAgentModel";
    public const string BOT_POLICY_NEW_HIRE_LISTENER_CHAT_MAPPINGS = "BotPolicyNewHireListenerChatMappings";
    public const string BOT_POLICY_NEW_HIRE_LISTENER_ENABLED = "BotPolicyNewHireListenerEnabled";
    public const string BOT_POLICY_SEND_NEGATIVE_SENTIMENT_NOTIFICATION = "BotPolicySendNegativeSentimentNotification";
    public const string BOT_POLICY_TICKET_AFTERHOURS_ADD_NOTE = "BotPolicyTicketAfterhoursAddNote";
    public const string BOT_POLICY_TICKET_AFTERHOURS_AGENT_MODEL = "BotPolicyTicketAfterhoursAgentModel";
    public const string BOT_POLICY_TICKET_AFTERHOURS_BOARD = "BotPolicyTicketAfterhoursBoard";
    public const string BOT_POLICY_TICKET_AFTERHOURS_BUSINESS_HOURS = "BotPolicyTicketAfterhoursBusinessHours";
    public const string BOT_POLICY_TICKET_AFTERHOURS_CHANGE_STATUS = "BotPolicyTicketAfterhoursChangeStatus";
    public const string BOT_POLICY_TICKET_AFTERHOURS_PRIORITIES = "BotPolicyTicketAfterhoursPriorities";
    public const string BOT_POLICY_TICKET_AFTERHOURS_SEND_MESSAGE = "BotPolicyTicketAfterhoursSendMessage";
    public const string BOT_POLICY_TICKET_AFTERHOURS_STATUS = "BotPolicyTicketAfterhoursStatus";
    public const string BOT_POLICY_TICKET_AFTERHOURS_TEAMS_CHAT = "BotPolicyTicketAfterhoursTeamsChat";
    public const string BOT_POLICY_TICKET_AGENTIC_MAX_ITERATIONS_PER_RUN = "BotPolicyTicketAgenticMaxIterationsPerRun";
    public const string BOT_POLICY_TICKET_AGENTIC_MAX_MINUTES_PER_RUN = "BotPolicyTicketAgenticMaxMinutesPerRun";
    public const string BOT_POLICY_TICKET_AGENTIC_MAX_MINUTES_PER_TICKET = "BotPolicyTicketAgenticMaxMinutesPerTicket";
    public const string BOT_POLICY_TICKET_AGENTIC_MAX_OUTPUT_TOKENS_PER_TURN = "BotPolicyTicketAgenticMaxOutputTokensPerTurn";
    public const string BOT_POLICY_TICKET_AGENTIC_MAX_TOKENS_PER_RUN = "BotPolicyTicketAgenticMaxTokensPerRun";
    public const string BOT_POLICY_TICKET_AGENTIC_MAX_TOKENS_PER_TICKET = "BotPolicyTicketAgenticMaxTokensPerTicket";
    public const string BOT_POLICY_TICKET_AGENTIC_MAX_TOOL_CALLS_PER_RUN = "BotPolicyTicketAgenticMaxToolCallsPerRun";
    public const string BOT_POLICY_TICKET_AGENTIC_MAX_TOOL_CALLS_PER_TICKET = "BotPolicyTicketAgenticMaxToolCallsPerTicket";
    public const string BOT_POLICY_TICKET_CATCHALL_ADD_NOTE = "BotPolicyTicketCatchallAddNote";
    public const string BOT_POLICY_TICKET_CATCHALL_BOARDS = "BotPolicyTicketCatchallBoards";
    public const string BOT_POLICY_TICKET_CATCHALL_ENABLED = "BotPolicyTicketCatchallEnabled";
    public const string BOT_POLICY_TICKET_CATCHALL_EXCLUDE_ID = "BotPolicyTicketCatchallExcludeId";
    public const string BOT_POLICY_TICKET_CATCHALL_ID = "BotPolicyTicketCatchallId";
    public const string BOT_POLICY_TICKET_CATCHALL_SEND_TEAMS_CHAT = "BotPolicyTicketCatchallSendTeamsChat";
    public const string BOT_POLICY_TICKET_CATCHALL_TEAMS_CHAT = "BotPolicyTicketCatchallTeamsChat";
    public const string BOT_POLICY_TICKET_CLASSIFICATION_ADD_NOTE = "BotPolicyTicketClassificationAddNote";
    public const string BOT_POLICY_TICKET_CLASSIFICATION_AGENT_MODEL = "BotPolicyTicketClassificationAgentModel";
    public const string BOT_POLICY_TICKET_CLASSIFICATION_BOARD = "BotPolicyTicketClassificationBoard";
    public const string BOT_POLICY_TICKET_CLASSIFICATION_CHANGE_TYPE = "BotPolicyTicketClassificationChangeType";
    public const string BOT_POLICY_TICKET_CLASSIFICATION_SEND_MESSAGE = "BotPolicyTicketClassificationSendMessage";
    public const string BOT_POLICY_TICKET_CLASSIFICATION_TEAMS_CHAT = "BotPolicyTicketClassificationTeamsChat";
    public const string BOT_POLICY_TICKET_CLASSIFICATION_UNCLASSIFIED_ITEM = "BotPolicyTicketClassificationUnclassifiedItem";
    public const string BOT_POLICY_TICKET_CLASSIFICATION_UNCLASSIFIED_SUBTYPE = "BotPolicyTicketClassificationUnclassifiedSubtype";
    public const string BOT_POLICY_TICKET_CLASSIFICATION_UNCLASSIFIED_TYPE = "BotPolicyTicketClassificationUnclassifiedType";
    public const string BOT_POLICY_TICKET_CREATION_MODIFICATION_AUDIT_TRAIL = "BotPolicyTicketCreationModificationAuditTrail";
    public const string BOT_POLICY_TICKET_ERROR_SEND_MESSAGE = "BotPolicyTicketErrorSendMessage";
    public const string BOT_POLICY_TICKET_ERROR_TEAMS_CHAT = "BotPolicyTicketErrorTeamsChat";
    public const string BOT_POLICY_TICKET_METRICS_TAGGING_BOARDS = "BotPolicyTicketMetricsTaggingBoards";
    public const string BOT_POLICY_TICKET_METRICS_TAGGING_ENABLED = "BotPolicyTicketMetricsTaggingEnabled";
    public const string BOT_POLICY_TICKET_METRICS_TAGGING_ESCALATION_STATUSES = "BotPolicyTicketMetricsTaggingEscalationStatuses";
    public const string BOT_POLICY_TICKET_METRICS_TAGGING_MISSED_APPOINTMENT_STATUSES = "BotPolicyTicketMetricsTaggingMissedAppointmentStatuses";
    public const string BOT_POLICY_TICKET_ORCHESTRATOR_AGENT_MODEL = "BotPolicyTicketOrchestratorAgentModel";
    public const string BOT_POLICY_TICKET_ORCHESTRATOR_TEAMS_CHAT = "BotPolicyTicketOrchestratorTeamsChat";
    public const string BOT_POLICY_TICKET_PIPELINE_AGENTIC = "BotPolicyTicketPipelineAgentic";
    public const string BOT_POLICY_TICKET_PIPELINE_AGENTIC_SHADOW_MODE = "BotPolicyTicketPipelineAgenticShadowMode";
    public const string BOT_POLICY_TICKET_PLANNER_ADD_BUDGET = "BotPolicyTicketPlannerAddBudget";
    public const string BOT_POLICY_TICKET_PLANNER_ADD_NOTE = "BotPolicyTicketPlannerAddNote";
    public const string BOT_POLICY_TICKET_PLANNER_ADD_TASK = "BotPolicyTicketPlannerAddTask";
    public const string BOT_POLICY_TICKET_PLANNER_AGENT_MODEL = "BotPolicyTicketPlannerAgentModel";
    public const string BOT_POLICY_TICKET_PLANNER_BOARD = "BotPolicyTicketPlannerBoard";
    public const string BOT_POLICY_TICKET_PLANNER_CHANGE_STATUS = "BotPolicyTicketPlannerChangeStatus";
    public const string BOT_POLICY_TICKET_PLANNER_COMPANY_TEMPLATES = "BotPolicyTicketPlannerCompanyTemplates";
    public const string BOT_POLICY_TICKET_PLANNER_GLOBAL_TEMPLATES = "BotPolicyTicketPlannerGlobalTemplates";
    public const string BOT_POLICY_TICKET_PLANNER_SEND_MESSAGE = "BotPolicyTicketPlannerSendMessage";
    public const string BOT_POLICY_TICKET_PLANNER_TEAMS_CHAT = "BotPolicyTicketPlannerTeamsChat";
    public const string BOT_POLICY_TICKET_PLANNER_TEMPLATES_ALL_BOARDS = "BotPolicyTicketPlannerTemplatesAllBoards";
    public const string BOT_POLICY_TICKET_PRIORITIZING_ADD_NOTE = "BotPolicyTicketPrioritizingAddNote";
    public const string BOT_POLICY_TICKET_PRIORITIZING_AGENT_MODEL = "BotPolicyTicketPrioritizingAgentModel";
    public const string BOT_POLICY_TICKET_PRIORITIZING_BOARD = "BotPolicyTicketPrioritizingBoard";
    public const string BOT_POLICY_TICKET_PRIORITIZING_CHANGE_PRIORITY = "BotPolicyTicketPrioritizingChangePriority";
    public const string BOT_POLICY_TICKET_PRIORITIZING_EBOX = "BotPolicyTicketPrioritizingEbox";
    public const string BOT_POLICY_TICKET_PRIORITIZING_IGNORE_STATUSES = "BotPolicyTicketPrioritizingIgnoreStatuses";
    public const string BOT_POLICY_TICKET_PRIORITIZING_SEND_MESSAGE = "BotPolicyTicketPrioritizingSendMessage";
    public const string BOT_POLICY_TICKET_PRIORITIZING_TEAMS_CHAT = "BotPolicyTicketPrioritizingTeamsChat";
    public const string BOT_POLICY_TICKET_QA_ADD_NOTE = "BotPolicyTicketQaAddNote";
    public const string BOT_POLICY_TICKET_QA_ADD_ON_REVIEW_ADD_NOTE = "BotPolicyTicketQaAddOnReviewAddNote";
    public const string BOT_POLICY_TICKET_QA_ADD_ON_REVIEW_ENABLED = "BotPolicyTicketQaAddOnReviewEnabled";
    public const string BOT_POLICY_TICKET_QA_ADD_ON_REVIEW_STATUS = "BotPolicyTicketQaAddOnReviewStatus";
    public const string BOT_POLICY_TICKET_QA_ADD_ON_REVIEW_TEAMS_CHAT = "BotPolicyTicketQaAddOnReviewTeamsChat";
    public const string BOT_POLICY_TICKET_QA_AGENT_MODEL = "BotPolicyTicketQaAgentModel";
    public const string BOT_POLICY_TICKET_QA_BOARD = "BotPolicyTicketQaBoard";
    public const string BOT_POLICY_TICKET_QA_CLOSED_STATUS = "BotPolicyTicketQaClosedStatus";
    public const string BOT_POLICY_TICKET_QA_CLOSED_STATUS_CHANGE = "BotPolicyTicketQaClosedStatusChange";
    public const string BOT_POLICY_TICKET_QA_COMPLETED_STATUS = "BotPolicyTicketQaCompletedStatus";
    public const string BOT_POLICY_TICKET_QA_CYCLEBACK_STATUS = "BotPolicyTicketQaCyclebackStatus";
    public const string BOT_POLICY_TICKET_QA_CYCLEBACK_STATUS_CHANGE = "BotPolicyTicketQaCyclebackStatusChange";
    public const string BOT_POLICY_TICKET_QA_REMOVE_UPCOMING_SCHEDULES = "BotPolicyTicketQaRemoveUpcomingSchedules";
    public const string BOT_POLICY_TICKET_QA_REVIEW_CLIENT_CALLED_TECH = "BotPolicyTicketQaReviewClientCalledTech";
    public const string BOT_POLICY_TICKET_QA_REVIEW_OTHER = "BotPolicyTicketQaReviewOther";
    public const string BOT_POLICY_TICKET_QA_REVIEW_SENSITIVE = "BotPolicyTicketQaReviewSensitive";
    public const string BOT_POLICY_TICKET_QA_REVIEW_TASKS = "BotPolicyTicketQaReviewTasks";
    public const string BOT_POLICY_TICKET_QA_REVIEW_TIMES = "BotPolicyTicketQaReviewTimes";
    public const string BOT_POLICY_TICKET_QA_REVIEW_USER = "BotPolicyTicketQaReviewUser";
    public const string BOT_POLICY_TICKET_QA_REVIEW_VIP_STATUS = "BotPolicyTicketQaReviewVipStatus";
    public const string BOT_POLICY_TICKET_QA_REVIEW_WORK = "BotPolicyTicketQaReviewWork";
    public const string BOT_POLICY_TICKET_QA_SEND_MESSAGE = "BotPolicyTicketQaSendMessage";
    public const string BOT_POLICY_TICKET_QA_TEAMS_CHAT = "BotPolicyTicketQaTeamsChat";
    public const string BOT_POLICY_TICKET_SALES = "BotPolicyTicketSales";
    public const string BOT_POLICY_TICKET_SALES_ADD_NOTE = "BotPolicyTicketSalesAddNote";
    public const string BOT_POLICY_TICKET_SALES_ADD_OPPORTUNITY = "BotPolicyTicketSalesAddOpportunity";
    public const string BOT_POLICY_TICKET_SALES_AGENT_MODEL = "BotPolicyTicketSalesAgentModel";
    public const string BOT_POLICY_TICKET_SALES_BOARD = "BotPolicyTicketSalesBoard";
    public const string BOT_POLICY_TICKET_SALES_SEND_MESSAGE = "BotPolicyTicketSalesSendMessage";
    public const string BOT_POLICY_TICKET_SALES_STAGE = "BotPolicyTicketSalesStage";
    public const string BOT_POLICY_TICKET_SALES_STATUS = "BotPolicyTicketSalesStatus";
    public const string BOT_POLICY_TICKET_SALES_STATUS_CHANGE = "BotPolicyTicketSalesStatusChange";
    public const string BOT_POLICY_TICKET_SALES_TEAMS_CHAT = "BotPolicyTicketSalesTeamsChat";
    public const string BOT_POLICY_TICKET_SCHEDULING_AGENT_MODEL = "BotPolicyTicketSchedulingAgentModel";
    public const string BOT_POLICY_TICKET_SCHEDULING_GROUP_ALL_ORGS = "BotPolicyTicketSchedulingGroupAllOrgs";
    public const string BOT_POLICY_TICKET_SCHEDULING_GROUP_ENABLED = "BotPolicyTicketSchedulingGroupEnabled";
    public const string BOT_POLICY_TICKET_SCHEDULING_GROUP_ORGS = "BotPolicyTicketSchedulingGroupOrgs";
    public const string BOT_POLICY_TICKET_SCHEDULING_GROUP_TEST_MODE = "BotPolicyTicketSchedulingGroupTestMode";
    public const string BOT_POLICY_TICKET_SCHEDULING_GROUP_TEST_MODE_TEAMS_CHAT = "BotPolicyTicketSchedulingGroupTestModeTeamsChat";
    public const string BOT_POLICY_TICKET_SECURITY = "BotPolicyTicketSecurity";
    public const string BOT_POLICY_TICKET_SECURITY_ADD_DISCUSSION_NOTE = "BotPolicyTicketSecurityAddDiscussionNote";
    public const string BOT_POLICY_TICKET_SECURITY_ADD_NOTE = "BotPolicyTicketSecurityAddNote";
    public const string BOT_POLICY_TICKET_SECURITY_ADD_REMEDIATION_TASKS = "BotPolicyTicketSecurityAddRemediationTasks";
    public const string BOT_POLICY_TICKET_SECURITY_AGENTIC_ANALYSIS = "BotPolicyTicketSecurityAgenticAnalysis";
    public const string BOT_POLICY_TICKET_SECURITY_AGENTIC_ANALYSIS_SHADOW_MODE = "BotPolicyTicketSecurityAgenticAnalysisShadowMode";
    public const string BOT_POLICY_TICKET_SECURITY_AGENTIC_MAX_ITERATIONS = "BotPolicyTicketSecurityAgenticMaxIterations";
    public const string BOT_POLICY_TICKET_SECURITY_AGENTIC_MAX_OUTPUT_TOKENS = "BotPolicyTicketSecurityAgenticMaxOutputTokens";
    public const string BOT_POLICY_TICKET_SECURITY_AGENTIC_MAX_TOOL_CALLS = "BotPolicyTicketSecurityAgenticMaxToolCalls";
    public const string BOT_POLICY_TICKET_SECURITY_AGENTIC_MAX_TOTAL_TOKENS = "BotPolicyTicketSecurityAgenticMaxTotalTokens";
    public const string BOT_POLICY_TICKET_SECURITY_AGENTIC_POST_SHADOW_TO_TEAMS = "BotPolicyTicketSecurityAgenticPostShadowToTeams";
    public const string BOT_POLICY_TICKET_SECURITY_AGENTIC_TEAMS_CHAT = "BotPolicyTicketSecurityAgenticTeamsChat";
    public const string BOT_POLICY_TICKET_SECURITY_AGENTIC_TIMEOUT_MINUTES = "BotPolicyTicketSecurityAgenticTimeoutMinutes";
    public const string BOT_POLICY_TICKET_SECURITY_AGENT_MODEL = "BotPolicyTicketSecurityAgentModel";
    public const string BOT_POLICY_TICKET_SECURITY_ALERT_ON_COMPROMISE_SUSPECTED = "BotPolicyTicketSecurityAlertOnCompromiseSuspected";
    public const string BOT_POLICY_TICKET_SECURITY_EVIDENCE_SCORE_MIN = "BotPolicyTicketSecurityEvidenceScoreMin";
    public const string BOT_POLICY_TICKET_SECURITY_FULL_FEED_TEAMS_CHAT = "BotPolicyTicketSecurityFullFeedTeamsChat";
    public const string BOT_POLICY_TICKET_SECURITY_MODEL_CONFIDENCE_MIN = "BotPolicyTicketSecurityModelConfidenceMin";
    public const string BOT_POLICY_TICKET_SECURITY_PRIORITIES = "BotPolicyTicketSecurityPriorities";
    public const string BOT_POLICY_TICKET_SECURITY_PROCESSED_STATUS = "BotPolicyTicketSecurityProcessedStatus";
    public const string BOT_POLICY_TICKET_SECURITY_PROCESSING_STATUS = "BotPolicyTicketSecurityProcessingStatus";
    public const string BOT_POLICY_TICKET_SECURITY_SEND_MESSAGE = "BotPolicyTicketSecuritySendMessage";
    public const string BOT_POLICY_TICKET_SECURITY_SOC_BOARDS = "BotPolicyTicketSecuritySocBoards";
    public const string BOT_POLICY_TICKET_SECURITY_SYNC_USER = "BotPolicyTicketSecuritySyncUser";
    public const string BOT_POLICY_TICKET_SECURITY_TEAMS_CHAT = "BotPolicyTicketSecurityTeamsChat";
    public const string BOT_POLICY_TICKET_SENTIMENT_AGENT_MODEL = "BotPolicyTicketSentimentAgentModel";
    public const string BOT_POLICY_TICKET_SENTIMENT_BOARD = "BotPolicyTicketSentimentBoard";
    public const string BOT_POLICY_TICKET_SERVICE_BOARD_SELECTOR = "BotPolicyTicketServiceBoardSelector";
    public const string BOT_POLICY_TICKET_SERVICE_BOARD_SELECTOR_ADD_NOTE = "BotPolicyTicketServiceBoardSelectorAddNote";
    public const string BOT_POLICY_TICKET_SERVICE_BOARD_SELECTOR_AGENT_MODEL = "BotPolicyTicketServiceBoardSelectorAgentModel";
    public const string BOT_POLICY_TICKET_SERVICE_BOARD_SELECTOR_SEND_MESSAGE = "BotPolicyTicketServiceBoardSelectorSendMessage";
    public const string BOT_POLICY_TICKET_SERVICE_BOARD_SELECTOR_STATUSES = "BotPolicyTicketServiceBoardSelectorStatuses";
    public const string BOT_POLICY_TICKET_SERVICE_BOARD_SELECTOR_TEAMS_CHAT = "BotPolicyTicketServiceBoardSelectorTeamsChat";
    public const string BOT_POLICY_TICKET_SERVICE_BOARD_SELECTOR_UPDATE_BOARD = "BotPolicyTicketServiceBoardSelectorUpdateBoard";
    public const string BOT_POLICY_TICKET_STALE_BOARDS = "BotPolicyTicketStaleBoards";
    public const string BOT_POLICY_TICKET_STALE_DAYS = "BotPolicyTicketStaleDays";
    public const string BOT_POLICY_TICKET_STALE_ENABLED = "BotPolicyTicketStaleEnabled";
    public const string BOT_POLICY_TICKET_STALE_SEND_MESSAGE_ASSIGNEE = "BotPolicyTicketStaleSendMessageAssignee";
    public const string BOT_POLICY_TICKET_STALE_SEND_NOTIFICATION_TEAMS = "BotPolicyTicketStaleSendNotificationTeams";
    public const string BOT_POLICY_TICKET_STALE_STATUSES_TO_PROCESS = "BotPolicyTicketStaleStatusesToProcess";
    public const string BOT_POLICY_TICKET_STALE_TEAMS_CHAT = "BotPolicyTicketStaleTeamsChat";
    public const string BOT_POLICY_TICKET_SUMMARY_REWRITE = "BotPolicyTicketSummaryRewrite";
    public const string BOT_POLICY_TICKET_SUMMARY_REWRITE_ADD_NOTE = "BotPolicyTicketSummaryRewriteAddNote";
    public const string BOT_POLICY_TICKET_SUMMARY_REWRITE_AGENT_MODEL = "BotPolicyTicketSummaryRewriteAgentModel";
    public const string BOT_POLICY_TICKET_SUMMARY_REWRITE_BOARD = "BotPolicyTicketSummaryRewriteBoard";
    public const string BOT_POLICY_TICKET_SUMMARY_REWRITE_CHANGE_OLD_SUMMARY = "BotPolicyTicketSummaryRewriteChangeOldSummary";
    public const string BOT_POLICY_TICKET_SUMMARY_REWRITE_EBOX = "BotPolicyTicketSummaryRewriteEbox";
    public const string BOT_POLICY_TICKET_SUMMARY_REWRITE_SEND_MESSAGE = "BotPolicyTicketSummaryRewriteSendMessage";
    public const string BOT_POLICY_TICKET_SUMMARY_REWRITE_TEAMS_CHAT = "BotPolicyTicketSummaryRewriteTeamsChat";
    public const string BRANDING_POLICY = "BrandingPolicy";
    public const string BRANDING_POLICY_ADDRESS_1 = "BrandingPolicyAddress1";
    public const string BRANDING_POLICY_ADDRESS_2 = "BrandingPolicyAddress2";
    public const string BRANDING_POLICY_APPLE_TOUCH_ICON_IMAGEDATA = "BrandingPolicyAppleTouchIconImagedata";
    public const string BRANDING_POLICY_APPLE_TOUCH_ICON_IMAGEDATA_WEBDAV = "BrandingPolicyAppleTouchIconImagedataWebdav";
    public const string BRANDING_POLICY_BACKGROUND_COLOR = "BrandingPolicyBackgroundColor";
    public const string BRANDING_POLICY_BACKGROUND_COLOR_WEBDAV = "BrandingPolicyBackgroundColorWebdav";
    public const string BRANDING_POLICY_BACKGROUND_IMAGE = "BrandingPolicyBackgroundImage";
    public const string BRANDING_POLICY_BACKGROUND_IMAGE_WEBDAV = "BrandingPolicyBackgroundImageWebdav";
    public const string BRANDING_POLICY_CITY = "BrandingPolicyCity";
    public const string BRANDING_POLICY_COMPANY_NAME = "BrandingPolicyCompanyName";
    public const string BRANDING_POLICY_COUNTRY = "BrandingPolicyCountry";
    public const string BRANDING_POLICY_ERROR_FILEDATA = "BrandingPolicyErrorFiledata";
    public const string BRANDING_POLICY_FAVICON_IMAGEDATA = "BrandingPolicyFaviconImagedata";
    public const string BRANDING_POLICY_FAVICON_IMAGEDATA_WEBDAV = "BrandingPolicyFaviconImagedataWebdav";
    public const string BRANDING_POLICY_FAX = "BrandingPolicyFax";
    public const string BRANDING_POLICY_FOCUS_IMAGE = "BrandingPolicyFocusImage";
    public const string BRANDING_POLICY_FOCUS_IMAGE_RESET_PASSWORD = "BrandingPolicyFocusImageResetPassword";
    public const string BRANDING_POLICY_FOCUS_IMAGE_RESET_PASSWORD_WEBDAV = "BrandingPolicyFocusImageResetPasswordWebdav";
    public const string BRANDING_POLICY_FOCUS_IMAGE_WEBDAV = "BrandingPolicyFocusImageWebdav";
    public const string BRANDING_POLICY_GUESTS_REDIRECT_PAGE = "BrandingPolicyGuestsRedirectPage";
    public const string BRANDING_POLICY_LOGO_IMAGEDATA = "BrandingPolicyLogoImagedata";
    public const string BRANDING_POLICY_LOGO_IMAGEDATA_WEBDAV = "BrandingPolicyLogoImagedataWebdav";
    public const string BRANDING_POLICY_PHONE = "BrandingPolicyPhone";
    public const string BRANDING_POLICY_PORTAL_URL = "BrandingPolicyPortalUrl";
    public const string BRANDING_POLICY_POWERED_BY_LINK = "BrandingPolicyPoweredByLink";
    public const string BRANDING_POLICY_POWERED_BY_TEXT = "BrandingPolicyPoweredByText";
    public const string BRANDING_POLICY_STATE = "BrandingPolicyState";
    public const string BRANDING_POLICY_VIEW_MODE_FONT_SIZE = "BrandingPolicyViewModeFontSize";
    public const string BRANDING_POLICY_VIEW_MODE_IS_VW = "BrandingPolicyViewModeIsVw";
    public const string BRANDING_POLICY_VIEW_MODE_SKIN = "BrandingPolicyViewModeSkin";
    public const string BRANDING_POLICY_VIEW_MODE_THEME = "BrandingPolicyViewModeTheme";
    public const string BRANDING_POLICY_WEBDAV_PORTAL_URL = "BrandingPolicyWebdavPortalUrl";
    public const string BRANDING_POLICY_ZIPCODE = "BrandingPolicyZipcode";
    public const string CALCULATE_CHECK_IN_UTILIZATION_RATE = "CalculateCheckInUtilizationRate";
    public const string CHAT_BEACON_POLICY = "ChatBeaconPolicy";
    public const string CHAT_BEACON_POLICY_CHAT_ENABLED = "ChatBeaconPolicyChatEnabled";
    public const string CHAT_BEACON_POLICY_INTEGRATION_SCRIPT_TAG = "ChatBeaconPolicyIntegrationScriptTag";
    public const string CHAT_BEACON_POLICY_SITE_VARIABLE_ACCOUNT_NAME = "ChatBeaconPolicySiteVariableAccountName";
    public const string CHAT_BEACON_POLICY_SITE_VARIABLE_DISPLAY_NAME = "ChatBeaconPolicySiteVariableDisplayName";
    public const string CHAT_BEACON_POLICY_SITE_VARIABLE_EMAIL = "ChatBeaconPolicySiteVariableEmail";
    public const string CHAT_BEACON_POLICY_SITE_VARIABLE_FULL_NAME = "ChatBeaconPolicySiteVariableFullName";
    public const string CHAT_BEACON_POLICY_SITE_VARIABLE_LOGIN_NAME = "ChatBeaconPolicySiteVariableLoginName";
    public const string CHAT_BEACON_POLICY_SITE_VARIABLE_PHONE = "ChatBeaconPolicySiteVariablePhone";
    public const string CHAT_BEACON_POLICY_SITE_VARIABLE_USERNAME = "ChatBeaconPolicySiteVariableUsername";
    public const string CHAT_BEACON_POLICY_SKIP_POST_CHAT_SURVEY = "ChatBeaconPolicySkipPostChatSurvey";
    public const string CHAT_BEACON_POLICY_SKIP_PRE_CHAT_SURVEY = "ChatBeaconPolicySkipPreChatSurvey";
    public const string CHAT_BEACON_POLICY_WEB_DAV_PORTAL = "ChatBeaconPolicyWebDavPortal";
    public const string CHECK_IN_POLICY = "CheckInPolicy";
    public const string CHECK_IN_POLICY_ADMINISTRATORS = "CheckInPolicyAdministrators";
    public const string CHECK_IN_POLICY_ALLOW_EMOJI_REACTION_AS_RESPONSE = "CheckInPolicyAllowEmojiReactionAsResponse";
    public const string CHECK_IN_POLICY_AUTHORIZERS = "CheckInPolicyAuthorizers";
    public const string CHECK_IN_POLICY_CHECK_IN_REMINDER_RESPONSE_WAIT_TIME_MINUTES = "CheckInPolicyCheckInReminderResponseWaitTimeMinutes";
    public const string CHECK_IN_POLICY_ENABLED = "CheckInPolicyEnabled";
    public const string CHECK_IN_POLICY_ENABLE_CHECKOUT_REMINDER = "CheckInPolicyEnableCheckoutReminder";
    public const string CHECK_IN_POLICY_ENABLE_MISSED_CHECK_IN_NOTIFICATION = "CheckInPolicyEnableMissedCheckInNotification";
    public const string CHECK_IN_POLICY_ESCALATION_DELAY_MINUTES = "CheckInPolicyEscalationDelayMinutes";
    public const string CHECK_IN_POLICY_LUNCH_SCHEDULE_TYPE = "CheckInPolicyLunchScheduleType";
    public const string CHECK_IN_POLICY_MAX_TIME_PER_DAY = "CheckInPolicyMaxTimePerDay";
    public const string CHECK_IN_POLICY_MIN_UTILIZATION_RATE = "CheckInPolicyMinUtilizationRate";
    public const string CHECK_IN_POLICY_NOTIFICATION_RECIPIENTS = "CheckInPolicyNotificationRecipients";
    public const string CHECK_IN_POLICY_PERSONAL_TIME_CHARGE_CODE = "CheckInPolicyPersonalTimeChargeCode";
    public const string CHECK_IN_POLICY_PERSONAL_TIME_WORK_TYPE = "CheckInPolicyPersonalTimeWorkType";
    public const string CHECK_IN_POLICY_PTO_AUTHORIZERS = "CheckInPolicyPtoAuthorizers";
    public const string CHECK_IN_POLICY_TELRIVAN_ESCALATION_AUTHORIZERS = "CheckInPolicyTelrivanEscalationAuthorizers";
    public const string CHECK_IN_POLICY_VACATION_SCHEDULE_TYPE = "CheckInPolicyVacationScheduleType";
    public const string CHECK_IN_POLICY_WORK_WEEK_STARTS_ON = "CheckInPolicyWorkWeekStartsOn";
    public const string CHECK_IN_POLICY_WORK_WEEK_START_TIME = "CheckInPolicyWorkWeekStartTime";
    public const string CLOUD_AGREEMENT_LIMIT_OF_SHOW = "CloudAgreementLimitOfShow";
    public const string CLOUD_AGREEMENT_LIMIT_OF_SHOWTIME = "CloudAgreementLimitOfShowtime";
    public const string CLOUD_AGREEMENT_MINIMUM_SIGNATURES_DATE = "CloudAgreementMinimumSignaturesDate";
    public const string CLOUD_AGREEMENT_POLICY = "CloudAgreementPolicy";
    public const string CLOUD_AGREEMENT_POLICY_AGREEMENT_MESSAGE = "CloudAgreementPolicyAgreementMessage";
    public const string CLOUD_AGREEMENT_POLICY_AGREEMENT_PDF = "CloudAgreementPolicyAgreementPdf";
    public const string CLOUD_AGREEMENT_POLICY_AGREEMENT_PDF_FILE_NAME = "CloudAgreementPolicyAgreementPdfFileName";
    public const string CLOUD_AGREEMENT_POLICY_AGREEMENT_THANKYOU = "CloudAgreementPolicyAgreementThankyou";
    public const string CLOUD_AGREEMENT_POLICY_SEND_ACCEPTANCE_TO_ADMIN = "CloudAgreementPolicySendAcceptanceToAdmin";
    public const string CONNECT_WISE_POLICY = "ConnectWisePolicy";
    public const string CONNECT_WISE_POLICY_API_URL = "ConnectWisePolicyApiUrl";
    public const string CONNECT_WISE_POLICY_AUTO_CLOSE_EMAIL_SECURITY_CONFIGURATION_TICKET = "ConnectWisePolicyAutoCloseEmailSecurityConfigurationTicket";
    public const string CONNECT_WISE_POLICY_AUTO_CLOSE_EMAIL_SECURITY_CONFIGURATION_TICKET_STATUS_NAME = "ConnectWisePolicyAutoCloseEmailSecurityConfigurationTicketStatusName";
    public const string CONNECT_WISE_POLICY_AUTO_CLOSE_NON_COMPLIANT_DMARC_TICKET = "ConnectWisePolicyAutoCloseNonCompliantDmarcTicket";
    public const string CONNECT_WISE_POLICY_AUTO_CLOSE_NON_COMPLIANT_DMARC_TICKET_STATUS_NAME = "ConnectWisePolicyAutoCloseNonCompliantDmarcTicketStatusName";
    public const string CONNECT_WISE_POLICY_CLIENT_ID = "ConnectWisePolicyClientId";
    public const string CONNECT_WISE_POLICY_CLOSED_TICKET_STATUSES = "ConnectWisePolicyClosedTicketStatuses";
    public const string CONNECT_WISE_POLICY_COMPANY_ID = "ConnectWisePolicyCompanyId";
    public const string CONNECT_WISE_POLICY_CURRENT_TICKET_COUNT_BOARD = "ConnectWisePolicyCurrentTicketCountBoard";
    public const string CONNECT_WISE_POLICY_DB_CONNECTION_STRING = "ConnectWisePolicyDbConnectionString";
    public const string CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_BASELINE_STANDARD_PROTECTION_ENABLED = "ConnectWisePolicyDefaultAutoTicketCreationForBaselineStandardProtectionEnabled";
    public const string CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_BASELINE_USER_CONSENT_SETTINGS_ENABLED = "ConnectWisePolicyDefaultAutoTicketCreationForBaselineUserConsentSettingsEnabled";
    public const string CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_DOMAINS_DKIM_SIGNATURE_ENABLED = "ConnectWisePolicyDefaultAutoTicketCreationForDomainsDkimSignatureEnabled";
    public const string CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_EMAIL_SECURITY_ALERTS_ENABLED = "ConnectWisePolicyDefaultAutoTicketCreationForEmailSecurityAlertsEnabled";
    public const string CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_EXPIRING_APPLE_CERTIFICATES_ENABLED = "ConnectWisePolicyDefaultAutoTicketCreationForExpiringAppleCertificatesEnabled";
    public const string CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_EXPIRING_APPLE_VPP_TOKENS_ENABLED = "ConnectWisePolicyDefaultAutoTicketCreationForExpiringAppleVppTokensEnabled";
    public const string CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_GLOBAL_ADMINS_WITHOUT_MFA_ENABLED = "ConnectWisePolicyDefaultAutoTicketCreationForGlobalAdminsWithoutMfaEnabled";
    public const string CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_INCIDENTS_ENABLED = "ConnectWisePolicyDefaultAutoTicketCreationForIncidentsEnabled";
    public const string CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_INTUNE_SETTINGS_ENABLED = "ConnectWisePolicyDefaultAutoTicketCreationForIntuneSettingsEnabled";
    public const string CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_RECOMMENDATIONS_HIGH_ENABLED = "ConnectWisePolicyDefaultAutoTicketCreationForRecommendationsHighEnabled";
    public const string CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_RECOMMENDATIONS_LOW_ENABLED = "ConnectWisePolicyDefaultAutoTicketCreationForRecommendationsLowEnabled";
    public const string CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_RECOMMENDATIONS_MEDIUM_ENABLED = "ConnectWisePolicyDefaultAutoTicketCreationForRecommendationsMediumEnabled";
    public const string CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_RISKY_SIGN_INS_ENABLED = "ConnectWisePolicyDefaultAutoTicketCreationForRiskySignInsEnabled";
    public const string CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_RISKY_USERS_ENABLED = "ConnectWisePolicyDefaultAutoTicketCreationForRiskyUsersEnabled";
    public const string CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_RISK_DETECTIONS_ENABLED = "ConnectWisePolicyDefaultAutoTicketCreationForRiskDetectionsEnabled";
    public const string CONNECT_WISE_POLICY_DEFAULT_AUTO_TICKET_CREATION_FOR_SECURITY_COMPLIANCE_BASELINE_POLICY_ENABLED = "ConnectWisePolicyDefaultAutoTicketCreationForSecurityComplianceBaselinePolicyEnabled";
    public const string CONNECT_WISE_POLICY_DEFAULT_SYNC_CONTACTS_ENABLED = "ConnectWisePolicyDefaultSyncContactsEnabled";
    public const string CONNECT_WISE_POLICY_FOLLOW_UP_STATUSES = "ConnectWisePolicyFollowUpStatuses";
    public const string CONNECT_WISE_POLICY_INTEGRATION_ENABLED = "ConnectWisePolicyIntegrationEnabled";
    public const string CONNECT_WISE_POLICY_MAILBOX_MAINTENANCE_OPPORTUNITY_LOST_STATUS_VALUE = "ConnectWisePolicyMailboxMaintenanceOpportunityLostStatusValue";
    public const string CONNECT_WISE_POLICY_MAILBOX_MAINTENANCE_OPPORTUNITY_SALES_REP_DEFAULT = "ConnectWisePolicyMailboxMaintenanceOpportunitySalesRepDefault";
    public const string CONNECT_WISE_POLICY_MAILBOX_MAINTENANCE_OPPORTUNITY_WON_STATUS_VALUE = "ConnectWisePolicyMailboxMaintenanceOpportunityWonStatusValue";
    public const string CONNECT_WISE_POLICY_MISSED_APPOINTMENT_STATUSES = "ConnectWisePolicyMissedAppointmentStatuses";
    public const string CONNECT_WISE_POLICY_O365_SUBSCRIPTION_OPPORTUNITY_LOST_STATUS_VALUE = "ConnectWisePolicyO365SubscriptionOpportunityLostStatusValue";
    public const string CONNECT_WISE_POLICY_O365_SUBSCRIPTION_OPPORTUNITY_SALES_REP_DEFAULT = "ConnectWisePolicyO365SubscriptionOpportunitySalesRepDefault";
    public const string CONNECT_WISE_POLICY_O365_SUBSCRIPTION_OPPORTUNITY_STAGE_DEFAULT = "ConnectWisePolicyO365SubscriptionOpportunityStageDefault";
    public const string CONNECT_WISE_POLICY_O365_SUBSCRIPTION_OPPORTUNITY_STATUS_DEFAULT = "ConnectWisePolicyO365SubscriptionOpportunityStatusDefault";
    public const string CONNECT_WISE_POLICY_O365_SUBSCRIPTION_OPPORTUNITY_WON_STATUS_VALUE = "ConnectWisePolicyO365SubscriptionOpportunityWonStatusValue";
    public const string CONNECT_WISE_POLICY_PRIVATE_KEY = "ConnectWisePolicyPrivateKey";
    public const string CONNECT_WISE_POLICY_PUBLIC_KEY = "ConnectWisePolicyPublicKey";
    public const string CONNECT_WISE_POLICY_RETIRED_CONTACT_TYPE_NAME = "ConnectWisePolicyRetiredContactTypeName";
    public const string CONNECT_WISE_POLICY_SCHEDULE_BUFFER_MINUTES = "ConnectWisePolicyScheduleBufferMinutes";
    public const string CONNECT_WISE_POLICY_SCHEDULE_INTERVAL_MINUTES = "ConnectWisePolicyScheduleIntervalMinutes";
    public const string CONNECT_WISE_POLICY_SHAREPOINT_ONLINE_STORAGE_OPPORTUNITY_LOST_STATUS_VALUE = "ConnectWisePolicySharepointOnlineStorageOpportunityLostStatusValue";
    public const string CONNECT_WISE_POLICY_SHAREPOINT_ONLINE_STORAGE_OPPORTUNITY_SALES_REP_DEFAULT = "ConnectWisePolicySharepointOnlineStorageOpportunitySalesRepDefault";
    public const string CONNECT_WISE_POLICY_SHAREPOINT_ONLINE_STORAGE_OPPORTUNITY_WON_STATUS_VALUE = "ConnectWisePolicySharepointOnlineStorageOpportunityWonStatusValue";
    public const string CONNECT_WISE_POLICY_TARGET_SLA_COMPLIANCE_RATE = "ConnectWisePolicyTargetSlaComplianceRate";
    public const string CONNECT_WISE_POLICY_TICKET_APP_CONSENT_APPROVAL_AUTO_CLOSE_ENABLED = "ConnectWisePolicyTicketAppConsentApprovalAutoCloseEnabled";
    public const string CONNECT_WISE_POLICY_TICKET_APP_CONSENT_APPROVAL_AUTO_CLOSE_STATUS_NAME = "ConnectWisePolicyTicketAppConsentApprovalAutoCloseStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_APP_CONSENT_APPROVAL_BOARD_NAME = "ConnectWisePolicyTicketAppConsentApprovalBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_APP_CONSENT_APPROVAL_BUDGET_HOURS = "ConnectWisePolicyTicketAppConsentApprovalBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_APP_CONSENT_APPROVAL_PRIORITY_NAME = "ConnectWisePolicyTicketAppConsentApprovalPriorityName";
    public const string CONNECT_WISE_POLICY_TICKET_APP_CONSENT_APPROVAL_SUBTYPE_NAME = "ConnectWisePolicyTicketAppConsentApprovalSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_APP_CONSENT_APPROVAL_TYPE_NAME = "ConnectWisePolicyTicketAppConsentApprovalTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_BACKUP_FAILURE_BOARD_NAME = "ConnectWisePolicyTicketBackupFailureBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_BACKUP_FAILURE_BUDGET_HOURS = "ConnectWisePolicyTicketBackupFailureBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_BACKUP_FAILURE_PRIORITY_NAME = "ConnectWisePolicyTicketBackupFailurePriorityName";
    public const string CONNECT_WISE_POLICY_TICKET_BACKUP_FAILURE_SUBTYPE_NAME = "ConnectWisePolicyTicketBackupFailureSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_BACKUP_FAILURE_TYPE_NAME = "ConnectWisePolicyTicketBackupFailureTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_BASELINE_STANDARD_PROTECTION_BOARD_NAME = "ConnectWisePolicyTicketBaselineStandardProtectionBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_BASELINE_STANDARD_PROTECTION_BUDGET_HOURS = "ConnectWisePolicyTicketBaselineStandardProtectionBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_BASELINE_STANDARD_PROTECTION_SUBTYPE_NAME = "ConnectWisePolicyTicketBaselineStandardProtectionSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_BASELINE_STANDARD_PROTECTION_TYPE_NAME = "ConnectWisePolicyTicketBaselineStandardProtectionTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_BASELINE_USER_CONSENT_SETTINGS_BOARD_NAME = "ConnectWisePolicyTicketBaselineUserConsentSettingsBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_BASELINE_USER_CONSENT_SETTINGS_BUDGET_HOURS = "ConnectWisePolicyTicketBaselineUserConsentSettingsBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_BASELINE_USER_CONSENT_SETTINGS_SUBTYPE_NAME = "ConnectWisePolicyTicketBaselineUserConsentSettingsSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_BASELINE_USER_CONSENT_SETTINGS_TYPE_NAME = "ConnectWisePolicyTicketBaselineUserConsentSettingsTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_BOARD_NAME = "ConnectWisePolicyTicketBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_BUDGET_HOURS = "ConnectWisePolicyTicketBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_CONNECTOR_AUTH_FAILURE_BOARD_NAME = "ConnectWisePolicyTicketConnectorAuthFailureBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_CONNECTOR_AUTH_FAILURE_BUDGET_HOURS = "ConnectWisePolicyTicketConnectorAuthFailureBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_CONNECTOR_AUTH_FAILURE_PRIORITY_NAME = "ConnectWisePolicyTicketConnectorAuthFailurePriorityName";
    public const string CONNECT_WISE_POLICY_TICKET_CONNECTOR_AUTH_FAILURE_SUBTYPE_NAME = "ConnectWisePolicyTicketConnectorAuthFailureSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_CONNECTOR_AUTH_FAILURE_TYPE_NAME = "ConnectWisePolicyTicketConnectorAuthFailureTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_CONTACT_PORTAL_SECURITY_LEVEL_NAME = "ConnectWisePolicyTicketContactPortalSecurityLevelName";
    public const string CONNECT_WISE_POLICY_TICKET_CONTACT_VIP_CUSTOM_FIELD_NAME = "ConnectWisePolicyTicketContactVipCustomFieldName";
    public const string CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_APPEND_AS_INTERNAL_NOTE = "ConnectWisePolicyTicketDeviceDiagnosisAppendAsInternalNote";
    public const string CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_ATTACH_BUNDLE_ON_APPEND = "ConnectWisePolicyTicketDeviceDiagnosisAttachBundleOnAppend";
    public const string CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_BOARD_NAME = "ConnectWisePolicyTicketDeviceDiagnosisBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_BUDGET_HOURS = "ConnectWisePolicyTicketDeviceDiagnosisBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_ENABLED = "ConnectWisePolicyTicketDeviceDiagnosisEnabled";
    public const string CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_MAX_ATTACHMENT_MB = "ConnectWisePolicyTicketDeviceDiagnosisMaxAttachmentMb";
    public const string CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_PRIORITY_MONITOR = "ConnectWisePolicyTicketDeviceDiagnosisPriorityMonitor";
    public const string CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_PRIORITY_NOW = "ConnectWisePolicyTicketDeviceDiagnosisPriorityNow";
    public const string CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_PRIORITY_SOON = "ConnectWisePolicyTicketDeviceDiagnosisPrioritySoon";
    public const string CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_SUBTYPE_NAME = "ConnectWisePolicyTicketDeviceDiagnosisSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_DEVICE_DIAGNOSIS_TYPE_NAME = "ConnectWisePolicyTicketDeviceDiagnosisTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_DOMAIN_INCORRECT_DNS_SERVERS_AUTO_CLOSE_ENABLED = "ConnectWisePolicyTicketDomainIncorrectDnsServersAutoCloseEnabled";
    public const string CONNECT_WISE_POLICY_TICKET_DOMAIN_INCORRECT_DNS_SERVERS_AUTO_CLOSE_STATUS_NAME = "ConnectWisePolicyTicketDomainIncorrectDnsServersAutoCloseStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_DOMAIN_INCORRECT_DNS_SERVERS_BOARD_NAME = "ConnectWisePolicyTicketDomainIncorrectDnsServersBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_DOMAIN_INCORRECT_DNS_SERVERS_BUDGET_HOURS = "ConnectWisePolicyTicketDomainIncorrectDnsServersBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_DOMAIN_INCORRECT_DNS_SERVERS_PRIORITY_NAME = "ConnectWisePolicyTicketDomainIncorrectDnsServersPriorityName";
    public const string CONNECT_WISE_POLICY_TICKET_DOMAIN_INCORRECT_DNS_SERVERS_SUBTYPE_NAME = "ConnectWisePolicyTicketDomainIncorrectDnsServersSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_DOMAIN_INCORRECT_DNS_SERVERS_TYPE_NAME = "ConnectWisePolicyTicketDomainIncorrectDnsServersTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_DOMAIN_RECORDS_DOES_NOT_EXIST_BOARD_NAME = "ConnectWisePolicyTicketDomainRecordsDoesNotExistBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_DOMAIN_RECORDS_DOES_NOT_EXIST_BUDGET_HOURS = "ConnectWisePolicyTicketDomainRecordsDoesNotExistBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_DOMAIN_RECORDS_DOES_NOT_EXIST_PRIORITY_NAME = "ConnectWisePolicyTicketDomainRecordsDoesNotExistPriorityName";
    public const string CONNECT_WISE_POLICY_TICKET_DOMAIN_RECORDS_DOES_NOT_EXIST_SUBTYPE_NAME = "ConnectWisePolicyTicketDomainRecordsDoesNotExistSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_DOMAIN_RECORDS_DOES_NOT_EXIST_TYPE_NAME = "ConnectWisePolicyTicketDomainRecordsDoesNotExistTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_ALERT_AUTO_CLOSE_ENABLED = "ConnectWisePolicyTicketEmailSecurityAlertAutoCloseEnabled";
    public const string CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_ALERT_AUTO_CLOSE_STATUS_NAME = "ConnectWisePolicyTicketEmailSecurityAlertAutoCloseStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_ALERT_BOARD_NAME = "ConnectWisePolicyTicketEmailSecurityAlertBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_ALERT_BUDGET_HOURS = "ConnectWisePolicyTicketEmailSecurityAlertBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_ALERT_GET_DATA_WITHIN_X_DAYS = "ConnectWisePolicyTicketEmailSecurityAlertGetDataWithinXDays";
    public const string CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_ALERT_SUBTYPE_NAME = "ConnectWisePolicyTicketEmailSecurityAlertSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_ALERT_TYPE_NAME = "ConnectWisePolicyTicketEmailSecurityAlertTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_CONFIGURATION_BOARD_NAME = "ConnectWisePolicyTicketEmailSecurityConfigurationBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_CONFIGURATION_BUDGET_HOURS = "ConnectWisePolicyTicketEmailSecurityConfigurationBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_CONFIGURATION_PRIORITY_NAME = "ConnectWisePolicyTicketEmailSecurityConfigurationPriorityName";
    public const string CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_CONFIGURATION_SUBTYPE_NAME = "ConnectWisePolicyTicketEmailSecurityConfigurationSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_EMAIL_SECURITY_CONFIGURATION_TYPE_NAME = "ConnectWisePolicyTicketEmailSecurityConfigurationTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_CERTIFICATE_AUTO_CLOSE_ENABLED = "ConnectWisePolicyTicketExpiringAppleCertificateAutoCloseEnabled";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_CERTIFICATE_AUTO_CLOSE_STATUS_NAME = "ConnectWisePolicyTicketExpiringAppleCertificateAutoCloseStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_CERTIFICATE_BOARD_NAME = "ConnectWisePolicyTicketExpiringAppleCertificateBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_CERTIFICATE_BUDGET_HOURS = "ConnectWisePolicyTicketExpiringAppleCertificateBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_CERTIFICATE_SUBTYPE_NAME = "ConnectWisePolicyTicketExpiringAppleCertificateSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_CERTIFICATE_TYPE_NAME = "ConnectWisePolicyTicketExpiringAppleCertificateTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_VPP_TOKEN_AUTO_CLOSE_ENABLED = "ConnectWisePolicyTicketExpiringAppleVppTokenAutoCloseEnabled";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_VPP_TOKEN_AUTO_CLOSE_STATUS_NAME = "ConnectWisePolicyTicketExpiringAppleVppTokenAutoCloseStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_VPP_TOKEN_BOARD_NAME = "ConnectWisePolicyTicketExpiringAppleVppTokenBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_VPP_TOKEN_BUDGET_HOURS = "ConnectWisePolicyTicketExpiringAppleVppTokenBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_VPP_TOKEN_SUBTYPE_NAME = "ConnectWisePolicyTicketExpiringAppleVppTokenSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_APPLE_VPP_TOKEN_TYPE_NAME = "ConnectWisePolicyTicketExpiringAppleVppTokenTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_AZURE_APPS_AUTO_CLOSE_ENABLED = "ConnectWisePolicyTicketExpiringAzureAppsAutoCloseEnabled";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_AZURE_APPS_AUTO_CLOSE_STATUS_NAME = "ConnectWisePolicyTicketExpiringAzureAppsAutoCloseStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_AZURE_APPS_BOARD_NAME = "ConnectWisePolicyTicketExpiringAzureAppsBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_AZURE_APPS_BUDGET_HOURS = "ConnectWisePolicyTicketExpiringAzureAppsBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_AZURE_APPS_PRIORITY_NAME = "ConnectWisePolicyTicketExpiringAzureAppsPriorityName";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_AZURE_APPS_SUBTYPE_NAME = "ConnectWisePolicyTicketExpiringAzureAppsSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_AZURE_APPS_TYPE_NAME = "ConnectWisePolicyTicketExpiringAzureAppsTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_GDAP_AUTO_CLOSE_ENABLED = "ConnectWisePolicyTicketExpiringGdapAutoCloseEnabled";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_GDAP_AUTO_CLOSE_STATUS_NAME = "ConnectWisePolicyTicketExpiringGdapAutoCloseStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_GDAP_BOARD_NAME = "ConnectWisePolicyTicketExpiringGdapBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_GDAP_BUDGET_HOURS = "ConnectWisePolicyTicketExpiringGdapBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_GDAP_PRIORITY_NAME = "ConnectWisePolicyTicketExpiringGdapPriorityName";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_GDAP_STATUS_NAME = "ConnectWisePolicyTicketExpiringGdapStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_GDAP_SUBTYPE_NAME = "ConnectWisePolicyTicketExpiringGdapSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_EXPIRING_GDAP_TYPE_NAME = "ConnectWisePolicyTicketExpiringGdapTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_GLOBAL_ADMIN_WITHOUT_MFA_AUTO_CLOSE_ENABLED = "ConnectWisePolicyTicketGlobalAdminWithoutMfaAutoCloseEnabled";
    public const string CONNECT_WISE_POLICY_TICKET_GLOBAL_ADMIN_WITHOUT_MFA_AUTO_CLOSE_STATUS_NAME = "ConnectWisePolicyTicketGlobalAdminWithoutMfaAutoCloseStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_GLOBAL_ADMIN_WITHOUT_MFA_BOARD_NAME = "ConnectWisePolicyTicketGlobalAdminWithoutMfaBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_GLOBAL_ADMIN_WITHOUT_MFA_BUDGET_HOURS = "ConnectWisePolicyTicketGlobalAdminWithoutMfaBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_GLOBAL_ADMIN_WITHOUT_MFA_SUBTYPE_NAME = "ConnectWisePolicyTicketGlobalAdminWithoutMfaSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_GLOBAL_ADMIN_WITHOUT_MFA_TYPE_NAME = "ConnectWisePolicyTicketGlobalAdminWithoutMfaTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_INACTIVE_CONTACT_TICKET_STATUS_NAME = "ConnectWisePolicyTicketInactiveContactTicketStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_INCIDENT_AUTOCLOSE_ENABLED = "ConnectWisePolicyTicketIncidentAutocloseEnabled";
    public const string CONNECT_WISE_POLICY_TICKET_INCIDENT_PRIORITY_EMERGENCY = "ConnectWisePolicyTicketIncidentPriorityEmergency";
    public const string CONNECT_WISE_POLICY_TICKET_INCIDENT_PRIORITY_HIGH = "ConnectWisePolicyTicketIncidentPriorityHigh";
    public const string CONNECT_WISE_POLICY_TICKET_INCIDENT_PRIORITY_INFORMATIONAL = "ConnectWisePolicyTicketIncidentPriorityInformational";
    public const string CONNECT_WISE_POLICY_TICKET_INCIDENT_PRIORITY_LOW = "ConnectWisePolicyTicketIncidentPriorityLow";
    public const string CONNECT_WISE_POLICY_TICKET_INCIDENT_PRIORITY_MEDIUM = "ConnectWisePolicyTicketIncidentPriorityMedium";
    public const string CONNECT_WISE_POLICY_TICKET_INTUNE_SETTINGS_AUTO_CLOSE_ENABLED = "ConnectWisePolicyTicketIntuneSettingsAutoCloseEnabled";
    public const string CONNECT_WISE_POLICY_TICKET_INTUNE_SETTINGS_AUTO_CLOSE_STATUS_NAME = "ConnectWisePolicyTicketIntuneSettingsAutoCloseStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_INTUNE_SETTINGS_BOARD_NAME = "ConnectWisePolicyTicketIntuneSettingsBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_INTUNE_SETTINGS_BUDGET_HOURS = "ConnectWisePolicyTicketIntuneSettingsBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_INTUNE_SETTINGS_SUBTYPE_NAME = "ConnectWisePolicyTicketIntuneSettingsSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_INTUNE_SETTINGS_TYPE_NAME = "ConnectWisePolicyTicketIntuneSettingsTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_MAILBOXES_SPACE_REPORT_AUTO_CLOSE_ENABLED = "ConnectWisePolicyTicketMailboxesSpaceReportAutoCloseEnabled";
    public const string CONNECT_WISE_POLICY_TICKET_MAILBOXES_SPACE_REPORT_AUTO_CLOSE_STATUS_NAME = "ConnectWisePolicyTicketMailboxesSpaceReportAutoCloseStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_MAILBOXES_SPACE_REPORT_BOARD_NAME = "ConnectWisePolicyTicketMailboxesSpaceReportBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_MAILBOXES_SPACE_REPORT_BUDGET_HOURS = "ConnectWisePolicyTicketMailboxesSpaceReportBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_MAILBOXES_SPACE_REPORT_PRIORITY = "ConnectWisePolicyTicketMailboxesSpaceReportPriority";
    public const string CONNECT_WISE_POLICY_TICKET_MAILBOXES_SPACE_REPORT_STATUS_NAME = "ConnectWisePolicyTicketMailboxesSpaceReportStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_MAILBOXES_SPACE_REPORT_SUBTYPE_NAME = "ConnectWisePolicyTicketMailboxesSpaceReportSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_MAILBOXES_SPACE_REPORT_TYPE_NAME = "ConnectWisePolicyTicketMailboxesSpaceReportTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_MISSING_O365_USERS_AUTO_CLOSE_ENABLED = "ConnectWisePolicyTicketMissingO365UsersAutoCloseEnabled";
    public const string CONNECT_WISE_POLICY_TICKET_MISSING_O365_USERS_AUTO_CLOSE_STATUS_NAME = "ConnectWisePolicyTicketMissingO365UsersAutoCloseStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_MISSING_O365_USERS_BOARD_NAME = "ConnectWisePolicyTicketMissingO365UsersBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_MISSING_O365_USERS_BUDGET_HOURS = "ConnectWisePolicyTicketMissingO365UsersBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_MISSING_O365_USERS_PRIORITY_NAME = "ConnectWisePolicyTicketMissingO365UsersPriorityName";
    public const string CONNECT_WISE_POLICY_TICKET_MISSING_O365_USERS_STATUS_NAME = "ConnectWisePolicyTicketMissingO365UsersStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_MISSING_O365_USERS_SUBTYPE_NAME = "ConnectWisePolicyTicketMissingO365UsersSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_MISSING_O365_USERS_TYPE_NAME = "ConnectWisePolicyTicketMissingO365UsersTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_RECOMMENDATION_BOARD_NAME = "ConnectWisePolicyTicketRecommendationBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_RECOMMENDATION_BUDGET_HOURS = "ConnectWisePolicyTicketRecommendationBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_RECOMMENDATION_SUBTYPE_NAME = "ConnectWisePolicyTicketRecommendationSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_RECOMMENDATION_TYPE_NAME = "ConnectWisePolicyTicketRecommendationTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_RISK_DETECTION_AUTOCLOSE_ENABLED_NAME = "ConnectWisePolicyTicketRiskDetectionAutocloseEnabledName";
    public const string CONNECT_WISE_POLICY_TICKET_RISK_DETECTION_BOARD_NAME = "ConnectWisePolicyTicketRiskDetectionBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_RISK_DETECTION_BUDGET_HOURS = "ConnectWisePolicyTicketRiskDetectionBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_RISK_DETECTION_CLOSE_STATUS_NAME = "ConnectWisePolicyTicketRiskDetectionCloseStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_RISK_DETECTION_SUBTYPE_NAME = "ConnectWisePolicyTicketRiskDetectionSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_RISK_DETECTION_TYPE_NAME = "ConnectWisePolicyTicketRiskDetectionTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_SECURITY_COMPLIANCE_BASELINE_POLICY_AUTO_CLOSE_STATUS_NAME = "ConnectWisePolicyTicketSecurityComplianceBaselinePolicyAutoCloseStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_SECURITY_COMPLIANCE_BASELINE_POLICY_BOARD_NAME = "ConnectWisePolicyTicketSecurityComplianceBaselinePolicyBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_SECURITY_COMPLIANCE_BASELINE_POLICY_BUDGET_HOURS = "ConnectWisePolicyTicketSecurityComplianceBaselinePolicyBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_SECURITY_COMPLIANCE_BASELINE_POLICY_SUBTYPE_NAME = "ConnectWisePolicyTicketSecurityComplianceBaselinePolicySubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_SECURITY_COMPLIANCE_BASELINE_POLICY_TYPE_NAME = "ConnectWisePolicyTicketSecurityComplianceBaselinePolicyTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_SECURITY_COMPLIANCE_INTUNE_MDM_USER_SCOPE_BOARD_NAME = "ConnectWisePolicyTicketSecurityComplianceIntuneMdmUserScopeBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_SECURITY_COMPLIANCE_INTUNE_MDM_USER_SCOPE_SUBTYPE_NAME = "ConnectWisePolicyTicketSecurityComplianceIntuneMdmUserScopeSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_SECURITY_COMPLIANCE_INTUNE_MDM_USER_SCOPE_TYPE_NAME = "ConnectWisePolicyTicketSecurityComplianceIntuneMdmUserScopeTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_SHAREPOINT_ONLINE_STORAGE_AUTO_CLOSE_ENABLED = "ConnectWisePolicyTicketSharepointOnlineStorageAutoCloseEnabled";
    public const string CONNECT_WISE_POLICY_TICKET_SHAREPOINT_ONLINE_STORAGE_AUTO_CLOSE_STATUS_NAME = "ConnectWisePolicyTicketSharepointOnlineStorageAutoCloseStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_SHAREPOINT_ONLINE_STORAGE_BOARD_NAME = "ConnectWisePolicyTicketSharepointOnlineStorageBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_SHAREPOINT_ONLINE_STORAGE_BUDGET_HOURS = "ConnectWisePolicyTicketSharepointOnlineStorageBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_SHAREPOINT_ONLINE_STORAGE_PRIORITY_NAME = "ConnectWisePolicyTicketSharepointOnlineStoragePriorityName";
    public const string CONNECT_WISE_POLICY_TICKET_SHAREPOINT_ONLINE_STORAGE_STATUS_NAME = "ConnectWisePolicyTicketSharepointOnlineStorageStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_SHAREPOINT_ONLINE_STORAGE_SUBTYPE_NAME = "ConnectWisePolicyTicketSharepointOnlineStorageSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_SHAREPOINT_ONLINE_STORAGE_TYPE_NAME = "ConnectWisePolicyTicketSharepointOnlineStorageTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_SUBTYPE_NAME = "ConnectWisePolicyTicketSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_TYPE_NAME = "ConnectWisePolicyTicketTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_UKG_TERMINATED_USER_AUTO_CLOSE_ENABLED = "ConnectWisePolicyTicketUkgTerminatedUserAutoCloseEnabled";
    public const string CONNECT_WISE_POLICY_TICKET_UKG_TERMINATED_USER_AUTO_CLOSE_STATUS_NAME = "ConnectWisePolicyTicketUkgTerminatedUserAutoCloseStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_UKG_TERMINATED_USER_BOARD_NAME = "ConnectWisePolicyTicketUkgTerminatedUserBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_UKG_TERMINATED_USER_BUDGET_HOURS = "ConnectWisePolicyTicketUkgTerminatedUserBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_UKG_TERMINATED_USER_SUBTYPE_NAME = "ConnectWisePolicyTicketUkgTerminatedUserSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_UKG_TERMINATED_USER_TYPE_NAME = "ConnectWisePolicyTicketUkgTerminatedUserTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_USER_AUTOMATION_REQUEST_AUTO_CLOSE_ENABLED = "ConnectWisePolicyTicketUserAutomationRequestAutoCloseEnabled";
    public const string CONNECT_WISE_POLICY_TICKET_USER_AUTOMATION_REQUEST_AUTO_CLOSE_STATUS_NAME = "ConnectWisePolicyTicketUserAutomationRequestAutoCloseStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_USER_AUTOMATION_REQUEST_BOARD_NAME = "ConnectWisePolicyTicketUserAutomationRequestBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_USER_AUTOMATION_REQUEST_BUDGET_HOURS = "ConnectWisePolicyTicketUserAutomationRequestBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_USER_AUTOMATION_REQUEST_PRIORITY_NAME = "ConnectWisePolicyTicketUserAutomationRequestPriorityName";
    public const string CONNECT_WISE_POLICY_TICKET_USER_AUTOMATION_REQUEST_SUBTYPE_NAME = "ConnectWisePolicyTicketUserAutomationRequestSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_USER_AUTOMATION_REQUEST_TYPE_NAME = "ConnectWisePolicyTicketUserAutomationRequestTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_END_OF_SERVICING_AUTO_CLOSE_ENABLED = "ConnectWisePolicyTicketWindowsUpdateEndOfServicingAutoCloseEnabled";
    public const string CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_END_OF_SERVICING_AUTO_CLOSE_STATUS_NAME = "ConnectWisePolicyTicketWindowsUpdateEndOfServicingAutoCloseStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_END_OF_SERVICING_BOARD_NAME = "ConnectWisePolicyTicketWindowsUpdateEndOfServicingBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_END_OF_SERVICING_BUDGET_HOURS = "ConnectWisePolicyTicketWindowsUpdateEndOfServicingBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_END_OF_SERVICING_DISPATCHER_STATUS_NAME = "ConnectWisePolicyTicketWindowsUpdateEndOfServicingDispatcherStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_END_OF_SERVICING_SUBTYPE_NAME = "ConnectWisePolicyTicketWindowsUpdateEndOfServicingSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_END_OF_SERVICING_TYPE_NAME = "ConnectWisePolicyTicketWindowsUpdateEndOfServicingTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_SLA_NOT_MET_AUTO_CLOSE_ENABLED = "ConnectWisePolicyTicketWindowsUpdateSlaNotMetAutoCloseEnabled";
    public const string CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_SLA_NOT_MET_AUTO_CLOSE_STATUS_NAME = "ConnectWisePolicyTicketWindowsUpdateSlaNotMetAutoCloseStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_SLA_NOT_MET_BOARD_NAME = "ConnectWisePolicyTicketWindowsUpdateSlaNotMetBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_SLA_NOT_MET_BUDGET_HOURS = "ConnectWisePolicyTicketWindowsUpdateSlaNotMetBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_SLA_NOT_MET_DISPATCHER_STATUS_NAME = "ConnectWisePolicyTicketWindowsUpdateSlaNotMetDispatcherStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_SLA_NOT_MET_SUBTYPE_NAME = "ConnectWisePolicyTicketWindowsUpdateSlaNotMetSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_SLA_NOT_MET_TYPE_NAME = "ConnectWisePolicyTicketWindowsUpdateSlaNotMetTypeName";
    public const string CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_WINDOWS_ISNT_ACTIVATED_AUTO_CLOSE_ENABLED = "ConnectWisePolicyTicketWindowsUpdateWindowsIsntActivatedAutoCloseEnabled";
    public const string CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_WINDOWS_ISNT_ACTIVATED_AUTO_CLOSE_STATUS_NAME = "ConnectWisePolicyTicketWindowsUpdateWindowsIsntActivatedAutoCloseStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_WINDOWS_ISNT_ACTIVATED_BOARD_NAME = "ConnectWisePolicyTicketWindowsUpdateWindowsIsntActivatedBoardName";
    public const string CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_WINDOWS_ISNT_ACTIVATED_BUDGET_HOURS = "ConnectWisePolicyTicketWindowsUpdateWindowsIsntActivatedBudgetHours";
    public const string CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_WINDOWS_ISNT_ACTIVATED_DISPATCHER_STATUS_NAME = "ConnectWisePolicyTicketWindowsUpdateWindowsIsntActivatedDispatcherStatusName";
    public const string CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_WINDOWS_ISNT_ACTIVATED_SUBTYPE_NAME = "ConnectWisePolicyTicketWindowsUpdateWindowsIsntActivatedSubtypeName";
    public const string CONNECT_WISE_POLICY_TICKET_WINDOWS_UPDATE_WINDOWS_ISNT_ACTIVATED_TYPE_NAME = "ConnectWisePolicyTicketWindowsUpdateWindowsIsntActivatedTypeName";
    public const string CONNECT_WISE_POLICY_WINDOWS_UPDATE_END_OF_SERVICING_MOVE_TO_DISPATCHER_AFTER_X_DAYS = "ConnectWisePolicyWindowsUpdateEndOfServicingMoveToDispatcherAfterXDays";
    public const string CONNECT_WISE_POLICY_WINDOWS_UPDATE_END_OF_SERVICING_MOVE_TO_DISPATCHER_AFTER_X_DAYS_ENABLED = "ConnectWisePolicyWindowsUpdateEndOfServicingMoveToDispatcherAfterXDaysEnabled";
    public const string CONNECT_WISE_POLICY_WINDOWS_UPDATE_SLA_NOT_MET_MOVE_TO_DISPATCHER_AFTER_X_DAYS = "ConnectWisePolicyWindowsUpdateSlaNotMetMoveToDispatcherAfterXDays";
    public const string CONNECT_WISE_POLICY_WINDOWS_UPDATE_SLA_NOT_MET_MOVE_TO_DISPATCHER_AFTER_X_DAYS_ENABLED = "ConnectWisePolicyWindowsUpdateSlaNotMetMoveToDispatcherAfterXDaysEnabled";
    public const string CONNECT_WISE_POLICY_WINDOWS_UPDATE_WINDOWS_ISNT_ACTIVATED_MOVE_TO_DISPATCHER_AFTER_X_DAYS = "ConnectWisePolicyWindowsUpdateWindowsIsntActivatedMoveToDispatcherAfterXDays";
    public const string CONNECT_WISE_POLICY_WINDOWS_UPDATE_WINDOWS_ISNT_ACTIVATED_MOVE_TO_DISPATCHER_AFTER_X_DAYS_ENABLED = "ConnectWisePolicyWindowsUpdateWindowsIsntActivatedMoveToDispatcherAfterXDaysEnabled";
    public const string DASHBOARD_WIDGET_SETTINGS_POLICY_BASE_URL = "DashboardWidgetSettingsPolicyBaseUrl";
    public const string DASHBOARD_WIDGET_SETTINGS_POLICY_EMPLOYEES_DEFAULT_DATE_RANGE = "DashboardWidgetSettingsPolicyEmployeesDefaultDateRange";
    public const string DB_POLICY_ALLOW_WEBSITE_APP_POOL_USERS_AS_DATABASE_USERS = "DbPolicyAllowWebsiteAppPoolUsersAsDatabaseUsers";
    public const string DB_POLICY_DATABASE_NAME_POLICY = "DbPolicyDatabaseNamePolicy";
    public const string DB_POLICY_SAVE_BACKUP_TO_DISK = "DbPolicySaveBackupToDisk";
    public const string DB_POLICY_USER_NAME_POLICY = "DbPolicyUserNamePolicy";
    public const string DB_POLICY_USER_PASSWORD_POLICY = "DbPolicyUserPasswordPolicy";
    public const string DEVICE_AUTO_DEEPDIVE_COOLDOWN = "DeviceAutoDeepdiveCooldown";
    public const string DEVICE_AUTO_DEEPDIVE_COVERED_SERVICE_LEVELS = "DeviceAutoDeepdiveCoveredServiceLevels";
    public const string DEVICE_AUTO_DEEPDIVE_ENABLED = "DeviceAutoDeepdiveEnabled";
    public const string DEVICE_AUTO_DEEPDIVE_HYSTERESIS = "DeviceAutoDeepdiveHysteresis";
    public const string DEVICE_AUTO_DEEPDIVE_MAX_CONCURRENT_ORG = "DeviceAutoDeepdiveMaxConcurrentOrg";
    public const string DEVICE_AUTO_DEEPDIVE_MAX_CONCURRENT_PLATFORM = "DeviceAutoDeepdiveMaxConcurrentPlatform";
    public const string DEVICE_AUTO_DEEPDIVE_MAX_PER_HOUR_ORG = "DeviceAutoDeepdiveMaxPerHourOrg";
    public const string DEVICE_AUTO_DEEPDIVE_MAX_PER_HOUR_PLATFORM = "DeviceAutoDeepdiveMaxPerHourPlatform";
    public const string DEVICE_AUTO_DEEPDIVE_ON_CAUTION = "DeviceAutoDeepdiveOnCaution";
    public const string DEVICE_AUTO_DEEPDIVE_ON_CRITICAL = "DeviceAutoDeepdiveOnCritical";
    public const string DEVICE_AUTO_DEEPDIVE_ON_DEGRADED = "DeviceAutoDeepdiveOnDegraded";
    public const string DEVICE_AUTO_DEEPDIVE_POLICY = "DeviceAutoDeepdivePolicy";
    public const string DEVICE_AUTO_DEEPDIVE_REUSE_HOURS = "DeviceAutoDeepdiveReuseHours";
    public const string DEVICE_BACKUP_REPORT_POLICY = "DeviceBackupReportPolicy";
    public const string DEVICE_BACKUP_REPORT_POLICY_AI_SUMMARY_PROMPT_HINT = "DeviceBackupReportPolicyAiSummaryPromptHint";
    public const string DEVICE_BACKUP_REPORT_POLICY_ALLOW_CUSTOMER_OVERRIDE = "DeviceBackupReportPolicyAllowCustomerOverride";
    public const string DEVICE_BACKUP_REPORT_POLICY_MAX_LAST_SEEN_DAYS_COUNT = "DeviceBackupReportPolicyMaxLastSeenDaysCount";
    public const string DEVICE_BACKUP_REPORT_POLICY_MIN_COPIES_COUNT = "DeviceBackupReportPolicyMinCopiesCount";
    public const string DEVICE_BACKUP_REPORT_POLICY_MIN_RESTORE_POINTS_COUNT = "DeviceBackupReportPolicyMinRestorePointsCount";
    public const string DEVICE_BACKUP_REPORT_POLICY_MIN_RPO_DAYS_ALLOWED = "DeviceBackupReportPolicyMinRpoDaysAllowed";
    public const string DEVICE_DOMAIN_REGISTRAR_POLICY = "DeviceDomainRegistrarPolicy";
    public const string DEVICE_DOMAIN_REGISTRAR_POLICY_API_KEY_PROD = "DeviceDomainRegistrarPolicyApiKeyProd";
    public const string DEVICE_DOMAIN_REGISTRAR_POLICY_API_KEY_TEST = "DeviceDomainRegistrarPolicyApiKeyTest";
    public const string DEVICE_DOMAIN_REGISTRAR_POLICY_API_SECRET_PROD = "DeviceDomainRegistrarPolicyApiSecretProd";
    public const string DEVICE_DOMAIN_REGISTRAR_POLICY_API_SECRET_TEST = "DeviceDomainRegistrarPolicyApiSecretTest";
    public const string DISPLAY_PREFS = "DisplayPrefs";
    public const string DNS_PROVIDER_POLICY = "DnsProviderPolicy";
    public const string DOCUMENTATION_ALLOW_TO_DISABLE_SENDING_AUTHORIZATION_MESSAGE = "DocumentationAllowToDisableSendingAuthorizationMessage";
    public const string DOCUMENTATION_AUTHORIZER_AVAILABLE_HOURS = "DocumentationAuthorizerAvailableHours";
    public const string DOCUMENTATION_AUTHORIZER_PEER = "DocumentationAuthorizerPeer";
    public const string DOCUMENTATION_AZURE_BLOB_CONNECTION = "DocumentationAzureBlobConnection";
    public const string DOCUMENTATION_DISABLE_SENDING_AUTHORIZATION_MESSAGE = "DocumentationDisableSendingAuthorizationMessage";
    public const string DOCUMENTATION_ENABLE_AUTHORIZER_SETTINGS = "DocumentationEnableAuthorizerSettings";
    public const string DOCUMENTATION_ENABLE_CERTIFICATES = "DocumentationEnableCertificates";
    public const string DOCUMENTATION_ENABLE_NOTES = "DocumentationEnableNotes";
    public const string DOCUMENTATION_ENABLE_OVERRIDE_AUTHORIZER_PEER_FOR_ORG = "DocumentationEnableOverrideAuthorizerPeerForOrg";
    public const string DOCUMENTATION_ENABLE_PHOTOS = "DocumentationEnablePhotos";
    public const string DOCUMENTATION_PHOTOS_AVAILABLE_HOURS = "DocumentationPhotosAvailableHours";
    public const string DOCUMENTATION_REQUEST_CONFIRMATION_LINK_EXPIRATION_IN_HOURS = "DocumentationRequestConfirmationLinkExpirationInHours";
    public const string DOCUMENTS_POLICY = "DocumentsPolicy";
    public const string DOCUMENTS_POLICY_DOCUMENTS_ENABLED = "DocumentsPolicyDocumentsEnabled";
    public const string DOCUMENTS_POLICY_HIDE_NEW_TEAM_FROM_ADDRESS_LISTS = "DocumentsPolicyHideNewTeamFromAddressLists";
    public const string DOCUMENTS_POLICY_NEW_TEAM_CHANNEL_NAME = "DocumentsPolicyNewTeamChannelName";
    public const string DOCUMENTS_POLICY_NEW_TEAM_CHANNEL_NAME_SERVERADMIN = "DocumentsPolicyNewTeamChannelNameServeradmin";
    public const string DOCUMENTS_POLICY_NEW_TEAM_NAME_PREFIX = "DocumentsPolicyNewTeamNamePrefix";
    public const string DOCUMENTS_POLICY_NEW_TEAM_NAME_PREFIX_SERVERADMIN = "DocumentsPolicyNewTeamNamePrefixServeradmin";
    public const string DOCUMENTS_POLICY_NEW_TEAM_TYPE_PERMISSION = "DocumentsPolicyNewTeamTypePermission";
    public const string DOCUMENTS_POLICY_NEW_TEAM_TYPE_PERMISSION_SERVERADMIN = "DocumentsPolicyNewTeamTypePermissionServeradmin";
    public const string DOCUMENTS_USER_CHANNEL_DISPLAY_NAME = "DocumentsUserChannelDisplayName";
    public const string DOCUMENTS_USER_CHANNEL_ID = "DocumentsUserChannelId";
    public const string DOCUMENTS_USER_CHANNEL_WEB_URL = "DocumentsUserChannelWebUrl";
    public const string DOCUMENTS_USER_DRIVE_ID = "DocumentsUserDriveId";
    public const string DOCUMENTS_USER_FOLDER_ID = "DocumentsUserFolderId";
    public const string DOCUMENTS_USER_TEAM_DISPLAY_NAME = "DocumentsUserTeamDisplayName";
    public const string DOCUMENTS_USER_TEAM_ID = "DocumentsUserTeamId";
    public const string DOCUMENTS_USER_TEAM_WEB_URL = "DocumentsUserTeamWebUrl";
    public const string DOCUMENT_INDEXING_AZURE_SEARCH_DOCUMENT_INDEX_NAME = "DocumentIndexingAzureSearchDocumentIndexName";
    public const string DOCUMENT_INDEXING_ENABLED = "DocumentIndexingEnabled";
    public const string DOCUMENT_INDEXING_MAX_FILE_SIZE_MB = "DocumentIndexingMaxFileSizeMb";
    public const string DOCUMENT_INDEXING_POLICY = "DocumentIndexingPolicy";
    public const string DOMAIN_POLICY = "DomainPolicy";
    public const string DOMAIN_POLICY_CREATE_INSTANT_ALIAS = "DomainPolicyCreateInstantAlias";
    public const string DOMAIN_POLICY_CREATE_NEW_WEBSITE = "DomainPolicyCreateNewWebsite";
    public const string DOMAIN_POLICY_EXTERNAL_DNS_RESOLVERS = "DomainPolicyExternalDnsResolvers";
    public const string DOMAIN_POLICY_EXTERNAL_DNS_RETRIES = "DomainPolicyExternalDnsRetries";
    public const string DOMAIN_POLICY_EXTERNAL_DNS_TIMEOUT_MS = "DomainPolicyExternalDnsTimeoutMs";
    public const string DOMAIN_POLICY_NEWLY_REGISTERED_DOMAIN_DAYS = "DomainPolicyNewlyRegisteredDomainDays";
    public const string DOMAIN_POLICY_NUMBER_OF_DAYS_BETWEEN_DOMAIN_REFRESH = "DomainPolicyNumberOfDaysBetweenDomainRefresh";
    public const string DOMAIN_POLICY_PUBLIC_SUFFIX_AUTO_SYNC = "DomainPolicyPublicSuffixAutoSync";
    public const string DOMAIN_POLICY_PUBLIC_SUFFIX_INCLUDE_PRIVATE = "DomainPolicyPublicSuffixIncludePrivate";
    public const string DOMAIN_POLICY_PUBLIC_SUFFIX_LOCAL_ADDITIONS = "DomainPolicyPublicSuffixLocalAdditions";
    public const string DOMAIN_POLICY_USE_WHOIS_XML_API = "DomainPolicyUseWhoisXmlApi";
    public const string DOMAIN_POLICY_WHOIS_DIRECT_TCP_TIMEOUT_MS = "DomainPolicyWhoisDirectTcpTimeoutMs";
    public const string DOMAIN_POLICY_WHOIS_QUERY_PORT = "DomainPolicyWhoisQueryPort";
    public const string DOMAIN_POLICY_WHOIS_QUERY_RETRIES = "DomainPolicyWhoisQueryRetries";
    public const string DOMAIN_POLICY_WHOIS_QUERY_TIMEOUT_MS = "DomainPolicyWhoisQueryTimeoutMs";
    public const string DOMAIN_POLICY_WHOIS_XML_API_KEY = "DomainPolicyWhoisXmlApiKey";
    public const string DOMAIN_POLICY_WIDGET_SETTINGS_DOMAINS_EXPIRING_THRESHOLD = "DomainPolicyWidgetSettingsDomainsExpiringThreshold";
    public const string ECOMMERCE_POLICY = "EcommercePolicy";
    public const string ECOMMERCE_POLICY_ALLOW_CANCEL_IMMEDIATELY = "EcommercePolicyAllowCancelImmediately";
    public const string ECOMMERCE_POLICY_AllowExistingProfileImport = "EcommercePolicyAllowExistingProfileImport";
    public const string ECOMMERCE_POLICY_ApiLoginID = "EcommercePolicyApiLoginID";
    public const string ECOMMERCE_POLICY_ApiLoginID_For_Test = "EcommercePolicyApiLoginIDForTest";
    public const string ECOMMERCE_POLICY_ApiTransactionKey = "EcommercePolicyApiTransactionKey";
    public const string ECOMMERCE_POLICY_ApiTransactionKey_For_Test = "EcommercePolicyApiTransactionKeyForTest";
    public const string ECOMMERCE_POLICY_BankAccountEnabled = "EcommercePolicyBankAccountEnabled";
    public const string ECOMMERCE_POLICY_CancellationNote = "EcommercePolicyCancellationNote";
    public const string ECOMMERCE_POLICY_CreditCardEnabled = "EcommercePolicyCreditCardEnabled";
    public const string ECOMMERCE_POLICY_Ecommerce_Enabled = "EcommercePolicyEcommerceEnabled";
    public const string ECOMMERCE_POLICY_Enabled = "EcommercePolicyEnabled";
    public const string ECOMMERCE_POLICY_Environment = "EcommercePolicyEnvironment";
    public const string ECOMMERCE_POLICY_InvoiceMessage = "EcommercePolicyInvoiceMessage";
    public const string ECOMMERCE_POLICY_NumberOfDaysExceedingCreditLimit = "EcommercePolicyNumberOfDaysExceedingCreditLimit";
    public const string ECOMMERCE_POLICY_NumberOfOverduePaymentDays = "EcommercePolicyNumberOfOverduePaymentDays";
    public const string ECOMMERCE_POLICY_PRE_BILL_DAYS = "EcommercePolicyPreBillDays";
    public const string ECOMMERCE_POLICY_TAXJAR_ApiToken = "EcommercePolicyTaxjarApiToken";
    public const string ECOMMERCE_POLICY_TAXJAR_Enabled = "EcommercePolicyTaxjarEnabled";
    public const string ECOMMERCE_POLICY_TAXJAR_FromCity = "EcommercePolicyTaxjarFromCity";
    public const string ECOMMERCE_POLICY_TAXJAR_FromCountry = "EcommercePolicyTaxjarFromCountry";
    public const string ECOMMERCE_POLICY_TAXJAR_FromState = "EcommercePolicyTaxjarFromState";
    public const string ECOMMERCE_POLICY_TAXJAR_FromStreet = "EcommercePolicyTaxjarFromStreet";
    public const string ECOMMERCE_POLICY_TAXJAR_FromZip = "EcommercePolicyTaxjarFromZip";
    public const string ECOMMERCE_POLICY_WFG_API_Enabled = "EcommercePolicyWfgApiEnabled";
    public const string ECOMMERCE_POLICY_WFG_ApiConsumerKey = "EcommercePolicyWfgApiConsumerKey";
    public const string ECOMMERCE_POLICY_WFG_ApiConsumerKey_ForTest = "EcommercePolicyWfgApiConsumerKeyForTest";
    public const string ECOMMERCE_POLICY_WFG_ApiConsumerSecret = "EcommercePolicyWfgApiConsumerSecret";
    public const string ECOMMERCE_POLICY_WFG_ApiConsumerSecret_ForTest = "EcommercePolicyWfgApiConsumerSecretForTest";
    public const string ECOMMERCE_POLICY_WFG_ApiEnvironment = "EcommercePolicyWfgApiEnvironment";
    public const string ECOMMERCE_POLICY_WFG_BankAccountNumber = "EcommercePolicyWfgBankAccountNumber";
    public const string ECOMMERCE_POLICY_WFG_BankAccountType = "EcommercePolicyWfgBankAccountType";
    public const string ECOMMERCE_POLICY_WFG_BankAddress = "EcommercePolicyWfgBankAddress";
    public const string ECOMMERCE_POLICY_WFG_BankCity = "EcommercePolicyWfgBankCity";
    public const string ECOMMERCE_POLICY_WFG_BankCountry = "EcommercePolicyWfgBankCountry";
    public const string ECOMMERCE_POLICY_WFG_BankId = "EcommercePolicyWfgBankId";
    public const string ECOMMERCE_POLICY_WFG_BankName = "EcommercePolicyWfgBankName";
    public const string ECOMMERCE_POLICY_WFG_BankPostalCode = "EcommercePolicyWfgBankPostalCode";
    public const string ECOMMERCE_POLICY_WFG_BankState = "EcommercePolicyWfgBankState";
    public const string ECOMMERCE_POLICY_WFG_CompanyId = "EcommercePolicyWfgCompanyId";
    public const string ECOMMERCE_POLICY_WFG_PaymentFormat = "EcommercePolicyWfgPaymentFormat";
    public const string ECOMMERCE_POLICY_WFG_PaymentIdForCheckTesting = "EcommercePolicyWfgPaymentIdForCheckTesting";
    public const string ECOMMERCE_POLICY_WFG_ProductionCertificateThumbprint = "EcommercePolicyWfgProductionCertificateThumbprint";
    public const string ECOMMERCE_POLICY_WFG_ValidationCertificateThumbprint = "EcommercePolicyWfgValidationCertificateThumbprint";
    public const string EC_CREDIT_LIMIT_POLICY = "EcCreditLimitPolicy";
    public const string EC_CREDIT_LIMIT_POLICY_AutomaticallySuspendSubscriptions = "EcCreditLimitPolicyAutomaticallySuspendSubscriptions";
    public const string EC_CREDIT_LIMIT_POLICY_DomainRegistrarInTestMode = "EcCreditLimitPolicyDomainRegistrarInTestMode";
    public const string EC_CREDIT_LIMIT_POLICY_Enabled = "EcCreditLimitPolicyEnabled";
    public const string EC_CREDIT_LIMIT_POLICY_InvoiceTerms = "EcCreditLimitPolicyInvoiceTerms";
    public const string EC_CREDIT_LIMIT_POLICY_SubscriptionsCreditLimit = "EcCreditLimitPolicySubscriptionsCreditLimit";
    public const string EC_CREDIT_LIMIT_POLICY_UseTestEnvironment = "EcCreditLimitPolicyUseTestEnvironment";
    public const string EDISCOVERY_POLICY = "EdiscoveryPolicy";
    public const string EDISCOVERY_POLICY_LINK_EXPIRATION_HOURS = "EdiscoveryPolicyLinkExpirationHours";
    public const string EDISCOVERY_POLICY_RESULT_FOLDER_NAME = "EdiscoveryPolicyResultFolderName";
    public const string ENABLE_ASSETS = "EnableAssets";
    public const string EXCHANGE_POLICY = "ExchangePolicy";
    public const string EXCHANGE_POLICY_SEND_EMPTY_DISTRIBUTION_LIST_NOTIFICATION_TO_CUSTOMER_AT_DAY_OF_WEEK_KEY = "ExchangePolicySendEmptyDistributionListNotificationToCustomerAtDayOfWeekKey";
    public const string EXCHANGE_POLICY_SEND_EMPTY_DISTRIBUTION_LIST_NOTIFICATION_TO_GROUP_MANAGER_AT_DAY_OF_WEEK_KEY = "ExchangePolicySendEmptyDistributionListNotificationToGroupManagerAtDayOfWeekKey";
    public const string EXCLUDE_FROM_MANAGER_NOTIFICATION_FOR_MISSED_CHECK_IN = "ExcludeFromManagerNotificationForMissedCheckIn";
    public const string EXTERNAL_LOGIN_CORE_PORTAL = "ExternalLoginCorePortal";
    public const string EXTERNAL_LOGIN_MS_AUTH_CONTEXT_ID = "ExternalLoginMsAuthContextId";
    public const string EXTERNAL_LOGIN_MS_CLIENT_ID = "ExternalLoginMsClientId";
    public const string EXTERNAL_LOGIN_MS_CLIENT_SECRET = "ExternalLoginMsClientSecret";
    public const string EXTERNAL_LOGIN_MS_ENABLED = "ExternalLoginMsEnabled";
    public const string EXTERNAL_LOGIN_MS_REDIRECT_URL = "ExternalLoginMsRedirectUrl";
    public const string EXTERNAL_LOGIN_MS_TENANT_ID = "ExternalLoginMsTenantId";
    public const string EXTERNAL_LOGIN_MS_USE_SSO_LOGIN = "ExternalLoginMsUseSsoLogin";
    public const string EXTERNAL_LOGIN_PORTAL = "ExternalLoginPortal";
    public const string EXTERNAL_LOGIN_WEBDAV_PORTAL = "ExternalLoginWebDavPortal";
    public const string FTP_POLICY = "FtpPolicy";
    public const string FTP_POLICY_ACCOUNT_NAME_POLICY = "FtpPolicyAccountNamePolicy";
    public const string FTP_POLICY_ACCOUNT_PASSWORD_POLICY = "FtpPolicyAccountPasswordPolicy";
    public const string FTP_POLICY_IS_CUSTOMER_ALLOWED_TO_UNLOCK_FTP_USER = "FtpPolicyIsCustomerAllowedToUnlockFtpUser";
    public const string FTP_POLICY_MAX_INACTIVE_DAYS_UNTIL_DEACTIVATION = "FtpPolicyMaxInactiveDaysUntilDeactivation";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY = "GlobalExchangeOnlineSecurityPolicy";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_CUSTOM_EXTERNAL_BODY = "GlobalExchangeOnlineSecurityPolicyAntiMalwareCustomExternalBody";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_CUSTOM_EXTERNAL_SUBJECT = "GlobalExchangeOnlineSecurityPolicyAntiMalwareCustomExternalSubject";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_CUSTOM_FROM_ADDRESS = "GlobalExchangeOnlineSecurityPolicyAntiMalwareCustomFromAddress";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_CUSTOM_FROM_NAME = "GlobalExchangeOnlineSecurityPolicyAntiMalwareCustomFromName";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_CUSTOM_INTERNAL_BODY = "GlobalExchangeOnlineSecurityPolicyAntiMalwareCustomInternalBody";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_CUSTOM_INTERNAL_SUBJECT = "GlobalExchangeOnlineSecurityPolicyAntiMalwareCustomInternalSubject";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_CUSTOM_NOTIFICATIONS = "GlobalExchangeOnlineSecurityPolicyAntiMalwareCustomNotifications";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_ENABLE_EXTERNAL_SENDER_ADMIN_NOTIFICATIONS = "GlobalExchangeOnlineSecurityPolicyAntiMalwareEnableExternalSenderAdminNotifications";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_ENABLE_FILE_FILTER = "GlobalExchangeOnlineSecurityPolicyAntiMalwareEnableFileFilter";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_ENABLE_INTERNAL_SENDER_ADMIN_NOTIFICATIONS = "GlobalExchangeOnlineSecurityPolicyAntiMalwareEnableInternalSenderAdminNotifications";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_EXTERNAL_SENDER_ADMIN_ADDRESS = "GlobalExchangeOnlineSecurityPolicyAntiMalwareExternalSenderAdminAddress";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_FILE_TYPES = "GlobalExchangeOnlineSecurityPolicyAntiMalwareFileTypes";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_FILE_TYPE_ACTION = "GlobalExchangeOnlineSecurityPolicyAntiMalwareFileTypeAction";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_INTERNAL_SENDER_ADMIN_ADDRESS = "GlobalExchangeOnlineSecurityPolicyAntiMalwareInternalSenderAdminAddress";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_QUARANTINE_TAG = "GlobalExchangeOnlineSecurityPolicyAntiMalwareQuarantineTag";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_MALWARE_ZAP_ENABLED = "GlobalExchangeOnlineSecurityPolicyAntiMalwareZapEnabled";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_AUTHENTICATION_FAIL_ACTION = "GlobalExchangeOnlineSecurityPolicyAntiPhishAuthenticationFailAction";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_DMARC_QUARANTINE_ACTION = "GlobalExchangeOnlineSecurityPolicyAntiPhishDmarcQuarantineAction";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_DMARC_REJECT_ACTION = "GlobalExchangeOnlineSecurityPolicyAntiPhishDmarcRejectAction";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_FIRST_CONTACT_SAFETY_TIPS = "GlobalExchangeOnlineSecurityPolicyAntiPhishEnableFirstContactSafetyTips";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_MAILBOX_INTELLIGENCE = "GlobalExchangeOnlineSecurityPolicyAntiPhishEnableMailboxIntelligence";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_MAILBOX_INTELLIGENCE_PROTECTION = "GlobalExchangeOnlineSecurityPolicyAntiPhishEnableMailboxIntelligenceProtection";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_ORGANIZATION_DOMAINS_PROTECTION = "GlobalExchangeOnlineSecurityPolicyAntiPhishEnableOrganizationDomainsProtection";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_SIMILAR_DOMAINS_SAFETY_TIPS = "GlobalExchangeOnlineSecurityPolicyAntiPhishEnableSimilarDomainsSafetyTips";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_SIMILAR_USERS_SAFETY_TIPS = "GlobalExchangeOnlineSecurityPolicyAntiPhishEnableSimilarUsersSafetyTips";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_SPOOF_INTELLIGENCE = "GlobalExchangeOnlineSecurityPolicyAntiPhishEnableSpoofIntelligence";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_TARGETED_DOMAINS_PROTECTION = "GlobalExchangeOnlineSecurityPolicyAntiPhishEnableTargetedDomainsProtection";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_TARGETED_USER_PROTECTION = "GlobalExchangeOnlineSecurityPolicyAntiPhishEnableTargetedUserProtection";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_UNAUTHENTICATED_SENDER = "GlobalExchangeOnlineSecurityPolicyAntiPhishEnableUnauthenticatedSender";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_UNUSUAL_CHARACTERS_SAFETY_TIPS = "GlobalExchangeOnlineSecurityPolicyAntiPhishEnableUnusualCharactersSafetyTips";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_ENABLE_VIA_TAG = "GlobalExchangeOnlineSecurityPolicyAntiPhishEnableViaTag";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_HONOR_DMARC_POLICY = "GlobalExchangeOnlineSecurityPolicyAntiPhishHonorDmarcPolicy";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_IMPERSONATION_PROTECTION_STATE = "GlobalExchangeOnlineSecurityPolicyAntiPhishImpersonationProtectionState";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_MAILBOX_INTELLIGENCE_PROTECTION_ACTION = "GlobalExchangeOnlineSecurityPolicyAntiPhishMailboxIntelligenceProtectionAction";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_MAILBOX_INTELLIGENCE_QUARANTINE_TAG = "GlobalExchangeOnlineSecurityPolicyAntiPhishMailboxIntelligenceQuarantineTag";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_PHISH_THRESHOLD_LEVEL = "GlobalExchangeOnlineSecurityPolicyAntiPhishPhishThresholdLevel";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_SPOOF_QUARANTINE_TAG = "GlobalExchangeOnlineSecurityPolicyAntiPhishSpoofQuarantineTag";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_TARGETED_DOMAIN_PROTECTION_ACTION = "GlobalExchangeOnlineSecurityPolicyAntiPhishTargetedDomainProtectionAction";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_TARGETED_DOMAIN_QUARANTINE_TAG = "GlobalExchangeOnlineSecurityPolicyAntiPhishTargetedDomainQuarantineTag";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_TARGETED_USER_PROTECTION_ACTION = "GlobalExchangeOnlineSecurityPolicyAntiPhishTargetedUserProtectionAction";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_PHISH_TARGETED_USER_QUARANTINE_TAG = "GlobalExchangeOnlineSecurityPolicyAntiPhishTargetedUserQuarantineTag";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_ADD_X_HEADER_VALUE = "GlobalExchangeOnlineSecurityPolicyAntiSpamAddXHeaderValue";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_BULK_QUARANTINE_TAG = "GlobalExchangeOnlineSecurityPolicyAntiSpamBulkQuarantineTag";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_BULK_SPAM_ACTION = "GlobalExchangeOnlineSecurityPolicyAntiSpamBulkSpamAction";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_BULK_THRESHOLD = "GlobalExchangeOnlineSecurityPolicyAntiSpamBulkThreshold";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_ENABLE_LANGUAGE_BLOCK_LIST = "GlobalExchangeOnlineSecurityPolicyAntiSpamEnableLanguageBlockList";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_ENABLE_REGION_BLOCK_LIST = "GlobalExchangeOnlineSecurityPolicyAntiSpamEnableRegionBlockList";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_HIGH_CONFIDENCE_PHISH_ACTION = "GlobalExchangeOnlineSecurityPolicyAntiSpamHighConfidencePhishAction";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_HIGH_CONFIDENCE_PHISH_QUARANTINE_TAG = "GlobalExchangeOnlineSecurityPolicyAntiSpamHighConfidencePhishQuarantineTag";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_HIGH_CONFIDENCE_SPAM_ACTION = "GlobalExchangeOnlineSecurityPolicyAntiSpamHighConfidenceSpamAction";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_HIGH_CONFIDENCE_SPAM_QUARANTINE_TAG = "GlobalExchangeOnlineSecurityPolicyAntiSpamHighConfidenceSpamQuarantineTag";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_INCREASE_SCORE_WITH_BIZ_OR_INFO_URLS = "GlobalExchangeOnlineSecurityPolicyAntiSpamIncreaseScoreWithBizOrInfoUrls";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_INCREASE_SCORE_WITH_IMAGE_LINKS = "GlobalExchangeOnlineSecurityPolicyAntiSpamIncreaseScoreWithImageLinks";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_INCREASE_SCORE_WITH_NUMERIC_IPS = "GlobalExchangeOnlineSecurityPolicyAntiSpamIncreaseScoreWithNumericIps";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_INCREASE_SCORE_WITH_REDIRECT_TO_OTHER_PORT = "GlobalExchangeOnlineSecurityPolicyAntiSpamIncreaseScoreWithRedirectToOtherPort";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_INLINE_SAFETY_TIPS_ENABLED = "GlobalExchangeOnlineSecurityPolicyAntiSpamInlineSafetyTipsEnabled";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_LANGUAGE_BLOCK_LIST = "GlobalExchangeOnlineSecurityPolicyAntiSpamLanguageBlockList";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_BULK_MAIL = "GlobalExchangeOnlineSecurityPolicyAntiSpamMarkAsSpamBulkMail";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_EMBED_TAGS_IN_HTML = "GlobalExchangeOnlineSecurityPolicyAntiSpamMarkAsSpamEmbedTagsInHtml";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_EMPTY_MESSAGES = "GlobalExchangeOnlineSecurityPolicyAntiSpamMarkAsSpamEmptyMessages";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_FORM_TAGS_IN_HTML = "GlobalExchangeOnlineSecurityPolicyAntiSpamMarkAsSpamFormTagsInHtml";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_FRAMES_IN_HTML = "GlobalExchangeOnlineSecurityPolicyAntiSpamMarkAsSpamFramesInHtml";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_FROM_ADDRESS_AUTH_FAIL = "GlobalExchangeOnlineSecurityPolicyAntiSpamMarkAsSpamFromAddressAuthFail";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_JAVA_SCRIPT_IN_HTML = "GlobalExchangeOnlineSecurityPolicyAntiSpamMarkAsSpamJavaScriptInHtml";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_NDR_BACKSCATTER = "GlobalExchangeOnlineSecurityPolicyAntiSpamMarkAsSpamNdrBackscatter";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_OBJECT_TAGS_IN_HTML = "GlobalExchangeOnlineSecurityPolicyAntiSpamMarkAsSpamObjectTagsInHtml";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_SENSITIVE_WORD_LIST = "GlobalExchangeOnlineSecurityPolicyAntiSpamMarkAsSpamSensitiveWordList";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_SPF_RECORD_HARD_FAIL = "GlobalExchangeOnlineSecurityPolicyAntiSpamMarkAsSpamSpfRecordHardFail";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MARK_AS_SPAM_WEB_BUGS_IN_HTML = "GlobalExchangeOnlineSecurityPolicyAntiSpamMarkAsSpamWebBugsInHtml";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_MODIFY_SUBJECT_VALUE = "GlobalExchangeOnlineSecurityPolicyAntiSpamModifySubjectValue";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_PHISH_QUARANTINE_TAG = "GlobalExchangeOnlineSecurityPolicyAntiSpamPhishQuarantineTag";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_PHISH_SPAM_ACTION = "GlobalExchangeOnlineSecurityPolicyAntiSpamPhishSpamAction";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_PHISH_ZAP_ENABLED = "GlobalExchangeOnlineSecurityPolicyAntiSpamPhishZapEnabled";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_QUARANTINE_RETENTION_PERIOD = "GlobalExchangeOnlineSecurityPolicyAntiSpamQuarantineRetentionPeriod";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_REDIRECT_TO_RECIPIENTS = "GlobalExchangeOnlineSecurityPolicyAntiSpamRedirectToRecipients";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_REGION_BLOCK_LIST = "GlobalExchangeOnlineSecurityPolicyAntiSpamRegionBlockList";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_SPAM_ACTION = "GlobalExchangeOnlineSecurityPolicyAntiSpamSpamAction";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_SPAM_QUARANTINE_TAG = "GlobalExchangeOnlineSecurityPolicyAntiSpamSpamQuarantineTag";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_SPAM_ZAP_ENABLED = "GlobalExchangeOnlineSecurityPolicyAntiSpamSpamZapEnabled";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_TEST_MODE_ACTION = "GlobalExchangeOnlineSecurityPolicyAntiSpamTestModeAction";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_TEST_MODE_BCC_TO_RECIPIENTS = "GlobalExchangeOnlineSecurityPolicyAntiSpamTestModeBccToRecipients";
    public const string GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_SAFE_LINKS_DO_NOT_REWRITE_URLS = "GlobalExchangeOnlineSecurityPolicySafeLinksDoNotRewriteUrls";
    public const string GRID_ITEMS = "GridItems";
    public const string INCLUDE_IN_SKILLSET_SELF_ASSESSMENT = "IncludeInSkillsetSelfAssessment";
    public const string IP_GEOLOCATION_POLICY = "IpGeolocationPolicy";
    public const string IP_GEOLOCATION_POLICY_API_KEY = "IpGeolocationPolicyApiKey";
    public const string IP_GEOLOCATION_POLICY_AZURE_MAPS_ACCOUNT_NAME = "IpGeolocationPolicyAzureMapsAccountName";
    public const string IP_GEOLOCATION_POLICY_AZURE_MAPS_API_KEY = "IpGeolocationPolicyAzureMapsApiKey";
    public const string IP_GEOLOCATION_POLICY_AZURE_MAPS_MANAGED_IDENTITY_PRINCIPAL_ID = "IpGeolocationPolicyAzureMapsManagedIdentityPrincipalId";
    public const string IP_GEOLOCATION_POLICY_AZURE_MAPS_RESOURCE_GROUP = "IpGeolocationPolicyAzureMapsResourceGroup";
    public const string IP_GEOLOCATION_POLICY_AZURE_MAPS_SAS_CLIENT_ID = "IpGeolocationPolicyAzureMapsSasClientId";
    public const string IP_GEOLOCATION_POLICY_AZURE_MAPS_SAS_CLIENT_SECRET = "IpGeolocationPolicyAzureMapsSasClientSecret";
    public const string IP_GEOLOCATION_POLICY_AZURE_MAPS_SAS_TENANT_ID = "IpGeolocationPolicyAzureMapsSasTenantId";
    public const string IP_GEOLOCATION_POLICY_AZURE_MAPS_SUBSCRIPTION_ID = "IpGeolocationPolicyAzureMapsSubscriptionId";
    public const string IP_GEOLOCATION_POLICY_ENABLE_API = "IpGeolocationPolicyEnableApi";
    public const string IP_GEOLOCATION_POLICY_NUMBER_OF_DAYS_BETWEEN_IP_REFRESH = "IpGeolocationPolicyNumberOfDaysBetweenIpRefresh";
    // Page size used when GRID_ITEMS holds no number (the 15 the data-table controller falls back to for the same key)
    public const int ITEMS_PER_PAGE_DEFAULT = 15;
    public const string JWT_AUTH_POLICY = "JwtAuthPolicy";
    public const string JWT_AUTH_POLICY_ACCESS_TOKEN_EXPIRATION_MINUTES = "JwtAuthPolicyAccessTokenExpirationMinutes";
    public const string JWT_AUTH_POLICY_AUDIENCE = "JwtAuthPolicyAudience";
    public const string JWT_AUTH_POLICY_ENABLED = "JwtAuthPolicyEnabled";
    public const string JWT_AUTH_POLICY_ISSUER = "JwtAuthPolicyIssuer";
    public const string JWT_AUTH_POLICY_REFRESH_TOKEN_EXPIRATION_DAYS = "JwtAuthPolicyRefreshTokenExpirationDays";
    public const string JWT_AUTH_POLICY_SECRET_KEY = "JwtAuthPolicySecretKey";
    public const string MAILCHIMP_POLICY = "MailchimpPolicy";
    public const string MAILCHIMP_POLICY_API_KEY = "MailchimpPolicyApiKey";
    public const string MAILCHIMP_POLICY_LIST1_ID = "MailchimpPolicyList1Id";
    public const string MAILCHIMP_POLICY_LIST1_NAME = "MailchimpPolicyList1Name";
    public const string MAILCHIMP_POLICY_LIST1_USE = "MailchimpPolicyList1Use";
    public const string MAILCHIMP_POLICY_LIST2_ID = "MailchimpPolicyList2Id";
    public const string MAILCHIMP_POLICY_LIST2_NAME = "MailchimpPolicyList2Name";
    public const string MAILCHIMP_POLICY_LIST2_USE = "MailchimpPolicyList2Use";
    public const string MAILCHIMP_POLICY_LIST3_ID = "MailchimpPolicyList3Id";
    public const string MAILCHIMP_POLICY_LIST3_NAME = "MailchimpPolicyList3Name";
    public const string MAILCHIMP_POLICY_LIST3_USE = "MailchimpPolicyList3Use";
    public const string MAIL_POLICY = "MailPolicy";
    public const string MAIL_POLICY_ACCOUNT_NAME_POLICY = "MailPolicyAccountNamePolicy";
    public const string MAIL_POLICY_ACCOUNT_PASSWORD_POLICY = "MailPolicyAccountPasswordPolicy";
    public const string MAIL_POLICY_CATCH_ALL_NAME = "MailPolicyCatchAllName";
    public const string MAIL_TEMPLATE_ENABLED = "MailTemplateEnabled";
    public const string MANAGE_ENGINE_SDP_POLICY = "ManageEngineSdpPolicy";
    public const string MANAGE_ENGINE_SDP_POLICY_ACCCOUNTS_SERVER_URL = "ManageEngineSdpPolicyAcccountsServerUrl";
    public const string MANAGE_ENGINE_SDP_POLICY_API_DOMAIN_URL = "ManageEngineSdpPolicyApiDomainUrl";
    public const string MANAGE_ENGINE_SDP_POLICY_INTEGRATION_ENABLED = "ManageEngineSdpPolicyIntegrationEnabled";
    public const string MICROSOFT_PRODUCTS = "MicrosoftProducts";
    public const string MIGRATION_ERRORS = "MigrationErrors";
    public const string MSSQL_POLICY = "MssqlPolicy";
    public const string MYSQL_POLICY = "MysqlPolicy";
    public const string NOTES_POLICY = "NotesPolicy";
    public const string OFFICE365_OFFERS = "Office365Offers";
    public const string OS_POLICY = "OsPolicy";
    public const string OS_POLICY_DNS_NAME_POLICY = "OsPolicyDnsNamePolicy";
    public const string PAM_REQUEST_CONFIRMATION_LINK_EXPIRATION_IN_HOURS = "PamRequestConfirmationLinkExpirationInHours";
    public const string PAM_SEND_AUTHORIZATION_REQUESTS_FOR_AUTHORIZERS = "PamSendAuthorizationRequestsForAuthorizers";
    public const string PASSWORD_MANAGER_GENERATE_PASSWORD_DEFAULT_LENGTH = "PasswordManagerGeneratePasswordDefaultLength";
    public const string PASSWORD_MANAGER_REQUIRE_AUTHORIZATION_FOR_NEW_TENANT_ADMIN_PASSWORDS = "PasswordManagerRequireAuthorizationForNewTenantAdminPasswords";
    public const string PASSWORD_MANAGER_REQUIRE_AUTHORIZATION_FOR_SENDING_PASSWORDS = "PasswordManagerRequireAuthorizationForSendingPasswords";
    public const string PASSWORD_NEVER_EXPIRES = "PasswordNeverExpires";
    public const string PHOTOS_SYSTEM_ALBUMS = "PhotosSystemAlbums";
    public const string PHOTOS_SYSTEM_ALBUMS_PREFIX = "PhotosSystemAlbumsPrefix";
    public const string PORTAL_LETS_ENCRYPT_CORE_WEBDAV_ACKNOWLEDGED = "PortalLetsEncryptCoreWebdavAcknowledged";
    public const string PORTAL_LETS_ENCRYPT_CORE_WEBDAV_ENABLED = "PortalLetsEncryptCoreWebdavEnabled";
    public const string PORTAL_LETS_ENCRYPT_CORE_WEBDAV_HTTPS_PORT = "PortalLetsEncryptCoreWebdavHttpsPort";
    public const string PORTAL_LETS_ENCRYPT_CORE_WEBDAV_SITE_NAME_OVERRIDE = "PortalLetsEncryptCoreWebdavSiteNameOverride";
    public const string PORTAL_LETS_ENCRYPT_EMAIL = "PortalLetsEncryptEmail";
    public const string PORTAL_LETS_ENCRYPT_POLICY = "PortalLetsEncryptPolicy";
    public const string PORTAL_LETS_ENCRYPT_PORTAL_ACKNOWLEDGED = "PortalLetsEncryptPortalAcknowledged";
    public const string PORTAL_LETS_ENCRYPT_PORTAL_ENABLED = "PortalLetsEncryptPortalEnabled";
    public const string PORTAL_LETS_ENCRYPT_PORTAL_HTTPS_PORT = "PortalLetsEncryptPortalHttpsPort";
    public const string PORTAL_LETS_ENCRYPT_PORTAL_SITE_NAME_OVERRIDE = "PortalLetsEncryptPortalSiteNameOverride";
    public const string PORTAL_LETS_ENCRYPT_WEBDAV_ACKNOWLEDGED = "PortalLetsEncryptWebdavAcknowledged";
    public const string PORTAL_LETS_ENCRYPT_WEBDAV_ENABLED = "PortalLetsEncryptWebdavEnabled";
    public const string PORTAL_LETS_ENCRYPT_WEBDAV_HTTPS_PORT = "PortalLetsEncryptWebdavHttpsPort";
    public const string PORTAL_LETS_ENCRYPT_WEBDAV_SITE_NAME_OVERRIDE = "PortalLetsEncryptWebdavSiteNameOverride";
    public const string PRIVILEGED_ACCESS_MANAGEMENT_AUTHORIZERS = "PrivilegedAccessManagementAuthorizers";
    public const string PRIVILEGED_ACCESS_MANAGEMENT_AUTO_APPROVED_USERS = "PrivilegedAccessManagementAutoApprovedUsers";
    public const string PRIVILEGED_ACCESS_MANAGEMENT_DEFAULT_TIME_TO_LIVE_HOURS = "PrivilegedAccessManagementDefaultTimeToLiveHours";
    public const string PRIVILEGED_ACCESS_MANAGEMENT_ORG_AUTO_APPROVED_USERS = "PrivilegedAccessManagementOrgAutoApprovedUsers";
    public const string RATE_TYPE = "RateType";
    public const string RDS_DEFAULTS = "RdsDefaults";
    public const string RDS_POLICY = "RdsPolicy";
    public const string RDS_PROFILE_DISKS = "RdsProfileDisks";
    public const string RISK_DETECTION_DAYS = "RiskDetectionDays";
    public const string RISK_DETECTION_DETAILS = "RiskDetectionDetails";
    public const string RISK_DETECTION_EVENT_TYPES = "RiskDetectionEventTypes";
    public const string RISK_DETECTION_LEVELS = "RiskDetectionLevels";
    public const string RISK_DETECTION_POLICY = "RiskDetectionPolicy";
    public const string RISK_DETECTION_STATES = "RiskDetectionStates";
    public const string RISK_SIGNIN_DAYS = "RiskSigninDays";
    public const string RISK_SIGNIN_STATES = "RiskSigninStates";
    public const string SCHEDULED_TASKS_PARAMETERS_AAD_USERS_SYNC_TASK = "ScheduledTasksParametersAadUsersSyncTask";
    public const string SCHEDULED_TASKS_PARAMETERS_ACTIVE_USER_ROLES_COMPLIANCE_CHECK_TASK = "ScheduledTasksParametersActiveUserRolesComplianceCheckTask";
    public const string SCHEDULED_TASKS_PARAMETERS_INTUNE_SYNC_TASK = "ScheduledTasksParametersIntuneSyncTask";
    public const string SCHEDULED_TASKS_PARAMETERS_MANAGED_DEVICES_SYNC_TASK = "ScheduledTasksParametersManagedDevicesSyncTask";
    public const string SCHEDULED_TASKS_PARAMETERS_POLICY = "ScheduledTasksParametersPolicy";
    public const string SCHEDULED_TASKS_PARAMETERS_REPAIR_ONEDRIVE_SHORTCUTS_TASK = "ScheduledTasksParametersRepairOnedriveShortcutsTask";
    public const string SECURITY_COMPLIANCE_POLICY = "SecurityCompliancePolicy";
    public const string SECURITY_COMPLIANCE_POLICY_SEND_REPORT_TO_CUSTOMER_AT_DAY_OF_WEEK_KEY = "SecurityCompliancePolicySendReportToCustomerAtDayOfWeekKey";
    public const string SELF_CREATED_CUSTOMERS_POLICY = "SelfCreatedCustomersPolicy";
    public const string SHAREPOINT_POLICY = "SharepointPolicy";
    public const string SHOW_ON_EMPLOYEE_CHECK_IN_REPORT = "ShowOnEmployeeCheckInReport";
    public const string SHOW_ON_EMPLOYEE_SLA_REPORT = "ShowOnEmployeeSlaReport";
    public const string SHOW_ON_SERVICE_WATCH = "ShowOnServiceWatch";
    public const string SKILLSET_UPDATE_AUTHORIZER_PEER = "SkillsetUpdateAuthorizerPeer";
    public const string SKILLSET_UPDATE_POLICY = "SkillsetUpdatePolicy";
    public const string SKILLSET_UPDATE_REASSESSMENT_WINDOW_DAYS = "SkillsetUpdateReassessmentWindowDays";
    public const string SMILE_BACK_POLICY = "SmileBackPolicy";
    public const string SMILE_BACK_POLICY_CLIENT_ID = "SmileBackPolicyClientId";
    public const string SMILE_BACK_POLICY_CLIENT_SECRET = "SmileBackPolicyClientSecret";
    public const string SMILE_BACK_POLICY_INTEGRATION_ENABLED = "SmileBackPolicyIntegrationEnabled";
    public const string SMILE_BACK_POLICY_PASSWORD = "SmileBackPolicyPassword";
    public const string SMILE_BACK_POLICY_USER_NAME = "SmileBackPolicyUserName";
    public const string TALLEREX_ACCOUNT_PROFILE_ADDRESS_REQUIRED = "TalleRexAccountProfileAddressRequired";
    public const string TALLEREX_ACCOUNT_PROFILE_CITY_REQUIRED = "TalleRexAccountProfileCityRequired";
    public const string TALLEREX_ACCOUNT_PROFILE_COMPANY_NAME_REQUIRED = "TalleRexAccountProfileCompanyNameRequired";
    public const string TALLEREX_ACCOUNT_PROFILE_COUNTRY_REQUIRED = "TalleRexAccountProfileCountryRequired";
    public const string TALLEREX_ACCOUNT_PROFILE_DEFAULT_COUNTRY = "TalleRexAccountProfileDefaultCountry";
    public const string TALLEREX_ACCOUNT_PROFILE_DEFAULT_MAIL_FORMAT = "TalleRexAccountProfileDefaultMailFormat";
    public const string TALLEREX_ACCOUNT_PROFILE_DEFAULT_SEND_ACCOUNT_SUMMARY_LETTER = "TalleRexAccountProfileDefaultSendAccountSummaryLetter";
    public const string TALLEREX_ACCOUNT_PROFILE_DEFAULT_STATUS = "TalleRexAccountProfileDefaultStatus";
    public const string TALLEREX_ACCOUNT_PROFILE_DEFAULT_TWO_FACTOR_PROVIDER = "TalleRexAccountProfileDefaultTwoFactorProvider";
    public const string TALLEREX_ACCOUNT_PROFILE_DEFAULT_USER_LOGIN_STATUS = "TalleRexAccountProfileDefaultUserLoginStatus";
    public const string TALLEREX_ACCOUNT_PROFILE_FAX_REQUIRED = "TalleRexAccountProfileFaxRequired";
    public const string TALLEREX_ACCOUNT_PROFILE_FIRST_NAME_REQUIRED = "TalleRexAccountProfileFirstNameRequired";
    public const string TALLEREX_ACCOUNT_PROFILE_HIDE_BUILDIN_CUSTOMER_ADMIN_PEER_ROLE = "TalleRexAccountProfileHideBuildinCustomerAdminPeerRole";
    public const string TALLEREX_ACCOUNT_PROFILE_LAST_NAME_REQUIRED = "TalleRexAccountProfileLastNameRequired";
    public const string TALLEREX_ACCOUNT_PROFILE_MOBILE_PHONE_REQUIRED = "TalleRexAccountProfileMobilePhoneRequired";
    public const string TALLEREX_ACCOUNT_PROFILE_PRIMARY_PHONE_REQUIRED = "TalleRexAccountProfilePrimaryPhoneRequired";
    public const string TALLEREX_ACCOUNT_PROFILE_SECONDARY_EMAIL_REQUIRED = "TalleRexAccountProfileSecondaryEmailRequired";
    public const string TALLEREX_ACCOUNT_PROFILE_STATE_REQUIRED = "TalleRexAccountProfileStateRequired";
    public const string TALLEREX_ACCOUNT_PROFILE_SUBSCRIBER_NUMBER_REQUIRED = "TalleRexAccountProfileSubscriberNumberRequired";
    public const string TALLEREX_ACCOUNT_PROFILE_ZIP_REQUIRED = "TalleRexAccountProfileZipRequired";
    public const string TALLEREX_CUSTOMER_ACCOUNT_PROFILE_POLICY = "TalleRexCustomerAccountProfilePolicy";
    public const string TALLEREX_IPADDRESSES_SYNC_POLICY = "TalleRexIpaddressesSyncPolicy";
    public const string TALLEREX_IPADDRESSES_SYNC_POLICY_IPBAN_PASSWORD = "TalleRexIpaddressesSyncPolicyIpbanPassword";
    public const string TALLEREX_PEER_ACCOUNT_PROFILE_POLICY = "TalleRexPeerAccountProfilePolicy";
    public const string TALLEREX_POLICY_ALLOW_ONLY_ONE_ORG_PER_SPACE = "TalleRexPolicyAllowOnlyOneOrgPerSpace";
    public const string TALLEREX_POLICY_MAXIMUM_NUMBER_OF_PASSWORD_RESET_REMINDERS = "TalleRexPolicyMaximumNumberOfPasswordResetReminders";
    public const string TALLEREX_POLICY_MAXIMUM_NUMBER_OF_PASSWORD_RESET_REMINDERS_ENABLED = "TalleRexPolicyMaximumNumberOfPasswordResetRemindersEnabled";
    public const string TALLEREX_POLICY_PASSWORD_POLICY = "TalleRexPolicyPasswordPolicy";
    public const string TALLEREX_POLICY_PWNED_DB_CONNECTION_STRING = "TalleRexPolicyPwnedDbConnectionString";
    public const string TALLEREX_POLICY_SHOW_AUDIT_LOG_ARCHIVE_PAGE = "TalleRexPolicyShowAuditLogArchivePage";
    public const string TALLEREX_RESELLER_ACCOUNT_PROFILE_POLICY = "TalleRexResellerAccountProfilePolicy";
    public const string TALLEREX_RESELLER_POLICY_ALLOW_CUSTOMER_CREATION = "TalleRexResellerPolicyAllowCustomerCreation";
    public const string TALLEREX_RESELLER_POLICY_ALLOW_RESELLER_TO_CREATE_CUSTOM_PLANS = "TalleRexResellerPolicyAllowResellerToCreateCustomPlans";
    public const string TALLEREX_RESELLER_POLICY_ALLOW_RESELLER_TO_EDIT_TEMPLATE = "TalleRexResellerPolicyAllowResellerToEditTemplate";
    public const string TALLEREX_RESELLER_POLICY_HIDE_HOSTING_ADDONS_FOR_RESELLERS = "TalleRexResellerPolicyHideHostingAddonsForResellers";
    public const string TALLEREX_RESELLER_POLICY_HIDE_HOSTING_PLANS_FOR_RESELLERS = "TalleRexResellerPolicyHideHostingPlansForResellers";
    public const string TALLEREX_RESELLER_POLICY_HIDE_PEER_ROLES_FOR_RESELLERS = "TalleRexResellerPolicyHidePeerRolesForResellers";
    public const string TALLEREX_RESELLER_POLICY_HIDE_POLICIES_MENU_FOR_RESELLERS = "TalleRexResellerPolicyHidePoliciesMenuForResellers";
    public const string TALLEREX_RESELLER_POLICY_HIDE_SPACE_ADDONS_QUOTA_OVERRIDE_FOR_RESELLERS = "TalleRexResellerPolicyHideSpaceAddonsQuotaOverrideForResellers";
    public const string TALLEREX_RESELLER_POLICY_LIST_CHILD_CUSTOMERS_IN_PARENT_CUSTOMER_LISTS = "TalleRexResellerPolicyListChildCustomersInParentCustomerLists";
    public const string TALLEREX_SPACE_ADDONS_POLICY = "TalleRexSpaceAddonsPolicy";
    public const string TALLEREX_SPACE_ADDONS_POLICY_ENFORCE_TICKET_NUMBER = "TalleRexSpaceAddonsPolicyEnforceTicketNumber";
    public const string TICKET_DETECT_POTENTIAL_SERVICE_OUTAGE = "TicketDetectPotentialServiceOutage";
    public const string TICKET_DETECT_POTENTIAL_SERVICE_OUTAGE_THRESHOLD_IN_MIN = "TicketDetectPotentialServiceOutageThresholdInMin";
    public const string TICKET_DUPLICATE_DETECTION = "TicketDuplicateDetection";
    public const string TICKET_DUPLICATE_DETECTION_ADD_NOTE = "TicketDuplicateDetectionAddNote";
    public const string TICKET_DUPLICATE_DETECTION_AGENT_MODEL = "TicketDuplicateDetectionAgentModel";
    public const string TICKET_DUPLICATE_DETECTION_BOARD = "TicketDuplicateDetectionBoard";
    public const string TICKET_DUPLICATE_DETECTION_IGNORE_COMPANIES = "TicketDuplicateDetectionIgnoreCompanies";
    public const string TICKET_DUPLICATE_DETECTION_IGNORE_TEMPLATES = "TicketDuplicateDetectionIgnoreTemplates";
    public const string TICKET_DUPLICATE_DETECTION_SEND_MESSAGE = "TicketDuplicateDetectionSendMessage";
    public const string TICKET_DUPLICATE_DETECTION_TEAMS_CHAT = "TicketDuplicateDetectionTeamsChat";
    public const string TICKET_MERGE_DUPLICATES_FOR_SAME_CONTACT = "TicketMergeDuplicatesForSameContact";
    public const string TICKET_PARENT_CHILD_LINK_SAME_CUSTOMER = "TicketParentChildLinkSameCustomer";
    public const string TalleRex_POLICY = "TalleRexPolicy";
    public const string TalleRex_POLICY_SESSION_AUTH_LIMIT = "TalleRexPolicySessionAuthLimit";
    public const string UPDATE_DASHBOARD = "UpdateDashboard";
    public const string USER_AUTOMATION_INTEGRATION_POLICY = "UserAutomationIntegrationPolicy";
    public const string USER_AUTOMATION_INTEGRATION_POLICY_AUTHORIZERS = "UserAutomationIntegrationPolicyAuthorizers";
    public const string USER_AUTOMATION_INTEGRATION_POLICY_AUTO_APPROVE_CREATE_USER = "UserAutomationIntegrationPolicyAutoApproveCreateUser";
    public const string USER_AUTOMATION_INTEGRATION_POLICY_AUTO_APPROVE_DISABLE_USER = "UserAutomationIntegrationPolicyAutoApproveDisableUser";
    public const string USER_AUTOMATION_INTEGRATION_POLICY_AUTO_APPROVE_UPDATE_USER = "UserAutomationIntegrationPolicyAutoApproveUpdateUser";
    public const string USER_AUTOMATION_INTEGRATION_POLICY_DISABLE_AUTO_CREATE_CONNECTWISE_TICKET = "UserAutomationIntegrationPolicyDisableAutoCreateConnectwiseTicket";
    public const string USER_AUTOMATION_INTEGRATION_POLICY_REQUIRED_FIELDS = "UserAutomationIntegrationPolicyRequiredFields";
    public const string VERIFIED_ID_CALLBACK_BASE_URL = "VerifiedIdCallbackBaseUrl";
    public const string VERIFIED_ID_CLIENT_ID = "VerifiedIdClientId";
    public const string VERIFIED_ID_CLIENT_SECRET = "VerifiedIdClientSecret";
    public const string VERIFIED_ID_CONFIG = "VerifiedIdConfig";
    public const string VERIFIED_ID_CREDENTIAL_TYPE = "VerifiedIdCredentialType";
    public const string VERIFIED_ID_DISABLE_FACE_CHECK = "VerifiedIdDisableFaceCheck";
    public const string VERIFIED_ID_ENABLED = "VerifiedIdEnabled";
    public const string VERIFIED_ID_ISSUER_DID = "VerifiedIdIssuerDid";
    public const string VERIFIED_ID_MANIFEST_URL = "VerifiedIdManifestUrl";
    public const string VERIFIED_ID_TENANT_ID = "VerifiedIdTenantId";
    public const string VPS_POLICY = "VpsPolicy";
    public const string VPS_POLICY_ADMINISTRATOR_PASSWORD = "VpsPolicyAdministratorPassword";
    public const string VPS_POLICY_CPU_LIMIT = "VpsPolicyCpuLimit";
    public const string VPS_POLICY_CPU_RESERVE = "VpsPolicyCpuReserve";
    public const string VPS_POLICY_CPU_WEIGHT = "VpsPolicyCpuWeight";
    public const string VPS_POLICY_DVD_LIBRARY = "VpsPolicyDvdLibrary";
    public const string VPS_POLICY_DVD_LIBRARY_PATH = "VpsPolicyDvdLibraryPath";
    public const string VPS_POLICY_HOSTNAME_PATTERN = "VpsPolicyHostnamePattern";
    public const string VPS_POLICY_OS_TEMPLATES = "VpsPolicyOsTemplates";
    public const string VPS_POLICY_OS_TEMPLATES_PATH = "VpsPolicyOsTemplatesPath";
    public const string VPS_POLICY_SCVMM_DVD_LIBRARY = "VpsPolicyScvmmDvdLibrary";
    public const string VPS_POLICY_STARTUP_DELAY = "VpsPolicyStartupDelay";
    public const string VPS_POLICY_START_ACTION = "VpsPolicyStartAction";
    public const string VPS_POLICY_STOP_ACTION = "VpsPolicyStopAction";
    public const string VPS_POLICY_VIRTUAL_DISK_TYPE = "VpsPolicyVirtualDiskType";
    public const string WEB_POLICY = "WebPolicy";
    public const string WIDGET_ACCOUNTS_SHOW_ACTIVE_STATUS = "WidgetAccountsShowActiveStatus";
    public const string WIDGET_ACCOUNTS_SHOW_BY_TYPE_OPTIONS = "WidgetAccountsShowByTypeOptions";
    public const string WIDGET_ACCOUNTS_SHOW_CANCELLED_STATUS = "WidgetAccountsShowCancelledStatus";
    public const string WIDGET_ACCOUNTS_SHOW_CUSTOMER_ROLE = "WidgetAccountsShowCustomerRole";
    public const string WIDGET_ACCOUNTS_SHOW_NUMBER_OF_ACCOUNTS = "WidgetAccountsShowNumberOfAccounts";
    public const string WIDGET_ACCOUNTS_SHOW_RESELLER_ROLE = "WidgetAccountsShowResellerRole";
    public const string WIDGET_ACCOUNTS_SHOW_SUSPENDED_STATUS = "WidgetAccountsShowSuspendedStatus";
    public const string WIDGET_ACCOUNT_INFORMATION_SHOW_ACCOUNT_DATA = "WidgetAccountInformationShowAccountData";
    public const string WIDGET_ACCOUNT_SHOW_AUDIT_LOG = "WidgetAccountShowAuditLog";
    public const string WIDGET_ACCOUNT_SHOW_DOMAINS = "WidgetAccountShowDomains";
    public const string WIDGET_ACCOUNT_SHOW_EMAIL_ROUTES = "WidgetAccountShowEmailRoutes";
    public const string WIDGET_ACCOUNT_SHOW_HOSTING_SPACES = "WidgetAccountShowHostingSpaces";
    public const string WIDGET_ACCOUNT_SHOW_PEERS = "WidgetAccountShowPeers";
    public const string WIDGET_ACCOUNT_SHOW_PEER_INVITATIONS = "WidgetAccountShowPeerInvitations";
    public const string WIDGET_ACCOUNT_SHOW_PEER_ROLES = "WidgetAccountShowPeerRoles";
    public const string WIDGET_ACCOUNT_SHOW_RUNNING_TASKS = "WidgetAccountShowRunningTasks";
    public const string WIDGET_ACCOUNT_SHOW_SCHEDULED_TASKS = "WidgetAccountShowScheduledTasks";
    public const string WIDGET_ACCOUNT_SHOW_SPACE_ADDONS = "WidgetAccountShowSpaceAddons";
    public const string WIDGET_ACCOUNT_SHOW_SPACE_STATISTICS = "WidgetAccountShowSpaceStatistics";
    public const string WIDGET_ACCOUNT_SHOW_SUBSCRIPTIONS = "WidgetAccountShowSubscriptions";
    public const string WIDGET_ACCOUNT_SHOW_TELRIVAN = "WidgetAccountShowTelrivan";
    public const string WIDGET_DATABASES_SHOW_MY_SQL = "WidgetDatabasesShowMySql";
    public const string WIDGET_DATABASES_SHOW_MY_SQL_LINUX = "WidgetDatabasesShowMySqlLinux";
    public const string WIDGET_DATABASES_SHOW_ODBC_DSNS = "WidgetDatabasesShowOdbcDsns";
    public const string WIDGET_DATABASES_SHOW_SQL_SERVER = "WidgetDatabasesShowSqlServer";
    public const string WIDGET_DATABASES_SHOW_SQL_SERVER_LINUX = "WidgetDatabasesShowSqlServerLinux";
    public const string WIDGET_DISPLAY_ACCOUNT = "WidgetDisplayAccount";
    public const string WIDGET_DISPLAY_ACCOUNTS = "WidgetDisplayAccounts";
    public const string WIDGET_DISPLAY_ACCOUNT_INFORMATION = "WidgetDisplayAccountInformation";
    public const string WIDGET_DISPLAY_DATABASES = "WidgetDisplayDatabases";
    public const string WIDGET_DISPLAY_DOCUMENTATION = "WidgetDisplayDocumentation";
    public const string WIDGET_DISPLAY_DOMAINS = "WidgetDisplayDomains";
    public const string WIDGET_DISPLAY_EMPLOYEES = "WidgetDisplayEmployees";
    public const string WIDGET_DISPLAY_EMPLOYEES_TIMECARD = "WidgetDisplayEmployeesTimecard";
    public const string WIDGET_DISPLAY_HOSTING_SPACES = "WidgetDisplayHostingSpaces";
    public const string WIDGET_DISPLAY_HYPERV = "WidgetDisplayHyperv";
    public const string WIDGET_DISPLAY_MAIL = "WidgetDisplayMail";
    public const string WIDGET_DISPLAY_MICROSOFT_LINKS = "WidgetDisplayMicrosoftLinks";
    public const string WIDGET_DISPLAY_ONBOARDING = "WidgetDisplayOnboarding";
    public const string WIDGET_DISPLAY_ORGANIZATIONS = "WidgetDisplayOrganizations";
    public const string WIDGET_DISPLAY_SCHEDULED_TASKS = "WidgetDisplayScheduledTasks";
    public const string WIDGET_DISPLAY_SENTIMENT_GRADING = "WidgetDisplaySentimentGrading";
    public const string WIDGET_DISPLAY_SERVICE_WATCH = "WidgetDisplayServiceWatch";
    public const string WIDGET_DISPLAY_SLA = "WidgetDisplaySla";
    public const string WIDGET_DISPLAY_SMILE_BACK = "WidgetDisplaySmileBack";
    public const string WIDGET_DISPLAY_TICKETS = "WidgetDisplayTickets";
    public const string WIDGET_DISPLAY_TOP_CUSTOMERS_BY_TICKETS = "WidgetDisplayTopCustomersByTickets";
    public const string WIDGET_DISPLAY_TOP_TICKETS_BY_TYPE = "WidgetDisplayTopTicketsByType";
    public const string WIDGET_DISPLAY_WEB = "WidgetDisplayWeb";
    public const string WIDGET_DOCUMENTATION_SHOW_ASSETS = "WidgetDocumentationShowAssets";
    public const string WIDGET_DOCUMENTATION_SHOW_AUTHORIZER_SETTINGS = "WidgetDocumentationShowAuthorizerSettings";
    public const string WIDGET_DOCUMENTATION_SHOW_CERTIFICATES = "WidgetDocumentationShowCertificates";
    public const string WIDGET_DOCUMENTATION_SHOW_NOTES = "WidgetDocumentationShowNotes";
    public const string WIDGET_DOCUMENTATION_SHOW_PAM = "WidgetDocumentationShowPam";
    public const string WIDGET_DOCUMENTATION_SHOW_PAM_HISTORY = "WidgetDocumentationShowPamHistory";
    public const string WIDGET_DOCUMENTATION_SHOW_PASSWORDS = "WidgetDocumentationShowPasswords";
    public const string WIDGET_DOCUMENTATION_SHOW_PHOTOS = "WidgetDocumentationShowPhotos";
    public const string WIDGET_DOMAINS_SHOW_DOMAINS = "WidgetDomainsShowDomains";
    public const string WIDGET_DOMAINS_SHOW_DOMAINS_WITH_INVALID_DNS = "WidgetDomainsShowDomainsWithInvalidDns";
    public const string WIDGET_DOMAINS_SHOW_EXPIRING_DOMAINS = "WidgetDomainsShowExpiringDomains";
    public const string WIDGET_DOMAINS_SHOW_SUB_DOMAINS = "WidgetDomainsShowSubDomains";
    public const string WIDGET_GRID_SETTINGS_12 = "WidgetGridSettings12";
    public const string WIDGET_GRID_SETTINGS_24 = "WidgetGridSettings24";
    public const string WIDGET_HYPER_V_SHOW_AUDIT_LOGS = "WidgetHyperVShowAuditLogs";
    public const string WIDGET_HYPER_V_SHOW_CPU = "WidgetHyperVShowCpu";
    public const string WIDGET_HYPER_V_SHOW_HDD = "WidgetHyperVShowHdd";
    public const string WIDGET_HYPER_V_SHOW_RAM = "WidgetHyperVShowRam";
    public const string WIDGET_HYPER_V_SHOW_VIRTUAL_MACHINES = "WidgetHyperVShowVirtualMachines";
    public const string WIDGET_HYPER_V_SHOW_VIRTUAL_NETWORK = "WidgetHyperVShowVirtualNetwork";
    public const string WIDGET_HYPER_V_SHOW_VPS = "WidgetHyperVShowVps";
    public const string WIDGET_MAIL_SHOW_ACCOUNTS = "WidgetMailShowAccounts";
    public const string WIDGET_MAIL_SHOW_DOMAINS = "WidgetMailShowDomains";
    public const string WIDGET_MAIL_SHOW_GROUPS = "WidgetMailShowGroups";
    public const string WIDGET_MAIL_SHOW_LISTS = "WidgetMailShowLists";
    public const string WIDGET_MAIL_SHOW_MAIL_ALIASES = "WidgetMailShowMailAliases";
    public const string WIDGET_SCHEDULED_TASKS_COMPLETED = "WidgetScheduledTasksCompleted";
    public const string WIDGET_SCHEDULED_TASKS_DIAGRAM = "WidgetScheduledTasksDiagram";
    public const string WIDGET_SCHEDULED_TASKS_FAILED = "WidgetScheduledTasksFailed";
    public const string WIDGET_SCHEDULED_TASKS_RUNNING = "WidgetScheduledTasksRunning";
    public const string WIDGET_SCHEDULED_TASKS_TOTAL = "WidgetScheduledTasksTotal";
    public const string WIDGET_SERVICE_WATCH_FOLLOW_UP_THRESHOLD = "WidgetServiceWatchFollowUpThreshold";
    public const string WIDGET_SERVICE_WATCH_OLD_TICKET_AGE_DAYS = "WidgetServiceWatchOldTicketAgeDays";
    public const string WIDGET_SETTINGS = "WidgetSettings";
    public const string WIDGET_SMILE_BACK_SHOW_NET_CSAT_SCORE = "WidgetSmileBackShowNetCsatScore";
    public const string WIDGET_SMILE_BACK_SHOW_REVIEWS = "WidgetSmileBackShowReviews";
    public const string WIDGET_SMILE_BACK_SHOW_SURVEY_RESPONSE_RATE = "WidgetSmileBackShowSurveyResponseRate";
    public const string WIDGET_TICKETS_REFRESH_TIME = "WidgetTicketsRefreshTime";
    public const string WIDGET_TICKETS_REFRESH_TIME_CUSTOMERS = "WidgetTicketsRefreshTimeCustomers";
    public const string WIDGET_TICKETS_TOP_CUSTOMERS_PAGE_SIZE = "WidgetTicketsTopCustomersPageSize";
    public const string WIDGET_TICKETS_TOP_TICKETS_BY_TYPE_PAGE_SIZE = "WidgetTicketsTopTicketsByTypePageSize";
    public const string WIDGET_WEB_SHOW_FILE_MANAGER = "WidgetWebShowFileManager";
    public const string WIDGET_WEB_SHOW_FTP_ACCOUNTS = "WidgetWebShowFtpAccounts";
    public const string WIDGET_WEB_SHOW_IP_ADDRESSES = "WidgetWebShowIpAddresses";
    public const string WIDGET_WEB_SHOW_WEBSITES = "WidgetWebShowWebsites";
    public const string DEVICE_DOMAIN_REGISTRAR_POLICY_API_URL_PROD = "DeviceDomainRegistrarPolicyApiUrlProd";
    public const string DEVICE_DOMAIN_REGISTRAR_POLICY_API_URL_TEST = "DeviceDomainRegistrarPolicyApiUrlTest";
    public const string DEVICE_DOMAIN_REGISTRAR_POLICY_NAMESERVERS_PROD = "DeviceDomainRegistrarPolicyNameserversProd";
    public const string DEVICE_DOMAIN_REGISTRAR_POLICY_NAMESERVERS_TEST = "DeviceDomainRegistrarPolicyNameserversTest";
    public const string ECOMMERCE_POLICY_DefaultHostingPlan = "EcommercePolicyDefaultHostingPlan";
    public const string Exchange_Policy_AddManagerAsMember = "ExchangePolicyAddManagerAsMember";
    public const string Exchange_Policy_Mailbox_Password_Policy = "ExchangePolicyMailboxPasswordPolicy";
    public const string Exchange_Policy_Migration_Policy = "ExchangePolicyMigrationPolicy";
    public const string Exchange_Policy_Org_Id_Policy = "ExchangePolicyOrgIdPolicy";
    public const string Exchange_Policy_Org_Policy = "ExchangePolicyOrgPolicy";
    public const string ORG_USERS_ARCHIVES_POLICY = "OrgUsersArchivesPolicy";
    public const string SECURITY_COMPLIANCE_POLICY_AI_CUSTOMER_POSTURE_ANALYSIS_PROMPT = "SecurityCompliancePolicyAiCustomerPostureAnalysisPrompt";
    public const string SECURITY_COMPLIANCE_POLICY_AI_GLOBAL_PORTFOLIO_SUMMARY_PROMPT = "SecurityCompliancePolicyAiGlobalPortfolioSummaryPrompt";
    public const string SECURITY_COMPLIANCE_POLICY_AZURE_CONSENT_APPROVER_CONTACT = "SecurityCompliancePolicyAzureConsentApproverContact";
    public const string SECURITY_COMPLIANCE_POLICY_AZURE_CONSENT_APPROVER_PEERS = "SecurityCompliancePolicyAzureConsentApproverPeers";
    public const string SECURITY_COMPLIANCE_POLICY_AZURE_CONSENT_RESEND_AFTER_DAYS = "SecurityCompliancePolicyAzureConsentResendAfterDays";
    public const string SECURITY_COMPLIANCE_POLICY_BASELINE_AUTO_REMEDIATE_ENABLED = "SecurityCompliancePolicyBaselineAutoRemediateEnabled";
    public const string SECURITY_COMPLIANCE_POLICY_BASELINE_AZURE_AD_LICENSE = "SecurityCompliancePolicyBaselineAzureAdLicense";
    public const string SECURITY_COMPLIANCE_POLICY_BASELINE_BLOCK_LEGACY_AUTHENTICATION_ENABLED = "SecurityCompliancePolicyBaselineBlockLegacyAuthenticationEnabled";
    public const string SECURITY_COMPLIANCE_POLICY_BASELINE_DIAGNOSTIC_SETTINGS_ENABLED = "SecurityCompliancePolicyBaselineDiagnosticSettingsEnabled";
    public const string SECURITY_COMPLIANCE_POLICY_BASELINE_MFA_ENFORCED_BY_CONDITIONAL_ACCESS = "SecurityCompliancePolicyBaselineMfaEnforcedByConditionalAccess";
    public const string SECURITY_COMPLIANCE_POLICY_BASELINE_REQUIRE_MFA_AUTH_TO_JOIN_DEVICES = "SecurityCompliancePolicyBaselineRequireMfaAuthToJoinDevices";
    public const string SECURITY_COMPLIANCE_POLICY_BASELINE_RESTRICT_ACCESS_TO_AZURE_AD_PORTAL = "SecurityCompliancePolicyBaselineRestrictAccessToAzureAdPortal";
    public const string SECURITY_COMPLIANCE_POLICY_BASELINE_SAFE_LINKS_ENABLED = "SecurityCompliancePolicyBaselineSafeLinksEnabled";
    public const string SECURITY_COMPLIANCE_POLICY_BASELINE_SPAM_FILTERING_ENABLED = "SecurityCompliancePolicyBaselineSpamFilteringEnabled";
    public const string SECURITY_COMPLIANCE_POLICY_BASELINE_STANDARD_PROTECTION_ENABLED = "SecurityCompliancePolicyBaselineStandardProtectionEnabled";
    public const string SECURITY_COMPLIANCE_POLICY_BASELINE_UNIFIED_AUDIT_LOG_ENABLED = "SecurityCompliancePolicyBaselineUnifiedAuditLogEnabled";
    public const string SECURITY_COMPLIANCE_POLICY_BASELINE_UNIFIED_AUDIT_LOG_MINIMUM_DAYS = "SecurityCompliancePolicyBaselineUnifiedAuditLogMinimumDays";
    public const string SECURITY_COMPLIANCE_POLICY_BASELINE_USERS_CAN_REGISTER_APPLICATIONS = "SecurityCompliancePolicyBaselineUsersCanRegisterApplications";
    public const string SECURITY_COMPLIANCE_POLICY_BASELINE_USER_CONSENT_SETTINGS = "SecurityCompliancePolicyBaselineUserConsentSettings";
    public const string SECURITY_COMPLIANCE_POLICY_DEFAULT_DMARC_RECORD_VALUE = "SecurityCompliancePolicyDefaultDmarcRecordValue";
    public const string SECURITY_COMPLIANCE_POLICY_ENFORCE_MFA_FOR_ENTRA_ID_FREE_USERS = "SecurityCompliancePolicyEnforceMfaForEntraIdFreeUsers";
    public const string SECURITY_COMPLIANCE_POLICY_ENFORCE_MFA_FOR_ENTRA_ID_GUEST_USERS = "SecurityCompliancePolicyEnforceMfaForEntraIdGuestUsers";
    public const string SECURITY_COMPLIANCE_POLICY_INCLUDE_ENTRA_ID_FREE_USERS_IN_MFA_CONDITIONAL_ACCESS = "SecurityCompliancePolicyIncludeEntraIdFreeUsersInMfaConditionalAccess";
    public const string SECURITY_COMPLIANCE_POLICY_RECOMMENDATIONS_SEVERITY_HIGH_THRESHOLD = "SecurityCompliancePolicyRecommendationsSeverityHighThreshold";
    public const string SECURITY_COMPLIANCE_POLICY_RECOMMENDATIONS_SEVERITY_LOW_THRESHOLD = "SecurityCompliancePolicyRecommendationsSeverityLowThreshold";
    public const string SECURITY_COMPLIANCE_POLICY_RECOMMENDATIONS_SEVERITY_MEDIUM_THRESHOLD = "SecurityCompliancePolicyRecommendationsSeverityMediumThreshold";
    public const string SECURITY_COMPLIANCE_POLICY_SENSITIVITY_LABELS_DEFINITIONS_JSON = "SecurityCompliancePolicySensitivityLabelsDefinitionsJson";
    public const string SECURITY_COMPLIANCE_POLICY_SENSITIVITY_LABEL_COMPLIANCE_CHECK_ENABLED = "SecurityCompliancePolicySensitivityLabelComplianceCheckEnabled";
    public const string SECURITY_COMPLIANCE_POLICY_SENSITIVITY_LABEL_POLICY_NAME = "SecurityCompliancePolicySensitivityLabelPolicyName";
    public const string SELF_CREATED_CUSTOMERS_POLICY_THANKYOU = "SelfCreatedCustomersPolicyThankyou";
    public const string SELF_CREATED_CUSTOMERS_POLICY_TITLE = "SelfCreatedCustomersPolicyTitle";
    public const string SHAREPOINT_GROUP_NAME_POLICY = "SharepointGroupNamePolicy";
    public const string SHAREPOINT_USER_NAME_POLICY = "SharepointUserNamePolicy";
    public const string SHAREPOINT_USER_PASSWORD_POLICY = "SharepointUserPasswordPolicy";
    public const string TALLEREX_IPADDRESSES_SYNC_POLICY_ADDRESS_EXPIRATION_ENABLED = "TalleRexIpaddressesSyncPolicyAddressExpirationEnabled";
    public const string TALLEREX_IPADDRESSES_SYNC_POLICY_ALOOCATEDIP = "TalleRexIpaddressesSyncPolicyAloocatedip";
    public const string TALLEREX_IPADDRESSES_SYNC_POLICY_DAYS_TO_EXPIRE = "TalleRexIpaddressesSyncPolicyDaysToExpire";
    public const string TALLEREX_IPADDRESSES_SYNC_POLICY_ENABLED = "TalleRexIpaddressesSyncPolicyEnabled";
    public const string TALLEREX_IPADDRESSES_SYNC_POLICY_IPBAN_SERVER_ADDRESS = "TalleRexIpaddressesSyncPolicyIpbanServerAddress";
    public const string TALLEREX_IPADDRESSES_SYNC_POLICY_IPBAN_USERNAME = "TalleRexIpaddressesSyncPolicyIpbanUsername";
    public const string TALLEREX_IPADDRESSES_SYNC_POLICY_NEW_DEVICER_REALTIME = "TalleRexIpaddressesSyncPolicyNewDevicerRealtime";
    public const string TALLEREX_IPADDRESSES_SYNC_POLICY_UNALLOCATEDIP = "TalleRexIpaddressesSyncPolicyUnallocatedip";
    public const string TalleRex_POLICY_SELF_CREATED_USERS_ENABLED = "TalleRexPolicySelfCreatedUsersEnabled";
    public const string WEB_POLICY_COMMON_HEADERS = "WebPolicyCommonHeaders";
    public const string WEB_POLICY_CUSTOM_HEADERS = "WebPolicyCustomHeaders";
    public const string WEB_POLICY_DEFAULTS_DOCUMENTS = "WebPolicyDefaultsDocuments";
    public const string WEB_POLICY_DEFAULTS_HOSTNAME = "WebPolicyDefaultsHostname";
    public const string WEB_POLICY_DEPLOY_PUBLISHING_PASSWORD = "WebPolicyDeployPublishingPassword";
    public const string WEB_POLICY_EXTENSIONS_ASPNET_INSTALLED_VERSION = "WebPolicyExtensionsAspnetInstalledVersion";
    public const string WEB_POLICY_EXTENSIONS_IS_ASP_INSTALLED = "WebPolicyExtensionsIsAspInstalled";
    public const string WEB_POLICY_EXTENSIONS_IS_CGIBIN_INSTALLED = "WebPolicyExtensionsIsCgibinInstalled";
    public const string WEB_POLICY_EXTENSIONS_IS_PERL_INSTALLED = "WebPolicyExtensionsIsPerlInstalled";
    public const string WEB_POLICY_EXTENSIONS_IS_PYTHON_INSTALLED = "WebPolicyExtensionsIsPythonInstalled";
    public const string WEB_POLICY_EXTENSIONS_PHP_INSTALLED_VERSION = "WebPolicyExtensionsPhpInstalledVersion";
    public const string WEB_POLICY_FILE_MANAGER_DISABLE_IIS_REQUEST_FILTERING = "WebPolicyFileManagerDisableIisRequestFiltering";
    public const string WEB_POLICY_FILE_MANAGER_EDITABLE_EXTENSIONS = "WebPolicyFileManagerEditableExtensions";
    public const string WEB_POLICY_FOLDERS_DATA = "WebPolicyFoldersData";
    public const string WEB_POLICY_FOLDERS_LOGS = "WebPolicyFoldersLogs";
    public const string WEB_POLICY_FOLDERS_PHP = "WebPolicyFoldersPhp";
    public const string WEB_POLICY_FOLDERS_RANDOMIZE_DOMAIN_STRING = "WebPolicyFoldersRandomizeDomainString";
    public const string WEB_POLICY_FOLDERS_ROOT = "WebPolicyFoldersRoot";
    public const string WEB_POLICY_GENERAL_ENABLE_ANONYMOUS_ACCESS = "WebPolicyGeneralEnableAnonymousAccess";
    public const string WEB_POLICY_GENERAL_ENABLE_BASIC_AUTH = "WebPolicyGeneralEnableBasicAuth";
    public const string WEB_POLICY_GENERAL_ENABLE_CPU_THROTTLING = "WebPolicyGeneralEnableCpuThrottling";
    public const string WEB_POLICY_GENERAL_ENABLE_DEDICATED_POOL = "WebPolicyGeneralEnableDedicatedPool";
    public const string WEB_POLICY_GENERAL_ENABLE_DIRECTORY_BROWSING = "WebPolicyGeneralEnableDirectoryBrowsing";
    public const string WEB_POLICY_GENERAL_ENABLE_DYNAMIC_COMPRESSION = "WebPolicyGeneralEnableDynamicCompression";
    public const string WEB_POLICY_GENERAL_ENABLE_PARENT_PATHS = "WebPolicyGeneralEnableParentPaths";
    public const string WEB_POLICY_GENERAL_ENABLE_SEND_ERRORS_TO_BROWSER = "WebPolicyGeneralEnableSendErrorsToBrowser";
    public const string WEB_POLICY_GENERAL_ENABLE_STATIC_COMPRESSION = "WebPolicyGeneralEnableStaticCompression";
    public const string WEB_POLICY_GENERAL_ENABLE_WINDOWS_AUTH = "WebPolicyGeneralEnableWindowsAuth";
    public const string WEB_POLICY_GENERAL_ENABLE_WRITE_PERMISSIONS = "WebPolicyGeneralEnableWritePermissions";
    public const string WEB_POLICY_GENERAL_INCLUDE_ZONE_TEMPLATE_BY_DEFAULT = "WebPolicyGeneralIncludeZoneTemplateByDefault";
    public const string WEB_POLICY_LETS_ENCRYPT_EMAIL = "WebPolicyLetsEncryptEmail";
    public const string WEB_POLICY_PARKING_ADD_PARKING_PAGE = "WebPolicyParkingAddParkingPage";
    public const string WEB_POLICY_PARKING_ENABLE_PARKING_TOKENS = "WebPolicyParkingEnableParkingTokens";
    public const string WEB_POLICY_PARKING_PAGE_CONTENT = "WebPolicyParkingPageContent";
    public const string WEB_POLICY_PARKING_PAGE_NAME = "WebPolicyParkingPageName";
    public const string WEB_POLICY_POLICIES_ANONYMOUS_ACCOUNT_NAME = "WebPolicyPoliciesAnonymousAccountName";
    public const string WEB_POLICY_POLICIES_SEC_FOLDER_GROUP_NAME = "WebPolicyPoliciesSecFolderGroupName";
    public const string WEB_POLICY_POLICIES_SEC_FOLDER_NAME = "WebPolicyPoliciesSecFolderName";
    public const string WEB_POLICY_POLICIES_SEC_FOLDER_PASSWORD = "WebPolicyPoliciesSecFolderPassword";
    public const string WEB_POLICY_POLICIES_VIRTUAL_DIR_NAME = "WebPolicyPoliciesVirtualDirName";
    public const string WEB_POLICY_PUBLISHING_PROFILE = "WebPolicyPublishingProfile";
    public const string WEB_POLICY_REMOTE_MANAGEMENT_PASSWORD = "WebPolicyRemoteManagementPassword";
    public const string WEB_POLICY_URL_REWRITE_RULES = "WebPolicyUrlRewriteRules";
    public const string WEB_POLICY_WORDPRESS_URL_REWRITE_RULES = "WebPolicyWordpressUrlRewriteRules";

    public int UserId { get; set; }

    public string SettingsName { get; set; }

    /// <summary>The pairs, each a two-item array: name, value.</summary>
    public string[][] SettingsArray { get; set; }

    /// <summary>
    /// Keys of secrets sent back empty on purpose: the value stored for each of them is kept.
    /// </summary>
    public string[] UseExistingKeys { get; set; }

    /// <summary>
    /// The value stored under the name (names compare case-insensitively), or null when there is none.
    /// Setting a value replaces the pair of that name or adds one.
    /// </summary>
    [IndexerName("Setting")]
    public string this[string settingName]
    {
        get
        {
            if (SettingsArray == null) return null;
            foreach (var pair in SettingsArray)
            {
                if (pair != null && pair.Length > 1 && string.Equals(pair[0], settingName, StringComparison.OrdinalIgnoreCase))
                    return pair[1];
            }
            return null;
        }
        set
        {
            var pairs = SettingsArray ?? Array.Empty<string[]>();
            for (var i = 0; i < pairs.Length; i++)
            {
                if (pairs[i] != null && pairs[i].Length > 0 && string.Equals(pairs[i][0], settingName, StringComparison.OrdinalIgnoreCase))
                {
                    pairs[i] = new[] { pairs[i][0], value };
                    return;
                }
            }
            SettingsArray = pairs.Append(new[] { settingName, value }).ToArray();
        }
    }

    /// <summary>
    /// The value stored under the name read as a boolean; false when it is missing or not "true"
    /// (any case).
    /// </summary>
    public bool GetBool(string settingName)
    {
        return bool.TryParse(this[settingName], out var value) && value;
    }

    /// <summary>Id of the stored settings record.</summary>
    public int SettingsId { get; set; }

    public int? ReferenceId { get; set; }

    public int? DataId { get; set; }

    public string ObjectId { get; set; }

    public int? LocationId { get; set; }

    public int? ResellerId { get; set; }

    public int? ActorId { get; set; }

    public int? EffectiveActorId { get; set; }

    public int? EffectiveProductId { get; set; }

    public string GroupName { get; set; }

    public string PolicyName { get; set; }

    public string Controller { get; set; }

    public string Description { get; set; }

    public string Language { get; set; }

    public string Status { get; set; }

    public DateTime? CreatedDate { get; set; }

    public DateTime? ModifiedDate { get; set; }

    public bool MarkedToDelete { get; set; }

    public bool EnableColumnLock { get; set; }

    public bool Unlimited { get; set; }

    public bool UseSummaryCache { get; set; }

    public bool HasUnusedSummaryCache { get; set; }

    public bool EndUpdate { get; set; }

    /// <summary>True when the record is to be written back after the change.</summary>
    public bool PersistChanges { get; set; }

    public bool IsChanged { get; set; }

    public int UpdateCounter { get; set; }

    public string ErrorMessage { get; set; }

    public string[] ErrorCodes { get; set; }

    public int? EventId { get; set; }

    public string[] SecondaryIndexes { get; set; }

    public Dictionary<string, string> Properties { get; set; }

    public string ExtendedUserRepositoryCore { get; set; }

    public string Settings { get; set; }

    public string BotPolicies { get; set; }

    public string BotPromptPoliciesByFunctionName { get; set; }

    public string BotPromptPoliciesByFunctionNameGlobal { get; set; }

    public int[] AccessExpiryOffsets { get; set; }

    public int[] AccessPolicyOffsets { get; set; }

    public int ProductEligibilityPolicyOffset { get; set; }

    // Default values of settings no part gives a value for: each is the setting's plain default
    // (0, false or an empty string; day-of-week settings 0 = Sunday), used when nothing valid is stored.
    public const int AuthorizerPolicy_DocumentationRequestConfirmationLinkExpirationInHours_DefaultValue = 0;
    public const int AuthorizerPolicy_PAMRequestConfirmationLinkExpirationInHours_DefaultValue = 0;
    public const int AzureKeyVaultPolicy_ExpirationOfPasswordsListViewLinkInHours = 0;
    public const string DomainPolicy_ExternalDnsResolversDefaultValue = "";
    public const int DomainPolicy_ExternalDnsRetriesDefaultValue = 0;
    public const int DomainPolicy_ExternalDnsTimeoutMsDefaultValue = 0;
    public const int DomainPolicy_NewlyRegisteredDomainDaysDefaultValue = 0;
    public const int DomainPolicy_NumberOfDaysBetweenDomainRefreshDefaultValue = 0;
    public const bool DomainPolicy_PublicSuffixAutoSyncDefaultValue = false;
    public const bool DomainPolicy_PublicSuffixIncludePrivateDefaultValue = false;
    public const int DomainPolicy_WhoisDirectTcpTimeoutMsDefaultValue = 0;
    public const int DomainPolicy_WhoisQueryPortDefaultValue = 0;
    public const int DomainPolicy_WhoisQueryRetriesDefaultValue = 0;
    public const int DomainPolicy_WhoisQueryTimeoutMsDefaultValue = 0;
    public const int DomainPolicy_WidgetSettingsDomainsExpiringThresholdDefaultValue = 0;
    public const int ExchangePolicy_SendEmptyDistributionListsNotificationToCustomerAtDayOfWeek_DefaultValue = 0;
    public const int ExchangePolicy_SendEmptyDistributionListsNotificationToGroupMaangerAtDayOfWeek_DefaultValue = 0;
    public const int IpGeolocationPolicy_NumberOfDaysBetweenIpRefreshDefaultValue = 0;
    public const int PasswordManagerPolicy_GeneratePasswordDefaultLength = 0;
    public const string SecurityCompliancePolicy_AiCustomerPostureAnalysisPrompt_DefaultValue = "";
    public const string SecurityCompliancePolicy_AiGlobalPortfolioSummaryPrompt_DefaultValue = "";
    public const int SecurityCompliancePolicy_AzureConsentResendAfterDays_DefaultValue = 0;
    public const bool SecurityCompliancePolicy_BaselineStandardProtectionEnabled_DefaultValue = false;
    public const bool SecurityCompliancePolicy_BaselineUnifiedAuditLogEnabled_DefaultValue = false;
    public const int SecurityCompliancePolicy_SendReportToCustomerAtDayOfWeek_DefaultValue = 0;

    /// <summary>The key a bot ticket runbook's text is stored under: "BotPolicyTicketRunbook" followed by the runbook name.</summary>
    public static string BotPolicyTicketRunbook(string name) => "BotPolicyTicketRunbook" + name;

    /// <summary>The label stored for a ticket priority (key = the priority's name, e.g. "Priority1");
    /// the priority's name when none is stored.</summary>
    public string GetTicketPriority(ConnectWise.TicketPriority priority)
    {
        var label = this[priority.ToString()];
        return string.IsNullOrEmpty(label) ? priority.ToString() : label;
    }

    public bool WinServer { get; set; }

    public bool LinuxServer { get; set; }

    public bool MacOS { get; set; }

    public int RetentionBackups { get; set; }

    /// <summary>True once <see cref="Initialize"/> has run or pairs were set.</summary>
    public bool IsLoaded => SettingsArray != null;

    /// <summary>The pairs can always be changed.</summary>
    public bool IsReadOnly => false;

    /// <summary>Number of name/value pairs.</summary>
    public int Count => SettingsArray?.Length ?? 0;

    /// <summary>The setting names, in stored order.</summary>
    public ICollection<string> Keys => Pairs().Select(pair => pair.Key).ToList();

    /// <summary>The setting values, in stored order.</summary>
    public ICollection<string> Values => Pairs().Select(pair => pair.Value).ToList();

    /// <summary>Starts an empty set of pairs when none is held yet; pairs already held are kept.</summary>
    public void Initialize()
    {
        SettingsArray ??= Array.Empty<string[]>();
    }

    /// <summary>The pair at the position, in stored order.</summary>
    public KeyValuePair<string, string> Item(int index)
    {
        var pair = SettingsArray[index];
        return new KeyValuePair<string, string>(pair[0], pair.Length > 1 ? pair[1] : null);
    }

    /// <summary>True when a pair of that name (any case) is held.</summary>
    public bool Contains(string settingName)
    {
        return Pairs().Any(pair => string.Equals(pair.Key, settingName, StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>The value stored under the name, or the default when there is none.</summary>
    public string GetString(string settingName, string defaultValue = null)
    {
        return this[settingName] ?? defaultValue;
    }

    public void CopyTo(KeyValuePair<string, string>[] array, int arrayIndex)
    {
        foreach (var pair in Pairs())
            array[arrayIndex++] = pair;
    }

    /// <summary>Lets foreach walk the pairs; the class is not a collection type, so mappers and
    /// serializers keep treating it as an object.</summary>
    public IEnumerator<KeyValuePair<string, string>> GetEnumerator() => Pairs().GetEnumerator();

    private IEnumerable<KeyValuePair<string, string>> Pairs()
    {
        foreach (var pair in SettingsArray ?? Array.Empty<string[]>())
        {
            if (pair != null && pair.Length > 0)
                yield return new KeyValuePair<string, string>(pair[0], pair.Length > 1 ? pair[1] : null);
        }
    }

}
