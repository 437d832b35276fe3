/*
 * Renders a location's IP address table with a toolbar, a mobile actions dropdown and three modal
 * dialogs, building the render tree by hand. Reference captures fill the table and dialog fields
 * after rendering, and the handlers read those fields, returning early while they are still null.
 * Table pages come from LoadPagedData, which merges the table's paging filter with the OrgItemId,
 * Id and PackageId parameters before calling the controller. Bulk and single-row deallocation each
 * ask for a JS confirmation, then go through Deallocate, which sends the request, shows a toast
 * and reloads the table. _isDetaching and _detachingRowId block overlapping requests and drive the
 * loading states, and each dialog reloads the table when its form is submitted.
 */
using System.Linq.Expressions;
using TalleRex.Base.Access;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Locations.Components.DetailsTabs.IpAddressesTab;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Locations;
using Microsoft.Extensions.Localization;
using LocationIpAddressGridLayout = TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.LocationsIpAddresses.Components.LocationIpAddressGridLayout;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Locations.Components.DetailsTabs;

public class IpAddresses : ComponentBase
{
    /// <summary>
    /// Placeholder that RenderValue shows in a cell whose value is null, empty or whitespace.
    /// </summary>
    private const string EmptyValue = "—";

    /// <summary>
    /// Choices offered by the mobile actions dropdown, matching the inline Allocate and Deallocate
    /// Selected buttons; it is used as a nullable type because the dropdown is given a null
    /// SelectedValue.
    /// </summary>
    private enum ToolbarAction
    {
        Allocate,
        Detach
    }

    /// <summary>
    /// Filled by the reference capture in BuildTable once the table has rendered; it stays null
    /// before that, which is why ReloadData and the bulk path check it.
    /// </summary>
    private SimpleTable<LocationIpAddressUi>? _table;
    /// <summary>
    /// The three dialog fields are filled by reference captures in BuildRenderTree, and the Show
    /// methods use them to open the dialogs.
    /// </summary>
    private NewModalDialog? _newIpAddressesModal;
    private EditModalDialog? _editIpAddressesModal;
    private AllocateModalDialog? _allocateIpAddressesModal;

    /// <summary>
    /// Row count from the last OnSelectedChanged event; it only drives disabled states, while the
    /// ids actually sent are read from _table.Selected.
    /// </summary>
    private int _selectedCount;
    /// <summary>
    /// PackageAddressId of the row whose detach request is running; while it is set, DetachRow
    /// refuses another detach and that row's button shows a loading state.
    /// </summary>
    private int? _detachingRowId;
    /// <summary>
    /// True while a bulk deallocation runs; it disables the bulk button and the dropdown, and makes
    /// further bulk calls return early.
    /// </summary>
    private bool _isDetaching;

    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    [Inject]
    private IconsService IconsService { get; set; } = null!;

    [Inject]
    private ILocationIpAddressesController LocationIpAddressesController { get; set; } = null!;

    [Inject]
    private IStringLocalizer<IpAddresses> Localize { get; set; } = null!;

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public int Id { get; set; }

    [Parameter]
    public int PackageId { get; set; }

    /// <summary>
    /// Built anew on each read, so every page request carries the current parameter values.
    /// </summary>
    private LocationIpAddressTablePagedFilter Filter => new()
    {
        OrgItemId = OrgItemId,
        Id = Id,
        PackageId = PackageId
    };

    /// <summary>
    /// Rebuilt on each render of the actions bar, so the Detach item's third argument follows
    /// _selectedCount: true with 0 rows selected, false with 3.
    /// </summary>
    private IReadOnlyList<DropdownSelectorItem<ToolbarAction?>> GetToolbarActions() =>
    [
        new DropdownSelectorItem<ToolbarAction?>(
            ToolbarAction.Allocate,
            Localize["Button_Allocate"],
            false,
            IconsService.Class(IconUi.Add, IconSize.Small)),

        new DropdownSelectorItem<ToolbarAction?>(
            ToolbarAction.Detach,
            Localize["Button_DeallocateSelected"],
            _selectedCount <= 0,
            IconsService.Class(IconUi.Minus, IconSize.Small))
    ];

