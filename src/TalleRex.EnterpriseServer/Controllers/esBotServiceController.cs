using System.Collections.Generic;
using TalleRex.EnterpriseServer.Base.AgentModel;
using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Base.Bot;
using TalleRex.EnterpriseServer.Base.Bot.CynedexAuth;
using TalleRex.EnterpriseServer.Base.Bot.Policy;
using TalleRex.EnterpriseServer.Base.ConnectWise;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api.TypeHierarchy;
using TalleRex.EnterpriseServer.Base.DnsServers;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.DefenderTriage;
using TalleRex.EnterpriseServer.Base.SchedulingGroups;
using TalleRex.EnterpriseServer.Base.SchedulingInvitations;
using TalleRex.EnterpriseServer.Base.TicketBoardRouting;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.EnterpriseServer.Code.Bot;
using TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;
using TalleRex.EnterpriseServer.Code.ConnectWise.Services.AzureImport.SocIntake;
using TalleRex.EnterpriseServer.Code.DnsServers.External;
using TalleRex.EnterpriseServer.Code.DocumentIndexing.Interfaces;
using TalleRex.EnterpriseServer.Code.ExchangeServer;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Code.RemoteDesktopServices;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.EnterpriseServer.Code.WindowsAgent;
using TalleRex.EnterpriseServer.Code.WindowsAgent.Diagnostics;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esBotService: holds the services that esBotService hands it (in its order) and
/// passes each call on, with the arguments as given: document indexing to the indexing service,
/// ticket index refreshes to the ticket vectorize service, domain DNS and mail checks to the DNS
/// services, SOC hand-over to the SOC intake, device diagnostics to the diagnostics service, and the
/// rest (users, tickets, Defender triage, history, Teams app and messages) to the bot service.
/// Its Microsoft Online reads are in esBotServiceController.MicrosoftOnline.cs.
/// </summary>
public partial class esBotServiceController
{
    private readonly IBotController _botController;
    private readonly IDocumentIndexingController _documentIndexingController;
    private readonly IConnectWiseController _connectWiseController;
    private readonly IExchangeServerController _exchangeServerController;
    private readonly ITicketVectorizeService _ticketVectorizeService;
    private readonly IMicrosoftOnlineServicesController _microsoftOnlineServicesController;
    private readonly IWindowsAgentController _agentController;
    private readonly IRemoteDesktopServicesController _rdsController;
    private readonly IExternalDnsResolver _externalDnsResolver;
    private readonly IDomainMailAuthService _domainMailAuthService;
    private readonly IEmailRoutingProfileService _emailRoutingProfileService;
    private readonly IDomainRegistrationService _domainRegistrationService;
    private readonly IOrganizationDnsRecordSetService _organizationDnsRecordSetService;
    private readonly IAzureIndexConnector _azureIndexConnector;
    private readonly ISocEmailTicketIntakeService _socEmailTicketIntake;
    private readonly ITicketDeviceDiagnosticsService _ticketDeviceDiagnostics;
    private readonly ITaskManager _taskManager;

    public esBotServiceController(IBotController botController, IDocumentIndexingController documentIndexingController, IConnectWiseController connectWiseController, IExchangeServerController exchangeServerController, ITicketVectorizeService ticketVectorizeService, IMicrosoftOnlineServicesController microsoftOnlineServicesController, IWindowsAgentController agentController, IRemoteDesktopServicesController rdsController, IExternalDnsResolver externalDnsResolver, IDomainMailAuthService domainMailAuthService, IEmailRoutingProfileService emailRoutingProfileService, IDomainRegistrationService domainRegistrationService, IOrganizationDnsRecordSetService organizationDnsRecordSetService, IAzureIndexConnector azureIndexConnector, ISocEmailTicketIntakeService socEmailTicketIntake, ITicketDeviceDiagnosticsService ticketDeviceDiagnostics, ITaskManager taskManager)
    {
        _botController = botController;
        _documentIndexingController = documentIndexingController;
        _connectWiseController = connectWiseController;
        _exchangeServerController = exchangeServerController;
        _ticketVectorizeService = ticketVectorizeService;
        _microsoftOnlineServicesController = microsoftOnlineServicesController;
        _agentController = agentController;
        _rdsController = rdsController;
        _externalDnsResolver = externalDnsResolver;
        _domainMailAuthService = domainMailAuthService;
        _emailRoutingProfileService = emailRoutingProfileService;
        _domainRegistrationService = domainRegistrationService;
        _organizationDnsRecordSetService = organizationDnsRecordSetService;
        _azureIndexConnector = azureIndexConnector;
        _socEmailTicketIntake = socEmailTicketIntake;
        _ticketDeviceDiagnostics = ticketDeviceDiagnostics;
        _taskManager = taskManager;
    }

