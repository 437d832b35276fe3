/*
 * Blazor page for adding or editing a customer's payment profile, where a positive id query value
 * means an existing record. The code here handles only what follows a save, leaving the page, and
 * the title. The userId, Checkout and context query values decide where the user goes next.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.PaymentProfiles
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/account/ecommerce/payment-profiles/edit")]
    public partial class Edit
    {
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int RecordId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "context")]
        public string Context { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "Checkout")]
        public bool Checkout { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        protected IJSRuntime Js { get; set; }

        private async Task Save()
        {
            // An existing record stays on the page and only shows a success toast.
            if (RecordId > 0)
            {
                await JsHelper.ToastSuccess(Js);
            }
            else if (!Checkout)
            {
                // A new profile added outside checkout returns to the subscriptions page.
                Exit();
            }
            else
            {
                // During checkout, a new profile moves on to the subscription summary, with the
                // context query value passed along unchanged.
                NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsAddSummary, UserId,
                    queryParams: new QueryParams
                    {
                        { QueryParam.Context, Context }
                    }), false);
            }
        }

        private void Exit()
        {
            // Opens the subscriptions page on its payment profiles tab, sending the tab as the
            // enum's integer value.
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Ecommerce_Subscriptions, UserId,
                queryParams: new QueryParams
                {
                    { QueryParam.Tab, ((int)EcommerceViewTab.PaymentProfiles).ToString() }
                }), false);
        }

        private string GetTitle(string controlName)
        {

            // The prefix is the localized word for "Edit" or "Add", chosen by RecordId; with
            // RecordId 0 and controlName "Payment profile", the title reads "Add Payment profile"
            // before translation.
            return
                $"{LocalizationHelper.Localize<Edit>(this, RecordId > 0 ? "Edit" : "Add")} {controlName}";
        }
    }
}
