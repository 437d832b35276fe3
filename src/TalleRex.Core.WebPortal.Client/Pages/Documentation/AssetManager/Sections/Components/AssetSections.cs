/*
 * Code-behind for a table of asset sections that lets the user delete a section, open a section
 * and view which assets use it. Deleting asks for confirmation, deletes on the server behind a
 * spinner, shows a success toast and reloads the table; any failure becomes an error toast.
 * Opening a row calls the parent's OnRowClick callback if one is given, and otherwise navigates to
 * the section edit page. The usage modal gets a delegate that loads the section's asset usage.
 */
using Microsoft.AspNetCore.Components;

using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Sections.Components;

public partial class AssetSections
{
    /// <summary>
    /// May be null, in which case ShowUsageModal does nothing.
    /// </summary>
    private AssetUsageModal _usageModal;
    /// <summary>
    /// OnDeleteClick reloads this table after a successful delete, so it must be set by then.
    /// </summary>
    private SimpleTable<AssetManagerSectionForTableUi> _table;

    [Parameter]
    public bool IsModal { get; set; }

    [Parameter]
    public Func<int, Task> OnRowClick { get; set; }

    [Inject]
    private IAssetManagerAssetsController AssetManagerAssetsController { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private IAssetManagerSectionsController SectionsProxy { get; set; }

    [Inject]
    private IJSRuntime JS { get; set; }

    private async Task OnDeleteClick(int id, string title)
    {
        // The localized confirmation text is a format string, and the section title fills its
        // placeholder.
        var isConfirmed = await JsHelper.Confirm(
            JS,
            string.Format(
                LocalizationHelper.Localize<AssetSections>(
                    this,
                    nameof(Localization.AssetSections.ConfirmDelete)
                ),
                title
            )
        );

        if (!isConfirmed)
        {
            // Cancelling returns before any server call, so nothing is deleted or reloaded.
            return;
        }

        try
        {
            // Disposing the handle hides the spinner at the end of the block, also when the delete
            // throws, before the catch shows the error.
            await using (await JsHelper.ShowSpinner(JS))
            {
                await SectionsProxy.DeleteSection(id);
                await JsHelper.ToastSuccess(JS);
                // Runs only after the delete and the success toast both complete.
                await _table.Reload(true);
            }
        }
        catch (Exception ex)
        {
            // Errors from the delete, the toast or the reload are shown to the user and not
            // rethrown.
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    private async Task OnSectionClick(int id)
    {
        // A supplied callback replaces navigation, so the parent decides what a row click does.
        if (OnRowClick is not null)
        {
            await OnRowClick(id);
        }
        else
        {
            // Builds the edit page URL with the id as a query parameter; for example, id 42 gives
            // Id=42.
            var url = UrlInfo.BuildUrl(
                Control.UserAccountPolicySettings_AssetManagerSectionsEdit,
                queryParams: new()
                {
                    { QueryParam.Id, $"{id}"}
                }
            );

            NavigationManager.NavigateTo(url);
        }
    }

    private async Task ShowUsageModal(AssetManagerSectionForTableUi item)
    {
        if (_usageModal is not null)
        {
            // ReSharper disable once AssignNullToNotNullAttribute
            await _usageModal.Show(
                LocalizationHelper.Localize<AssetSections>(
                    this,
                    nameof(Localization.AssetSections.UsageModalCaption)
                ),
                LocalizationHelper.LocalizeFormat<AssetSections>(
                    this,
                    nameof(Localization.AssetSections.UsageModalExcelCaption),
                    item.Name
                ),
                nameof(Behaviors.AssetsUsingSection),
                () => AssetManagerAssetsController.GetAssetUsageBySection(item.Id)
            );
        }
    }
}
