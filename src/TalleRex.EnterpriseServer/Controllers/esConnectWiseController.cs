using TalleRex.EnterpriseServer.Base.ConnectWise;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;
using TalleRex.EnterpriseServer.Code.CheckIn;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;
using TalleRex.EnterpriseServer.Code.ExchangeServer;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esConnectWise: passes each call on to the service that does the work, with the arguments as given:
/// the integration switches to the ConnectWise policy, the sentiment figures to the sentiment report service and the
/// rest to the ConnectWise controller.
/// </summary>
public class esConnectWiseController
{
    private readonly IConnectWisePolicy _connectWisePolicy;
    private readonly IConnectWiseController _connectWiseController;
    private readonly IAzureIndexConnector _azureIndexConnector;
    private readonly IUserController _userController;
    private readonly IExchangeServerController _exchangeServerController;
    private readonly ICheckInService _checkInService;
    private readonly ISystemController _systemController;
    private readonly ISentimentReportService _sentimentReportService;
    private readonly SecurityContext _securityContext;

    public esConnectWiseController(IConnectWisePolicy connectWisePolicy, IConnectWiseController connectWiseController, IAzureIndexConnector azureIndexConnector, IUserController userController, IExchangeServerController exchangeServerController, ICheckInService checkInService, ISystemController systemController, ISentimentReportService sentimentReportService, SecurityContext securityContext)
    {
        _connectWisePolicy = connectWisePolicy;
        _connectWiseController = connectWiseController;
        _azureIndexConnector = azureIndexConnector;
        _userController = userController;
        _exchangeServerController = exchangeServerController;
        _checkInService = checkInService;
        _systemController = systemController;
        _sentimentReportService = sentimentReportService;
        _securityContext = securityContext;
    }

    public bool IsConnectWiseIntegrationEnabled() => _connectWisePolicy.IsConnectWiseIntegrationEnabled();

    public Task<bool> IsCwMember(string email) => _connectWiseController.IsCwMember(email);

    public Task<IDictionary<ConnectWiseApiTicketScores, double>> GetTicketsCount() => _connectWiseController.GetTicketsCount();

    public Task<IDictionary<ConnectWiseApiTicketScores, double>> GetTicketsCountByUserId(int userId) => _connectWiseController.GetTicketsCountByUserId(userId);

    public Task<IDictionary<string, int>> GetTicketsCountByClients() => _connectWiseController.GetTicketsCountByClients();

    public Task<IDictionary<DayOfWeek, int>> GetResolvedTicketsWeekCount(int userId) => _connectWiseController.GetResolvedTicketsWeekCount(userId);

    public Task<IEnumerable<ConnectWiseTicketType>> GetOpenTicketTypes() => _connectWiseController.GetOpenTicketTypes();

    public Task<ConnectWiseApiTicketTinyPaged> GetSlaTicketDetails(int page, int pageSize, string owner, string type, IList<int> ticketIds = null, DateTime? dateFrom = null, DateTime? dateTo = null) => _connectWiseController.GetSlaTicketDetails(page, pageSize, owner, type, ticketIds, dateFrom, dateTo);

    public Task<IDictionary<ConnectWiseApiSlaScores, string>> GetSlaValues() => _connectWiseController.GetSlaValues();

    public Task<ServiceWatchData> GetServiceWatchData(DateTime from, DateTime to, int followUpThreshold = 3, int oldTicketAgeDays = 14) => _connectWiseController.GetServiceWatchData(from, to, followUpThreshold, oldTicketAgeDays);

    public Task<ServiceWatchTicketPaged> GetServiceWatchMissedDetails(DateTime from, DateTime to, int page, int pageSize, string owner = null, int followUpThreshold = 3, int oldTicketAgeDays = 14) => _connectWiseController.GetServiceWatchMissedDetails(from, to, page, pageSize, owner, followUpThreshold, oldTicketAgeDays);

    public Task<ServiceWatchTicketPaged> GetServiceWatchFollowUpsDetails(DateTime from, DateTime to, int page, int pageSize, string owner = null, int followUpThreshold = 3, int oldTicketAgeDays = 14) => _connectWiseController.GetServiceWatchFollowUpsDetails(from, to, page, pageSize, owner, followUpThreshold, oldTicketAgeDays);