    // CYNEDEXDocAuth

    public UserPermissions GetUserPermissions(string email) => _botController.GetUserPermissions(email);

    // TelriVan/General

    public Task<string> Test() => _botController.Test();
    public Task<List<Dictionary<string, string>>> GetUserByEmail(string email) => _botController.GetUserByEmail(email);
    public Task<UserReportModel> GetUserDetailedDataByEmail(string email) => _botController.GetUserDetailedDataByEmail(email);
    public BotUserLite GetUserLiteByEmail(string email) => _botController.GetUserLiteByEmail(email);
    public BotUserByEmailLite GetUserByEmailLite(string email) => _botController.GetUserByEmailLite(email);
    public BotUserLite GetUserDataLiteByAadId(string aadId) => _botController.GetUserDataLiteByAadId(aadId);
    public ServiceLevel GetUserServiceLevelByEmail(string email) => _botController.GetUserServiceLevelByEmail(email);
    public DeviceUserInfo GetDeviceUser(Guid azureAdId, string username) => _botController.GetDeviceUser(azureAdId, username);
    public bool IsUserVip(string email, string orgName, string companyIdentifier) => _botController.IsUserVip(email, orgName, companyIdentifier);
    public DeviceInfo[] GetUserDevices(string email) => _botController.GetUserDevices(email);
    public List<BotUserLite> GetUsersInfoByUserIds(int[] userIds) => _botController.GetUsersInfoByUserIds(userIds);
    public string LookupEmailFromAadId(string aadId) => _botController.LookupEmailFromAadId(aadId);
    public string LookupEmailFromAccountName(string accountName) => _botController.LookupEmailFromAccountName(accountName);
    public string LookupEmailFromAccountNameByOrg(int orgItemId, string accountName) => _botController.LookupEmailFromAccountNameByOrg(orgItemId, accountName);
    public Task<SyncAadUserToCynedexModel> SyncAadUserToCynedex(string email) => _botController.SyncAadUserToCynedex(email);
    public Task<List<string>> FilterCheckedInMembers(List<string> members) => _botController.FilterCheckedInMembers(members);
    public List<CustomerOrganizationInfo> GetCustomersWithOrganizations() => _botController.GetCustomersWithOrganizations();
    public bool IsBotEnabledForTenant(Guid tenantId) => _botController.IsBotEnabledForTenant(tenantId);
    public Task<BotPolicyOptions> GetBotPolicyOptions() => _botController.GetBotPolicyOptions();
    public Task<McpServerPolicyOptions> GetMcpServerPolicyOptions(int organizationUserId) => _botController.GetMcpServerPolicyOptions(organizationUserId);
    public Task<McpServerPolicyOptions> GetMcpServerPolicyOptionsWithSecrets(int organizationUserId) => _botController.GetMcpServerPolicyOptionsWithSecrets(organizationUserId);
    public Task<McpServerPolicyOptions> SaveMcpServerPolicyOptions(int userId, McpServerPolicyOptions options) => _botController.SaveMcpServerPolicyOptions(userId, options);
    public bool IsAzureTicketSearchConfigured() => _botController.IsAzureTicketSearchConfigured();
    public CheckInTelriVanSettings GetCheckInTelriVanSettings(int userId) => _botController.GetCheckInTelriVanSettings(userId);
    public Task<List<RoutingRuleExt>> GetBoardRoutingSettings(int userId) => _botController.GetBoardRoutingSettings(userId);
    public Task<List<AgentModelSettingsExt>> GetAgentEndpoints(AgentModelType modelType) => _botController.GetAgentEndpoints(modelType);
    public bool IsDocumentIndexingConfigured() => _documentIndexingController.IsDocumentIndexingConfigured();

