/*
 * Code-behind for a Blazor tab that lists check-in approval requests in a paged SimpleTable,
 * narrowed by a status dropdown, the table's free-text filter and the optional
 * RequestId/RequestIds parameters. LoadData builds the server filter and keeps the returned page
 * in _data, which ApproveItems, DeclineItems and ApplyAction later read to patch row statuses in
 * place instead of reloading. Single-row Approve/Decline and the bulk ApplyAction each ask for a
 * JS confirmation before calling the controller. ShowDetails and CloseDetailsModal drive a details
 * modal whose five state fields are set and cleared together. The remaining switch helpers map
 * status strings to localized text and CSS classes.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.CheckIn.Tabs;

public partial class ApprovalHistory : ComponentBase
{
    [Inject] private ICheckInController CheckInController { get; set; }
    [Inject] private IJSRuntime Js { get; set; }
    /// <summary>
    /// Copied, along with RequestIds, into every filter that LoadData sends to the controller.
    /// </summary>
    [Parameter] public int? RequestId { get; set; }
    [Parameter] public int[] RequestIds { get; set; }
    
    private SimpleTable<CheckInApprovalHistoryItemUi> _table;
    /// <summary>
    /// Last page returned by LoadData; it stays null until the table has loaded once, and the
    /// approve, decline and bulk-action paths read it without a null check.
    /// </summary>
    private SimpleTablePagedData<CheckInApprovalHistoryItemUi> _data;
    /// <summary>
    /// Starts as an empty array so that ApplyAction's Any() check works before any selection event
    /// has fired.
    /// </summary>
    private CheckInApprovalHistoryItemUi[] _selectedData = Array.Empty<CheckInApprovalHistoryItemUi>();
    private readonly List<DropdownItem<ApprovalRequestAction?>> _actionsList = [];
    private readonly List<DropdownItem<string>> _statusesList = [];
    private ApprovalRequestAction? _selectedAction;
    private string? _selectedStatus;

    private CheckInApprovalHistoryItemUi? _selectedItemForDetails;
    private bool _showDetailsModal;
    private CheckInApprovalRequestDetailUi? _detailData;
    private bool _isLoadingDetails;
    private bool _entriesExpanded;

    protected override void OnInitialized()
    {
        InitActionsDropdown();
        InitStatusesDropdown();
        
        base.OnInitialized();
    }

    private void InitActionsDropdown()
    {
        // The null-keyed entry is the placeholder; while _selectedAction is null, ApplyAction
        // returns after its pending check without acting.
        _actionsList.Add(new DropdownItem<ApprovalRequestAction?>(null, LocalizationHelper.Localize<ApprovalHistory>(this, "DefaultAction")));
        _actionsList.Add(new DropdownItem<ApprovalRequestAction?>(ApprovalRequestAction.Approve, LocalizationHelper.Localize<ApprovalHistory>(this, nameof(Approve))));
        _actionsList.Add(new DropdownItem<ApprovalRequestAction?>(ApprovalRequestAction.Decline, LocalizationHelper.Localize<ApprovalHistory>(this, nameof(Decline))));
    }
    
    private void InitStatusesDropdown()
    {
        // A null key means no status filter: OnStatusChanged stores item.Key in _selectedStatus,
        // and LoadData copies it into Status.
        _statusesList.Add(new DropdownItem<string>(null, LocalizationHelper.Localize<ApprovalHistory>(this, "DefaultStatus")));
        _statusesList.Add(new DropdownItem<string>("Approved", LocalizationHelper.Localize<ApprovalHistory>(this, "Approved")));
        _statusesList.Add(new DropdownItem<string>("Pending", LocalizationHelper.Localize<ApprovalHistory>(this, "Pending")));
        _statusesList.Add(new DropdownItem<string>("Declined", LocalizationHelper.Localize<ApprovalHistory>(this, "Declined")));
    }

    private async Task ApproveItems(int[] ids)
    {
        // The server call comes first, so local statuses change only once it completes; if it
        // throws, no row is updated.
        await CheckInController.ApproveTimeEntryPoint(ids);

        // First throws if an id is not on the cached page, so every id passed in must belong to
        // _data.Data; rows are updated in place so the table shows the new status without
        // refetching.
        foreach (var id in ids)
            _data.Data.First(x => x.Id == id).Status = "Approved";
    }
    
    private async Task Approve(int[] ids)
    {
        // The confirmation must return true before anything is sent; cancelling leaves both server
        // and table untouched.
        if (await JsHelper.Confirm(Js, LocalizationHelper.Localize<ApprovalHistory>(this, "ApproveConfirmMessage")))
        {
            await ApproveItems(ids);
        }
    }
    
    private async Task DeclineItems(int[] ids)
    {
        await CheckInController.DeclineTimeEntryPoint(ids);
        
        foreach (var id in ids)
            _data.Data.First(x => x.Id == id).Status = "Declined";
    }
    
    private async Task Decline(int[] ids)
    {
        if (await JsHelper.Confirm(Js, LocalizationHelper.Localize<ApprovalHistory>(this, "DeclineConfirmMessage")))
        {
            await DeclineItems(ids);
        }
    }
    
    private void RefreshTable()
    {
        // The null-conditional makes this a no-op before the table reference has been captured.
        _table?.Refresh(false);
    }
    
    private async Task<SimpleTablePagedData<CheckInApprovalHistoryItemUi>> LoadData(SimpleTablePagedFilter filter)
    {
        // Use the helper method to convert SimpleTablePagedFilter to CheckInApprovalRequestFilters
        var checkInFilters = filter.ToDto(
            new CheckInApprovalRequestFilters
            {
                Status = _selectedStatus,
                RequestId = RequestId,
                RequestIds = RequestIds
            });
        
        // Map filter column to appropriate field if needed
        if (!string.IsNullOrEmpty(filter.FilterValue))
        {
            // An empty column or "All" puts the same text into both fields, e.g. filter value
            // "ann" sets Username and Email to "ann"; a column name other than Username or Email
            // sets neither here.
            if (string.IsNullOrEmpty(filter.FilterColumn) || filter.FilterColumn.Equals("All", StringComparison.OrdinalIgnoreCase))
            {
                checkInFilters.Username = filter.FilterValue;
                checkInFilters.Email = filter.FilterValue;
            }
            else if (filter.FilterColumn.Equals("Username", StringComparison.OrdinalIgnoreCase))
            {
                checkInFilters.Username = filter.FilterValue;
            }
            else if (filter.FilterColumn.Equals("Email", StringComparison.OrdinalIgnoreCase))
            {
                checkInFilters.Email = filter.FilterValue;
            }
        }
        
        var data = CheckInController.GetApprovalHistoryItems(checkInFilters);
        // Cached so later status patches act on the same row objects the table is displaying.
        _data = await data.ForSimpleTable();
        return _data;
    }
    
    private void OnTableSelectionChanged(CheckInApprovalHistoryItemUi[] selectedData)
    {
        _selectedData = selectedData;
    }

    private async Task ApplyAction()
    {
        if (_selectedData.Any())
        {
            var ids = _selectedData.Select(x => x.Id).ToArray();

            // Statuses are checked against the cached page: any selected row whose status is not
            // exactly "Pending" aborts the whole batch with an alert.
            if (_data.Data.Any(x => ids.Contains(x.Id) && x.Status != "Pending"))
            {
                await JsHelper.Alert(Js,  LocalizationHelper.Localize<ApprovalHistory>(this, "SelectOnlyPendingTimeEntries"));
                return;
            }
            
            // Comes after the pending check, so a selection that contains non-pending rows still
            // gets that alert even when no action is chosen.
            if (_selectedAction == null)
                return;

            // Only Approve picks the approve text; any other action gets the decline confirmation
            // text.
            if (await JsHelper.Confirm(Js, LocalizationHelper.Localize<ApprovalHistory>(this, _selectedAction == ApprovalRequestAction.Approve ? "ApproveSelectedConfirmMessage" : "DeclineSelectedConfirmMessage")))
            {
                switch (_selectedAction)
                {
                    case ApprovalRequestAction.Approve:
                        await ApproveItems(_selectedData.Select(x => x.Id).ToArray());
                        break;
                    case ApprovalRequestAction.Decline:
                        await DeclineItems(_selectedData.Select(x => x.Id).ToArray());
                        break;
                    default:
                        // Reached only for an enum value other than Approve or Decline, and only
                        // after the user has already confirmed.
                        throw new NotSupportedException();
                    
                }
                
                // Reset only after a confirmed action; the row selection in _selectedData is kept.
                _selectedAction = null;
            }
        }
        else
        {
            await JsHelper.Alert(Js,  LocalizationHelper.Localize<ApprovalHistory>(this, "SelectAtLeastOneItem"));
        }
    }
    
    private async Task OnStatusChanged(DropdownItem<string> item)
    {
        _selectedStatus = item.Key;

        if (_table != null)
        {
            // Awaiting Refresh makes the table call LoadData again, which picks up the new
            // _selectedStatus.
            await _table.Refresh();
        }
    }

    /// <summary>
    /// Any value other than "OnSite" or "Remote", including null, is shown as Travel.
    /// </summary>
    private string GetSite(string site) => site switch
    {
        "OnSite" => LocalizationHelper.Localize<ApprovalHistory>(this, "OnSite"),
        "Remote" => LocalizationHelper.Localize<ApprovalHistory>(this, "Remote"),
        _ => LocalizationHelper.Localize<ApprovalHistory>(this, "Travel")
    };

    /// <summary>
    /// This and the next three mappers share one rule: null or empty gives an empty string,
    /// exact-case "Approved"/"Declined" match, and everything else, e.g. "approved" in lower case,
    /// falls to pending.
    /// </summary>
    private string GetStatus(string status) => status switch
    {
        null or "" => string.Empty,
        "Approved" => LocalizationHelper.Localize<ApprovalHistory>(this, "Approved"),
        "Declined" => LocalizationHelper.Localize<ApprovalHistory>(this, "Declined"),
        _ => LocalizationHelper.Localize<ApprovalHistory>(this, "Pending")
    };

    private string GetStatusClass(string status) => status switch
    {
        null or "" => string.Empty,
        "Approved" => "text-success",
        "Declined" => "text-danger",
        _ => "text-warning"
    };
    
    private string GetStatusBadgeClass(string status) => status switch
    {
        null or "" => string.Empty,
        "Approved" => "badge-status-approved",
        "Declined" => "badge-status-declined",
        _ => "badge-status-pending"
    };
    
    // Approval Details Methods
    private string GetDayStatusClass(string status) => status switch
    {
        null or "" => string.Empty,
        "Approved" => "day-approved",
        "Declined" => "day-declined",
        _ => "day-pending"
    };
    
    private string GetDayStatusIndicatorClass(string status) => status switch
    {
        null or "" => string.Empty,
        "Approved" => "status-approved",
        "Declined" => "status-declined",
        _ => "status-pending"
    };
    
    /// <summary>
    /// All seven days are matched explicitly, so the default branch only returns the raw name for
    /// an out-of-range cast value.
    /// </summary>
    private string GetLocalizedDayName(DayOfWeek dayOfWeek) => dayOfWeek switch
    {
        DayOfWeek.Monday => LocalizationHelper.Localize<ApprovalHistory>(this, "Monday"),
        DayOfWeek.Tuesday => LocalizationHelper.Localize<ApprovalHistory>(this, "Tuesday"),
        DayOfWeek.Wednesday => LocalizationHelper.Localize<ApprovalHistory>(this, "Wednesday"),
        DayOfWeek.Thursday => LocalizationHelper.Localize<ApprovalHistory>(this, "Thursday"),
        DayOfWeek.Friday => LocalizationHelper.Localize<ApprovalHistory>(this, "Friday"),
        DayOfWeek.Saturday => LocalizationHelper.Localize<ApprovalHistory>(this, "Saturday"),
        DayOfWeek.Sunday => LocalizationHelper.Localize<ApprovalHistory>(this, "Sunday"),
        _ => dayOfWeek.ToString()
    };
    
    private void ToggleEntriesExpanded()
    {
        _entriesExpanded = !_entriesExpanded;
    }
    
    private async Task ShowDetails(CheckInApprovalHistoryItemUi item)
    {
        // All modal state is reset before the await, so the modal opens at once with a loading
        // state and no data from a previously viewed item, and with entries collapsed.
        _selectedItemForDetails = item;
        _showDetailsModal = true;
        _isLoadingDetails = true;
        _detailData = null;
        _entriesExpanded = false;
        
        try
        {
            _detailData = await CheckInController.GetApprovalRequestDetail(item.Id);
        }
        catch (Exception)
        {
            // Any exception shows a five-second error toast and closes the modal, so a failed load
            // never leaves it open and empty.
            await JsHelper.ToastError(Js, LocalizationHelper.Localize<ApprovalHistory>(this, "ErrorLoadingDetails"), timeout: 5000);
            CloseDetailsModal();
        }
        finally
        {
            // Runs on both paths; after a failure CloseDetailsModal has already cleared this flag.
            _isLoadingDetails = false;
        }
    }
    
    /// <summary>
    /// Clears exactly the fields ShowDetails sets; any field added to one method must be handled in
    /// the other as well.
    /// </summary>
    private void CloseDetailsModal()
    {
        _showDetailsModal = false;
        _selectedItemForDetails = null;
        _detailData = null;
        _isLoadingDetails = false;
        _entriesExpanded = false;
    }

}
