/*
 * Shows a modal listing asset usage rows that a caller-supplied delegate loads, lets the user
 * export those rows to an .xlsx file, and goes to an asset's edit page when its name is clicked.
 * Show has to run first: it opens the dialog, stores the title, caption and file name, and fills
 * _data, which ExportToExcel later sends to the controller along with the caption. The loading and
 * exporting flags are set around each awaited call and followed by StateHasChanged so the markup
 * can show progress. Errors are shown as toasts and are not rethrown.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components
{
    public partial class AssetUsageModal : ComponentBase
    {
        [Inject]
        private NavigationManager NavigationManager { get; set; }

        [Inject]
        private CommonJS CommonJS { get; set; }

        [Inject]
        private IJSRuntime Js { get; set; }

        [Inject]
        private IAssetManagerAssetsController AssetManagerAssetsController { get; set; }

        [Inject]
        private IStringLocalizer<AssetUsageModal> Localize { get; set; }

        private string _excelCaption = "";
        private string _excelFileName = "";
        private string _modalTitle = "";

        private SimpleTable<AssetUsageUi> UsageTableRef;
        private bool _modalLoading = false;
        /// <summary>
        /// Stays null until getData completes, and stays null if getData throws; ExportToExcel
        /// passes whatever is stored here at that moment.
        /// </summary>
        private AssetUsageUi[] _data = null;
        private ModalDialog ModalRef;

        private bool _isExporting;

        private async Task ExportToExcel()
        {
            _isExporting = true;
            StateHasChanged();

            try
            {
                // Uses the caption and rows from the most recent Show call; an empty byte array is
                // treated as no data and gives an error toast instead of a download.
                var bytes = await AssetManagerAssetsController.GetAssetUsageExcel(_excelCaption, _data);
                // For example, an excelFileName of "usage" saves as "usage.xlsx".
                var fileName = _excelFileName + ".xlsx";

                if (bytes.Any())
                    await CommonJS.SaveAs(fileName, bytes);
                else
                {
                    await JsHelper.ToastError(Js, message: LocalizationHelper.Localize<AssetUsageModal>(this, "NoDataFound"));
                }
            }
            catch (Exception ex)
            {
                await JsHelper.ToastError(Js, ex.Message);
            }
            finally
            {
                // Reset in finally so the exporting state clears even when the request or the
                // download fails.
                _isExporting = false;
                StateHasChanged();
            }
        }

        public async Task Show(string modalTitle, string excelCaption, string excelFileName,
            Func<Task<AssetUsageUi[]>> getData)
        {
            _modalLoading = true;
            _data = null;

            StateHasChanged();

            try
            {
                // The dialog opens before the data request, so the modal appears in its loading
                // state while getData runs.
                await ModalRef.OpenDialog();
                _modalTitle = modalTitle;
                _excelFileName = excelFileName;
                _excelCaption = excelCaption;

                _data = null;

                _data = await getData();
            }
            catch (Exception ex)
            {
                await JsHelper.ToastError(Js, ex.Message);
            }
            finally
            {
                _modalLoading = false;
                StateHasChanged();
            }
        }

        private async Task OnAssetNameClick(AssetUsageUi row)
        {
            await ModalRef.Close();

            // The dialog is closed first, then the browser goes to the general edit page for the
            // row's user, with the asset id as the id query parameter.
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DocumentationAssetManager_AssetEditGeneral, row.UserId, queryParams: new QueryParams()
            {
                { QueryParam.Id, row.AssetId.ToString() }
            }));
        }
    }
}