    // TelriVan/Connectwise

    public string GetConnectwiseMemberUsernameByEmail(string email) => _botController.GetConnectwiseMemberUsernameByEmail(email);
    public Task<IDictionary<string, int>> GetConnectwiseMembersOpenedTicketsCount(List<string> memberIds, int schedulingGroupId) => _botController.GetConnectwiseMembersOpenedTicketsCount(memberIds, schedulingGroupId);
    public Task<IDictionary<string, int>> GetTicketCountsForMembersByContactEmail(List<string> memberIds, string contactEmail) => _botController.GetTicketCountsForMembersByContactEmail(memberIds, contactEmail);
    public Task<IList<ConnectWiseApiTicket>> GetOpenedTicketsForMemberByContactEmail(string memberId, string contactEmail) => _botController.GetOpenedTicketsForMemberByContactEmail(memberId, contactEmail);
    public ConnectWiseSystemMember GetSystemMemberByIdentifier(string identifier) => _botController.GetSystemMemberByIdentifier(identifier);
    public int CreateTicket(string contactFirstName, string contactLastName, string contactEmail, string subject, string description) => _botController.CreateTicket(contactFirstName, contactLastName, contactEmail, subject, description);
    public Task<byte[]> GetAllSeriveTicketTemplatesExcelReport() => _botController.GetAllSeriveTicketTemplatesExcelReport();
    public Task<byte[]> GetCompanyTeamsExcelReport() => _botController.GetCompanyTeamsExcelReport();
    public Task<bool> SetCompanyTeamsExcelReport(byte[] excelReport) => _botController.SetCompanyTeamsExcelReport(excelReport);
    public List<string> GetTicketAllowedStatuses(int ticketId) => _botController.GetTicketAllowedStatuses(ticketId);
    public Task UpdateTicketPriority(int ticketId, string newPriority, ConnectWiseApiTicketSeverity? newSeverity, ConnectWiseApiTicketImpact? newImpact) => _botController.UpdateTicketPriority(ticketId, newPriority, newSeverity, newImpact);
    public Task UpdateTicketSummary(int ticketId, string newSummary) => _botController.UpdateTicketSummary(ticketId, newSummary);
    public Task<int> AddTimeEntry(string memberIdentifier, int ticketId, string workType, DateTimeOffset timeStart, DateTimeOffset timeEnd, string notes) => _botController.AddTimeEntry(memberIdentifier, ticketId, workType, timeStart, timeEnd, notes);
    public Task DeleteTicketTask(int ticketId, int taskId) => _botController.DeleteTicketTask(ticketId, taskId);
    public Task RemoveTicketTasks(int ticketId) => _botController.RemoveTicketTasks(ticketId);
    public Task UpdateTicketType(int ticketId, string newType, string newSubType, string newItem) => _botController.UpdateTicketType(ticketId, newType, newSubType, newItem);
    public Task UpdateTicketStatus(int ticketId, string newStatus) => _botController.UpdateTicketStatus(ticketId, newStatus);
    public Task UpdateTicketOwner(int ticketId, string ownerIdentifier) => _botController.UpdateTicketOwner(ticketId, ownerIdentifier);
    public Task UpdateTicketBoard(int ticketId, int boardId) => _botController.UpdateTicketBoard(ticketId, boardId);
    public void UpdateTicketContactToCompanyDefault(int ticketId, string companyIdentifier) => _botController.UpdateTicketContactToCompanyDefault(ticketId, companyIdentifier);
    public void UpdateTicketContact(int ticketId, string contactEmail) => _botController.UpdateTicketContact(ticketId, contactEmail);
    public Task<string> GetCompanyByDomain(string domain) => _botController.GetCompanyByDomain(domain);
    public Task UpdateTicketCompany(int ticketId, string companyIdentifier) => _botController.UpdateTicketCompany(ticketId, companyIdentifier);
    public Task UpdateTicketBudget(int ticketId, double budgetHours) => _botController.UpdateTicketBudget(ticketId, budgetHours);
    public void AddTicketInternalNote(int ticketId, string internalNote) => _botController.AddTicketInternalNote(ticketId, internalNote);
    public void AddTicketDiscussionNote(int ticketId, string discussionNote) => _botController.AddTicketDiscussionNote(ticketId, discussionNote);
    public void AddTicketDiscussionNoteAndEmailContact(int ticketId, string discussionNote) => _botController.AddTicketDiscussionNoteAndEmailContact(ticketId, discussionNote);
    public Task<IEnumerable<ConnectWiseApiTicketAuditEntry>> GetTicketAuditTrail(int ticketId) => _botController.GetTicketAuditTrail(ticketId);
    public void AddResolutionNote(int ticketId, string noteText) => _botController.AddResolutionNote(ticketId, noteText);
    public int AddTicketTask(int ticketId, string text) => _botController.AddTicketTask(ticketId, text);
    public Task CreateParentChildRelationship(int parentTicketId, int childTicketId) => _botController.CreateParentChildRelationship(parentTicketId, childTicketId);
    public Task MergeTickets(int primaryTicketId, int secondaryTicketId) => _botController.MergeTickets(primaryTicketId, secondaryTicketId);
    public Task<int> AddTicketOpportunity(int ticketId, string text, string status, string stage, string type) => _botController.AddTicketOpportunity(ticketId, text, status, stage, type);
    public Task<List<string>> GetOpportunityTypes() => _botController.GetOpportunityTypes();
    public List<BoardTypeHierarchy> GetTicketTypes() => _botController.GetTicketTypes();
    public ConnectWiseApiBoardStatusInfo GetTicketStatus(int ticketId) => _botController.GetTicketStatus(ticketId);
    public ConnectWiseApiBoardStatusInfo GetStatus(int statusId, int boardId) => _botController.GetStatus(statusId, boardId);
    public Task ReVectorizeTicket(string ticketId) => _ticketVectorizeService.ReVectorizeTicket(ticketId);
    public Task<List<ConnectWiseApiTemplate>> GetTicketTemplates(string boardName, string companyIdentifier) => _botController.GetTicketTemplates(boardName, companyIdentifier);
    public Task RefreshTicketInIndex(int ticketId) => _ticketVectorizeService.RefreshTicketInIndex(ticketId);
    public Task UpdateTicketTemplateNameInIndex(string ticketId, string planTemplateName) => _ticketVectorizeService.UpdateTicketTemplateNameInIndex(ticketId, planTemplateName);
    public Task<ConnectWiseTicketDashboardData> GetTicketDashboardData() => _botController.GetTicketDashboardData();
    public List<IpGeoData> GetIpsData(int itemId, List<string> externalIps) => _botController.GetIpsData(itemId, externalIps);
    public Task AddScheduleToTicket(int ticketId, string contactEmail, string resourceName) => _botController.AddScheduleToTicket(ticketId, contactEmail, resourceName);
    public Task AddScheduleToTicketByMemberIdentifier(int ticketId, string memberIdentifier, string resourceName, DateTimeOffset startDate, DateTimeOffset endDate) => _botController.AddScheduleToTicketByMemberIdentifier(ticketId, memberIdentifier, resourceName, startDate, endDate);
    public Task<IEnumerable<CwScheduleEntry>> GetNextFreeScheduleIntervals(string userIdentidfier, int bufferTimeBetweenAppointments, int sizeOfAppointmentSlots, int maxDaysToSchedule, int count, int maxAppointmentsPerDayPercent, int blockLengthMinutes) => _botController.GetNextFreeScheduleIntervals(userIdentidfier, bufferTimeBetweenAppointments, sizeOfAppointmentSlots, maxDaysToSchedule, count, maxAppointmentsPerDayPercent, blockLengthMinutes);
    public ConnectWiseApiCompany GetConnectWiseCompany(string companyIdentidfier) => _botController.GetConnectWiseCompany(companyIdentidfier);
    public List<ConnectWiseCompanyReference> GetConnectWiseCompanies() => _botController.GetConnectWiseCompanies();
    public Task<CwScheduleEntry> GetNextFreeSchedule(string userIdentidfier) => _botController.GetNextFreeSchedule(userIdentidfier);
    public Task<List<ConnectWiseScheduleEntry>> GetTicketScheduleEntries(int ticketId) => _botController.GetTicketScheduleEntries(ticketId);
    public Task DeleteResourceFromTicket(int scheduleEntryId) => _botController.DeleteResourceFromTicket(scheduleEntryId);
    public Task<List<ConnectWiseScheduleEntry>> RemoveUpcomingTicketSchedules(int ticketId) => _botController.RemoveUpcomingTicketSchedules(ticketId);
    public Task<SchedulingInvitation> TriggerAutoSchedulingForTicket(int userId, int ticketId, bool useSkillsetOverride, bool scheduleExecute) => _botController.TriggerAutoSchedulingForTicket(userId, ticketId, useSkillsetOverride, scheduleExecute);

