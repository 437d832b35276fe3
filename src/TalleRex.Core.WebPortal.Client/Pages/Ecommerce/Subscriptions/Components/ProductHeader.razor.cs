/*
 * Header component that shows one subscription's caption and product image, plus content supplied
 * by the caller. Each time parameters are set, it loads data for RecordId unless that id is
 * already loaded. The load follows the subscription to its price and the price to its product,
 * then fetches the caption.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions.Components
{
    public partial class ProductHeader
    {
        [Inject]
        public IEcommerceController EcommerceController { get; set; }

        [Parameter] 
        public int RecordId { get; set; }

        [Parameter] 
        public int UserId { get; set; }

        [Parameter] 
        public RenderFragment HeaderContent { get; set; }

        private string _caption;

        private int _imageId;

        /// <summary>
        /// Id of the record whose data is currently held, used to skip reloading when the parent
        /// re-renders with the same id.
        /// </summary>
        private int _loadedRecordId;

        #region Lifecycle events

        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();
            // Zero or negative ids and an unchanged id do no work, so re-renders don't repeat the
            // four calls.
            if (RecordId <= 0 || RecordId == _loadedRecordId)
                return;
            // Set before the awaits, so a parameter update with the same id that arrives while
            // these calls run returns early instead of loading twice.
            _loadedRecordId = RecordId;
            var subscription = await EcommerceController.GetEcSubscription(UserId, RecordId);
            // Each call needs the previous result: the subscription supplies PriceId, and the
            // price supplies PlanId, which is used as the product id.
            var price = await EcommerceController.GetProductPrice(subscription.PriceId);
            var product = await EcommerceController.GetEcProduct(price.PlanId);
            _caption = await EcommerceController.GetEcSubscriptionCaption(UserId, RecordId);
            // A missing product leaves the image id at 0.
            _imageId = product?.ImageId ?? 0;
        }

        #endregion
    }
}
