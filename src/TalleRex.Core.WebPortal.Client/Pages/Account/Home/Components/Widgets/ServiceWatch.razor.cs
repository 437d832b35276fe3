/*
 * Shows ticket metrics for the current user over a chosen date range and tracks loading and error
 * state for the markup. On start it reads the work-week start day from the check-in policy, turns
 * the default period into a date pair and fetches data. Period filters, custom dates and saved
 * thresholds all go through LoadData. LoadData stores the active range, which the threshold reload
 * and the details modal reuse. The follow-up and old-ticket thresholds come from widget settings,
 * falling back to 3 and 14.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Models;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Modals;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Components.Widgets;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Settings.Widgets;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using BlazorComponentBus;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;

public partial class ServiceWatch : WidgetBase
{
    [Inject] private ICheckInController CheckInController { get; set; } = null!;

    /// <summary>
    /// Set to true in LoadData's finally block after the first attempt, whether or not it
    /// succeeded.
    /// </summary>
    private bool _isFirstLoaded;
    private bool _isLoading;
    /// <summary>
    /// Set only when an ApiException message contains "NotBoundAccount"; the toast is skipped in
    /// that case.
    /// </summary>
    private bool _hasNotBoundAccountError;
    private DateTime _dateFrom;
    private DateTime _dateTo;
    private ServiceWatchDataUi? _data;
    /// <summary>
    /// Monday stays in force when the policy is null or cannot be fetched.
    /// </summary>
    private System.DayOfWeek _weekStartsOn = System.DayOfWeek.Monday;
    private ServiceWatchDateRangePeriod _dateRangePeriod = ServiceWatchDateRangePeriod.ThisWeek;
    private ServiceWatchThresholdSettings? _thresholdSettings;
    private ServiceWatchDetailsModal? _detailsModal;

    /// <summary>
    /// Both thresholds are sent with every data request and passed to the details modal.
    /// </summary>
    private int FollowUpThreshold => Settings.ServiceWatchSettings?.FollowUpThreshold ?? 3;
    private int OldTicketAgeDays => Settings.ServiceWatchSettings?.OldTicketAgeDays ?? 14;

    protected override async Task OnInitializedAsync()
    {
        // Must run before the range is computed, because week-based periods depend on the start
        // day.
        await LoadWeekStartsOn();

        var (dateFrom, dateTo) = ServiceWatchDateRangeHelper.GetDatesByServiceWatchDateRangePeriod(
            _dateRangePeriod,
            _weekStartsOn);

        await LoadData(dateFrom, dateTo);
        await base.OnInitializedAsync();
    }

    private async Task LoadWeekStartsOn()
    {
        try
        {
            var policy = await CheckInController.GetCheckInPolicy();
            _weekStartsOn = policy?.WorkWeekStartsOn ?? System.DayOfWeek.Monday;
        }
        catch
        {
            _weekStartsOn = System.DayOfWeek.Monday;
        }
    }

    private async Task LoadData(DateTime dateFrom, DateTime dateTo, bool hardReload = false)
    {
        try
        {
            // The range is stored before the fetch, so later reloads and the modal use it even if
            // the fetch fails.
            _isLoading = true;
            _dateFrom = dateFrom;
            _dateTo = dateTo;
            StateHasChanged();

            _data = await ConnectWiseController.GetServiceWatchData(
                UserId,
                dateFrom,
                dateTo,
                FollowUpThreshold,
                OldTicketAgeDays,
                hardReload);
        }
        catch (ApiException exception)
        {
            _data = null;

            // This branch returns early, but the finally block still clears the loading flag and
            // re-renders.
            if (exception.Message.Contains("NotBoundAccount"))
            {
                _hasNotBoundAccountError = true;
                return;
            }

            await ErrorHelper.ToastError(Js, exception);
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception);
            _data = null;
        }
        finally
        {
            _isFirstLoaded = true;
            _isLoading = false;
            StateHasChanged();
        }
    }

    private DropdownItem<ServiceWatchDateRangePeriod>[] GetDateFilterValues()
    {
        return EnumExtensions.GetDropdownItems<ServiceWatchDateRangePeriod>();
    }

    private async Task FilterByDateRange(ServiceWatchDateRangePeriod value)
    {
        _dateRangePeriod = value;
        var (dateFrom, dateTo) = ServiceWatchDateRangeHelper.GetDatesByServiceWatchDateRangePeriod(value, _weekStartsOn);
        await LoadData(dateFrom, dateTo);
    }

    private async Task FilterByCustomDates(IList<DateTime> dates)
    {
        // Runs only when exactly two dates are picked. The end moves one day later, e.g. picking
        // the 1st and 5th requests from the 1st up to the 6th.
        if (dates.Any() && dates.Count == 2)
        {
            await LoadData(dates.First(), dates.Last().AddDays(1));
        }
    }

    private static string GetInitials(string? name)
    {
        if (string.IsNullOrWhiteSpace(name))
        {
            return string.Empty;
        }

        // "anna" gives "AN"; a one-letter name such as "j" gives "J".
        return name.Length < 2 ? name.ToUpper() : name.Substring(0, 2).ToUpper();
    }

    private async Task OpenThresholdSettings()
    {
        // Component references stay null until the modal has been rendered, hence the guard.
        if (_thresholdSettings != null)
        {
            await _thresholdSettings.Open();
        }
    }

    private async Task OnThresholdsSaved()
    {
        // Reloads the stored range, so a custom range survives, without a hard reload.
        await LoadData(_dateFrom, _dateTo);
    }

    private async Task OpenDetails(ServiceWatchDetailMetric metric, string? owner, string? ownerDisplayName = null)
    {
        if (_detailsModal != null)
        {
            // Passes the current range and thresholds so the details match the summary figures.
            await _detailsModal.OpenDialog(new ServiceWatchDetailsModalModel
            {
                Metric = metric,
                Owner = owner,
                OwnerDisplayName = ownerDisplayName,
                DateFrom = _dateFrom,
                DateTo = _dateTo,
                FollowUpThreshold = FollowUpThreshold,
                OldTicketAgeDays = OldTicketAgeDays
            });
        }
    }
}