    // TelriVan/DefenderTriage

    public DefenderIncident GetDefenderIncident(int itemId, string incidentId) => _botController.GetDefenderIncident(itemId, incidentId);
    public DefenderIncidentPage ListMicrosoftDefenderIncidents(int itemId, string status, string severity, string assignedTo, string classification, DateTime? createdAfter, DateTime? createdBefore, DateTime? updatedAfter, string cursor, int? top) => _botController.ListMicrosoftDefenderIncidents(itemId, status, severity, assignedTo, classification, createdAfter, createdBefore, updatedAfter, cursor, top);
    public DefenderAlertPage ListMicrosoftDefenderAlerts(int itemId, string incidentId, string status, string severity, string serviceSource, string classification, DateTime? createdAfter, DateTime? createdBefore, string cursor, int? top) => _botController.ListMicrosoftDefenderAlerts(itemId, incidentId, status, severity, serviceSource, classification, createdAfter, createdBefore, cursor, top);
    public DefenderAlert GetMicrosoftDefenderAlert(int itemId, string alertId) => _botController.GetMicrosoftDefenderAlert(itemId, alertId);
    public string ExecuteDefenderHuntingQuery(int itemId, string query) => _botController.ExecuteDefenderHuntingQuery(itemId, query);
    public DefenderHuntingSchema GetDefenderHuntingSchema(int itemId, string table) => _botController.GetDefenderHuntingSchema(itemId, table);
    public DefenderInvestigationPage ListDefenderInvestigations(int itemId, string state, string machineId, string triggeringAlertId, DateTime? startedAfter, DateTime? startedBefore, string cursor, int? top) => _botController.ListDefenderInvestigations(itemId, state, machineId, triggeringAlertId, startedAfter, startedBefore, cursor, top);
    public DefenderInvestigation GetDefenderInvestigation(int itemId, string investigationId) => _botController.GetDefenderInvestigation(itemId, investigationId);
    public DefenderRemediationActivityPage ListDefenderRemediationActivities(int itemId, string status, DateTime? createdAfter, DateTime? createdBefore, string cursor, int? top) => _botController.ListDefenderRemediationActivities(itemId, status, createdAfter, createdBefore, cursor, top);
    public DefenderIndicatorPage ListDefenderIndicators(int itemId, string indicatorType, string indicatorValue, string action, string severity, string title, DateTime? createdAfter, DateTime? createdBefore, string cursor, int? top) => _botController.ListDefenderIndicators(itemId, indicatorType, indicatorValue, action, severity, title, createdAfter, createdBefore, cursor, top);
    public DefenderFileInfo GetDefenderFileInfo(int itemId, string hash, int? lookBackHours) => _botController.GetDefenderFileInfo(itemId, hash, lookBackHours);
    public DefenderIpStatistics GetDefenderIpStatistics(int itemId, string ipAddress, int? lookBackHours) => _botController.GetDefenderIpStatistics(itemId, ipAddress, lookBackHours);
    public DefenderMachinesByIp FindDefenderMachinesByIp(int itemId, string ipAddress, DateTime timestampUtc) => _botController.FindDefenderMachinesByIp(itemId, ipAddress, timestampUtc);
    public List<DefenderMachine> FindDefenderMachines(int itemId, string machine) => _botController.FindDefenderMachines(itemId, machine);

