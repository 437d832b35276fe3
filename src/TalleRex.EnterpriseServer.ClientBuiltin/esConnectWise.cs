/*
 * Exposes ConnectWise operations as awaitable methods over a single esConnectWiseController,
 * covering ticket counts, SLA figures, service-watch reports, system members, schedules, SmileBack
 * and sentiment data, Excel exports and customer ticket actions. The constructor builds that
 * controller from the injected services. Every method forwards to the matching controller method
 * and returns its result. Some calls are wrapped in Task.Run, some sequence results are copied
 * into arrays, and one method turns an email array into a list before forwarding. The class holds
 * no state besides the controller, so its calls need no particular order.
 */
namespace TalleRex.EnterpriseServer.ClientBuiltin;

using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.ConnectWise;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;
using TalleRex.EnterpriseServer.Code.ExchangeServer;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.EnterpriseServer.Code.CheckIn;
using TalleRex.EnterpriseServer.Controllers;

public class esConnectWise
{
  /// <summary>
  /// Created once in the constructor and shared by every method; every result comes from this
  /// controller.
  /// </summary>
  readonly esConnectWiseController _base;

    /// <summary>
    /// Passes all nine dependencies, including the SecurityContext, to the controller in the order
    /// its constructor takes them; the wrapper does not use any of them directly.
    /// </summary>
    public esConnectWise(IConnectWisePolicy connectWisePolicy, IConnectWiseController connectWiseController, IAzureIndexConnector azureIndexConnector, IUserController userController, IExchangeServerController exchangeServerController, ICheckInService checkInService, ISystemController systemController, ISentimentReportService sentimentReportService, SecurityContext securityContext)
    {
    _base = new esConnectWiseController(connectWisePolicy, connectWiseController, azureIndexConnector, userController, exchangeServerController, checkInService, systemController, sentimentReportService, securityContext);
    }

    public async Task<bool> IsCwMemberAsync(string email)
    {
        return await _base.IsCwMember(email);
    }

    public async Task<bool> IsConnectWiseIntegrationEnabledAsync()
    {
        // Task.Run runs the controller call on a thread-pool thread and yields its bool; if the
        // call throws, the exception surfaces at this await.
        return await Task.Run(() => _base.IsConnectWiseIntegrationEnabled());
    }

    public async Task<IDictionary<ConnectWiseApiTicketScores, double>> GetTicketsCountAsync()
    {
        return await _base.GetTicketsCount();
    }

    public async Task<IDictionary<ConnectWiseApiTicketScores, double>> GetTicketsCountByUserIdAsync(int userId)
    {
        return await _base.GetTicketsCountByUserId(userId);
    }

    public async Task<IDictionary<string, int>> GetTicketsCountByClientsAsync()
    {
        return await _base.GetTicketsCountByClients();
    }

    public async Task<IDictionary<DayOfWeek, int>> GetResolvedTicketsWeekCountAsync(int userId)
    {
        return await _base.GetResolvedTicketsWeekCount(userId);
    }

    public async Task<IEnumerable<ConnectWiseTicketType>> GetOpenTicketTypesAsync()
    {
        return await _base.GetOpenTicketTypes();
    }

    /// <summary>
    /// When ticketIds, dateFrom and dateTo are omitted they are null, and they reach the controller
    /// as null, so any filtering on them is decided there.
    /// </summary>
    public async Task<ConnectWiseApiTicketTinyPaged> GetSlaTicketDetailsAsync(
        int page, int pageSize, string owner, string type, IList<int> ticketIds = null, DateTime? dateFrom = null, DateTime? dateTo = null)
    {
        return await _base.GetSlaTicketDetails(page, pageSize, owner, type, ticketIds, dateFrom, dateTo);
    }

    public async Task<IDictionary<ConnectWiseApiSlaScores, string>> GetSlaValuesAsync()
    {
        return await _base.GetSlaValues();
    }

    /// <summary>
    /// When omitted, followUpThreshold is 3 and oldTicketAgeDays is 14. The three detail methods
    /// below use the same defaults, so a summary and its detail pages use equal thresholds unless a
    /// caller overrides one side.
    /// </summary>
    public async Task<ServiceWatchData> GetServiceWatchDataAsync(
        DateTime from, DateTime to, int followUpThreshold = 3, int oldTicketAgeDays = 14)
    {
        return await _base.GetServiceWatchData(from, to, followUpThreshold, oldTicketAgeDays);
    }

