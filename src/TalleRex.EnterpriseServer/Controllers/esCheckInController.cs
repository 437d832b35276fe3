using TalleRex.EnterpriseServer.Base.CheckIn;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;
using TalleRex.EnterpriseServer.Base.MailTemplate.Models;
using TalleRex.EnterpriseServer.Code.Background;
using TalleRex.EnterpriseServer.Code.CheckIn;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esCheckIn: passes each call on to the service that does the work, with the arguments as given:
/// time entries and week locks to the check-in service, lunches to the lunch service, approval requests to the
/// approval service and paid time off to the PTO service.
/// </summary>
public class esCheckInController
{
    private readonly ICheckInService _checkInService;
    private readonly ICheckInApprovalService _checkInApprovalService;
    private readonly ILunchService _lunchService;
    private readonly IBackgroundController _backgroundController;
    private readonly IPtoService _ptoService;

    public esCheckInController(ICheckInService checkInService, ICheckInApprovalService checkInApprovalService, ILunchService lunchService, IBackgroundController backgroundController, IPtoService ptoService)
    {
        _checkInService = checkInService;
        _checkInApprovalService = checkInApprovalService;
        _lunchService = lunchService;
        _backgroundController = backgroundController;
        _ptoService = ptoService;
    }

    public Task<CheckInPeriod> GetTimeEntries(int? accountId, DateTimeOffset startDate, DateTimeOffset endDate) => _checkInService.GetTimeEntries(accountId, startDate, endDate);

    public Task<TimeEntry> GetDefaultTimeEntry(int? accountId, DateTimeOffset startDate, DateTimeOffset endDate) => _checkInService.GetDefaultTimeEntry(accountId, startDate, endDate);

    public Task<TimeEntry> GetTimeEntryById(int id) => _checkInService.GetTimeEntryById(id);

    public Task<CheckInPeriodTotal> GetTotalTimeEntries(DateTimeOffset startDate, DateTimeOffset endDate) => _checkInService.GetTotalTimeEntries(startDate, endDate);

    public Task<ConnectWiseApiTicketTimeEntry[]> GetPtoTimeEntriesForMember(string identifier, DateTime startTime, DateTime endTime) => _checkInService.GetPtoTimeEntriesForMember(identifier, startTime, endTime);

    public Task<ConnectWiseApiTicketTimeEntry[]> GetTicketTimeEntriesForMember(string identifier, DateTimeOffset startDate, DateTimeOffset endDate) => _checkInService.GetTicketTimeEntriesForMember(identifier, startDate, endDate);

    public Task<bool> CanCheckIn() => _checkInService.CanCheckIn();

    public Task<TimeEntry> GetCheckIn(int? accountId) => _checkInService.GetCheckIn(accountId);

    public Task<TimeEntry> CheckIn(int? accountId, AddCheckIn checkIn) => _checkInService.CheckIn(accountId, checkIn);

    public Task<int> AddTimeEntry(TimeEntry timeEntry) => _checkInService.AddTimeEntry(timeEntry);

    public Task<int> EditTimeEntry(TimeEntry timeEntry) => _checkInService.EditTimeEntry(timeEntry);

    public Task<int> AddTimeEntryPoint(TimeEntryPoint timeEntryPoint) => _checkInService.AddTimeEntryPoint(timeEntryPoint);

    public Task<int> EditTimeEntryPoint(TimeEntryPoint timeEntryPoint) => _checkInService.EditTimeEntryPoint(timeEntryPoint);

    public Task DeleteTimeEntry(int id) => _checkInService.DeleteTimeEntry(id);

    public Task DeleteTimeEntryPoint(int id) => _checkInService.DeleteTimeEntryPoint(id);

    public Task<TimeEntry> CheckOut(int? accountId, DateTimeOffset? checkOutTime = null) => _checkInService.CheckOut(accountId, checkOutTime);

    public Task<IEnumerable<CheckInCustomer>> GetCustomers() => _checkInService.GetCustomers();

    public Task<IEnumerable<Employee>> GetEmployees() => _checkInService.GetEmployees();

    public Task<IEnumerable<CheckInTicket>> GetTickets(int customerId) => _checkInService.GetTickets(customerId);

    public Task LockWeekForEmployees(int[] employeeIds, DateTime weekDate) => _checkInService.LockWeekForEmployees(employeeIds, weekDate);

    public Task UnlockWeekForEmployees(int[] employeeIds, DateTime weekDate) => _checkInService.UnlockWeekForEmployees(employeeIds, weekDate);

    public Task<bool[]> GetLockedWeekStatusForEmployees(int[] employeeIds, DateTime weekDate, DayOfWeek startOfWeekDay) => _checkInService.GetLockedWeekStatusForEmployees(employeeIds, weekDate, startOfWeekDay);