    // TelriVan/Auth

    public JwtTokenResponse IssueJwtTokenForLinkedPeerUser(int accountId) => _botController.IssueJwtTokenForLinkedPeerUser(accountId);
    public JwtTokenResponse IssueJwtTokenForBotAdminOrgUser(int accountId) => _botController.IssueJwtTokenForBotAdminOrgUser(accountId);

    // TelriVan/Incidents

    public void MarkUsersRiskyFromIncident(int orgItemId, string[] userEmails, int cwTicketId, string priorityName) => _botController.MarkUsersRiskyFromIncident(orgItemId, userEmails, cwTicketId, priorityName);

    // TelriVan/Admin

    public Task<ConversationHistoryResultPaged> GetBotHistoryPaged(int itemId, string aadObjectId, int pageNumber, int pageSize, DateTime? startDate, DateTime? endDate, string searchQuery) => _botController.GetBotHistoryPaged(itemId, aadObjectId, pageNumber, pageSize, startDate, endDate, searchQuery);
    public Task<byte[]> GetBotHistoryExcelData(int itemId, string aadObjectId, DateTime? startDate, DateTime? endDate, string searchQuery) => _botController.GetBotHistoryExcelData(itemId, aadObjectId, startDate, endDate, searchQuery);
    public Task<ConversationHistoryItemDetails> GetBotHistoryDetails(int itemId, int logId) => _botController.GetBotHistoryDetails(itemId, logId);
    public string UploadUserLogsInBackground(int ticketId, string email) => _botController.UploadUserLogsInBackground(ticketId, email);
    public Task UploadThreadHuntingQueryData(int ticketId, ThreadHuntingQueryExcelData data) => _botController.UploadThreadHuntingQueryData(ticketId, data);
    public UserLogs GetUploadedUserLogs(string taskId) => _botController.GetUploadedUserLogs(taskId);

