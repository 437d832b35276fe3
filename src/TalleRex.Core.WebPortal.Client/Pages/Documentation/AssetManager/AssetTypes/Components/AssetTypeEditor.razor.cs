/*
 * Code-behind for an asset type edit form. On init it loads the model's parent category; if that
 * category requires documentation upload, it forces the model's flag on and locks the checkbox.
 * Submit calls OnSave, shows a success toast, then navigates to the category edit page, to the URL
 * OnSave returned, or reloads the current page. A copy-properties dialog moves through steps
 * counted by _currentModalStep: each selection advances it, the type step also loads the source
 * asset type, and cancel steps back.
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
namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.AssetTypes.Components;

public partial class AssetTypeEditor
{
    private bool _isLoading = false;
    private int? _selectedSectionId;
    private int? _selectedCategoryId;
    private int? _selectedTypeId;

    [Parameter, EditorRequired] public AssetManagerAssetTypeUi Model { get; set; }
    [Parameter] public Func<Task<string>> OnSave { get; set; }
    [Inject] private IAssetManagerAssetTypesController DocAssetTypes { get; set; }
    [Inject] private IAssetManagerCategoriesController CategoriesController { get; set; }
    [Inject] private IAssetManagerCategoriesController CategoriesProxy { get; set; }

    [Inject] private IJSRuntime Js { get; set; }
    [Inject] private NavigationManager NavigationManager { get; set; }

    /// <summary>
    /// Step index of the copy-properties dialog: reset to 0 on open, raised by one per selection,
    /// lowered by one on cancel.
    /// </summary>
    private int _currentModalStep = 0;

    protected override async Task OnInitializedAsync()
    {
        if (Model.CategoryId.HasValue)
            _parentCategory = await CategoriesController.GetCategory(Model.CategoryId.Value);

        // The null check covers both a model without CategoryId and a lookup that returned null;
        // the chained assignment sets the model flag and the checkbox lock together.
        if (_parentCategory is not null && _parentCategory.RequireDocumentationUpload)
            Model.RequireDocumentationUpload = _documentCheckboxDisabled = true;

        await base.OnInitializedAsync();
    }

    private async Task HandleSubmit()
    {
        _isLoading = true;

        try
        {
            // Stays empty when no OnSave is set, which leads to the reload branch unless
            // save-and-exit was pressed.
            string redirectUrl = string.Empty;

            if (OnSave != null)
                redirectUrl = await OnSave();

            await JsHelper.ToastSuccess(Js, timeout: 5000);

            // Save-and-exit wins over any URL returned by OnSave.
            if (_submitButtonsPanel.IsSaveAndExitSubmit)
                RedirectBack();
            else if (!string.IsNullOrEmpty(redirectUrl))
                NavigationManager.NavigateTo(redirectUrl, false);
            else
                NavigationManager.NavigateTo(NavigationManager.Uri, forceLoad: true);
        }
        catch (Exception ex)
        {
            // Failures from saving, toasting or navigating end up here; the finally block clears
            // the loading flag either way.
            await ErrorHelper.ToastError(Js, ex, timeoutMs: 5000);
        }
        finally
        {
            _isLoading = false;
        }
    }

    private void RedirectBack()
    {
        var controlPath = Control.UserAccountPolicySettings_AssetManagerCategoriesEdit;
        // A null CategoryId interpolates to an empty Id value.
        var queryParams = new QueryParams
        {
            { QueryParam.Id, $"{Model.CategoryId}" }
        };
        var relativeUrl = UrlInfo.BuildUrl(controlPath, queryParams: queryParams);
        NavigationManager.NavigateTo(relativeUrl, false);
    }

    private ModalDialog _copyPropertiesModalDialog;
    private AssetManagerAssetTypeUi _copyPropertiesSourceModel;
    private AssetTypeProperties _assetTypeProperties;
    private async Task CopyPropertiesClick()
    {
        await _copyPropertiesModalDialog.OpenDialog();
        _currentModalStep = 0;
    }

    private async Task AfterCopy()
    {
        await _copyPropertiesModalDialog.Close();
        await _assetTypeProperties.ReloadTable();
    }

    private Task SectionSelectionHandler(int id)
    {
        _selectedSectionId = id;
        _currentModalStep++;
        StateHasChanged();

        return Task.CompletedTask;
    }

    private Task CategorySelectionHandler(int id)
    {
        _selectedCategoryId = id;
        _currentModalStep++;
        StateHasChanged();

        return Task.CompletedTask;
    }

    private async Task TypeSelectionHandler(int id)
    {
        _selectedTypeId = id;
        // The source model is fetched before advancing so the next step can use it.
        _copyPropertiesSourceModel = await DocAssetTypes.GetAssetType(id);
        _currentModalStep++;
        StateHasChanged();
    }

    private AssetManagerCategoryUi _parentCategory;
    private bool _documentCheckboxDisabled = false;
    private SubmitButtonsPanel _submitButtonsPanel;
    private async Task OnCancelButtonClick()
    {
        // At step 0 there is no earlier step, so cancel closes the dialog instead.
        if (_currentModalStep == 0)
            await _copyPropertiesModalDialog.Close();
        else
        {
            _currentModalStep--;
            StateHasChanged();
        }
    }
}
