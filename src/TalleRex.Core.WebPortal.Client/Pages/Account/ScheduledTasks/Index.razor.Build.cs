/*
 * Builds the scheduled tasks page by hand with RenderTreeBuilder: an Authorize wrapper, a
 * SimpleTable of ScheduledTaskRow with an actions bar, an empty state and thirteen columns, and an
 * audit log modal. The table pulls its rows through LoadScheduledTasksPaged. The filter fields
 * declared here are read by that loader and by the export, so each toolbar control writes one of
 * them and then reloads the table. Reference captures fill _table and _taskModal during rendering,
 * and the toolbar and row handlers rely on them afterwards. Every column goes through AddColumn,
 * which wraps it in a render region so its sequence numbers restart at zero.
 */
using TalleRex.Core.WebPortal.Client.Pages.Account.AuditLog;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.AuditLog;
using TalleRex.Core.WebPortal.Dto.ScheduledTasks;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.ScheduledTasks;

partial class Index
{
    /// <summary>
    /// Both filters start at All. The dropdowns turn a null selection back into All, and
    /// OnInitializedAsync may replace the result state from the status query parameter.
    /// </summary>
    private ScheduledTaskEnabledState _scheduledTaskEnabledState = ScheduledTaskEnabledState.All;
    private ScheduledTaskResultState _scheduledTaskResultState = ScheduledTaskResultState.All;
    /// <summary>
    /// Copied from the PackageId query parameter at initialization; this copy, not PackageId, is
    /// what the loader and the export send.
    /// </summary>
    private int _packageId;
    /// <summary>
    /// Backs the nested-spaces checkbox; it starts false and changes only through
    /// ShowNestedSpaceItemsChanged.
    /// </summary>
    private bool _recursively;

    /// <summary>
    /// The page body renders only through Authorize for the ScheduledTasks_Index control at Read
    /// access. The permission value passed to the child content is ignored, and the same
    /// PageContent fragment is returned every time.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenElement(0, "div");
        __builder.AddAttribute(1, "class", "scheduled-tasks-page");