    // TelriVan/BotUpdate

    public TeamsAppInstallationStatus GetBotInstalledVersionInfo(int itemId) => _botController.GetBotInstalledVersionInfo(itemId);
    public Task AddTeamsAppForOrganizationUsers(int itemId) => _botController.AddTeamsAppForOrganizationUsers(itemId);
    public Task AddOrUpdateTeamsAppConsentForOrganizationUsers(int itemId) => _botController.AddOrUpdateTeamsAppConsentForOrganizationUsers(itemId);
    public bool UpdateBotUserAdminRole(int itemId, int accountId, bool isAdmin, bool isBotDebugEnabled) => _botController.UpdateBotUserAdminRole(itemId, accountId, isAdmin, isBotDebugEnabled);

    // TelriVan/SendMessage

    public Task SendTeamsMessage(int userId, string tenantId, string aadUserId, string message, bool saveToHistory, bool allowEmojiReaction, TelriVanMessageType messageType, Dictionary<string, string> metadata) => _botController.SendTeamsMessage(userId, tenantId, aadUserId, message, saveToHistory, allowEmojiReaction, messageType, metadata);
    public Task SendTeamsMessagesBatchAsync(int userId, string tenantId, List<string> aadUsersIds, string message, bool saveToHistory, bool allowEmojiReaction, TelriVanMessageType messageType, Dictionary<string, string> metadata) => _botController.SendTeamsMessagesBatchAsync(userId, tenantId, aadUsersIds, message, saveToHistory, allowEmojiReaction, messageType, metadata);

    // TelriVan/UnmanagedDevice