    /// <summary>
    /// page, pageSize and the optional owner go to the controller unchanged; nothing is checked
    /// here, so zero or negative page values reach the controller as given.
    /// </summary>
    public async Task<ServiceWatchTicketPaged> GetServiceWatchMissedDetailsAsync(
        DateTime from, DateTime to, int page, int pageSize,
        string owner = null, int followUpThreshold = 3, int oldTicketAgeDays = 14)
    {
        return await _base.GetServiceWatchMissedDetails(from, to, page, pageSize, owner, followUpThreshold, oldTicketAgeDays);
    }

    public async Task<ServiceWatchTicketPaged> GetServiceWatchFollowUpsDetailsAsync(
        DateTime from, DateTime to, int page, int pageSize,
        string owner = null, int followUpThreshold = 3, int oldTicketAgeDays = 14)
    {
        return await _base.GetServiceWatchFollowUpsDetails(from, to, page, pageSize, owner, followUpThreshold, oldTicketAgeDays);
    }

    public async Task<ServiceWatchTicketPaged> GetServiceWatchOldTicketsDetailsAsync(
        DateTime from, DateTime to, int page, int pageSize,
        string owner = null, int followUpThreshold = 3, int oldTicketAgeDays = 14)
    {
        return await _base.GetServiceWatchOldTicketsDetails(from, to, page, pageSize, owner, followUpThreshold, oldTicketAgeDays);
    }

    public async Task<IDictionary<ConnectWiseApiSlaScores, string>> GetSlaValuesByUserIdAsync(int userId)
    {
        return await _base.GetSlaValuesByUserId(userId);
    }

    public async Task<IEnumerable<ConnectWiseSystemMember>> GetSystemMembersIncludedInEmployeeReportAsync()
    {
        return await _base.GetSystemMembersIncludedInEmployeeReport();
    }

    public async Task<ConnectWiseSystemMember> GetSystemMemberByExchangeAccountIdAsync(int exchangeAccountId)
    {
        return await _base.GetSystemMemberByExchangeAccountId(exchangeAccountId);
    }

    public async Task<IList<int>> GetMergedChildTicketsIdsAsync(int ticketId)
    {
        return await _base.GetMergedChildTicketsIds(ticketId);
    }

    public async Task<IEnumerable<ConnectWiseSystemMember>> GetSystemMembersWithTicketDetailsAsync(DateTime? dateFrom, DateTime? dateTo, string owner = null)
    {
        return await _base.GetSystemMembersWithTicketDetails(dateFrom, dateTo, owner);
    }

    public async Task<IEnumerable<ConnectWiseSystemMemberWithCheckInDetails>> GetSystemMembersWithCheckInDetailsAsync(DateTime? dateFrom, DateTime? dateTo)
    {
        return await _base.GetSystemMembersWithCheckInDetails(dateFrom, dateTo);
    }

    public async Task<IEnumerable<ConnectWiseSystemMember>> GetAllSystemMembersLightAsync()
    {
        return await _base.GetAllSystemMembersLight();
    }

    public async Task<ConnectWiseApiBoardStatus[]> GetBoardStatusesDetailedAsync(int boardId)
    {
        // The controller result is awaited through Task.Run and then copied by ToArray into a new
        // array; a null result would make ToArray throw ArgumentNullException.
        return (await Task.Run(() => _base.GetBoardStatusesDetailed(boardId))).ToArray();
    }

    public async Task<ConnectWiseApiServicePriority[]> GetServicePrioritiesAsync()
    {
        // ToArray enumerates the controller's sequence after the await, so any deferred
        // enumeration runs here rather than in the caller.
        return (await _base.GetServicePriorities()).ToArray();
    }

    public async Task<IEnumerable<ConnectWiseBoard>> GetBoardsAsync()
    {
        // Uses the same Task.Run pattern, but the sequence is returned as it is rather than copied
        // into an array, unlike the board-status and priority calls.
        return await Task.Run(() => _base.GetBoards());
    }

    public async Task<IEnumerable<ConnectWiseCompanyReference>> GetCompaniesAsync()
    {
        return await Task.Run(() => _base.GetCompanies());
    }

    /// <summary>
    /// company is null when omitted and is forwarded unchanged, together with both dates.
    /// </summary>
    public async Task<ConnectWiseSmileBackData> GetSmileBackDataAsync(DateTime startDate, DateTime endDate, string company = null)
    {
        return await _base.GetSmileBackData(startDate, endDate, company);
    }

    public async Task<ConnectWiseSmileBackData> GetSmileBackDataByUserIdAsync(int userId, DateTime startDate, DateTime endDate)
    {
        return await _base.GetSmileBackDataByUserId(userId, startDate, endDate);
    }

    public async Task<bool> IsSmileBackIntegrationEnabledAsync()
    {
        return await Task.Run(() => _base.IsSmileBackIntegrationEnabled());
    }

