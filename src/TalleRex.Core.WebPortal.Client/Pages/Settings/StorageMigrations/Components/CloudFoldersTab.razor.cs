/*
 * A Blazor component, with its render tree built by hand, for moving cloud folders to another
 * storage space. It lets the user pick an organization, a destination cloud service and a
 * destination storage space, then shows a paged, selectable table of migration folders with three
 * action buttons. Startup loads the three dropdown lists one after another, and each load sets the
 * shared `_filter` to its first item. That filter drives both the table query and the action
 * calls. The table reference captured during rendering supplies the selected rows and the reloads,
 * and the loading flags switch each button into its busy state.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.StorageMigrations.Components;

public class CloudFoldersTab : ComponentBase
{
    [Inject]
    protected IJSRuntime Js { get; set; } = null!;

    [Inject]
    protected NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    protected IStorageSpaceMigrationsController StorageSpaceMigrationsController { get; set; } = null!;

    /// <summary>
    /// Becomes true only after all three dropdown loads finish. Until then BuildRenderTree shows a
    /// spinner in place of the table.
    /// </summary>
    private bool _isLoadedDropdownsData;
    private bool _isFolderStructureCreateLoading;
    private bool _isNewSpaceSwitchLoading;
    private bool _isRootWebDavSwitchLoading;
    /// <summary>
    /// The service id whose spaces are currently held in `_destinationSpaces`. OnDropdownChanged
    /// compares it with the selected service to decide whether to fetch spaces again.
    /// </summary>
    private int _loadedSpacesServiceId;

    /// <summary>
    /// These are filled by the Load methods and passed as the item lists of the three dropdowns.
    /// </summary>
    private DropdownItem<int>[] _organizations = null!;
    private DropdownItem<int>[] _cloudServices = null!;
    private DropdownItem<int>[] _destinationSpaces = null!;

    private SimpleTable<StorageSpaceMigrationFolderUi> _table = null!;

    /// <summary>
    /// The one mutable selection state of the component. Dropdown setters write into it,
    /// LoadFolders sends it with each page request, and the action methods read its ids.
    /// </summary>
    private readonly StorageSpaceCloudFoldersTableFilter _filter = new StorageSpaceCloudFoldersTableFilter();

    protected override async Task OnInitializedAsync()
    {
        // The order matters because LoadStorageSpaces reads `_filter.DestinationServiceId`, which
        // LoadCloudServices sets. Swapping the two would fetch spaces for a stale service id.
        await LoadOrganizations();
        await LoadCloudServices();
        await LoadStorageSpaces();

        _isLoadedDropdownsData = true;
    }

    private async Task LoadOrganizations()
    {
        var organizations = await StorageSpaceMigrationsController.GetOrganizations();

        _organizations = organizations
            .Select(x => new DropdownItem<int>(x.Id, x.OrganizationId ?? string.Empty))
            .ToArray();

        // An empty list leaves the organization id at 0 rather than throwing.
        _filter.OrganizationId = organizations.FirstOrDefault()?.Id ?? 0;
    }

    private async Task LoadCloudServices()
    {
        var services = await StorageSpaceMigrationsController.GetRawServicesByGroupName();

        _cloudServices = services
            .Select(x => new DropdownItem<int>(x.ServiceId, x.FullServiceName ?? string.Empty))
            .ToArray();

        _filter.DestinationServiceId = services.FirstOrDefault()?.ServiceId ?? 0;
    }

    private async Task LoadStorageSpaces()
    {
        // Spaces are loaded for the selected service. Picking another service later calls this
        // method again from OnDropdownChanged.
        _loadedSpacesServiceId = _filter.DestinationServiceId;
        var storageSpaces = await StorageSpaceMigrationsController.GetStorageSpacesCloudFolders(_loadedSpacesServiceId);

        _destinationSpaces = storageSpaces
            .Select(x => new DropdownItem<int>(x.Id, x.Name ?? string.Empty))
            .ToArray();

        // Resets the selected space to the first space of the newly loaded service, so a space id
        // from the previous service is not kept. With no spaces it becomes 0.
        _filter.DestinationSpaceId = storageSpaces.FirstOrDefault()?.Id ?? 0;
    }

    private async Task OnDropdownChanged()
    {
        // Only a change of service refetches the space list. Changing the organization or the
        // space alone skips straight to the table reload.
        if (_filter.DestinationServiceId != _loadedSpacesServiceId)
        {
            await LoadStorageSpaces();
        }

        // Reloads the table so its rows reflect the updated filter.
        await _table.Reload(true);
    }

    private async Task<SimpleTablePagedData<StorageSpaceMigrationFolderUi>> LoadFolders(SimpleTablePagedFilter filter)
    {
        // `ToDto` combines the table's own paging, sorting and filter values with the component's
        // `_filter`. `ForSimpleTable` adapts the response to the table's paged shape.
        var result = await StorageSpaceMigrationsController
            .GetMigrationFolders(filter.ToDto(_filter))
            .ForSimpleTable();

        if (result is null)
        {
            throw new Exception("Migration folders are empty.");
        }

        foreach (var item in result.Data)
        {
            // Turns the numeric step count into display text. The values 0, 1, 2 and 10 have their
            // own keys, and any other value falls to OnDestinationServiceAndSpace. For example,
            // StepsDone 2 with StorageSpaceName "S1" yields the OnOtherStorageSpace text followed
            // by " (S1)". With an empty name the suffix is omitted.
            item.StepsDoneText = item.StepsDone switch
            {
                0 => LocalizationHelper.Localize(this, "OnOtherCloudServiceAndStorageSpace"),
                1 => LocalizationHelper.Localize(this, "OnOtherCloudService"),
                2 => string.IsNullOrEmpty(item.StorageSpaceName)
                    ? LocalizationHelper.Localize(this, "OnOtherStorageSpace")
                    : LocalizationHelper.Localize(this, "OnOtherStorageSpace") + " (" + item.StorageSpaceName + ")",
                10 => LocalizationHelper.Localize(this, "FolderStructuresAreCreated"),
                _ => LocalizationHelper.Localize(this, "OnDestinationServiceAndSpace")
            };
        }

        return result;
    }

    /// <summary>
    /// Step 1 runs on the rows currently selected in the table and the chosen destination service
    /// and space. The flag is set before the call and cleared in `finally`, so the button leaves
    /// its loading state on both success and failure. Exceptions become an error toast and are not
    /// rethrown.
    /// </summary>
    private async Task CreateFolderStructure()
    {
        try
        {
            _isFolderStructureCreateLoading = true;

            var folderIds = _table.Selected.Select(x => x.Id).ToArray();

            await StorageSpaceMigrationsController.CreateFolderStructure(folderIds, _filter.DestinationServiceId, _filter.DestinationSpaceId);

            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "Step1FolderStructureCreated"), timeout: 5000);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize(this, "Step1FolderStructureError"), timeoutMs: 5000);
        }
        finally
        {
            _isFolderStructureCreateLoading = false;
        }
    }

    /// <summary>
    /// Step 2 follows the same pattern as CreateFolderStructure: selected folder ids, destination
    /// ids, a toast on each outcome, and a flag reset in `finally`.
    /// </summary>
    private async Task SwitchOnNewSpace()
    {
        try
        {
            _isNewSpaceSwitchLoading = true;

            var folderIds = _table.Selected.Select(x => x.Id).ToArray();

            await StorageSpaceMigrationsController.SwitchOnNewSpace(folderIds, _filter.DestinationServiceId, _filter.DestinationSpaceId);

            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "Step2FoldersRelinked"), timeout: 5000);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize(this, "Step2FoldersRelinkError"), timeoutMs: 5000);
        }
        finally
        {
            _isNewSpaceSwitchLoading = false;
        }
    }

    /// <summary>
    /// Unlike the two step actions, this ignores the table selection. It works on the selected
    /// organization together with the destination service and space.
    /// </summary>
    private async Task SwitchRootWebDavFolder()
    {
        try
        {
            _isRootWebDavSwitchLoading = true;

            await StorageSpaceMigrationsController.SwitchRootWebDavFolderToSpace(_filter.OrganizationId, _filter.DestinationServiceId, _filter.DestinationSpaceId);

            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "SwitchRootWebDavFolderSuccess"), timeout: 5000);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize(this, "SwitchRootWebDavFolderError"), timeoutMs: 5000);
        }
        finally
        {
            _isRootWebDavSwitchLoading = false;
        }
    }

    /// <summary>
    /// Builds the enterprise storage folder settings URL from the row's package id and the selected
    /// organization id, passing the folder name as the folder id query parameter.
    /// </summary>
    private void GoToEnterpriseStorageFolder(string folderName, int packageId)
    {
        var url = UrlInfo.BuildUrl(
            Control.SpaceExchangeServer_EnterpriseStorageFolderSettings,
            packageId: packageId, orgItemId: _filter.OrganizationId,
            queryParams: new QueryParams
            {
                { QueryParam.SpaceExchangeServer_EnterprisestorageFolderSettings_FolderId, folderName }
            }
        );

        NavigationManager.NavigateTo(url);
    }

    /// <summary>
    /// Sequence numbers are fixed literals so the diffing can match frames between renders. The
    /// dropdowns and the message box render even before loading finishes, and only the table waits.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Each setter lambda writes the picked key back into `_filter`, which keeps the filter in
        // step with the UI.
        BuildDropdownEditor(builder, 0, "Organization", _organizations, _filter.OrganizationId, value => _filter.OrganizationId = value);
        builder.AddMarkupContent(1, "\r\n\r\n");
        BuildDropdownEditor(builder, 2, "CloudService", _cloudServices, _filter.DestinationServiceId, value => _filter.DestinationServiceId = value);
        builder.AddMarkupContent(3, "\r\n\r\n");
        BuildDropdownEditor(builder, 4, "MigrationDestinationSpace", _destinationSpaces, _filter.DestinationSpaceId, value => _filter.DestinationSpaceId = value);
        builder.AddMarkupContent(5, "\r\n\r\n");

        builder.OpenComponent<MessageBox>(6);
        builder.AddComponentParameter(7, "Visible", true);
        builder.AddComponentParameter(8, "DefaultMessages", new[]
        {
            new MessageBoxMessage { Message = LocalizationHelper.Localize(this, "AlertText"), IsHtml = true }
        });
        builder.CloseComponent();

        // The early return means the table component, and so the `_table` reference, exists only
        // after the dropdown data has loaded.
        if (!_isLoadedDropdownsData)
        {
            builder.OpenComponent<Spinner>(9);
            builder.CloseComponent();
            return;
        }

        builder.OpenComponent<SimpleTable<StorageSpaceMigrationFolderUi>>(10);
        builder.AddComponentParameter(11, "Selectable", true);
        builder.AddComponentParameter(12, "Title", LocalizationHelper.Localize(this, "TableTitle"));
        builder.AddComponentParameter(13, "IconClass", IconsHelper.Class(Control.StorageSpaceVolumes_Index.Icon));
        // The table calls LoadFolders whenever it needs a page, for example on first display, on
        // paging or sorting, and on Reload.
        builder.AddComponentParameter(14, "PagedData", new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<StorageSpaceMigrationFolderUi>>>(LoadFolders));
        builder.AddComponentParameter(15, "FilterValueFormat", "{0}");
        // The action bar holds two groups: the selection-based step buttons on the left and the
        // organization-wide root WebDAV button on the right.
        builder.AddAttribute(16, "ActionsBar", (RenderFragment)(actions =>
        {
            actions.OpenElement(17, "div");
            actions.AddAttribute(18, "class", "d-flex flex-wrap justify-content-between");

            actions.OpenElement(19, "div");
            actions.AddAttribute(20, "class", "d-flex flex-wrap");
            BuildActionButton(actions, 21, _isFolderStructureCreateLoading, CreateFolderStructure, "CreateFolderStructure");
            BuildActionButton(actions, 22, _isNewSpaceSwitchLoading, SwitchOnNewSpace, "SwitchOnNewSpace");
            actions.CloseElement();

            actions.OpenElement(23, "div");
            actions.AddAttribute(24, "class", "d-flex flex-wrap align-items-end");
            BuildActionButton(actions, 25, _isRootWebDavSwitchLoading, SwitchRootWebDavFolder, "SwitchRootWebDavFolder");
            actions.CloseElement();

            actions.CloseElement();
        }));
        builder.AddAttribute(26, "Columns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<SimpleColumn<StorageSpaceMigrationFolderUi>>(27);
            columns.AddComponentParameter(28, "Field", (Expression<Func<StorageSpaceMigrationFolderUi, object>>)(x => x.Name));
            columns.AddComponentParameter(29, "Sortable", true);
            columns.AddComponentParameter(30, "Filterable", true);
            columns.AddComponentParameter(31, "Width", (int?)240);
            // Each Name cell is a link button. Its click closure captures that row's folder name
            // and package id for navigation.
            columns.AddComponentParameter(32, "ChildContent", (RenderFragment<StorageSpaceMigrationFolderUi>)(folder => cell =>
            {
                cell.OpenComponent<LinkButton>(33);
                cell.AddComponentParameter(34, "OnClick", EventCallback.Factory.Create(this, () => GoToEnterpriseStorageFolder(folder.Name, folder.PackageId)));
                cell.AddAttribute(35, "ChildContent", (RenderFragment)(text => text.AddContent(36, folder.Name)));
                cell.CloseComponent();
            }));
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<StorageSpaceMigrationFolderUi>>(37);
            columns.AddComponentParameter(38, "Field", (Expression<Func<StorageSpaceMigrationFolderUi, object>>)(x => x.UncPath));
            columns.AddComponentParameter(39, "Sortable", true);
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<StorageSpaceMigrationFolderUi>>(40);
            columns.AddComponentParameter(41, "Field", (Expression<Func<StorageSpaceMigrationFolderUi, object>>)(x => x.StepsDoneText));
            columns.AddComponentParameter(42, "Width", (int?)240);
            columns.CloseComponent();
        }));
        // Assigns `_table` once the table is rendered. OnDropdownChanged, CreateFolderStructure
        // and SwitchOnNewSpace read it, for Reload and for Selected.
        builder.AddComponentReferenceCapture(43, reference => _table = (SimpleTable<StorageSpaceMigrationFolderUi>)reference);
        builder.CloseComponent();
    }

    /// <summary>
    /// Wraps a labelled dropdown in its own region, so the inner sequence numbers 0 to 8 cannot
    /// clash between the three calls that share this code. Two callbacks are wired:
    /// SelectedKeyChanged stores the key through `setSelectedKey`, and OnItemSelected runs
    /// OnDropdownChanged to refresh spaces and the table.
    /// </summary>
    private void BuildDropdownEditor(RenderTreeBuilder builder, int sequence, string labelKey, DropdownItem<int>[] items, int selectedKey, Action<int> setSelectedKey)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<EditorWithLabel>(0);
        builder.AddComponentParameter(1, "Label", LocalizationHelper.Localize(this, labelKey));
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenComponent<Dropdown<int>>(3);
            content.AddComponentParameter(4, "Class", "d-block");
            content.AddComponentParameter(5, "Items", (IEnumerable<DropdownItem<int>>)items);
            content.AddComponentParameter(6, "OnItemSelected", EventCallback.Factory.Create<DropdownItem<int>>(this, OnDropdownChanged));
            content.AddComponentParameter(7, "SelectedKey", selectedKey);
            content.AddComponentParameter(8, "SelectedKeyChanged", EventCallback.Factory.Create<int>(this, setSelectedKey));
            content.CloseComponent();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Uses the same region approach as BuildDropdownEditor. `isLoading` is read at render time, so
    /// the busy state appears when the component re-renders after the flag is set.
    /// </summary>
    private void BuildActionButton(RenderTreeBuilder builder, int sequence, bool isLoading, Func<Task> onClick, string textKey)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<LinkButton>(0);
        builder.AddComponentParameter(1, "Style", "min-width: 215px");
        builder.AddComponentParameter(2, "IsLoading", isLoading);
        builder.AddComponentParameter(3, "OnClick", EventCallback.Factory.Create(this, onClick));
        builder.AddComponentParameter(4, "Class", "btn btn-md btn-primary waves-effect waves-themed mr-1 mb-1");
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(6, LocalizationHelper.Localize(this, textKey))));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
