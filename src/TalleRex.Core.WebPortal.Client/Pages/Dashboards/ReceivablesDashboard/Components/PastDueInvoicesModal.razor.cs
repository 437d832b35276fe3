/*
 * Opens a modal listing a user's past-due invoices. Open stores the user ID, name and days past
 * due, re-renders, reloads the invoice table and only then shows the dialog, all under a spinner.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.ReceivablesDashboard.Components
{
    public partial class PastDueInvoicesModal
    {
        [Inject] protected IJSRuntime Js { get; set; }
        [Inject] protected IEcommerceController EcommerceController { get; set; }

        private ModalDialog _modal;
        private SimpleTable<InvoiceRow> _table;
        private int _userId;
        private string _userName;
        private int _daysPastDue;

        public async Task Open(int userId, string userName, int daysPastDue)
        {
            var spinner = await JsHelper.ShowSpinner(Js);
            try
            {
                _userId = userId;
                _userName = userName;
                _daysPastDue = daysPastDue;
                StateHasChanged();
                // Runs after the fields are set and rendered; if the reload throws, OpenDialog is
                // skipped and the error is shown as a toast instead.
                await _table.Reload(true);
                await _modal.OpenDialog();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                // ShowSpinner may return null, so disposal is guarded; the finally block removes
                // the spinner on success or failure.
                if (spinner != null)
                    await spinner.DisposeAsync();
            }
        }
    }
}