    /// <summary>
    /// Routes a dropdown pick to the same handlers the inline Allocate and Deallocate Selected
    /// buttons use.
    /// </summary>
    private async Task OnToolbarActionSelected(ToolbarAction? action)
    {
        if (action is null)
        {
            return;
        }

        switch (action)
        {
            case ToolbarAction.Allocate:
                await ShowAllocateIpAddressesModal();
                break;
            case ToolbarAction.Detach:
                await ConfirmDeallocateSelectedAddresses();
                break;
        }
    }

    /// <summary>
    /// Only the count is kept; the rows themselves are read from the table when a bulk deallocation
    /// starts.
    /// </summary>
    private void OnSelectionChanged(LocationIpAddressUi[] selected)
    {
        _selectedCount = selected.Length;
    }

    /// <summary>
    /// Each Show method does nothing if its dialog reference has not been captured yet.
    /// </summary>
    private async Task ShowNewIpAddressesModal()
    {
        if (_newIpAddressesModal is null)
        {
            return;
        }

        await _newIpAddressesModal.OpenDialog();
    }

    private async Task ShowAllocateIpAddressesModal()
    {
        if (_allocateIpAddressesModal is null)
        {
            return;
        }

        await _allocateIpAddressesModal.OpenDialog();
    }

    /// <summary>
    /// addressId is the row's Id, not its PackageAddressId; both the IP link and the edit icon pass
    /// it.
    /// </summary>
    private async Task ShowEditIpAddressesModal(int addressId)
    {
        if (_editIpAddressesModal is null)
        {
            return;
        }

        await _editIpAddressesModal.OpenDialog(addressId);
    }

    /// <summary>
    /// Passed as OnFormSubmitted to all three dialogs, so a submitted form refreshes the table.
    /// </summary>
    private async Task ReloadData()
    {
        if (_table is null)
        {
            return;
        }

        await _table.Reload();
    }

    /// <summary>
    /// Bulk path: it stops when the table is not rendered, a bulk run is already in progress, or no
    /// rows are selected.
    /// </summary>
    private async Task ConfirmDeallocateSelectedAddresses()
    {
        if (_table is null || _isDetaching || !_table.Selected.Any())
        {
            return;
        }

        // The ids are materialized before the confirmation is awaited, so the request uses the
        // selection as it stood when the action started.
        var ids = _table.Selected.Select(x => x.PackageAddressId).ToList();

        // Declining the prompt returns before any state changes; the icon class is trimmed before
        // it is passed to the JS prompt.
        if (!await JsHelper.ConfirmYesNo(
            JS,
            Localize["Message_ConfirmDeallocateSelected"],
            IconsService.Class(IconUi.Minus, IconSize.Small).Trim()))
        {
            return;
        }

        // The flag is set only after confirmation and cleared in finally, so the bulk controls
        // become enabled again whether Deallocate completes or throws.
        _isDetaching = true;

        try
        {
            await Deallocate(ids);
        }
        finally
        {
            _isDetaching = false;
        }
    }

    /// <summary>
    /// Single-row path: the || short-circuits, so no prompt is shown while another row detach runs;
    /// the message gets row.IpAddress as its format argument.
    /// </summary>
    private async Task DetachRow(LocationIpAddressUi row)
    {
        if (_detachingRowId.HasValue ||
            !await JsHelper.ConfirmYesNo(
                JS,
                string.Format(Localize["Message_ConfirmDetachOne"], row.IpAddress),
                IconsService.Class(IconUi.Minus, IconSize.Small).Trim()))
        {
            return;
        }

        // Marks this row so BuildRowActions shows IsLoading on its detach button at the next
        // render.
        _detachingRowId = row.PackageAddressId;

        try
        {
            // The collection expression builds a one-element List<int> so this path can share
            // Deallocate with the bulk path.
            await Deallocate([row.PackageAddressId]);
        }
        finally
        {
            _detachingRowId = null;
        }
    }

