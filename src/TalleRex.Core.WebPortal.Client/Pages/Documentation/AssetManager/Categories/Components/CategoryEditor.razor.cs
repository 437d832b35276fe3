/*
 * Code-behind for a category form whose submit runs the caller's save callback, shows a success
 * toast and then navigates. Save-and-exit returns to the parent section's edit page, while other
 * submits go to the URL the callback returned, if any. The loading flag stays true for the whole
 * submit, and errors become toasts.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Categories.Components;

public partial class CategoryEditor
{
    private bool _isLoading;
    private SubmitButtonsPanel _submitButtonsPanel = null!;
    [Parameter, EditorRequired] public AssetManagerCategoryUi Model { get; set; } = null!;
    /// <summary>
    /// The returned string is the post-save redirect, and null or empty means staying on the page.
    /// </summary>
    [Parameter] public Func<Task<string>>? OnSave { get; set; }
    [Parameter, EditorRequired] public bool IsCreation { get; set; }

    #region Inject

    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private IAssetManagerSectionsController SectionsProxy { get; set; } = null!;

    #endregion

    private async Task HandleSubmit()
    {
        // The flag stays true across every await below and is cleared in finally, even when saving
        // fails.
        this._isLoading = true;

        try
        {
            var redirectUrl = string.Empty;
            // Without a callback nothing is saved, but the success toast still appears.
            if (OnSave is not null)
                redirectUrl = await OnSave();

            await JsHelper.ToastSuccess(Js);

            // Save-and-exit wins over any URL the callback returned.
            if (_submitButtonsPanel.IsSaveAndExitSubmit)
            {
                RedirectBack();
                return;
            }

            if (!string.IsNullOrEmpty(redirectUrl))
                NavigationManager.NavigateTo(redirectUrl);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            this._isLoading = false;
        }
    }

    private void RedirectBack()
    {
        // Uses Model.SectionId, so Model must be set.
        var url = UrlInfo.BuildUrl(Control.UserAccountPolicySettings_AssetManagerSectionsEdit, queryParams: new QueryParams { { QueryParam.Id, $"{Model.SectionId}" } });
        NavigationManager.NavigateTo(url);
    }
}
