/*
 * Edits the array of ConnectWise board ids that are restricted for a user and exposes it for
 * two-way binding through RestrictedConnectWiseBoardsIdsChanged. All boards are loaded once at
 * initialization, and RestrictedBoards maps the current ids onto those board objects. The top
 * group holds a multi-select of boards, with already restricted boards disabled, and an Add
 * button. The lower group holds a selectable table of restricted boards and a Delete button. Both
 * actions rewrite the id array, notify the parent if it bound the callback, clear the pending
 * selection, and reload the table and selector.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SchedulingGroupsPolicy.Components;

public class RestrictedBoardsList : ComponentBase
{
    [Inject]
    private IConnectWiseController ConnectWiseController { get; set; }

    [Inject]
    private IconsService I { get; set; }

    [Parameter]
    public required int UserId { get; set; }

    [Parameter]
    public int[] RestrictedConnectWiseBoardsIds { get; set; } = [];

    [Parameter]
    public EventCallback<int[]> RestrictedConnectWiseBoardsIdsChanged { get; set; }

    [Parameter]
    public bool HideIfGridEmpty { get; set; }

    /// <summary>
    /// Stays null until the boards request completes, and the render shows a spinner while it is
    /// null.
    /// </summary>
    private ConnectWiseBoardsUi[] AllBoards { get; set; }
    /// <summary>
    /// Ids picked in the selector but not yet added, kept in step with the selector through
    /// SelectedValues and SelectedValuesChanged.
    /// </summary>
    private int[] _toBeAdded = [];
    /// <summary>
    /// Rows currently checked in the table, which Delete removes.
    /// </summary>
    private ConnectWiseBoardsUi[] _toBeRemoved = [];

    protected override async Task OnInitializedAsync()
    {
        AllBoards = (await ConnectWiseController.GetBoards()).ToArray();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Both references are captured during rendering, so they are null before the first full render
    /// and when the table is hidden, hence the null-conditional calls in Reload.
    /// </summary>
    private RestrictedBoardsSelector _selector;
    private ISimpleTable _table;

    /// <summary>
    /// Is null while AllBoards is null. Ids with no matching board are left out of this view but
    /// stay in the array; for example, ids [3, 99] with boards 3 and 5 show only board 3.
    /// </summary>
    private IEnumerable<ConnectWiseBoardsUi> RestrictedBoards =>
        AllBoards?.Where(p => RestrictedConnectWiseBoardsIds?.Contains(p.Identifier) == true);

    public void Reload()
    {
        _table?.Reload();
        _selector?.Reload();
    }

    private async Task AddSelection()
    {
        var allBoards = _selector?.Boards ?? [];
        // Keeps only picked ids that exist in the selector's Boards; if the selector is not
        // captured yet, nothing is added.
        var toAdd = _toBeAdded.Select(x => allBoards.FirstOrDefault(a => a.Identifier == x)).Where(x => x is not null)
            .Select(x => x.Identifier).ToArray();
        // Union drops duplicates and keeps the existing order first, so [3] united with [5, 3]
        // gives [3, 5].
        RestrictedConnectWiseBoardsIds = (RestrictedConnectWiseBoardsIds ?? []).Union(toAdd).ToArray();
        // The callback is raised only when the parent bound it; otherwise the change stays local
        // to this component.
        if (RestrictedConnectWiseBoardsIdsChanged.HasDelegate)
        {
            await RestrictedConnectWiseBoardsIdsChanged.InvokeAsync(RestrictedConnectWiseBoardsIds);
        }
        // Clearing the pending ids before Reload leaves the Add button disabled for the next
        // render.
        _toBeAdded = [];
        Reload();
    }

    private void OnTableSelectionChanged(ConnectWiseBoardsUi[] selectedItems)
    {
        _toBeRemoved = selectedItems;
    }

    private async Task RemoveSelection()
    {
        // Keeps each id that matches no checked row, so an empty selection leaves the array
        // unchanged.
        RestrictedConnectWiseBoardsIds = RestrictedConnectWiseBoardsIds.Where(x => _toBeRemoved.All(p => p.Identifier != x)).ToArray();
        if (RestrictedConnectWiseBoardsIdsChanged.HasDelegate)
        {
            await RestrictedConnectWiseBoardsIdsChanged.InvokeAsync(RestrictedConnectWiseBoardsIds);
        }
        _toBeRemoved = [];
        Reload();
    }

    /// <summary>
    /// Each sequence number is a fixed constant that lets Blazor's diff match frames across
    /// renders, so numbers must stay unique and stable when the markup is edited.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (AllBoards is null || RestrictedBoards is null)
        {
            __builder.OpenComponent<Spinner>(0);
            __builder.CloseComponent();
            return;
        }
        __builder.OpenComponent<FormGroup>(1);
        __builder.AddComponentParameter(2, "Class", @"mb-3");
        __builder.AddAttribute(3, "ChildContent", (RenderFragment)((__builder2) =>
        {
            __builder2.OpenComponent<RestrictedBoardsSelector>(4);
            __builder2.AddComponentParameter(5, "Class", @"mb-3");
            __builder2.AddComponentParameter(6, "UserId", (int?)UserId);
            __builder2.AddComponentParameter(7, "Multiple", (bool)true);
            __builder2.AddComponentParameter(8, "Boards", AllBoards);
            // Passing the restricted boards as disabled stops a board from being picked again once
            // it is restricted.
            __builder2.AddComponentParameter(9, "DisabledBoards", RestrictedBoards);
            __builder2.AddComponentParameter(10, "SelectedValues", _toBeAdded);
            // Assigning the new value here triggers a re-render, which enables or disables the Add
            // button.
            __builder2.AddComponentParameter(11, "SelectedValuesChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int[]>(this, __value => _toBeAdded = __value));
            __builder2.AddComponentReferenceCapture(12, __value => _selector = (global::TalleRex.Core.WebPortal.Client.Pages.Settings.SchedulingGroupsPolicy.Components.RestrictedBoardsSelector)__value);
            __builder2.CloseComponent();
            __builder2.AddMarkupContent(13, "\r\n        ");
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(14);
            __builder2.AddComponentParameter(15, "Style", global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Primary);
            __builder2.AddComponentParameter(16, "Disabled", !_toBeAdded.Any());
            __builder2.AddComponentParameter(17, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, AddSelection));
            __builder2.AddComponentParameter(18, "IconClass", I.Class(global::TalleRex.Core.WebPortal.Dto.Common.IconUi.Plus_Square));
            __builder2.AddAttribute(19, "ChildContent", (RenderFragment)((__builder3) =>
            {
                __builder3.AddContent(20, LocalizationHelper.Localize<RestrictedBoardsList>(this, "Button_Add"));
            }
            ));
            __builder2.CloseComponent();
        }
        ));
        __builder.CloseComponent();
        // The && binds before the ||, so the table is always shown when HideIfGridEmpty is false
        // and, when it is true, only if at least one restricted board resolves.
        if (!HideIfGridEmpty || RestrictedBoards != null && RestrictedBoards.Any())
        {
            __builder.OpenComponent<FormGroup>(21);
            __builder.AddAttribute(22, "ChildContent", (RenderFragment)((__builder2) =>
            {
                __builder2.OpenComponent<SimpleTable<global::TalleRex.Core.WebPortal.Dto.ConnectWise.ConnectWiseBoardsUi>>(23);
                // The delegate re-reads RestrictedBoards on every call, so the table's Reload
                // reflects ids changed by Add or Delete.
                __builder2.AddComponentParameter(24, "Data", (Func<Task<global::TalleRex.Core.WebPortal.Dto.ConnectWise.ConnectWiseBoardsUi[]>>)(() => Task.FromResult(RestrictedBoards.ToArray())));
                __builder2.AddComponentParameter(25, "ShowColumnVisibility", false);
                __builder2.AddComponentParameter(26, "ShowInPanel", false);
                __builder2.AddComponentParameter(27, "ShowPager", false);
                __builder2.AddComponentParameter(28, "ShowPageSize", false);
                __builder2.AddComponentParameter(29, "Selectable", true);
                __builder2.AddComponentParameter(30, "OnSelectedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::TalleRex.Core.WebPortal.Dto.ConnectWise.ConnectWiseBoardsUi[]>(this, OnTableSelectionChanged));
                __builder2.AddAttribute(31, "Columns", (RenderFragment)((__builder3) =>
                {
                    __builder3.OpenComponent<SimpleColumn<global::TalleRex.Core.WebPortal.Dto.ConnectWise.ConnectWiseBoardsUi>>(32);
                    // A single column shows each board's Name.
                    __builder3.AddComponentParameter(33, "For", (Expression<Func<global::TalleRex.Core.WebPortal.Dto.ConnectWise.ConnectWiseBoardsUi, object>>)(x => x.Name));
                    __builder3.CloseComponent();
                }
                ));
                __builder2.AddComponentReferenceCapture(34, __value => _table = (global::TalleRex.Core.WebPortal.Components.SimpleTable.ISimpleTable)__value);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(35, "\r\n            ");
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Button.Button>(36);
                __builder2.AddComponentParameter(37, "Style", global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Danger);
                // Delete stays disabled until at least one table row is checked.
                __builder2.AddComponentParameter(38, "Disabled", !_toBeRemoved.Any());
                __builder2.AddComponentParameter(39, "OnClick", Microsoft.AspNetCore.Components.EventCallback.Factory.Create(this, RemoveSelection));
                __builder2.AddComponentParameter(40, "IconClass", I.Class(global::TalleRex.Core.WebPortal.Dto.Common.IconUi.Trash_Fill));
                __builder2.AddAttribute(41, "ChildContent", (RenderFragment)((__builder3) =>
                {
                    __builder3.AddContent(42, LocalizationHelper.Localize<RestrictedBoardsList>(this, "Button_Delete"));
                }
                ));
                __builder2.CloseComponent();
            }
            ));
            __builder.CloseComponent();
        }
    }
}
