/*
 * Renders the CheckBoxEnum section with two CheckBoxEnum instances bound to DemoPermissions. The
 * first is bound to _value, with its current value printed underneath, and the second to _value2
 * with IsSwitch set. Each ValueChanged callback stores the new value in its field. Because the
 * callback is created with this component as receiver, the component then re-renders and passes
 * the stored value back as Value.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class CheckBoxEnumShowcase : ComponentBase
{
    // Flags example
    [Flags]
    public enum DemoPermissions
    {
        /// <summary>
        /// Each named member is a distinct power of two so members combine by bitwise OR; None is
        /// the empty combination.
        /// </summary>
        None = 0,
        Read = 1,
        Write = 2,
        Delete = 4,
        Admin = 8
    }

    /// <summary>
    /// Read | Write is 3, and its ToString is "Read, Write", which is what the Value line shows at
    /// first.
    /// </summary>
    private DemoPermissions _value = DemoPermissions.Read | DemoPermissions.Write;
    private DemoPermissions _value2 = DemoPermissions.Admin;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShowcaseSection>(0);
        builder.AddComponentParameter(1, "Id", "checkbox-enum");
        builder.AddComponentParameter(2, "Title", "CheckBoxEnum");
        builder.AddAttribute(3, "Subtitle", (RenderFragment)(subtitle =>
            subtitle.AddContent(4, "Checkbox group from a [Flags] enum (or non-flags enum w/ array)")));
        builder.AddAttribute(5, "Body", (RenderFragment)RenderBody);
        builder.CloseComponent();
    }

    private void RenderBody(RenderTreeBuilder body)
    {
        body.OpenElement(0, "div");
        body.AddAttribute(1, "class", "demo-section");
        body.AddMarkupContent(2, "<div class=\"demo-section-header\"><h3>Flags</h3>\r\n                <span>IsFlags=\"true\"</span></div>\r\n            ");
        body.OpenComponent<CheckBoxEnum<DemoPermissions>>(3);
        // Labels come from ToString, so they are the plain member names.
        body.AddComponentParameter(4, "LocalizedString", new Func<DemoPermissions, string>(p => p.ToString()));
        body.AddComponentParameter(5, "Value", _value);
        body.AddComponentParameter(6, "ValueChanged", EventCallback.Factory.Create<DemoPermissions>(this, value => _value = value));
        body.CloseComponent();
        body.AddMarkupContent(7, "\r\n            ");
        body.OpenElement(8, "div");
        body.AddAttribute(9, "class", "mt-2");
        body.AddContent(10, "Value: ");
        // AddContent with an object writes its ToString output, for example "Read, Write", or
        // "None" when no flag is set.
        body.AddContent(11, _value);
        body.CloseElement();
        body.CloseElement();

        body.AddMarkupContent(12, "\r\n\r\n        ");

        body.OpenElement(13, "div");
        body.AddAttribute(14, "class", "demo-section");
        body.AddMarkupContent(15, "<div class=\"demo-section-header\"><h3>As switches</h3>\r\n                <span>IsSwitch=\"true\"</span></div>\r\n            ");
        body.OpenComponent<CheckBoxEnum<DemoPermissions>>(16);
        // Same binding shape as the first instance, but against _value2, which starts as Admin
        // alone.
        body.AddComponentParameter(17, "IsSwitch", true);
        body.AddComponentParameter(18, "LocalizedString", new Func<DemoPermissions, string>(p => p.ToString()));
        body.AddComponentParameter(19, "Value", _value2);
        body.AddComponentParameter(20, "ValueChanged", EventCallback.Factory.Create<DemoPermissions>(this, value => _value2 = value));
        body.CloseComponent();
        body.CloseElement();
    }
}
