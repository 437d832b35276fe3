/*
 * Edits a list of availability set names that the parent binds through Model and ModelChanged. The
 * names appear in a table, each with a delete link. Outside summary mode, two buttons open a modal
 * in which a new name is typed or an existing one is picked from the names loaded for PackageId.
 * Add and Delete each build a new array, raise ModelChanged and then reload the table. The table
 * reads its rows through LoadData, which returns whatever Model holds at that moment.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Shared.Helpers;
using static TalleRex.Core.WebPortal.Components.Helpers.JsHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components;

public class AvailabilitySets : ComponentBase
{
    /// <summary>
    /// Dropdown options built from the names the controller returns for the package; this stays
    /// null in summary mode, and the "add existing" button is shown only when it has items.
    /// </summary>
    private DropdownItem<string>[]? _availabilitySets;
    private ModalDialog? _modal;
    /// <summary>
    /// Set by whichever button opened the modal: true renders the dropdown, false the free-text
    /// input.
    /// </summary>
    private bool _useExisting;
    /// <summary>
    /// The name being entered or picked in the modal; OpenModal clears it, so Add changes nothing
    /// unless the user supplied a value.
    /// </summary>
    private string? _availabilitySet;
    /// <summary>
    /// Assigned by the reference capture during rendering; Add and Delete call Reload on it, so
    /// they rely on the table having rendered once.
    /// </summary>
    private SimpleTable<string> _table = default!;

    [Inject]
    public IJSRuntime Js { get; set; } = default!;

    [Inject]
    public IVirtualMachinesController VirtualMachinesController { get; set; } = default!;

    [Parameter, EditorRequired]
    public int PackageId { get; set; }

    [Parameter]
    public string[]? Model { get; set; }

    [Parameter]
    public EventCallback<string[]> ModelChanged { get; set; }

    [Parameter]
    public bool IsSummaryMode { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // Summary mode renders no add controls, so the controller is not called and no options are
        // built.
        if (!IsSummaryMode)
        {
            var availabilitySets = await VirtualMachinesController.GetAvailabilitySets(PackageId);

            // The same name is passed as both constructor arguments of each dropdown item.
            _availabilitySets = availabilitySets.Select(x => new DropdownItem<string>(x, x)).ToArray();
        }
    }

    /// <summary>
    /// Data source handed to the table; it wraps the current Model in a completed task, so each
    /// reload shows the latest array, or null if no Model was given.
    /// </summary>
    private async Task<string[]?> LoadData()
    {
        return await Task.FromResult(Model);
    }

    private async Task OpenModal(bool useExisting = false)
    {
        _availabilitySet = null;

        _useExisting = useExisting;

        // _modal exists only outside summary mode, which is also the only mode that renders the
        // buttons that call this.
        await _modal!.OpenDialog();
    }

    private async Task Add()
    {
        if (_availabilitySet != null)
        {
            // A null Model counts as empty, and a new array replaces the old one; for example,
            // ["A"] plus "B" gives ["A","B"], and a name already listed is appended again.
            Model = [.. (Model ?? []), _availabilitySet];

            // The parent receives the new array before the table reloads.
            await ModelChanged.InvokeAsync(Model);

            await _table.Reload(true);
        }
    }

    private async Task Delete(string context)
    {
        // The list changes only when the user accepts the browser confirmation.
        var confirmed = await Js.Confirm(LocalizationHelper.Localize<AvailabilitySets>(this, "ConfirmDeleteAvailability"));

        if (confirmed)
        {
            // Every entry equal to the clicked name is removed, so ["A","B","A"] minus "A" gives
            // ["B"]; a null Model stays null.
            Model = Model?.Where(x => string.Compare(x, context, StringComparison.InvariantCulture) != 0).ToArray();

            await ModelChanged.InvokeAsync(Model);

            await _table.Reload(true);
        }
    }

    /// <summary>
    /// The tree is built by hand, and each sequence number is a fixed literal so the renderer can
    /// match frames across renders.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<string>>(0);
        builder.AddComponentParameter(1, "ShowInPanel", false);
        builder.AddComponentParameter(2, "ShowPager", false);
        builder.AddComponentParameter(3, "ShowColumnVisibility", false);
        builder.AddComponentParameter(4, "ShowPageSize", false);
        // Passed as a delegate so the table pulls fresh rows from LoadData on every reload.
        builder.AddComponentParameter(5, "Data", new Func<Task<string[]?>>(LoadData));
        builder.AddAttribute(6, "ActionsBar", (RenderFragment)(actionsBuilder =>
        {
            if (!IsSummaryMode)
            {
                actionsBuilder.OpenComponent<Button>(7);
                actionsBuilder.AddComponentParameter(8, "Style", ButtonStyle.Primary);
                actionsBuilder.AddComponentParameter(9, "OnClick", EventCallback.Factory.Create(this, () => OpenModal(false)));
                actionsBuilder.AddAttribute(10, "ChildContent", (RenderFragment)(contentBuilder =>
                    contentBuilder.AddContent(11, LocalizationHelper.Localize<AvailabilitySets>(this, "CreateNew"))));
                actionsBuilder.CloseComponent();

                actionsBuilder.OpenComponent<Button>(13);
                actionsBuilder.AddComponentParameter(14, "Style", ButtonStyle.Primary);
                actionsBuilder.AddComponentParameter(15, "OnClick", EventCallback.Factory.Create(this, () => OpenModal(true)));
                actionsBuilder.AddComponentParameter(16, "Visible", _availabilitySets?.Any() ?? false);
                actionsBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(contentBuilder =>
                    contentBuilder.AddContent(18, LocalizationHelper.Localize<AvailabilitySets>(this, "AddExisting"))));
                actionsBuilder.CloseComponent();
            }
        }));
        builder.AddAttribute(19, "Columns", (RenderFragment)(columnsBuilder =>
        {
            columnsBuilder.OpenComponent<SimpleColumn<string>>(20);
            // No field is bound; each cell renders from ChildContent, with the row string as its
            // context.
            columnsBuilder.AddComponentParameter(21, "Field", null);
            columnsBuilder.AddComponentParameter(22, "Title", LocalizationHelper.Localize<AvailabilitySets>(this, "AvailabilitySet"));
            columnsBuilder.AddAttribute(23, "ChildContent", (RenderFragment<string>)(context => cellBuilder =>
                cellBuilder.AddContent(24, context)));
            columnsBuilder.CloseComponent();

            columnsBuilder.OpenComponent<SimpleColumn<string>>(25);
            columnsBuilder.AddComponentParameter(26, "Field", null);
            columnsBuilder.AddAttribute(27, "ChildContent", (RenderFragment<string>)(context => cellBuilder =>
            {
                cellBuilder.OpenComponent<LinkButton>(28);
                cellBuilder.AddComponentParameter(29, "IconClass", "fas fa-trash-alt");
                // Each delete link captures the name of its own row.
                cellBuilder.AddComponentParameter(30, "OnClick", EventCallback.Factory.Create(this, () => Delete(context)));
                cellBuilder.CloseComponent();
            }));
            columnsBuilder.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(31, value => _table = (SimpleTable<string>)value);
        builder.CloseComponent();

        // The modal is rendered only where the add buttons exist, and both buttons share this one
        // dialog.
        if (!IsSummaryMode)
        {
            builder.OpenComponent<ModalDialog>(32);
            // Add runs on OK for both modes, and the title stays the same whether typing or
            // picking.
            builder.AddComponentParameter(33, "OnOkButtonClick", EventCallback.Factory.Create(this, Add));
            builder.AddComponentParameter(34, "Title", LocalizationHelper.Localize<AvailabilitySets>(this, "CreateNewAvailabilitySet"));
            builder.AddComponentParameter(35, "OkButtonCaption", LocalizationHelper.Localize<AvailabilitySets>(this, "OkButtonCaption"));
            builder.AddAttribute(36, "ChildContent", (RenderFragment)(modalBuilder =>
            {
                modalBuilder.OpenComponent<EditorWithLabel>(37);
                modalBuilder.AddComponentParameter(38, "Label", LocalizationHelper.Localize<AvailabilitySets>(this, "AvailabilitySet"));
                modalBuilder.AddAttribute(39, "ChildContent", (RenderFragment)(editorBuilder =>
                {
                    if (_useExisting)
                    {
                        editorBuilder.OpenComponent<Dropdown<string>>(40);
                        editorBuilder.AddComponentParameter(41, "Items", (IEnumerable<DropdownItem<string>>?)_availabilitySets);
                        editorBuilder.AddComponentParameter(42, "SelectedKey", _availabilitySet);
                        editorBuilder.AddComponentParameter(43, "SelectedKeyChanged", EventCallback.Factory.Create<string>(this, (string value) => _availabilitySet = value));
                        editorBuilder.CloseComponent();
                        // Returning here keeps the text input from rendering alongside the
                        // dropdown.
                        return;
                    }

                    editorBuilder.OpenComponent<TextInput<string>>(44);
                    editorBuilder.AddComponentParameter(45, "Value", _availabilitySet);
                    editorBuilder.AddComponentParameter(46, "ValueChanged", EventCallback.Factory.Create<string>(this, (string value) => _availabilitySet = value));
                    editorBuilder.CloseComponent();
                }));
                modalBuilder.CloseComponent();
            }));
            builder.AddComponentReferenceCapture(47, value => _modal = (ModalDialog)value);
            builder.CloseComponent();
        }
    }
}
