/*
 * Renders a trigger button and a modal dialog for importing Office 365 security groups into an
 * organization. Both appear only when the organization's O365 settings carry a tenant id. On
 * initialization the component loads those settings and reports whether import is available to the
 * parent through OnAvailabilityResolved. Opening the dialog, from the trigger button or from a
 * parent calling StartDialogAsync, loads locations into a dropdown, stores the organization id in
 * _orgItemId and resets the table, whose Data delegate fetches importable groups for that id. The
 * Import button collects the selected rows, hands the import call to BackgroundActions and then
 * raises OnImportFinished.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using System.Globalization;
using System.Linq.Expressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.Groups;

public class O365SecurityGroupsImport : ComponentBase
{
    /// <summary>
    /// Filled by reference capture when the dialog renders; it is null until the first render with
    /// import enabled, so StartDialogAsync and the Cancel button rely on that render having
    /// happened.
    /// </summary>
    private ModalDialog? _modalDialog;

    /// <summary>
    /// Starts empty so the dropdown can render before StartDialogAsync has loaded any locations.
    /// </summary>
    private DropdownSelectorItem<int>[] _locations = Array.Empty<DropdownSelectorItem<int>>();
    /// <summary>
    /// Location id passed to the import call; StartDialogAsync sets it to the first location's key,
    /// or to 0 when there are no locations.
    /// </summary>
    private int _selectedLocationId;
    /// <summary>
    /// True while ImportSecurityGroups runs; it disables Cancel and Import and drives the Import
    /// button's loading state.
    /// </summary>
    private bool _isImporting;

    private SimpleTable<OrganizationSecurityGroupUi>? _table;

    private bool _isImportEnabled;
    private bool _importButtonDisabled;
    private OrganizationO365SettingsUi? _settings;
    /// <summary>
    /// Organization id stored by StartDialogAsync; the table's Data delegate and the import read
    /// this value, not OrgItemId, so they follow whichever id the dialog was last opened with.
    /// </summary>
    private int _orgItemId;

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public EventCallback OnImportFinished { get; set; }

    [Parameter]
    public EventCallback<bool> OnAvailabilityResolved { get; set; }

    /// <summary>
    /// When false, only the dialog is rendered, so it can be opened only through StartDialogAsync.
    /// </summary>
    [Parameter]
    public bool RenderTrigger { get; set; } = true;

    [CascadingParameter]
    public BackgroundActions BackgroundActions { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private IO365SecurityGroupImportController O365SecurityGroupImportProxy { get; set; } = null!;

    [Inject]
    private IOrganizationSharedController OrganizationSharedProxy { get; set; } = null!;

    [Inject]
    private IStringLocalizer<O365SecurityGroupsImport> L { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        // Import is available only when the settings have a tenant id; until this completes,
        // _isImportEnabled stays false and nothing renders.
        _settings = await OrganizationSharedProxy.GetOrganizationO365Settings(OrgItemId);
        _isImportEnabled = _settings.TenantId.HasValue;

        // Invoked only when a handler is bound, so the component also works without a listener.
        if (OnAvailabilityResolved.HasDelegate)
        {
            await OnAvailabilityResolved.InvokeAsync(_isImportEnabled);
        }

        await base.OnInitializedAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // While import is disabled nothing is rendered, so _modalDialog and _table stay null in
        // that state.
        if (_isImportEnabled)
        {
            if (RenderTrigger)
            {
                builder.OpenComponent<Button>(0);
                builder.AddComponentParameter(1, "Style", ButtonStyle.Solid);
                builder.AddComponentParameter(2, "IconClass", "brilalin-download-arrow");
                builder.AddComponentParameter(3, "Disabled", _importButtonDisabled);
                builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create(this, ImportAadGroups));
                builder.AddComponentParameter(5, "title", L["Import from Entra ID"]);
                builder.AddAttribute(6, "ChildContent", (RenderFragment)(childBuilder =>
                {
                    childBuilder.AddContent(7, (string)L["ImportAADSecurityGroups"]);
                }));
                builder.CloseComponent();
            }

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "vw-dialog vw-dialog--table-bleed");
            builder.OpenComponent<ModalDialog>(10);
            builder.AddComponentParameter(11, "Title", (string)L["ImportAADSecurityGroups"]);
            builder.AddComponentParameter(12, "ShowMessageBox", true);
            builder.AddComponentParameter(13, "ShowOkButton", false);
            builder.AddComponentParameter(14, "ShowCancelButton", false);
            builder.AddComponentParameter(15, "ShowCloseButton", true);
            builder.AddComponentParameter(16, "CloseOnOk", false);
            builder.AddComponentParameter(17, "Scrollable", true);
            builder.AddComponentParameter(18, "Width", "800px");
            builder.AddAttribute(19, "ChildContent", (RenderFragment)(dialogBuilder =>
            {
                dialogBuilder.OpenElement(20, "div");
                dialogBuilder.AddAttribute(21, "class", "vw-dialog-sections");
                dialogBuilder.OpenElement(22, "div");
                dialogBuilder.AddAttribute(23, "class", "vw-dialog-section");
                dialogBuilder.OpenComponent<EditorWithLabel>(24);
                dialogBuilder.AddComponentParameter(25, "Label", (string)L["Location"]);
                dialogBuilder.AddAttribute(26, "ChildContent", (RenderFragment)(editorBuilder =>
                {
                    editorBuilder.OpenComponent<DropdownSelector<int>>(27);
                    // The dropdown reads _locations on each render, so the new array assigned in
                    // StartDialogAsync shows up on the next render.
                    editorBuilder.AddComponentParameter(28, "Items", (IReadOnlyList<DropdownSelectorItem<int>>)_locations);
                    editorBuilder.AddComponentParameter(29, "Class", "styled-as-input");
                    editorBuilder.AddComponentParameter(30, "SelectedValue", _selectedLocationId);
                    // Writes the chosen location back into _selectedLocationId, which
                    // ImportSecurityGroups passes to the import.
                    editorBuilder.AddComponentParameter(31, "SelectedValueChanged",
                        EventCallback.Factory.Create<int>(this, value => _selectedLocationId = value));
                    editorBuilder.CloseComponent();
                }));
                dialogBuilder.CloseComponent();
                dialogBuilder.CloseElement();
                dialogBuilder.AddMarkupContent(32, "\r\n                ");
                dialogBuilder.OpenComponent<SimpleTable<OrganizationSecurityGroupUi>>(33);
                dialogBuilder.AddComponentParameter(34, "ShowInPanel", false);
                dialogBuilder.AddComponentParameter(35, "DefaultPageSize", (SimpleTablePageSize?)SimpleTablePageSize.Size10);
                dialogBuilder.AddComponentParameter(36, "Selectable", true);
                dialogBuilder.AddComponentParameter(37, "ShowColumnVisibility", false);
                // The lambda reads _orgItemId when the table calls it, so the rows follow the id
                // stored by the latest StartDialogAsync call.
                dialogBuilder.AddComponentParameter(38, "Data",
                    new Func<Task<OrganizationSecurityGroupUi[]>>(() => GetGroupsForImport(_orgItemId)));
                dialogBuilder.AddAttribute(39, "Columns", (RenderFragment)(columnsBuilder =>
                {
                    columnsBuilder.OpenComponent<SimpleColumn<OrganizationSecurityGroupUi>>(40);
                    columnsBuilder.AddComponentParameter(41, "For",
                        (Expression<Func<OrganizationSecurityGroupUi, object>>)(x => x.DisplayName));
                    columnsBuilder.AddComponentParameter(42, "Sortable", true);
                    columnsBuilder.AddComponentParameter(43, "Searchable", true);
                    columnsBuilder.CloseComponent();
                }));
                // Keeps the table so ImportSecurityGroups can read its Selected rows and
                // StartDialogAsync can reset it.
                dialogBuilder.AddComponentReferenceCapture(44, value => _table = (SimpleTable<OrganizationSecurityGroupUi>)value);
                dialogBuilder.CloseComponent();
                dialogBuilder.CloseElement();
                dialogBuilder.AddMarkupContent(45, "\r\n            ");
                dialogBuilder.OpenElement(46, "div");
                dialogBuilder.AddAttribute(47, "class", "vw-dialog-buttons");
                dialogBuilder.OpenComponent<Button>(48);
                dialogBuilder.AddComponentParameter(49, "Style", ButtonStyle.Secondary);
                // Closes the dialog without importing; disabled while an import is in progress.
                dialogBuilder.AddComponentParameter(50, "OnClick", EventCallback.Factory.Create(this, () => _modalDialog!.Close()));
                dialogBuilder.AddComponentParameter(51, "Disabled", _isImporting);
                dialogBuilder.AddAttribute(52, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(53, (string)L["Cancel"]);
                }));
                dialogBuilder.CloseComponent();
                dialogBuilder.AddMarkupContent(54, "\r\n                ");
                dialogBuilder.OpenComponent<Button>(55);
                dialogBuilder.AddComponentParameter(56, "Style", ButtonStyle.Primary);
                dialogBuilder.AddComponentParameter(57, "OnClick", EventCallback.Factory.Create(this, ImportSecurityGroups));
                dialogBuilder.AddComponentParameter(58, "IsLoading", _isImporting);
                dialogBuilder.AddComponentParameter(59, "Disabled", _isImporting);
                dialogBuilder.AddAttribute(60, "ChildContent", (RenderFragment)(buttonBuilder =>
                {
                    buttonBuilder.AddContent(61, (string)L["Import"]);
                }));
                dialogBuilder.CloseComponent();
                dialogBuilder.CloseElement();
            }));
            // Keeps the dialog so StartDialogAsync, Cancel and ImportSecurityGroups can open and
            // close it.
            builder.AddComponentReferenceCapture(62, value => _modalDialog = (ModalDialog)value);
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Opens the dialog before loading locations, so the dialog can appear while the list is still
    /// loading. The orgItemId argument feeds the location query, the table and the import.
    /// </summary>
    public async Task StartDialogAsync(int orgItemId)
    {
        // Needs a prior render with import enabled, because the dialog reference comes from that
        // render.
        await _modalDialog!.OpenDialog();
        var locations = await OrganizationSharedProxy.GetOrganizationLocationsFromDb(orgItemId);

        // A null result leaves _locations as it was, which is empty on the first opening.
        if (locations is not null)
        {
            // Null location names become empty labels in the dropdown.
            _locations = locations.Select(l => new DropdownSelectorItem<int>(l.Id, l.LocationName ?? string.Empty)).ToArray();
        }
        // Example: locations with ids 7 and 9 preselect 7, and an empty list gives 0.
        _selectedLocationId = _locations.Length > 0 ? _locations[0].Key : 0;
        _orgItemId = orgItemId;
        // Runs after _orgItemId is stored, so the table's Data delegate reads the new id.
        await _table!.Reset();
    }

    private async Task ImportAadGroups()
    {
        await StartDialogAsync(OrgItemId);
    }

    private async Task ImportSecurityGroups()
    {
        // Both flags are cleared in the finally block, whichever path the method leaves by.
        _isImporting = true;
        _importButtonDisabled = true;
        try
        {
            // Only AccountName and DisplayName of each selected row are carried into the
            // ExchangeAccountUi objects sent to the import.
            var accounts = _table!.Selected.Select(a => new ExchangeAccountUi
            {
                AccountName = a.AccountName,
                DisplayName = a.DisplayName
            }).ToArray();

            // With nothing selected, an error toast is shown and the dialog stays open for another
            // choice.
            if (!accounts.Any())
            {
                await JsHelper.ToastError(Js, L["NoOneGroupSelected"]);
                return;
            }

            // The dialog closes before the organization lookup and the BackgroundActions run,
            // which take place outside it.
            await _modalDialog!.Close();

            var org = await OrganizationSharedProxy.GetOrganization(_orgItemId);
            // Localized format strings are filled with the organization name to give
            // BackgroundActions its confirmation, success and error texts.
            string confirmQuestion = string.Format(CultureInfo.InvariantCulture, L["StartImportGroups"], org.Name);
            string errorText = string.Format(CultureInfo.InvariantCulture, L["ImportGroupsErrorPrefix"], org.Name, 0);
            string successText = string.Format(CultureInfo.InvariantCulture, L["ImportGroupsSuccessResult"], org.Name, 0);

            // The import is passed as a delegate together with the three texts, and
            // OnImportFinished is raised after RunActionAsync returns.
            await BackgroundActions.RunActionAsync(
                async () => await O365SecurityGroupImportProxy.ImportO365Groups(_orgItemId,accounts, _selectedLocationId),
                confirmQuestion, successText, errorText);
            if (OnImportFinished.HasDelegate)
            {
                await OnImportFinished.InvokeAsync();
            }
            return;
        }
        catch (Exception exc)
        {
            // Any failure in the steps above, including the organization lookup, is shown as an
            // error toast.
            await ErrorHelper.ToastError(Js, exc);
        }
        finally
        {
            _importButtonDisabled = false;
            _isImporting = false;
        }

        // Reached only after an exception was caught, to rerender with the flags reset.
        StateHasChanged();
    }

    /// <summary>
    /// Data source for the table; it takes the id the Data delegate passes in.
    /// </summary>
    private async Task<OrganizationSecurityGroupUi[]> GetGroupsForImport(int orgItemId)
    {
        return await O365SecurityGroupImportProxy.GetO365GroupsForImport(orgItemId);
    }
}
