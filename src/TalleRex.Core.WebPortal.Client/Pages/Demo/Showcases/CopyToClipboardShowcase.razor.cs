/*
 * Renders two copy-to-clipboard demos, each pairing a visible span of text with a copy button. The
 * first takes both its span text and TextToCopy from _text, so the two cannot drift apart. The
 * second repeats one literal in the markup and in TextToCopy, and it sets IconClass to choose the
 * button's icon. Neither instance reports anything back, so the component holds no changing state.
 */
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

/// <summary>
/// Showcase for <c>CopyToClipboard</c>.
/// </summary>
public class CopyToClipboardShowcase : ComponentBase
{
    /// <summary>
    /// Read both for display and as TextToCopy, so changing it updates both places at once.
    /// </summary>
    private readonly string _text = "Hello, TalleRex!";

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<ShowcaseSection>(0);
        __builder.AddComponentParameter(1, nameof(ShowcaseSection.Id), "copy-to-clipboard");
        __builder.AddComponentParameter(2, nameof(ShowcaseSection.Title), "CopyToClipboard");
        __builder.AddAttribute(3, nameof(ShowcaseSection.Subtitle), (RenderFragment)((__builder2) => {
            __builder2.AddContent(4, "Tiny icon button that copies a string to clipboard and shows a toast");
        }));
        __builder.AddAttribute(5, nameof(ShowcaseSection.Body), (RenderFragment)((__builder2) => {
            __builder2.OpenElement(6, "div");
            __builder2.AddAttribute(7, "class", "demo-section");
            __builder2.AddMarkupContent(8, "<div class=\"demo-section-header\"><h3>Default</h3></div>\r\n            ");
            __builder2.OpenElement(9, "span");
            __builder2.AddAttribute(10, "class", "mr-2");
            // AddContent encodes the text it is given, unlike the raw markup strings used for the
            // fixed parts of the section.
            __builder2.AddContent(11, _text);
            __builder2.CloseElement();
            __builder2.AddMarkupContent(12, "\r\n            ");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CopyToClipboard>(13);
            __builder2.AddComponentParameter(14, "TextToCopy", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>(this._text));
            __builder2.AddComponentParameter(15, "Title", "Copy value");
            __builder2.CloseComponent();
            __builder2.CloseElement();
            __builder2.AddMarkupContent(16, "\r\n\r\n        ");
            __builder2.OpenElement(17, "div");
            __builder2.AddAttribute(18, "class", "demo-section");
            __builder2.AddMarkupContent(19, "<div class=\"demo-section-header\"><h3>Custom icon</h3></div>\r\n            ");
            // This span text is separate from the TextToCopy literal below; both must be edited
            // together, or the copied value will differ from what is shown.
            __builder2.AddMarkupContent(20, "<span class=\"mr-2\">api-key-xyz-12345</span>\r\n            ");
            __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CopyToClipboard>(21);
            __builder2.AddComponentParameter(22, "TextToCopy", "api-key-xyz-12345");
            __builder2.AddComponentParameter(23, "Title", "Copy API key");
            // A Font Awesome class pair that selects the icon drawn on this button.
            __builder2.AddComponentParameter(24, "IconClass", "fas fa-key");
            __builder2.CloseComponent();
            __builder2.CloseElement();
        }));
        __builder.CloseComponent();
    }
}
