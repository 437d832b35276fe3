using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.CheckIn.Components;

/// <summary>
/// The points (check-ins, check-outs, lunches, breaks) of one time entry (TimeEntryId, or DefaultModel's at first) or of
/// a day's entries (TimeEntryIds), in time order. A point is added to the (first) entry at the chosen time of
/// CurrentDate's day (or now); in EditMode a point may be deleted, and an authorizer approves or declines the points
/// that wait for approval.
/// </summary>
public partial class CheckPoints : ComponentBase
{
    [Inject] private ICheckInController CheckInController { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;

    /// <summary>The account whose entries are shown (an employee's, for one who may see all); null for the user's own.</summary>
    [Parameter] public int? AccountId { get; set; }
    /// <summary>The account that the lunch figures are read for when AccountId is not given.</summary>
    [Parameter] public int? SelectedAccountId { get; set; }
    [Parameter] public int? TimeEntryId { get; set; }
    [Parameter] public List<int>? TimeEntryIds { get; set; }
    /// <summary>The entry as already loaded by the page; its points are shown until the table reloads.</summary>
    [Parameter] public TimeEntryHoursModel? DefaultModel { get; set; }
    [Parameter] public PermissionsModel? Permissions { get; set; }
    [Parameter] public bool CanAddLunch { get; set; } = true;
    [Parameter] public bool CanAddCheckOut { get; set; } = true;
    [Parameter] public bool WithCurrentTimeCheckbox { get; set; }
    [Parameter] public bool EditMode { get; set; }
    /// <summary>The day that a new point's time belongs to; today when not given.</summary>
    [Parameter] public DateTime? CurrentDate { get; set; }
    [Parameter] public bool IsAuthorizer { get; set; }

    private ISimpleTable? _table;
    private bool _defaultUsed;
    private bool _adding;
    private TimeEntryPointTypeUi _newType = TimeEntryPointTypeUi.CheckIn;
    private DateTime? _newTime = DateTime.Now;
    private string? _newComment;
    private bool _useCurrentTime = true;

    private int[] EntryIds => TimeEntryIds is { Count: > 0 }
        ? TimeEntryIds.ToArray()
        : TimeEntryId > 0 ? new[] { TimeEntryId.Value } : Array.Empty<int>();

    private bool ForOtherAccount => AccountId > 0;

    private bool CanAdd => EntryIds.Length > 0 && Permissions != null
        && (ForOtherAccount ? Permissions.CanAddAll : Permissions.CanAdd || Permissions.CanAddAll);

    private bool CanDelete => EditMode && Permissions != null
        && (ForOtherAccount ? Permissions.CanDeleteAll : Permissions.CanDelete || Permissions.CanDeleteAll);

    private DropdownItem<TimeEntryPointTypeUi>[] PointTypes => Enum.GetValues<TimeEntryPointTypeUi>()
        .Where(t => (CanAddLunch || t != TimeEntryPointTypeUi.Lunch) && (CanAddCheckOut || t != TimeEntryPointTypeUi.CheckOut))
        .Select(t => new DropdownItem<TimeEntryPointTypeUi>(t, LocalizationHelper.Localize(t)))
        .ToArray();

    public async Task RefreshPointsTable()
    {
        if (_table != null)
            await _table.Reload();
    }

    private async Task<CheckPointModel[]> LoadPoints()
    {
        if (!_defaultUsed && DefaultModel != null)
        {
            _defaultUsed = true;
            return DefaultModel.TimeEntryPoints.OrderBy(p => p.Date).ToArray();
        }

        var points = new List<CheckPointModel>();
        try
        {
            foreach (var id in EntryIds)
            {
                var model = await CheckInController.GetTimeEntryHoursModel(AccountId ?? SelectedAccountId, id);
                if (model != null)
                    points.AddRange(model.TimeEntryPoints);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        return points.OrderBy(p => p.Date).ToArray();
    }

    private async Task AddPoint()
    {
        var day = (CurrentDate ?? DateTime.Today).Date;
        var date = WithCurrentTimeCheckbox && _useCurrentTime
            ? DateTimeOffset.Now
            : new DateTimeOffset(day + (_newTime ?? DateTime.Now).TimeOfDay);

        _adding = true;
        try
        {
            await CheckInController.AddTimeEntryPoint(new TimeEntryPointUi
            {
                TimeEntryId = EntryIds[0],
                Date = date,
                Type = _newType,
                Comment = _newComment,
            });
            _newComment = null;
            await JsHelper.ToastSuccess(Js);
            await RefreshPointsTable();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _adding = false;
        }
    }

    private async Task DeletePoint(CheckPointModel point)
    {
        if (!await JsHelper.ConfirmYesNo(Js, LocalizationHelper.Localize(this, "ConfirmDeletePoint")))
            return;

        try
        {
            await CheckInController.DeleteTimeEntryPoint(point.Id);
            await RefreshPointsTable();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private async Task Approve(CheckPointModel point, bool approve)
    {
        try
        {
            if (approve)
                await CheckInController.ApproveChildRequest(point.ApprovalRequestId!.Value);
            else
                await CheckInController.DeclineChildRequest(point.ApprovalRequestId!.Value);
            await RefreshPointsTable();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }
}
