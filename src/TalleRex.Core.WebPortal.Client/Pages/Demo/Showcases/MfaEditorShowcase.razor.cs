/*
 * Renders three MfaEditor instances in a ShowcaseSection to show the default digit count, an
 * explicit count of four and a disabled state. The first two read from and write back to their own
 * string fields through Value and ValueChanged. Only the first echoes its code under the editor.
 * The disabled editor gets a fixed literal and no callback, so nothing it does reaches this
 * component's state.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class MfaEditorShowcase : ComponentBase
{
    /// <summary>
    /// Both start null, and each is replaced only by its own editor's ValueChanged callback.
    /// </summary>
    private string _code;
    private string _code4;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShowcaseSection>(0);
        builder.AddComponentParameter(1, "Id", "mfa-editor");
        builder.AddComponentParameter(2, "Title", "MfaEditor");
        builder.AddAttribute(3, "Subtitle", (RenderFragment)(subtitle =>
            subtitle.AddContent(4, "Multi-digit one-time code editor for MFA flows")));
        builder.AddAttribute(5, "Body", (RenderFragment)(body =>
        {
            body.OpenElement(6, "div");
            body.AddAttribute(7, "class", "demo-section");
            body.AddMarkupContent(8, "<div class=\"demo-section-header\"><h3>6 digits (default)</h3>\r\n                <span></span></div>\r\n            ");
            // No DigitsCount is passed here, so the count comes from MfaEditor's own default,
            // which the header labels as six digits.
            body.OpenComponent<MfaEditor>(9);
            body.AddComponentParameter(10, "Autofocus", false);
            body.AddComponentParameter(11, "Value", _code);
            // With this as receiver, the callback re-renders the showcase after storing the value,
            // which refreshes the Code line below.
            body.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _code = value));
            body.CloseComponent();
            body.AddMarkupContent(13, "\r\n            ");
            body.OpenElement(14, "div");
            body.AddAttribute(15, "class", "mt-2");
            body.AddContent(16, "Code: ");
            body.AddContent(17, _code);
            body.CloseElement();
            body.CloseElement();
            body.AddMarkupContent(18, "\r\n\r\n        ");

            body.OpenElement(19, "div");
            body.AddAttribute(20, "class", "demo-section");
            body.AddMarkupContent(21, "<div class=\"demo-section-header\"><h3>4 digits</h3>\r\n                <span>DigitsCount=\"4\"</span></div>\r\n            ");
            body.OpenComponent<MfaEditor>(22);
            // DigitsCount 4 is bound to _code4, kept apart from _code, so typing in one editor
            // does not change the other's Value.
            body.AddComponentParameter(23, "DigitsCount", 4);
            body.AddComponentParameter(24, "Autofocus", false);
            body.AddComponentParameter(25, "Value", _code4);
            body.AddComponentParameter(26, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _code4 = value));
            body.CloseComponent();
            body.CloseElement();
            body.AddMarkupContent(27, "\r\n\r\n        ");

            body.OpenElement(28, "div");
            body.AddAttribute(29, "class", "demo-section");
            body.AddMarkupContent(30, "<div class=\"demo-section-header\"><h3>Disabled</h3>\r\n                <span></span></div>\r\n            ");
            // No ValueChanged is passed, so Value is the literal 123456 on every render of the
            // showcase.
            body.OpenComponent<MfaEditor>(31);
            body.AddComponentParameter(32, "Value", "123456");
            body.AddComponentParameter(33, "Disabled", true);
            body.AddComponentParameter(34, "Autofocus", false);
            body.CloseComponent();
            body.CloseElement();
        }));
        builder.CloseComponent();
    }
}
