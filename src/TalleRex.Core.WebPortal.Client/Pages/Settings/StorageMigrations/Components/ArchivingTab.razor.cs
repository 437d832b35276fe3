/*
 * Loads archive storage spaces into a destination dropdown and preselects the first one. The table
 * then fetches organizations with archiving for the chosen destination and labels each row's
 * progress step. The shared _filter carries the destination id into both the table queries and the
 * two actions. Each action sends the ids of the selected rows, together with that destination, to
 * the controller, toggles its own loading flag and reports the outcome as a toast.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings;
using static TalleRex.Core.WebPortal.Shared.Consts.Control;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Dto.Settings.StorageSpaces;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.StorageMigrations.Components;

public partial class ArchivingTab
{
    private bool _isLoadedDropdownsData;
    private bool _isUseForNewArchivesLoading;
    private bool _isRewriteExistingUrlsLoading;

    private readonly StorageSpaceArchivingTableFilter _filter = new();

    private DropdownItem<int>[] _destinationSpaces;

    private SimpleTable<ArchiveWizardOrganizationUi> _table;

    [Inject] protected IJSRuntime Js { get; set; }
    [Inject] protected NavigationManager NavigationManager { get; set; }
    [Inject] protected IStorageSpaceMigrationsController StorageSpaceMigrationsController { get; set; }
    
    
    protected override async Task OnInitializedAsync()
    {
        await InitStorageSpaces();
        // Set only after InitStorageSpaces returns; if that call throws, the flag stays false.
        _isLoadedDropdownsData = true;
    }
    
    
    private async Task InitStorageSpaces()
    {
        var storageSpaces = await StorageSpaceMigrationsController.GetStorageSpacesArchives();
        _destinationSpaces = storageSpaces.Select(x => new DropdownItem<int>(x.Id, x.Name ?? string.Empty)).ToArray();
        // With no archive spaces the destination falls back to 0 and the dropdown list is empty.
        _filter.DestinationSpaceId = storageSpaces.FirstOrDefault()?.Id ?? 0;
    }

    
    private async Task OnDropdownChanged()
    {
        // A new destination makes the current rows stale, so the table reloads with the updated
        // _filter.
        await _table.Reload(true);
    }


    private async Task<SimpleTablePagedData<ArchiveWizardOrganizationUi>> LoadArchivingOrganizations(SimpleTablePagedFilter filter)
    {
        // ToDto combines the table's paging filter with _filter, so every page request carries the
        // selected destination id.
        var organizations = await TableDataHelper.ForSimpleTable(StorageSpaceMigrationsController.GetOrganizationsWithArchiving(filter.ToDto(_filter)));
        
        if (organizations == null)
            throw new Exception("Archiving organizations are empty.");

        foreach (var organization in organizations.Data)
        {
            // Only 0 and 1 get their own labels; any other count, such as 2, 5 or a negative
            // value, falls into Step2.
            organization.StepsDoneText = organization.StepsDone switch
            {
                0 => this.Localize("Step0"),
                1 => this.Localize("Step1"),
                _ => this.Localize("Step2")
            };
        }

        return organizations;
    }
    
    
    private async Task UseForNewArchives()
    {
        try
        {
            _isUseForNewArchivesLoading = true;

            // Ids come from the table's current selection; an empty selection still sends an empty
            // array.
            var organizations = _table.Selected.Select(x => x.ItemId).ToArray();
            
            await StorageSpaceMigrationsController.CreateNewArchiveFolders(_filter.DestinationSpaceId, organizations);
            await JsHelper.ToastSuccess(Js, this.Localize("UseForNewArchivesSuccess"));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, this.Localize("UseForNewArchivesError"));
        }
        finally
        {
            // Reset in finally so the flag clears whether the call succeeded or the error was
            // toasted.
            _isUseForNewArchivesLoading = false;
        }
    }
    
    
    private async Task RewriteExistingUrls()
    {
        try
        {
            _isRewriteExistingUrlsLoading = true;
            
            var organizations = _table.Selected.Select(x => x.ItemId).ToArray();
            
            await StorageSpaceMigrationsController.RewriteArchiveFolderPaths(_filter.DestinationSpaceId, organizations);
            await JsHelper.ToastSuccess(Js, this.Localize("RewriteExistingUrlsSuccess"));
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e, this.Localize("RewriteExistingUrlsError"));
        }
        finally
        {
            // Same reset pattern as UseForNewArchives.
            _isRewriteExistingUrlsLoading = false;
        }
    }


    private void GoToHomePage(int userId)
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Home_Index, userId));
    }
}
