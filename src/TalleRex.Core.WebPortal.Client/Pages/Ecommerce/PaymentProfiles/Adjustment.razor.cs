/*
 * Blazor page that adjusts the balance of one customer's payment profile, chosen by the userId and
 * id query values. On initialization it fetches the profile for its credit account name, which
 * becomes the title caption. It also fetches the current balance for display, then seeds a credit
 * adjustment model. Save validates the form, submits the model and returns to the profile's edit
 * page. Uploaded file ids are merged into the model as they arrive.
 */
using System.Globalization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Components.Dropzone;
using Microsoft.JSInterop;
using Newtonsoft.Json;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.PaymentProfiles
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/account/ecommerce/payment-profiles/adjustment")]
    public partial class Adjustment
    {
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int RecordId { get; set; }

        [CascadingParameter]
        public ViewMode ViewMode { get; set; }

        [Inject]
        protected IEcommerceController EcommerceController { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        protected IJSRuntime Js { get; set; }

        private string _caption;

        /// <summary>
        /// The balance is shown as text, formatted with the user's culture and the "F" specifier;
        /// for example, 1234.5 becomes "1234.50" under en-US.
        /// </summary>
        private string _currentBalance;
        /// <summary>
        /// Built at the end of OnInitializedAsync, so it stays null until both loads finish; Save
        /// and OnUploadSuccess check for that.
        /// </summary>
        private AdjustmentModel _model;

        private EditForm _form;

        private bool _isLoading;

        #region Lifecycle events

        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            var item = await EcommerceController.GetCustomerPaymentProfile(UserId, RecordId);

            // A profile without a credit account leaves the caption null, and GetTitle then shows
            // only the control name.
            _caption = item.CreditAccount?.CreditAccountName;

            var balance = await EcommerceController.GetPaymentProfileBalance(UserId, RecordId);

            _currentBalance = balance.ToString("F", CultureInfo.CurrentCulture);

            // New adjustments start as credits, tied to the user and record from the query string.
            _model = new AdjustmentModel
            {
                Id = RecordId,
                UserId = UserId,
                AdjustmentType = AdjustmentType.Credit
            };
        }

        #endregion

        private void Back()
        {
            RedirectToSubscription();
        }

        private void RedirectToSubscription()
        {
            // Goes back to this payment profile's edit page. The record id is written with the
            // invariant culture so the query value has no culture-specific formatting, and false
            // keeps navigation client-side instead of forcing a full reload.
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Ecommerce_PaymentProfilesEdit, UserId,
                queryParams: new QueryParams
                {
                    {
                        QueryParam.Ecommerce_All_RecordId, RecordId.ToString(CultureInfo.InvariantCulture)
                    }
                }), false);
        }
        
        #region Save
        private async Task Save()
        {
            // Stops before any call when the form reports invalid input or the model has not been
            // built yet.
            if (await _form?.Validate() == false || _model == null)
            {
                return;
            }

            // _isLoading stays raised while the call runs and is cleared in finally, whether the
            // call succeeds or fails.
            _isLoading = true;
            try
            {
                await EcommerceController.AdjustPaymentProfileBalance(_model);
                // The redirect happens only after a successful adjustment; a failure is shown as a
                // toast and the user stays on the page.
                RedirectToSubscription();
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
            finally
            {
                _isLoading = false;
            }
        }
        #endregion

        private void OnUploadSuccess(string fileIds)
        {
            if (string.IsNullOrEmpty(fileIds))
            {
                return;
            }

            // The upload result arrives as a JSON array of ids, such as "[7,8]".
            var deserializedFileIds = JsonConvert.DeserializeObject<int[]>(fileIds);

            if (deserializedFileIds == null)
            {
                return;
            }

            if (_model?.FileIds != null)
            {
                // Ids are appended, not replaced, and duplicates are kept: FileIds [3] plus
                // "[7,8]" gives [3,7,8]. Nothing is added while FileIds is null.
                _model.FileIds = _model.FileIds.Concat(deserializedFileIds).ToArray();
            }
        }

        private string GetTitle(string controlName)
        {
            // With controlName "Adjustment" and caption "Card A", the title reads "Adjustment -
            // Card A".
            return _caption == null ? controlName : $"{controlName} - {_caption}";
        }
    }
}
