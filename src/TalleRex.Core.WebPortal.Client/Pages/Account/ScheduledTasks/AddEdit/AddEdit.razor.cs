/*
 * Blazor page that creates, edits or copies a scheduled task for a package. Initialization runs
 * LoadEditorAsync, which reads the user's role and interval quota, loads the task list, and then
 * either builds default schedule info or fetches an existing schedule. After a render has created
 * the task-specific parameter component, OnAfterRenderAsync calls BindScheduleParameters to push
 * the task's parameters into that component. The component type comes from a reflection-built map
 * from task id to type. SaveSchedule reads parameters back from that component, adjusts the
 * interval and one-time start, and then adds or updates; _scheduleInfo and the _taskChanged flag
 * are the state these steps share.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/scheduled-tasks/add-edit")]
public partial class AddEdit : ComponentBase
{
    /// <summary>
    /// Matched case-insensitively against the action query value; copy mode loads an existing
    /// schedule but saves it as a new one.
    /// </summary>
    private const string CopyAction = "copy";
    /// <summary>
    /// Interval is in seconds (ApplyMinimumIntervalQuota compares it with minutes * 60), so 3600 is
    /// one hour; it also seeds MaxExecutionTime for new schedules.
    /// </summary>
    private const int DefaultInterval = 3600;
    private const int MonthlyMaxDay = 31;

    /// <summary>
    /// The reflection scan runs once, on first access, and the map is shared by every instance of
    /// the page.
    /// </summary>
    private static readonly Lazy<IReadOnlyDictionary<string, Type>> TaskParametersComponents = new(BuildTaskParametersComponentsMap);

    /// <summary>
    /// Its Instance exists only after the dynamic component has rendered, which is why parameter
    /// binding waits for OnAfterRenderAsync.
    /// </summary>
    private DynamicComponent _dcRef;
    private SubmitButtonsPanel _buttonsPanel;
    private ScheduleInfoUi _scheduleInfo;

    private DropdownSelectorItem<string>[] _taskItems = [];
    /// <summary>
    /// Case-insensitive map from task id to display name; it feeds the dropdown and the default
    /// schedule names.
    /// </summary>
    private Dictionary<string, string> _taskNames = new(StringComparer.OrdinalIgnoreCase);

    private string _loadingError;
    private bool _isLoading = true;
    private bool _isSaving;
    private bool _isDeleting;
    private bool _isCurrentUserAdmin;
    private bool _intervalQuotaAllowed;
    /// <summary>
    /// Starts true so the first render after loading binds parameters; every bind attempt clears
    /// it, so each task change binds once.
    /// </summary>
    private bool _taskChanged = true;
    private bool _shouldCopyCurrentTask;

    /// <summary>
    /// Set from the task component during binding; while set it overrides the schedule type.
    /// </summary>
    private ScheduleTypeUi? _forcedScheduleType;

    [Inject] public IScheduledTasksController ScheduledTasksController { get; set; }
    [Inject] public IPackageQuotasController PackageQuotasController { get; set; }
    [Inject] public IJSRuntime Js { get; set; }
    [Inject] public AuthStateProvider Auth { get; set; }
    [Inject] public IconsService Icons { get; set; }
    [Inject] public MenuSingleton Menu { get; set; }
    [Inject] public NavigationManager Nav { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "userId")] public int UserId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "scheduleId")] public int ScheduleId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "id")] public string TaskId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "action")] public string TargetAction { get; set; }

    /// <summary>
    /// Copy mode counts as new even when ScheduleId is positive, because saving sends ScheduleId 0.
    /// </summary>
    private bool IsNewSchedule => ScheduleId == 0 || _shouldCopyCurrentTask;
    private bool CanDelete => ScheduleId > 0 && !_shouldCopyCurrentTask;
    /// <summary>
    /// New and copied schedules need write access to open; existing ones need only read access, and
    /// update access to save.
    /// </summary>
    private AuthAccessType PageAccess => IsNewSchedule ? AuthAccessType.AccessForWrite : AuthAccessType.AccessForRead;
    private AuthAccessType SaveAccess => IsNewSchedule ? AuthAccessType.AccessForWrite : AuthAccessType.AccessForUpdate;

    /// <summary>
    /// IntervalFromTo is excluded in both cases; plain Interval is excluded as well when the
    /// package lacks the interval quota.
    /// </summary>
    private ScheduleTypeUi ExcludedScheduleTypes =>
        _intervalQuotaAllowed
            ? ScheduleTypeUi.IntervalFromTo
            : ScheduleTypeUi.Interval | ScheduleTypeUi.IntervalFromTo;

    /// <summary>
    /// Non-admins cannot pick High, Primary or Medium, which matches the Low default priority they
    /// get on new schedules.
    /// </summary>
    private SchedulePriorityUi? ExcludedPriorities =>
        _isCurrentUserAdmin
            ? null
            : SchedulePriorityUi.High | SchedulePriorityUi.Primary | SchedulePriorityUi.Medium;

    /// <summary>
    /// Casts the stored value back to the enum, falling back to Success when no schedule is loaded.
    /// </summary>
    private ScheduleMinSeverity MinimumRecordSeverity =>
        (ScheduleMinSeverity?)_scheduleInfo?.MinimumRecordSeverityForSave ?? ScheduleMinSeverity.Success;

    /// <summary>
    /// The time picker binds here; the setter replaces only the time of day and keeps StartTime's
    /// date and offset.
    /// </summary>
    private DateTime? StartTimeValue
    {
        get => _scheduleInfo?.StartTime.DateTime;
        set
        {
            if (_scheduleInfo is not null)
            {
                _scheduleInfo.StartTime = WithTimeOfDay(_scheduleInfo.StartTime, value);
            }
        }
    }

    private DateTime? FromTimeValue
    {
        get => _scheduleInfo?.FromTime.DateTime;
        set
        {
            if (_scheduleInfo is not null)
            {
                _scheduleInfo.FromTime = WithTimeOfDay(_scheduleInfo.FromTime, value);
            }
        }
    }

    private DateTime? ToTimeValue
    {
        get => _scheduleInfo?.ToTime.DateTime;
        set
        {
            if (_scheduleInfo is not null)
            {
                _scheduleInfo.ToTime = WithTimeOfDay(_scheduleInfo.ToTime, value);
            }
        }
    }

    /// <summary>
    /// Keeps the date and offset of current and takes only the clock time from value, with null
    /// meaning midnight. For example, current at 12:00 +02:00 on day D and value 08:30 on any day
    /// gives 08:30 +02:00 on day D.
    /// </summary>
    private static DateTimeOffset WithTimeOfDay(DateTimeOffset current, DateTime? value)
    {
        var date = current.Date;
        var timeOfDay = value?.TimeOfDay ?? TimeSpan.Zero;

        return new DateTimeOffset(date.Add(timeOfDay), current.Offset);
    }

    protected override async Task OnInitializedAsync()
    {
        await LoadEditorAsync();
        await base.OnInitializedAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Binding needs the rendered parameter component, so it cannot run during initialization;
        // the _isLoading check keeps it from running against half-loaded data.
        if (_taskChanged && !_isLoading)
            await BindScheduleParameters();

        await base.OnAfterRenderAsync(firstRender);
    }

    private async Task LoadEditorAsync()
    {
        _isLoading = true;
        _loadingError = null;
        // Recomputed on every load, so a retry still honours the action query value.
        _shouldCopyCurrentTask = string.Equals(TargetAction, CopyAction, StringComparison.OrdinalIgnoreCase);

        try
        {
            // Order matters: CheckPermissions sets the admin flag used for the default priority,
            // and LoadScheduleTasks fills _taskNames, which GetTaskName reads.
            await CheckPermissions();
            await LoadScheduleTasks();
            await LoadScheduleInfo();
            _taskChanged = true;
        }
        catch (Exception ex)
        {
            // Any failure shows the localized error and a toast; finally clears _isLoading, so the
            // page leaves its loading state either way.
            _loadingError = LocalizationHelper.Localize(this, "LoadingError", null);
            await ErrorHelper.ToastError(Js, ex, null, 5000);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private Task RetryLoading()
    {
        return LoadEditorAsync();
    }

    private async Task CheckPermissions()
    {
        var user = await Auth.GetCurrentUser();
        _isCurrentUserAdmin = user.Role == UserRoleUi.Administrator;
        // Feeds ExcludedScheduleTypes.
        _intervalQuotaAllowed = await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.AllowScheduleTaskWithInterval);
    }

    private async Task LoadScheduleTasks()
    {
        // With no userId in the query, falls back to the menu's default user, then to 0.
        var userId = UserId != 0 ? UserId : (await Menu.Defaults.Value).UserId ?? 0;
        var tasks = await ScheduledTasksController.GetScheduleTasks(userId);

        // Drops entries with empty ids and merges ids that differ only in case, keeping the first
        // name. For example, "Backup" and "BACKUP" yield one entry; a null name falls back to the
        // id.
        _taskNames = tasks
            .Where(task => !string.IsNullOrEmpty(task.TaskId))
            .GroupBy(task => task.TaskId, StringComparer.OrdinalIgnoreCase)
            .ToDictionary(
                group => group.Key,
                group => group.First().TaskName ?? group.Key,
                StringComparer.OrdinalIgnoreCase);

        // Dropdown items are sorted by label using the current culture, ignoring case.
        _taskItems = _taskNames
            .Select(task => new DropdownSelectorItem<string>(task.Key, task.Value))
            .OrderBy(task => task.Label, StringComparer.CurrentCultureIgnoreCase)
            .ToArray();
    }

    private async Task LoadScheduleInfo()
    {
        if (ScheduleId == 0)
        {
            // For Once schedules, SaveSchedule later replaces StartTime's date with StartDate, so
            // only StartTime's clock time is chosen here.
            _scheduleInfo = new ScheduleInfoUi
            {
                TaskId = TaskId ?? string.Empty,
                ScheduleName = string.IsNullOrEmpty(TaskId) ? string.Empty : await GetTaskName(TaskId),
                PackageId = PackageId,
                ScheduleType = ScheduleTypeUi.EveryDay,
                StartTime = new DateTime(2000, 1, 1, 12, 0, 0),
                StartDate = DateTime.Now,
                MonthDay = 1,
                WeekDays = ScheduleWeekDaysUi.All,
                Interval = DefaultInterval,
                FromTime = new DateTime(2000, 1, 1, 0, 0, 0),
                ToTime = new DateTime(2000, 1, 1, 23, 59, 59),
                Enabled = true,
                Priority = _isCurrentUserAdmin ? SchedulePriorityUi.Primary : SchedulePriorityUi.Low,
                MaxExecutionTime = DefaultInterval
            };
        }
        else
        {
            _scheduleInfo = await ScheduledTasksController.GetScheduledTask(ScheduleId);

            if (_shouldCopyCurrentTask)
            {
                // A copy keeps every fetched value but is renamed with the localized CopyOf
                // format.
                _scheduleInfo.ScheduleName = LocalizationHelper.LocalizeFormat(this, "CopyOf", new object[] { _scheduleInfo.ScheduleName ?? string.Empty });
            }
        }

        // Month day and weekdays are reset only when the info's own ScheduleId is 0; StartTime is
        // reset only for Interval.
        ApplyScheduleTypeDefaults(_scheduleInfo.ScheduleType);
    }

    private async Task<string> GetTaskName(string taskId)
    {
        // Prefers the name from the loaded list and asks the server for the base name only when
        // the id is missing from it.
        return _taskNames.TryGetValue(taskId, out var name)
            ? name
            : await ScheduledTasksController.GetScheduleTaskBaseName(taskId);
    }

    private async Task BindScheduleParameters()
    {
        // With no task selected there is nothing to bind; clearing the flag stops a retry on every
        // render.
        if (string.IsNullOrEmpty(_scheduleInfo?.TaskId))
        {
            _taskChanged = false;
            return;
        }

        try
        {
            var parameters = await ScheduledTasksController.GetScheduleParameters(_scheduleInfo.TaskId, ScheduleId);
            var defaultScheduleTypeParameter = parameters.FirstOrDefault(item => item.ParameterId == "DEFAULT_SCHEDULE_VALUE");
            var defaultIntervalParameter = parameters.FirstOrDefault(item => item.ParameterId == "DEFAULT_INERVAL_VALUE");

            // Task defaults apply only to new schedules, and only when both default parameters
            // exist. An unparsable type gives EveryDay and an unparsable interval gives
            // DefaultInterval; "900" gives 900.
            if (ScheduleId == 0 && defaultScheduleTypeParameter is not null && defaultIntervalParameter is not null)
            {
                _scheduleInfo.ScheduleType = Enum.TryParse(defaultScheduleTypeParameter.DefaultValue, true, out ScheduleTypeUi type)
                    ? type
                    : ScheduleTypeUi.EveryDay;
                _scheduleInfo.Interval = int.TryParse(defaultIntervalParameter.DefaultValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var interval)
                    ? interval
                    : DefaultInterval;
            }

            // Null when the task has no parameter component or the component is not of this
            // interface.
            var taskInstance = _dcRef?.Instance as IScheduleTaskBase;
            _forcedScheduleType = taskInstance?.ForcedScheduleType;

            // A forced type overrides both the stored type and the task defaults set above.
            if (_forcedScheduleType is not null)
            {
                _scheduleInfo.ScheduleType = _forcedScheduleType.Value;
                ApplyScheduleTypeDefaults(_forcedScheduleType.Value);
            }

            if (taskInstance is not null)
            {
                // For new schedules, parameters reach the component only when it opts in.
                if (ScheduleId > 0 || taskInstance.AllowSetParrametersForNewSchedule)
                {
                    await taskInstance.SetParametersAsync(parameters);
                }

                // Notification groups are fetched with the current ScheduleId, which is 0 for new
                // schedules, and pushed whenever a component exists.
                var notificationGroupIds = await ScheduledTasksController.GetNotificationGroups(ScheduleId);
                taskInstance.SetNotificationGroupIds(notificationGroupIds);
            }

            _taskChanged = false;
            // Re-renders with the changed type or interval; the flag is already false, so the
            // following OnAfterRenderAsync does not bind again.
            StateHasChanged();
        }
        catch (Exception ex)
        {
            // Clearing the flag on failure as well keeps a failing request from repeating on every
            // render.
            _taskChanged = false;
            await ErrorHelper.ToastError(Js, ex, null, 5000);
        }
    }

    /// <summary>
    /// Instantiates each concrete component that implements IScheduleTaskBase through its
    /// parameterless constructor, only to read TaskIds. Because of TryAdd, the first type that
    /// claims an id keeps it, and ids match case-insensitively.
    /// </summary>
    private static IReadOnlyDictionary<string, Type> BuildTaskParametersComponentsMap()
    {
        var map = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);
        var assembly = typeof(AddEdit).Assembly;

        var taskComponents = assembly
            .GetTypes()
            .Where(type => !type.IsAbstract &&
                           typeof(ComponentBase).IsAssignableFrom(type) &&
                           typeof(IScheduleTaskBase).IsAssignableFrom(type));

        foreach (var componentType in taskComponents)
        {
            if (Activator.CreateInstance(componentType) is not IScheduleTaskBase taskComponent)
            {
                continue;
            }

            // Null TaskIds is treated as claiming no tasks.
            foreach (var taskId in taskComponent.TaskIds ?? [])
            {
                map.TryAdd(taskId, componentType);
            }
        }

        return map;
    }

    /// <summary>
    /// Returns null when no task is selected or no component claims the id.
    /// </summary>
    private Type GetTaskParametersComponent()
    {
        var taskId = _scheduleInfo?.TaskId;

        return !string.IsNullOrEmpty(taskId) &&
               TaskParametersComponents.Value.TryGetValue(taskId, out var component)
            ? component
            : null;
    }

    private void OnTaskChanged(string taskId)
    {
        if (_scheduleInfo is null)
        {
            return;
        }

        _scheduleInfo.TaskId = taskId ?? string.Empty;
        _scheduleInfo.ScheduleName = string.IsNullOrEmpty(taskId) || !_taskNames.TryGetValue(taskId, out var name) ? string.Empty : name;
        // Choosing another task turns the page into a new-schedule editor: IsNewSchedule becomes
        // true and saving adds a schedule instead of updating.
        ScheduleId = 0;
        // Makes the next render rebind parameters for the new task's component.
        _taskChanged = true;
        _forcedScheduleType = null;
    }

    private void OnScheduleTypeChanged(ScheduleTypeUi? scheduleType)
    {
        ApplyScheduleTypeDefaults(scheduleType);
    }

    private void OnMinimumRecordSeverityChanged(ScheduleMinSeverity? severity)
    {
        if (_scheduleInfo is not null)
        {
            // Stored as an int; null is stored as Success.
            _scheduleInfo.MinimumRecordSeverityForSave = (int)(severity ?? ScheduleMinSeverity.Success);
        }
    }

    private void ApplyScheduleTypeDefaults(ScheduleTypeUi? scheduleType)
    {
        if (_scheduleInfo is null)
        {
            return;
        }

        // A null selection becomes IntervalFromTo.
        _scheduleInfo.ScheduleType = scheduleType ?? ScheduleTypeUi.IntervalFromTo;

        // Only unsaved schedules get their month day and weekdays reset, so a fetched schedule
        // keeps its stored ones.
        if (_scheduleInfo.ScheduleId == 0)
        {
            _scheduleInfo.MonthDay = 1;
            _scheduleInfo.WeekDays = ScheduleWeekDaysUi.All;
        }

        if (_scheduleInfo.ScheduleType == ScheduleTypeUi.Interval)
        {
            // Interval schedules have their StartTime reset to noon.
            _scheduleInfo.StartTime = new DateTime(2000, 1, 1, 12, 0, 0);
        }
    }

    private string GetPageTitle(string title)
    {
        if (_shouldCopyCurrentTask)
        {
            // Checked first because copy mode also makes IsNewSchedule true, which would otherwise
            // show the add title.
            return LocalizationHelper.Localize(this, "CopyPageTitle", null);
        }

        return LocalizationHelper.Localize(this, IsNewSchedule ? "AddPageTitle" : "EditPageTitle", null);
    }

    private string GetEditorDescription()
    {
        return LocalizationHelper.Localize(this, IsNewSchedule ? "CreateDescription" : "EditDescription", null);
    }

    private async Task SaveSchedule()
    {
        if (_scheduleInfo is null)
        {
            return;
        }

        try
        {
            _isSaving = true;
            // A copy is sent with id 0 so the server adds it; otherwise the current ScheduleId is
            // sent, which is 0 after a task change.
            _scheduleInfo.ScheduleId = _shouldCopyCurrentTask ? 0 : ScheduleId;
            // Both adjustments change _scheduleInfo before it is sent, and they run even if
            // validation then fails.
            await ApplyMinimumIntervalQuota();
            ApplyOneTimeStartTime();

            if (_dcRef?.Instance is IScheduleTaskBase task)
            {
                _scheduleInfo.Parameters = task.GetParameters();
                _scheduleInfo.NotificationGroupIds = task.GetNotificationGroupIds();

                // A failed validation returns without a toast; finally still clears _isSaving.
                if (!task.Validate())
                {
                    return;
                }
            }

            if (IsNewSchedule)
            {
                await ScheduledTasksController.AddSchedule(_scheduleInfo);
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "AddScheduleSuccess", null), null, 5000);
                RedirectBack();
            }
            else
            {
                await ScheduledTasksController.UpdateSchedule(_scheduleInfo);
                // On update, notification groups are saved by a separate call, with null sent as
                // an empty array; on add they travel inside _scheduleInfo.
                await ScheduledTasksController.SetScheduleNotificationGroups(ScheduleId, _scheduleInfo.NotificationGroupIds ?? []);
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "UpdateScheduleSuccess", null), null, 5000);

                // The standard form footer button intentionally keeps the user on the page after
                // updating. Only the explicit "Save & Exit" action returns to the scheduled tasks list.
                if (_buttonsPanel.IsSaveAndExitSubmit)
                {
                    RedirectBack();
                }
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, null, 5000);
        }
        finally
        {
            _isSaving = false;
        }
    }

    /// <summary>
    /// The quota is in minutes, and -1 means no limit. The interval is only ever raised: with a
    /// quota of 15 and Interval 300, Interval becomes 900, while 1200 stays unchanged. This applies
    /// whatever the schedule type.
    /// </summary>
    private async Task ApplyMinimumIntervalQuota()
    {
        if (_scheduleInfo is null ||
            !await PackageQuotasController.PackageHasQuota(PackageId, QuotaUi.ScheduleTaskMinInterval))
        {
            return;
        }

        var quota = await PackageQuotasController.GetQuota(PackageId, QuotaUi.ScheduleTaskMinInterval);
        var minimumIntervalMinutes = quota.QuotaAllocatedValue;

        if (minimumIntervalMinutes != -1 && _scheduleInfo.Interval < minimumIntervalMinutes * 60)
        {
            _scheduleInfo.Interval = minimumIntervalMinutes * 60;
        }
    }

    /// <summary>
    /// For Once schedules, combines StartDate's date, or today when it is missing, with StartTime's
    /// clock time. The new DateTime has Unspecified kind, so converting it to StartTime's
    /// DateTimeOffset uses the local offset.
    /// </summary>
    private void ApplyOneTimeStartTime()
    {
        if (_scheduleInfo?.ScheduleType != ScheduleTypeUi.Once)
        {
            return;
        }

        var selectedTime = _scheduleInfo.StartTime;
        var selectedDate = _scheduleInfo.StartDate ?? DateTime.Now;
        _scheduleInfo.StartTime = new DateTime(
            selectedDate.Year,
            selectedDate.Month,
            selectedDate.Day,
            selectedTime.Hour,
            selectedTime.Minute,
            selectedTime.Second);
    }

    private async Task DeleteSchedule()
    {
        // Blocks deletion of new or copied schedules and repeated clicks while a delete is in
        // flight.
        if (!CanDelete || _isDeleting)
        {
            return;
        }

        // The confirmation happens before _isDeleting is set; cancelling leaves the page
        // untouched.
        var isConfirmed = await JsHelper.Confirm(
            Js,
            LocalizationHelper.LocalizeFormat(this, "DeleteScheduleConfirm", new object[] { _scheduleInfo?.ScheduleName ?? string.Empty }),
            Icons.Class(IconUi.Trash3, IconSize.Em12),
            false);

        if (!isConfirmed)
        {
            return;
        }

        try
        {
            _isDeleting = true;
            await ScheduledTasksController.DeleteSchedule(ScheduleId);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "DeleteScheduleSuccess", null), null, 5000);
            RedirectBack();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, null, 5000);
        }
        finally
        {
            _isDeleting = false;
        }
    }

    private void RedirectBack()
    {
        // Returns to the list for the package; a UserId of 0 is passed as null.
        Nav.NavigateTo(UrlInfo.BuildUrl(Control.ScheduledTasks_Index, UserId != 0 ? UserId : null, PackageId));
    }
}
