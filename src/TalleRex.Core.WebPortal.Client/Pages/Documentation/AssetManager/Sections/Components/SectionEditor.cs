/*
 * Code-behind for a form that creates or edits an asset section. On initialization it stores the
 * current user's id. On submit it runs the parent's OnSave, which returns a redirect URL, and then
 * shows a success toast. "Save and exit" then goes to the asset manager page, and otherwise it
 * navigates to any non-empty returned URL. Errors become an error toast, and the loading flag is
 * cleared in every case.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;

using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Shared.Url;

using static TalleRex.Core.WebPortal.Shared.Consts.Control;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Sections.Components;

public partial class SectionEditor
{
    private bool _isLoading;
    private int? _currentUserId;
    private SubmitButtonsPanel _submitButtonsPanel;

    [Inject]
    private IJSRuntime Js { get; set; }

    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Parameter]
    [EditorRequired]
    public AssetManagerSectionUi Model { get; set; }

    [Parameter]
    public Func<Task<string>> OnSave { get; set; }

    [Parameter]
    [EditorRequired]
    public bool IsCreation { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // The id is kept only to build the URL for the asset manager page on "save and exit".
        _currentUserId = (await AuthStateProvider.GetCurrentUser()).UserId;
        await base.OnInitializedAsync();
    }

    private async Task HandleSubmit()
    {
        // Set for the whole save and cleared in finally, so it is reset even when the save throws.
        _isLoading = true;

        try
        {
            // The empty default means there is no navigation when OnSave is missing or returns an
            // empty string.
            var redirectUrl = string.Empty;

            if (OnSave is not null)
            {
                redirectUrl = await OnSave();
            }

            // Shown even when no OnSave is supplied.
            await JsHelper.ToastSuccess(Js);

            // "Save and exit" takes precedence over any URL returned by OnSave.
            if (_submitButtonsPanel.IsSaveAndExitSubmit)
            {
                RedirectToAssetsPolicyPage();
            }
            else if (!string.IsNullOrEmpty(redirectUrl))
            {
                // With forceLoad set to false, navigation stays inside the client app without a
                // full page reload.
                NavigationManager.NavigateTo(
                    redirectUrl,
                    forceLoad: false
                );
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

    private void RedirectToAssetsPolicyPage()
    {
        // Passes _currentUserId, which stays null if the user id could not be read at
        // initialization.
        var url = UrlInfo.BuildUrl(
            UserAccountPolicySettings_AssetManager,
            _currentUserId
        );

        NavigationManager.NavigateTo(
            url,
            forceLoad: false
        );
    }
}