        __builder.OpenComponent<Authorize>(2);
        __builder.AddComponentParameter(3, "Control", Control.ScheduledTasks_Index);
        __builder.AddComponentParameter(4, "Access", AuthAccessType.Read);
        __builder.AddComponentParameter(5, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => PageContent));
        __builder.CloseComponent();

        __builder.CloseElement();
    }

    /// <summary>
    /// The table gets its data through the cancellable paged delegate, so each page, sort or search
    /// request hands the loader a token that it passes on to the server call. The default order is
    /// ascending by ScheduleName.
    /// </summary>
    private RenderFragment PageContent => builder =>
    {
        builder.OpenComponent<SimpleTable<ScheduledTaskRow>>(0);
        builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize<Index>(this, nameof(ScheduledTasks)));
        builder.AddComponentParameter(2, "IconClass", "brilalin-time");
        builder.AddComponentParameter(3, "DefaultOrderByAsc",
            (Expression<Func<ScheduledTaskRow, object>>)(row => row.ScheduleName));
        builder.AddComponentParameter(4, "PagedDataCancellable",
            (Func<SimpleTablePagedFilter, CancellationToken, Task<SimpleTablePagedData<ScheduledTaskRow>>>)LoadScheduledTasksPaged);
        builder.AddComponentParameter(5, "ActionsBar", ScheduledTasksActionsBar);
        builder.AddComponentParameter(6, "EmptyTemplate", EmptyTemplate);
        builder.AddComponentParameter(7, "Columns", ScheduledTasksColumns);
        // Stores the table instance in _table. Filter handlers, the timer callback and row actions
        // all call _table.Reload, so they need this render to have run first.
        builder.AddComponentReferenceCapture(8, value => _table = (SimpleTable<ScheduledTaskRow>)value);
        builder.CloseComponent();

        // The modal receives the current _selectedAuditLogRow on each render; ShowTaskModal fills
        // that field before opening the dialog.
        builder.OpenComponent<AuditLogTaskModalDialog>(9);
        builder.AddComponentParameter(10, "AuditLogRow", _selectedAuditLogRow);
        builder.AddComponentParameter(11, "IsLoading", _isLoadingSelectedAuditLogRowDetails);
        // _taskModal stays null until this capture runs, and ShowTaskModal returns without doing
        // anything while it is null.
        builder.AddComponentReferenceCapture(12, value => _taskModal = (AuditLogTaskModalDialog)value);
        builder.CloseComponent();
    };

    private RenderFragment ScheduledTasksActionsBar => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "scheduled-tasks-actions");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "scheduled-tasks-actions-primary");

        builder.OpenComponent<Button>(4);
        builder.AddComponentParameter(5, "Class", "scheduled-tasks-create-button");
        builder.AddComponentParameter(6, "IconClass", "brilalin-plus");
        builder.AddComponentParameter(7, "Style", ButtonStyle.Success);
        // Unlike the row links, the create link carries only the current PackageId, and the button
        // requires FullAccess.
        builder.AddComponentParameter(8, "NavigateUrl", UrlInfo.BuildUrl(Control.ScheduledTasks_Edit, packageId: PackageId));
        builder.AddComponentParameter(9, "Access", AuthAccessType.FullAccess);
        builder.AddComponentParameter(10, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize<Index>(this, "AddScheduledTask"))));
        builder.CloseComponent();

        builder.OpenComponent<Button>(11);
        builder.AddComponentParameter(12, "Class", "scheduled-tasks-export-button");
        builder.AddComponentParameter(13, "IconClass", "brilalin-download");
        builder.AddComponentParameter(14, "Style", ButtonStyle.Secondary);
        // While ExportToExcel holds _isExporting true, the export button is both disabled and
        // shown as loading, so a second export can't be started from it during a request.
        builder.AddComponentParameter(15, "Disabled", _isExporting);
        builder.AddComponentParameter(16, "IsLoading", _isExporting);
        builder.AddComponentParameter(17, "OnClick", EventCallback.Factory.Create(this, ExportToExcel));
        builder.AddComponentParameter(18, "ChildContent", (RenderFragment)(content =>
            content.AddContent(0, LocalizationHelper.Localize<Index>(this, nameof(ExportToExcel)))));
        builder.CloseComponent();

        // The checkbox displays _recursively; ShowNestedSpaceItemsChanged stores the new value and
        // reloads the table.
        builder.OpenComponent<CheckBox>(19);
        builder.AddComponentParameter(20, "Class", "scheduled-tasks-nested-toggle");
        builder.AddComponentParameter(21, "Checked", _recursively);
        builder.AddComponentParameter(22, "CheckedChanged", EventCallback.Factory.Create<bool>(this, ShowNestedSpaceItemsChanged));
        builder.AddComponentParameter(23, "Label", LocalizationHelper.Localize<Index>(this, "ShowNestedSpaceItems"));
        builder.CloseComponent();

        builder.CloseElement();

        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "scheduled-tasks-filters");

        builder.OpenComponent<EnumDropdownSelector<ScheduledTaskEnabledState>>(26);
        builder.AddComponentParameter(27, "Class", "scheduled-tasks-filter");
        // The selector works with nullable values, so a null coming back is mapped to All before
        // EnabledStateFilterChanged stores it and reloads.
        builder.AddComponentParameter(28, "Value", (ScheduledTaskEnabledState?)_scheduledTaskEnabledState);
        builder.AddComponentParameter(29, "ValueChanged", EventCallback.Factory.Create<ScheduledTaskEnabledState?>(this,
            state => EnabledStateFilterChanged(state ?? ScheduledTaskEnabledState.All)));
        builder.CloseComponent();

        // The result filter follows the same pattern, handled by ResultStateFilterChanged.
        builder.OpenComponent<EnumDropdownSelector<ScheduledTaskResultState>>(30);
        builder.AddComponentParameter(31, "Class", "scheduled-tasks-filter");
        builder.AddComponentParameter(32, "Value", (ScheduledTaskResultState?)_scheduledTaskResultState);
        builder.AddComponentParameter(33, "ValueChanged", EventCallback.Factory.Create<ScheduledTaskResultState?>(this,
            state => ResultStateFilterChanged(state ?? ScheduledTaskResultState.All)));
        builder.CloseComponent();

        builder.CloseElement();

        builder.CloseElement();
    };

    /// <summary>
    /// Passed to the table as its EmptyTemplate. It holds a decorative image with empty alt text,
    /// followed by a localized title and hint.
    /// </summary>
    private RenderFragment EmptyTemplate => builder =>
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "scheduled-tasks-empty-state");
        builder.AddMarkupContent(2, "<img src=\"img/ufo-empty-state.svg\" alt=\"\" class=\"scheduled-tasks-empty-state-img\">");

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "scheduled-tasks-empty-state-text");

        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "class", "scheduled-tasks-empty-state-title");
        builder.AddContent(7, LocalizationHelper.Localize<Index>(this, "NoRecordsYet"));
        builder.CloseElement();

        builder.OpenElement(8, "span");
        builder.AddAttribute(9, "class", "scheduled-tasks-empty-state-subtitle");
        builder.AddContent(10, LocalizationHelper.Localize<Index>(this, "NoTasksHint"));
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    };

    private RenderFragment ScheduledTasksColumns => builder =>
    {
        // The name column links to the task's edit view, built from the page's user and package
        // plus the row's ScheduleId. It is sortable and searchable and takes 28 percent of the
        // width.
        AddColumn(builder, 0, x => x.ScheduleName, task => cell =>
        {
            cell.OpenElement(0, "div");
            cell.AddAttribute(1, "class", "scheduled-task-summary");
            cell.OpenComponent<LinkButton>(2);
            cell.AddComponentParameter(3, "Class", "scheduled-task-name");
            cell.AddComponentParameter(4, "Url", BuildViewTaskUrl(task.ScheduleId));
            cell.AddComponentParameter(5, "Title", task.ScheduleName);
            cell.AddComponentParameter(6, "Access", AuthAccessType.Write);
            cell.AddComponentParameter(7, "ChildContent", (RenderFragment)(content => content.AddContent(0, task.ScheduleName)));
            cell.CloseComponent();
            cell.CloseElement();
        }, ("Sortable", true), ("Searchable", true), ("Width", 28), ("WidthUnit", SizeUnit.Percent));

        // TaskType is shown as raw text, and sorting is explicitly turned off for it.
        AddColumn(builder, 1, x => x.TaskType, task => cell =>
        {
            cell.AddContent(0, task.TaskType);
        }, ("Sortable", false), ("Width", 200));

        AddColumn(builder, 2, x => x.ScheduleTypeId, task => cell =>
        {
            cell.OpenElement(0, "span");
            cell.AddAttribute(1, "class", "scheduled-task-type");
            // ScheduleTypeId is passed to LocalizationHelper.Localize without a component, so the
            // helper decides the text shown instead of the raw value.
            cell.AddContent(2, LocalizationHelper.Localize(task.ScheduleTypeId));
            cell.CloseElement();
        }, ("Sortable", true), ("Searchable", true));

        // Splits NextRun into a date span and a time span, using the standard short date "d" and
        // long time "T" formats of the current culture. A null NextRun falls through to the
        // placeholder.
        AddColumn(builder, 3, x => x.NextRun, task => cell =>
        {
            if (task.NextRun != null)
            {
                cell.OpenElement(0, "div");
                cell.AddAttribute(1, "class", "scheduled-task-datetime");
                cell.OpenElement(2, "span");
                cell.AddAttribute(3, "class", "scheduled-task-date");
                cell.AddContent(4, task.NextRun.Value.ToString("d"));
                cell.CloseElement();
                cell.OpenElement(5, "span");
                cell.AddAttribute(6, "class", "scheduled-task-time");
                cell.AddContent(7, task.NextRun.Value.ToString("T"));
                cell.CloseElement();
                cell.CloseElement();
                return;
            }

            // The placeholder is a region at sequence 8, past the 0 to 7 used by the date branch,
            // so the two branches never share a sequence number in this fragment.
            AddEmptyValue(cell, 8);
        }, ("Sortable", true));

        // LastRun uses the same layout and the same null handling as NextRun.
        AddColumn(builder, 4, x => x.LastRun, task => cell =>
        {
            if (task.LastRun != null)
            {
                cell.OpenElement(0, "div");
                cell.AddAttribute(1, "class", "scheduled-task-datetime");
                cell.OpenElement(2, "span");
                cell.AddAttribute(3, "class", "scheduled-task-date");
                cell.AddContent(4, task.LastRun.Value.ToString("d"));
                cell.CloseElement();
                cell.OpenElement(5, "span");
                cell.AddAttribute(6, "class", "scheduled-task-time");
                cell.AddContent(7, task.LastRun.Value.ToString("T"));
                cell.CloseElement();
                cell.CloseElement();
                return;
            }

            AddEmptyValue(cell, 8);
        }, ("Sortable", true));

        // The switch has two callbacks. OnChanged sends the new state to the server through
        // DisableOrEnableSchedule, which then reloads the table. ValueChanged writes the value
        // into this row object, so the switch keeps the chosen position until the reload arrives.
        AddColumn(builder, 5, x => x.Enabled, task => cell =>
        {
            cell.OpenComponent<SwitchWithConfirm>(0);
            cell.AddComponentParameter(1, "OnChanged", EventCallback.Factory.Create<bool>(this,
                value => DisableOrEnableSchedule(task, value)));
            cell.AddComponentParameter(2, "ConfirmationTarget", LocalizationHelper.Localize<Index>(this, "ConfirmationTarget"));
            cell.AddComponentParameter(3, "ConfirmationIconClass", "fal fa-power-off");
            cell.AddComponentParameter(4, "Value", task.Enabled);
            cell.AddComponentParameter(5, "ValueChanged", EventCallback.Factory.Create<bool>(this,
                value => task.Enabled = value));
            cell.CloseComponent();
        }, ("Sortable", true), ("Align", ColumnAlign.Right));

        // Status drives both the colour class and the icon through StatusClass and StatusIcon. The
        // icon is hidden from screen readers because the localized status text follows it.
        AddColumn(builder, 6, x => x.Status, task => cell =>
        {
            cell.OpenElement(0, "span");
            cell.AddAttribute(1, "class", StatusClass(task.Status));
            cell.OpenElement(2, "i");
            cell.AddAttribute(3, "class", StatusIcon(task.Status));
            cell.AddAttribute(4, "aria-hidden", "true");
            cell.CloseElement();
            cell.AddContent(5, LocalizationHelper.Localize(task.Status));
            cell.CloseElement();
        });

        AddColumn(builder, 7, x => x.LastResult, task => cell =>
        {
            // Only a row with a LastResultId gets a clickable result, and clicking it opens the
            // audit log modal for that record. ResultClass and ResultIcon supply the class and
            // icon, so any result other than Warning or Error gets the success style.
            if (task.LastResultId != null)
            {
                cell.OpenComponent<LinkButton>(0);
                cell.AddComponentParameter(1, "Class", ResultClass(task.LastResult));
                cell.AddComponentParameter(2, "Title", LocalizationHelper.Localize<Index>(this, "ShowLastResult"));
                cell.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create(this,
                    () => ShowTaskModal(task.LastResultId)));
                cell.AddComponentParameter(4, "ChildContent", (RenderFragment)(content =>
                {
                    content.OpenElement(0, "i");
                    content.AddAttribute(1, "class", ResultIcon(task.LastResult));
                    content.AddAttribute(2, "aria-hidden", "true");
                    content.CloseElement();
                    content.AddContent(3, LocalizationHelper.Localize(task.LastResult));
                }));
                cell.CloseComponent();
                return;
            }

            // Without a result id, the cell shows the placeholder region at sequence 5, after the
            // link's sequence 0.
            AddEmptyValue(cell, 5);
        });

        AddColumn(builder, 8, x => x.PackageName, task => cell =>
        {
            cell.OpenElement(0, "a");
            cell.AddAttribute(1, "class", "scheduled-task-link");
            // Each row links to its own space, which can be a nested one.
            cell.AddAttribute(2, "href", BuildViewSpaceUrl(task));
            cell.AddContent(3, task.PackageName);
            cell.CloseElement();
        }, ("Sortable", true));

        AddColumn(builder, 9, x => x.Username, task => cell =>
        {
            cell.OpenElement(0, "a");
            cell.AddAttribute(1, "class", "scheduled-task-link");
            // Likewise built from the row's own user and package.
            cell.AddAttribute(2, "href", BuildViewUserUrl(task));
            cell.AddContent(3, task.Username);
            cell.CloseElement();
        }, ("Sortable", true), ("Searchable", true));

        // The email and notification group columns are hidden by default but can still be sorted
        // and searched.
        AddColumn(builder, 10, x => x.EmailForSend, task => cell =>
        {
            cell.AddContent(0, task.EmailForSend);
        }, ("Sortable", true), ("Searchable", true), ("Visible", false));

        AddColumn(builder, 11, x => x.NotificationGroups, task => cell =>
        {
            cell.AddContent(0, task.NotificationGroups);
        }, ("Sortable", true), ("Searchable", true), ("Visible", false));

        // This column has no bound property, so AddColumn emits no For parameter, and the column
        // is given an explicit localized title instead.
        AddColumn(builder, 12, null, task => cell =>
        {
            cell.OpenElement(0, "div");
            cell.AddAttribute(1, "class", "scheduled-task-row-actions");

            cell.OpenComponent<LinkButton>(2);
            cell.AddComponentParameter(3, "Class", "scheduled-task-row-action");
            // This button switches between run and stop. A Running or Stopping row gets the stop
            // icon, and RunTitle separates stop from force stop. The button shows loading while
            // that row's start or stop request is in flight.
            cell.AddComponentParameter(4, "IconClass", RunIcon(task.Status));
            cell.AddComponentParameter(5, "Title", RunTitle(task.Status));
            cell.AddComponentParameter(6, "IsLoading", _statusChangingScheduleId == task.ScheduleId);
            cell.AddComponentParameter(7, "OnClick", EventCallback.Factory.Create(this,
                () => OnStatusClick(task.Status, task.ScheduleId)));
            cell.AddComponentParameter(8, "Access", AuthAccessType.Write);
            cell.CloseComponent();

            // Copy opens the edit page in copy mode and requires FullAccess.
            cell.OpenComponent<LinkButton>(9);
            cell.AddComponentParameter(10, "Class", "scheduled-task-row-action");
            cell.AddComponentParameter(11, "IconClass", "brilalin-copy");
            cell.AddComponentParameter(12, "Title", LocalizationHelper.Localize<Index>(this, "Copy"));
            cell.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create(this,
                () => RedirectToCopyTask(task.ScheduleId)));
            cell.AddComponentParameter(14, "Access", AuthAccessType.FullAccess);
            cell.CloseComponent();

            cell.OpenComponent<LinkButton>(15);
            cell.AddComponentParameter(16, "Class", "scheduled-task-row-action");
            cell.AddComponentParameter(17, "IconClass", "brilalin-download");
            cell.AddComponentParameter(18, "Title", LocalizationHelper.Localize<Index>(this, "Download"));
            // Disabled when the row has no last result record to fetch.
            cell.AddComponentParameter(19, "Disabled", task.LastResultId == null);
            cell.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create(this,
                () => SaveAsFile(task.LastResultId)));
            cell.CloseComponent();

            cell.CloseElement();
        }, ("Title", LocalizationHelper.Localize<Index>(this, "Actions")), ("Width", 162), ("WidthUnit", SizeUnit.Pt), ("Align", ColumnAlign.Center));
    };

    /// <summary>
    /// Emits one SimpleColumn inside a region, so each column numbers its own parameters from zero.
    /// For takes sequence 1, each option takes 2 plus its index, and Template comes right after the
    /// options. For the name column, with four options, that gives 1, then 2 to 5, then 6. Each
    /// call site always passes the same number of options, so the numbering stays stable across
    /// renders, which Blazor's diffing relies on.
    /// </summary>
    private static void AddColumn(RenderTreeBuilder builder, int sequence,
        Expression<Func<ScheduledTaskRow, object>>? property,
        RenderFragment<ScheduledTaskRow> template,
        params (string Name, object? Value)[] options)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<SimpleColumn<ScheduledTaskRow>>(0);
        // When no property is given, For is skipped and sequence 1 goes unused.
        if (property != null)
            builder.AddComponentParameter(1, "For", property);
        for (var i = 0; i < options.Length; i++)
            builder.AddComponentParameter(2 + i, options[i].Name, options[i].Value);
        builder.AddComponentParameter(2 + options.Length, "Template", template);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Writes the EmptyValue placeholder in its own region, so callers can put it after whatever
    /// sequences their other branch used.
    /// </summary>
    private static void AddEmptyValue(RenderTreeBuilder builder, int sequence)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "scheduled-task-empty");
        builder.AddContent(2, EmptyValue);
        builder.CloseElement();
        builder.CloseRegion();
    }
}
