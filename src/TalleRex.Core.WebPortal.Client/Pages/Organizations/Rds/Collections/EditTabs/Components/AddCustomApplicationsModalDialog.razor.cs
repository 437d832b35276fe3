/*
 * Builds a modal dialog in code rather than markup, listing a session host collection's custom
 * applications in a selectable table with Cancel and Add buttons. OpenDialog fetches the list from
 * the controller, clears the tracked selection, reloads the table and then shows the modal. It
 * does nothing until a first render has captured the modal reference. Table selection changes
 * update _appsToAdd, which enables or disables the Add button. InstallSelected sends the selected
 * package ids to the controller, shows a success toast, notifies the parent through
 * OnApplicationsInstalled and closes the dialog.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;

/// <summary>
/// Modal dialog for adding custom applications to a session host collection.
/// Shows a list of custom applications with checkboxes and Install/Cancel buttons.
/// </summary>
public class AddCustomApplicationsModalDialog : ComponentBase
{
    [Inject] protected IRdsCollectionController Controller { get; set; }
    [Inject] protected IJSRuntime JS { get; set; }
    [Inject] private IconsService Icons { get; set; }

    [Parameter] public int CollectionId { get; set; }
    [Parameter] public EventCallback OnApplicationsInstalled { get; set; }

    /// <summary>
    /// Holds the last fetched list; the table's Data delegate reads this field on every reload, so
    /// it must be assigned before the table is reloaded.
    /// </summary>
    private IEnumerable<ChocoApplicationUi> _customApps = Enumerable.Empty<ChocoApplicationUi>();
    /// <summary>
    /// Mirrors the table's reported selection and only drives the Add button's Disabled state;
    /// InstallSelected reads _table.Selected instead.
    /// </summary>
    private ChocoApplicationUi[] _appsToAdd = Array.Empty<ChocoApplicationUi>();
    /// <summary>
    /// Set by the reference capture in BuildRenderTree, so it stays null until the component has
    /// rendered once.
    /// </summary>
    private ModalDialog _modal;

    private SimpleTable<ChocoApplicationUi> _table;

    private bool CanAddApps => _appsToAdd.Any();

    public async Task OpenDialog()
    {
        if (_modal is not null)
        {
            // Fetching comes before RefreshTable because the table pulls its rows from _customApps
            // when it reloads.
            _customApps = await Controller.GetCollectionCustomApplications(CollectionId);
            // Clears the tracked selection so CanAddApps is false and Add renders disabled until
            // the table reports a new selection.
            _appsToAdd = [];
            await RefreshTable();
            await _modal.OpenDialog();
        }
    }

    private async Task InstallSelected()
    {
        try
        {
            // The spinner is disposed when this scope ends, whether the install succeeds or
            // throws, before the catch shows its toast.
            await using var spinner = await JsHelper.ShowSpinner(JS);
            {
                // With nothing selected, no install request is made, but the dialog still closes
                // below.
                if (_table is not null && _table.Selected.Any())
                {
                    var selectedPackageIds = _table.Selected.Select(x => x.PackageId).ToArray();
                    await Controller.InstallCollectionCustomApplications(CollectionId, selectedPackageIds);
                    await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize(this, "Message_InstallCollectionCustomApplicationsSuccess"));
                    if (OnApplicationsInstalled.HasDelegate)
                        await OnApplicationsInstalled.InvokeAsync();
                }

                // An exception from the controller or the parent callback skips this line, so the
                // dialog stays open after a failure.
                await CloseDialog();
            }
        }
        catch (Exception ex)
        {
            // Shows the exception together with a localized failure message instead of letting it
            // escape the click handler.
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize(this, "Message_InstallCollectionCustomApplicationsFailed"));
        }
    }

    private void OnSelectionChanged(ChocoApplicationUi[] selection)
    {
        _appsToAdd = selection;
        // Forces a re-render so BuildDialogContent recomputes the Add button's Disabled value from
        // the new selection.
        StateHasChanged();
    }

    private async Task RefreshTable()
    {
        if (_table is not null)
        {
            await _table.Reload();
        }
    }

    private async Task CloseDialog()
    {
        if (_modal is not null)
        {
            await _modal.Close();
        }
    }

    /// <summary>
    /// Sequence numbers are fixed constants for each position, which lets Blazor's diffing match
    /// elements between renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "aca-dialog-host");
        builder.OpenComponent<ModalDialog>(2);
        builder.AddComponentParameter(3, "Title", LocalizationHelper.Localize(this, "Label_ModalTitle"));
        builder.AddComponentParameter(4, "Centered", true);
        builder.AddComponentParameter(5, "ShowMessageBox", false);
        builder.AddComponentParameter(6, "ShowOkButton", false);
        builder.AddComponentParameter(7, "ShowCancelButton", false);
        // The dialog body is passed as a fragment, so its table and buttons render inside
        // ModalDialog.
        builder.AddComponentParameter(8, "ChildContent", (RenderFragment)BuildDialogContent);
        builder.AddComponentReferenceCapture(9, value => _modal = (ModalDialog)value);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildDialogContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "aca-modal");

        builder.OpenElement(2, "div");
        builder.AddAttribute(3, "class", "aca-table-wrapper");
        builder.OpenComponent<SimpleTable<ChocoApplicationUi>>(4);
        // Wraps the current _customApps in a completed task; the array is copied each time the
        // table asks for data.
        builder.AddComponentParameter(5, "Data", new Func<Task<ChocoApplicationUi[]>>(() => Task.FromResult(_customApps.ToArray())));
        builder.AddComponentParameter(6, "DefaultOrderByAsc", (Expression<Func<ChocoApplicationUi, object>>)(x => x.Name));
        builder.AddComponentParameter(7, "ShowInPanel", false);
        builder.AddComponentParameter(8, "Selectable", true);
        builder.AddComponentParameter(9, "ShowPager", false);
        builder.AddComponentParameter(10, "ShowColumnVisibility", false);
        builder.AddComponentParameter(11, "ShowPageSize", false);
        // The callback targets this component, so selection events come back to
        // OnSelectionChanged.
        builder.AddComponentParameter(12, "OnSelectedChanged", EventCallback.Factory.Create<ChocoApplicationUi[]>(this, OnSelectionChanged));
        builder.AddComponentParameter(13, "Columns", (RenderFragment)BuildColumns);
        builder.AddComponentReferenceCapture(14, value => _table = (SimpleTable<ChocoApplicationUi>)value);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "aca-actions");

        builder.OpenComponent<Button>(17);
        builder.AddComponentParameter(18, "Type", ButtonType.Button);
        builder.AddComponentParameter(19, "Style", ButtonStyle.Light);
        builder.AddComponentParameter(20, "OnClick", EventCallback.Factory.Create(this, CloseDialog));
        builder.AddComponentParameter(21, "ChildContent", (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize(this, "Button_Cancel"))));
        builder.CloseComponent();

        builder.OpenComponent<Button>(22);
        builder.AddComponentParameter(23, "Type", ButtonType.Button);
        builder.AddComponentParameter(24, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(25, "IconClass", Icons.Class(IconUi.Plus, IconSize.Small));
        builder.AddComponentParameter(26, "OnClick", EventCallback.Factory.Create(this, InstallSelected));
        // Evaluated on each render, so the button only updates when this component re-renders.
        builder.AddComponentParameter(27, "Disabled", !CanAddApps);
        builder.AddComponentParameter(28, "ChildContent", (RenderFragment)(content => content.AddContent(0, LocalizationHelper.Localize(this, "Button_Add"))));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// Starting sequences of 0, 10 and 20 leave room for the four numbers AddColumn uses per
    /// column, giving 0–3, 10–13 and 20–23 without overlap.
    /// </summary>
    private void BuildColumns(RenderTreeBuilder builder)
    {
        AddColumn(builder, 0, x => x.Name);
        AddColumn(builder, 10, x => x.Title);
        AddColumn(builder, 20, x => x.Version);
    }

    /// <summary>
    /// Uses sequence through sequence + 3; callers must space their starting values at least four
    /// apart.
    /// </summary>
    private static void AddColumn(RenderTreeBuilder builder, int sequence, Expression<Func<ChocoApplicationUi, object>> property)
    {
        builder.OpenComponent<SimpleColumn<ChocoApplicationUi>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", property);
        builder.AddComponentParameter(sequence + 2, "Sortable", true);
        builder.AddComponentParameter(sequence + 3, "Searchable", true);
        builder.CloseComponent();
    }
}