    public Task<Dictionary<int, WeekApprovalInfo>> GetWeekApprovalInfoForEmployees(int[] employeeIds, DateTime weekDate, DayOfWeek startOfWeekDay) => _checkInService.GetWeekApprovalInfoForEmployees(employeeIds, weekDate, startOfWeekDay);

    public Task<bool> CheckIfWeekIsUnlocked(DateTime weekDate) => _checkInService.CheckIfWeekIsUnlocked(weekDate);

    public Task<bool> CheckIfWeekIsUnlockedForUser(int? accountId, DateTime weekDate) => _checkInService.CheckIfWeekIsUnlockedForUser(accountId, weekDate);

    public Task<int> GetPastDueUnlockedWeeksCount(DateTime excludeWeekStart) => _checkInService.GetPastDueUnlockedWeeksCount(excludeWeekStart);

    public Task<IEnumerable<DateTimeOffset>> GetMissedCheckoutDates() => _checkInService.GetMissedCheckoutDates();

    public Task LockMyWeek(DateTime weekDate) => _checkInService.LockMyWeek(weekDate);

    public Task LockMyWeekWithRequest(LockWeekRequest request) => _checkInService.LockMyWeekWithRequest(request);

    public Task UnlockMyWeek(DateTime weekDate) => _checkInService.UnlockMyWeek(weekDate);

    public Task<PagedData<CheckInTrackingHistory>> GetCheckInTrackingHistory(DataQueryOptions queryOptions) => _checkInService.GetCheckInTrackingHistory(queryOptions);

    public Task<byte[]> GetCheckInTrackingHistoryExcelReport() => _checkInService.GetCheckInTrackingHistoryExcelReport();

    public Task<byte[]> GetTotalModelExcelReport(DateTimeOffset startDate, DateTimeOffset endDate) => _checkInService.GetTotalModelExcelReport(startDate, endDate);

    public Task<TimeEntryPoint> GetLunch(int? accountId, DateTime day, int? excludePointId) => _lunchService.GetLunch(accountId, day, excludePointId);

    public Task<IEnumerable<LunchReserve>> GetAvailableLunchReserves(int? accountId, DateTime day) => _lunchService.GetAvailableLunchReserves(accountId, day);

    public Task<IEnumerable<LunchReserve>> GetLunchReserves(int? accountId, DateTime day) => _lunchService.GetLunchReserves(accountId, day);

    public Task<LunchReserve> AddLunchReserve(int? accountId, DateTimeOffset lunchStart) => _lunchService.AddLunchReserve(accountId, lunchStart);

    public Task<LunchReserve> AddLunchReserveForced(int? accountId, DateTimeOffset lunchStart, bool forceAdd) => _lunchService.AddLunchReserveForced(accountId, lunchStart, forceAdd);

    public Task DeleteLunchReserves(int? accountId, DateTime day) => _lunchService.DeleteLunchReserves(accountId, day);

    public Task<PagedData<CheckInApprovalHistoryItem>> GetApprovalHistoryItems(ApprovalRequestFilters filters) => _checkInApprovalService.GetApprovalHistoryItems(filters);

    public Task<CheckInApprovalRequestDetail> GetApprovalRequestDetail(int headRequestId) => _checkInApprovalService.GetApprovalRequestDetail(headRequestId);

    public Task ApproveTimeEntryPoint(int[] requestIds) => _checkInApprovalService.ApproveTimeEntryPoint(requestIds);

    public Task DeclineTimeEntryPoint(int[] requestIds) => _checkInApprovalService.DeclineTimeEntryPoint(requestIds);

    public Task ApproveChildRequest(int childRequestId) => _checkInApprovalService.ApproveChildRequest(childRequestId);

    public Task DeclineChildRequest(int childRequestId) => _checkInApprovalService.DeclineChildRequest(childRequestId);

    public Task CreatePtoRequest(PtoRequest request) => _ptoService.CreatePtoRequest(request);

    public Task<PagedData<PtoRequest>> GetPtoRequests(DataQueryOptions queryOptions, int? userId = null) => _ptoService.GetPtoRequests(queryOptions, userId);

    public Task<ResultObject> ApprovePtoRequests(int[] requestIds) => _ptoService.ApprovePtoRequests(requestIds);

    public Task DeclinePtoRequests(int[] requestIds) => _ptoService.DeclinePtoRequests(requestIds);

    public Task CancelPtoRequests(int[] requestIds, int? userId, string reason) => _ptoService.CancelPtoRequests(requestIds, userId, reason);

    public Task<bool> HasPtoDateConflict(int userId, DateTime dateFrom, DateTime dateTo, int? excludeRequestId = null) => _ptoService.HasPtoDateConflict(userId, dateFrom, dateTo, excludeRequestId);

    public Task<IEnumerable<UsersNotCheckedInReportLetter>> GetUsersNotCheckedIn(DateTimeOffset checkDateTime) => _checkInService.GetUsersNotCheckedIn(checkDateTime);
}
