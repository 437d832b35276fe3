using TalleRex.EnterpriseServer.Base.CheckIn;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.ConnectWise.Api;
using TalleRex.EnterpriseServer.Base.MailTemplate.Models;

namespace TalleRex.EnterpriseServer.Code.CheckIn;

/// <summary>
/// Time tracking: check-ins and their points, check-out, week locks and the check-in reports.
/// A null accountId means the currently logged-in user.
/// </summary>
public interface ICheckInService
{
    Task<CheckInPeriod> GetTimeEntries(int? accountId, DateTimeOffset startDate, DateTimeOffset endDate);
    Task<TimeEntry> GetDefaultTimeEntry(int? accountId, DateTimeOffset startDate, DateTimeOffset endDate);
    Task<TimeEntry> GetTimeEntryById(int id);
    Task<CheckInPeriodTotal> GetTotalTimeEntries(DateTimeOffset startDate, DateTimeOffset endDate);
    Task<ConnectWiseApiTicketTimeEntry[]> GetPtoTimeEntriesForMember(string identifier, DateTime startTime, DateTime endTime);
    Task<ConnectWiseApiTicketTimeEntry[]> GetTicketTimeEntriesForMember(string identifier, DateTimeOffset startDate, DateTimeOffset endDate);
    Task<bool> CanCheckIn();
    Task<TimeEntry> GetCheckIn(int? accountId);
    Task<TimeEntry> CheckIn(int? accountId, AddCheckIn checkIn);
    Task<int> AddTimeEntry(TimeEntry timeEntry);
    Task<int> EditTimeEntry(TimeEntry timeEntry);
    Task<int> AddTimeEntryPoint(TimeEntryPoint timeEntryPoint);
    Task<int> EditTimeEntryPoint(TimeEntryPoint timeEntryPoint);
    Task DeleteTimeEntry(int id);
    Task DeleteTimeEntryPoint(int id);
    Task<TimeEntry> CheckOut(int? accountId, DateTimeOffset? checkOutTime = null);
    Task<IEnumerable<CheckInCustomer>> GetCustomers();
    Task<IEnumerable<Employee>> GetEmployees();
    Task<IEnumerable<CheckInTicket>> GetTickets(int customerId);
    Task LockWeekForEmployees(int[] employeeIds, DateTime weekDate);
    Task UnlockWeekForEmployees(int[] employeeIds, DateTime weekDate);
    Task<bool[]> GetLockedWeekStatusForEmployees(int[] employeeIds, DateTime weekDate, DayOfWeek startOfWeekDay);
    Task<Dictionary<int, WeekApprovalInfo>> GetWeekApprovalInfoForEmployees(int[] employeeIds, DateTime weekDate, DayOfWeek startOfWeekDay);
    Task<bool> CheckIfWeekIsUnlocked(DateTime weekDate);
    Task<bool> CheckIfWeekIsUnlockedForUser(int? accountId, DateTime weekDate);
    Task<int> GetPastDueUnlockedWeeksCount(DateTime excludeWeekStart);
    Task<IEnumerable<DateTimeOffset>> GetMissedCheckoutDates();
    Task LockMyWeek(DateTime weekDate);
    Task LockMyWeekWithRequest(LockWeekRequest request);
    Task UnlockMyWeek(DateTime weekDate);
    Task<PagedData<CheckInTrackingHistory>> GetCheckInTrackingHistory(DataQueryOptions queryOptions);
    Task<byte[]> GetCheckInTrackingHistoryExcelReport();
    Task<byte[]> GetTotalModelExcelReport(DateTimeOffset startDate, DateTimeOffset endDate);
    Task<IEnumerable<UsersNotCheckedInReportLetter>> GetUsersNotCheckedIn(DateTimeOffset checkDateTime);
}
