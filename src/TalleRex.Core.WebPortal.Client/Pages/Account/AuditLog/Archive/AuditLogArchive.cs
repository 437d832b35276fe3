/*
 * Code-behind for an authorized Blazor page that lets the user filter, view, export, inspect and
 * clear records of the archived audit log through the injected archive controller. On
 * initialization it fills the source, task, customer and customer-organization dropdowns in that
 * order, because the task list depends on the selected source and the organization list on the
 * selected customer. Selections are kept as string keys, with "0" meaning "all". Computed filter
 * properties turn them into the requests used for table reloads, CSV export and bulk deletion. A
 * row's execution log is fetched and parsed only when a dialog opens or the row is saved, then
 * kept on the row.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq.Expressions;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using static TalleRex.Core.WebPortal.Shared.Consts.Control;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog.Archive;

[Authorize]
[Obsolete("Deprecated: it is only for view the old AuditLog; use the new Audit Log page. This component will be removed on 2026-09-30. See USER STORY 6387.", false, DiagnosticId = "6387", UrlFormat = "https://tracker.example/_workitems/edit/6387")]
[Layout(typeof(MainLayout))]
[Route("/account/audit-log-archive/index")]
public partial class AuditLogArchive
{
    /// <summary>
    /// Key of the "All" entry in every dropdown; SourceName and TaskName turn it into an empty
    /// string before it is sent to the controller.
    /// </summary>
    private const string AllIdStr = "0";
    private const int AllIdInt = 0;
    /// <summary>
    /// Task dropdown ids are built as source + "..." + task name, so each task id carries its
    /// source; splitting on this separator gives [source, task].
    /// </summary>
    private const string TaskKeySeparator = "...";

    [Inject] 
    private IStringLocalizer<TaskActivityLocalization> LocTaskActivity { get; set; } = default!;

    [Inject]
    private IStringLocalizer<AuditLogSeverityUi> LocSeverity { get; set; } = default!;

    [Inject]
    private IStringLocalizer<AuditLogCsvLocalization> LocCsv { get; set; } = default!;

    [Inject]
    private IStringLocalizer<AuditLogArchiveRow> LocRow { get; set; } = default!;

    [Inject] 
    private IAuditLogArchiveController AuditLogArchiveController { get; set; } = default!;

    [Inject] 
    private CommonJS CommonJs { get; set; } = default!;
    
    /// <summary>
    /// Selected dropdown ids, starting at the "All" key; the customer id is a numeric user id held
    /// as text.
    /// </summary>
    private string? _selectedSource = AllIdStr;
    private string? _selectedTask = AllIdStr;
    private string? _selectedCustomer = AllIdStr;
    private string _itemName = string.Empty;
    private AuditLogArchiveRow? _selectedAuditLogRow;
    private bool _isLoadingSelectedAuditLogRowDetails;
    private string? _currentUrl;
    private bool _isLogExporting;
    /// <summary>
    /// Set to false once OnInitializedAsync has filled all the filter dropdowns.
    /// </summary>
    private bool _isInitialization = true;

    /// <summary>
    /// Fixed package id of 0, sent with both the table filter and the CSV filter.
    /// </summary>
    private const int PackageId = 0;

    /// <summary>
    /// When non-empty, InitSourceFilter skips loading the source list and uses this value as the
    /// selected source.
    /// </summary>
    [Parameter] public string Source { get; set; } = string.Empty;

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }    
    
    /// <summary>
    /// A non-empty refId from the query string pre-fills the item name filter in OnInitialized.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "refId")]
    public string? RefId { get; set; }

    [Parameter] 
    public int ItemId { get; set; }
    
    /// <summary>
    /// Both dates start at today with Unspecified kind; the two date handlers keep StartDate no
    /// later than EndDate.
    /// </summary>
    private DateTime StartDate { get; set; } = DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Unspecified);
    private DateTime EndDate { get; set; } = DateTime.SpecifyKind(DateTime.Today, DateTimeKind.Unspecified);
    /// <summary>
    /// All three severity flags start true, so every severity is included until the user clears
    /// one.
    /// </summary>
    private bool IsInformation { get; set; } = true;
    private bool IsWarning { get; set; } = true;
    private bool IsError { get; set; } = true;

    private Select2Item[]? SourcesForFilter { get; set; }
    private Select2ItemBase[]? TasksForFilter { get; set; }
    private Select2ItemBase[]? CustomersForFilter { get; set; }

    private Select2Item[]? CustomerOrganizationsForFilter { get; set; }

    private string ItemName 
    { 
        get => _itemName;
        // Trims on assignment, so spaces around a typed or query-supplied item name never reach
        // the filters.
        set => _itemName = value.Trim();
    }

    private string SourceName => _selectedSource == AllIdStr ? string.Empty : _selectedSource!;

    /// <summary>
    /// For the id "src...job", Split returns ["src", "job"] and TaskName is "job"; the "All" key
    /// gives an empty string.
    /// </summary>
    private string TaskName => _selectedTask == AllIdStr ? string.Empty : _selectedTask!.Split(TaskKeySeparator)[1];

    /// <summary>
    /// Parses the selected customer key, so "All" becomes customer id 0 in the table and CSV
    /// filters.
    /// </summary>
    private int CustomerId => int.Parse(_selectedCustomer!);

    private int CustomerOrganizationId { get; set; }

    private ISimpleTable? Table => _table;

    private ModalDialog? _confirmDeleteLogModal;

    private AuditLogArchiveTaskModalDialog? _taskModal;
    private AuditLogArchiveSeverityModalDialog? _severityModal;
    private ISimpleTable? _table;
    
    /// <summary>
    /// Built on first use and cached, so later changes to UserId do not change it.
    /// </summary>
    private string CurrentUrl => _currentUrl ??= UrlInfo.BuildUrl(AuditLogArchive_Index, UserId);

    private static string BuildViewUrl(int? id)
    {
        return UrlInfo.BuildUrl(AuditLogArchive_Index, id);
    }

    protected override void OnInitialized()
    {
        if (!string.IsNullOrEmpty(RefId))
            ItemName = RefId;

        base.OnInitialized();
    }

    protected override async Task OnInitializedAsync()
    {
        await InitFilterControls();

        _isInitialization = false;
    }

    private async Task InitFilterControls()
    {
        await InitSourceFilter();

        await InitTaskFilter();

        await InitCustomerFilter();

        await InitCustomerOrganizationsFilter();
    }

    /// <summary>
    /// Loads the organizations of the currently selected customer and labels each by name, or by id
    /// when the name is null. The entries are sorted by that label, with "All" inserted at the top.
    /// </summary>
    private async Task InitCustomerOrganizationsFilter()
    {
        var customerOrganizations = await AuditLogArchiveController.GetAuditLogCustomerOrganizations(CustomerId);

        List<Select2Item> items =
        [
            .. customerOrganizations
                .Select(o => new Select2Item(o.ItemId.ToString(), o.ItemName ?? o.ItemId.ToString()))
                .OrderBy(o => o.Text)
        ];

        items.Insert(0, new Select2Item(AllIdStr, LocalizationHelper.Localize<AuditLogArchive>(this, "All")));

        // If the previously chosen organization is not in the new list, the choice falls back to
        // "All", so the filter never sends an organization id that the dropdown does not offer.
        if (CustomerOrganizationId != AllIdInt && customerOrganizations.All(o => o.ItemId != CustomerOrganizationId))
            CustomerOrganizationId = AllIdInt;

        CustomerOrganizationsForFilter = items.ToArray();
    }

    /// <summary>
    /// Only admins get an "All" entry. Customers are split into a non-peer group and a peer group,
    /// each sorted by display name, and a group is added only when it has members.
    /// </summary>
    private async Task InitCustomerFilter()
    {
        var customerRows = await AuditLogArchiveController.GetAuditLogCustomers(UserId);
        var customers = customerRows.Customers;
        var isAdmin = customerRows.IsAdmin;

        List<Select2ItemBase> items = [];

        if (isAdmin)
        {
            items.Add(new Select2Item(AllIdStr, LocalizationHelper.Localize<AuditLogArchive>(this, "All")));
        }
        
        _selectedCustomer = AllIdStr;
        
        var customers1 = customers
            .Where(c => !c.IsPeer)
            .OrderBy(c => c.DisplayName)
            .Select(c => new Select2Item(c.UserId.ToString(), c.DisplayName ?? string.Empty))
            .ToArray();
        
        if (customers1.Any())
        {            
            items.Add(new Select2Group(LocalizationHelper.Localize<AuditLogArchive>(this, "GroupCustomers"), customers1));
            
            // A non-admin gets the first non-peer customer as the default. This is taken in the
            // controller's original order, not the sorted order. With no non-peer customers, the
            // selection stays at the "All" key.
            if (!isAdmin)
                _selectedCustomer = customers.First(c => !c.IsPeer).UserId.ToString();
        }

        var customers2 = customers
            .Where(c => c.IsPeer)
            .OrderBy(c => c.DisplayName)
            .Select(c => new Select2Item(c.UserId.ToString(), c.DisplayName ?? string.Empty))
            .ToArray();
        
        if (customers2.Any())
            items.Add(new Select2Group(LocalizationHelper.Localize<AuditLogArchive>(this, "GroupPeers"), customers2));
        
        CustomersForFilter = items.ToArray();
    }

    /// <summary>
    /// Keeps _selectedTask if its id matches, case-insensitively, a top-level item or an item
    /// inside any group. Otherwise it resets the task to "All", so a task from a previous source
    /// list cannot stay selected.
    /// </summary>
    private void UpdateSelectedTask(List<Select2ItemBase> itemBases)
    {
        foreach (var itemBase in itemBases)
        {
            if (itemBase is Select2Item item && string.Equals(_selectedTask, item.Id, StringComparison.OrdinalIgnoreCase))
                return;

            if (itemBase is Select2Group group && group.Items.Any(item => string.Equals(_selectedTask, item.Id, StringComparison.OrdinalIgnoreCase)))
                return;
        }

        _selectedTask = AllIdStr;
    }

    /// <summary>
    /// Loads the tasks for the selected source and groups them by source name, case-insensitively.
    /// Groups are sorted by source and their tasks by task name, with localized labels for both.
    /// </summary>
    private async Task InitTaskFilter()
    {
        var tasks = await AuditLogArchiveController.GetAuditLogTasksWithSource(SourceName);

        List<Select2ItemBase> items = [new Select2Item(AllIdStr, LocalizationHelper.Localize<AuditLogArchive>(this, "All"))];

        foreach (var source in tasks.Select(t => t.SourceName).Distinct(StringComparer.OrdinalIgnoreCase).OrderBy(s => s))
        {
            var options = tasks
                .Where(t => string.Equals(t.SourceName, source, StringComparison.OrdinalIgnoreCase))
                .OrderBy(t => t.TaskName)
                .Select(t => new Select2Item($"{source}{TaskKeySeparator}{t.TaskName}", AuditLogArchiveDataPresentationHelper.GetLocalizedTaskName(LocRow, t.SourceName, t.TaskName)))
                .ToArray();

            items.Add(new Select2Group(AuditLogArchiveDataPresentationHelper.GetLocalizedSourceName(LocRow, source), options));
        }

        UpdateSelectedTask(items);

        TasksForFilter = items.ToArray();
    }

    private async Task InitSourceFilter()
    {
        // With no fixed Source, the user picks from the loaded list and the selection starts at
        // "All"; otherwise SourcesForFilter stays null.
        if (string.IsNullOrEmpty(Source))
        {
            var sources = (await AuditLogArchiveController.GetAuditLogSources())
                .Select(s => new Select2Item(s.SourceName, AuditLogArchiveDataPresentationHelper.GetLocalizedSourceName(LocRow, s.SourceName)))
                .OrderBy(s => s.Text)
                .ToList();

            sources.Insert(0, new Select2Item(AllIdStr, LocalizationHelper.Localize<AuditLogArchive>(this, "All")));
            _selectedSource = AllIdStr;
            
            SourcesForFilter = sources.ToArray();
        }
        else
        {
            _selectedSource = Source;
        }
    }
    
    /// <summary>
    /// Choosing a task also sets the selected source to the task's source part. Choosing "All" or
    /// an empty value clears only the task. The task list is not rebuilt here.
    /// </summary>
    private void OnTaskChanged(string arg)
    {
        if (string.IsNullOrEmpty(arg) || arg == AllIdStr)
        {
            _selectedTask = AllIdStr;

            return;
        }

        var taskKey = arg.Split(TaskKeySeparator);

        _selectedTask = arg;
        _selectedSource = taskKey[0];
    }

    /// <summary>
    /// A null argument is treated as "All". The task list is then rebuilt for the new source, which
    /// drops a selected task that no longer appears.
    /// </summary>
    private async Task OnSourceChanged(string arg)
    {
        _selectedSource = arg ?? AllIdStr;
        
        await InitTaskFilter();
    }

    private async Task FilterLog()
    {
        // Changes to the filters take effect in the table only when this reload runs.
        await Table!.Reload(true);
    }

    /// <summary>
    /// An empty selection means "All". The organization list is reloaded because it depends on the
    /// chosen customer.
    /// </summary>
    private async Task OnCustomerSelected(string arg)
    {
        _selectedCustomer = string.IsNullOrEmpty(arg) ? AllIdStr : arg;

        await InitCustomerOrganizationsFilter();
    }

    /// <summary>
    /// Null input is ignored. If the new start is after the end, the end moves to the start: start
    /// on day 10 with end on day 5 leaves both on day 10.
    /// </summary>
    private void OnStartDateChanged(DateTime? obj)
    {
        if (obj == null) return;
        StartDate = obj!.Value;

        if (StartDate > EndDate)
            EndDate = StartDate;
    }

    /// <summary>
    /// Mirror of OnStartDateChanged: an end earlier than the start pulls the start back to the end.
    /// </summary>
    private void OnEndDateChanged(DateTime? obj)
    {
        if (obj == null) return;
        EndDate = obj!.Value;

        if (EndDate < StartDate)
            StartDate = EndDate;
    }

    /// <summary>
    /// Fetches the full record only when the row has no parsed execution log yet. The parsed rows
    /// are stored on the row object, so later dialogs reuse them.
    /// </summary>
    private async Task SaveAsFile(AuditLogArchiveRow log)
    {
        if (log.ExecutionLogRows.Length == 0)
        {
            var fullRow = await AuditLogArchiveController.GetAuditLogRecord(log.RecordId);

            if (!string.IsNullOrWhiteSpace(fullRow.ExecutionLogXml))
            {
                log.ExecutionLogRows = AuditLogArchiveDataPresentationHelper.ParseExecutionLog(fullRow.ExecutionLogXml);
            }
        }

        await CommonJs.SaveAs("auditLog.txt", AuditLogArchiveDataPresentationHelper.GetAuditLogRowExtUnsafeRelaxedJsonEscaping(log));
    }

    private async Task OnClearLog()
    {
        try
        {
            // Deletion uses the user, item, date, source and task filters, with severity fixed at
            // 0. Customer, organization and the severity checkboxes are not passed.
            var count = await AuditLogArchiveController.DeleteAuditLogRecords(new AuditLogArchiveClearFilter
            {
                UserId = UserId,
                ItemId = ItemId,
                ItemName = ItemName,
                StartDate = StartDate,
                EndDate = EndDate,
                SeverityId = AllIdInt,
                SourceName = SourceName,
                TaskName = TaskName
            });

            // The success toast appears only for a non-negative count. The table is reloaded
            // afterwards in every case, including after an error.
            if (count >= 0)
            {
                await JsHelper.ToastSuccess(CommonJs, string.Format(LocalizationHelper.Localize<AuditLogArchive>(this, "DeletedRecords"), count));
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(CommonJs, ex);
        }

        await Table!.Reload(true);
    }

    /// <summary>
    /// Table requests ask for rows without the execution log; each row's log is loaded on demand by
    /// LoadAuditLogRowDetails or SaveAsFile.
    /// </summary>
    private AuditLogArchiveTablePagedFilter AuditLogTablePagedFilterForTable => new()
    {
        UserId = UserId,
        PackageId = PackageId,
        ItemId = ItemId,
        ItemName = ItemName,
        StartDate = StartDate,
        EndDate = EndDate,
        SourceName = SourceName,
        TaskName = TaskName,
        CustomerId = CustomerId,
        CustomerOrganizationId = CustomerOrganizationId,
        IsInformation = IsInformation,
        IsWarning = IsWarning,
        IsError = IsError,
        WithExecutionLog = false,
    };

    /// <summary>
    /// The CSV request fetches every matching record in a single page of int.MaxValue size, newest
    /// start date first, with execution logs included.
    /// </summary>
    private AuditLogArchiveTablePagedFilter AuditLogTablePagedFilterForCsv => new()
    {
        UserId = UserId,
        PackageId = PackageId,
        ItemId = ItemId,
        ItemName = ItemName,
        StartDate = StartDate,
        EndDate = EndDate,
        SourceName = SourceName,
        TaskName = TaskName,
        CustomerId = CustomerId,
        CustomerOrganizationId = CustomerOrganizationId,
        SortDirection = OrderDirection.Desc,
        SortColumn = AuditLogViewColumns.StartDate,
        PageIndex = 0,
        PageSize = int.MaxValue,
        IsInformation = IsInformation,
        IsWarning = IsWarning,
        IsError = IsError,
        WithExecutionLog = true
    };

    /// <summary>
    /// Sets the busy flag, renders, and waits 150 ms so the exporting state is shown before the
    /// request starts.
    /// </summary>
    private async Task ExportLog()
    {
        _isLogExporting = true;

        StateHasChanged();

        await InvokeAsync(StateHasChanged);

        await Task.Delay(150);

        try
        {
            var logsData = await AuditLogArchiveController.GetAuditLogRecordsPaged(AuditLogTablePagedFilterForCsv);

            // Each record's execution log XML is parsed into rows before CSV formatting; records
            // with blank XML keep their existing rows.
            foreach (var log in logsData.Data)
            {
                if (!string.IsNullOrWhiteSpace(log.ExecutionLogXml))
                {
                    log.ExecutionLogRows = AuditLogArchiveDataPresentationHelper.ParseExecutionLog(log.ExecutionLogXml);
                }
            }

            // The file name uses the month abbreviation, day and year of both dates, formatted
            // with the current culture.
            var csvFileName = $"WSP-AuditLog-{StartDate:MMMdd-yyyy}-{EndDate:MMMdd-yyyy}.csv";

            var csv = AuditLogArchiveDataPresentationHelper.FormatLogToCsv(logsData.Data, LocCsv, LocRow, LocSeverity, LocTaskActivity);

            await CommonJs.SaveAs(csvFileName, csv);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(CommonJs, ex);
        }
        finally
        {
            // Cleared in finally, so the export flag resets even when fetching or saving fails.
            _isLogExporting = false;
        }
    }

    /// <summary>
    /// Does nothing until the dialog reference is set. The row is selected and the dialog opened
    /// before the details load, so the dialog can show its loading state while they are fetched.
    /// </summary>
    private async Task ShowSeverityModal(AuditLogArchiveRow context)
    {
        if (_severityModal != null)
        {
            _selectedAuditLogRow = context;
            await _severityModal.OpenDialog();
            await LoadAuditLogRowDetails(context);
        }
    }

    private async Task ShowTaskModal(AuditLogArchiveRow context)
    {
        if (_taskModal != null)
        {
            _selectedAuditLogRow = context;
            await _taskModal.OpenDialog();
            await LoadAuditLogRowDetails(context);
        }
    }

    /// <summary>
    /// Runs only when the row has no parsed execution log. It raises the loading flag, re-renders
    /// and pauses briefly, then fetches and parses the full record. Errors are shown as a toast,
    /// and the flag is cleared in finally. Blank XML leaves the rows empty, so the next open
    /// fetches again.
    /// </summary>
    private async Task LoadAuditLogRowDetails(AuditLogArchiveRow context)
    {
        if (context.ExecutionLogRows.Length == 0)
        {
            _isLoadingSelectedAuditLogRowDetails = true;
            await InvokeAsync(StateHasChanged);
            await Task.Delay(150);

            try
            {
                var fullRow = await AuditLogArchiveController.GetAuditLogRecord(context.RecordId);

                if (!string.IsNullOrWhiteSpace(fullRow.ExecutionLogXml))
                {
                    context.ExecutionLogRows = AuditLogArchiveDataPresentationHelper.ParseExecutionLog(fullRow.ExecutionLogXml);
                }
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(CommonJs, ex);
            }
            finally
            {
                _isLoadingSelectedAuditLogRowDetails = false;
            }
        }
    }
}