    /// <summary>
    /// Sends OrgItemId, PackageId and the ids to the controller, then shows a success toast and
    /// reloads the table. Any exception is caught and shown as a failure toast instead of
    /// propagating to the callers.
    /// </summary>
    private async Task Deallocate(List<int> packageAddressIds)
    {
        try
        {
            await LocationIpAddressesController.DeallocateOrganizationLocationIpAddresses(
                new LocationDeallocateIpAddressModel
                {
                    OrgItemId = OrgItemId,
                    PackageId = PackageId,
                    PackageAddressIds = packageAddressIds
                });

            await JsHelper.ToastSuccess(JS, Localize["Message_DeallocateSuccess"]);
            // No null check here: both callers are started from controls that the rendered table
            // itself hosts.
            await _table!.Reload();
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(JS, exception, Localize["Message_DeallocateFailure"]);
        }
    }

    /// <summary>
    /// Given to the table as PagedData; TableDataHelper.ToDto merges the table's paging and sort
    /// state with Filter, and ForSimpleTable turns the controller's result into table data.
    /// </summary>
    private async Task<SimpleTablePagedData<LocationIpAddressUi>> LoadPagedData(SimpleTablePagedFilter filter) =>
        await TableDataHelper.ForSimpleTable<LocationIpAddressUi>(
            LocationIpAddressesController.GetOrganizationLoctionIpAddressesPaged(
                TableDataHelper.ToDto<LocationIpAddressTablePagedFilter>(filter, Filter)));

    /// <summary>
    /// The three dialogs are rendered as siblings of the grid layout, outside the table. Each
    /// receives PackageId and OrgItemId, and the New and Allocate dialogs also receive the location
    /// Id. The sequence numbers are fixed literals, so the diff can match frames across renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<LocationIpAddressGridLayout>(0);
        builder.AddComponentParameter(1, "CssClass", "lip-page--tab");
        // The method group becomes the layout's child content, so the table renders inside the
        // grid layout.
        builder.AddComponentParameter(2, "ChildContent", (RenderFragment)BuildTable);
        builder.CloseComponent();

