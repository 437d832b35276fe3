/*
 * Routes the subscription cart page and receives the user ID, a context string from the query, and
 * the cascading ViewMode; the code here holds no logic of its own.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/account/ecommerce/subscriptions/cart")]
    public partial class CartPage : ComponentBase
    {
        [CascadingParameter]
        public ViewMode ViewMode { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        /// <summary>
        /// This is null when the query has no context parameter.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "context")]
        public string Context { get; set; }
    }
}
