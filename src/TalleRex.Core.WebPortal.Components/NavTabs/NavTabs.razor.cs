using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;

namespace TalleRex.Core.WebPortal.Components.NavTabs
{
    public class NavTabs : ComponentBase
    {
        #region Properties

        [Parameter]
        public NavTabItem[] Items { get; set; }

        [Parameter]
        public string? Class { get; set; }

        [Parameter]
        public string? ItemClass { get; set; }

        [Parameter]
        public RenderFragment<NavTabItem>? ItemTemplate { get; set; }

        /// <summary>
        /// Optional: When provided, clicking a non-active tab fires this callback
        /// instead of navigating via <c>&lt;a href&gt;</c>, for in-component switching.
        /// </summary>
        [Parameter]
        public EventCallback<NavTabItem> OnTabSelected { get; set; }

        private static readonly IReadOnlyDictionary<string, object> EmptyAttributes =
            new Dictionary<string, object>();

        [CascadingParameter]
        public ViewMode ViewMode { get; set; }

        #endregion

        #region Methods

        /// <summary>Bootstrap nav-tabs renderer — <c>&lt;ul class="nav nav-tabs"&gt;</c>
        /// (<c>nav-pills</c> in VW view mode) with <c>&lt;li
        /// class="nav-item"&gt;</c> per item; active items get <c>nav-link active</c>
        /// classes + <c>role="tab"</c> + <c>aria-current</c> + <c>aria-selected</c>,
        /// non-active items use the same with <c>href</c> + <c>aria-selected="false"</c>.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "ul");
            // ViewMode may not be cascaded, so a null ViewMode falls back to "nav-tabs". A null
            // Class leaves a trailing space in the class list.
            builder.AddAttribute(1, "class", $"nav {(ViewMode?.IsVw == true ? "nav-pills" : "nav-tabs")} {Class}");
            builder.AddAttribute(2, "role", "tablist");

            var items = Items;
            // A null Items array renders an empty tablist instead of throwing.
            foreach (var item in items ?? Enumerable.Empty<NavTabItem>())
            {
                builder.OpenElement(3, "li");
                builder.AddAttribute(4, "class", "nav-item");

                // The active item is rendered as a span with no href, so clicking the current tab
                // never navigates or fires OnTabSelected.
                if (item.IsActive)
                {
                    builder.OpenElement(5, "span");
                    builder.AddAttribute(6, "class", $"nav-link {ItemClass} active");
                    builder.AddAttribute(7, "role", "tab");
                    builder.AddAttribute(8, "aria-current", "page");
                    builder.AddAttribute(9, "aria-selected", "true");
                    builder.AddContent(10, RenderLabel(item));
                    builder.CloseElement();
                }
                else
                {
                    builder.OpenElement(11, "a");
                    builder.AddAttribute(12, "class", $"nav-link {ItemClass}");
                    builder.AddAttribute(13, "href", item.Url);
                    builder.AddAttribute(14, "role", "tab");
                    builder.AddAttribute(15, "aria-selected", "false");
                    /*
                    * Click interception attaches only when a consumer subscribes to
                    * OnTabSelected; otherwise the link keeps its native navigation.
                    */
                    builder.AddEventPreventDefaultAttribute(16, "onclick", OnTabSelected.HasDelegate);
                    // The dictionary is empty when there is no subscriber, so a native link
                    // carries no Blazor click handler.
                    builder.AddMultipleAttributes(17, GetClickAttributes(item));
                    builder.AddContent(18, RenderLabel(item));
                    builder.CloseElement();
                }

                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Resolves the <see cref="RenderFragment"/> for an item's label — uses
        /// <see cref="ItemTemplate"/> when supplied, otherwise renders the
        /// item's <see cref="NavTabItem.Text"/> directly.
        /// </summary>
        private RenderFragment RenderLabel(NavTabItem item)
        {
            // The template, when given, replaces the Text fallback completely.
            return ItemTemplate?.Invoke(item) ?? (builder => builder.AddContent(0, item.Text));
        }

        /// <summary>
        /// Builds the per-item click attributes. The <c>onclick</c> attribute is
        /// ABSENT unless <see cref="OnTabSelected"/> is subscribed;
        /// the paired <c>@onclick:preventDefault</c> stays a separate attribute.
        /// </summary>
        private IReadOnlyDictionary<string, object> GetClickAttributes(NavTabItem item)
        {
            if (!OnTabSelected.HasDelegate)
            {
                // A single shared empty dictionary is reused on every render, so nothing is
                // allocated when there are no subscribers.
                return EmptyAttributes;
            }
            return new Dictionary<string, object>
            {
                ["onclick"] = EventCallback.Factory.Create(this, () => OnTabSelected.InvokeAsync(item))
            };
        }

        #endregion
    }

    public class NavTabItem
    {
        public bool IsActive { get; set; }

        public string Text { get; set; }

        public string Url { get; set; }
    }
}
