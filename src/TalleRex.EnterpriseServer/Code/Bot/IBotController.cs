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

namespace TalleRex.EnterpriseServer.Code.Bot
{
    /// <summary>
    /// The Teams bot service that scheduling and other services message technicians through. It
    /// also answers the bot (esBotService): users, tickets, Defender triage, history, Teams app
    /// updates and messages. Its members that take Microsoft Online models of Providers.Base are in
    /// IBotController.MicrosoftOnline.cs.
    /// </summary>
    public partial interface IBotController
    {
        // CYNEDEXDocAuth

        UserPermissions GetUserPermissions(string email);

        // TelriVan/General

        Task<string> Test();
        Task<List<Dictionary<string, string>>> GetUserByEmail(string email);
        Task<UserReportModel> GetUserDetailedDataByEmail(string email);
        BotUserLite GetUserLiteByEmail(string email);
        BotUserByEmailLite GetUserByEmailLite(string email);
        BotUserLite GetUserDataLiteByAadId(string aadId);
        ServiceLevel GetUserServiceLevelByEmail(string email);
        DeviceUserInfo GetDeviceUser(Guid azureAdId, string username);
        bool IsUserVip(string email, string orgName, string companyIdentifier);
        DeviceInfo[] GetUserDevices(string email);
        List<BotUserLite> GetUsersInfoByUserIds(int[] userIds);
        string LookupEmailFromAadId(string aadId);
        string LookupEmailFromAccountName(string accountName);
        string LookupEmailFromAccountNameByOrg(int orgItemId, string accountName);
        Task<SyncAadUserToCynedexModel> SyncAadUserToCynedex(string email);
        Task<List<string>> FilterCheckedInMembers(List<string> members);
        List<CustomerOrganizationInfo> GetCustomersWithOrganizations();
        bool IsBotEnabledForTenant(Guid tenantId);
        Task<BotPolicyOptions> GetBotPolicyOptions();
        Task<McpServerPolicyOptions> GetMcpServerPolicyOptions(int organizationUserId);
        Task<McpServerPolicyOptions> GetMcpServerPolicyOptionsWithSecrets(int organizationUserId);
        Task<McpServerPolicyOptions> SaveMcpServerPolicyOptions(int userId, McpServerPolicyOptions options);
        bool IsAzureTicketSearchConfigured();
        CheckInTelriVanSettings GetCheckInTelriVanSettings(int userId);
        Task<List<RoutingRuleExt>> GetBoardRoutingSettings(int userId);
        Task<List<AgentModelSettingsExt>> GetAgentEndpoints(AgentModelType modelType);

        // TelriVan/Connectwise

