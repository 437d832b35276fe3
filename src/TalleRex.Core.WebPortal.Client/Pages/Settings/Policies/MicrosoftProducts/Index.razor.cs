/*
 * Code-behind for an authorized settings page that shows Microsoft products in a table and a
 * dialog of service plans for one product. Import wraps the controller's import call and a table
 * reload in the table's loading display, then shows a success toast, or an error toast if either
 * step throws. OpenServicePlansDialog records the chosen product id, resets the plan table when it
 * exists, then opens the dialog.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.MicrosoftProducts
{
    [Authorize]
    [Authorize(Policy = "AccessToPolicies")]
    [Layout(typeof(MainLayout))]
    [Route("/settings/policies/microsoft-products/index")]
    public partial class Index : ComponentBase
    {
        private ModalDialog? _servicePlansDialog;
        private SimpleTable<MicrosoftProductUi> _table;
        private SimpleTable<MicrosoftServicePlanUi>? _servicePlans;
        /// <summary>
        /// Set by OpenServicePlansDialog before the plan table is reset and the dialog opened.
        /// </summary>
        private string _productId;

        [Inject] protected IJSRuntime Js { get; set; }
        [Inject] protected Controllers.MicrosoftOnline.IMicrosoftOnlineSharedController
            MicrosoftOnlineSharedController { get; set; }

        private async Task Import()
        {
            try
            {
                await _table.ShowLoading(async () =>
                {
                    await MicrosoftOnlineSharedController.ImportMicrosoftProductsFromInternet();
                    // Reloading inside the callback keeps the loading display up until the
                    // imported rows are fetched.
                    await _table.Reload(true);
                });
                // Reached only when both the import and the reload completed without throwing.
                await JsHelper.ToastSuccess(Js);
            }
            catch (System.Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        private async Task OpenServicePlansDialog(string productId)
        {
            // Stored first so the reset and the dialog opening run with the new product id already
            // in place.
            _productId = productId;

            if (_servicePlans != null)
            {
                await _servicePlans.Reset();
            }

            await _servicePlansDialog?.OpenDialog();
        }
    }
}
