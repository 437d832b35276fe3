using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components
{
    /// <summary>
    /// Toolbar cart link with the number of products held in the user's client-side cart.
    /// </summary>
    public class ShoppingCartIcon : ComponentBase
    {
        private int _count;

        [Parameter] public int UserId { get; set; }
        [Parameter] public string Context { get; set; }
        [Parameter] public bool IsAlwaysVisible { get; set; }
        [Inject] public ILocalStorageService LocalStorage { get; set; }

        protected override async Task OnParametersSetAsync() => await UpdateIcon();

        /// <summary>
        /// Re-reads the cart from local storage; pages call it after they change the cart.
        /// </summary>
        public async Task UpdateIcon()
        {
            var cartData = await LocalStorage.GetItemAsync<CartDataUi>(EcommerceHelper.CartDataKey(UserId));
            _count = cartData == null ? 0 : cartData.HostingPlans.Count + cartData.Addons.Count;
            StateHasChanged();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            if (!IsAlwaysVisible && _count == 0)
                return;

            builder.OpenElement(0, "a");
            builder.AddAttribute(1, "class", "btn btn-default shopping-cart-icon");
            builder.AddAttribute(2, "href", UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsCart, UserId, queryParams: new QueryParams { { QueryParam.Context, Context } }));
            builder.AddMarkupContent(3, "<i class=\"fal fa-shopping-cart\"></i>");
            builder.OpenElement(4, "span");
            builder.AddAttribute(5, "class", "badge badge-primary ml-1");
            builder.AddContent(6, _count);
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