        builder.OpenComponent<NewModalDialog>(3);
        builder.AddComponentParameter(4, "PackageId", PackageId);
        builder.AddComponentParameter(5, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(6, "LocationId", Id);
        builder.AddComponentParameter(7, "OnFormSubmitted", EventCallback.Factory.Create(this, ReloadData));
        // This runs after the dialog instance exists, giving ShowNewIpAddressesModal something to
        // open.
        builder.AddComponentReferenceCapture(8, value => _newIpAddressesModal = (NewModalDialog)value);
        builder.CloseComponent();

        builder.OpenComponent<EditModalDialog>(9);
        builder.AddComponentParameter(10, "PackageId", PackageId);
        builder.AddComponentParameter(11, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(12, "OnFormSubmitted", EventCallback.Factory.Create(this, ReloadData));
        builder.AddComponentReferenceCapture(13, value => _editIpAddressesModal = (EditModalDialog)value);
        builder.CloseComponent();

        builder.OpenComponent<AllocateModalDialog>(14);
        builder.AddComponentParameter(15, "PackageId", PackageId);
        builder.AddComponentParameter(16, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(17, "LocationId", Id);
        builder.AddComponentParameter(18, "OnFormSubmitted", EventCallback.Factory.Create(this, ReloadData));
        builder.AddComponentReferenceCapture(19, value => _allocateIpAddressesModal = (AllocateModalDialog)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Configures a selectable, paged table without a panel or a column-visibility control, and
    /// plugs in the actions bar, the empty template and the column fragments.
    /// </summary>
    private void BuildTable(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<LocationIpAddressUi>>(0);
        builder.AddComponentParameter(1, "ShowInPanel", false);
        builder.AddComponentParameter(2, "ShowColumnVisibility", false);
        builder.AddComponentParameter(3, "PagedData",
            (Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<LocationIpAddressUi>>>)LoadPagedData);
        // The cast gives the lambda a concrete expression type, since AddComponentParameter takes
        // an object; the table sorts by IpAddress ascending by default.
        builder.AddComponentParameter(4, "DefaultOrderByAsc",
            (Expression<Func<LocationIpAddressUi, object>>)(x => x.IpAddress));
        builder.AddComponentParameter(5, "Selectable", true);
        builder.AddComponentParameter(6, "SeparateResponsiveControl", true);
        // Keeps _selectedCount in step with the table's selection, which re-enables or disables
        // the bulk controls.
        builder.AddComponentParameter(7, "OnSelectedChanged",
            EventCallback.Factory.Create<LocationIpAddressUi[]>(this, OnSelectionChanged));
        builder.AddComponentParameter(8, "ActionsBar", (RenderFragment)BuildActionsBar);
        builder.AddComponentParameter(9, "EmptyTemplate", (RenderFragment)BuildEmptyTemplate);
        builder.AddComponentParameter(10, "Columns", (RenderFragment)BuildColumns);
        // Filled after render; the bulk path and ReloadData depend on this reference.
        builder.AddComponentReferenceCapture(11, value => _table = (SimpleTable<LocationIpAddressUi>)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Builds the toolbar with an Add button that needs Create access, Allocate and Deallocate
    /// Selected buttons that need Write access, and a mobile actions dropdown.
    /// </summary>
    private void BuildActionsBar(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "lip-toolbar-host lip-toolbar-host--tab");
        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "lip-toolbar");
        builder.OpenElement(4, "div");
        builder.AddAttribute(5, "class", "lip-toolbar-group lip-toolbar-group--start");

        builder.OpenComponent<Button>(6);
        builder.AddComponentParameter(7, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(8, "Class", "lip-add-action");
        // The nullable cast matches the Access parameter's type; the Button receives the required
        // access level through it.
        builder.AddComponentParameter(9, "Access", (AuthAccessType?)AuthAccessType.Create);
        builder.AddComponentParameter(10, "IconClass", IconsService.Class(IconUi.Plus, IconSize.Small));
        builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create(this, ShowNewIpAddressesModal));
        builder.AddComponentParameter(12, "ChildContent",
            (RenderFragment)(content => content.AddContent(0, Localize["Button_AddIPAddress"].Value)));
        builder.CloseComponent();

        builder.OpenComponent<Button>(13);
        builder.AddComponentParameter(14, "Style", ButtonStyle.Outline);
        builder.AddComponentParameter(15, "Class", "lip-inline-allocate");
        builder.AddComponentParameter(16, "Access", (AuthAccessType?)AuthAccessType.Write);
        builder.AddComponentParameter(17, "IconClass", IconsService.Class(IconUi.Add, IconSize.Small));
        builder.AddComponentParameter(18, "OnClick", EventCallback.Factory.Create(this, ShowAllocateIpAddressesModal));
        builder.AddComponentParameter(19, "ChildContent",
            (RenderFragment)(content => content.AddContent(0, Localize["Button_Allocate"].Value)));
        builder.CloseComponent();

        builder.OpenComponent<Button>(20);
        builder.AddComponentParameter(21, "Style", ButtonStyle.OutlineDanger);
        builder.AddComponentParameter(22, "Class", "lip-bulk-action lip-inline-bulk");
        builder.AddComponentParameter(23, "Access", (AuthAccessType?)AuthAccessType.Write);
        builder.AddComponentParameter(24, "IconClass", IconsService.Class(IconUi.Minus, IconSize.Small));
        // Disabled when nothing is selected or a bulk run is in progress; IsLoading shows progress
        // only during the bulk run.
        builder.AddComponentParameter(25, "Disabled", _selectedCount == 0 || _isDetaching);
        builder.AddComponentParameter(26, "IsLoading", _isDetaching);
        builder.AddComponentParameter(27, "OnClick", EventCallback.Factory.Create(this, ConfirmDeallocateSelectedAddresses));
        builder.AddComponentParameter(28, "ChildContent",
            (RenderFragment)(content => content.AddContent(0, Localize["Button_DeallocateSelected"].Value)));
        builder.CloseComponent();

        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "lip-actions-menu lip-actions-menu--mobile");
        builder.OpenComponent<DropdownSelector<ToolbarAction?>>(31);
        builder.AddComponentParameter(32, "Items", GetToolbarActions());
        // Passed as null on each render, so the dropdown shows DefaultLabel and each pick arrives
        // as a one-off action through OnItemSelected.
        builder.AddComponentParameter(33, "SelectedValue", (ToolbarAction?)null);
        builder.AddComponentParameter(34, "OnItemSelected",
            EventCallback.Factory.Create<ToolbarAction?>(this, OnToolbarActionSelected));
        builder.AddComponentParameter(35, "DefaultLabel", Localize["Actions"].Value);
        builder.AddComponentParameter(36, "LeadingIconClass", IconsService.Class(IconUi.Menu, IconSize.Small));
        builder.AddComponentParameter(37, "HideCheckmarks", true);
        // Only a running bulk deallocation disables the dropdown; the Detach item is disabled
        // separately by GetToolbarActions.
        builder.AddComponentParameter(38, "Disabled", _isDetaching);
        builder.AddComponentParameter(39, "AllowClear", false);
        builder.CloseComponent();
        builder.CloseElement();

        // Closes the group, toolbar and host divs in reverse order of opening.
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The table shows this markup when it has no rows: a fixed image plus a localized title and
    /// hint.
    /// </summary>
    private void BuildEmptyTemplate(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "lip-empty-state");
        builder.AddMarkupContent(2, "<img src=\"img/ufo-empty-state.svg\" alt class=\"lip-empty-state-img\">");
        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "lip-empty-state-text");
        builder.OpenElement(5, "span");
        builder.AddAttribute(6, "class", "lip-empty-state-title");
        builder.AddContent(7, Localize["NoIpAddresses"].Value);
        builder.CloseElement();
        builder.OpenElement(8, "span");
        builder.AddAttribute(9, "class", "lip-empty-state-subtitle");
        builder.AddContent(10, Localize["NoIpAddressesHint"].Value);
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Four sortable, collapsible data columns at 26, 22, 22 and 22 percent, plus an 8 percent
    /// actions column, add up to 100 percent.
    /// </summary>
    private void BuildColumns(RenderTreeBuilder builder)
    {
        // The IP column uses a custom cell with an edit link, while the other three columns use
        // RenderValue for the placeholder handling.
        BuildDataColumn(builder, 0, x => x.IpAddress, Localize["Column_IpAddress"].Value, 26,
            row => content => BuildIpAddressCell(content, row));
        BuildDataColumn(builder, 1, x => x.NatAddress, Localize["Column_NatAddress"].Value, 22,
            row => RenderValue(row.NatAddress));
        BuildDataColumn(builder, 2, x => x.GatewayAddress, Localize["Column_Gateway"].Value, 22,
            row => RenderValue(row.GatewayAddress));
        BuildDataColumn(builder, 3, x => x.SubnetMask, Localize["Column_SubnetMask"].Value, 22,
            row => RenderValue(row.SubnetMask));

        // The actions column sets no Field and is not collapsible, so the row buttons stay in the
        // row and are right-aligned.
        builder.OpenComponent<SimpleColumn<LocationIpAddressUi>>(4);
        builder.AddComponentParameter(5, "Title", Localize["Column_Actions"].Value);
        builder.AddComponentParameter(6, "Width", (int?)8);
        builder.AddComponentParameter(7, "WidthUnit", SizeUnit.Percent);
        builder.AddComponentParameter(8, "Align", (ColumnAlign?)ColumnAlign.Right);
        builder.AddComponentParameter(9, "Collapsible", false);
        builder.AddComponentParameter(10, "ChildContent",
            (RenderFragment<LocationIpAddressUi>)(row => content => BuildRowActions(content, row)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps each column in a region keyed by the caller's sequence, so the inner numbers 0 to 7
    /// can repeat for every column without clashing. It is static because it uses no instance
    /// state.
    /// </summary>
    private static void BuildDataColumn(
        RenderTreeBuilder builder,
        int sequence,
        Expression<Func<LocationIpAddressUi, object>> field,
        string title,
        int width,
        RenderFragment<LocationIpAddressUi> template)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<SimpleColumn<LocationIpAddressUi>>(0);
        builder.AddComponentParameter(1, "Field", field);
        builder.AddComponentParameter(2, "Sortable", true);
        builder.AddComponentParameter(3, "Collapsible", true);
        builder.AddComponentParameter(4, "Title", title);
        builder.AddComponentParameter(5, "Width", (int?)width);
        builder.AddComponentParameter(6, "WidthUnit", SizeUnit.Percent);
        builder.AddComponentParameter(7, "ChildContent", template);
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// The icon span is hidden from assistive technology; the link text is the IP address, and the
    /// link needs only Read access.
    /// </summary>
    private void BuildIpAddressCell(RenderTreeBuilder builder, LocationIpAddressUi row)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "lip-ip");
        builder.OpenElement(2, "span");
        builder.AddAttribute(3, "class", "lip-ip-icon");
        builder.AddAttribute(4, "aria-hidden", "true");
        builder.OpenElement(5, "i");
        builder.AddAttribute(6, "class", IconsService.Class(IconUi.Network, IconSize.Small));
        builder.CloseElement();
        builder.CloseElement();
        builder.OpenComponent<LinkButton>(7);
        builder.AddComponentParameter(8, "Class", "lip-ip-link");
        // The lambda captures this row, so each link opens the edit dialog for its own row's Id.
        builder.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create(this, () => ShowEditIpAddressesModal(row.Id)));
        builder.AddComponentParameter(10, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddComponentParameter(11, "ChildContent", (RenderFragment)(content => content.AddContent(0, row.IpAddress)));
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// Each row gets an edit button that needs Read access and a detach button that needs Write
    /// access, each wrapped in a top-placed tooltip.
    /// </summary>
    private void BuildRowActions(RenderTreeBuilder builder, LocationIpAddressUi row)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "lip-row-actions");

        builder.OpenComponent<Tooltip>(2);
        builder.AddComponentParameter(3, "Title", Localize["Action_Edit"].Value);
        builder.AddComponentParameter(4, "Placement", TooltipPlacement.Top);
        builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<LinkButton>(0);
            content.AddComponentParameter(1, "Class", "lip-row-action");
            content.AddComponentParameter(2, "IconClass", IconsService.Class(IconUi.Edit, IconSize.Small));
            content.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create(this, () => ShowEditIpAddressesModal(row.Id)));
            content.AddComponentParameter(4, "Access", (AuthAccessType?)AuthAccessType.Read);
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.OpenComponent<Tooltip>(6);
        builder.AddComponentParameter(7, "Title", Localize["Action_Detach"].Value);
        builder.AddComponentParameter(8, "Placement", TooltipPlacement.Top);
        builder.AddComponentParameter(9, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<LinkButton>(0);
            content.AddComponentParameter(1, "Class", "lip-row-action lip-row-action--danger");
            content.AddComponentParameter(2, "IconClass", IconsService.Class(IconUi.Minus, IconSize.Small));
            // The comparison is false while _detachingRowId is null, so only the row being
            // detached shows the loading state.
            content.AddComponentParameter(3, "IsLoading", _detachingRowId == row.PackageAddressId);
            // Starts the single-row path for this row; DetachRow asks for confirmation before
            // anything is sent.
            content.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create(this, () => DetachRow(row)));
            content.AddComponentParameter(5, "Access", (AuthAccessType?)AuthAccessType.Write);
            content.CloseComponent();
        }));
        builder.CloseComponent();

        builder.CloseElement();
    }

    /// <summary>
    /// The two branches use sequence ranges 0–2 and 3–5, so the diff does not mistake the
    /// placeholder span for the value span when a cell changes between them.
    /// </summary>
    private RenderFragment RenderValue(string? value) => builder =>
    {
        // For example, null, "" or " " all render EmptyValue with the lip-empty class, while a
        // real value renders in a nowrap span.
        if (string.IsNullOrWhiteSpace(value))
        {
            builder.OpenElement(0, "span");
            builder.AddAttribute(1, "class", "lip-empty");
            builder.AddContent(2, EmptyValue);
            builder.CloseElement();
            return;
        }

        builder.OpenElement(3, "span");
        builder.AddAttribute(4, "class", "lip-nowrap");
        builder.AddContent(5, value);
        builder.CloseElement();
    };
}