    public Task<ManagedDeviceInfo> GetManagedDevice(string deviceName) => _botController.GetManagedDevice(deviceName);
    public Task<DeviceInfo> GetDeviceByManagedDeviceId(Guid deviceId) => _botController.GetDeviceByManagedDeviceId(deviceId);
    public Task<ManagedDeviceInfo> GetManagedDeviceByOrg(int orgItemId, string deviceName) => _botController.GetManagedDeviceByOrg(orgItemId, deviceName);
    public Task<DeviceInfo> GetDeviceByManagedDeviceIdForOrg(Guid deviceId, int orgItemId) => _botController.GetDeviceByManagedDeviceIdForOrg(deviceId, orgItemId);

    // TelriVan/RDS

    public List<RdsUserSession> GetRdsUserSessions(int? collectionId, int? itemId) => _botController.GetRdsUserSessions(collectionId, itemId);
    public void LogOffRdsUser(int itemId, string unifiedSessionId, string hostServer, int? serverId, int? azureServiceId) => _botController.LogOffRdsUser(itemId, unifiedSessionId, hostServer, serverId, azureServiceId);
    public List<RdsCollection> GetAccessibleRdsCollections(int accountId) => _botController.GetAccessibleRdsCollections(accountId);

    // AIFLaggedNote

    public List<AIFlaggedNote> GetAIFlaggedNotesByCustomerId(int customerId) => _botController.GetAIFlaggedNotesByCustomerId(customerId);

    // Helpers

    public int? GetCustomerIdByCompanyName(string companyName) => _botController.GetCustomerIdByCompanyName(companyName);
    public List<ConnectWiseCompanyCustomer> GetCustomersByConnectWiseCompany(string companyIdentifier, string companyName) => _botController.GetCustomersByConnectWiseCompany(companyIdentifier, companyName);

    // DomainDNS

    public Task<ExternalDnsLookupResult> LookupDnsRecords(int itemId, string name, DnsRecordType recordType) => _externalDnsResolver.LookupDnsRecords(itemId, name, recordType);
    public Task<DnssecStatusResult> GetDnssecStatus(int itemId, string domain) => _externalDnsResolver.GetDnssecStatus(itemId, domain);
    public Task<DomainMailAuthResult> GetDomainMailAuth(int itemId, string domain, string dkimSelector, string senderIp) => _domainMailAuthService.GetDomainMailAuth(itemId, domain, dkimSelector, senderIp);
    public Task<SpfCheckResult> CheckSpfResult(int itemId, string domain, string senderIp) => _domainMailAuthService.CheckSpfResult(itemId, domain, senderIp);
    public Task<DmarcAlignmentResult> CheckDmarcAlignment(int itemId, string headerFrom, string mailFrom, string dkimDomain, string spfResult, string dkimResult) => _domainMailAuthService.CheckDmarcAlignment(itemId, headerFrom, mailFrom, dkimDomain, spfResult, dkimResult);
    public Task<EmailRoutingProfile> GetEmailRoutingProfile(int itemId, string domain) => _emailRoutingProfileService.GetEmailRoutingProfile(itemId, domain);
    public Task<DomainRegistrationResult> GetDomainAge(int itemId, string domain) => _domainRegistrationService.GetDomainAge(itemId, domain);
    public ExternalDnsLookupResult GetOrganizationDnsRecordSet(int itemId, string recordName, DnsRecordType recordType) => _organizationDnsRecordSetService.GetOrganizationDnsRecordSet(itemId, recordName, recordType);
    public Task<DomainEmailSecurityFindings> GetDomainEmailSecurityFindings(int itemId, string domain) => _domainMailAuthService.GetDomainEmailSecurityFindings(itemId, domain);
    public Task<LookalikeDomainResult> CheckLookalikeDomain(int itemId, string domain) => _domainRegistrationService.CheckLookalikeDomain(itemId, domain);

    // SOC

    public Task<string> SendTicketToSocProcessor(int ticketId) => _socEmailTicketIntake.SendTicketToSocProcessor(ticketId);

    // DeviceDiagnostics

    public Task<TicketDeviceDiagnosticsResult> RequestTicketDeviceDiagnostics(int ticketId, TicketDiagnosticsLevel level, string requestedBy) => _ticketDeviceDiagnostics.RequestTicketDeviceDiagnostics(ticketId, level, requestedBy);
}