    /// <summary>
    /// The nullable dates and the owner and type filters pass through without checks; the returned
    /// bytes are the controller's output as is.
    /// </summary>
    public async Task<byte[]> ExportSLADetailsToExcelAsync(DateTime? dateFrom, DateTime? dateTo, string owner, string type)
    {
        return await _base.ExportSLADetailsToExcel(dateFrom, dateTo, owner, type);
    }

    public async Task<byte[]> GetOpportunitiesTemplateAsync()
    {
        return await _base.GetOpportunitiesTemplate();
    }

    /// <summary>
    /// The workbook bytes go to the controller untouched, and the bool result is the controller's.
    /// </summary>
    public async Task<bool> SetOpportunitiesExcelReportAsync(byte[] excelReport)
    {
        return await _base.SetOpportunitiesExcelReport(excelReport);
    }

    /// <summary>
    /// Forwards to the controller's GetDailySchedulesAsync with the user and day unchanged.
    /// </summary>
    public async Task<IEnumerable<CwScheduleEntry>> GetDailySchedulesAsyncAsync(string user, DateTime day)
    {
        return await _base.GetDailySchedulesAsync(user, day);
    }

    /// <summary>
    /// Takes DateTimeOffset bounds, unlike the DateTime used by the daily call, so each bound
    /// carries its offset through to the controller.
    /// </summary>
    public async Task<IEnumerable<CwScheduleEntry>> GetSchedulesAsync(string user, DateTimeOffset startDate, DateTimeOffset endDate)
    {
        return await _base.GetSchedules(user, startDate, endDate);
    }

    public async Task<CwScheduleEntry> GetNextFreeScheduleAsync(string user)
    {
        return await _base.GetNextFreeSchedule(user);
    }

    public async Task<IEnumerable<CwScheduleEntry>> GetNextFreeScheduleIntervalsAsync(string user)
    {
        return await _base.GetNextFreeScheduleIntervals(user);
    }

    /// <summary>
    /// checkCalendarConflicts is true when omitted; the member ids and the check time are forwarded
    /// unchanged.
    /// </summary>
    public async Task<MemberAvailabilityResult> FilterNotAvailableMembersAsync(IEnumerable<string> availableMemberIds, DateTime checkDateTime, bool checkCalendarConflicts = true)
    {
        return await _base.FilterNotAvailableMembers(availableMemberIds, checkDateTime, checkCalendarConflicts);
    }

    public async Task<SentimentWidgetData> GetSentimentWidgetDataAsync(DateTime dateFrom, DateTime dateTo, string company = null)
    {
        return await _base.GetSentimentWidgetData(dateFrom, dateTo, company);
    }

    public async Task<SentimentWidgetData> GetSentimentWidgetDataByUserIdAsync(int userId, DateTime dateFrom, DateTime dateTo)
    {
        return await _base.GetSentimentWidgetDataByUserId(userId, dateFrom, dateTo);
    }

    public async Task<byte[]> ExportNegativeSentimentTicketsToExcelAsync(DateTime dateFrom, DateTime dateTo, string company = null)
    {
        return await _base.ExportNegativeSentimentTicketsToExcel(dateFrom, dateTo, company);
    }

    public async Task<CustomerCwCompanyRef> GetCustomerCompanyForOrgAsync(int orgItemId)
    {
        return await _base.GetCustomerCompanyForOrg(orgItemId);
    }

    public async Task<int?> FindCustomerContactIdByEmailsAsync(string companyIdentifier, string[] emails)
    {
        // ToList copies the array into a new List before the call. A null array throws
        // ArgumentNullException here, before the controller is reached, and an empty array becomes
        // an empty list.
        return await _base.FindCustomerContactIdByEmails(companyIdentifier, emails.ToList());
    }

    /// <summary>
    /// The awaited sequence is copied into a new array; a null result would make ToArray throw.
    /// </summary>
    public async Task<ConnectWiseApiTicket[]> GetCustomerTicketsAsync(int companyId, int contactId)
    {
        return (await _base.GetCustomerTickets(companyId, contactId)).ToArray();
    }

    /// <summary>
    /// bucket, search, page and pageSize reach the controller unchanged. A caller that pairs this
    /// with the count method for the same bucket and search can derive the page count: 45 tickets
    /// at pageSize 20 gives 3 pages (45 / 20 rounded up).
    /// </summary>
    public async Task<ConnectWiseApiTicketsPage> GetCustomerTicketsPagedAsync(
        int companyId, int contactId, string bucket, string search, int page, int pageSize)
    {
        return await _base.GetCustomerTicketsPaged(companyId, contactId, bucket, search, page, pageSize);
    }

