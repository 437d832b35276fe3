/*
 * Blazor page for adjusting a subscription's balance: on init it loads the current balance for the
 * user and record from the query string and builds an adjustment model that starts as a debit.
 * Saving validates the form, sends the model to the ecommerce controller and returns to the
 * subscription edit page, while failures show as a toast. Uploaded file ids arrive as JSON and are
 * appended to the model.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Newtonsoft.Json;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/account/ecommerce/subscriptions/adjust")]
    public partial class Adjust
    {
        private decimal _currentBalance;
        private AdjustmentModel _model = null!;
        private EditForm _form = null!;
        private bool _isLoading;

        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int RecordId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "parentId")]
        public int ParentId { get; set; }

        [Inject]
        protected IEcommerceController EcommerceController { get; set; } = null!;

        [Inject]
        public NavigationManager NavigationManager { get; set; } = null!;

        [Inject]
        protected IJSRuntime Js { get; set; } = null!;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // Both ids come from the query string; a missing parameter stays 0 and is passed on as
            // 0.
            _currentBalance = await EcommerceController.GetSubscriptionBalance(UserId, RecordId);
            _model = new AdjustmentModel { Id = RecordId, UserId = UserId, AdjustmentType = AdjustmentType.Debit }; // по умолчанию снимаем деньги
        }

        private void Back()
        {
            RedirectToSubscription();
        }

        private void RedirectToSubscription()
        {
            // The edit-page URL carries the record and parent ids, formatted with invariant
            // culture so the query values don't depend on the current culture.
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(
                Control.Ecommerce_SubscriptionsEdit,
                UserId,
                queryParams: new QueryParams
                {
                    { QueryParam.Ecommerce_All_RecordId, RecordId.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                    { QueryParam.Ecommerce_All_ParentId, ParentId.ToString(System.Globalization.CultureInfo.InvariantCulture) },
                }));
        }

        private async Task Save()
        {
            if (!await _form?.Validate() || _model == null)
                return;

            // The flag is cleared in finally, so it resets whether the save succeeds or throws.
            _isLoading = true;
            try
            {
                await EcommerceController.AdjustSubscriptionBalance(_model);
                // Navigation happens only after the adjustment call returns without an exception.
                RedirectToSubscription();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _isLoading = false;
            }
        }

        private void OnUploadSuccess(string fileIds)
        {
            if (string.IsNullOrEmpty(fileIds))
                return;
            
            // The payload is a JSON integer array, e.g. "[4,7]" gives ids 4 and 7; the literal
            // "null" yields null and is ignored below.
            var ids = JsonConvert.DeserializeObject<int[]>(fileIds);
            if (ids == null)
                return;
            
            if (_model?.FileIds != null)
            {
                // New ids go after existing ones, e.g. [1] plus [4,7] becomes [1,4,7]; duplicates
                // are kept.
                _model.FileIds = [.._model.FileIds, ..ids];
            }
        }
    }
}
