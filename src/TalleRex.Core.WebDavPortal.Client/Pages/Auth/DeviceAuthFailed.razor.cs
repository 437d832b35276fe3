/*
 * Renders the page shown when device authentication fails: a centered card with a red cross icon,
 * a localized title, the error text from the "error" query parameter, and localized advice to
 * close and retry. The render tree is built by hand, and Indent markup between siblings adds
 * line-break whitespace to the HTML.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebDavPortal.Client.Shared;
using TalleRex.Core.WebDavPortal.Shared.Helpers;

namespace TalleRex.Core.WebDavPortal.Client.Pages.Auth
{
    [Layout(typeof(LoginLayout))]
    [Microsoft.AspNetCore.Components.Route("/auth/device-auth-failed")]
    public class DeviceAuthFailed : ComponentBase
    {
        /// <summary>
        /// Added as raw markup between sibling elements so the rendered HTML gets this line break
        /// and spacing.
        /// </summary>
        private const string Indent = "\r\n            ";

        /// <summary>
        /// Static HTML inserted through AddMarkupContent, so it is emitted as markup rather than
        /// escaped text.
        /// </summary>
        private const string FailureIcon =
            "<div style=\"width: 64px; height: 64px; border-radius: 50%; background: rgba(220, 53, 69, 0.1); " +
            "display: inline-flex; align-items: center; justify-content: center; margin-bottom: 1rem;\">" +
            "<i class=\"fal fa-times fa-2x\" style=\"color: #dc3545;\"></i></div>" + Indent;

        [Inject]
        private IStringLocalizer<DeviceAuthFailed> Loc { get; set; }

        /// <summary>
        /// Bound from the "error" query value, and null when it is absent, in which case the error
        /// paragraph has no text.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "error")]
        public string? ErrorMessage { get; set; }

        /// <summary>
        /// The sequence numbers 0 to 21 are literals that must stay stable and increasing in source
        /// order so the renderer can match frames between renders.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Outer column and card
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "col-xl-5 col-lg-6 col-md-7 ml-auto mr-auto");
            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "card rounded-plus bg-faded shadow-sm");
            builder.AddAttribute(4, "style", "padding: 2.5rem 2rem;");

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "text-center py-4");
            builder.AddMarkupContent(7, FailureIcon);

            // Title
            builder.OpenElement(8, "h4");
            builder.AddAttribute(9, "class", "fw-500");
            builder.AddAttribute(10, "style", "font-size: 1.25rem;");
            builder.AddContent(11, LocalizationHelper.Localize(this, "Title", null));
            builder.CloseElement();
            builder.AddMarkupContent(12, Indent);

            // Error text from the query string
            builder.OpenElement(13, "p");
            builder.AddAttribute(14, "class", "text-muted");
            builder.AddAttribute(15, "style", "font-size: 0.9rem;");
            // AddContent writes the value as text, so any HTML in the query string appears
            // literally instead of being parsed.
            builder.AddContent(16, ErrorMessage);
            builder.CloseElement();
            builder.AddMarkupContent(17, Indent);

            // Advice to close and retry
            builder.OpenElement(18, "p");
            builder.AddAttribute(19, "class", "text-muted mt-3");
            builder.AddAttribute(20, "style", "font-size: 0.9rem;");
            builder.AddContent(21, LocalizationHelper.Localize(this, "CloseAndRetry", null));
            builder.CloseElement();

            // Closes the text-center div, the card and the outer column in turn, one for each
            // remaining OpenElement.
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }
    }
}