    public async Task<int> GetCustomerTicketsCountAsync(
        int companyId, int contactId, string bucket, string search)
    {
        return await _base.GetCustomerTicketsCount(companyId, contactId, bucket, search);
    }

    public async Task<ConnectWiseApiCustomerTicketTaxonomy> GetCustomerTicketTaxonomyAsync()
    {
        // Uses the same Task.Run wrapping as the other parameterless lookups, and returns the
        // taxonomy object unchanged.
        return await Task.Run(() => _base.GetCustomerTicketTaxonomy());
    }

    /// <summary>
    /// take is forwarded without a range check, and the resulting sequence is copied into an array.
    /// </summary>
    public async Task<ConnectWiseApiUpcomingSchedule[]> GetCustomerUpcomingSchedulesAsync(
        int companyId, int contactId, int take)
    {
        return (await _base.GetCustomerUpcomingSchedules(companyId, contactId, take)).ToArray();
    }

    /// <summary>
    /// Each single-ticket customer call carries the ticket id together with the company id, contact
    /// id, company identifier and contact email. All five are forwarded without checks, so any
    /// matching of the ticket to the customer happens in the controller.
    /// </summary>
    public async Task<ConnectWiseApiCustomerTicket> GetCustomerTicketAsync(
        int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail)
    {
        return await _base.GetCustomerTicket(ticketId, companyId, contactId, companyIdentifier, contactEmail);
    }

    public async Task<ConnectWiseApiCustomerTicketsMetadata> GetCustomerTicketsMetadataAsync()
    {
        return await _base.GetCustomerTicketsMetadata();
    }

    /// <summary>
    /// board is a plain string and priority a CustomerTicketPriority value, both forwarded
    /// unchanged; the returned int comes straight from the controller.
    /// </summary>
    public async Task<int> CreateCustomerTicketAsync(
        int companyId, int contactId, string companyIdentifier, string contactEmail,
        string summary, string description, string board, CustomerTicketPriority priority)
    {
        return await _base.CreateCustomerTicket(
            companyId, contactId, companyIdentifier, contactEmail, summary, description, board, priority);
    }

    /// <summary>
    /// The note body is passed through unchanged, and the bool result is whatever the controller
    /// reports.
    /// </summary>
    public async Task<bool> AddCustomerDiscussionNoteAsync(
        int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail, string body)
    {
        return await _base.AddCustomerDiscussionNote(
            ticketId, companyId, contactId, companyIdentifier, contactEmail, body);
    }

    public async Task<bool> CloseCustomerTicketAsync(
        int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail)
    {
        return await _base.CloseCustomerTicket(ticketId, companyId, contactId, companyIdentifier, contactEmail);
    }

    public async Task<bool> ClearCustomerScheduleAsync(
        int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail)
    {
        return await _base.ClearCustomerSchedule(ticketId, companyId, contactId, companyIdentifier, contactEmail);
    }

    /// <summary>
    /// reason and urgency are free strings passed on without validation.
    /// </summary>
    public async Task<bool> EscalateCustomerTicketAsync(
        int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail,
        string reason, string urgency)
    {
        return await _base.EscalateCustomerTicket(
            ticketId, companyId, contactId, companyIdentifier, contactEmail, reason, urgency);
    }

    /// <summary>
    /// The controller's document list is copied into a new array after the await.
    /// </summary>
    public async Task<ConnectWiseApiDocumentInfo[]> GetCustomerTicketDocumentsAsync(
        int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail)
    {
        return (await _base.GetCustomerTicketDocuments(ticketId, companyId, contactId, companyIdentifier, contactEmail)).ToArray();
    }

    /// <summary>
    /// data, fileName and contentType are forwarded as given; the int result is the controller's.
    /// </summary>
    public async Task<int> UploadCustomerTicketAttachmentAsync(
        int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail,
        byte[] data, string fileName, string contentType)
    {
        return await _base.UploadCustomerTicketAttachment(
            ticketId, companyId, contactId, companyIdentifier, contactEmail, data, fileName, contentType);
    }

    /// <summary>
    /// docId is sent along with the ticket and customer identifiers, and the download object is
    /// returned unchanged.
    /// </summary>
    public async Task<ConnectWiseApiDocumentDownload> DownloadCustomerTicketAttachmentAsync(
        int ticketId, int companyId, int contactId, string companyIdentifier, string contactEmail, int docId)
    {
        return await _base.DownloadCustomerTicketAttachment(
            ticketId, companyId, contactId, companyIdentifier, contactEmail, docId);
    }
}
