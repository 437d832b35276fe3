/*
 * Edits a list of GroupTaskUi rows that the parent owns, and changes that list in place. The Add
 * button appends a blank row, raises TasksChanged with the same list, reloads the table and opens
 * TaskEditModal on the new row. Task and Status are edited inline by writing straight to the row
 * objects, and rows selected in the table are collected in _toBeRemoved for the Delete button. The
 * table and the modal references are captured during rendering, so Reload and OpenEditModal only
 * work after a render has produced them. TaskEditModal is rendered in every case and receives the
 * table, the row being edited and the UserId.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.SchedulingGroups;
using TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SchedulingGroupsPolicy.Components;

public class TaskList : ComponentBase
{
    /// <summary>
    /// Stays null while Tasks is null or while the grid is hidden by HideIfGridEmpty, which is why
    /// Reload uses a null-conditional call.
    /// </summary>
    private ISimpleTable? _table;
    /// <summary>
    /// TaskEditModal is rendered in every branch, so this is set after the first render, and
    /// OpenEditModal relies on that through its null-forgiving dereference.
    /// </summary>
    private TaskEditModal? _taskEditModal;
    /// <summary>
    /// The row handed to the modal as its GroupTask parameter when TaskList renders.
    /// </summary>
    private GroupTaskUi? _editingTask;
    [Inject] private IconsService I { get; set; } = null!;
    /// <summary>
    /// The rows currently selected in the table. An empty array disables the Delete button.
    /// </summary>
    private GroupTaskUi[] _toBeRemoved = [];
    
    /// <summary>
    /// Null shows a spinner in place of the Add button and table, and the add and remove handlers
    /// assume it is non-null.
    /// </summary>
    [Parameter] public List<GroupTaskUi>? Tasks { get; set; } = null!;
    /// <summary>
    /// When true and the list is empty, the table and the Delete button are left out, but the Add
    /// button still shows.
    /// </summary>
    [Parameter] public bool HideIfGridEmpty { get; set; } = false;
    [Parameter] public int? UserId { get; set; }
    [Parameter] public EventCallback<List<GroupTaskUi>> TasksChanged { get; set; }
    [Parameter] public EventCallback<bool> RouteAllChanged { get; set; }
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
    }

    public void Reload()
    {
        _table?.Reload(true);
    } 

    private async Task AddNewTask()
    {
        var newItem = new GroupTaskUi();
        // The new row goes into the parent's own list instance, so the parent sees it even without
        // a TasksChanged handler.
        Tasks!.Add(newItem);
        
        if (TasksChanged.HasDelegate)
        {
            await TasksChanged.InvokeAsync(Tasks);
        }
        
        // The table's Data delegate re-reads Tasks only when it loads, so without this reload the
        // new row would not appear before the modal opens.
        Reload();
        await OpenEditModal(newItem);
    }
    
    private void OnTableSelectionChanged(GroupTaskUi[] selectedItems)
    {
        _toBeRemoved = selectedItems;
    }

    private async Task RemoveSelection()
    {
        // ToList copies the selection before rows are removed; List.Remove ignores a row that is
        // no longer in the list.
        _toBeRemoved.ToList().ForEach(t => Tasks!.Remove(t));
        
        if (TasksChanged.HasDelegate)
        {
            await TasksChanged.InvokeAsync(Tasks);
        }
        
        // Clearing the selection disables the Delete button on the next render.
        _toBeRemoved = [];
        Reload();
    }

    private async Task OpenEditModal(GroupTaskUi task)
    {
        _editingTask = task;
        await _taskEditModal!.OpenDialog();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Only the spinner is shown here, but the modal below is still rendered, so _taskEditModal
        // gets captured either way.
        if (Tasks == null)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<FormGroup>(1);
            builder.AddComponentParameter(2, "Class", "mb-3 mt-2");
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(addGroup =>
            {
                addGroup.OpenComponent<Button>(4);
                addGroup.AddComponentParameter(5, "Style", ButtonStyle.Primary);
                addGroup.AddComponentParameter(6, "OnClick", EventCallback.Factory.Create(this, AddNewTask));
                addGroup.AddComponentParameter(7, "IconClass", I.Class(IconUi.Add, IconSize.Small));
                addGroup.AddAttribute(8, "ChildContent", (RenderFragment)(label =>
                {
                    label.AddContent(9, LocalizationHelper.Localize(this, "Button_Add"));
                }));
                addGroup.CloseComponent();
            }));
            builder.CloseComponent();

            // For example, with HideIfGridEmpty true and zero tasks, this block is skipped and
            // _table is not assigned on that render.
            if (!HideIfGridEmpty || Tasks != null && Tasks.Any())
            {
                builder.OpenComponent<FormGroup>(10);
                builder.AddAttribute(11, "ChildContent", (RenderFragment)(tableGroup =>
                {
                    tableGroup.OpenComponent<SimpleTable<GroupTaskUi>>(12);
                    // Each table load takes a fresh array snapshot of Tasks, so a change to the
                    // list appears only after Reload.
                    tableGroup.AddComponentParameter(13, "Data", new Func<Task<GroupTaskUi[]>>(() => Task.FromResult(Tasks!.ToArray())));
                    tableGroup.AddComponentParameter(14, "ShowColumnVisibility", false);
                    tableGroup.AddComponentParameter(15, "ShowInPanel", false);
                    tableGroup.AddComponentParameter(16, "ShowPager", false);
                    tableGroup.AddComponentParameter(17, "ShowPageSize", false);
                    tableGroup.AddComponentParameter(18, "Selectable", true);
                    tableGroup.AddComponentParameter(19, "OnSelectedChanged", EventCallback.Factory.Create<GroupTaskUi[]>(this, OnTableSelectionChanged));
                    tableGroup.AddAttribute(20, "Columns", (RenderFragment)(columns =>
                    {
                        columns.OpenComponent<SimpleColumn<GroupTaskUi>>(21);
                        columns.AddComponentParameter(22, "Field", (Expression<Func<GroupTaskUi, object>>)(x => x.Task));
                        columns.AddComponentParameter(23, "Class", "col-sm-5");
                        columns.AddAttribute(24, "ChildContent", (RenderFragment<GroupTaskUi>)(context => cell =>
                        {
                            cell.OpenComponent<TextInput<string>>(25);
                            cell.AddComponentParameter(26, "Value", context.Task);
                            // Typing writes directly into the row object, which changes the
                            // parent's item without raising TasksChanged.
                            cell.AddComponentParameter(27, "ValueChanged", EventCallback.Factory.Create<string>(this, value => context.Task = value));
                            cell.CloseComponent();
                        }));
                        columns.CloseComponent();

                        columns.OpenComponent<SimpleColumn<GroupTaskUi>>(29);
                        columns.AddComponentParameter(30, "Field", (Expression<Func<GroupTaskUi, object>>)(x => x.Status));
                        columns.AddComponentParameter(31, "Class", "col-sm-2");
                        columns.AddAttribute(32, "ChildContent", (RenderFragment<GroupTaskUi>)(context => cell =>
                        {
                            cell.OpenComponent<TextInput<string>>(33);
                            cell.AddComponentParameter(34, "Value", context.Status);
                            cell.AddComponentParameter(35, "ValueChanged", EventCallback.Factory.Create<string>(this, value => context.Status = value));
                            cell.CloseComponent();
                        }));
                        columns.CloseComponent();

                        columns.OpenComponent<SimpleColumn<GroupTaskUi>>(37);
                        columns.AddComponentParameter(38, "Field", (Expression<Func<GroupTaskUi, object>>)(x => x.CompanyId));
                        columns.AddComponentParameter(39, "Class", "col-sm-2");
                        columns.AddAttribute(40, "ChildContent", (RenderFragment<GroupTaskUi>)(context => cell =>
                        {
                            // CompanyId is shown read-only, with no input.
                            cell.AddContent(41, context.CompanyId);
                        }));
                        columns.CloseComponent();

                        columns.OpenComponent<SimpleColumn<GroupTaskUi>>(43);
                        columns.AddComponentParameter(44, "Field", (Expression<Func<GroupTaskUi, object>>)(x => x.OverridePriority));
                        columns.AddComponentParameter(45, "Class", "col-sm-2");
                        columns.AddAttribute(46, "ChildContent", (RenderFragment<GroupTaskUi>)(context => cell =>
                        {
                            // The priority label is looked up among the TicketPriority
                            // localizations by the enum value's name. A null priority looks up an
                            // empty key.
                            cell.AddContent(47, LocalizationHelper.Localize(typeof(TicketPriority), context.OverridePriority?.ToString() ?? ""));
                        }));
                        columns.CloseComponent();

                        columns.OpenComponent<SimpleColumn<GroupTaskUi>>(49);
                        columns.AddComponentParameter(50, "Class", "col-sm-1");
                        columns.AddComponentParameter(51, "Title", LocalizationHelper.Localize(this, "Edit"));
                        columns.AddAttribute(52, "ChildContent", (RenderFragment<GroupTaskUi>)(context => cell =>
                        {
                            cell.OpenComponent<LinkButton>(53);
                            cell.AddComponentParameter(54, "IconClass", "fas fa-edit");
                            // Each row's edit link captures its own row, so the modal opens on the
                            // row that was clicked.
                            cell.AddComponentParameter(55, "OnClick", EventCallback.Factory.Create(this, () => OpenEditModal(context)));
                            cell.CloseComponent();
                        }));
                        columns.CloseComponent();
                    }));
                    // The captured table is what Reload calls and what the modal receives as Table
                    // on later renders.
                    tableGroup.AddComponentReferenceCapture(56, value => _table = (SimpleTable<GroupTaskUi>)value);
                    tableGroup.CloseComponent();

                    tableGroup.OpenComponent<Button>(58);
                    tableGroup.AddComponentParameter(59, "Style", ButtonStyle.Danger);
                    // Stays disabled until OnTableSelectionChanged reports at least one selected
                    // row.
                    tableGroup.AddComponentParameter(60, "Disabled", !_toBeRemoved.Any());
                    tableGroup.AddComponentParameter(61, "OnClick", EventCallback.Factory.Create(this, RemoveSelection));
                    tableGroup.AddComponentParameter(62, "IconClass", I.Class(IconUi.Delete, IconSize.Small));
                    tableGroup.AddAttribute(63, "ChildContent", (RenderFragment)(label =>
                    {
                        label.AddContent(64, LocalizationHelper.Localize(this, "Button_Delete"));
                    }));
                    tableGroup.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        builder.OpenComponent<TaskEditModal>(65);
        // On the first render this is still null, because the reference capture above runs only
        // after rendering.
        builder.AddComponentParameter(66, "Table", _table);
        builder.AddComponentParameter(67, "GroupTask", _editingTask);
        builder.AddComponentParameter(68, "UserId", UserId);
        builder.AddComponentReferenceCapture(69, value => _taskEditModal = (TaskEditModal)value);
        builder.CloseComponent();
    }
}
