using TalleRex.EnterpriseServer.Base.ConnectWise;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;

namespace TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;

/// <summary>
/// ConnectWise: members and their tickets, SLA and service watch figures, boards, schedules,
/// SmileBack scores, the opportunities report and the tickets of customer contacts.
/// </summary>
public interface IConnectWiseController
{
    Task<bool> IsCwMember(string email);
    Task<IDictionary<ConnectWiseApiTicketScores, double>> GetTicketsCount();
    Task<IDictionary<ConnectWiseApiTicketScores, double>> GetTicketsCountByUserId(int userId);
    Task<IDictionary<string, int>> GetTicketsCountByClients();
    Task<IDictionary<DayOfWeek, int>> GetResolvedTicketsWeekCount(int userId);
    Task<IEnumerable<ConnectWiseTicketType>> GetOpenTicketTypes();
    Task<ConnectWiseApiTicketTinyPaged> GetSlaTicketDetails(int page, int pageSize, string owner, string type, IList<int> ticketIds = null, DateTime? dateFrom = null, DateTime? dateTo = null);
    Task<IDictionary<ConnectWiseApiSlaScores, string>> GetSlaValues();
    Task<ServiceWatchData> GetServiceWatchData(DateTime from, DateTime to, int followUpThreshold = 3, int oldTicketAgeDays = 14);
    Task<ServiceWatchTicketPaged> GetServiceWatchMissedDetails(DateTime from, DateTime to, int page, int pageSize, string owner = null, int followUpThreshold = 3, int oldTicketAgeDays = 14);
    Task<ServiceWatchTicketPaged> GetServiceWatchFollowUpsDetails(DateTime from, DateTime to, int page, int pageSize, string owner = null, int followUpThreshold = 3, int oldTicketAgeDays = 14);
    Task<ServiceWatchTicketPaged> GetServiceWatchOldTicketsDetails(DateTime from, DateTime to, int page, int pageSize, string owner = null, int followUpThreshold = 3, int oldTicketAgeDays = 14);
    Task<IDictionary<ConnectWiseApiSlaScores, string>> GetSlaValuesByUserId(int userId);
    Task<IEnumerable<ConnectWiseSystemMember>> GetSystemMembersIncludedInEmployeeReport();
    Task<ConnectWiseSystemMember> GetSystemMemberByExchangeAccountId(int exchangeAccountId);
    Task<IList<int>> GetMergedChildTicketsIds(int ticketId);
    Task<IEnumerable<ConnectWiseSystemMember>> GetSystemMembersWithTicketDetails(DateTime? dateFrom, DateTime? dateTo, string owner = null);
    Task<IEnumerable<ConnectWiseSystemMemberWithCheckInDetails>> GetSystemMembersWithCheckInDetails(DateTime? dateFrom, DateTime? dateTo);
    Task<IEnumerable<ConnectWiseSystemMember>> GetAllSystemMembersLight();
    IEnumerable<ConnectWiseApiBoardStatus> GetBoardStatusesDetailed(int boardId);
    Task<IEnumerable<ConnectWiseApiServicePriority>> GetServicePriorities();
    IEnumerable<ConnectWiseBoard> GetBoards();
    IEnumerable<ConnectWiseCompanyReference> GetCompanies();
    Task<ConnectWiseSmileBackData> GetSmileBackData(DateTime startDate, DateTime endDate, string company = null);
    Task<ConnectWiseSmileBackData> GetSmileBackDataByUserId(int userId, DateTime startDate, DateTime endDate);
    Task<byte[]> ExportSLADetailsToExcel(DateTime? dateFrom, DateTime? dateTo, string owner, string type);
    Task<byte[]> GetOpportunitiesTemplate();
    Task<bool> SetOpportunitiesExcelReport(byte[] excelReport);
    Task<IEnumerable<CwScheduleEntry>> GetDailySchedulesAsync(string user, DateTime day);
    Task<IEnumerable<CwScheduleEntry>> GetSchedules(string user, DateTimeOffset startDate, DateTimeOffset endDate);
    Task<CwScheduleEntry> GetNextFreeSchedule(string user);
    Task<IEnumerable<CwScheduleEntry>> GetNextFreeScheduleIntervals(string user);
    Task<MemberAvailabilityResult> FilterNotAvailableMembers(IEnumerable<string> availableMemberIds, DateTime checkDateTime, bool checkCalendarConflicts = true);
    Task<CustomerCwCompanyRef> GetCustomerCompanyForOrg(int orgItemId);
    Task<int?> FindCustomerContactIdByEmails(string companyIdentifier, List<string> emails);
    Task<IEnumerable<ConnectWiseApiTicket>> GetCustomerTickets(int companyId, int contactId);
    Task<ConnectWiseApiTicketsPage> GetCustomerTicketsPaged(int companyId, int contactId, string bucket, string search, int page, int pageSize);
    Task<int> GetCustomerTicketsCount(int companyId, int contactId, string bucket, string search);
    ConnectWiseApiCustomerTicketTaxonomy GetCustomerTicketTaxonomy();
    Task<IEnumerable<ConnectWiseApiUpcomingSchedule>> GetCustomerUpcomingSchedules(int companyId, int contactId, int take);
    Task<ConnectWiseApiCustomerTicket> GetCustomerTicket(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail);
    Task<ConnectWiseApiCustomerTicketsMetadata> GetCustomerTicketsMetadata();
    Task<int> CreateCustomerTicket(int companyId, int contactId, string companyIdentifier, string contactEmail, string summary, string description, string board, CustomerTicketPriority priority);
    Task<bool> AddCustomerDiscussionNote(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail, string body);
    Task<bool> CloseCustomerTicket(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail);
    Task<bool> ClearCustomerSchedule(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail);
    Task<bool> EscalateCustomerTicket(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail, string reason, string urgency);
    Task<IEnumerable<ConnectWiseApiDocumentInfo>> GetCustomerTicketDocuments(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail);
    Task<int> UploadCustomerTicketAttachment(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail, byte[] data, string fileName, string contentType);
    Task<ConnectWiseApiDocumentDownload> DownloadCustomerTicketAttachment(int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail, int docId);
    Task<IList<string>> SyncCompanyContacts(int companyId, IList<(string Email, string FirstName, string LastName)> users, bool markNotMatchedInactive, bool testMode);
    Task<IList<ConnectWiseApiReference>> GetCompanySites(int companyId, bool withActiveContactOnly);
}
