/*
 * Renders the final wizard step as static content: a localized completion message inside nested
 * layout divs, with no injected services, state or handlers.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.FirstLoginSetup
{
    /// <summary>
    /// The step representing the successful completion of the setup assistant.
    /// </summary>
    public class FinishStep : ComponentBase
    {
        /// <inheritdoc />
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The message is added as text content, so the localized string is HTML-encoded rather
            // than interpreted as markup.
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "first-setup-wizard-step-content");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "col-xs-12 margin-top-20");
            builder.OpenElement(4, "span");
            builder.AddContent(5, LocalizationHelper.Localize<FinishStep>(this, "lblFinish"));
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
