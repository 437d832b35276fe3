namespace TalleRex.Core.WebPortal.Controllers.CheckIn
{

    using TalleRex.Core.WebPortal.Dto.CheckIn;
    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
    using TalleRex.Core.WebPortal.Dto.Shared;

    /// <summary>
    /// Actions of the WebPortal server's CheckInController, called by the client through its proxy.
    /// </summary>
    public interface ICheckInController
    {
        Task<bool> ShowCheckInButton();

        Task<ButtonModel?> GetCheckInButtonModel();

        Task<CheckInPolicyUi> GetCheckInPolicy();

        Task<PermissionsModel> GetPermissionsModel();

        Task<TimeEntryHoursModel?> GetTimeEntryHoursModel(int? accountId = null, int? id = null);

        Task<WeekModel> GetWeekModel(DateTime weekDate);

        Task<DayModel?> GetDayModel(int? accountId, DateTime date);

        Task<TotalModelUi> GetTotalModel(DateTime totalDate);

        Task<byte[]> GetTotalModelExcelReport(DateTime startDate, DateTime endDate);

        Task<List<CustomerUi>> GetAllCustomers();

        Task<TimeEntryUi?> AddCheckIn(int? accountId, AddCheckInModel model);

        Task CheckOut();

        Task<TimeEntryUi> GetTimeEntry(int timeEntryId);

        Task<TimeEntryUi?> GetTimeEntryByDate(int? accountId, DateTime date);

        Task EditTimeEntry(TimeEntryUi model);

        Task DeleteTimeEntry(int id);

        Task AddTimeEntryPoint(TimeEntryPointUi checkPoint);

        Task DeleteTimeEntryPoint(int id);

        Task ApproveTimeEntryPoint(int[] ids);

        Task DeclineTimeEntryPoint(int[] ids);

        Task ApproveChildRequest(int childRequestId);

        Task DeclineChildRequest(int childRequestId);

        Task<TicketUi[]?> GetTickets(int customerId);

        Task<string?> GetUserNameByAccountId(int accountId);

        Task<string?> GetEmployeeByAccountId(int accountId);

        Task LockWeekForEmployees(int[] employeeIds, DateTime weekDate);

        Task UnlockWeekForEmployees(int[] employeeIds, DateTime weekDate);

        Task LockMyWeek(DateTime weekDate);

        Task LockMyWeekWithRequest(LockWeekRequest request);

        Task UnlockMyWeek(DateTime weekDate);

        Task<bool> CheckIfWeekIsUnlockedForUser(int? accountId, DateTime weekDate);

        Task<bool[]> GetLockedWeekStatusForEmployeesAsync(int[] employeeIds, DateTime weekDate, DayOfWeek startOfWeekDay);

        Task<Dictionary<int, WeekApprovalInfoUi?>> GetWeekApprovalInfoForEmployeesAsync(int[] employeeIds, DateTime weekDate, DayOfWeek startOfWeekDay);

        Task<TablePagedDataUi<CheckInTrackingHistoryUi>> GetCheckInTrackingHistory(DataQueryOptionsUi dataQueryOptionsUi);

        Task<byte[]> GetCheckInTrackingHistoryExcelReport();

        Task<int[]> GetAuthorizers();

        Task<TablePagedDataUi<CheckInApprovalHistoryItemUi>> GetApprovalHistoryItems(CheckInApprovalRequestFilters filters);

        Task<CheckInApprovalRequestDetailUi?> GetApprovalRequestDetail(int headRequestId);

        Task<TimeEntryHoursModel?> CheckInFromLunch(int timeEntryId);

        Task<List<MissedCheckoutDateUi>> GetMissedCheckoutDates();
    }
}
