/*
 * Lets the user pick, from an organization's free RDS servers, the ones to add to a collection,
 * and hands the picks to the parent through OnAddServers. OpenDialog loads the free servers,
 * narrows them to AzureServiceId when it is set, drops those already in the collection, clears the
 * selection, reloads the table and opens the modal. The table reports selection changes into
 * _serversToAdd, which enables the Add button. Add passes the selection to the parent and closes
 * the modal, while Cancel only closes it. The markup is built by hand in BuildRenderTree, and the
 * modal and table references it captures must exist before OpenDialog can act.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;

#region ================ USINGS ================

using System.Linq.Expressions;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Shared.Helpers;

#endregion ============ end USINGS ==============

public class AddServersModalDialog : ComponentBase
{
    [Inject] protected IRdsController RdsController { get; set; }
    [Inject] private IconsService Icons { get; set; }

    [Parameter] public int OrgItemId { get; set; }
    [Parameter] public int? AzureServiceId { get; set; }
    [Parameter] public EventCallback<IEnumerable<RdsServerUi>> OnAddServers { get; set; }

    private ModalDialog _modal;
    private SimpleTable<RdsServerUi> _table;

    /// <summary>
    /// The list the table shows: the table's Data delegate reads this field on each load, so it
    /// must be reassigned before RefreshTable runs.
    /// </summary>
    private RdsServerUi[] _freeServers = Array.Empty<RdsServerUi>();
    /// <summary>
    /// The current table selection; an empty array keeps the Add button disabled through
    /// CanAddServers.
    /// </summary>
    private RdsServerUi[] _serversToAdd = Array.Empty<RdsServerUi>();

    private bool CanAddServers => _serversToAdd.Any();

    /// <summary>
    /// Does nothing until the first render has captured _modal, so a parent calling it too early
    /// gets no dialog and no error.
    /// </summary>
    public async Task OpenDialog(IEnumerable<RdsServerUi> existingServers)
    {
        if(_modal != null)
        {
            var existingIds = existingServers.Select(x => x.Id);

            _freeServers = await RdsController.GetOrganizationFreeRdsServers(OrgItemId);

            // With AzureServiceId 5, a server whose AzureServiceId is 3 or null is dropped; with
            // no AzureServiceId, servers of every service stay.
            if(AzureServiceId.HasValue)
            {
                _freeServers = _freeServers.Where(x => x.AzureServiceId == AzureServiceId.Value).ToArray();
            }

            // Excludes by Id, so a server already in the collection does not show up even if the
            // controller lists it as free.
            _freeServers = _freeServers.Where(x => !existingIds.Contains(x.Id)).ToArray();

            // Clears the selection left from the previous opening, so Add stays disabled until the
            // user picks again.
            _serversToAdd = Array.Empty<RdsServerUi>();
            StateHasChanged();

            // Reloads the table so it calls the Data delegate again and shows the new
            // _freeServers.
            await RefreshTable();

            await _modal.OpenDialog();
        }
    }

    /// <summary>
    /// Calls the parent only when it has a handler and at least one server is selected; the dialog
    /// closes in every case.
    /// </summary>
    private async Task AddSelectedServers()
    {
        if(OnAddServers.HasDelegate && _serversToAdd.Any())
        {
            await OnAddServers.InvokeAsync(_serversToAdd);
        }

        await CloseDialog();
    }

    /// <summary>
    /// Receives the selection from the table's OnSelectedChanged; the re-render updates the Add
    /// button's Disabled state.
    /// </summary>
    private void OnSelectionChanged(RdsServerUi[] selection)
    {
        _serversToAdd = selection;

        StateHasChanged();
    }

    /// <summary>
    /// Skips the reload when the table has not been captured yet.
    /// </summary>
    private async Task RefreshTable()
    {
        if(_table != null)
        {
            await _table.Reload(true);
        }
    }

    private async Task CloseDialog()
    {
        if(_modal != null)
        {
            await _modal.Close();
        }
    }

    /// <summary>
    /// The sequence numbers are fixed literals, which Blazor uses to diff renders, so they must
    /// stay unique and unchanged between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ModalDialog>(0);
        builder.AddComponentParameter(1, "Title", LocalizationHelper.Localize(this, "Label_ModalTitle", null));
        builder.AddComponentParameter(2, "Centered", true);
        builder.AddComponentParameter(3, "ShowMessageBox", false);
        builder.AddComponentParameter(4, "ShowOkButton", false);
        builder.AddComponentParameter(5, "ShowCancelButton", false);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(7, "div");
            content.AddAttribute(8, "class", "asm-modal");

            content.OpenElement(9, "div");
            content.AddAttribute(10, "class", "asm-table-wrapper");

            content.OpenComponent<SimpleTable<RdsServerUi>>(11);
            content.AddComponentParameter(12, "ShowInPanel", false);
            // Hands the table a copy of _freeServers each time it loads, so the table does not
            // hold this component's array.
            content.AddComponentParameter(13, "Data", new Func<Task<RdsServerUi[]>>(() => Task.FromResult(_freeServers.ToArray())));
            content.AddComponentParameter(14, "DefaultOrderByAsc", (Expression<Func<RdsServerUi, object>>)(x => x.FqdName));
            content.AddComponentParameter(15, "Selectable", true);
            content.AddComponentParameter(16, "ShowPager", false);
            content.AddComponentParameter(17, "ShowColumnVisibility", false);
            content.AddComponentParameter(18, "ShowPageSize", false);
            content.AddComponentParameter(19, "OnSelectedChanged", EventCallback.Factory.Create<RdsServerUi[]>(this, OnSelectionChanged));
            content.AddAttribute(20, "Columns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<SimpleColumn<RdsServerUi>>(21);
                columns.AddComponentParameter(22, "Field", (Expression<Func<RdsServerUi, object>>)(x => x.FqdName));
                columns.AddComponentParameter(23, "Title", LocalizationHelper.Localize(this, "Label_Server", null));
                columns.AddComponentParameter(24, "Sortable", true);
                columns.AddComponentParameter(25, "Filterable", true);
                columns.CloseComponent();
            }));
            // Captures the table instance that RefreshTable reloads.
            content.AddComponentReferenceCapture(26, value => _table = (SimpleTable<RdsServerUi>)value);
            content.CloseComponent();

            content.CloseElement();

            content.OpenElement(27, "div");
            content.AddAttribute(28, "class", "asm-actions");

            content.OpenComponent<Button>(29);
            content.AddComponentParameter(30, "Type", ButtonType.Button);
            content.AddComponentParameter(31, "Style", ButtonStyle.Light);
            content.AddComponentParameter(32, "OnClick", EventCallback.Factory.Create(this, CloseDialog));
            content.AddAttribute(33, "ChildContent", (RenderFragment)(text => text.AddContent(34, LocalizationHelper.Localize(this, "Button_Cancel", null))));
            content.CloseComponent();

            content.OpenComponent<Button>(35);
            content.AddComponentParameter(36, "Type", ButtonType.Button);
            content.AddComponentParameter(37, "Style", ButtonStyle.Primary);
            content.AddComponentParameter(38, "IconClass", Icons.Class(IconUi.Plus, IconSize.Small));
            content.AddComponentParameter(39, "OnClick", EventCallback.Factory.Create(this, AddSelectedServers));
            // Evaluated on each render, which is why OnSelectionChanged and OpenDialog call
            // StateHasChanged.
            content.AddComponentParameter(40, "Disabled", !CanAddServers);
            content.AddAttribute(41, "ChildContent", (RenderFragment)(text => text.AddContent(42, LocalizationHelper.Localize(this, "Button_Add", null))));
            content.CloseComponent();

            content.CloseElement();

            content.CloseElement();
        }));
        // Captures the modal that OpenDialog and CloseDialog need; until this has run, both
        // methods do nothing.
        builder.AddComponentReferenceCapture(43, value => _modal = (ModalDialog)value);
        builder.CloseComponent();
    }
}
