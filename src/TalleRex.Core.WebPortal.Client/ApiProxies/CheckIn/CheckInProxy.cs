/*
 * Client-side proxy that turns each check-in controller operation into a POST to a route under
 * CheckIn/CheckIn, handing the request body and, where given, a cancellation token and timeout to
 * helpers inherited from ProxyBase. Every operation comes as a pair of overloads: one that passes
 * only the route and body, and one that also forwards cancellationToken and timeout. The last
 * route segment is built with nameof from the C# method name, so the path always tracks that name.
 * Arguments are sent either as a single bare value or bundled into an anonymous object whose
 * member names are the parameter names, and operations with no input send an empty anonymous
 * object. The class declares no fields of its own.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Shared;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.CheckIn;

/// <summary>
/// Implements ICheckInController directly, so code written against that interface can be handed
/// this proxy; both constructor dependencies are only passed on to ProxyBase, and nothing in this
/// class body reads them again.
/// </summary>
public class CheckInProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<ICheckInController>(httpClientFactory, navigationManager), ICheckInController
{
    /// <summary>
    /// A call with no arguments binds to this overload rather than the next one, because C# prefers
    /// the candidate that needs no omitted optional parameters; the longer overload is reached only
    /// when a token or a timeout is actually supplied. The same rule decides every overload pair in
    /// this class.
    /// </summary>
    public async Task<bool> ShowCheckInButton()
    {
        // An empty anonymous object is passed as the body because the helper takes a body argument
        // even for operations that have no input.
        return await Post<bool>($"CheckIn/CheckIn/{nameof(ShowCheckInButton)}", new { });
    }

    /// <summary>
    /// Both optional parameters default to null, so ShowCheckInButton(cancellationToken: ct)
    /// forwards ct together with a null timeout; what a null token or a null timeout means is
    /// decided by the base helper, not here.
    /// </summary>
    public async Task<bool> ShowCheckInButton(CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return await Post<bool>($"CheckIn/CheckIn/{nameof(ShowCheckInButton)}", new { }, cancellationToken,
            timeout);
    }

    public async Task<ButtonModel?> GetCheckInButtonModel()
    {
        // The declared result is nullable, so callers must handle the case where no button model
        // comes back.
        return await Post<ButtonModel?>($"CheckIn/CheckIn/{nameof(GetCheckInButtonModel)}", new { });
    }

    public async Task<ButtonModel?> GetCheckInButtonModel(CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return await Post<ButtonModel?>($"CheckIn/CheckIn/{nameof(GetCheckInButtonModel)}", new { },
            cancellationToken, timeout);
    }

    public async Task<CheckInPolicyUi> GetCheckInPolicy()
    {
        return await Post<CheckInPolicyUi>($"CheckIn/CheckIn/{nameof(GetCheckInPolicy)}", new { });
    }

    public async Task<CheckInPolicyUi> GetCheckInPolicy(CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return await Post<CheckInPolicyUi>($"CheckIn/CheckIn/{nameof(GetCheckInPolicy)}", new { }, cancellationToken,
            timeout);
    }

    public async Task<PermissionsModel> GetPermissionsModel()
    {
        return await Post<PermissionsModel>($"CheckIn/CheckIn/{nameof(GetPermissionsModel)}", new { });
    }

    public async Task<PermissionsModel> GetPermissionsModel(CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return await Post<PermissionsModel>($"CheckIn/CheckIn/{nameof(GetPermissionsModel)}", new { }, cancellationToken,
            timeout);
    }

    /// <summary>
    /// Both parameters are nullable, and the anonymous type always has both members, accountId and
    /// id, even when a value is null. Because member names are inferred from the parameter names,
    /// renaming either parameter also renames the member in the posted object.
    /// </summary>
    public async Task<TimeEntryHoursModel?> GetTimeEntryHoursModel(int? accountId, int? id)
    {
        return await PostNullable<TimeEntryHoursModel?>($"CheckIn/CheckIn/{nameof(GetTimeEntryHoursModel)}", new { accountId, id });
    }

    public async Task<TimeEntryHoursModel?> GetTimeEntryHoursModel(int? accountId, int? id,
        CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        // The body is the same as in the shorter overload, with the token and timeout appended
        // after it, so both overloads reach the same route with the same body.
        return await PostNullable<TimeEntryHoursModel?>($"CheckIn/CheckIn/{nameof(GetTimeEntryHoursModel)}",
            new { accountId, id },
            cancellationToken,
            timeout);
    }

    public async Task<WeekModel> GetWeekModel(DateTime weekDate)
    {
        // weekDate is posted as a bare value, so the body is the date itself and not an object
        // with a weekDate member; GetDayModel below wraps its date instead.
        return await Post<WeekModel>($"CheckIn/CheckIn/{nameof(GetWeekModel)}", weekDate);
    }

    public async Task<WeekModel> GetWeekModel(DateTime weekDate, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return await Post<WeekModel>($"CheckIn/CheckIn/{nameof(GetWeekModel)}", weekDate, cancellationToken,
            timeout);
    }

    public async Task<DayModel?> GetDayModel(int? accountId, DateTime date)
    {
        // Example: GetDayModel(null, d) builds new { accountId = null, date = d }; the proxy
        // applies no default for a missing accountId and passes it on as it is.
        return await Post<DayModel?>($"CheckIn/CheckIn/{nameof(GetDayModel)}", new { accountId, date });
    }

    public async Task<DayModel?> GetDayModel(int? accountId, DateTime date, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return await Post<DayModel?>($"CheckIn/CheckIn/{nameof(GetDayModel)}", new { accountId, date }, cancellationToken,
            timeout);
    }

    /// <summary>
    /// Takes a single date, like GetWeekModel, and sends it bare; the report method below instead
    /// wraps a start date and an end date in one object.
    /// </summary>
    public async Task<TotalModelUi> GetTotalModel(DateTime totalDate)
    {
        return await Post<TotalModelUi>($"CheckIn/CheckIn/{nameof(GetTotalModel)}", totalDate);
    }

    public async Task<TotalModelUi> GetTotalModel(DateTime totalDate, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return await Post<TotalModelUi>($"CheckIn/CheckIn/{nameof(GetTotalModel)}", totalDate, cancellationToken,
            timeout);
    }

    /// <summary>
    /// Returns the raw bytes of the report. The proxy does not compare startDate with endDate, so
    /// whatever range is given is posted unchanged.
    /// </summary>
    public async Task<byte[]> GetTotalModelExcelReport(DateTime startDate, DateTime endDate)
    {
        return await Post<byte[]>($"CheckIn/CheckIn/{nameof(GetTotalModelExcelReport)}", new { startDate, endDate });
    }

    public async Task<byte[]> GetTotalModelExcelReport(DateTime startDate, DateTime endDate,
        CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return await Post<byte[]>($"CheckIn/CheckIn/{nameof(GetTotalModelExcelReport)}", new { startDate, endDate },
            cancellationToken, timeout);
    }

    /// <summary>
    /// The list is returned exactly as the helper produces it; this proxy adds no filtering,
    /// sorting or caching.
    /// </summary>
    public async Task<List<CustomerUi>> GetAllCustomers()
    {
        return await Post<List<CustomerUi>>($"CheckIn/CheckIn/{nameof(GetAllCustomers)}", new { });
    }

    public async Task<List<CustomerUi>> GetAllCustomers(CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return await Post<List<CustomerUi>>($"CheckIn/CheckIn/{nameof(GetAllCustomers)}", new { }, cancellationToken,
            timeout);
    }

    /// <summary>
    /// The model is nested under a member named model next to accountId, so the body has two
    /// top-level members rather than the model's own fields spread flat.
    /// </summary>
    public async Task<TimeEntryUi?> AddCheckIn(int? accountId, AddCheckInModel model)
    {
        return await PostNullable<TimeEntryUi?>($"CheckIn/CheckIn/{nameof(AddCheckIn)}", new { accountId, model });
    }

    public async Task<TimeEntryUi?> AddCheckIn(int? accountId, AddCheckInModel model,
        CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return await PostNullable<TimeEntryUi?>($"CheckIn/CheckIn/{nameof(AddCheckIn)}", new { accountId, model },
            cancellationToken, timeout);
    }

    /// <summary>
    /// Uses the non-generic Post because no result is read; the finished task is the only thing the
    /// caller gets back.
    /// </summary>
    public async Task CheckOut()
    {
        await Post($"CheckIn/CheckIn/{nameof(CheckOut)}", new { });
    }

    public async Task CheckOut(CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        await Post($"CheckIn/CheckIn/{nameof(CheckOut)}", new { }, cancellationToken,
            timeout);
    }

    public async Task<TimeEntryUi> GetTimeEntry(int timeEntryId)
    {
        // The id is posted as the whole body. Unlike GetTimeEntryByDate, the declared result here
        // is not nullable.
        return await Post<TimeEntryUi>($"CheckIn/CheckIn/{nameof(GetTimeEntry)}", timeEntryId);
    }

    public async Task<TimeEntryUi> GetTimeEntry(int timeEntryId, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return await Post<TimeEntryUi>($"CheckIn/CheckIn/{nameof(GetTimeEntry)}", timeEntryId, cancellationToken,
            timeout);
    }


    /// <summary>
    /// Looks an entry up by account and date instead of by id, with the same wrapped body shape as
    /// GetDayModel and a nullable result.
    /// </summary>
    public async Task<TimeEntryUi?> GetTimeEntryByDate(int? accountId, DateTime date)
    {
        return await PostNullable<TimeEntryUi?>($"CheckIn/CheckIn/{nameof(GetTimeEntryByDate)}", new { accountId, date });
    }

    public async Task<TimeEntryUi?> GetTimeEntryByDate(int? accountId, DateTime date,
        CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return await PostNullable<TimeEntryUi?>($"CheckIn/CheckIn/{nameof(GetTimeEntryByDate)}", new { accountId, date },
            cancellationToken, timeout);
    }

    public async Task EditTimeEntry(TimeEntryUi model)
    {
        // The whole TimeEntryUi is passed as the body, not a list of changed fields, so the caller
        // must send a fully populated model.
        await Post($"CheckIn/CheckIn/{nameof(EditTimeEntry)}", model);
    }

    public async Task EditTimeEntry(TimeEntryUi model, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        await Post($"CheckIn/CheckIn/{nameof(EditTimeEntry)}", model, cancellationToken,
            timeout);
    }

    public async Task DeleteTimeEntry(int id)
    {
        // Only the integer id is sent; the proxy does not ask for confirmation or check that the
        // id exists.
        await Post($"CheckIn/CheckIn/{nameof(DeleteTimeEntry)}", id);
    }

    public async Task DeleteTimeEntry(int id, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        await Post($"CheckIn/CheckIn/{nameof(DeleteTimeEntry)}", id, cancellationToken,
            timeout);
    }

    /// <summary>
    /// The check point object is the whole body; no result is read, so any identifier assigned to
    /// the new point is not returned through this call.
    /// </summary>
    public async Task AddTimeEntryPoint(TimeEntryPointUi checkPoint)
    {
        await Post($"CheckIn/CheckIn/{nameof(AddTimeEntryPoint)}", checkPoint);
    }

    public async Task AddTimeEntryPoint(TimeEntryPointUi checkPoint, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        await Post($"CheckIn/CheckIn/{nameof(AddTimeEntryPoint)}", checkPoint, cancellationToken,
            timeout);
    }

    public async Task DeleteTimeEntryPoint(int id)
    {
        // Removes a single point by id, in contrast to the approve and decline calls below, which
        // take several ids at once.
        await Post($"CheckIn/CheckIn/{nameof(DeleteTimeEntryPoint)}", id);
    }

    public async Task DeleteTimeEntryPoint(int id, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        await Post($"CheckIn/CheckIn/{nameof(DeleteTimeEntryPoint)}", id, cancellationToken,
            timeout);
    }

    public async Task ApproveTimeEntryPoint(int[] ids)
    {
        // All ids go in one request as a bare array. The proxy does not check the array length, so
        // an empty array is still posted.
        await Post($"CheckIn/CheckIn/{nameof(ApproveTimeEntryPoint)}", ids);
    }

    public async Task ApproveTimeEntryPoint(int[] ids, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        await Post($"CheckIn/CheckIn/{nameof(ApproveTimeEntryPoint)}", ids, cancellationToken,
            timeout);
    }

    public async Task DeclineTimeEntryPoint(int[] ids)
    {
        // Same array body as ApproveTimeEntryPoint; only the route segment differs, so the two
        // must be kept apart by method name alone.
        await Post($"CheckIn/CheckIn/{nameof(DeclineTimeEntryPoint)}", ids);
    }

    public async Task DeclineTimeEntryPoint(int[] ids, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        await Post($"CheckIn/CheckIn/{nameof(DeclineTimeEntryPoint)}", ids, cancellationToken,
            timeout);
    }

    public async Task ApproveChildRequest(int childRequestId)
    {
        // A single child request id is sent bare; the matching decline call below uses the same
        // body shape on its own route.
        await Post($"CheckIn/CheckIn/{nameof(ApproveChildRequest)}", childRequestId);
    }

    public async Task ApproveChildRequest(int childRequestId, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        await Post($"CheckIn/CheckIn/{nameof(ApproveChildRequest)}", childRequestId, cancellationToken,
            timeout);
    }

    public async Task DeclineChildRequest(int childRequestId)
    {
        // The counterpart of ApproveChildRequest: same id body, different route segment taken from
        // this method's name.
        await Post($"CheckIn/CheckIn/{nameof(DeclineChildRequest)}", childRequestId);
    }

    public async Task DeclineChildRequest(int childRequestId, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        await Post($"CheckIn/CheckIn/{nameof(DeclineChildRequest)}", childRequestId, cancellationToken,
            timeout);
    }

    public async Task<TicketUi[]?> GetTickets(int customerId)
    {
        // The customer id is the whole body. The result is a nullable array, so callers have to
        // tell a null reply apart from an empty array themselves.
        return await Post<TicketUi[]?>($"CheckIn/CheckIn/{nameof(GetTickets)}", customerId);
    }

    public async Task<TicketUi[]?> GetTickets(int customerId, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return await Post<TicketUi[]?>($"CheckIn/CheckIn/{nameof(GetTickets)}", customerId, cancellationToken,
            timeout);
    }


    public async Task<string?> GetUserNameByAccountId(int accountId)
    {
        // accountId is a non-nullable int here, unlike the nullable accountId parameters elsewhere
        // in this class, so the caller must have a concrete account before calling.
        return await Post<string?>($"CheckIn/CheckIn/{nameof(GetUserNameByAccountId)}", accountId);
    }

    public async Task<string?> GetUserNameByAccountId(int accountId, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return await Post<string?>($"CheckIn/CheckIn/{nameof(GetUserNameByAccountId)}", accountId, cancellationToken,
            timeout);
    }

    public async Task<string?> GetEmployeeByAccountId(int accountId)
    {
        // Same input and the same string? result as GetUserNameByAccountId, but sent through
        // PostNullable instead of Post.
        return await PostNullable<string?>($"CheckIn/CheckIn/{nameof(GetEmployeeByAccountId)}", accountId);
    }

    public async Task<string?> GetEmployeeByAccountId(int accountId, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return await PostNullable<string?>($"CheckIn/CheckIn/{nameof(GetEmployeeByAccountId)}", accountId,
            cancellationToken, timeout);
    }


    public async Task LockWeekForEmployees(int[] employeeIds, DateTime weekDate)
    {
        // employeeIds and weekDate travel together in one object, so the whole batch is locked by
        // a single request rather than by one call per employee.
        await Post($"CheckIn/CheckIn/{nameof(LockWeekForEmployees)}", new { employeeIds, weekDate });
    }

    public async Task LockWeekForEmployees(int[] employeeIds, DateTime weekDate,
        CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        await Post($"CheckIn/CheckIn/{nameof(LockWeekForEmployees)}", new { employeeIds, weekDate }, cancellationToken,
            timeout);
    }

    public async Task UnlockWeekForEmployees(int[] employeeIds, DateTime weekDate)
    {
        // Uses the same body shape as LockWeekForEmployees; the route segment alone decides
        // whether the batch is locked or unlocked.
        await Post($"CheckIn/CheckIn/{nameof(UnlockWeekForEmployees)}", new { employeeIds, weekDate });
    }

    public async Task UnlockWeekForEmployees(int[] employeeIds, DateTime weekDate,
        CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        await Post($"CheckIn/CheckIn/{nameof(UnlockWeekForEmployees)}", new { employeeIds, weekDate }, cancellationToken,
            timeout);
    }

    public async Task LockMyWeek(DateTime weekDate)
    {
        // Sends only the date. The body names no account, unlike the ForEmployees variants, which
        // list employee ids.
        await Post($"CheckIn/CheckIn/{nameof(LockMyWeek)}", weekDate);
    }

    public async Task LockMyWeek(DateTime weekDate, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        await Post($"CheckIn/CheckIn/{nameof(LockMyWeek)}", weekDate, cancellationToken,
            timeout);
    }
    
    public async Task LockMyWeekWithRequest(LockWeekRequest request)
    {
        // Takes a LockWeekRequest object as the body in place of the bare date used by LockMyWeek.
        await Post($"CheckIn/CheckIn/{nameof(LockMyWeekWithRequest)}", request);
    }

    public async Task LockMyWeekWithRequest(LockWeekRequest request, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        await Post($"CheckIn/CheckIn/{nameof(LockMyWeekWithRequest)}", request, cancellationToken,
            timeout);
    }

    public async Task UnlockMyWeek(DateTime weekDate)
    {
        // Mirrors LockMyWeek with the same bare-date body on its own route.
        await Post($"CheckIn/CheckIn/{nameof(UnlockMyWeek)}", weekDate);
    }

    public async Task UnlockMyWeek(DateTime weekDate, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        await Post($"CheckIn/CheckIn/{nameof(UnlockMyWeek)}", weekDate, cancellationToken,
            timeout);
    }

    public async Task<bool> CheckIfWeekIsUnlockedForUser(int? accountId, DateTime weekDate)
    {
        // accountId may be null and is sent as it is next to weekDate; the bool result is returned
        // straight from the helper.
        return await Post<bool>($"CheckIn/CheckIn/{nameof(CheckIfWeekIsUnlockedForUser)}", new { accountId, weekDate });
    }

    public async Task<bool> CheckIfWeekIsUnlockedForUser(int? accountId, DateTime weekDate, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return await Post<bool>($"CheckIn/CheckIn/{nameof(CheckIfWeekIsUnlockedForUser)}", new { accountId, weekDate }, cancellationToken,
            timeout);
    }
    
    /// <summary>
    /// Because nameof keeps the Async suffix, the route ends in
    /// GetLockedWeekStatusForEmployeesAsync. The DayOfWeek value is posted next to weekDate, and
    /// the proxy does not move weekDate to that weekday itself.
    /// </summary>
    public async Task<bool[]> GetLockedWeekStatusForEmployeesAsync(int[] employeeIds, DateTime weekDate, DayOfWeek startOfWeekDay)
    {
        return await Post<bool[]>($"CheckIn/CheckIn/{nameof(GetLockedWeekStatusForEmployeesAsync)}", new { employeeIds, weekDate, startOfWeekDay });
    }

    public async Task<bool[]> GetLockedWeekStatusForEmployeesAsync(int[] employeeIds, DateTime weekDate, DayOfWeek startOfWeekDay, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return await Post<bool[]>($"CheckIn/CheckIn/{nameof(GetLockedWeekStatusForEmployeesAsync)}", new { employeeIds, weekDate, startOfWeekDay }, cancellationToken,
            timeout);
    }

    /// <summary>
    /// Same three-member body as the locked-status call and the same Async suffix in the route; the
    /// reply is a dictionary with int keys whose values may be null.
    /// </summary>
    public async Task<Dictionary<int, WeekApprovalInfoUi?>> GetWeekApprovalInfoForEmployeesAsync(int[] employeeIds, DateTime weekDate, DayOfWeek startOfWeekDay)
    {
        return await Post<Dictionary<int, WeekApprovalInfoUi?>>($"CheckIn/CheckIn/{nameof(GetWeekApprovalInfoForEmployeesAsync)}", new { employeeIds, weekDate, startOfWeekDay });
    }

    public async Task<Dictionary<int, WeekApprovalInfoUi?>> GetWeekApprovalInfoForEmployeesAsync(int[] employeeIds, DateTime weekDate, DayOfWeek startOfWeekDay, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return await Post<Dictionary<int, WeekApprovalInfoUi?>>($"CheckIn/CheckIn/{nameof(GetWeekApprovalInfoForEmployeesAsync)}", new { employeeIds, weekDate, startOfWeekDay }, cancellationToken,
            timeout);
    }
    
    public async Task<TablePagedDataUi<CheckInTrackingHistoryUi>> GetCheckInTrackingHistory(DataQueryOptionsUi dataQueryOptionsUi)
    {
        // The query options object is the whole body, so paging, sorting and any filtering it
        // carries are all applied on the server.
        return await Post<TablePagedDataUi<CheckInTrackingHistoryUi>>($"CheckIn/CheckIn/{nameof(GetCheckInTrackingHistory)}", dataQueryOptionsUi);
    }

    public async Task<TablePagedDataUi<CheckInTrackingHistoryUi>> GetCheckInTrackingHistory(DataQueryOptionsUi dataQueryOptionsUi, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return await Post<TablePagedDataUi<CheckInTrackingHistoryUi>>($"CheckIn/CheckIn/{nameof(GetCheckInTrackingHistory)}", dataQueryOptionsUi, cancellationToken,
            timeout);
    }

    public async Task<byte[]> GetCheckInTrackingHistoryExcelReport()
    {
        // The null-forgiving operator only silences the nullable warning and adds no runtime
        // check, so a null from the helper would still reach the caller despite the non-nullable
        // return type.
        return (await Post<byte[]>($"CheckIn/CheckIn/{nameof(GetCheckInTrackingHistoryExcelReport)}", new { }))!;
    }

    public async Task<byte[]> GetCheckInTrackingHistoryExcelReport(CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return (await Post<byte[]>($"CheckIn/CheckIn/{nameof(GetCheckInTrackingHistoryExcelReport)}", new { }, cancellationToken,
            timeout))!;
    }

    /// <summary>
    /// Takes no input and returns an int array; like the report method above, the result is only
    /// asserted non-null by the null-forgiving operator.
    /// </summary>
    public async Task<int[]> GetAuthorizers()
    {
        return (await Post<int[]>($"CheckIn/CheckIn/{nameof(GetAuthorizers)}", new { }))!;
    }

    public async Task<int[]> GetAuthorizers(CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return (await Post<int[]>($"CheckIn/CheckIn/{nameof(GetAuthorizers)}", new { }, cancellationToken,
            timeout))!;
    }

    public async Task<TablePagedDataUi<CheckInApprovalHistoryItemUi>> GetApprovalHistoryItems(CheckInApprovalRequestFilters filters)
    {
        // The filters object is sent bare as the body, and the paged wrapper comes back in the
        // same TablePagedDataUi type used by the tracking history.
        return await Post<TablePagedDataUi<CheckInApprovalHistoryItemUi>>($"CheckIn/CheckIn/{nameof(GetApprovalHistoryItems)}", filters);
    }

    public async Task<TablePagedDataUi<CheckInApprovalHistoryItemUi>> GetApprovalHistoryItems(
        CheckInApprovalRequestFilters filters, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return await Post<TablePagedDataUi<CheckInApprovalHistoryItemUi>>($"CheckIn/CheckIn/{nameof(GetApprovalHistoryItems)}", filters,
            cancellationToken, timeout);
    }

    public async Task<CheckInApprovalRequestDetailUi?> GetApprovalRequestDetail(int headRequestId)
    {
        // Only the head request id is posted; the nullable result leaves room for an id that
        // yields no detail.
        return await Post<CheckInApprovalRequestDetailUi?>($"CheckIn/CheckIn/{nameof(GetApprovalRequestDetail)}", headRequestId);
    }

    public async Task<CheckInApprovalRequestDetailUi?> GetApprovalRequestDetail(int headRequestId
        , CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return await Post<CheckInApprovalRequestDetailUi?>($"CheckIn/CheckIn/{nameof(GetApprovalRequestDetail)}", headRequestId,
            cancellationToken, timeout);
    }
    
    public async Task<TimeEntryHoursModel?> CheckInFromLunch(int timeEntryId)
    {
        // The time entry id is the whole body. This call returns an hours model rather than the
        // time entry itself and goes through PostNullable like GetTimeEntryHoursModel.
        return await PostNullable<TimeEntryHoursModel?>($"CheckIn/CheckIn/{nameof(CheckInFromLunch)}", timeEntryId);
    }

    public async Task<TimeEntryHoursModel?> CheckInFromLunch(int timeEntryId, CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return await PostNullable<TimeEntryHoursModel?>($"CheckIn/CheckIn/{nameof(CheckInFromLunch)}", timeEntryId, cancellationToken, timeout);
    }
    
    /// <summary>
    /// Takes no input, sends the usual empty object, and marks the list non-null with the
    /// null-forgiving operator, which performs no check at runtime.
    /// </summary>
    public async Task<List<MissedCheckoutDateUi>> GetMissedCheckoutDates()
    {
        return (await Post<List<MissedCheckoutDateUi>>($"CheckIn/CheckIn/{nameof(GetMissedCheckoutDates)}", new { }))!;
    }

    public async Task<List<MissedCheckoutDateUi>> GetMissedCheckoutDates(CancellationToken? cancellationToken = null,
        TimeSpan? timeout = null)
    {
        return (await Post<List<MissedCheckoutDateUi>>($"CheckIn/CheckIn/{nameof(GetMissedCheckoutDates)}", new { }, cancellationToken,
            timeout))!;
    }
}
