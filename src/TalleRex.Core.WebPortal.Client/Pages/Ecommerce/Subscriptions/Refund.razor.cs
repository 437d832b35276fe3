/*
 * Loads a customer's payment profiles and one subscription, then submits a refund for that
 * subscription and returns to the subscription's edit page. Initialization builds the list of
 * refund targets and seeds the refund model with the subscription's current payment profile. Add
 * validates the form, sends the refund while a spinner is shown, and redirects on success;
 * failures appear as a toast and keep the user on the page.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/account/ecommerce/subscriptions/refund")]
    public partial class Refund : ComponentBase
    {
        /// <summary>
        /// These values are bound from the query string, so any missing value arrives as 0.
        /// </summary>
        [Parameter] [SupplyParameterFromQuery(Name = "userId")] public int UserId { get; set; }
        [Parameter] [SupplyParameterFromQuery(Name = "id")] public int RecordId { get; set; }
        [Parameter] [SupplyParameterFromQuery(Name = "parentId")] public int ParentId { get; set; }

        [Inject] public NavigationManager NavigationManager { get; set; }

        [Inject] protected IEcommerceController EcommerceController { get; set; }
        [Inject] protected IEcommercePoliciesController EcommercePoliciesController { get; set; }
        [Inject] protected IJSRuntime Js { get; set; }

        private DropdownItem<int?>[] _paymentProfiles;
        private RefundModel _model;
        private bool _isUpdating;
        private EditForm _form;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            var paymentProfileRows = await EcommerceController.GetCustomerPaymentProfiles(UserId);
            // A null profile name becomes an empty string, so every dropdown item has display
            // text.
            var paymentProfiles = paymentProfileRows.Select(x => new DropdownItem<int?>(x.Id, x.Name ?? string.Empty)).ToList();
            var creditLimitPolicySettings = await EcommercePoliciesController.GetCreditLimitPolicySettings(UserId);
            if (creditLimitPolicySettings.Enabled)
            {
                // The credit account goes first and uses a null id, which the nullable item type
                // keeps distinct from every real profile id.
                paymentProfiles.Insert(0, new DropdownItem<int?>(null, LocalizationHelper.Localize<Refund>(this, "CreditAccount")));
            }

            _paymentProfiles = paymentProfiles.ToArray();

            var model = new RefundModel
            {
                UserId = UserId,
                SubscriptionId = RecordId,
            };

            var subscriptionUi = await EcommerceController.GetEcSubscription(UserId, RecordId);
            model.PaymentProfileId = subscriptionUi.PaymentProfileId;
            // The model is assigned only after every load has finished, so until then it stays
            // null and Add refuses to submit.
            _model = model;
        }

        private void RedirectToSubscription()
        {
            // Passing RecordId and ParentId with invariant formatting makes the edit page reopen
            // this same subscription under its parent.
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsEdit, UserId, 
                queryParams: new QueryParams
                {
                    {QueryParam.Ecommerce_All_RecordId, RecordId.ToString(CultureInfo.InvariantCulture)},
                    {QueryParam.Ecommerce_All_ParentId, ParentId.ToString(CultureInfo.InvariantCulture)},
                }));
        }

        private async Task<bool> Add()
        {
            var isValid = await _form?.Validate();

            // Stops submission when validation fails or initialization has not yet produced a
            // model.
            if (!isValid || _model == null)
                return false;

            try
            {
                // The flag stays set during the request, and the finally block clears it on both
                // success and failure.
                _isUpdating = true;

                // The spinner is disposed when the block exits, including when the refund call
                // throws.
                await using (var spinner = await JsHelper.ShowSpinner(Js))
                {
                    await EcommerceController.ProcessEcSubscriptionRefund(_model);

                    // Navigation runs only if the refund call completed without throwing.
                    RedirectToSubscription();
                }
            }
            catch (Exception exc)
            {
                await ErrorHelper.ToastError(Js, exc);

                // Returning false after the toast lets the caller know the refund did not happen.
                return false;
            }
            finally
            {
                _isUpdating = false;
            }

            return true;
        }
    }
}
