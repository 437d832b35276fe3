/*
 * Code-behind for a category table: deleting a row asks for confirmation, calls the categories
 * proxy under a spinner, shows a toast and reloads the table. Clicking a row either passes the id
 * to the parent's callback or navigates to the category edit page. The usage modal lists the
 * assets that use a category.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Sections.Components;

public partial class AssetCategories
{
    private ISimpleTable _tableCategories = null!;
    private AssetUsageModal _usageModal = null!;

    [Parameter] public bool IsModal { get; set; }
    [Parameter] public int Id { get; set; }
    [Parameter] public Func<int, Task>? OnRowClick { get; set; }

    private async Task OnDeleteCategoryClick(int id, string title)
    {
        // The category title is inserted into the localized confirmation text; if the user
        // cancels, nothing is called.
        var confirm = await JsHelper.Confirm(js,
            string.Format(LocalizationHelper.Localize(this, "ConfirmDelete"), title));
        if (!confirm) return;

        try
        {
            // The spinner is disposed when the try block exits, including on an exception, so it
            // is gone before the error toast appears.
            await using var spinner = await JsHelper.ShowSpinner(js);
            await CategoriesProxy.DeleteCategory(id);
            await JsHelper.ToastSuccess(js);
            // The table reloads only after a successful delete; a failure skips to the catch block
            // and leaves the rows as they were.
            await _tableCategories.Reload(true);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(js, ex);
        }
    }

    private async Task OnSectionClick(int id)
    {
        // When a callback is supplied, it replaces navigation entirely.
        if (OnRowClick != null)
            await OnRowClick(id);
        else
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(
                Control.UserAccountPolicySettings_AssetManagerCategoriesEdit,
                queryParams: new()
                {
                    [QueryParam.Id] = $"{id}"
                }));
    }

    private async Task ShowUsageModal(AssetManagerCategoryForTableUi item)
    {
        // If the modal reference is not yet set, this click does nothing.
        if (_usageModal != null)
            await _usageModal.Show(
                LocalizationHelper.Localize(this, "UsageModalCaption"),
                LocalizationHelper.LocalizeFormat(this, "UsageModalExcelCaption", item.Name),
                "AssetsUsingCategory",
                () => AssetManagerAssetsController.GetAssetUsageByCategory(item.Id));
    }
}
