/*
 * Backs a page that lists storage volumes in a paged table and lets the user import new volumes
 * from a storage service through a modal dialog. The main table pulls its pages through
 * LoadStorageVolumes, which merges the table's paging with the page's own filter. Opening the
 * import dialog shows the modal first, then loads the supported services once, picks the first as
 * the default, and fetches that service's candidate volumes. ImportVolume sends the rows selected
 * in the import table, reloads both tables and closes the dialog.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using static TalleRex.Core.WebPortal.Client.Helpers.IconsHelper;
using static TalleRex.Core.WebPortal.Client.Helpers.TableDataHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.StorageVolumes;

/// <summary>
/// Страница списка томов системы хранения данных.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/storage-volumes/index")]
public partial class Index
{
    /// <summary>
    /// Контроллер для работы с томами системы хранения.
    /// </summary>
    [Inject]
    public IStorageSpaceVolumesController StorageSpaceVolumesController { get; set; } = default!;

    /// <summary>
    /// Диалов для импорта томов.
    /// </summary>
    private ModalDialog? _modal { get; set; }

    [Inject]
    public IJSRuntime Js { get; set; } = default!;

    /// <summary>
    /// Page-level filter criteria that LoadStorageVolumes merges into every paged request for the
    /// main table.
    /// </summary>
    private readonly StorageVolumesTableFilter _filter = new();

    private bool _isVolumeImportInProgress;
    private SimpleTable<StorageVolumeUi>? _table;
    private SimpleTable<VolumeUi>? _importVolumesTable;

    private int _selectedStorageSpaceService;
    private DropdownItem<int>[]? _storageSpaceServices;

    private VolumeUi[]? _volumesForImport;

    /// <summary>
    /// Starts as true so the import table shows a loading state until the first
    /// LoadVolumesForImport call finishes.
    /// </summary>
    private bool _isImportVolumesTableLoading = true;

    private static string BuildCreateStorageVolumeUrl()
    {
        var queryParams = new QueryParams
        {
            {QueryParam.Id, "-1"}
        };

        return UrlInfo.BuildUrl(Control.StorageSpaceVolumes_Add, queryParams: queryParams);
    }

    private static string BuildStorageVolumeEditPageUrl(int storageVolumeId)
    {
        // The id is formatted with the current culture rather than the invariant culture.
        var queryParams = new QueryParams
        {
            { QueryParam.Id, storageVolumeId.ToString(CultureInfo.CurrentCulture) }
        };
        return UrlInfo.BuildUrl(Control.StorageSpaceVolumes_Edit, queryParams: queryParams);
    }

    private string ConvertBytesToGbText(long size)
    {
        return $"{BytesConverter.ConvertBytesToGb(size)} {this.Localize("Gb")}";
    }

    private async Task<SimpleTablePagedData<StorageVolumeUi>> LoadStorageVolumes(SimpleTablePagedFilter filter)
    {
        // The request task is handed straight to ForSimpleTable, which awaits it and converts the
        // result into the shape SimpleTable expects.
        var storageVolumes = StorageSpaceVolumesController.GetStorageVolumePaged(filter.ToDto(_filter));
        return await storageVolumes.ForSimpleTable();
    }

    private async Task InitStorageSpaceServices()
    {
        // Services are fetched only while the cached list is null or empty. A non-empty list is
        // reused on later openings, and an empty result causes another fetch the next time the
        // dialog opens.
        if (_storageSpaceServices == null || !_storageSpaceServices.Any())
        {
            var storageSpaceServices = await StorageSpaceVolumesController.GetStorageVolumesSupportedServices();
            _storageSpaceServices = storageSpaceServices.Select(x =>
                    new DropdownItem<int>(x.ServiceId, x.ServiceName ?? string.Empty))
                .ToArray();
            // The first returned service becomes the default selection. An empty list leaves 0,
            // which LoadVolumesForImport treats as nothing to load.
            _selectedStorageSpaceService = storageSpaceServices.FirstOrDefault()?.ServiceId ?? 0;
        }
    }

    private async Task LoadVolumesForImport()
    {
        // With no service selected, the loading flag is cleared so the dialog does not stay in a
        // loading state.
        if (_selectedStorageSpaceService == 0)
        {
            _isImportVolumesTableLoading = false;
            return;
        }

        try
        {
            _isImportVolumesTableLoading = true;
            var volumes =
                await StorageSpaceVolumesController.GetStorageVolumeForImport(_selectedStorageSpaceService);
            var dbVolumes = await StorageSpaceVolumesController.GetStorageVolumePaged(
                new StorageVolumesTableFilter());

            // A candidate is kept only if no volume in the returned page has a name equal to its
            // file system label, compared case-insensitively. For example, a label "data" is
            // dropped when a stored volume is named "DATA". Only fixed drives remain, and they are
            // sorted by label.
            _volumesForImport = volumes
                .Where(v => Array.TrueForAll(dbVolumes.Data,
                    dbv => dbv.Name?.ToUpperInvariant() != v.FileSystemLabel?.ToUpperInvariant()))
                .Where(v => v.DriveType == VolumeDriveType.Fixed)
                .OrderBy(v => v.FileSystemLabel)
                .ToArray();
        }
        catch (Exception exception)
        {
            // Failures are shown as a toast, and the finally block still clears the loading flag.
            await ErrorHelper.ToastError(Js, exception);
        }
        finally
        {
            _isImportVolumesTableLoading = false;
        }
    }

    private async Task OpenImportVolumesModal()
    {
        if (_modal != null)
        {
            // The dialog opens before the data loads, so it shows its loading state while services
            // and volumes are fetched.
            await _modal.OpenDialog();
            await InitStorageSpaceServices();
            await LoadVolumesForImport();
        }
    }

    private async Task ImportVolume()
    {
        if (!_importVolumesTable!.Selected.Any())
        {
            throw new ArgumentException(this.Localize("NoVolume"));
        }

        try
        {
            // This flag stays true for the whole request and is cleared in finally, whether the
            // import succeeds or fails.
            _isVolumeImportInProgress = true;
            await StorageSpaceVolumesController.ImportStorageVolumes(_selectedStorageSpaceService,
                _importVolumesTable!.Selected.ToArray());
            await JsHelper.ToastSuccess(Js, this.Localize("ImportSuccess"));
            await _table?.Reload(true)!;
            // Clearing the cached candidates before reloading keeps the import table from showing
            // volumes that were just imported.
            _volumesForImport = null;
            await _importVolumesTable?.Reload(true)!;
            if (_modal != null) await _modal.Close();
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception);
        }
        finally
        {
            _isVolumeImportInProgress = false;
        }
    }
}
