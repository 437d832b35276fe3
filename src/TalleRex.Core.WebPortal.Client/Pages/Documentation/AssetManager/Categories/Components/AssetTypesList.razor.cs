/*
 * Code-behind for a component that lists asset types, lets the user delete one after a
 * confirmation, opens a usage modal for a row, and turns row clicks into either a caller callback
 * or page navigation. Deletion shows a spinner, calls the asset types controller, toasts success
 * and reloads the table, and any failure in those steps becomes an error toast. The table and
 * modal fields are component references, so the handlers that use them expect them to be assigned
 * first.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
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

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Categories.Components;

public partial class AssetTypesList
{
    /// <summary>
    /// Declared non-null, so it must be assigned before a delete completes, because the delete
    /// handler reloads through it.
    /// </summary>
    private ISimpleTable _tableAssetTypes = null!;
    /// <summary>
    /// While this is null, ShowUsageModal silently does nothing.
    /// </summary>
    private AssetUsageModal? _usageModal;

    [Parameter] public int Id { get; set; }
    [Parameter] public bool IsModal { get; set; }
    /// <summary>
    /// When set, it replaces the default navigation in OnSectionClick.
    /// </summary>
    [Parameter] public Func<int, Task>? OnRowClick { get; set; }

    #region Inject

    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private IJSRuntime js { get; set; } = null!;
    [Inject] private IAssetManagerAssetsController AssetManagerAssetsController { get; set; } = null!;
    [Inject] private IAssetManagerAssetTypesController AssetTypesProxy { get; set; } = null!;

    #endregion

    #region Delete

    private async Task OnAssetTypeDeleteClick(int id, string title)
    {
        // The localized text is a format string whose placeholder receives the title, and
        // declining the prompt skips the whole deletion.
        if (await JsHelper.Confirm(js, string.Format(this.Localize("ConfirmDelete"), title)))
        {
            try
            {
                // The spinner is disposed when the try block exits, including on failure, so it is
                // gone before the error toast appears.
                await using var spinner = await JsHelper.ShowSpinner(js);
                await AssetTypesProxy.DeleteAssetType(id);
                await JsHelper.ToastSuccess(js);
                // Passing true to Reload happens only after a successful delete and toast.
                await _tableAssetTypes.Reload(true);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(js, ex);
            }
        }
    }

    #endregion

    private async Task ShowUsageModal(AssetManagerAssetTypeForTableUi item)
    {
        if (_usageModal is not null)
        {
            // The loader is passed as a lambda capturing item.Id, so the modal decides when the
            // usage data is fetched.
            await _usageModal.Show(
                this.Localize("UsageModalCaption"),
                this.LocalizeFormat("UsageModalExcelCaption", item.Name),
                "AssetsUsingType",
                () => AssetManagerAssetsController.GetAssetUsageByType(item.Id));
        }
    }

    private async Task OnSectionClick(int id)
    {
        if (OnRowClick != null)
        {
            await OnRowClick(id);
        }
        else
        {
            // For id 7 this navigates to the asset type edit page with the Id query parameter set
            // to "7".
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.UserAccountPolicySettings_AssetManagerAssetTypesEdit, queryParams: new QueryParams { { QueryParam.Id, $"{id}" } }));
        }
    }
}
