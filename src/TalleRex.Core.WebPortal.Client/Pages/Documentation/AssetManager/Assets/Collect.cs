/*
 * Loads the current user and then the asset named by the `id` query value, showing a toast for any
 * failure. OnSave marks the asset Used, saves it and returns to the current user's asset index. It
 * shares its state with the page's other partial part.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Helper = TalleRex.Core.WebPortal.Components.Helpers.JsHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets;

public partial class Collect : ComponentBase
{
    private AuthUser? _currentUser;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _currentUser = await Auth.GetCurrentUser();
            // If the user lookup throws, this call is skipped and _model stays null.
            _model = await AssetManagerAssetsController.GetAsset(Id);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        await base.OnInitializedAsync();
        // Cleared once both loads finish or one fails; the markup shows the spinner until then or
        // while the model is null.
        _isLoading = false;
    }

    private async Task OnSave()
    {
        try
        {
            _isLoading = true;
            // After a failed load the model is null, so saving does nothing beyond toggling the
            // loading flag.
            if (_model is not null)
            {
                _model.DispositionStatus = AssetDispositionStatusUi.Used;
                await AssetManagerAssetsController.UpdateAsset(_model);
                await Helper.ToastSuccess(Js);
                // _currentUser is assigned before _model, so a non-null model means the user
                // lookup also completed.
                NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DocumentationAssetManager_AssetIndex, _currentUser!.UserId)!);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Runs even when the update or navigation throws, so the spinner never stays on.
            _isLoading = false;
        }
    }
}