        string GetConnectwiseMemberUsernameByEmail(string email);
        Task<IDictionary<string, int>> GetConnectwiseMembersOpenedTicketsCount(List<string> memberIds, int schedulingGroupId);
        Task<IDictionary<string, int>> GetTicketCountsForMembersByContactEmail(List<string> memberIds, string contactEmail);
        Task<IList<ConnectWiseApiTicket>> GetOpenedTicketsForMemberByContactEmail(string memberId, string contactEmail);
        ConnectWiseSystemMember GetSystemMemberByIdentifier(string identifier);
        int CreateTicket(string contactFirstName, string contactLastName, string contactEmail, string subject, string description);
        Task<byte[]> GetAllSeriveTicketTemplatesExcelReport();
        Task<byte[]> GetCompanyTeamsExcelReport();
        Task<bool> SetCompanyTeamsExcelReport(byte[] excelReport);
        List<string> GetTicketAllowedStatuses(int ticketId);
        Task UpdateTicketPriority(int ticketId, string newPriority, ConnectWiseApiTicketSeverity? newSeverity, ConnectWiseApiTicketImpact? newImpact);
        Task UpdateTicketSummary(int ticketId, string newSummary);
        Task<int> AddTimeEntry(string memberIdentifier, int ticketId, string workType, DateTimeOffset timeStart, DateTimeOffset timeEnd, string notes);
        Task DeleteTicketTask(int ticketId, int taskId);
        Task RemoveTicketTasks(int ticketId);
        Task UpdateTicketType(int ticketId, string newType, string newSubType, string newItem);
        Task UpdateTicketStatus(int ticketId, string newStatus);
        Task UpdateTicketOwner(int ticketId, string ownerIdentifier);
        Task UpdateTicketBoard(int ticketId, int boardId);
        void UpdateTicketContactToCompanyDefault(int ticketId, string companyIdentifier);
        void UpdateTicketContact(int ticketId, string contactEmail);
        Task<string> GetCompanyByDomain(string domain);
        Task UpdateTicketCompany(int ticketId, string companyIdentifier);
        Task UpdateTicketBudget(int ticketId, double budgetHours);
        void AddTicketInternalNote(int ticketId, string internalNote);
        void AddTicketDiscussionNote(int ticketId, string discussionNote);
        void AddTicketDiscussionNoteAndEmailContact(int ticketId, string discussionNote);
        Task<IEnumerable<ConnectWiseApiTicketAuditEntry>> GetTicketAuditTrail(int ticketId);
        void AddResolutionNote(int ticketId, string noteText);
        int AddTicketTask(int ticketId, string text);
        Task CreateParentChildRelationship(int parentTicketId, int childTicketId);
        Task MergeTickets(int primaryTicketId, int secondaryTicketId);
        Task<int> AddTicketOpportunity(int ticketId, string text, string status, string stage, string type);
        Task<List<string>> GetOpportunityTypes();
        List<BoardTypeHierarchy> GetTicketTypes();
        ConnectWiseApiBoardStatusInfo GetTicketStatus(int ticketId);
        ConnectWiseApiBoardStatusInfo GetStatus(int statusId, int boardId);
        Task<List<ConnectWiseApiTemplate>> GetTicketTemplates(string boardName, string companyIdentifier);
        Task<ConnectWiseTicketDashboardData> GetTicketDashboardData();
        List<IpGeoData> GetIpsData(int itemId, List<string> externalIps);
        Task AddScheduleToTicket(int ticketId, string contactEmail, string resourceName);
        Task AddScheduleToTicketByMemberIdentifier(int ticketId, string memberIdentifier, string resourceName, DateTimeOffset startDate, DateTimeOffset endDate);
        Task<IEnumerable<CwScheduleEntry>> GetNextFreeScheduleIntervals(string userIdentidfier, int bufferTimeBetweenAppointments, int sizeOfAppointmentSlots, int maxDaysToSchedule, int count, int maxAppointmentsPerDayPercent, int blockLengthMinutes);
        ConnectWiseApiCompany GetConnectWiseCompany(string companyIdentidfier);
        List<ConnectWiseCompanyReference> GetConnectWiseCompanies();
        Task<CwScheduleEntry> GetNextFreeSchedule(string userIdentidfier);
        Task<List<ConnectWiseScheduleEntry>> GetTicketScheduleEntries(int ticketId);
        Task DeleteResourceFromTicket(int scheduleEntryId);
        Task<List<ConnectWiseScheduleEntry>> RemoveUpcomingTicketSchedules(int ticketId);
        Task<SchedulingInvitation> TriggerAutoSchedulingForTicket(int userId, int ticketId, bool useSkillsetOverride, bool scheduleExecute);

        // TelriVan/DefenderTriage

