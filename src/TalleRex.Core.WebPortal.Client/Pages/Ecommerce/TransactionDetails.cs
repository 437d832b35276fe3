/*
 * A page at /account/ecommerce/transaction/details that reads userId, id and returnUrl from the
 * query string. It shows the Transaction component for that user and record inside a
 * PageContainerExt tied to the transaction details control. Below that it renders a Back link
 * whose target comes from GetLocalReturnUrl, which passes returnUrl on only when it resolves under
 * the app's base URI.
 */
using System;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce
{
    [Layout(typeof(MainLayout))]
    [Route("/account/ecommerce/transaction/details")]
    [Authorize]
    public class TransactionDetails : ComponentBase
    {
        [Parameter, SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        [Parameter, SupplyParameterFromQuery(Name = "id")]
        public string RecordId { get; set; }

        [Parameter, SupplyParameterFromQuery(Name = "returnUrl")]
        public string ReturnUrl { get; set; }

        [Inject] protected NavigationManager Navigation { get; set; }

        /// <summary>
        /// Resolves ReturnUrl against Navigation.BaseUri, so a relative path becomes an absolute
        /// URI under the base. An absolute URL on another host, or one that cannot be parsed,
        /// yields null. A null or empty ReturnUrl is returned unchanged.
        /// </summary>
        private string GetLocalReturnUrl()
        {
            if (string.IsNullOrEmpty(ReturnUrl))
                return ReturnUrl;

            var baseUri = new Uri(Navigation.BaseUri);
            if (!Uri.TryCreate(baseUri, ReturnUrl, out var target))
                return null;

            // The prefix test ignores case, and on success the original ReturnUrl string is
            // returned, not the resolved absolute form.
            return target.AbsoluteUri.StartsWith(baseUri.AbsoluteUri, StringComparison.OrdinalIgnoreCase)
                ? ReturnUrl
                : null;
        }

        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<PageContainerExt>(0);
            __builder.AddComponentParameter(1, "Control", Control.Ecommerce_TransactionDetails);
            // Access is the enum's default value wrapped in a nullable, so the container gets a
            // value, not null.
            __builder.AddComponentParameter(2, "Access", new AuthAccessType?(default(AuthAccessType)));
            __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
                __builder2.OpenComponent<Transaction>(4);
                __builder2.AddComponentParameter(5, "UserId", UserId);
                __builder2.AddComponentParameter(6, "RecordId", RecordId);
                __builder2.CloseComponent();
                __builder2.AddMarkupContent(7, "\r\n    ");
                __builder2.OpenComponent<LinkButton>(8);
                __builder2.AddComponentParameter(9, "IconClass", "fas fa-arrow-alt-left");
                // The link gets null whenever returnUrl fails the base URI check in
                // GetLocalReturnUrl.
                __builder2.AddComponentParameter(10, "Url", GetLocalReturnUrl());
                __builder2.AddAttribute(11, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((__builder3) => {
                    __builder3.AddContent(12, LocalizationHelper.Localize<TransactionDetails>(this, "Back"));
                }));
                __builder2.CloseComponent();
            }));
            __builder.CloseComponent();
        }
    }
}
