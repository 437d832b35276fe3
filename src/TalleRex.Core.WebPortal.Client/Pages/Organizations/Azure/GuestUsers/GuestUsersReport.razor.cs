/*
 * Blazor page for viewing, editing, saving and sending the guest users report schedule of one
 * organization item in a package, with both ids taken from the query string. On initialization it
 * fetches the schedule model, fills the email from the package owner when the model has none,
 * builds the dropdown items, and loads notification groups only for users with read permission on
 * them. Change handlers fill in default schedule fields as the user enables the schedule or
 * switches its type. Save and send each post the model and navigate back on success, each with its
 * own busy flag.
 */
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Azure;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.NotificationGroups;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.GuestUsers;

[Authorize]
[Layout(typeof(Client.Shared.MainLayout))]
public partial class GuestUsersReport
{
    /// <summary>
    /// Starts as an empty instance so it is non-null before the first load finishes; each load
    /// replaces it with the server's model.
    /// </summary>
    private ReportScheduleModel Model = new();
    private bool _hasNotificationGroupsAccess;
    private bool _saveLoading;
    private bool _sendLoading;
    private IReadOnlyList<DropdownSelectorItem<int>> _notificationGroupItems = [];
    private IReadOnlyList<DropdownSelectorItem<ScheduleTypeUi?>> _scheduleTypeItems = [];
    private IReadOnlyList<DropdownSelectorItem<ScheduleWeekDaysUi?>> _weekDayItems = [];

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Inject]
    public IJSRuntime Js { get; set; } = null!;

    [Inject]
    public IPackageController PackageController { get; set; } = null!;

    [Inject]
    public IUsersController UsersController { get; set; } = null!;

    [Inject]
    public IAzureGuestUsersController GuestUsersController { get; set; } = null!;

    [Inject]
    public INotificationGroupsController NotificationGroupsController { get; set; } = null!;

    [Inject]
    public AuthStateProvider AuthStateProvider { get; set; } = null!;

    [Inject]
    public MenuSingleton Menu { get; set; } = null!;

    [Inject]
    public NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    public IStringLocalizer<ScheduleTypeUi> ScheduleTypeLocalizer { get; set; } = null!;

    [Inject]
    public IStringLocalizer<ScheduleWeekDaysUi> WeekDayLocalizer { get; set; } = null!;

    /// <summary>
    /// True while either a save or a send request is running.
    /// </summary>
    private bool IsBusy => _saveLoading || _sendLoading;
    /// <summary>
    /// Starts true because loading begins in OnInitializedAsync, and is reset in the load's finally
    /// block even when loading fails.
    /// </summary>
    private bool _isLoading = true;
    private string? _loadErrorMessage;
    /// <summary>
    /// Form reference used by SendGuestUsersReport for validation; while it is null, sending does
    /// nothing.
    /// </summary>
    private Components.FormControls.EditForm.EditForm? _form;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await LoadPageAsync();
    }

    private async Task LoadPageAsync()
    {
        // Clearing the previous error here lets a retry start from a clean state.
        _isLoading = true;
        _loadErrorMessage = null;

        try
        {
            Model = await GuestUsersController.GetGuestUsersReportScheduleTask(OrgItemId, PackageId);
            // Guarantees a non-null list for the handlers and the permission branch below.
            Model.NotificationGroupIds ??= [];

            // Falls back to the package owner's email, costing two extra requests only when the
            // saved schedule has no address.
            if (string.IsNullOrEmpty(Model.Email))
            {
                var package = await PackageController.GetPackage(PackageId);
                var owner = await UsersController.GetUserInfo(package.UserId);
                Model.Email = owner.Email;
            }

            _scheduleTypeItems = CreateScheduleTypeItems();
            _weekDayItems = CreateWeekDayItems();

            var currentUser = await AuthStateProvider.GetCurrentUser();
            _hasNotificationGroupsAccess = currentUser.HasPermission(PeerPerm.NotificationGroupReseller, Dto.Auth.RoleAccessTypeUi.Read);

            if (_hasNotificationGroupsAccess)
            {
                // Groups are listed for the user id from the menu defaults, not for the package
                // owner.
                var userId = (await Menu.Defaults.Value).UserId;
                var notificationGroups = await NotificationGroupsController.GetAllNotificationGroupsForSending(userId, false);
                // Sorted by name for the dropdown; a group with a null name shows an empty label.
                _notificationGroupItems = notificationGroups.Data
                    .OrderBy(group => group.Name)
                    .Select(group => new DropdownSelectorItem<int>(group.Id, group.Name ?? string.Empty))
                    .ToArray();
            }
            else
            {
                // Drops any group ids that came back with the model, so a user without access
                // never saves or sends them.
                Model.NotificationGroupIds = [];
                _notificationGroupItems = [];
            }
        }
        catch (Exception exception)
        {
            // Stored for display and retry; if a later step fails, Model may already hold the
            // newly fetched schedule.
            _loadErrorMessage = exception.Message;
            await ErrorHelper.ToastError(Js, exception);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// One item per enum value, labelled by looking up the value's name in the week day localizer.
    /// </summary>
    private IReadOnlyList<DropdownSelectorItem<ScheduleWeekDaysUi?>> CreateWeekDayItems() =>
        Enum.GetValues<ScheduleWeekDaysUi>()
            .Select(value => new DropdownSelectorItem<ScheduleWeekDaysUi?>(value, WeekDayLocalizer[value.ToString()]))
            .ToArray();

    /// <summary>
    /// A retry reruns the whole load, including the owner email and permission steps.
    /// </summary>
    private Task RetryLoadAsync() => LoadPageAsync();

    private void NavigateBack() => NavigationManager.NavigateTo(
        UrlInfo.BuildUrl(
            Control.SpaceExchangeServer_OrganizationAzureGuestUsers,
            packageId: PackageId,
            orgItemId: OrgItemId));

    /// <summary>
    /// Copies the selection into a new collection instead of keeping the caller's list.
    /// </summary>
    private void OnNotificationGroupsChanged(IReadOnlyList<int> values) => Model.NotificationGroupIds = [.. values];

    /// <summary>
    /// Disabling only clears the flag and keeps the other fields; enabling forces Monthly when the
    /// type is unset, Daily, Weekdays or OneTime, so Weekly and Monthly survive.
    /// </summary>
    private void OnEnableScheduleChanged(bool enabled)
    {
        Model.EnableSchedule = enabled;

        if (!enabled)
            return;

        if (!Model.ScheduleType.HasValue ||
            Model.ScheduleType is ScheduleTypeUi.Daily or ScheduleTypeUi.Weekdays or ScheduleTypeUi.OneTime)
            Model.ScheduleType = ScheduleTypeUi.Monthly;

        // An unset start time equals default DateTimeOffset and is replaced with the current local
        // time.
        if (Model.StartTime == default)
            Model.StartTime = DateTimeOffset.Now;

        if (!Model.WeekDay.HasValue)
            Model.WeekDay = ScheduleWeekDaysUi.Monday;

        // A month day such as 0 or 32 becomes 1, and 15 stays.
        if (Model.MonthDay is < 1 or > 31)
            Model.MonthDay = 1;
    }

    private void OnScheduleTypeChanged(ScheduleTypeUi? scheduleType)
    {
        Model.ScheduleType = scheduleType;

        // Weekly needs a week day, so Monday is filled in only when none is set.
        if (scheduleType == ScheduleTypeUi.Weekly && Model.WeekDay is null)
            Model.WeekDay = ScheduleWeekDaysUi.Monday;

        // The pattern binds as MonthDay is (< 1 or > 31), so a Monthly switch with 0 sets 1.
        if (scheduleType == ScheduleTypeUi.Monthly && Model.MonthDay is < 1 or > 31)
            Model.MonthDay = 1;
    }

    private async Task SaveSchedule()
    {
        try
        {
            _saveLoading = true;
            // Posts the model as it stands; navigation happens only after the request and success
            // toast complete.
            await GuestUsersController.SaveScheduleGuestUsersReport(OrgItemId, PackageId, Model);
            await JsHelper.ToastSuccess(Js, this.Localize("SuccessSaveScheduleMessage"));
            NavigateBack();
        }
        catch (Exception exception)
        {
            // On failure the page stays open with the edits intact.
            await ErrorHelper.ToastError(Js, exception, this.Localize("ErrorSaveScheduleMessage"));
        }
        finally
        {
            _saveLoading = false;
        }
    }

    private async Task SendGuestUsersReport()
    {
        try
        {
            _sendLoading = true;
            // Short-circuits to false when the form is not yet bound, so nothing is sent and the
            // finally block still clears the flag.
            var isValid = _form != null && await _form.Validate();
            if (isValid)
            {
                // Sends the report with the current model, including any unsaved schedule edits.
                await GuestUsersController.SendGuestUsersReport(OrgItemId, PackageId, Model);
                await JsHelper.ToastSuccess(Js, this.Localize("SuccessSendGuestUsersReportMessage"));
                NavigateBack();
            }
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception, this.Localize("ErrorSendGuestUsersReportMessage"));
        }
        finally
        {
            _sendLoading = false;
        }
    }
}
