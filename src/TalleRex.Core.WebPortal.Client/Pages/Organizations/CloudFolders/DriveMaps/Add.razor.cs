/*
 * Blazor page for mapping one of an organization's unmapped enterprise storage folders as a drive.
 * On initialization it loads the unmapped folders, turns each into a dropdown item keyed and
 * labelled by its name, and preselects the first one. Picking a folder fills the shared model and
 * the displayed path. Submitting sends the model to the storage controller and, on success, goes
 * to the drive maps list.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.EnterpriseStorage;
using TalleRex.Core.WebPortal.Dto.EnterpriseStorage;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.CloudFolders.DriveMaps;

[Route("/organizations/cloud-folders/drive-maps/add")]
[Authorize]
[Layout(typeof(MainLayout))]
public partial class Add
{
    bool _isSubmitting = false;
    MappedDriveUi _model = new();

    DropdownItem<string>[]? _unmappedFoldersDropDownItems;

    string? _url;
    bool _createButtonDisabled = false;

    SystemFileUi[]? _unmappedFolders;

    [Inject]
    public IJSRuntime Js { get; set; }

    [Inject]
    public IEnterpriseStorageFoldersController EnterpriseStorageFoldersController { get; set; }

    [Inject] public NavigationManager NavigationManager { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        _unmappedFolders = await EnterpriseStorageFoldersController.GetNotMappedEnterpriseFolders(OrgItemId);
        _unmappedFoldersDropDownItems = _unmappedFolders.Select(x => new DropdownItem<string>(
            x.Name ?? string.Empty,
            x.Name ?? string.Empty
        )).ToArray();

        // With no unmapped folders the create button is disabled and the model keeps its default
        // values.
        if (_unmappedFoldersDropDownItems.Length < 1)
        {
            _createButtonDisabled = true;
        }
        else
        {
            // Preselecting the first item fills the model, so a form the user never touches still
            // submits a folder.
            SelectedFolderChanged(_unmappedFoldersDropDownItems.First());
        }
    }

    private async Task HandleSubmit()
    {
        try
        {
            _isSubmitting = true;
            await EnterpriseStorageFoldersController.CreateMappedDrive(OrgItemId, _model);
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_EnterprisestorageDriveMaps, packageId: PackageId, orgItemId: OrgItemId), false);
        }
        catch (Exception ex)
        {
            // A failure shows a toast and keeps the user on the page; the finally block clears the
            // submitting flag on both paths.
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isSubmitting = false;
        }
    }

    private void SelectedFolderChanged(DropdownItem<string> value)
    {
        // The match is by name, so with duplicate names the first folder wins; an unmatched key
        // leaves the model unchanged.
        SystemFileUi? folder = _unmappedFolders?.FirstOrDefault(x => x.Name == value.Key);
        if (folder == null) return;

        // Prefers the UNC path, then the URL, then an empty string.
        _url = folder.UncPath ?? folder.Url ?? string.Empty;
        _model.LabelAs = folder.Name;
        _model.FolderName = folder.Name;
    }
}
