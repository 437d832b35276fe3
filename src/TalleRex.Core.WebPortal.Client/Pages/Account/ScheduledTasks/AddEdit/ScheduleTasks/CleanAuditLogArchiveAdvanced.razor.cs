/*
 * Lets a user configure a scheduled cleanup of archived audit-log entries by the severities to
 * include, a day count and a source, task and item filter. The filters cascade: sources load once
 * at initialization, tasks are fetched for the chosen source, and items are fetched for the chosen
 * source and task. SetParameters restores saved values and raises two flags so that tasks and
 * items are fetched after the next render. "All" is the in-form value for "no filter" and is
 * exchanged with an empty string in both directions when parameters are loaded and saved.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog.Archive;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public class CleanAuditLogArchiveAdvanced : ScheduleTaskBase
{
    /// <summary>
    /// Keys under which each setting is read by SetParameters and written by GetParameters.
    /// </summary>
    private const string IncludeInformation = "INCLUDE_INFORMATION";
    private const string IncludeWarning = "INCLUDE_WARNING";
    private const string IncludeError = "INCLUDE_ERROR";
    private const string NumberOfDays = "NUMBER_OF_DAYS";
    private const string SourceName = "SOURCE_NAME";
    private const string TaskName = "TASK_NAME";
    private const string ItemName = "ITEM_NAME";

    [Inject] private Microsoft.JSInterop.IJSRuntime Js { get; set; }
    [Inject] private IStringLocalizer<AuditLogArchiveRow> AuditLogArchiveLoc { get; set; }
    [Inject] private IAuditLogArchiveController AuditLogArchiveController { get; set; }

    public override string TaskId { get; } = "SCHEDULE_TASK_CLEAN_AUDIT_LOG_ARCHIVE_ADVANCED";
    public override bool AllowSetParrametersForNewSchedule { get; } = true;

    private bool _includeInformation;
    private bool _includeWarning;
    private bool _includeError;
    private int _numberOfDays;
    private string _sourceName;
    private string _taskName;
    private string _itemName;
    private Select2Item[] _sources;
    private Select2Item[] _tasks;
    private Select2Item[] _items;
    /// <summary>
    /// Set by SetParameters and cleared in the finally blocks of GetTasks and GetItems, so each
    /// list is fetched once after parameters are restored rather than on every render.
    /// </summary>
    private bool _initFirstTasks;
    private bool _initFirstItems;

    /// <summary>
    /// Sequence numbers must stay fixed and unique for the diff to match nodes. A checkbox group
    /// takes seven slots (0–6, 8–14, 16–22) and a dropdown takes ten (31–40, 42–51, 53–62), with
    /// the markup separators placed in the gaps.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        AddCheckBoxGroup(builder, 0, "IncludeInformation", "text-primary", _includeInformation, value => _includeInformation = value);
        builder.AddMarkupContent(7, "\r\n\r\n");
        AddCheckBoxGroup(builder, 8, "IncludeWarning", "text-warning", _includeWarning, value => _includeWarning = value);
        builder.AddMarkupContent(15, "\r\n\r\n");
        AddCheckBoxGroup(builder, 16, "IncludeError", "text-danger", _includeError, value => _includeError = value);
        builder.AddMarkupContent(23, "\r\n\r\n");

        builder.OpenComponent<EditorWithLabel>(24);
        builder.AddComponentParameter(25, "Label", LocalizationHelper.Localize(this, "NumberOfDays"));
        builder.AddAttribute(26, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<NumberInput<int>>(27);
            content.AddComponentParameter(28, "Value", _numberOfDays);
            content.AddComponentParameter(29, "ValueChanged", EventCallback.Factory.Create<int>(this, value => _numberOfDays = value));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(30, "\r\n\r\n");

        AddDropdownEditor(builder, 31, "SourceName", _sources, _sourceName, EventCallback.Factory.Create<string>(this, OnSourceChanged));
        builder.AddMarkupContent(41, "\r\n\r\n");
        AddDropdownEditor(builder, 42, "TaskName", _tasks, _taskName, EventCallback.Factory.Create<string>(this, OnTaskChanged));
        builder.AddMarkupContent(52, "\r\n\r\n");
        AddDropdownEditor(builder, 53, "ItemName", _items, _itemName, EventCallback.Factory.Create<string>(this, value => _itemName = value));
    }

    /// <summary>
    /// Uses sequence through sequence + 6. The checked state is the value captured at render time,
    /// and changes are written back only through setValue.
    /// </summary>
    private void AddCheckBoxGroup(RenderTreeBuilder builder, int sequence, string labelKey, string labelClass, bool value, Action<bool> setValue)
    {
        builder.OpenComponent<FormGroup>(sequence);
        builder.AddAttribute(sequence + 1, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<CheckBox>(sequence + 2);
            content.AddComponentParameter(sequence + 3, "Label", LocalizationHelper.Localize(this, labelKey));
            content.AddComponentParameter(sequence + 4, "LabelClass", labelClass);
            content.AddComponentParameter(sequence + 5, "Checked", value);
            content.AddComponentParameter(sequence + 6, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setValue));
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses sequence through sequence + 9. Callers must leave ten free sequence numbers before the
    /// next node.
    /// </summary>
    private void AddDropdownEditor(RenderTreeBuilder builder, int sequence, string labelKey, Select2Item[] items, string selectedValue, EventCallback<string> selectedValueChanged)
    {
        builder.OpenComponent<EditorWithLabel>(sequence);
        builder.AddComponentParameter(sequence + 1, "Label", LocalizationHelper.Localize(this, labelKey));
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<DropdownSelector<string>>(sequence + 3);
            content.AddComponentParameter(sequence + 4, "Class", "styled-as-input");
            content.AddComponentParameter(sequence + 5, "Items", items.ToDropdownSelectorItems<string>());
            content.AddComponentParameter(sequence + 6, "SelectedValue", selectedValue);
            content.AddComponentParameter(sequence + 7, "SelectedValueChanged", selectedValueChanged);
            content.AddComponentParameter(sequence + 8, "AllowClear", false);
            content.AddComponentParameter(sequence + 9, "ShowSearch", true);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    protected override async Task OnInitializedAsync()
    {
        // Sources do not depend on other selections, so they are fetched here. Tasks and items
        // wait for the flags set in SetParameters.
        await GetSources();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Runs after each render, but each fetch runs only while its flag is set. Tasks are fetched
    /// before items because the item query reads the current task name.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (_initFirstTasks)
            await GetTasks();

        if (_initFirstItems)
            await GetItems();

        await base.OnAfterRenderAsync(firstRender);
    }

    public override void SetParameters(ScheduleTaskParameterInfoUi[] parameters)
    {
        base.SetParameters(parameters);

        _includeInformation = SetBooleanParameter(IncludeInformation);
        _includeWarning = SetBooleanParameter(IncludeWarning);
        _includeError = SetBooleanParameter(IncludeError);
        _numberOfDays = SetIntegerParameter(NumberOfDays);

        _sourceName = SetStringParameter(SourceName);
        // An empty or missing saved filter is shown as "All", which matches the first entry in
        // every dropdown.
        if (string.IsNullOrEmpty(_sourceName))
            _sourceName = "All";

        _taskName = SetStringParameter(TaskName);
        if (string.IsNullOrEmpty(_taskName))
            _taskName = "All";

        _itemName = SetStringParameter(ItemName);
        if (string.IsNullOrEmpty(_itemName))
            _itemName = "All";

        // Defers fetching tasks and items to OnAfterRenderAsync, where they use the source and
        // task names just restored.
        _initFirstTasks = true;
        _initFirstItems = true;

        StateHasChanged();
    }

    /// <summary>
    /// Returns seven parameters in a fixed order. "All" becomes an empty string again, so a filter
    /// saved as empty round-trips unchanged. Any other selection, including "__BLANK", is saved as
    /// it stands.
    /// </summary>
    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        var includeInformation = GetParameter(_includeInformation, IncludeInformation);
        var includeWarning = GetParameter(_includeWarning, IncludeWarning);
        var includeError = GetParameter(_includeError, IncludeError);
        var numberOfDays = GetParameter(_numberOfDays, NumberOfDays);
        var sourceName = GetParameter(_sourceName == "All" ? string.Empty : _sourceName, SourceName);
        var taskName = GetParameter(_taskName == "All" ? string.Empty : _taskName, TaskName);
        var itemName = GetParameter(_itemName == "All" ? string.Empty : _itemName, ItemName);

        return
        [
            includeInformation,
            includeWarning,
            includeError,
            numberOfDays,
            sourceName,
            taskName,
            itemName
        ];
    }

    private async Task GetSources()
    {
        try
        {
            var sources = (await AuditLogArchiveController.GetAuditLogSources())
                .Select(source => new Select2Item(source.SourceName, AuditLogArchiveDataPresentationHelper.GetLocalizedSourceName(AuditLogArchiveLoc, source.SourceName)))
                .OrderBy(s => s.Text)
                .ToList();

            // Inserted after sorting so that "<All>" stays first whatever the localized names are.
            // On failure the error is shown as a toast and _sources keeps its previous value.
            sources.Insert(0, new Select2Item("All", "<All>"));
            _sources = sources.ToArray();
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception);
        }
    }

    private async Task GetTasks()
    {
        try
        {
            // A null source is sent as an empty string, the same as "All".
            var tasks = (await AuditLogArchiveController.GetAuditLogTasksWithSource(_sourceName == "All" ? string.Empty : (_sourceName ?? string.Empty)))
                .Select(task => new Select2Item(task.TaskName, AuditLogArchiveDataPresentationHelper.GetLocalizedTaskName(AuditLogArchiveLoc, task.SourceName, task.TaskName)))
                .OrderBy(task => task.Text)
                .DistinctBy(task => task.Text)
                .ToList();

            tasks.Insert(0, new Select2Item("All", "<All>"));
            _tasks = tasks.ToArray();
            // Called explicitly because this method also runs from OnAfterRenderAsync, which does
            // not trigger a further render by itself.
            StateHasChanged();
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception);
        }
        finally
        {
            _initFirstTasks = false;
        }
    }

    private async Task GetItems()
    {
        try
        {
            var items = (await AuditLogArchiveController.GetAuditLogItems(
                    _sourceName == "All" ? string.Empty : (_sourceName ?? string.Empty),
                    _taskName == "All" ? string.Empty : (_taskName ?? string.Empty)))
                .Where(item => !string.IsNullOrEmpty(item.ItemName))
                .Select(item => new Select2Item(item.ItemName, item.ItemName))
                .OrderBy(task => task.Text)
                .ToList();

            items.Insert(0, new Select2Item("All", "<All>"));
            // Index 1 puts "<No Value Set>" directly after "<All>" and ahead of the sorted names.
            items.Insert(1, new Select2Item("__BLANK", "<No Value Set>"));
            _items = items.ToArray();
            StateHasChanged();
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception);
        }
        finally
        {
            _initFirstItems = false;
        }
    }

    private async Task OnSourceChanged(string sourceName)
    {
        // A new source makes the old task and item selections meaningless, so both are reset to
        // "All" before being refetched.
        _sourceName = sourceName;
        _taskName = "All";
        _itemName = "All";
        await GetTasks();
        // Awaited after GetTasks so that the item query uses the task name just reset to "All".
        await GetItems();
    }

    private async Task OnTaskChanged(string taskName)
    {
        _taskName = taskName;
        // Only the item depends on the task, so the source selection is kept.
        _itemName = "All";
        await GetItems();
    }
}
