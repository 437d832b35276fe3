/*
 * Code-behind for a Blazor page that creates a storage space or edits an existing one. When the Id
 * parameter is positive, it loads the record and shows its quota in GB. It then fills the service
 * dropdown, the storage-path tree and the level dropdown, in that order, because the tree is built
 * for the selected service. Folder nodes fetch their children only when expanded. Saving validates
 * the form, copies the dropdown choices and quota back into the record and, for new records,
 * builds the path from the chosen volume.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations;
using Organization = TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Dto.StorageSpace;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.StorageSpaces.Components;

public partial class StorageSpace
{
    [Inject]
    protected IJSRuntime Js { get; set; }

    [Inject]
    protected IconsService Icons { get; set; }

    [Inject]
    protected NavigationManager NavigationManager { get; set; }

    [Inject]
    protected IStorageSpacesController StorageSpacesController { get; set; }
        
    [Inject]
    protected IStorageSpaceLevelsController StorageSpaceLevelsController { get; set; }
        
    [Inject]
    protected IStorageSpaceVolumesController StorageSpaceVolumesController { get; set; }

    [Parameter]
    public int Id { get; set; }

    /// <summary>
    /// Add mode starts from this default, so Path is never null before a tree node is chosen.
    /// </summary>
    private StorageSpaceUi _storageSpace = new() { Path = string.Empty, FsrmQuotaType = Organization.FolderQuotaType.QuotaPerFolder};

    private bool _isLoading;
    private bool _isSaveLoading;
    private bool _isSaveAndExitLoading;
    private bool _isStoragePathLoading;

    /// <summary>
    /// The quota is edited in GB and converted to and from FsrmQuotaSizeBytes on load and on save.
    /// </summary>
    private decimal _fsrmQuotaSizeGb;
    private int? _selectedStorageSpaceService;
    private int? _selectedStorageSpaceLevel;
    /// <summary>
    /// Set either by a user click in ChangeFolderNode or during render by ShouldSelect; read only
    /// when saving in add mode.
    /// </summary>
    private FolderNode _storagePathSelection;

    protected bool IsEditMode => Id > 0;
    protected Control Control => !IsEditMode ? Control.StorageSpaces_Add : Control.StorageSpaces_Edit;

    List<FolderNode> _storagePathFolders = new();

    private DropdownItem<int?>[] _storageSpaceServices = Array.Empty<DropdownItem<int?>>();
    private DropdownItem<int?>[] _storageSpaceLevels  = Array.Empty<DropdownItem<int?>>();

    private EditForm _form = null;
    private SubmitButtonsPanel _submitButtonsPanel = null;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;

            if (IsEditMode)
            {
                _storageSpace = await StorageSpacesController.GetStorageSpaceById(Id);
                _fsrmQuotaSizeGb = BytesConverter.ConvertBytesToGb(_storageSpace.FsrmQuotaSizeBytes);
            }

            // InitStoragePathFolders reads _selectedStorageSpaceService, so the services must be
            // loaded first.
            await InitStorageSpaceServices();
            await InitStoragePathFolders();
            await InitStorageSpaceLevels();

            await base.OnInitializedAsync();
        }
        catch (Exception e)
        {
            // A failure leaves whatever loaded so far on screen; the finally block always clears
            // the loading flag.
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private async Task InitStorageSpaceServices()
    {
        var storageSpaceServices = await StorageSpacesController.GetStorageSpaceServicesByGroupId();
        _storageSpaceServices = storageSpaceServices.Select(x => new DropdownItem<int?>(x.ServiceId, x.ServiceName ?? string.Empty)).ToArray();

        // Edit mode keeps the stored service; add mode picks the first service, or null when the
        // list is empty.
        _selectedStorageSpaceService = IsEditMode ? _storageSpace.ServiceId : storageSpaceServices.FirstOrDefault()?.ServiceId;
    }

    private async Task<TablePagedDataUi<StorageVolumeUi>> GetVolumes()
    {
        // A null selection becomes an empty filter string; int.MaxValue as PageSize returns every
        // matching volume in one page.
        return await StorageSpaceVolumesController.GetStorageVolumePaged(new StorageVolumesTableFilter
        {
            FilterColumn = nameof(StorageVolumeUi.ServiceId),
            FilterValue = _selectedStorageSpaceService.ToString(),
            PageSize = int.MaxValue
        });
    }

    private async Task InitStoragePathFolders()
    {
        try
        {
            _isStoragePathLoading = true;
            // The list is reset before fetching, so a failed load shows an empty tree rather than
            // the previous service's folders.
            _storagePathFolders = new List<FolderNode>();

            var volumes = await GetVolumes();
            // Without a selected service, the record's own ServiceId is used.
            var folders = await StorageSpacesController.GetDriveLetters(_selectedStorageSpaceService ?? _storageSpace.ServiceId, _storageSpace.Path);
            
            // Volumes become leaf root nodes keyed by drive letter. One is preselected only for a
            // saved record whose Path equals that drive letter exactly.
            _storagePathFolders.AddRange(volumes.Data.Select(x => new FolderNode
            {
                Name = x.Name,
                Path = x.DriveLetter,
                HasChildren = false,
                IsExpanded = false,
                IsSelected = _storageSpace.Id > 0 && _storageSpace.Path == x.DriveLetter
            }));
            _storagePathFolders.AddRange(folders);
        }
        catch (Exception e)
        {
            // Errors are caught here so that OnInitializedAsync still goes on to load the levels.
            await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<StorageSpace>(this, "Message_StoragePathLoadingError"));
        }
        finally
        {
            _isStoragePathLoading = false;
        }
    }

    private async Task InitStorageSpaceLevels()
    {
        var storageSpaceLevels = await StorageSpaceLevelsController.GetStorageSpaceLevels();
        _storageSpaceLevels = storageSpaceLevels.Select(x => new DropdownItem<int?>(x.Id, x.Name ?? string.Empty)).ToArray();
        _selectedStorageSpaceLevel = IsEditMode ? _storageSpace.LevelId : storageSpaceLevels.FirstOrDefault()?.Id;
    }

    private bool ShouldExpand(FolderNode node)
    {
        // Nothing expands while the record has no path or the node has no name; otherwise the
        // node's own flag decides.
        if (_storageSpace.Path == null || node?.Name == null) return false;
        return node.IsExpanded;
    }

    private bool ShouldSelect(FolderNode node)
    {
        // Returning true also stores the node as the current selection, so a preselected node
        // counts as chosen without a click.
        if (node.IsSelected)
        {
            _storagePathSelection = node;
            return true;
        }
        return false;
    }

    private void ChangeFolderNode(FolderNode node)
    {
        _storagePathSelection = node;
    }

    private async Task LoadNodes(FolderNode node)
    {
        // A node is fetched only once its children are known; a node whose fetch returned no
        // children is fetched again on the next expand.
        if (node == null || node.Children?.Any() == true) return;

        node.Children = await StorageSpacesController.GetStorageFolders(_selectedStorageSpaceService ?? _storageSpace.ServiceId, node.Path);
        node.IsExpanded = true;
    }

    private void NavigateToStorageSpacesGrid()
    {
        NavigationManagerHelper.RedirectTo(NavigationManager, UrlInfo.BuildUrl(Control.StorageSpaces_Index));
    }

    private void NavigateToStorageSpace(int storageSpaceId)
    {
        // The new record's id is passed in the query string of the edit URL.
        NavigationManagerHelper.RedirectTo(NavigationManager, UrlInfo.BuildUrl(Control.StorageSpaces_Edit, 
            queryParams: new QueryParams { { QueryParam.Id, storageSpaceId.ToString(System.Globalization.CultureInfo.CurrentCulture) } }));
    }

    private async Task SaveStorageSpace()
    {
        try
        {
            await using var spinner = await JsHelper.ShowSpinner(Js);

            // The submit panel reports which button was pressed, so only that button shows its
            // spinner.
            _isSaveLoading = _submitButtonsPanel.IsSaveSubmit;
            _isSaveAndExitLoading = _submitButtonsPanel.IsSaveAndExitSubmit;

            // On invalid input this returns early; the finally block still clears both flags and
            // the spinner is disposed.
            if (!await _form.Validate()) return;

            // Null dropdown selections leave the record's existing values in place.
            _storageSpace.ServiceId = _selectedStorageSpaceService ?? _storageSpace.ServiceId;
            _storageSpace.LevelId = _selectedStorageSpaceLevel ?? _storageSpace.LevelId;
            _storageSpace.FsrmQuotaSizeBytes = BytesConverter.ConvertGbToBytes(_fsrmQuotaSizeGb);

            if (!IsEditMode)
            {
                // With no node selected, this dereference throws, and the catch below shows the
                // error toast.
                _storageSpace.Path = _storagePathSelection.Path;

                var volumes = await GetVolumes();
                var foundVolume = volumes.Data.FirstOrDefault(x => x.DriveLetter == _storageSpace.Path);
                if (foundVolume is not null && _storageSpace.Path is not null)
                {
                    _storageSpace.VolumeId = foundVolume.Id;

                    // For example, a volume "D" gives "D:\" and a name "Archive" gives
                    // "D:\Archive"; a longer letter such as "D:" gets only "\". A selected folder
                    // that is not a volume keeps its path without the name.
                    _storageSpace.Path += _storageSpace.Path.Length == 1 ? ":\\" : "\\";
                    _storageSpace.Path += _storageSpace.Name;
                }
            }

            await StorageSpacesController.SaveStorageSpace(_storageSpace);

            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<StorageSpace>(this, "Message_StorageSpaceUpdateSuccess"));

            // Plain Save keeps the user on the page; Save and exit returns to the grid.
            if (_submitButtonsPanel.IsSaveAndExitSubmit)
            {
                NavigateToStorageSpacesGrid();
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, LocalizationHelper.Localize<StorageSpace>(this, "Message_StorageSpaceUpdateError"));
        }
        finally
        {
            _isSaveLoading = false;
            _isSaveAndExitLoading = false;
        }
    }

    private async Task OnServiceChanged()
    {
        // The previous selection belongs to the old service's tree, so it is cleared before the
        // tree is reloaded.
        _storagePathSelection = null;
        await InitStoragePathFolders();
    }
}
