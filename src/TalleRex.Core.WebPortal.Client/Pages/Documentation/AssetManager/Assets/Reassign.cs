/*
 * Loads the asset, then the user list from the hosted-organization lookup for OrganizationId, and
 * fills the dropdown. OnSave sets the asset to Available, saves it and returns to the current
 * user's asset index. Any failure shows an error toast instead.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Helper = TalleRex.Core.WebPortal.Components.Helpers.JsHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets;

public partial class Reassign : ComponentBase
{
    protected override async Task OnInitializedAsync()
    {
        try
        {
            _model = await AssetManagerAssetsController.GetAsset(Id);
            // The first element's UserId becomes the model's default user, as the next lines show.
            HostedOrgUi[] assets = await HostedOrganizations.GetHostedOrganizations(OrganizationId, true);

            // Preselects the first listed user, if there is one.
            if (assets.Length > 0)
                _model.UserId = assets[0].UserId;

            // Each item's value is the user's id and its label is the user name, in the order
            // returned.
            _users.AddRange(assets.Select(x => new DropdownItem<int>(x.UserId, x.UserName!)));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        await base.OnInitializedAsync();
        // Cleared even if loading failed, so the page stops waiting.
        _isLoading = false;
    }

    private async Task OnSave()
    {
        try
        {
            _isLoading = true;
            if (_model is not null)
            {
                // Unlike Collect, which sets Used, reassignment sets Available.
                _model.DispositionStatus = AssetDispositionStatusUi.Available;
                await AssetManagerAssetsController.UpdateAsset(_model);
                // The user is fetched only after the update succeeds, so a failed save never
                // navigates.
                AuthUser currentUser = await Auth.GetCurrentUser();
                await Helper.ToastSuccess(Js);
                NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DocumentationAssetManager_AssetIndex, currentUser.UserId)!);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }
}
