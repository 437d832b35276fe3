/*
 * Shows one user's payment profiles in a table that loads its rows through GetData, with actions
 * to add and delete. Adding navigates to the edit page with no record id. Deleting asks for
 * confirmation, calls the controller, shows a success toast and reloads the table, and any failure
 * along that path is shown as an error toast.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.PaymentProfiles;

public partial class PaymentProfilesTab : ComponentBase
{
    [Parameter] public int SelectedUserId { get; set; }

    private SimpleTable<PaymentProfileRow> _table;

    [Inject] protected IEcommerceController EcommerceController { get; set; }
    [Inject] public NavigationManager NavigationManager { get; set; }
    [Inject] protected IJSRuntime Js { get; set; }

    private async Task<PaymentProfileRow[]> GetData()
    {
        return await EcommerceController.GetCustomerPaymentProfiles(SelectedUserId);
    }

    private void AddNew()
    {
        // Unlike the link back from the payment page, this adds no record id query parameter.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Ecommerce_PaymentProfilesEdit, SelectedUserId));
    }

    private async Task Delete(int id)
    {
        // Ids of zero or less are rejected before the confirm dialog is shown, because && stops at
        // the first false.
        bool confirmed = id > 0 && await JsHelper.Confirm(Js, this.Localize("DeleteConfirmation"));

        if (confirmed)
        {
            try
            {
                await EcommerceController.DeleteCustomerPaymentProfile(SelectedUserId, id);
                await JsHelper.ToastSuccess(Js, this.Localize("DeleteSuccess"));
                // This refreshes the rows through GetData once the delete and the success toast
                // have completed.
                await _table?.Reload(true);
            }
            catch (Exception ex)
            {
                // A failure in deleting, toasting or reloading ends up here and is shown with the
                // localized DeleteFailure text.
                await ErrorHelper.ToastError(Js, ex, this.Localize("DeleteFailure"));
            }
        }
    }
}
