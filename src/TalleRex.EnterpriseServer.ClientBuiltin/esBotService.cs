/*
 * Exposes the bot service's operations as Task-returning methods, and each one forwards its
 * arguments to a single esBotServiceController that the constructor builds from the injected
 * dependencies. Arguments go to the controller unchanged, and results come back with at most a
 * change of shape: some sequences are copied into arrays with ToArray, and some array arguments
 * are turned into lists first. Some calls are awaited directly, while others are wrapped in
 * Task.Run, which runs the controller call on a thread-pool thread. No method adds validation,
 * caching or error handling of its own, so exceptions from the controller reach the caller through
 * the await.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer;
using TalleRex.EnterpriseServer.Base.Bot;
using TalleRex.EnterpriseServer.Base.Bot.Policy;
using TalleRex.EnterpriseServer.Base.Bot.CynedexAuth;
using TalleRex.EnterpriseServer.Base.AgentModel;
using TalleRex.EnterpriseServer.Base.ConnectWise;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api.TypeHierarchy;
using TalleRex.EnterpriseServer.Base.SchedulingGroups;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;
using TalleRex.EnterpriseServer.Base.SchedulingInvitations;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.DefenderTriage;
using TalleRex.EnterpriseServer.Base.TicketBoardRouting;
using TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.DNS;
using TalleRex.EnterpriseServer.Base.DnsServers;
using TalleRex.EnterpriseServer.Base.Auth;
using TalleRex.EnterpriseServer.Code.Bot;
using TalleRex.EnterpriseServer.Code.DocumentIndexing.Interfaces;
using TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;
using TalleRex.EnterpriseServer.Code.ExchangeServer;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Code.WindowsAgent;
using TalleRex.EnterpriseServer.Code.WindowsAgent.Diagnostics;
using TalleRex.EnterpriseServer.Code.RemoteDesktopServices;
using TalleRex.EnterpriseServer.Code.DnsServers.External;
using TalleRex.EnterpriseServer.Code.ConnectWise.Services.AzureImport.SocIntake;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public partial class esBotService
    {
        /// <summary>
        /// Every method in this class forwards to this one controller. It is created once in the
        /// constructor and never replaced, so all calls on one esBotService instance share whatever
        /// state that controller holds.
        /// </summary>
        private readonly Controllers.esBotServiceController _base;

        /// <summary>
        /// Takes seventeen collaborators and does nothing with them except hand them to the
        /// controller. No null checks happen here, so a null dependency is passed on as is.
        /// </summary>
        public esBotService(IBotController botController, IDocumentIndexingController documentIndexingController, IConnectWiseController connectWiseController, IExchangeServerController exchangeServerController, ITicketVectorizeService ticketVectorizeService, IMicrosoftOnlineServicesController microsoftOnlineServicesController, IWindowsAgentController agentController, IRemoteDesktopServicesController rdsController, IExternalDnsResolver externalDnsResolver, IDomainMailAuthService domainMailAuthService, IEmailRoutingProfileService emailRoutingProfileService, IDomainRegistrationService domainRegistrationService, IOrganizationDnsRecordSetService organizationDnsRecordSetService, IAzureIndexConnector azureIndexConnector, ISocEmailTicketIntakeService socEmailTicketIntake, ITicketDeviceDiagnosticsService ticketDeviceDiagnostics, ITaskManager taskManager)
        {
            // Target-typed new builds the controller with the arguments in the same order as this
            // constructor's parameters. Adding or reordering a dependency means changing both
            // parameter lists together.
            _base = new(botController, documentIndexingController, connectWiseController, exchangeServerController, ticketVectorizeService, microsoftOnlineServicesController, agentController, rdsController, externalDnsResolver, domainMailAuthService, emailRoutingProfileService, domainRegistrationService, organizationDnsRecordSetService, azureIndexConnector, socEmailTicketIntake, ticketDeviceDiagnostics, taskManager);
        }

        // CYNEDEXDocAuth

        public async Task<UserPermissions> GetUserPermissionsAsync(string email) => await Task.Run(() => _base.GetUserPermissions(email));

        // TelriVan/General

        public async Task<string> TestAsync() => await _base.Test();

        /// <summary>
        /// The controller's sequence of dictionaries is copied into a new array. A null result
        /// would make ToArray throw ArgumentNullException instead of returning null.
        /// </summary>
        public async Task<Dictionary<string, string>[]> GetUserByEmailAsync(string email) => (await _base.GetUserByEmail(email)).ToArray();

        /// <summary>
        /// Awaited directly, with no Task.Run and no conversion, so the report model comes back
        /// exactly as the controller returns it.
        /// </summary>
        public async Task<UserReportModel> GetUserDetailedDataByEmailAsync(string email) => await _base.GetUserDetailedDataByEmail(email);

        /// <summary>
        /// Calls GetUserLiteByEmail and returns BotUserLite. The similarly named
        /// GetUserByEmailLiteAsync below calls a different controller method and returns
        /// BotUserByEmailLite, so the two are not interchangeable.
        /// </summary>
        public async Task<BotUserLite> GetUserLiteByEmailAsync(string email) => await Task.Run(() => _base.GetUserLiteByEmail(email));

        /// <summary>
        /// Returns BotUserByEmailLite from its own controller method, not the BotUserLite of the
        /// method above.
        /// </summary>
        public async Task<BotUserByEmailLite> GetUserByEmailLiteAsync(string email) => await Task.Run(() => _base.GetUserByEmailLite(email));

        /// <summary>
        /// Takes the Azure AD id as a string and forwards it without parsing, unlike
        /// GetDeviceUserAsync, which takes a Guid.
        /// </summary>
        public async Task<BotUserLite> GetUserDataLiteByAadIdAsync(string aadId) => await Task.Run(() => _base.GetUserDataLiteByAadId(aadId));

        public async Task<ServiceLevel> GetUserServiceLevelByEmailAsync(string email) => await Task.Run(() => _base.GetUserServiceLevelByEmail(email));

        /// <summary>
        /// Both the Guid and the username go straight to the controller; this wrapper does not
        /// check for Guid.Empty or a null username.
        /// </summary>
        public async Task<DeviceUserInfo> GetDeviceUserAsync(Guid azureAdId, string username) => await Task.Run(() => _base.GetDeviceUser(azureAdId, username));

        /// <summary>
        /// companyIdentifier defaults to null here, and that null is passed explicitly, so any
        /// default the controller declares for this argument does not apply.
        /// </summary>
        public async Task<bool> IsUserVipAsync(string email, string orgName, string companyIdentifier = null) => await Task.Run(() => _base.IsUserVip(email, orgName, companyIdentifier));

        /// <summary>
        /// There is no ToArray here: the array the controller returns is handed back as is, so a
        /// null result stays null.
        /// </summary>
        public async Task<DeviceInfo[]> GetUserDevicesAsync(string email) => await Task.Run(() => _base.GetUserDevices(email));

        /// <summary>
        /// Runs the lookup on the thread pool, then copies the result into a new array. The int[]
        /// passed in is the caller's own array reference, not a copy.
        /// </summary>
        public async Task<BotUserLite[]> GetUsersInfoByUserIdsAsync(int[] userIds) => (await Task.Run(() => _base.GetUsersInfoByUserIds(userIds))).ToArray();

        public async Task<string> LookupEmailFromAadIdAsync(string aadId) => await Task.Run(() => _base.LookupEmailFromAadId(aadId));

        public async Task<string> LookupEmailFromAccountNameAsync(string accountName) => await Task.Run(() => _base.LookupEmailFromAccountName(accountName));

        /// <summary>
        /// Same kind of lookup as LookupEmailFromAccountNameAsync, but with the organization item
        /// id as an extra first argument, sent to a separate controller method.
        /// </summary>
        public async Task<string> LookupEmailFromAccountNameByOrgAsync(int orgItemId, string accountName) => await Task.Run(() => _base.LookupEmailFromAccountNameByOrg(orgItemId, accountName));

        /// <summary>
        /// Awaited directly, and the sync result model is returned unchanged.
        /// </summary>
        public async Task<SyncAadUserToCynedexModel> SyncAadUserToCynedexAsync(string email) => await _base.SyncAadUserToCynedex(email);

        /// <summary>
        /// The member array is copied into a List for the controller, and the returned sequence is
        /// copied back into an array. A null members array makes ToList throw ArgumentNullException
        /// before the controller is called.
        /// </summary>
        public async Task<string[]> FilterCheckedInMembersAsync(string[] members) => (await _base.FilterCheckedInMembers(members.ToList())).ToArray();

        public async Task<CustomerOrganizationInfo[]> GetCustomersWithOrganizationsAsync() => (await Task.Run(() => _base.GetCustomersWithOrganizations())).ToArray();

        /// <summary>
        /// tenantId is a Guid and goes through unchanged; the boolean answer comes from the
        /// controller alone.
        /// </summary>
        public async Task<bool> IsBotEnabledForTenantAsync(Guid tenantId) => await Task.Run(() => _base.IsBotEnabledForTenant(tenantId));

        /// <summary>
        /// Takes no arguments and caches nothing, so every call reaches the controller again.
        /// </summary>
        public async Task<BotPolicyOptions> GetBotPolicyOptionsAsync() => await _base.GetBotPolicyOptions();

        /// <summary>
        /// Returns the same McpServerPolicyOptions type as
        /// GetMcpServerPolicyOptionsWithSecretsAsync; at this level the only difference is which
        /// controller method is called.
        /// </summary>
        public async Task<McpServerPolicyOptions> GetMcpServerPolicyOptionsAsync(int organizationUserId) => await _base.GetMcpServerPolicyOptions(organizationUserId);

        /// <summary>
        /// Calls the WithSecrets controller method for the given organization user id. Choosing
        /// between this and the plain variant is left entirely to the caller.
        /// </summary>
        public async Task<McpServerPolicyOptions> GetMcpServerPolicyOptionsWithSecretsAsync(int organizationUserId) => await _base.GetMcpServerPolicyOptionsWithSecrets(organizationUserId);

        /// <summary>
        /// Forwards the user id and the options object, and returns whatever options object the
        /// controller gives back, which need not be the instance passed in.
        /// </summary>
        public async Task<McpServerPolicyOptions> SaveMcpServerPolicyOptionsAsync(int userId, McpServerPolicyOptions options) => await _base.SaveMcpServerPolicyOptions(userId, options);

        public async Task<bool> IsAzureTicketSearchConfiguredAsync() => await Task.Run(() => _base.IsAzureTicketSearchConfigured());

        public async Task<CheckInTelriVanSettings> GetCheckInTelriVanSettingsAsync(int userId) => await Task.Run(() => _base.GetCheckInTelriVanSettings(userId));

        /// <summary>
        /// Awaits the controller, then copies its routing rules into a new array.
        /// </summary>
        public async Task<RoutingRuleExt[]> GetBoardRoutingSettingsAsync(int userId) => (await _base.GetBoardRoutingSettings(userId)).ToArray();

        /// <summary>
        /// modelType is forwarded unchanged, and the awaited endpoint settings are copied into an
        /// array.
        /// </summary>
        public async Task<AgentModelSettingsExt[]> GetAgentEndpointsAsync(AgentModelType modelType) => (await _base.GetAgentEndpoints(modelType)).ToArray();

        public async Task<bool> IsDocumentIndexingConfiguredAsync() => await Task.Run(() => _base.IsDocumentIndexingConfigured());

        // TelriVan/Connectwise

        public async Task<string> GetConnectwiseMemberUsernameByEmailAsync(string email) => await Task.Run(() => _base.GetConnectwiseMemberUsernameByEmail(email));

        /// <summary>
        /// The member id array is copied into a List, while the resulting IDictionary is returned
        /// as is, without copying; schedulingGroupId goes through unchanged.
        /// </summary>
        public async Task<IDictionary<string, int>> GetConnectwiseMembersOpenedTicketsCountAsync(string[] memberIds, int schedulingGroupId) => await _base.GetConnectwiseMembersOpenedTicketsCount(memberIds.ToList(), schedulingGroupId);

        /// <summary>
        /// Uses the same conversions as GetConnectwiseMembersOpenedTicketsCountAsync: the array
        /// coming in becomes a List, and the dictionary comes back as the controller returned it.
        /// </summary>
        public async Task<IDictionary<string, int>> GetTicketCountsForMembersByContactEmailAsync(string[] memberIds, string contactEmail) => await _base.GetTicketCountsForMembersByContactEmail(memberIds.ToList(), contactEmail);

        /// <summary>
        /// Unlike most list results here, the IList from the controller is not copied into an
        /// array.
        /// </summary>
        public async Task<IList<ConnectWiseApiTicket>> GetOpenedTicketsForMemberByContactEmailAsync(string memberId, string contactEmail) => await _base.GetOpenedTicketsForMemberByContactEmail(memberId, contactEmail);

        public async Task<ConnectWiseSystemMember> GetSystemMemberByIdentifierAsync(string identifier) => await Task.Run(() => _base.GetSystemMemberByIdentifier(identifier));

        /// <summary>
        /// Runs CreateTicket on the thread pool with the five strings in the same order and returns
        /// the controller's int unchanged.
        /// </summary>
        public async Task<int> CreateTicketAsync(string contactFirstName, string contactLastName, string contactEmail, string subject, string description) => await Task.Run(() => _base.CreateTicket(contactFirstName, contactLastName, contactEmail, subject, description));

        /// <summary>
        /// Returns the controller's byte array as is, with no copy or conversion.
        /// </summary>
        public async Task<byte[]> GetAllSeriveTicketTemplatesExcelReportAsync() => await _base.GetAllSeriveTicketTemplatesExcelReport();

        public async Task<byte[]> GetCompanyTeamsExcelReportAsync() => await _base.GetCompanyTeamsExcelReport();

        /// <summary>
        /// The report bytes go to the controller as given, and the boolean it returns is passed
        /// back.
        /// </summary>
        public async Task<bool> SetCompanyTeamsExcelReportAsync(byte[] excelReport) => await _base.SetCompanyTeamsExcelReport(excelReport);

        public async Task<string[]> GetTicketAllowedStatusesAsync(int ticketId) => (await Task.Run(() => _base.GetTicketAllowedStatuses(ticketId))).ToArray();

        /// <summary>
        /// Severity and impact are nullable and passed through as given, so a null for either
        /// reaches the controller unchanged alongside the new priority string.
        /// </summary>
        public async Task UpdateTicketPriorityAsync(int ticketId, string newPriority, ConnectWiseApiTicketSeverity? newSeverity, ConnectWiseApiTicketImpact? newImpact) => await _base.UpdateTicketPriority(ticketId, newPriority, newSeverity, newImpact);

        public async Task UpdateTicketSummaryAsync(int ticketId, string newSummary) => await _base.UpdateTicketSummary(ticketId, newSummary);

        /// <summary>
        /// All six values are forwarded positionally, with notes defaulting to null. timeStart and
        /// timeEnd are not compared here, so any pair reaches the controller as given.
        /// </summary>
        public async Task<int> AddTimeEntryAsync(string memberIdentifier, int ticketId, string workType, DateTimeOffset timeStart, DateTimeOffset timeEnd, string notes = null) => await _base.AddTimeEntry(memberIdentifier, ticketId, workType, timeStart, timeEnd, notes);

        public async Task DeleteTicketTaskAsync(int ticketId, int taskId) => await _base.DeleteTicketTask(ticketId, taskId);

        /// <summary>
        /// Takes only the ticket id, in contrast to DeleteTicketTaskAsync, which also needs a
        /// specific task id.
        /// </summary>
        public async Task RemoveTicketTasksAsync(int ticketId) => await _base.RemoveTicketTasks(ticketId);

        /// <summary>
        /// Type, subtype and item are forwarded as three separate strings in that order.
        /// </summary>
        public async Task UpdateTicketTypeAsync(int ticketId, string newType, string newSubType, string newItem) => await _base.UpdateTicketType(ticketId, newType, newSubType, newItem);

        public async Task UpdateTicketStatusAsync(int ticketId, string newStatus) => await _base.UpdateTicketStatus(ticketId, newStatus);

        public async Task UpdateTicketOwnerAsync(int ticketId, string ownerIdentifier) => await _base.UpdateTicketOwner(ticketId, ownerIdentifier);

        public async Task UpdateTicketBoardAsync(int ticketId, int boardId) => await _base.UpdateTicketBoard(ticketId, boardId);

        /// <summary>
        /// Runs on the thread pool and returns a plain Task with no value for the caller.
        /// </summary>
        public async Task UpdateTicketContactToCompanyDefaultAsync(int ticketId, string companyIdentifier) => await Task.Run(() => _base.UpdateTicketContactToCompanyDefault(ticketId, companyIdentifier));

        public async Task UpdateTicketContactAsync(int ticketId, string contactEmail) => await Task.Run(() => _base.UpdateTicketContact(ticketId, contactEmail));

        /// <summary>
        /// Returns the controller's company string for the domain as is.
        /// </summary>
        public async Task<string> GetCompanyByDomainAsync(string domain) => await _base.GetCompanyByDomain(domain);

        public async Task UpdateTicketCompanyAsync(int ticketId, string companyIdentifier) => await _base.UpdateTicketCompany(ticketId, companyIdentifier);

        /// <summary>
        /// budgetHours is a double and is passed without rounding or range checks.
        /// </summary>
        public async Task UpdateTicketBudgetAsync(int ticketId, double budgetHours) => await _base.UpdateTicketBudget(ticketId, budgetHours);

        public async Task AddTicketInternalNoteAsync(int ticketId, string internalNote) => await Task.Run(() => _base.AddTicketInternalNote(ticketId, internalNote));

        public async Task AddTicketDiscussionNoteAsync(int ticketId, string discussionNote) => await Task.Run(() => _base.AddTicketDiscussionNote(ticketId, discussionNote));

        /// <summary>
        /// Calls a controller method distinct from AddTicketDiscussionNote, so which wrapper is
        /// used decides which of the two controller methods runs.
        /// </summary>
        public async Task AddTicketDiscussionNoteAndEmailContactAsync(int ticketId, string discussionNote) => await Task.Run(() => _base.AddTicketDiscussionNoteAndEmailContact(ticketId, discussionNote));

        /// <summary>
        /// The audit entries come back as the controller's IEnumerable without ToArray, so if that
        /// sequence is lazy, it is enumerated in the caller.
        /// </summary>
        public async Task<IEnumerable<ConnectWiseApiTicketAuditEntry>> GetTicketAuditTrailAsync(int ticketId) => await _base.GetTicketAuditTrail(ticketId);

        public async Task AddResolutionNoteAsync(int ticketId, string noteText) => await Task.Run(() => _base.AddResolutionNote(ticketId, noteText));

        /// <summary>
        /// Returns the int from AddTicketTask unchanged.
        /// </summary>
        public async Task<int> AddTicketTaskAsync(int ticketId, string text) => await Task.Run(() => _base.AddTicketTask(ticketId, text));

        /// <summary>
        /// The parent id comes first and the child id second; swapping the arguments forwards the
        /// relationship the other way round.
        /// </summary>
        public async Task CreateParentChildRelationshipAsync(int parentTicketId, int childTicketId) => await _base.CreateParentChildRelationship(parentTicketId, childTicketId);

        /// <summary>
        /// primaryTicketId and secondaryTicketId are passed to MergeTickets in that order.
        /// </summary>
        public async Task MergeTicketsAsync(int primaryTicketId, int secondaryTicketId) => await _base.MergeTickets(primaryTicketId, secondaryTicketId);

        /// <summary>
        /// type defaults to null and is passed explicitly as the last argument, after status and
        /// stage.
        /// </summary>
        public async Task<int> AddTicketOpportunityAsync(int ticketId, string text, string status, string stage, string type = null) => await _base.AddTicketOpportunity(ticketId, text, status, stage, type);

        /// <summary>
        /// The awaited opportunity types are copied into a new string array.
        /// </summary>
        public async Task<string[]> GetOpportunityTypesAsync() => (await _base.GetOpportunityTypes()).ToArray();

        public async Task<BoardTypeHierarchy[]> GetTicketTypesAsync() => (await Task.Run(() => _base.GetTicketTypes())).ToArray();

        /// <summary>
        /// Takes only a ticket id, while GetStatusAsync below needs both a status id and a board
        /// id.
        /// </summary>
        public async Task<ConnectWiseApiBoardStatusInfo> GetTicketStatusAsync(int ticketId) => await Task.Run(() => _base.GetTicketStatus(ticketId));

        public async Task<ConnectWiseApiBoardStatusInfo> GetStatusAsync(int statusId, int boardId) => await Task.Run(() => _base.GetStatus(statusId, boardId));

        /// <summary>
        /// ticketId is a string here, while RefreshTicketInIndexAsync takes an int.
        /// </summary>
        public async Task ReVectorizeTicketAsync(string ticketId) => await _base.ReVectorizeTicket(ticketId);

        /// <summary>
        /// Both strings are forwarded, and the awaited templates are copied into a new array.
        /// </summary>
        public async Task<ConnectWiseApiTemplate[]> GetTicketTemplatesAsync(string boardName, string companyIdentifier) => (await _base.GetTicketTemplates(boardName, companyIdentifier)).ToArray();

        public async Task RefreshTicketInIndexAsync(int ticketId) => await _base.RefreshTicketInIndex(ticketId);

        public async Task UpdateTicketTemplateNameInIndexAsync(string ticketId, string planTemplateName) => await _base.UpdateTicketTemplateNameInIndex(ticketId, planTemplateName);

        public async Task<ConnectWiseTicketDashboardData> GetTicketDashboardDataAsync() => await _base.GetTicketDashboardData();

        /// <summary>
        /// The external IP array becomes a List for the controller, the call runs on the thread
        /// pool, and the returned geo data is copied into an array. A null externalIps throws from
        /// ToList.
        /// </summary>
        public async Task<IpGeoData[]> GetIpsDataAsync(int itemId, string[] externalIps) => (await Task.Run(() => _base.GetIpsData(itemId, externalIps.ToList()))).ToArray();

        public async Task AddScheduleToTicketAsync(int ticketId, string contactEmail, string resourceName) => await _base.AddScheduleToTicket(ticketId, contactEmail, resourceName);

        /// <summary>
        /// The start and end DateTimeOffset values are forwarded unchanged along with the member
        /// identifier and resource name.
        /// </summary>
        public async Task AddScheduleToTicketByMemberIdentifierAsync(int ticketId, string memberIdentifier, string resourceName, DateTimeOffset startDate, DateTimeOffset endDate) => await _base.AddScheduleToTicketByMemberIdentifier(ticketId, memberIdentifier, resourceName, startDate, endDate);

        /// <summary>
        /// Every argument is passed explicitly, including the defaults 120, 15, 14, 20, 0 and 0, so
        /// a caller who omits them gets this wrapper's defaults rather than any the controller
        /// declares. For example, a call with only an identifier sends 120 as the buffer and 15 as
        /// the slot size.
        /// </summary>
        public async Task<IEnumerable<CwScheduleEntry>> GetNextFreeScheduleIntervalsAsync(string userIdentidfier, int bufferTimeBetweenAppointments = 120, int sizeOfAppointmentSlots = 15, int maxDaysToSchedule = 14, int count = 20, int maxAppointmentsPerDayPercent = 0, int blockLengthMinutes = 0) => await _base.GetNextFreeScheduleIntervals(userIdentidfier, bufferTimeBetweenAppointments, sizeOfAppointmentSlots, maxDaysToSchedule, count, maxAppointmentsPerDayPercent, blockLengthMinutes);

        public async Task<ConnectWiseApiCompany> GetConnectWiseCompanyAsync(string companyIdentidfier) => await Task.Run(() => _base.GetConnectWiseCompany(companyIdentidfier));

        /// <summary>
        /// The company references are copied into a new array after the thread-pool call completes.
        /// </summary>
        public async Task<ConnectWiseCompanyReference[]> GetConnectWiseCompaniesAsync() => (await Task.Run(() => _base.GetConnectWiseCompanies())).ToArray();

        public async Task<CwScheduleEntry> GetNextFreeScheduleAsync(string userIdentidfier) => await _base.GetNextFreeSchedule(userIdentidfier);

        /// <summary>
        /// The awaited schedule entries are copied into a new array.
        /// </summary>
        public async Task<ConnectWiseScheduleEntry[]> GetTicketScheduleEntriesAsync(int ticketId) => (await _base.GetTicketScheduleEntries(ticketId)).ToArray();

        /// <summary>
        /// Takes only a schedule entry id, not a ticket id.
        /// </summary>
        public async Task DeleteResourceFromTicketAsync(int scheduleEntryId) => await _base.DeleteResourceFromTicket(scheduleEntryId);

        /// <summary>
        /// Whatever entries the controller returns are copied into an array for the caller.
        /// </summary>
        public async Task<ConnectWiseScheduleEntry[]> RemoveUpcomingTicketSchedulesAsync(int ticketId) => (await _base.RemoveUpcomingTicketSchedules(ticketId)).ToArray();

        /// <summary>
        /// The two flags are forwarded as given, and the controller's SchedulingInvitation is
        /// returned.
        /// </summary>
        public async Task<SchedulingInvitation> TriggerAutoSchedulingForTicketAsync(int userId, int ticketId, bool useSkillsetOverride, bool scheduleExecute) => await _base.TriggerAutoSchedulingForTicket(userId, ticketId, useSkillsetOverride, scheduleExecute);

        // TelriVan/DefenderTriage

        public async Task<MicrosoftDefenderIncident> GetMicrosoftDefenderIncidentAsync(int itemId, long incidentId) => await Task.Run(() => _base.GetMicrosoftDefenderIncident(itemId, incidentId));

        /// <summary>
        /// The incident id is a string here, while GetMicrosoftDefenderIncidentAsync takes a long;
        /// each calls its own controller method and returns a different type.
        /// </summary>
        public async Task<DefenderIncident> GetDefenderIncidentAsync(int itemId, string incidentId) => await Task.Run(() => _base.GetDefenderIncident(itemId, incidentId));

        /// <summary>
        /// All ten arguments, including the nullable dates and top, go through positionally. cursor
        /// and top are forwarded as the caller gave them, so paging is driven entirely by the
        /// caller.
        /// </summary>
        public async Task<DefenderIncidentPage> ListMicrosoftDefenderIncidentsAsync(int itemId, string status, string severity, string assignedTo, string classification, DateTime? createdAfter, DateTime? createdBefore, DateTime? updatedAfter, string cursor, int? top) => await Task.Run(() => _base.ListMicrosoftDefenderIncidents(itemId, status, severity, assignedTo, classification, createdAfter, createdBefore, updatedAfter, cursor, top));

        /// <summary>
        /// Takes ten arguments in the same pattern as the incident listing, with incidentId and
        /// serviceSource in place of assignedTo and updatedAfter.
        /// </summary>
        public async Task<DefenderAlertPage> ListMicrosoftDefenderAlertsAsync(int itemId, string incidentId, string status, string severity, string serviceSource, string classification, DateTime? createdAfter, DateTime? createdBefore, string cursor, int? top) => await Task.Run(() => _base.ListMicrosoftDefenderAlerts(itemId, incidentId, status, severity, serviceSource, classification, createdAfter, createdBefore, cursor, top));

        public async Task<DefenderAlert> GetMicrosoftDefenderAlertAsync(int itemId, string alertId) => await Task.Run(() => _base.GetMicrosoftDefenderAlert(itemId, alertId));

        /// <summary>
        /// The risky sign-in, risky user and risk detection lookups are awaited directly, with no
        /// Task.Run.
        /// </summary>
        public async Task<RiskySignIn> GetRiskySignInAsync(int itemId, string signInId) => await _base.GetRiskySignIn(itemId, signInId);

        public async Task<RiskyUserModel> GetRiskyUserAsync(int itemId, string userId) => await _base.GetRiskyUser(itemId, userId);

        public async Task<RiskDetection> GetRiskyDetectionAsync(int itemId, string detectionId) => await _base.GetRiskyDetection(itemId, detectionId);

        /// <summary>
        /// The query text is forwarded unchanged, and the controller's string result is returned as
        /// is.
        /// </summary>
        public async Task<string> ExecuteDefenderHuntingQueryAsync(int itemId, string query) => await Task.Run(() => _base.ExecuteDefenderHuntingQuery(itemId, query));

        public async Task<DefenderHuntingSchema> GetDefenderHuntingSchemaAsync(int itemId, string table) => await Task.Run(() => _base.GetDefenderHuntingSchema(itemId, table));

        /// <summary>
        /// The eight filters and the paging values go through positionally, with null used for any
        /// filter left unset.
        /// </summary>
        public async Task<DefenderInvestigationPage> ListDefenderInvestigationsAsync(int itemId, string state, string machineId, string triggeringAlertId, DateTime? startedAfter, DateTime? startedBefore, string cursor, int? top) => await Task.Run(() => _base.ListDefenderInvestigations(itemId, state, machineId, triggeringAlertId, startedAfter, startedBefore, cursor, top));

        public async Task<DefenderInvestigation> GetDefenderInvestigationAsync(int itemId, string investigationId) => await Task.Run(() => _base.GetDefenderInvestigation(itemId, investigationId));

        /// <summary>
        /// Only status and a created date range filter this listing, plus cursor and top for
        /// paging.
        /// </summary>
        public async Task<DefenderRemediationActivityPage> ListDefenderRemediationActivitiesAsync(int itemId, string status, DateTime? createdAfter, DateTime? createdBefore, string cursor, int? top) => await Task.Run(() => _base.ListDefenderRemediationActivities(itemId, status, createdAfter, createdBefore, cursor, top));

        /// <summary>
        /// Ten arguments are forwarded in order: indicator type and value, action, severity, title,
        /// the created range, then cursor and top.
        /// </summary>
        public async Task<DefenderIndicatorPage> ListDefenderIndicatorsAsync(int itemId, string indicatorType, string indicatorValue, string action, string severity, string title, DateTime? createdAfter, DateTime? createdBefore, string cursor, int? top) => await Task.Run(() => _base.ListDefenderIndicators(itemId, indicatorType, indicatorValue, action, severity, title, createdAfter, createdBefore, cursor, top));

        /// <summary>
        /// lookBackHours is nullable, and a null is forwarded rather than replaced with a default
        /// here.
        /// </summary>
        public async Task<DefenderFileInfo> GetDefenderFileInfoAsync(int itemId, string hash, int? lookBackHours) => await Task.Run(() => _base.GetDefenderFileInfo(itemId, hash, lookBackHours));

        public async Task<DefenderIpStatistics> GetDefenderIpStatisticsAsync(int itemId, string ipAddress, int? lookBackHours) => await Task.Run(() => _base.GetDefenderIpStatistics(itemId, ipAddress, lookBackHours));

        /// <summary>
        /// The timestamp is a non-nullable DateTime, so the caller must always supply one; its Kind
        /// is not checked here.
        /// </summary>
        public async Task<DefenderMachinesByIp> FindDefenderMachinesByIpAsync(int itemId, string ipAddress, DateTime timestampUtc) => await Task.Run(() => _base.FindDefenderMachinesByIp(itemId, ipAddress, timestampUtc));

        /// <summary>
        /// The machines found are copied into a new array.
        /// </summary>
        public async Task<DefenderMachine[]> FindDefenderMachinesAsync(int itemId, string machine) => (await Task.Run(() => _base.FindDefenderMachines(itemId, machine))).ToArray();

        // TelriVan/Auth

        public async Task<JwtTokenResponse> IssueJwtTokenForLinkedPeerUserAsync(int accountId) => await Task.Run(() => _base.IssueJwtTokenForLinkedPeerUser(accountId));

        /// <summary>
        /// Takes the same int account id as IssueJwtTokenForLinkedPeerUserAsync but calls a
        /// different controller method.
        /// </summary>
        public async Task<JwtTokenResponse> IssueJwtTokenForBotAdminOrgUserAsync(int accountId) => await Task.Run(() => _base.IssueJwtTokenForBotAdminOrgUser(accountId));

        // TelriVan/Incidents

        public async Task MarkUsersRiskyFromIncidentAsync(int orgItemId, string[] userEmails, int cwTicketId, string priorityName) => await Task.Run(() => _base.MarkUsersRiskyFromIncident(orgItemId, userEmails, cwTicketId, priorityName));

        // TelriVan/Admin

        public async Task<ConversationHistoryResultPaged> GetBotHistoryPagedAsync(int itemId, string aadObjectId, int pageNumber, int pageSize, DateTime? startDate, DateTime? endDate, string searchQuery) => await _base.GetBotHistoryPaged(itemId, aadObjectId, pageNumber, pageSize, startDate, endDate, searchQuery);

        /// <summary>
        /// Uses the same filters as GetBotHistoryPagedAsync without the page number and size, and
        /// returns the controller's bytes unchanged.
        /// </summary>
        public async Task<byte[]> GetBotHistoryExcelDataAsync(int itemId, string aadObjectId, DateTime? startDate, DateTime? endDate, string searchQuery) => await _base.GetBotHistoryExcelData(itemId, aadObjectId, startDate, endDate, searchQuery);

        public async Task<ConversationHistoryItemDetails> GetBotHistoryDetailsAsync(int itemId, int logId) => await _base.GetBotHistoryDetails(itemId, logId);

        /// <summary>
        /// Runs UploadUserLogsInBackground on the thread pool and returns its string unchanged.
        /// </summary>
        public async Task<string> UploadUserLogsInBackgroundAsync(int ticketId, string email) => await Task.Run(() => _base.UploadUserLogsInBackground(ticketId, email));

        public async Task UploadThreadHuntingQueryDataAsync(int ticketId, ThreadHuntingQueryExcelData data) => await _base.UploadThreadHuntingQueryData(ticketId, data);

        /// <summary>
        /// taskId is a string here, not an int like the ticket ids elsewhere.
        /// </summary>
        public async Task<UserLogs> GetUploadedUserLogsAsync(string taskId) => await Task.Run(() => _base.GetUploadedUserLogs(taskId));

        // TelriVan/BotUpdate

        public async Task<TeamsAppInstallationStatus> GetBotInstalledVersionInfoAsync(int itemId) => await Task.Run(() => _base.GetBotInstalledVersionInfo(itemId));

        public async Task AddTeamsAppForOrganizationUsersAsync(int itemId) => await _base.AddTeamsAppForOrganizationUsers(itemId);

        /// <summary>
        /// Awaited directly and takes only the item id, like AddTeamsAppForOrganizationUsersAsync
        /// above, but calls a different controller method.
        /// </summary>
        public async Task AddOrUpdateTeamsAppConsentForOrganizationUsersAsync(int itemId) => await _base.AddOrUpdateTeamsAppConsentForOrganizationUsers(itemId);

        /// <summary>
        /// Both flags are forwarded in order, isAdmin then isBotDebugEnabled, and the controller's
        /// boolean is returned.
        /// </summary>
        public async Task<bool> UpdateBotUserAdminRoleAsync(int itemId, int accountId, bool isAdmin, bool isBotDebugEnabled) => await Task.Run(() => _base.UpdateBotUserAdminRole(itemId, accountId, isAdmin, isBotDebugEnabled));

        // TelriVan/SendMessage

        public async Task SendTeamsMessageAsync(int userId, string tenantId, string aadUserId, string message, bool saveToHistory = true, bool allowEmojiReaction = false, TelriVanMessageType messageType = TelriVanMessageType.ProactiveMessage, Dictionary<string, string> metadata = null) => await _base.SendTeamsMessage(userId, tenantId, aadUserId, message, saveToHistory, allowEmojiReaction, messageType, metadata);

        /// <summary>
        /// Calls SendTeamsMessagesBatchAsync rather than SendTeamsMessage. The id array is spread
        /// into a new collection of the type that method takes, and the wrapper's defaults are
        /// passed explicitly.
        /// </summary>
        public async Task SendTeamsMessagesBatchAsyncAsync(int userId, string tenantId, string[] aadUsersIds, string message, bool saveToHistory = true, bool allowEmojiReaction = false, TelriVanMessageType messageType = TelriVanMessageType.ProactiveMessage, Dictionary<string, string> metadata = null) => await _base.SendTeamsMessagesBatchAsync(userId, tenantId, [.. aadUsersIds], message, saveToHistory, allowEmojiReaction, messageType, metadata);

        // TelriVan/UnmanagedDevice

        public async Task<ManagedDeviceInfo> GetManagedDeviceAsync(string deviceName) => await _base.GetManagedDevice(deviceName);

        public async Task<DeviceInfo> GetDeviceByManagedDeviceIdAsync(Guid deviceId) => await _base.GetDeviceByManagedDeviceId(deviceId);

        public async Task<ManagedDeviceInfo> GetManagedDeviceByOrgAsync(int orgItemId, string deviceName) => await _base.GetManagedDeviceByOrg(orgItemId, deviceName);

        /// <summary>
        /// The argument order is device id, then org id, the reverse of
        /// GetManagedDeviceByOrgAsync's order.
        /// </summary>
        public async Task<DeviceInfo> GetDeviceByManagedDeviceIdForOrgAsync(Guid deviceId, int orgItemId) => await _base.GetDeviceByManagedDeviceIdForOrg(deviceId, orgItemId);

        // TelriVan/RDS

        public async Task<RdsUserSession[]> GetRdsUserSessionsAsync(int? collectionId, int? itemId) => (await Task.Run(() => _base.GetRdsUserSessions(collectionId, itemId))).ToArray();

        /// <summary>
        /// serverId and azureServiceId are nullable and passed as given, along with the session id
        /// and host server.
        /// </summary>
        public async Task LogOffRdsUserAsync(int itemId, string unifiedSessionId, string hostServer, int? serverId, int? azureServiceId) => await Task.Run(() => _base.LogOffRdsUser(itemId, unifiedSessionId, hostServer, serverId, azureServiceId));

        /// <summary>
        /// The accessible collections are copied into a new array after the thread-pool call.
        /// </summary>
        public async Task<RdsCollection[]> GetAccessibleRdsCollectionsAsync(int accountId) => (await Task.Run(() => _base.GetAccessibleRdsCollections(accountId))).ToArray();

        // AIFLaggedNote

        public async Task<AIFlaggedNote[]> GetAIFlaggedNotesByCustomerIdAsync(int customerId) => (await Task.Run(() => _base.GetAIFlaggedNotesByCustomerId(customerId))).ToArray();

        // Helpers

        public async Task<int?> GetCustomerIdByCompanyNameAsync(string companyName) => await Task.Run(() => _base.GetCustomerIdByCompanyName(companyName));

        /// <summary>
        /// Both the identifier and the name are forwarded, and the matching customers are copied
        /// into an array.
        /// </summary>
        public async Task<ConnectWiseCompanyCustomer[]> GetCustomersByConnectWiseCompanyAsync(string companyIdentifier, string companyName) => (await Task.Run(() => _base.GetCustomersByConnectWiseCompany(companyIdentifier, companyName))).ToArray();

        // DomainDNS

        public async Task<ExternalDnsLookupResult> LookupDnsRecordsAsync(int itemId, string name, DnsRecordType recordType) => await _base.LookupDnsRecords(itemId, name, recordType);

        public async Task<DnssecStatusResult> GetDnssecStatusAsync(int itemId, string domain) => await _base.GetDnssecStatus(itemId, domain);

        /// <summary>
        /// dkimSelector and senderIp default to null and are passed explicitly.
        /// </summary>
        public async Task<DomainMailAuthResult> GetDomainMailAuthAsync(int itemId, string domain, string dkimSelector = null, string senderIp = null) => await _base.GetDomainMailAuth(itemId, domain, dkimSelector, senderIp);

        public async Task<SpfCheckResult> CheckSpfResultAsync(int itemId, string domain, string senderIp) => await _base.CheckSpfResult(itemId, domain, senderIp);

        /// <summary>
        /// Only headerFrom is required; the other four arguments default to null and are all passed
        /// explicitly.
        /// </summary>
        public async Task<DmarcAlignmentResult> CheckDmarcAlignmentAsync(int itemId, string headerFrom, string mailFrom = null, string dkimDomain = null, string spfResult = null, string dkimResult = null) => await _base.CheckDmarcAlignment(itemId, headerFrom, mailFrom, dkimDomain, spfResult, dkimResult);

        public async Task<EmailRoutingProfile> GetEmailRoutingProfileAsync(int itemId, string domain) => await _base.GetEmailRoutingProfile(itemId, domain);

        public async Task<DomainRegistrationResult> GetDomainAgeAsync(int itemId, string domain) => await _base.GetDomainAge(itemId, domain);

        /// <summary>
        /// Unlike its neighbours in this group, this call is wrapped in Task.Run.
        /// </summary>
        public async Task<ExternalDnsLookupResult> GetOrganizationDnsRecordSetAsync(int itemId, string recordName, DnsRecordType recordType) => await Task.Run(() => _base.GetOrganizationDnsRecordSet(itemId, recordName, recordType));

        public async Task<DomainEmailSecurityFindings> GetDomainEmailSecurityFindingsAsync(int itemId, string domain) => await _base.GetDomainEmailSecurityFindings(itemId, domain);

        /// <summary>
        /// The item id and domain are forwarded, and the lookalike result is returned as the
        /// controller produced it.
        /// </summary>
        public async Task<LookalikeDomainResult> CheckLookalikeDomainAsync(int itemId, string domain) => await _base.CheckLookalikeDomain(itemId, domain);

        // SOC

        public async Task<string> SendTicketToSocProcessorAsync(int ticketId) => await _base.SendTicketToSocProcessor(ticketId);

        // DeviceDiagnostics

        public async Task<TicketDeviceDiagnosticsResult> RequestTicketDeviceDiagnosticsAsync(int ticketId, TicketDiagnosticsLevel level, string requestedBy = null) => await _base.RequestTicketDeviceDiagnostics(ticketId, level, requestedBy);
    }
}
