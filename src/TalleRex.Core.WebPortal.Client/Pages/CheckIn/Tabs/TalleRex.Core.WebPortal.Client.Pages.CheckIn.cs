/*
 * Drives a check-in page with two tables: a personal week view for the signed-in user and a totals
 * view of every employee for a chosen week. Initialization loads permissions, the check-in policy
 * and, for organization users, the current hours model, then subscribes to CheckInEvent on the
 * component bus. Actions such as check-out, lunch, locking and unlocking call ICheckInController,
 * publish or handle CheckInEvent, and reload one or both tables. _weekDate and _totalDate select
 * the week for each table independently. Lock and unlock dialogs share the selection and
 * validation fields, which each confirm handler clears when it finishes.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.CheckIn.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.CheckIn;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.CheckIn;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.CheckIn.Tabs;

public partial class CheckIn : ComponentBase, IDisposable
{
    /// <summary>
    /// Weekly hours beyond this threshold are reported as overtime by GetOvertimeHours.
    /// </summary>
    private const int MIN_WEEK_HOURS = 40;

    private PermissionsModel _permissions;
    private TimeEntryHoursModel _hoursModel;
    private CheckInPolicyUi _checkInPolicy;
    /// <summary>
    /// Stays null when the user has no organization user, because it is loaded only in that case.
    /// </summary>
    private List<MissedCheckoutDateUi> _missedCheckoutDates;

    public CheckPoints Points;
    public LunchReservation LunchReservation;
    public SimpleTable<WeekModel> WeekTable;
    public SimpleTable<TotalModel> TotalTable;

    private DateTime? _exportStartDate;
    private DateTime? _exportEndDate;
    private bool _loading;
    private bool _exportLoading;
    private WeekModel _week;
    private List<TotalModel> _totalData;
    /// <summary>
    /// Three-state filter for the totals table: null shows all rows, true shows only locked weeks
    /// and false shows only unlocked weeks.
    /// </summary>
    private bool? _filterByLockedUsers;

    private ModalDialog _unlockConfirmationDialog;
    private ModalDialog _lockConfirmationDialog;
    private ModalDialog _unlockMyWeekConfirmationDialog;
    private TotalModel _selectedEmployeeToUnlock;
    /// <summary>
    /// Holds the week chosen in HandleLockClick and is shared by the lock and unlock-my-week
    /// dialogs until their confirm handler clears it.
    /// </summary>
    private WeekModel _selectedWeekToLock;
    private bool _hasLockPermission;
    private bool _hasUnlockPermission;
    private LockWeekValidationResult _lockValidation;
    /// <summary>
    /// Set per lock attempt by HandleLockClick; ConfirmLockMyWeek sends the acknowledging request
    /// only when this and _utilizationAcknowledged are both true.
    /// </summary>
    private bool _requiresUtilizationAcknowledgment;
    private bool _utilizationAcknowledged;

    /// <summary>
    /// The week table and the totals table track separate dates, so they can show different weeks.
    /// </summary>
    private DateTime _weekDate = DateTime.Now;
    private DateTime _totalDate = DateTime.Now;
    /// <summary>
    /// Pair of locked-user counts as returned by the totals call; it starts at zero until
    /// GetTotalData runs.
    /// </summary>
    private (int, int) _lockUserCounts = (0, 0);

    [Inject]
    private ComponentBus Bus
    {
        get;
        set;
    }

    [Inject]
    private ISystemSettingsController SystemSettingsController
    {
        get;
        set;
    }

    [Inject]
    private ICheckInController CheckInController
    {
        get;
        set;
    }

    [Inject]
    private CommonJS CommonJs
    {
        get;
        set;
    }

    [Parameter]
    public int? AccountId
    {
        get;
        set;
    }

    /// <summary>
    /// Reads the selection from the rendered table reference, so it needs TotalTable to be assigned
    /// first.
    /// </summary>
    private TotalModel[] SelectedWeekModels => TotalTable.Selected.ToArray();

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Permissions load first because HasOrgUser decides whether the hours model and missed
        // check-outs are fetched.
        _permissions = await CheckInController.GetPermissionsModel();

        // Load CheckIn policy configuration
        _checkInPolicy = await CheckInController.GetCheckInPolicy();

        InitializeExportDates();

        if (_permissions.HasOrgUser)
        {
            // Loading the hours model and missed check-outs only for organization users leaves
            // both null for any other user.
            await InitializeCheckInModel();
            _missedCheckoutDates = await CheckInController.GetMissedCheckoutDates();
        }

        // Load lock/unlock permissions
        _hasLockPermission = _permissions?.CanLockTimesheet ?? false;
        _hasUnlockPermission = _permissions?.CanUnlockTimesheet ?? false;

        // Subscribed after the initial loads; Dispose removes this handler again.
        Bus.Subscribe<CheckInEvent>(OnCheckInEvent);
        StateHasChanged();
    }

    private void InitializeExportDates()
    {
        // Calculate start of week (Monday) for the selected date
        int daysFromMonday = ((int)_totalDate.DayOfWeek - 1 + 7) % 7;
        DateTime startOfWeek = _totalDate.Date.AddDays(-daysFromMonday);
        DateTime endOfWeek = startOfWeek.AddDays(6);
        
        _exportStartDate = startOfWeek;
        _exportEndDate = endOfWeek;
    }

    /// <summary>
    /// _loading is reset in finally even when the call throws; the exception still propagates. The
    /// published event makes OnCheckInEvent reload the week table and hours model.
    /// </summary>
    private async Task CheckOut()
    {
        try
        {
            _loading = true;
            await CheckInController.CheckOut();
            await Bus.Publish(new CheckInEvent());
        }
        finally
        {
            _loading = false;
        }
    }

    private async Task InitializeCheckInModel()
    {
        _hoursModel = await CheckInController.GetTimeEntryHoursModel();
    }

    /// <summary>
    /// Finds the start of the current work session by replaying points in date order and ignoring
    /// points that await approval. A CheckIn opens a session, while a CheckOut or Lunch closes it.
    /// For CheckIn 08:00, Lunch 12:00, CheckIn 12:30 the result is 12:30. If the last point closes
    /// the session, or there are no points, it falls back to StartDate, and it returns null when no
    /// hours model is loaded.
    /// </summary>
    private DateTimeOffset? GetWorkDayStartTime()
    {
        if (_hoursModel?.TimeEntryPoints == null || _hoursModel.TimeEntryPoints.Count == 0)
        {
            return _hoursModel?.StartDate;
        }

        var orderedPoints = _hoursModel.TimeEntryPoints
            .Where(p => !p.HasPendingApprovalRequest)
            .OrderBy(p => p.Date)
            .ToList();

        DateTimeOffset? lastCheckIn = null;

        foreach (var point in orderedPoints)
        {
            if (point.Type == TimeEntryPointTypeUi.CheckIn)
            {
                lastCheckIn = point.Date;
            }
            else if (point.Type is TimeEntryPointTypeUi.CheckOut or TimeEntryPointTypeUi.Lunch)
            {
                lastCheckIn = null;
            }
        }

        return lastCheckIn ?? _hoursModel.StartDate;
    }

    /// <summary>
    /// Row source for the week table: loads the week containing _weekDate, keeps it in _week for
    /// the rest of the page, and returns it as a one-row array.
    /// </summary>
    private async Task<WeekModel[]> GetYourWeek()
    {
        _week = await CheckInController.GetWeekModel(_weekDate);

        StateHasChanged();

        return new WeekModel[] { _week };
    }

    private async Task RefreshWeekTable(DateTime date)
    {
        // The date is stored before Reset so the table's reload reads the new week.
        _weekDate = date;

        if (WeekTable != null)
        {
            await WeekTable.Reset();
        }
    }

    /// <summary>
    /// Row source for the totals table. It keeps the full list sorted by EmployeeIdentifier in
    /// _totalData and the locked counts, then returns only the rows that pass the lock filter.
    /// </summary>
    private async Task<TotalModel[]> GetTotalData()
    {
        TotalModelUi data = await CheckInController.GetTotalModel(_totalDate);

        _totalData = data.Totals.OrderBy(x => x.EmployeeIdentifier).ToList();
        _lockUserCounts = data.LockedUsersCount;

        // Apply lock filter
        var filteredData = ApplyFilter(_totalData);

        StateHasChanged();

        return [.. filteredData];
    }

    private List<TotalModel> ApplyFilter(List<TotalModel> data)
    {
        if (!_filterByLockedUsers.HasValue)
        {
            return data;
        }

        // A true filter keeps rows where WeekUnlocked is false, meaning locked weeks, and a false
        // filter keeps the unlocked ones.
        return data.Where(x => x.WeekUnlocked != _filterByLockedUsers.Value).ToList();
    }

    private async Task RefreshTotalTable(DateTime date)
    {
        // Set before the export check and reload, because both read _totalDate.
        _totalDate = date;

        // Update export dates to match the new week if not manually changed
        if (ShouldUpdateExportDates())
        {
            InitializeExportDates();
        }

        if (TotalTable != null)
        {
            await TotalTable.Reload(true);
        }
    }

    /// <summary>
    /// Recomputes the Monday-to-Sunday range of _totalDate the same way InitializeExportDates does.
    /// It returns true when either export date is unset or when both equal that range.
    /// </summary>
    private bool ShouldUpdateExportDates()
    {
        // Only update if dates are null or match the previous week selection
        if (!_exportStartDate.HasValue || !_exportEndDate.HasValue)
        {
            return true;
        }

        int daysFromMonday = ((int)_totalDate.DayOfWeek - 1 + 7) % 7;
        DateTime startOfWeek = _totalDate.Date.AddDays(-daysFromMonday);
        DateTime endOfWeek = startOfWeek.AddDays(6);

        // Update if dates match the default week range
        return _exportStartDate.Value.Date == startOfWeek.Date && 
               _exportEndDate.Value.Date == endOfWeek.Date;
    }

    /// <summary>
    /// The totals table always reloads, but the week table reloads only when it shows the same week
    /// as the totals table.
    /// </summary>
    private async Task RefreshTables()
    {
        if (TotalTable != null)
        {
            await TotalTable.Reload(false);
        }

        if (WeekTable != null)
        {
            if (IsSameWeek(_weekDate, _totalDate))
            {
                await WeekTable.Reload(false);
            }
        }
    }

    /// <summary>
    /// Week numbers follow the current culture's week rule and first day. The year must also match,
    /// so equal week numbers in different years compare as different weeks.
    /// </summary>
    private static bool IsSameWeek(DateTime date1, DateTime date2)
    {
        Calendar calendar = CultureInfo.CurrentCulture.Calendar;
        DateTimeFormatInfo formatInfo = CultureInfo.CurrentCulture.DateTimeFormat;

        int weekOfYear1 = calendar.GetWeekOfYear(date1, formatInfo.CalendarWeekRule, formatInfo.FirstDayOfWeek);
        int weekOfYear2 = calendar.GetWeekOfYear(date2, formatInfo.CalendarWeekRule, formatInfo.FirstDayOfWeek);

        return date1.Year == date2.Year && weekOfYear1 == weekOfYear2;
    }

    private static bool IsTodayDate(DateTime? date)
    {
        if (!date.HasValue)
        {
            return false;
        }

        // Compares local calendar days only, so any time on today's date returns true.
        DateTime today = DateTime.Now.Date;
        return date.Value.Date == today;
    }

    /// <summary>
    /// Builds the edit link for the day currently selected in the week table, written as an
    /// invariant day string.
    /// </summary>
    private string GetAddCheckInUrl()
    {
        return UrlInfo.BuildUrl(Control.CheckIn_Edit, queryParams: new QueryParams
        {
            { QueryParam.CheckIn_Date, _weekDate.ToInvariantDayString() }
        });
    }

    /// <summary>
    /// Does nothing until the hours model has loaded, since the new Lunch point needs its Id. The
    /// point is stamped with the current local time.
    /// </summary>
    private async Task CheckInLunch()
    {
        if (_hoursModel == null)
        {
            return;
        }

        try
        {
            _loading = true;
            await CheckInController.AddTimeEntryPoint(new TimeEntryPointUi
            {
                TimeEntryId = _hoursModel.Id,
                Date = DateTimeOffset.Now,
                Type = TimeEntryPointTypeUi.Lunch
            });

            await Bus.Publish(new CheckInEvent());
        }
        finally
        {
            _loading = false;
        }
    }

    private async Task CheckInFromLunch()
    {
        if (_hoursModel == null)
        {
            return;
        }

        try
        {
            _loading = true;
            // Replaces the hours model with the one the server returns, and the published event
            // then reloads it once more through OnCheckInEvent.
            _hoursModel = await CheckInController.CheckInFromLunch(_hoursModel.Id);
            await Bus.Publish(new CheckInEvent());
        }
        finally
        {
            _loading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Only forces a re-render so the export buttons reflect the edited dates.
    /// </summary>
    private async Task OnExportDateChanged()
    {
        await Task.CompletedTask;
        StateHasChanged();
    }

    private async Task ExportToExcel()
    {
        try
        {
            _exportLoading = true;
            // Rendering here shows the spinner before the awaited download starts.
            StateHasChanged(); // Trigger UI update to show loading spinner

            // Without a start date the range begins seven days before now, keeping the current
            // time of day.
            DateTime startDate = _exportStartDate?.Date ?? DateTime.Now.AddDays(-7);
            // The end is widened to the last tick of its day so the whole day is included. A
            // Sunday end becomes Sunday 23:59:59.9999999, which still formats as Sunday in the
            // file name.
            DateTime endDate = _exportEndDate?.Date.AddDays(1).AddTicks(-1) ?? DateTime.Now.Date.AddDays(1).AddTicks(-1);
            
            // Returns bytes of Excel file
            byte[] excelBytes = await CheckInController.GetTotalModelExcelReport(startDate, endDate);
            
            string fileName = $"CheckIn_Report_{startDate:yyyy-MM-dd}_to_{endDate:yyyy-MM-dd}.xlsx";
            
            await CommonJs.SaveAs(fileName, excelBytes);
        }
        catch (Exception ex)
        {
            // Export failures are shown as an info toast containing the exception message instead
            // of being rethrown.
            await JsHelper.ToastInfo(CommonJs, $"Export error: {ex.Message}", timeout: 5000);
        }
        finally
        {
            _exportLoading = false;
            StateHasChanged();
        }
    }

    private async Task ShowLockedUsers()
    {
        // Toggles the locked-only filter: from null or false it becomes true, and from true it
        // clears to null.
        _filterByLockedUsers = _filterByLockedUsers != true ? true : null;
        
        if (TotalTable != null)
        {
            await TotalTable.Reload(false);
        }
    }

    private async Task ShowUnlockedUsers()
    {
        // Toggles the unlocked-only filter: from null or true it becomes false, and from false it
        // clears to null.
        _filterByLockedUsers = _filterByLockedUsers != false ? false : null;
        
        if (TotalTable != null)
        {
            await TotalTable.Reload(false);
        }
    }

    private async Task ShowUnlockConfirmation(TotalModel employee)
    {
        _selectedEmployeeToUnlock = employee;
        await _unlockConfirmationDialog.OpenDialog();
    }

    private async Task ConfirmUnlock()
    {
        // Exits without calling the server when the selected row has no account id.
        if (_selectedEmployeeToUnlock?.Employee?.AccountId == null)
        {
            return;
        }

        try
        {
            // Unlocks a single employee for the week of _totalDate, passed as a one-element array.
            await CheckInController.UnlockWeekForEmployees(
                [_selectedEmployeeToUnlock.Employee.AccountId.Value],
                _totalDate);

            await JsHelper.ToastSuccess(CommonJs, LocalizationHelper.Localize(this, "UnlockWeekSuccess"), timeout: 5000);

            // Update the model
            _selectedEmployeeToUnlock.WeekUnlocked = true;

            // Refresh table to move unlocked record
            if (TotalTable != null)
            {
                await TotalTable.Reload(false);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(CommonJs, ex, timeoutMs: 5000);
        }
        finally
        {
            // Cleared on success, on error and on early return from inside try, so a later dialog
            // cannot act on a stale row.
            _selectedEmployeeToUnlock = null;
        }
    }

    /// <summary>
    /// An unlocked week opens the lock dialog and a locked week opens the unlock dialog. Each needs
    /// its own permission; without it the click does nothing.
    /// </summary>
    private async Task HandleLockClick(WeekModel week)
    {
        if (week.IsUnlocked)
        {
            // Check if user has permission to lock
            if (_hasLockPermission)
            {
                _selectedWeekToLock = week;

                // Determine if utilization acknowledgment is needed
                _requiresUtilizationAcknowledgment = ShouldRequireUtilizationAcknowledgment(week);
                // The acknowledgment box starts unticked for every new lock attempt.
                _utilizationAcknowledged = false;

                // Create validation result for UI display
                if (_requiresUtilizationAcknowledgment)
                {
                    decimal currentUtilization = ParseUtilizationRate(week.UtilizationRate);
                    // Only built when acknowledgment is needed, so the dialog can show the policy
                    // minimum beside the week's current rate.
                    _lockValidation = new LockWeekValidationResult
                    {
                        RequiresUtilizationAcknowledgment = true,
                        MinUtilizationRate = _checkInPolicy?.MinUtilizationRate ?? 0,
                        CurrentUtilizationRate = currentUtilization
                    };
                }
                else
                {
                    _lockValidation = null;
                }

                await _lockConfirmationDialog.OpenDialog();
            }
        }
        else
        {
            // Check if user has permission to unlock
            if (_hasUnlockPermission)
            {
                _selectedWeekToLock = week;
                await _unlockMyWeekConfirmationDialog.OpenDialog();
            }
        }
    }

    /// <summary>
    /// Determines if utilization acknowledgment should be required for locking.
    /// </summary>
    /// <param name="week">The week model to check.</param>
    /// <returns>True if acknowledgment is required; otherwise, false.</returns>
    private bool ShouldRequireUtilizationAcknowledgment(WeekModel week)
    {
        // Only applies to employees that calculate utilization
        if (!week.CalculateUtilizationRate)
        {
            return false;
        }

        // Check if policy is enabled (minimum utilization rate is set)
        int minRate = _checkInPolicy?.MinUtilizationRate ?? 0;
        if (minRate <= 0)
        {
            return false;
        }

        // Check if current utilization is below minimum
        decimal currentUtilization = ParseUtilizationRate(week.UtilizationRate);
        return currentUtilization < minRate;
    }

    /// <summary>
    /// Parses utilization rate string to decimal.
    /// </summary>
    /// <param name="utilizationRate">Utilization rate string (e.g., "75.50%" or "75.50").</param>
    /// <returns>Decimal value of utilization rate, or 0 if parsing fails.</returns>
    internal static decimal ParseUtilizationRate(string utilizationRate)
    {
        if (string.IsNullOrEmpty(utilizationRate))
        {
            return 0;
        }

        // Remove percentage symbol and whitespace
        string cleaned = utilizationRate.Replace("%", "").Trim();
        
        // Parses with the current culture, so the decimal separator in the text must match it;
        // text that cannot be parsed counts as 0.
        if (decimal.TryParse(cleaned, out decimal result))
        {
            return result;
        }

        return 0;
    }

    private async Task ConfirmLockMyWeek()
    {
        if (_selectedWeekToLock == null)
        {
            return;
        }

        try
        {
            // If acknowledgment was required and confirmed, use new endpoint
            if (_requiresUtilizationAcknowledgment && _utilizationAcknowledged)
            {
                var request = new LockWeekRequest
                {
                    WeekDate = _selectedWeekToLock.Monday.Day.Date,
                    AcknowledgeLowUtilization = true
                };
                
                await CheckInController.LockMyWeekWithRequest(request);
            }
            else
            {
                // Use standard endpoint
                await CheckInController.LockMyWeek(_selectedWeekToLock.Monday.Day.Date);
            }

            await JsHelper.ToastSuccess(CommonJs, LocalizationHelper.Localize(this, "LockWeekSuccess"), timeout: 5000);

            // Update the model
            _selectedWeekToLock.IsUnlocked = false;

            // Reload tables
            if (WeekTable != null)
            {
                await WeekTable.Reload(false);
            }

            // The totals table is refreshed only when it shows the same week as the week table.
            if (TotalTable != null && IsSameWeek(_weekDate, _totalDate))
            {
                await TotalTable.Reload(false);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(CommonJs, ex, timeoutMs: 5000);
        }
        finally
        {
            // All lock state is reset whether the call succeeds or fails, so the next dialog
            // starts fresh.
            _selectedWeekToLock = null;
            _lockValidation = null;
            _requiresUtilizationAcknowledgment = false;
            _utilizationAcknowledged = false;
        }
    }

    private async Task ConfirmUnlockMyWeek()
    {
        if (_selectedWeekToLock == null)
        {
            return;
        }

        try
        {
            // Unlocks the week whose Monday date was selected; the reload rules below match
            // ConfirmLockMyWeek.
            await CheckInController.UnlockMyWeek(_selectedWeekToLock.Monday.Day.Date);

            await JsHelper.ToastSuccess(CommonJs, LocalizationHelper.Localize(this, "UnlockWeekSuccess"), timeout: 5000);

            // Update the model
            _selectedWeekToLock.IsUnlocked = true;

            // Reload tables
            if (WeekTable != null)
            {
                await WeekTable.Reload(false);
            }

            if (TotalTable != null && IsSameWeek(_weekDate, _totalDate))
            {
                await TotalTable.Reload(false);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(CommonJs, ex, timeoutMs: 5000);
        }
        finally
        {
            _selectedWeekToLock = null;
        }
    }

    /// <summary>
    /// Example: 42h30 gives 2h30 of overtime; exactly 40 hours or less gives an empty string.
    /// </summary>
    private static string GetOvertimeHours(TimeSpan totalPortal)
    {
        var fullWeek = TimeSpan.FromHours(MIN_WEEK_HOURS);

        return totalPortal > fullWeek
            ? TimeSpanHelper.ToShortTimeString(totalPortal - fullWeek)
            : string.Empty;
    }

    /// <summary>
    /// Same parsing as ParseUtilizationRate: the percent sign is removed, the current culture is
    /// used, and invalid or empty text gives 0.
    /// </summary>
    private static decimal ParseTotalUtilizationRate(string utilizationRate)
    {
        if (string.IsNullOrEmpty(utilizationRate))
        {
            return 0;
        }

        // Remove percentage symbol and whitespace
        string cleaned = utilizationRate.Replace("%", "").Trim();
        
        if (decimal.TryParse(cleaned, out decimal result))
        {
            return result;
        }

        return 0;
    }

    private bool IsTotalTargetAchieved(string utilizationRate)
    {
        // Falls back to a minimum of 80 when no policy is loaded, and a minimum of 0 makes any
        // parsed rate at or above 0 count as achieved.
        int minRate = _checkInPolicy?.MinUtilizationRate ?? 80;
        return ParseTotalUtilizationRate(utilizationRate) >= minRate;
    }

    private string GetTotalThemeClass(string utilizationRate)
    {
        // Missing rates get no theme class, so they are neither green-marked nor red-marked.
        if (string.IsNullOrEmpty(utilizationRate))
        {
            return "";
        }

        return IsTotalTargetAchieved(utilizationRate) ? "target-achieved-theme" : "below-target-theme";
    }

    private bool IsUtilizationRateBelowMinimum(string utilizationRateText)
    {
        // Don't show exclamation if policy is not configured or minimum rate is 0
        if (_checkInPolicy == null || _checkInPolicy.MinUtilizationRate <= 0)
        {
            return false;
        }

        // "-" is the placeholder for no rate, so it is treated like empty text.
        if (string.IsNullOrEmpty(utilizationRateText) || utilizationRateText == "-")
        {
            return false;
        }

        // Parse utilization rate from text like "75.5000" or "25,00" (removes % if present)
        bool isParsed = false;
        string cleanedText = utilizationRateText.Replace("%", "").Trim();

        // Handle both comma and period as decimal separator
        if (decimal.TryParse(cleanedText.Replace(",", "."), NumberStyles.Float, CultureInfo.InvariantCulture, out decimal utilizationValue) ||
            decimal.TryParse(cleanedText, out utilizationValue))
        {
            isParsed = true;
        }

        if (!isParsed)
        {
            return false;
        }

        // Check if utilization rate is below minimum
        return utilizationValue < _checkInPolicy.MinUtilizationRate;
    }

    /// <summary>
    /// Handler for CheckInEvent published by this page's actions or other subscribers. For
    /// organization users it reloads the week table and the hours model; other users are ignored.
    /// </summary>
    private async Task OnCheckInEvent(MessageArgs message, CancellationToken ct)
    {
        if (WeekTable != null)
        {
            if (_permissions?.HasOrgUser == true)
            {
                await WeekTable.Reload(false);
            }
        }

        if (_permissions?.HasOrgUser == true)
        {
            await InitializeCheckInModel();
            StateHasChanged();
        }
    }

    public void Dispose()
    {
        // Removes the handler so the bus no longer calls into this component after it is disposed.
        Bus.UnSubscribe<CheckInEvent>(OnCheckInEvent);
    }

    private static string GetDisplayTotalUtilizationRate(string utilizationRate)
    {
        if (string.IsNullOrEmpty(utilizationRate))
        {
            return "-";
        }

        // Rates that are empty, cannot be parsed or parse to 0 all show as "-"; for example
        // "0.00%" displays as "-".
        return ParseTotalUtilizationRate(utilizationRate) == 0 ? "-" : utilizationRate;
    }
}
