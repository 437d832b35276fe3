/*
 * Records an offline payment against one customer payment profile, identified by the userId and id
 * query values. On initialization it reads that profile only to build a caption. It then fills the
 * dropdown with the user's profiles that have no credit account and preselects the first of them
 * in the model. Uploaded file ids are merged into the model as uploads finish, and Save sends the
 * model to the ecommerce controller. Save and Back both return to the edit page for the same
 * record.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.JSInterop;
using Newtonsoft.Json;
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.PaymentProfiles
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/account/ecommerce/payment-profiles/offline-payment")]
    public partial class OfflinePayment : ComponentBase
    {
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int RecordId { get; set; }

        [Inject]
        protected IEcommerceController EcommerceController { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        protected IJSRuntime Js { get; set; }

        private string? _caption;
        private DropdownItem<int>[]? _paymentProfiles;

        private OfflinePaymentModel? _model;
        private EditForm? _form;

        private bool _isLoading;

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            var profile = await EcommerceController.GetCustomerPaymentProfile(UserId, RecordId);
            // The caption stays null when the profile has no credit account, and GetTitle then
            // shows the bare control name.
            _caption = profile.CreditAccount?.CreditAccountName;

            var x = await EcommerceController.GetCustomerPaymentProfiles(UserId);
            // Only profiles without a credit account are offered, and a null name shows as empty
            // text.
            _paymentProfiles = x.Where(o => o.CreditAccount is null)
                .Select(o => new DropdownItem<int>(o.Id, o.Name ?? string.Empty))
                .ToArray();

            _model = new OfflinePaymentModel
            {
                Id = RecordId,
                UserId = UserId,
                PaymentProfileId = _paymentProfiles.FirstOrDefault()?.Key ?? 0
            };
        }

        private void Back()
        {
            RedirectToSubscription();
        }

        private void RedirectToSubscription()
        {
            // The invariant culture keeps the record id in the query string independent of the
            // user's locale.
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Ecommerce_PaymentProfilesEdit, UserId,
                queryParams: new QueryParams
                {
                    { QueryParam.Ecommerce_All_RecordId, RecordId.ToString(CultureInfo.InvariantCulture) }
                }), false);
        }

        private async Task Save()
        {
            // _form is expected to be bound by the markup before Save runs, and invalid input
            // returns before the loading flag is set.
            if (!await _form!.Validate() || _model is null)
            {
                return;
            }

            _isLoading = true;

            try
            {
                await EcommerceController.ProcessPaymentProfileOfflinePayment(_model);
                // Navigation happens only on success, so a failed call keeps the user on the page
                // and shows a toast.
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

        private void OnUploadSuccess(string? fileIds)
        {
            if (string.IsNullOrEmpty(fileIds))
                return;

            // fileIds is a JSON array such as "[4,7]", so existing FileIds [1] become [1,4,7].
            var obj = JsonConvert.DeserializeObject<int[]>(fileIds);

            if (obj is null)
                return;

            // New ids are kept only when the model already holds a FileIds collection.
            if (_model?.FileIds is not null)
            {
                _model.FileIds = [.. _model.FileIds.Concat(obj)];
            }
        }

        private string GetTitle(string controlName)
            => _caption is null ? controlName : $"{controlName} - {_caption}";
    }
}
