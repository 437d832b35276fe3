/*
 * Draws a text block inside EditorWithLabel: an optional h2 title, then a paragraph holding an
 * optional description and an optional localized learn-more link that opens in a new tab. Title,
 * Description and Link are each skipped when null or empty, but the paragraph is always emitted,
 * so it can render empty. IsDangerText adds the text-danger class only when it is exactly true.
 */
using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

#nullable disable

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Policies
{
    public class TextBlock : ComponentBase
    {
        /// <summary>
        /// Written as a valueless attribute on each element this component emits.
        /// </summary>
        private const string CssScope = "b-6gsg0ndksb";

        [Parameter] public string Title { get; set; }
        [Parameter] public string Description { get; set; }
        [Parameter] public string Link { get; set; }
        [Parameter] public bool? IsDangerText { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "text-block");
            builder.AddAttribute(2, CssScope);
            builder.OpenComponent<EditorWithLabel>(3);
            // The content is passed as EditorWithLabel's ChildContent, so EditorWithLabel decides
            // where it appears.
            builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderContent);
            builder.CloseComponent();
            builder.CloseElement();
        }

        private void RenderContent(RenderTreeBuilder builder)
        {
            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "text-block__container");
            builder.AddAttribute(7, CssScope);

            if (!string.IsNullOrEmpty(Title))
            {
                builder.OpenElement(8, "h2");
                builder.AddAttribute(9, "class", "teams_title");
                builder.AddAttribute(10, CssScope);
                builder.AddContent(11, Title);
                builder.CloseElement();
            }

            builder.OpenElement(12, "p");
            // Null and false both leave only the base class plus a trailing space; true gives
            // "teams_description text-danger".
            builder.AddAttribute(13, "class", "teams_description " + (IsDangerText == true ? "text-danger" : string.Empty));
            builder.AddAttribute(14, CssScope);

            if (!string.IsNullOrEmpty(Description))
            {
                builder.OpenElement(15, "span");
                builder.AddAttribute(16, CssScope);
                builder.AddContent(17, Description);
                builder.CloseElement();
            }

            if (!string.IsNullOrEmpty(Link))
            {
                builder.OpenElement(18, "a");
                // Link is used as the href exactly as given, with no check on its form.
                builder.AddAttribute(19, "href", Link);
                builder.AddAttribute(20, "target", "_blank");
                builder.AddAttribute(21, CssScope);
                builder.AddContent(22, LocalizationHelper.Localize<TextBlock>(this, "LearnMore", null));
                builder.CloseElement();
            }

            // Closes the paragraph, then the container div.
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