        DefenderIncident GetDefenderIncident(int itemId, string incidentId);
        DefenderIncidentPage ListMicrosoftDefenderIncidents(int itemId, string status, string severity, string assignedTo, string classification, DateTime? createdAfter, DateTime? createdBefore, DateTime? updatedAfter, string cursor, int? top);
        DefenderAlertPage ListMicrosoftDefenderAlerts(int itemId, string incidentId, string status, string severity, string serviceSource, string classification, DateTime? createdAfter, DateTime? createdBefore, string cursor, int? top);
        DefenderAlert GetMicrosoftDefenderAlert(int itemId, string alertId);
        string ExecuteDefenderHuntingQuery(int itemId, string query);
        DefenderHuntingSchema GetDefenderHuntingSchema(int itemId, string table);
        DefenderInvestigationPage ListDefenderInvestigations(int itemId, string state, string machineId, string triggeringAlertId, DateTime? startedAfter, DateTime? startedBefore, string cursor, int? top);
        DefenderInvestigation GetDefenderInvestigation(int itemId, string investigationId);
        DefenderRemediationActivityPage ListDefenderRemediationActivities(int itemId, string status, DateTime? createdAfter, DateTime? createdBefore, string cursor, int? top);
        DefenderIndicatorPage ListDefenderIndicators(int itemId, string indicatorType, string indicatorValue, string action, string severity, string title, DateTime? createdAfter, DateTime? createdBefore, string cursor, int? top);
        DefenderFileInfo GetDefenderFileInfo(int itemId, string hash, int? lookBackHours);
        DefenderIpStatistics GetDefenderIpStatistics(int itemId, string ipAddress, int? lookBackHours);
        DefenderMachinesByIp FindDefenderMachinesByIp(int itemId, string ipAddress, DateTime timestampUtc);
        List<DefenderMachine> FindDefenderMachines(int itemId, string machine);

        // TelriVan/Auth

        JwtTokenResponse IssueJwtTokenForLinkedPeerUser(int accountId);
        JwtTokenResponse IssueJwtTokenForBotAdminOrgUser(int accountId);

        // TelriVan/Incidents

        void MarkUsersRiskyFromIncident(int orgItemId, string[] userEmails, int cwTicketId, string priorityName);

        // TelriVan/Admin

        Task<ConversationHistoryResultPaged> GetBotHistoryPaged(int itemId, string aadObjectId, int pageNumber, int pageSize, DateTime? startDate, DateTime? endDate, string searchQuery);
        Task<byte[]> GetBotHistoryExcelData(int itemId, string aadObjectId, DateTime? startDate, DateTime? endDate, string searchQuery);
        Task<ConversationHistoryItemDetails> GetBotHistoryDetails(int itemId, int logId);
        string UploadUserLogsInBackground(int ticketId, string email);
        Task UploadThreadHuntingQueryData(int ticketId, ThreadHuntingQueryExcelData data);
        UserLogs GetUploadedUserLogs(string taskId);

        // TelriVan/BotUpdate

        TeamsAppInstallationStatus GetBotInstalledVersionInfo(int itemId);
        Task AddTeamsAppForOrganizationUsers(int itemId);
        Task AddOrUpdateTeamsAppConsentForOrganizationUsers(int itemId);
        bool UpdateBotUserAdminRole(int itemId, int accountId, bool isAdmin, bool isBotDebugEnabled);

        // TelriVan/SendMessage

        Task SendTeamsMessage(int userId, string tenantId, string aadUserId, string message, bool saveToHistory, bool allowEmojiReaction, TelriVanMessageType messageType, Dictionary<string, string> metadata);
        Task SendTeamsMessagesBatchAsync(int userId, string tenantId, List<string> aadUsersIds, string message, bool saveToHistory, bool allowEmojiReaction, TelriVanMessageType messageType, Dictionary<string, string> metadata);

        // TelriVan/UnmanagedDevice

        Task<ManagedDeviceInfo> GetManagedDevice(string deviceName);
        Task<DeviceInfo> GetDeviceByManagedDeviceId(Guid deviceId);
        Task<ManagedDeviceInfo> GetManagedDeviceByOrg(int orgItemId, string deviceName);
        Task<DeviceInfo> GetDeviceByManagedDeviceIdForOrg(Guid deviceId, int orgItemId);

        // TelriVan/RDS

        List<RdsUserSession> GetRdsUserSessions(int? collectionId, int? itemId);
        void LogOffRdsUser(int itemId, string unifiedSessionId, string hostServer, int? serverId, int? azureServiceId);
        List<RdsCollection> GetAccessibleRdsCollections(int accountId);

        // AIFLaggedNote

        List<AIFlaggedNote> GetAIFlaggedNotesByCustomerId(int customerId);

        // Helpers

        int? GetCustomerIdByCompanyName(string companyName);
        List<ConnectWiseCompanyCustomer> GetCustomersByConnectWiseCompany(string companyIdentifier, string companyName);
    }
}