    public Task<ServiceWatchTicketPaged> GetServiceWatchOldTicketsDetails(DateTime from, DateTime to, int page, int pageSize, string owner = null, int followUpThreshold = 3, int oldTicketAgeDays = 14) => _connectWiseController.GetServiceWatchOldTicketsDetails(from, to, page, pageSize, owner, followUpThreshold, oldTicketAgeDays);

    public Task<IDictionary<ConnectWiseApiSlaScores, string>> GetSlaValuesByUserId(int userId) => _connectWiseController.GetSlaValuesByUserId(userId);

    public Task<IEnumerable<ConnectWiseSystemMember>> GetSystemMembersIncludedInEmployeeReport() => _connectWiseController.GetSystemMembersIncludedInEmployeeReport();

    public Task<ConnectWiseSystemMember> GetSystemMemberByExchangeAccountId(int exchangeAccountId) => _connectWiseController.GetSystemMemberByExchangeAccountId(exchangeAccountId);

    public Task<IList<int>> GetMergedChildTicketsIds(int ticketId) => _connectWiseController.GetMergedChildTicketsIds(ticketId);

    public Task<IEnumerable<ConnectWiseSystemMember>> GetSystemMembersWithTicketDetails(DateTime? dateFrom, DateTime? dateTo, string owner = null) => _connectWiseController.GetSystemMembersWithTicketDetails(dateFrom, dateTo, owner);

    public Task<IEnumerable<ConnectWiseSystemMemberWithCheckInDetails>> GetSystemMembersWithCheckInDetails(DateTime? dateFrom, DateTime? dateTo) => _connectWiseController.GetSystemMembersWithCheckInDetails(dateFrom, dateTo);

    public Task<IEnumerable<ConnectWiseSystemMember>> GetAllSystemMembersLight() => _connectWiseController.GetAllSystemMembersLight();

    public IEnumerable<ConnectWiseApiBoardStatus> GetBoardStatusesDetailed(int boardId) => _connectWiseController.GetBoardStatusesDetailed(boardId);

    public Task<IEnumerable<ConnectWiseApiServicePriority>> GetServicePriorities() => _connectWiseController.GetServicePriorities();

    public IEnumerable<ConnectWiseBoard> GetBoards() => _connectWiseController.GetBoards();

    public IEnumerable<ConnectWiseCompanyReference> GetCompanies() => _connectWiseController.GetCompanies();

    public Task<ConnectWiseSmileBackData> GetSmileBackData(DateTime startDate, DateTime endDate, string company = null) => _connectWiseController.GetSmileBackData(startDate, endDate, company);

    public Task<ConnectWiseSmileBackData> GetSmileBackDataByUserId(int userId, DateTime startDate, DateTime endDate) => _connectWiseController.GetSmileBackDataByUserId(userId, startDate, endDate);

    public bool IsSmileBackIntegrationEnabled() => _connectWisePolicy.IsSmileBackIntegrationEnabled();

    public Task<byte[]> ExportSLADetailsToExcel(DateTime? dateFrom, DateTime? dateTo, string owner, string type) => _connectWiseController.ExportSLADetailsToExcel(dateFrom, dateTo, owner, type);

    public Task<byte[]> GetOpportunitiesTemplate() => _connectWiseController.GetOpportunitiesTemplate();

    public Task<bool> SetOpportunitiesExcelReport(byte[] excelReport) => _connectWiseController.SetOpportunitiesExcelReport(excelReport);

    public Task<IEnumerable<CwScheduleEntry>> GetDailySchedulesAsync(string user, DateTime day) => _connectWiseController.GetDailySchedulesAsync(user, day);

    public Task<IEnumerable<CwScheduleEntry>> GetSchedules(string user, DateTimeOffset startDate, DateTimeOffset endDate) => _connectWiseController.GetSchedules(user, startDate, endDate);

    public Task<CwScheduleEntry> GetNextFreeSchedule(string user) => _connectWiseController.GetNextFreeSchedule(user);

    public Task<IEnumerable<CwScheduleEntry>> GetNextFreeScheduleIntervals(string user) => _connectWiseController.GetNextFreeScheduleIntervals(user);

    public Task<MemberAvailabilityResult> FilterNotAvailableMembers(IEnumerable<string> availableMemberIds, DateTime checkDateTime, bool checkCalendarConflicts = true) => _connectWiseController.FilterNotAvailableMembers(availableMemberIds, checkDateTime, checkCalendarConflicts);

