using TalleRex.EnterpriseServer.Base.CheckIn;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Code.CheckIn;
using TalleRex.EnterpriseServer.Code.Background;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    /// <summary>
    /// Async facade over esCheckInController for time tracking, lunch reservations, approvals and
    /// paid time off. Every member awaits the wrapped call directly, since that controller already
    /// returns tasks.
    /// </summary>
    public class esCheckIn
    {
        /// <summary>
        /// Set only in the constructor; the initial null is always overwritten before any method
        /// can run.
        /// </summary>
        private readonly esCheckInController _base = null;

        public esCheckIn(ICheckInService checkInService, ICheckInApprovalService checkInApprovalService,
            ILunchService lunchInService, IBackgroundController backgroundController, IPtoService ptoService)
        {
            // The five services are handed to the wrapped controller, and this class keeps no
            // other reference to them.
            _base = new esCheckInController(checkInService, checkInApprovalService, lunchInService,
                backgroundController, ptoService);
        }

        /// <summary>
        /// A null accountId is forwarded unchanged; the lunch methods below document null as
        /// meaning the currently logged-in user.
        /// </summary>
        public async Task<CheckInPeriod> GetTimeEntriesAsync(int? accountId, DateTimeOffset startDate,
            DateTimeOffset endDate)
        {
            return await _base.GetTimeEntries(accountId, startDate, endDate);
        }

        public async Task<TimeEntry> GetDefaultTimeEntryAsync(int? accountId, DateTimeOffset startDate,
            DateTimeOffset endDate)
        {
            return await _base.GetDefaultTimeEntry(accountId, startDate, endDate);
        }

        public async Task<TimeEntry> GetTimeEntryByIdAsync(int id)
        {
            return await _base.GetTimeEntryById(id);
        }

        public async Task<CheckInPeriodTotal> GetTotalTimeEntriesAsync(DateTimeOffset startDate, DateTimeOffset endDate)
        {
            return await _base.GetTotalTimeEntries(startDate, endDate);
        }

        /// <summary>
        /// This method takes DateTime bounds while the ticket variant below takes DateTimeOffset,
        /// so callers must convert accordingly.
        /// </summary>
        public async Task<Base.ConnectWise.Api.ConnectWiseApiTicketTimeEntry[]> GetPtoTimeEntriesForMemberAsync(string identifier, DateTime startTime,
            DateTime endTime)
        {
            return await _base.GetPtoTimeEntriesForMember(identifier, startTime, endTime);
        }

        public async Task<Base.ConnectWise.Api.ConnectWiseApiTicketTimeEntry[]> GetTicketTimeEntriesForMemberAsync(string identifier, DateTimeOffset startDate,
            DateTimeOffset endDate)
        {
            return await _base.GetTicketTimeEntriesForMember(identifier, startDate, endDate);
        }

        public async Task<bool> CanCheckInAsync()
        {
            return await _base.CanCheckIn();
        }

        public async Task<TimeEntry> GetCheckInAsync(int? accountId)
        {
            return await _base.GetCheckIn(accountId);
        }

        public async Task<TimeEntry> CheckInAsync(int? accountId, AddCheckIn checkIn)
        {
            return await _base.CheckIn(accountId, checkIn);
        }

        public async Task<int> AddTimeEntryAsync(TimeEntry timeEntry)
        {
            return await _base.AddTimeEntry(timeEntry);
        }

        public async Task<int> EditTimeEntryAsync(TimeEntry timeEntry)
        {
            return await _base.EditTimeEntry(timeEntry);
        }

        public async Task<int> AddTimeEntryPointAsync(TimeEntryPoint timeEntryPoint)
        {
            return await _base.AddTimeEntryPoint(timeEntryPoint);
        }

        public async Task<int> EditTimeEntryPointAsync(TimeEntryPoint timeEntryPoint)
        {
            return await _base.EditTimeEntryPoint(timeEntryPoint);
        }

        public async Task DeleteTimeEntryAsync(int id)
        {
            await _base.DeleteTimeEntry(id);
        }

        public async Task DeleteTimeEntryPointAsync(int id)
        {
            await _base.DeleteTimeEntryPoint(id);
        }

        /// <summary>
        /// When checkOutTime is null it is forwarded as null, and the choice of time is left to the
        /// wrapped controller.
        /// </summary>
        public async Task<TimeEntry> CheckOutAsync(int? accountId, DateTimeOffset? checkOutTime = null)
        {
            return await _base.CheckOut(accountId, checkOutTime);
        }

        public async Task<CheckInCustomer[]> GetCustomersAsync()
        {
            // ToArray copies the returned sequence into an array for the portal, so an empty
            // result becomes an empty array and later changes to the source are not seen.
            return (await _base.GetCustomers()).ToArray();
        }

        public async Task<Employee[]> GetEmployeesAsync()
        {
            return (await _base.GetEmployees()).ToArray();
        }

        public async Task<CheckInTicket[]> GetTicketsAsync(int customerId)
        {
            return (await _base.GetTickets(customerId)).ToArray();
        }

        public async Task LockWeekForEmployeesAsync(int[] employeeIds, DateTime weekDate)
        {
            // Each id in employeeIds is handled for the same week, identified by weekDate.
            await _base.LockWeekForEmployees(employeeIds, weekDate);
        }

        public async Task UnlockWeekForEmployeesAsync(int[] employeeIds, DateTime weekDate)
        {
            await _base.UnlockWeekForEmployees(employeeIds, weekDate);
        }

        /// <summary>
        /// The result is bool[] rather than keyed by employee, so callers must match entries to
        /// employeeIds by position.
        /// </summary>
        public async Task<bool[]> GetLockedWeekStatusForEmployeesAsync(int[] employeeIds, DateTime weekDate,
            DayOfWeek startOfWeekDay)
        {
            return await _base.GetLockedWeekStatusForEmployees(employeeIds, weekDate, startOfWeekDay);
        }

        /// <summary>
        /// Unlike the locked-status call, this result is keyed by employee id rather than matched
        /// by position.
        /// </summary>
        public async Task<Dictionary<int, WeekApprovalInfo>> GetWeekApprovalInfoForEmployeesAsync(
            int[] employeeIds, DateTime weekDate, DayOfWeek startOfWeekDay)
        {
            return await _base.GetWeekApprovalInfoForEmployees(employeeIds, weekDate, startOfWeekDay);
        }

        /// <summary>
        /// Checks if the week is unlocked for all employees (individually or globally)
        /// </summary>
        /// <param name="weekDate">Week date</param>
        public async Task<bool> CheckIfWeekIsUnlockedAsync(DateTime weekDate)
        {
            // Per the summary, true means the week is unlocked for every employee, whether
            // individually or globally.
            return await _base.CheckIfWeekIsUnlocked(weekDate);
        }

        public async Task<bool> CheckIfWeekIsUnlockedForUserAsync(int? accountId, DateTime weekDate)
        {
            return await _base.CheckIfWeekIsUnlockedForUser(accountId, weekDate);
        }

        /// <summary>
        /// excludeWeekStart leaves that one week out of the count of past-due weeks, for example
        /// the current week.
        /// </summary>
        public async Task<int> GetPastDueUnlockedWeeksCountAsync(DateTime excludeWeekStart)
        {
            return await _base.GetPastDueUnlockedWeeksCount(excludeWeekStart);
        }

        public async Task<DateTimeOffset[]> GetMissedCheckoutDatesAsync()
        {
            return (await _base.GetMissedCheckoutDates()).ToArray();
        }

        public async Task LockMyWeekAsync(DateTime weekDate)
        {
            await _base.LockMyWeek(weekDate);
        }

        /// <summary>
        /// Request-based form of LockMyWeekAsync; whatever the request object carries beyond the
        /// week date is interpreted by the wrapped controller.
        /// </summary>
        public async Task LockMyWeekWithRequestAsync(LockWeekRequest request)
        {
            await _base.LockMyWeekWithRequest(request);
        }

        public async Task UnlockMyWeekAsync(DateTime weekDate)
        {
            await _base.UnlockMyWeek(weekDate);
        }

        public async Task<PagedData<CheckInTrackingHistory>> GetCheckInTrackingHistoryAsync(
            DataQueryOptions queryOptions)
        {
            return await _base.GetCheckInTrackingHistory(queryOptions);
        }

        public async Task<byte[]> GetCheckInTrackingHistoryExcelReportAsync()
        {
            return await _base.GetCheckInTrackingHistoryExcelReport();
        }

        public async Task<byte[]> GetTotalModelExcelReportAsync(DateTimeOffset startDate, DateTimeOffset endDate)
        {
            return await _base.GetTotalModelExcelReport(startDate, endDate);
        }


        /// <summary>
        /// Gets the lunch time entry point for the specified user and day
        /// </summary>
        /// <param name="accountId">User account id (null for currently logged in user)</param>
        /// <param name="day">Date to retrieve lunch for</param>
        /// <param name="excludePointId">Point to exclude (to fetch the previous point)</param>
        public async Task<TimeEntryPoint> GetLunchAsync(int? accountId, DateTime day, int? excludePointId)
        {
            // Passing the id of the current lunch point as excludePointId returns the point before
            // it rather than the same point.
            return await _base.GetLunch(accountId, day, excludePointId);
        }

        /// <summary>
        /// Gets the lunch reserve schedule for availability for the specified user and day
        /// </summary>
        /// <param name="accountId">User account id (null for currently logged in user)</param>
        /// <param name="day">Date to retrieve lunch reserve schedule</param>
        public async Task<LunchReserve[]> GetAvailableLunchReservesAsync(int? accountId, DateTime day)
        {
            // Returns the reserve slots still open, whereas GetLunchReservesAsync returns the
            // reservations already made.
            return (await _base.GetAvailableLunchReserves(accountId, day)).ToArray();
        }

        /// <summary>
        /// Gets the lunch reserve schedule for the specified user and day
        /// </summary>
        /// <param name="accountId">User account id (null for currently logged in user)</param>
        /// <param name="day">Date to retrieve lunch reserve schedule</param>
        public async Task<LunchReserve[]> GetLunchReservesAsync(int? accountId, DateTime day)
        {
            return (await _base.GetLunchReserves(accountId, day)).ToArray();
        }

        public async Task<LunchReserve> AddLunchReserveAsync(int? accountId, DateTimeOffset lunchStart)
        {
            return await _base.AddLunchReserve(accountId, lunchStart);
        }

        /// <summary>
        /// forceAdd is passed through so the wrapped controller can decide whether to add a reserve
        /// it would otherwise refuse.
        /// </summary>
        public async Task<LunchReserve> AddLunchReserveForcedAsync(int? accountId, DateTimeOffset lunchStart,
            bool forceAdd)
        {
            return await _base.AddLunchReserveForced(accountId, lunchStart, forceAdd);
        }

        /// <summary>
        /// Removes every reserve for that user on the given day, not a single reservation.
        /// </summary>
        public async Task DeleteLunchReservesAsync(int? accountId, DateTime day)
        {
            await _base.DeleteLunchReserves(accountId, day);
        }

        /// <summary>
        /// Searches check-in approval history with pagination
        /// </summary>
        /// <param name="filters">Approval request filters</param>
        public async Task<PagedData<CheckInApprovalHistoryItem>> GetApprovalHistoryItemsAsync(
            ApprovalRequestFilters filters)
        {
            return await _base.GetApprovalHistoryItems(filters);
        }

        /// <summary>
        /// Gets the detail of a specified approval request
        /// </summary>
        /// <param name="headRequestId">Id of the head request</param>
        public async Task<CheckInApprovalRequestDetail> GetApprovalRequestDetailAsync(int headRequestId)
        {
            return await _base.GetApprovalRequestDetail(headRequestId);
        }

        /// <summary>
        /// Approves the specified entry requests
        /// </summary>
        /// <param name="requestIds">Ids of the requests (can be head ids or child ids)</param>
        public async Task ApproveTimeEntryPointAsync(int[] requestIds)
        {
            // requestIds may mix head and child request ids; how they are resolved is left to the
            // wrapped controller.
            await _base.ApproveTimeEntryPoint(requestIds);
        }

        /// <summary>
        /// Declines the specified requests
        /// </summary>
        /// <param name="requestIds">Ids of the requests (can be head request ids or child ids)</param>
        public async Task DeclineTimeEntryPointAsync(int[] requestIds)
        {
            await _base.DeclineTimeEntryPoint(requestIds);
        }

        /// <summary>
        /// Approves a child request
        /// </summary>
        /// <param name="childRequestId">Id of child request to approve</param>
        public async Task ApproveChildRequestAsync(int childRequestId)
        {
            await _base.ApproveChildRequest(childRequestId);
        }

        /// <summary>
        /// Declines a child request
        /// </summary>
        /// <param name="childRequestId">Id of child request to decline</param>
        public async Task DeclineChildRequestAsync(int childRequestId)
        {
            await _base.DeclineChildRequest(childRequestId);
        }

        // PTO Request Methods

        /// <summary>
        /// Creates a PTO request
        /// </summary>
        /// <param name="request">PTO request details</param>
        public async Task CreatePtoRequestAsync(PtoRequest request)
        {
            await _base.CreatePtoRequest(request);
        }

        /// <summary>
        /// Gets PTO requests for a user
        /// </summary>
        /// <param name="queryOptions">Query options for pagination</param>
        /// <param name="userId">User id to filter by (null for current user)</param>
        public async Task<PagedData<PtoRequest>> GetPtoRequestsAsync(DataQueryOptions queryOptions, int? userId = null)
        {
            return await _base.GetPtoRequests(queryOptions, userId);
        }

        /// <summary>
        /// Approves PTO requests
        /// </summary>
        /// <param name="requestIds">Ids of the requests to approve</param>
        public async Task<ResultObject> ApprovePtoRequestsAsync(int[] requestIds)
        {
            // Unlike decline and cancel, approval returns a ResultObject, so callers must read it
            // to learn of any failure.
            return await _base.ApprovePtoRequests(requestIds);
        }

        /// <summary>
        /// Declines PTO requests
        /// </summary>
        /// <param name="requestIds">Ids of the requests to decline</param>
        public async Task DeclinePtoRequestsAsync(int[] requestIds)
        {
            await _base.DeclinePtoRequests(requestIds);
        }

        /// <summary>
        /// Cancels PTO requests
        /// </summary>
        public async Task CancelPtoRequestsAsync(int[] requestIds, int? userId, string reason)
        {
            // Here userId is nullable and a reason is required, unlike the approve and decline
            // calls.
            await _base.CancelPtoRequests(requestIds, userId, reason);
        }

        /// <summary>
        /// Checks if a PTO request has date conflicts with existing requests
        /// </summary>
        /// <param name="userId">User id</param>
        /// <param name="dateFrom">Start date of the PTO request</param>
        /// <param name="dateTo">End date of the PTO request</param>
        /// <param name="excludeRequestId">Request id to exclude from conflict check</param>
        public async Task<bool> HasPtoDateConflictAsync(int userId, DateTime dateFrom, DateTime dateTo,
            int? excludeRequestId = null)
        {
            // Pass excludeRequestId when editing an existing request, so that it does not count as
            // conflicting with itself.
            return await _base.HasPtoDateConflict(userId, dateFrom, dateTo, excludeRequestId);
        }

        public async Task<Base.MailTemplate.Models.UsersNotCheckedInReportLetter[]> GetUsersNotCheckedInAsync(DateTimeOffset checkDateTime)
        {
            return (await _base.GetUsersNotCheckedIn(checkDateTime)).ToArray();
        }
    }
}
