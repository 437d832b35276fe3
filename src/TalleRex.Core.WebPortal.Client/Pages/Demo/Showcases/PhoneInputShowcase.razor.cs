/*
 * Renders a showcase section with four PhoneInput previews: the default input, one with
 * AllowDropdown, one with Country set to "us", and one that is disabled. Each preview binds
 * two-way to its own string field through a Value and ValueChanged pair. Unlike the password
 * demos, no expression is passed, and each input sits directly inside its section div.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class PhoneInputShowcase : ComponentBase {
    /// <summary>
    /// The first two fields start empty, so those previews open with a blank input.
    /// </summary>
    private string _phone = string.Empty;
    private string _phoneWithDropdown = string.Empty;
    /// <summary>
    /// Pre-filled with a +1 number so that the preview with Country "us" opens with a value that
    /// matches its country.
    /// </summary>
    private string _phoneUs = "+1 555 123 4567";
    /// <summary>
    /// Pre-filled because the disabled preview cannot be edited and would otherwise show nothing.
    /// </summary>
    private string _phoneDisabled = "+1 555 999 0000";

    protected override void BuildRenderTree(RenderTreeBuilder builder) {
        builder.OpenComponent<ShowcaseSection>(0);
        builder.AddAttribute(1, "Id", "phone-input");
        builder.AddAttribute(2, "Title", "PhoneInput");
        builder.AddAttribute(3, "Subtitle", (RenderFragment)(__builder => {
            // AddMarkupContent inserts the string as raw markup rather than encoded text; this
            // subtitle contains no tags, so it renders as plain text.
            __builder.AddMarkupContent(4, "Stock PhoneInput component preview. WIP — to be redesigned.");
        }));
        builder.AddAttribute(5, "Body", (RenderFragment)(__builder => {
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "demo-section");
            __builder.AddAttribute(8, "b-tdyk2g1vxv");
            __builder.AddMarkupContent(9, "<div class=\"demo-section-header\" b-tdyk2g1vxv><h3 b-tdyk2g1vxv>Default</h3>\r\n                <span b-tdyk2g1vxv>Standalone phone input</span></div>\r\n            ");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.PhoneInput>(10);
            __builder.AddAttribute(11, "Value", _phone);
            // The receiver this makes the component re-render after _phone is updated, so the new
            // value flows back in through Value.
            __builder.AddAttribute(12, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, v => _phone = v));
            __builder.CloseComponent();
            // Only one element is open at this point, because the input is not wrapped in a
            // demo-form div, so a single CloseElement ends the section.
            __builder.CloseElement();
            __builder.AddMarkupContent(13, "\r\n\r\n        ");
            __builder.OpenElement(14, "div");
            __builder.AddAttribute(15, "class", "demo-section");
            __builder.AddAttribute(16, "b-tdyk2g1vxv");
            __builder.AddMarkupContent(17, "<div class=\"demo-section-header\" b-tdyk2g1vxv><h3 b-tdyk2g1vxv>With dropdown</h3>\r\n                <span b-tdyk2g1vxv>AllowDropdown=\"true\"</span></div>\r\n            ");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.PhoneInput>(18);
            __builder.AddAttribute(19, "AllowDropdown", true);
            __builder.AddAttribute(20, "Value", _phoneWithDropdown);
            __builder.AddAttribute(21, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, v => _phoneWithDropdown = v));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(22, "\r\n\r\n        ");
            __builder.OpenElement(23, "div");
            __builder.AddAttribute(24, "class", "demo-section");
            __builder.AddAttribute(25, "b-tdyk2g1vxv");
            __builder.AddMarkupContent(26, "<div class=\"demo-section-header\" b-tdyk2g1vxv><h3 b-tdyk2g1vxv>With country</h3>\r\n                <span b-tdyk2g1vxv>Country=\"us\"</span></div>\r\n            ");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.PhoneInput>(27);
            // Country is given as a lowercase two-letter code; the dropdown flag is not set for
            // this preview.
            __builder.AddAttribute(28, "Country", "us");
            __builder.AddAttribute(29, "Value", _phoneUs);
            __builder.AddAttribute(30, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, v => _phoneUs = v));
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.AddMarkupContent(31, "\r\n\r\n        ");
            __builder.OpenElement(32, "div");
            __builder.AddAttribute(33, "class", "demo-section");
            __builder.AddAttribute(34, "b-tdyk2g1vxv");
            __builder.AddMarkupContent(35, "<div class=\"demo-section-header\" b-tdyk2g1vxv><h3 b-tdyk2g1vxv>Disabled</h3>\r\n                <span b-tdyk2g1vxv>Disabled=\"true\"</span></div>\r\n            ");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.PhoneInput>(36);
            // The ValueChanged callback is still supplied for the disabled preview, keeping all
            // four previews wired the same way.
            __builder.AddAttribute(37, "Disabled", true);
            __builder.AddAttribute(38, "Value", _phoneDisabled);
            __builder.AddAttribute(39, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, v => _phoneDisabled = v));
            __builder.CloseComponent();
            __builder.CloseElement();
        }));
        builder.CloseComponent();
    }
}
