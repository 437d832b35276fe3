/*
 * A Blazor component that loads a report task's settings from the controller, then lets the user
 * send the report once or set up a recurring schedule for it, building its markup by hand in
 * BuildRenderTree. Loading runs in OnInitializedAsync and again from the Retry button; until it
 * succeeds the component shows either a spinner or an error panel instead of the form. The form
 * has two sections that share one Model: a send-now section whose group selection lives in its own
 * field, and a schedule section shown only while the schedule is enabled. The _isSending and
 * _isSaving flags disable the other section's action while a request is running, and each action
 * asks for confirmation through JsHelper before calling the controller.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Shared;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Shared;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using ScheduleTypeUi = TalleRex.Core.WebPortal.Dto.Organizations.Shared.ScheduleTypeUi;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Client.Shared.NotificationGroups;
using TalleRex.Core.WebPortal.Client.Shared.Schedule;
using PortalEditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Shared;

public class RunSendReportTask : ComponentBase
{
    /// <summary>
    /// Added as a valueless attribute to every element (not component) this class opens, including
    /// those in AddTextElement and AddTitle; a new element needs it too, or it will not carry the
    /// same attribute as its siblings.
    /// </summary>
    private const string CssScope = "b-jyp18xtqzq";

    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public int PackageId { get; set; }
    /// <summary>
    /// Passed, together with ReportTaskName, to every controller call that loads, saves, enables or
    /// sends.
    /// </summary>
    [Parameter, EditorRequired] public string TaskId { get; set; } = null!;
    [Parameter, EditorRequired] public string ReportTaskName { get; set; } = null!;

    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private IconsService Icons { get; set; } = null!;
    [Inject] private IRunSendReportTaskController SendReportTaskController { get; set; } = null!;

    /// <summary>
    /// Null while a load is running or after a load fails; BuildRenderTree picks the spinner or the
    /// form by checking it.
    /// </summary>
    private RunSendReportTaskUiModel? Model { get; set; }
    /// <summary>
    /// Groups for the send-now section only, kept apart from Model.NotificationGroupIds, which
    /// holds the schedule's groups; SendReportNow swaps it into the model just for the send call.
    /// </summary>
    private int[] _sendNowNotificationGroupIds = Array.Empty<int>();
    private bool _loadFailed;
    private bool _isSending;
    private bool _isSaving;
    /// <summary>
    /// True when the send-now mail text is not blank or at least one group is selected; a null or
    /// empty array counts as no groups. It disables the Send Now button when false.
    /// </summary>
    private bool HasSendNowRecipients => !string.IsNullOrWhiteSpace(Model?.Mail) ||
                                         (_sendNowNotificationGroupIds is { Length: > 0 });
    /// <summary>
    /// The schedule counterpart of HasSendNowRecipients; it disables the save button when false.
    /// </summary>
    private bool HasScheduleRecipients => !string.IsNullOrWhiteSpace(Model?.MailForSchedule) ||
                                          (Model?.NotificationGroupIds is { Length: > 0 });
    /// <summary>
    /// Used as the key of the enable-schedule switch; EnableScheduleChanged increments it after a
    /// declined confirmation so the switch is rebuilt from the reverted model value.
    /// </summary>
    private int _switchKey;

    /// <summary>
    /// Adapts the time-only input to the model's DateTimeOffset; the getter drops the offset and
    /// returns null when there is no model.
    /// </summary>
    private DateTime? StartTimeValue
    {
        get => Model?.StartTime.DateTime;
        set
        {
            if (Model is not null)
            {
                // A cleared input (null) becomes midnight.
                var time = value?.TimeOfDay ?? TimeSpan.Zero;
                // Only hours and minutes are kept, on a fixed date with offset zero; for example
                // 14:37:52 is stored as 2000-01-01 14:37:00 +00:00.
                Model.StartTime = new DateTimeOffset(
                    2000, 1, 1,
                    time.Hours, time.Minutes, 0, TimeSpan.Zero);
            }
        }
    }

    /// <summary>
    /// Sequence numbers are fixed per source position, so every branch and helper call uses its own
    /// range; a new element must take numbers not already used anywhere in this class.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "send-report");
        builder.AddAttribute(2, CssScope);

        // Checked before Model because a failed load also leaves Model null; without this order
        // the error would show as an endless spinner.
        if (_loadFailed)
        {
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "send-report-error");
            builder.AddAttribute(5, "role", "alert");
            builder.AddAttribute(6, CssScope);

            builder.OpenElement(7, "span");
            builder.AddAttribute(8, "class", "send-report-error-icon");
            builder.AddAttribute(9, "aria-hidden", "true");
            builder.AddAttribute(10, CssScope);
            builder.OpenElement(11, "i");
            builder.AddAttribute(12, "class", Icons.Class(IconUi.TriangleExclamation, IconSize.Large));
            builder.AddAttribute(13, CssScope);
            builder.CloseElement();
            builder.CloseElement();

            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "send-report-error-content");
            builder.AddAttribute(17, CssScope);
            AddTextElement(builder, 18, "h3", Localize("Error_LoadFailed"));
            AddTextElement(builder, 22, "p", Localize("Error_LoadFailedDescription"));

            builder.OpenElement(26, "div");
            builder.AddAttribute(27, "class", "send-report-error-actions");
            builder.AddAttribute(28, CssScope);
            builder.OpenComponent<Button>(29);
            builder.AddComponentParameter(30, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(31, "Access", (AuthAccessType?)AuthAccessType.Read);
            builder.AddComponentParameter(32, "IconClass", Icons.Class(IconUi.ArrowClockwise, IconSize.Large));
            // Retry runs the same LoadAsync as initialization, which clears the failure flag and
            // shows the spinner again.
            builder.AddComponentParameter(33, "OnClick", EventCallback.Factory.Create(this, LoadAsync));
            builder.AddComponentParameter(34, "ChildContent",
                (RenderFragment)(content => content.AddContent(35, Localize("Retry"))));
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
            builder.CloseElement();
        }
        else if (Model is null)
        {
            builder.OpenElement(36, "div");
            builder.AddAttribute(37, "class", "send-report-loading");
            builder.AddAttribute(38, "role", "status");
            builder.AddAttribute(39, "aria-live", "polite");
            builder.AddAttribute(40, CssScope);
            builder.OpenComponent<Spinner>(41);
            builder.AddComponentParameter(42, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
        }
        else
        {
            builder.OpenComponent<PortalEditForm>(43);
            builder.AddComponentParameter(44, "Model", Model);
            // The form calls HandleSubmit only after validation passes; the submit button lives in
            // the SubmitButtonsPanel that BuildForm adds.
            builder.AddComponentParameter(45, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            // The EditContext argument is not used; BuildForm reads the Model property directly.
            builder.AddComponentParameter(46, "ChildContent",
                (RenderFragment<EditContext>)(context => new RenderFragment(BuildForm)));
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Builds the send-now section and then the schedule section; it runs only when Model is not
    /// null, which is why the null-forgiving operator is used throughout.
    /// </summary>
    private void BuildForm(RenderTreeBuilder builder)
    {
        builder.OpenElement(47, "section");
        builder.AddAttribute(48, "class", "send-report-section");
        builder.AddAttribute(49, "aria-labelledby", "send-report-now-title");
        builder.AddAttribute(50, CssScope);

        builder.OpenElement(51, "div");
        builder.AddAttribute(52, "class", "send-report-heading");
        builder.AddAttribute(53, CssScope);
        AddTitle(builder, 54, "send-report-now-title", Localize("SendNowTitle"));
        AddTextElement(builder, 59, "p", Localize("SendNowDescription"));
        builder.CloseElement();

        builder.OpenElement(63, "div");
        builder.AddAttribute(64, "class", "send-report-grid");
        builder.AddAttribute(65, CssScope);
        // Mail is the send-now address text; MailForSchedule below is a separate field for the
        // schedule.
        AddEditorWithLabelFor(builder, 66, () => Model!.Mail,
            editor => AddEmailsInput(editor, 69, Model!.Mail, value => Model!.Mail = value));
        AddNotificationGroups(builder, 74, _sendNowNotificationGroupIds,
            value => _sendNowNotificationGroupIds = value);
        builder.CloseElement();

        builder.OpenElement(84, "div");
        builder.AddAttribute(85, "class", "send-report-inline-action");
        builder.AddAttribute(86, CssScope);
        builder.OpenComponent<Button>(87);
        builder.AddComponentParameter(88, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(89, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddComponentParameter(90, "IconClass", "brilalin-airplane");
        builder.AddComponentParameter(91, "IsLoading", _isSending);
        // Disabled while either request is running, so a send and a save never overlap, and when
        // there is no recipient.
        builder.AddComponentParameter(92, "Disabled", _isSending || _isSaving || !HasSendNowRecipients);
        builder.AddComponentParameter(93, "OnClick", EventCallback.Factory.Create(this, SendReportNow));
        builder.AddComponentParameter(94, "ChildContent",
            (RenderFragment)(content => content.AddContent(95, Localize("SendNow"))));
        builder.CloseComponent();
        builder.CloseElement();

        builder.CloseElement();

        builder.OpenElement(97, "section");
        builder.AddAttribute(98, "class", "send-report-section send-report-section--schedule");
        builder.AddAttribute(99, "aria-labelledby", "send-report-schedule-title");
        builder.AddAttribute(100, CssScope);

        builder.OpenElement(101, "div");
        builder.AddAttribute(102, "class", "send-report-heading send-report-heading--switch");
        builder.AddAttribute(103, CssScope);
        builder.OpenElement(104, "div");
        builder.AddAttribute(105, CssScope);
        AddTitle(builder, 106, "send-report-schedule-title", Localize("ScheduleTitle"));
        AddTextElement(builder, 111, "p", Localize("ScheduleDescription"));
        builder.CloseElement();

        builder.OpenComponent<CheckBox>(115);
        builder.AddComponentParameter(116, "IsSwitch", true);
        builder.AddComponentParameter(117, "Class", "send-report-switch");
        builder.AddComponentParameter(118, "Label", Localize("EnableSchedule"));
        // OnChanged starts the confirm-and-persist flow in EnableScheduleChanged, while
        // CheckedChanged writes the new value into the model right away.
        builder.AddComponentParameter(119, "OnChanged", EventCallback.Factory.Create<bool>(this, EnableScheduleChanged));
        builder.AddComponentParameter(120, "Checked", Model!.EnableSchedule);
        builder.AddComponentParameter(121, "CheckedChanged",
            EventCallback.Factory.Create<bool>(this, value => Model!.EnableSchedule = value));
        // Changing this key makes the renderer discard and recreate the switch, so it shows the
        // model value again instead of its own last state.
        builder.SetKey(_switchKey);
        builder.CloseComponent();
        builder.CloseElement();

        // The schedule fields and the save panel below both depend on this flag, so turning it off
        // hides them together.
        if (Model!.EnableSchedule)
        {
            builder.OpenElement(122, "div");
            builder.AddAttribute(123, "class", "send-report-grid");
            builder.AddAttribute(124, CssScope);

            AddEditorWithLabelFor(builder, 125, () => Model!.MailForSchedule,
                editor => AddEmailsInput(editor, 128, Model!.MailForSchedule, value => Model!.MailForSchedule = value));
            AddNotificationGroups(builder, 133, Model!.NotificationGroupIds,
                value => Model!.NotificationGroupIds = value);

            AddEditorWithLabelFor(builder, 143, () => Model!.Schedule, editor =>
            {
                editor.OpenComponent<EnumDropdownSelector<ScheduleTypeUi>>(146);
                editor.AddComponentParameter(147, "Class", "styled-as-input");
                editor.AddComponentParameter(148, "IsFirstSelectedByDefault", true);
                editor.AddComponentParameter(149, "Value", Model!.Schedule);
                editor.AddComponentParameter(150, "ValueChanged",
                    EventCallback.Factory.Create<ScheduleTypeUi?>(this, value => Model!.Schedule = value));
                editor.CloseComponent();
            });

            AddEditorWithLabelFor(builder, 152, () => Model!.StartTime, editor =>
            {
                editor.OpenComponent<DateInput>(155);
                editor.AddComponentParameter(156, "Type", DateInputType.Time);
                editor.AddComponentParameter(157, "Value", StartTimeValue);
                editor.AddComponentParameter(158, "ValueChanged",
                    EventCallback.Factory.Create<DateTime?>(this, value => StartTimeValue = value));
                editor.CloseComponent();
            });

            // GetValueOrDefault lets a null Schedule fall through to the enum's default value, so
            // neither of these optional fields is shown unless that default is Weekly or Monthly.
            if (Model!.Schedule.GetValueOrDefault() == ScheduleTypeUi.Weekly)
            {
                builder.OpenElement(159, "div");
                builder.AddAttribute(160, "class", "send-report-field-wide send-report-weekdays");
                builder.AddAttribute(161, CssScope);
                AddEditorWithLabelFor(builder, 162, () => Model!.WeekDays, editor =>
                {
                    editor.OpenComponent<CheckBoxEnum<ScheduleWeekDaysUi>>(165);
                    editor.AddComponentParameter(167, "Value", Model!.WeekDays);
                    editor.AddComponentParameter(168, "ValueChanged",
                        EventCallback.Factory.Create<ScheduleWeekDaysUi>(this, value => Model!.WeekDays = value));
                    editor.CloseComponent();
                });
                builder.CloseElement();
            }

            if (Model!.Schedule.GetValueOrDefault() == ScheduleTypeUi.Monthly)
            {
                AddEditorWithLabelFor(builder, 169, () => Model!.MonthDay, editor =>
                {
                    editor.OpenComponent<NumberInput<int>>(172);
                    // The month day is limited to the range 1 to 31.
                    editor.AddComponentParameter(173, "Min", 1);
                    editor.AddComponentParameter(174, "Max", 31);
                    editor.AddComponentParameter(175, "Value", Model!.MonthDay);
                    editor.AddComponentParameter(176, "ValueChanged",
                        EventCallback.Factory.Create<int>(this, value => Model!.MonthDay = value));
                    editor.CloseComponent();
                });
            }

            builder.OpenElement(177, "div");
            // The wide class is left out only for Monthly, the one layout that adds the month-day
            // field just before this one; a null class value leaves the attribute off.
            builder.AddAttribute(178, "class",
                Model!.Schedule.GetValueOrDefault() == ScheduleTypeUi.Monthly ? null : "send-report-field-wide");
            builder.AddAttribute(179, CssScope);
            AddEditorWithLabelFor(builder, 180, () => Model!.MaxExecutionTimeInSeconds, editor =>
            {
                editor.OpenComponent<ScheduleInterval>(183);
                editor.AddComponentParameter(184, "Interval", Model!.MaxExecutionTimeInSeconds);
                editor.AddComponentParameter(185, "IntervalChanged",
                    EventCallback.Factory.Create<int>(this, value => Model!.MaxExecutionTimeInSeconds = value));
                editor.CloseComponent();
            });
            builder.CloseElement();

            builder.CloseElement();
        }

        builder.CloseElement();

        // Saving is possible only while the schedule is enabled; the save button submits the form,
        // which leads to HandleSubmit.
        if (Model!.EnableSchedule)
        {
            builder.OpenElement(186, "div");
            builder.AddAttribute(187, "class", "send-report-actions");
            builder.AddAttribute(188, CssScope);
            builder.OpenComponent<SubmitButtonsPanel>(189);
            builder.AddComponentParameter(190, "ClearContainerStyle", true);
            builder.AddComponentParameter(191, "ShowCancelAndExitButton", true);
            builder.AddComponentParameter(192, "CancelButtonStyle", (ButtonStyle?)ButtonStyle.Light);
            builder.AddComponentParameter(193, "CancelAccess", (AuthAccessType?)AuthAccessType.Read);
            builder.AddComponentParameter(194, "CancelAndExitButtonText", Localize("Cancel"));
            // Cancel leaves the page through BackToUsers without saving.
            builder.AddComponentParameter(195, "OnCancelAndExitClick", EventCallback.Factory.Create(this, BackToUsers));
            builder.AddComponentParameter(196, "SaveButtonText", Localize("SaveSchedule"));
            builder.AddComponentParameter(197, "SaveAccess", (AuthAccessType?)AuthAccessType.Read);
            builder.AddComponentParameter(198, "IsSaveLoading", _isSaving);
            builder.AddComponentParameter(199, "IsSaveButtonDisabled", _isSaving || _isSending || !HasScheduleRecipients);
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Uses three sequence numbers, from sequence to sequence + 2; callers space their calls four
    /// apart.
    /// </summary>
    private static void AddTextElement(RenderTreeBuilder builder, int sequence, string tag, string text)
    {
        builder.OpenElement(sequence, tag);
        builder.AddAttribute(sequence + 1, CssScope);
        builder.AddContent(sequence + 2, text);
        builder.CloseElement();
    }

    /// <summary>
    /// Uses four sequence numbers, from sequence to sequence + 3; the id matches the
    /// aria-labelledby value of its section.
    /// </summary>
    private static void AddTitle(RenderTreeBuilder builder, int sequence, string id, string text)
    {
        builder.OpenElement(sequence, "h3");
        builder.AddAttribute(sequence + 1, "id", id);
        builder.AddAttribute(sequence + 2, CssScope);
        builder.AddContent(sequence + 3, text);
        builder.CloseElement();
    }

    /// <summary>
    /// Uses three sequence numbers, from sequence to sequence + 2; the expression is passed as For,
    /// and content is rendered as the editor's child content.
    /// </summary>
    private static void AddEditorWithLabelFor<TValue>(RenderTreeBuilder builder, int sequence,
        Expression<Func<TValue>> field, RenderFragment content)
    {
        builder.OpenComponent<EditorWithLabelFor<TValue>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddComponentParameter(sequence + 2, "ChildContent", content);
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses four sequence numbers, from sequence to sequence + 3; setValue runs through an
    /// EventCallback bound to this component, so the component re-renders after each change.
    /// </summary>
    private void AddEmailsInput(RenderTreeBuilder builder, int sequence, string? value, Action<string> setValue)
    {
        builder.OpenComponent<TextInput<string>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Placeholder", Localize("EmailsPlaceholder"));
        builder.AddComponentParameter(sequence + 2, "Value", value);
        builder.AddComponentParameter(sequence + 3, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses nine sequence numbers, from sequence to sequence + 8, across the nested fragments;
    /// callers at 74 and 133 leave room for that. The label and selector are passed as child
    /// content of NotificationGroupsAuthorize.
    /// </summary>
    private void AddNotificationGroups(RenderTreeBuilder builder, int sequence, int[]? selectedValues,
        Action<int[]> setSelectedValues)
    {
        builder.OpenComponent<NotificationGroupsAuthorize>(sequence);
        builder.AddComponentParameter(sequence + 1, "ChildContent", (RenderFragment)(authorized =>
        {
            authorized.OpenComponent<EditorWithLabel>(sequence + 2);
            authorized.AddComponentParameter(sequence + 3, "Label", Localize("NotificationGroups"));
            authorized.AddComponentParameter(sequence + 4, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<NotificationGroupsSelector>(sequence + 5);
                editor.AddComponentParameter(sequence + 6, "Multiple", true);
                editor.AddComponentParameter(sequence + 7, "SelectedValues", selectedValues);
                editor.AddComponentParameter(sequence + 8, "SelectedValuesChanged",
                    EventCallback.Factory.Create<int[]>(this, setSelectedValues));
                editor.CloseComponent();
            }));
            authorized.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Looks up a localized string for this component by key.
    /// </summary>
    private string Localize(string key) => LocalizationHelper.Localize<RunSendReportTask>(this, key);

    protected override async Task OnInitializedAsync()
    {
        // The first render shows the spinner, since LoadAsync calls StateHasChanged before it
        // awaits the controller.
        await LoadAsync();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Resets to the loading state first, so a retry from the error panel shows the spinner rather
    /// than the old error.
    /// </summary>
    private async Task LoadAsync()
    {
        _loadFailed = false;
        Model = null;
        StateHasChanged();

        try
        {
            // The first argument is passed as null.
            Model = await SendReportTaskController.GetModel(null, OrgItemId, PackageId, TaskId);
            // A missing or non-positive limit defaults to 86400 seconds, that is 24 × 60 × 60, one
            // day.
            if (Model.MaxExecutionTimeInSeconds <= 0)
            {
                Model.MaxExecutionTimeInSeconds = 86400;
            }
        }
        catch (Exception)
        {
            _loadFailed = true;
        }
    }

    /// <summary>
    /// Stops at once if the user declines; otherwise the save flag disables both actions until the
    /// request ends.
    /// </summary>
    private async Task HandleSubmit()
    {
        if (!await JsHelper.ConfirmYesNo(JS, LocalizationHelper.Localize<RunSendReportTask>(this, "ConfirmSaveSchedule"),
                iconClass: "brilalin-calendar-date"))
        {
            return;
        }

        _isSaving = true;
        StateHasChanged();

        try
        {
            // The model returned by the controller replaces the local one; on failure the local
            // model is kept and an error toast is shown.
            Model = await SendReportTaskController.SaveSchedule(Model!, TaskId, ReportTaskName);
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<RunSendReportTask>(this, "ScheduleSavedSuccessfully"));
        }
        catch (Exception exception)
        {
            await Client.Helpers.ErrorHelper.ToastError(JS, exception);
        }
        finally
        {
            // Reset in finally so a failed save does not leave both buttons disabled.
            _isSaving = false;
        }
    }

    /// <summary>
    /// Asks for confirmation using the message that matches the requested state, then persists the
    /// switch at once without a separate save.
    /// </summary>
    private async Task EnableScheduleChanged(bool enabled)
    {
        var confirmMessage = LocalizationHelper.Localize<RunSendReportTask>(this,
            enabled ? "ConfirmEnableSchedule" : "ConfirmDisableSchedule");

        if (!await JsHelper.ConfirmYesNo(JS, confirmMessage, iconClass: "brilalin-calendar-date"))
        {
            // On decline, the model is set back to the opposite of the requested value and the key
            // change rebuilds the switch to match.
            Model!.EnableSchedule = !enabled;
            _switchKey++;
            return;
        }

        try
        {
            // Both messages are cleared before the call, so text from an earlier reply cannot be
            // shown as the result of this one.
            Model!.Message = string.Empty;
            Model!.ErrorMessage = string.Empty;
            // The returned model replaces the local one; a non-empty ErrorMessage takes precedence
            // and skips the success toast.
            Model = await SendReportTaskController.EnableSchedule(Model!, TaskId, ReportTaskName);
            if (!string.IsNullOrEmpty(Model.ErrorMessage))
            {
                await JsHelper.ToastError(JS, Model.ErrorMessage);
                return;
            }

            if (!string.IsNullOrEmpty(Model.Message))
            {
                await JsHelper.ToastSuccess(JS, Model.Message);
            }
        }
        catch (Exception exception)
        {
            // On an exception the switch keeps the value it was set to, and only an error toast is
            // shown.
            await Client.Helpers.ErrorHelper.ToastError(JS, exception);
        }
    }

    /// <summary>
    /// Runs only after the user confirms; the send flag disables both actions until the request
    /// ends.
    /// </summary>
    private async Task SendReportNow()
    {
        if (!await JsHelper.ConfirmYesNo(JS, LocalizationHelper.Localize<RunSendReportTask>(this, "ConfirmSendReportNow"),
                iconClass: "brilalin-airplane"))
        {
            return;
        }

        _isSending = true;
        StateHasChanged();
        // Captured before the try block so the finally block can restore the schedule's groups
        // even when the send fails.
        var scheduleNotificationGroupIds = Model!.NotificationGroupIds;

        try
        {
            // The send-now group selection is kept in its own field and copied into the model only
            // here, because the model has just one NotificationGroupIds property. The schedule's
            // selection is put back afterwards.
            Model!.NotificationGroupIds = _sendNowNotificationGroupIds;
            // The controller's result is not assigned, so Model keeps the values the user entered.
            await SendReportTaskController.SendNow(Model!, TaskId, ReportTaskName);
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<RunSendReportTask>(this, "ReportSentSuccessfully"));
        }
        catch (Exception exception)
        {
            await Client.Helpers.ErrorHelper.ToastError(JS, exception);
        }
        finally
        {
            // Restored in every case, so a later schedule save does not pick up the send-now
            // groups.
            Model!.NotificationGroupIds = scheduleNotificationGroupIds;
            _isSending = false;
        }
    }

    /// <summary>
    /// Navigates to the users page for the same package and organization item, using this
    /// component's PackageId and OrgItemId.
    /// </summary>
    private void BackToUsers() => NavigationManager.NavigateTo(UrlInfo.BuildUrl(global::TalleRex.Core.WebPortal.Shared.Consts.Control.SpaceExchangeServer_Users, null, PackageId, OrgItemId));
}
