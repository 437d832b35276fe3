/*
 * Edits the parameters of the advanced audit-log cleanup task: three severity flags, a day count,
 * and linked source, task and item filters. The source options load once at initialization. The
 * task and item options depend on the current selections, so they load on the render after
 * SetParameters restores saved values and reload when the user changes the source or task. The
 * "All" choice is kept in the fields as a literal and becomes an empty string both when saving and
 * when querying the audit log controller.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks.AddEdit.ScheduleTasks;

public partial class CleanAuditLogAdvanced : ScheduleTaskBase
{
    /// <summary>
    /// Parameter keys used both to read values in SetParameters and to write them in GetParameters,
    /// so stored values round-trip under the same names.
    /// </summary>
    private const string IncludeInformation = "INCLUDE_INFORMATION";
    private const string IncludeWarning = "INCLUDE_WARNING";
    private const string IncludeError = "INCLUDE_ERROR";
    private const string NumberOfDays = "NUMBER_OF_DAYS";
    private const string SourceName = "SOURCE_NAME";
    private const string TaskName = "TASK_NAME";
    private const string ItemName = "ITEM_NAME";

    [Inject] private IJSRuntime JS { get; set; }
    [Inject] private IStringLocalizer<TalleRex.Core.WebPortal.Dto.AuditLog.AuditLogRow> AuditLogLoc { get; set; }
    [Inject] private IAuditLogController AuditLogController { get; set; }

    public override string TaskId { get; } = "SCHEDULE_TASK_CLEAN_AUDIT_LOG_ADVANCED";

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
    /// Set by SetParameters so that the next render fetches task and item options for the restored
    /// source and task. Each loader clears its own flag in finally, so a failed load is not retried
    /// on every render.
    /// </summary>
    private bool _initFirstTasks;
    private bool _initFirstItems;

    protected override async Task OnInitializedAsync()
    {
        await GetSources();
        await base.OnInitializedAsync();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // SetParameters is synchronous and cannot await, so the dependent lists are fetched here,
        // after the render that follows it.
        if (_initFirstTasks)
        {
            await GetTasks();
        }
        
        if (_initFirstItems)
        {
            await GetItems();
        }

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
        // A missing or empty stored filter maps to "All", which selects the "<All>" option.
        if (string.IsNullOrEmpty(_sourceName))
            _sourceName = "All";
        _taskName = SetStringParameter(TaskName);
        if (string.IsNullOrEmpty(_taskName))
            _taskName = "All";
        _itemName = SetStringParameter(ItemName);
        if (string.IsNullOrEmpty(_itemName))
            _itemName = "All";

        _initFirstTasks = true;
        _initFirstItems = true;
        
        StateHasChanged();
    }

    /// <summary>
    /// Reverses the mapping in SetParameters: a field set to "All" is saved as an empty string. For
    /// example, a _taskName of "All" is stored as an empty TASK_NAME, which reads back as "All".
    /// </summary>
    public override ScheduleTaskParameterInfoUi[] GetParameters()
    {
        return
         [
             GetParameter(_includeInformation, IncludeInformation),
             GetParameter(_includeWarning, IncludeWarning),
             GetParameter(_includeError, IncludeError),
             GetParameter(_numberOfDays, NumberOfDays),
             GetParameter(_sourceName == "All" ? string.Empty : _sourceName, SourceName),
             GetParameter(_taskName == "All" ? string.Empty : _taskName, TaskName),
             GetParameter(_itemName == "All" ? string.Empty : _itemName, ItemName)
         ];
    }

    private async Task GetSources()
    {
        try
        {
            // Each option uses the raw source name as its value and the localized name as its
            // text, sorted by text.
            var sources = (await AuditLogController.GetAuditLogSources())
                .Select(source =>
                {
                    var localizedName = AuditLogDataPresentationHelper.GetLocalizedSourceName(AuditLogLoc, source.SourceName);
                    return new Select2Item(source.SourceName, localizedName);
                })
                .OrderBy(s => s.Text)
                .ToList();
            
            // "All" is inserted after sorting so it always stays first.
            sources.Insert(0, new Select2Item("All", "<All>"));

            _sources = sources.ToArray();
        }
        catch (Exception ex)
        {
            // On failure a 5-second toast is shown and _sources keeps its previous value, which is
            // null on the first load.
            await ErrorHelper.ToastError(JS, ex, null, 5000);
        }
    }
    
    private async Task GetTasks()
    {
        try
        {
            // Both "All" and null mean no source filter and are sent as an empty string.
            var sourceNameForSearch = _sourceName == "All" ? string.Empty : _sourceName ?? string.Empty;
            // DistinctBy runs after the sort and keeps the first option for each localized text,
            // so tasks that show the same text under several sources appear only once.
            var tasks = (await AuditLogController.GetAuditLogTasksWithSource(sourceNameForSearch))
                .Select(task =>
                {
                    var localizedName = AuditLogDataPresentationHelper.GetLocalizedTaskName(AuditLogLoc, task.SourceName, task.TaskName);
                    return new Select2Item(task.TaskName, localizedName);
                })
                .OrderBy(s => s.Text)
                .DistinctBy(s => s.Text)
                .ToList();
            
            tasks.Insert(0, new Select2Item("All", "<All>"));

            _tasks = tasks.ToArray();
            StateHasChanged();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, null, 5000);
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
            var sourceNameForSearch = _sourceName == "All" ? string.Empty : _sourceName ?? string.Empty;
            var taskNameForSearch = _taskName == "All" ? string.Empty : _taskName ?? string.Empty;
            // Items with empty names are dropped here, because they are covered by the "__BLANK"
            // option added below.
            var items = (await AuditLogController.GetAuditLogItems(sourceNameForSearch, taskNameForSearch))
                .Where(item => !string.IsNullOrEmpty(item.ItemName))
                .Select(item => new Select2Item(item.ItemName, item.ItemName))
                .OrderBy(s => s.Text)
                .ToList();

            items.Insert(0, new Select2Item("All", "<All>"));
            // Placed second, right after "<All>", as a separate choice for entries with no item
            // name set.
            items.Insert(1, new Select2Item("__BLANK", "<No Value Set>"));

            _items = items.ToArray();
            StateHasChanged();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, null, 5000);
        }
        finally
        {
            _initFirstItems = false;
        }
    }

    /// <summary>
    /// The task and item are reset before reloading, so the queries run with only the new source
    /// and a selection from the old source cannot linger.
    /// </summary>
    private async Task OnSourceChanged(string sourceName)
    {
        _sourceName = sourceName;

        _taskName = "All";
        _itemName = "All";

        await GetTasks();
        await GetItems();
    }
    /// <summary>
    /// Only the item is reset, because the item list depends on both the source and the task.
    /// </summary>
    private async Task OnTaskChanged(string taskName)
    {
        _taskName = taskName;

        _itemName = "All";

        await GetItems();
    }
}
