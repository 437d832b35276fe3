/*
 * Code-behind for a Blazor page where a user sets up a recurring security groups report for one
 * organization in a package, or sends that report right away. On start it loads the schedule from
 * the security groups controller and keeps it in Model, which every handler then edits in place.
 * Toggling the schedule off, saving and sending each ask for a yes/no confirmation before calling
 * the controller. Each then shows a success or error toast, and saving and sending return to the
 * security groups list on success.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Groups;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/groups/report")]
public partial class GroupsReport
{
    /// <summary>
    /// Static and read-only, so every instance of the page shares this one list.
    /// </summary>
    private static readonly ScheduleTypeUi[] ExcludedScheduleTypes =
    [
        ScheduleTypeUi.EveryWorkday,
        ScheduleTypeUi.Minute30,
        ScheduleTypeUi.Month3,
        ScheduleTypeUi.Month6,
        ScheduleTypeUi.Year1
    ];

    /// <summary>
    /// Stays null until LoadAsync succeeds and becomes null again at the start of each load; the
    /// handlers that use Model! assume a load has succeeded.
    /// </summary>
    private ReportScheduleModel? Model;
    /// <summary>
    /// Set only when LoadAsync throws, and cleared at the start of each load.
    /// </summary>
    private bool _loadFailed;
    private bool _saveLoading;
    private bool _sendLoading;
    /// <summary>
    /// Incremented each time EnableScheduleChanged puts EnableSchedule back to true after a
    /// cancelled or failed disable.
    /// </summary>
    private int _switchKey;
    /// <summary>
    /// May be null, in which case SendSecurityGroupsReport skips validation.
    /// </summary>
    private EditForm? _form;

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
    public ISecurityGroupsController SecurityGroupsController { get; set; } = null!;

    [Inject]
    public NavigationManager NavigationManager { get; set; } = null!;

    /// <summary>
    /// False when Model is null; otherwise true if the email is non-blank or at least one
    /// notification group is chosen.
    /// </summary>
    private bool HasRecipients
        => !string.IsNullOrWhiteSpace(Model?.Email)
           || Model?.NotificationGroupIds is { Length: > 0 };

    /// <summary>
    /// Only the hours and minutes of the picked value are kept, fixed to 1 Jan 2000 at offset zero,
    /// so 14:37:52 becomes 2000-01-01 14:37:00 +00:00 and a null value becomes midnight.
    /// </summary>
    private DateTime? StartTimeValue
    {
        get => Model?.StartTime.DateTime;
        set
        {
            if (Model is null)
                return;

            var time = value?.TimeOfDay ?? TimeSpan.Zero;
            Model.StartTime = new DateTimeOffset(2000, 1, 1, time.Hours, time.Minutes, 0, TimeSpan.Zero);
        }
    }

    protected override async Task OnInitializedAsync()
    {
        await LoadAsync();
        await base.OnInitializedAsync();
    }

    private async Task LoadAsync()
    {
        // Clearing Model and re-rendering before the fetch keeps a stale model from showing while
        // the fetch is under way.
        _loadFailed = false;
        Model = null;
        StateHasChanged();

        try
        {
            var model = await SecurityGroupsController.GetSecurityGroupsReportScheduleTask(OrgItemId, PackageId);

            // A schedule with no email is given the email of the package's owning user, which
            // takes two extra calls.
            if (string.IsNullOrEmpty(model.Email))
            {
                var package = await PackageController.GetPackage(PackageId);
                var user = await UsersController.GetUserInfo(package.UserId);
                model.Email = user.Email;
            }

            // Month days below 1, such as 0 from a new schedule, are raised to 1; higher values
            // are left as they are.
            if (model.MonthDay < 1)
                model.MonthDay = 1;

            Model = model;
        }
        catch (Exception)
        {
            _loadFailed = true;
        }
    }

    private void NavigateBack()
        => NavigationManager.NavigateTo(
            UrlInfo.BuildUrl(Control.SpaceExchangeServer_SecurGroups, packageId: PackageId, orgItemId: OrgItemId));

    /// <summary>
    /// Enabling, or disabling a schedule that was never saved (ScheduleId 0), only changes the
    /// model; only disabling a saved schedule saves at once.
    /// </summary>
    private async Task EnableScheduleChanged(bool enabled)
    {
        Model!.EnableSchedule = enabled;
        if (enabled || Model.ScheduleId == 0)
            return;

        var confirm = await JsHelper.ConfirmYesNo(
            Js,
            LocalizationHelper.Localize<GroupsReport>(this, "ConfirmDisableSchedule"),
            "brilalin-calendar-date");
        if (!confirm)
        {
            Model.EnableSchedule = true;
            _switchKey++;
            return;
        }

        try
        {
            await SecurityGroupsController.SaveScheduleSecurityGroupsReport(OrgItemId, PackageId, Model);
            // Resetting the id marks the schedule as no longer saved, so a later toggle off does
            // not save again.
            Model.ScheduleId = 0;
            await JsHelper.ToastSuccess(
                Js,
                LocalizationHelper.Localize<GroupsReport>(this, "ScheduleDisabled"),
                timeout: 5000);
        }
        catch (Exception ex)
        {
            // On a failed save the switch is turned back on, so the page never shows off while the
            // stored schedule is still active.
            Model.EnableSchedule = true;
            _switchKey++;
            await ErrorHelper.ToastError(
                Js,
                ex,
                LocalizationHelper.Localize<GroupsReport>(this, "ErrorSaveScheduleMessage"),
                5000);
        }
    }

    /// <summary>
    /// Unlike sending, saving does not run form validation first.
    /// </summary>
    private async Task SaveSchedule()
    {
        var confirm = await JsHelper.ConfirmYesNo(
            Js,
            LocalizationHelper.Localize<GroupsReport>(this, "ConfirmSaveSchedule"),
            "brilalin-calendar-date");
        if (!confirm)
            return;

        try
        {
            // Set only after confirmation and cleared in finally, so it is false again whether the
            // save succeeds or throws.
            _saveLoading = true;
            await SecurityGroupsController.SaveScheduleSecurityGroupsReport(OrgItemId, PackageId, Model!);
            await JsHelper.ToastSuccess(
                Js,
                LocalizationHelper.Localize<GroupsReport>(this, "SuccessSaveScheduleMessage"),
                timeout: 5000);
            // Reached only after a successful save; on error the user stays on the page with their
            // edits.
            NavigateBack();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(
                Js,
                ex,
                LocalizationHelper.Localize<GroupsReport>(this, "ErrorSaveScheduleMessage"),
                5000);
        }
        finally
        {
            _saveLoading = false;
        }
    }

    private async Task SendSecurityGroupsReport()
    {
        // When the form is set, an invalid form stops the send before any confirmation is shown.
        if (_form != null && !await _form.Validate())
            return;

        var confirm = await JsHelper.ConfirmYesNo(
            Js,
            LocalizationHelper.Localize<GroupsReport>(this, "ConfirmSendReportNow"),
            "brilalin-airplane");
        if (!confirm)
            return;

        try
        {
            _sendLoading = true;
            await SecurityGroupsController.SendSecurityGroupsReport(OrgItemId, PackageId, Model!);
            await JsHelper.ToastSuccess(
                Js,
                LocalizationHelper.Localize<GroupsReport>(this, "SuccessSendSecurityGroupsReportMessage"),
                timeout: 5000);
            NavigateBack();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(
                Js,
                ex,
                LocalizationHelper.Localize<GroupsReport>(this, "ErrorSendSecurityGroupsReportMessage"),
                5000);
        }
        finally
        {
            _sendLoading = false;
        }
    }
}
