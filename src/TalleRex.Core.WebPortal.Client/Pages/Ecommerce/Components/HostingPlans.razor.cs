/*
 * Shows the plans of one hosting-plan group and adds a chosen plan to the cart. Whenever
 * parameters arrive with a group, display items are rebuilt from the group's plans and the current
 * cart. Purchase puts the plan into the cart's HostingPlans dictionary, saves the whole cart to
 * local storage and then notifies the parent.
 */
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components
{
    public partial class HostingPlans
    {
        /// <summary>
        /// One sanitizer is created per component and reused for every plan's product info.
        /// </summary>
        private readonly DefaultHtmlSanitizer _defaultHtmlSanitizer = new();
        private HostingPlanInfoUi[] _items;
        [Parameter] public HostingPlanGroupUi Group { get; set; }
        [Parameter] public ProductEditModel ParentPlan { get; set; }
        [Parameter, EditorRequired] public CartDataUi CartData { get; set; }
        [Parameter] public EventCallback OnAddHostingPlanToCart { get; set; }
        [Parameter] public int UserId { get; set; }
        [Inject] protected IEcommerceController EcommerceController { get; set; }
        [Inject] public ILocalStorageService LocalStorage { get; set; }
        [Inject] protected IJSRuntime Js { get; set; }
        protected override async Task OnParametersSetAsync()
        {
            await base.OnParametersSetAsync();

            if (Group != null)
                _items = await GetHostingPlans(Group);
        }

        private async Task<HostingPlanInfoUi[]> GetHostingPlans(HostingPlanGroupUi group)
        {
            // Without cart data no plans are listed, since the enabled and in-cart flags both
            // depend on it.
            if (CartData == null)
                return [];

            var items = new List<HostingPlanInfoUi>();

            // Each plan's prices are awaited in turn, so a group of five plans makes five calls to
            // the controller one after another before any item is shown.
            foreach (var (plan, index) in group.Items.Select((value, index) => (value, index)))
            {
                // A plan is enabled when there is no parent plan or the cart is in
                // new-subscription mode. IsInCart is read once here, so it changes only when
                // parameters are set again.
                items.Add(new HostingPlanInfoUi
                {
                    PlanId = plan.PlanId,
                    Name = plan.Name,
                    ProductInfo = _defaultHtmlSanitizer.Sanitize(plan.ProductInfo),
                    Prices = await EcommerceController.GetProductPrices(plan.PlanId),
                    Popular = plan.Popular,
                    Enabled = ParentPlan == null || CartData.IsNewSubscriptionMode,
                    IsInCart = CartData.HostingPlans.ContainsKey(plan.PlanId)
                });
            }

            return items.ToArray();
        }

        private async Task Purchase(int planId)
        {
            if (CartData == null)
                return;

            // TryAdd returns false when the plan id is already a key, so a repeated purchase goes
            // to the error toast and the cart is not saved again.
            if (CartData.HostingPlans.TryAdd(planId, new CartProductInfoUi {Qty = 1}))
            {
                // The cart is stored under a key built from UserId after it has been changed, so
                // the saved copy includes the new plan.
                await LocalStorage.SetItemAsync(EcommerceHelper.CartDataKey(UserId, false), CartData);
                // The parent is notified only if it supplied a handler.
                if (OnAddHostingPlanToCart.HasDelegate)
                    await OnAddHostingPlanToCart.InvokeAsync();
            }
            else
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<HostingPlans>(this, "PurchaseError"));
        }
    }
}