    public Task<SentimentWidgetData> GetSentimentWidgetData(DateTime dateFrom, DateTime dateTo, string company = null) => _sentimentReportService.GetSentimentWidgetData(dateFrom, dateTo, company);

    public Task<SentimentWidgetData> GetSentimentWidgetDataByUserId(int userId, DateTime dateFrom, DateTime dateTo) => _sentimentReportService.GetSentimentWidgetDataByUserId(userId, dateFrom, dateTo);

    public Task<byte[]> ExportNegativeSentimentTicketsToExcel(DateTime dateFrom, DateTime dateTo, string company = null) => _sentimentReportService.ExportNegativeSentimentTicketsToExcel(dateFrom, dateTo, company);

    public Task<CustomerCwCompanyRef> GetCustomerCompanyForOrg(int orgItemId) => _connectWiseController.GetCustomerCompanyForOrg(orgItemId);

    public Task<int?> FindCustomerContactIdByEmails(string companyIdentifier, List<string> emails) => _connectWiseController.FindCustomerContactIdByEmails(companyIdentifier, emails);

    public Task<IEnumerable<ConnectWiseApiTicket>> GetCustomerTickets(int companyId, int contactId) => _connectWiseController.GetCustomerTickets(companyId, contactId);

    public Task<ConnectWiseApiTicketsPage> GetCustomerTicketsPaged(int companyId, int contactId, string bucket, string search, int page, int pageSize) => _connectWiseController.GetCustomerTicketsPaged(companyId, contactId, bucket, search, page, pageSize);

    public Task<int> GetCustomerTicketsCount(int companyId, int contactId, string bucket, string search) => _connectWiseController.GetCustomerTicketsCount(companyId, contactId, bucket, search);

    public ConnectWiseApiCustomerTicketTaxonomy GetCustomerTicketTaxonomy() => _connectWiseController.GetCustomerTicketTaxonomy();

    public Task<IEnumerable<ConnectWiseApiUpcomingSchedule>> GetCustomerUpcomingSchedules(int companyId, int contactId, int take) => _connectWiseController.GetCustomerUpcomingSchedules(companyId, contactId, take);

    public Task<ConnectWiseApiCustomerTicket> GetCustomerTicket(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail) => _connectWiseController.GetCustomerTicket(ticketId, companyId, contactId, companyIdentifier, contactEmail);

    public Task<ConnectWiseApiCustomerTicketsMetadata> GetCustomerTicketsMetadata() => _connectWiseController.GetCustomerTicketsMetadata();

    public Task<int> CreateCustomerTicket(int companyId, int contactId, string companyIdentifier, string contactEmail, string summary, string description, string board, CustomerTicketPriority priority) => _connectWiseController.CreateCustomerTicket(companyId, contactId, companyIdentifier, contactEmail, summary, description, board, priority);

    public Task<bool> AddCustomerDiscussionNote(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail, string body) => _connectWiseController.AddCustomerDiscussionNote(ticketId, companyId, contactId, companyIdentifier, contactEmail, body);

    public Task<bool> CloseCustomerTicket(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail) => _connectWiseController.CloseCustomerTicket(ticketId, companyId, contactId, companyIdentifier, contactEmail);

    public Task<bool> ClearCustomerSchedule(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail) => _connectWiseController.ClearCustomerSchedule(ticketId, companyId, contactId, companyIdentifier, contactEmail);

    public Task<bool> EscalateCustomerTicket(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail, string reason, string urgency) => _connectWiseController.EscalateCustomerTicket(ticketId, companyId, contactId, companyIdentifier, contactEmail, reason, urgency);

    public Task<IEnumerable<ConnectWiseApiDocumentInfo>> GetCustomerTicketDocuments(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail) => _connectWiseController.GetCustomerTicketDocuments(ticketId, companyId, contactId, companyIdentifier, contactEmail);

    public Task<int> UploadCustomerTicketAttachment(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail, byte[] data, string fileName, string contentType) => _connectWiseController.UploadCustomerTicketAttachment(ticketId, companyId, contactId, companyIdentifier, contactEmail, data, fileName, contentType);

    public Task<ConnectWiseApiDocumentDownload> DownloadCustomerTicketAttachment(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail, int docId) => _connectWiseController.DownloadCustomerTicketAttachment(ticketId, companyId, contactId, companyIdentifier, contactEmail, docId);
}
