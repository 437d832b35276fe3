/*
 * Renders a showcase section with four live demos of PasswordComponentFor, each one adding a
 * feature on top of the previous one: the password alone, then a confirmation field, then the
 * generate button, then the disabled state. Each demo binds to its own PasswordShowcaseModel, so
 * typing in one demo never changes another. Every bound property is passed as a trio: the current
 * value, a Changed callback that writes the new value back into the model, and an expression
 * naming that same model property. All four demos use the Temporary password policy.
 */
using System;
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Services;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

public class PasswordComponentForShowcase : ComponentBase {
    /// <summary>
    /// The first three models start empty and each belongs to exactly one demo; sharing one
    /// instance would make two demos mirror each other's input.
    /// </summary>
    private readonly PasswordShowcaseModel _m1 = new();
    private readonly PasswordShowcaseModel _m2 = new();
    private readonly PasswordShowcaseModel _m3 = new();
    /// <summary>
    /// Pre-filled with matching values because the disabled demo cannot be typed into, so it would
    /// otherwise show only empty fields.
    /// </summary>
    private readonly PasswordShowcaseModel _m4 = new() { Password = "ExampleP@ss1", ConfirmPassword = "ExampleP@ss1" };

    /// <summary>
    /// Every call carries a literal sequence number that the renderer uses to match frames between
    /// renders. The numbers are unique within this method and rise in source order, so any added
    /// call needs its own number that fits that order.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder) {
        builder.OpenComponent<ShowcaseSection>(0);
        builder.AddAttribute(1, "Id", "password-component-for");
        builder.AddAttribute(2, "Title", "PasswordComponentFor");
        // Subtitle and Body are passed as RenderFragment delegates, so their content is built only
        // when ShowcaseSection invokes them, using the builder it supplies.
        builder.AddAttribute(3, "Subtitle", (RenderFragment)(__builder => {
            __builder.AddContent(4, "Password input with optional confirmation field and server-side password generation");
        }));
        builder.AddAttribute(5, "Body", (RenderFragment)(__builder => {
            __builder.OpenElement(6, "div");
            __builder.AddAttribute(7, "class", "demo-section");
            // This valueless attribute is repeated on every element and inside every markup
            // string; it must stay the same everywhere so all of them share the same scoped
            // styles.
            __builder.AddAttribute(8, "b-vrkzo3wlln");
            __builder.AddMarkupContent(9, "<div class=\"demo-section-header\" b-vrkzo3wlln><h3 b-vrkzo3wlln>Password only</h3>\r\n                <span b-vrkzo3wlln>Single password field bound via expression</span></div>\r\n            ");
            __builder.OpenElement(10, "div");
            __builder.AddAttribute(11, "class", "demo-form");
            __builder.AddAttribute(12, "b-vrkzo3wlln");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.PasswordComponentFor>(13);
            __builder.AddAttribute(14, "Password", _m1.Password);
            // The callback is created with this component as its receiver, so after it stores the
            // value in _m1 this component re-renders and passes the new Password back down.
            __builder.AddAttribute(15, "PasswordChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, v => _m1.Password = v));
            // The expression identifies the model property itself rather than its current value,
            // and it must point at the same property the callback writes to.
            __builder.AddAttribute(16, "PasswordExpression", (Expression<Func<string>>)(() => _m1.Password));
            // Temporary is the policy for every demo; changing it here affects only this first
            // demo.
            __builder.AddAttribute(17, "PasswordPolicyType", TalleRex.Core.WebPortal.Client.Services.PasswordPolicyType.Temporary);
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(18, "\r\n\r\n        ");
            __builder.OpenElement(19, "div");
            __builder.AddAttribute(20, "class", "demo-section");
            __builder.AddAttribute(21, "b-vrkzo3wlln");
            __builder.AddMarkupContent(22, "<div class=\"demo-section-header\" b-vrkzo3wlln><h3 b-vrkzo3wlln>With confirmation</h3>\r\n                <span b-vrkzo3wlln>Adds a second field when ConfirmPasswordExpression is provided</span></div>\r\n            ");
            __builder.OpenElement(23, "div");
            __builder.AddAttribute(24, "class", "demo-form");
            __builder.AddAttribute(25, "b-vrkzo3wlln");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.PasswordComponentFor>(26);
            __builder.AddAttribute(27, "Password", _m2.Password);
            __builder.AddAttribute(28, "PasswordChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, v => _m2.Password = v));
            __builder.AddAttribute(29, "PasswordExpression", (Expression<Func<string>>)(() => _m2.Password));
            // The confirmation value is wired with its own value, callback and expression trio,
            // parallel to Password, and stored separately in ConfirmPassword.
            __builder.AddAttribute(30, "ConfirmPassword", _m2.ConfirmPassword);
            __builder.AddAttribute(31, "ConfirmPasswordChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, v => _m2.ConfirmPassword = v));
            __builder.AddAttribute(32, "ConfirmPasswordExpression", (Expression<Func<string>>)(() => _m2.ConfirmPassword));
            __builder.AddAttribute(33, "PasswordPolicyType", TalleRex.Core.WebPortal.Client.Services.PasswordPolicyType.Temporary);
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(34, "\r\n\r\n        ");
            __builder.OpenElement(35, "div");
            __builder.AddAttribute(36, "class", "demo-section");
            __builder.AddAttribute(37, "b-vrkzo3wlln");
            __builder.AddMarkupContent(38, "<div class=\"demo-section-header\" b-vrkzo3wlln><h3 b-vrkzo3wlln>With generator</h3>\r\n                <span b-vrkzo3wlln>IsPasswordGenerate=\"true\" — adds a button that fetches a policy-compliant password from the server</span></div>\r\n            ");
            __builder.OpenElement(39, "div");
            __builder.AddAttribute(40, "class", "demo-form");
            __builder.AddAttribute(41, "b-vrkzo3wlln");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.PasswordComponentFor>(42);
            __builder.AddAttribute(43, "Password", _m3.Password);
            __builder.AddAttribute(44, "PasswordChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, v => _m3.Password = v));
            __builder.AddAttribute(45, "PasswordExpression", (Expression<Func<string>>)(() => _m3.Password));
            __builder.AddAttribute(46, "ConfirmPassword", _m3.ConfirmPassword);
            __builder.AddAttribute(47, "ConfirmPasswordChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, v => _m3.ConfirmPassword = v));
            __builder.AddAttribute(48, "ConfirmPasswordExpression", (Expression<Func<string>>)(() => _m3.ConfirmPassword));
            // The only difference from the second demo is this flag; _m3 otherwise starts empty,
            // just like _m2.
            __builder.AddAttribute(49, "IsPasswordGenerate", true);
            __builder.AddAttribute(50, "PasswordPolicyType", TalleRex.Core.WebPortal.Client.Services.PasswordPolicyType.Temporary);
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
            __builder.AddMarkupContent(51, "\r\n\r\n        ");
            __builder.OpenElement(52, "div");
            __builder.AddAttribute(53, "class", "demo-section");
            __builder.AddAttribute(54, "b-vrkzo3wlln");
            __builder.AddMarkupContent(55, "<div class=\"demo-section-header\" b-vrkzo3wlln><h3 b-vrkzo3wlln>Disabled</h3>\r\n                <span b-vrkzo3wlln>Disabled=\"true\" — all inputs and the generate button are inert</span></div>\r\n            ");
            __builder.OpenElement(56, "div");
            __builder.AddAttribute(57, "class", "demo-form");
            __builder.AddAttribute(58, "b-vrkzo3wlln");
            __builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.PasswordComponentFor>(59);
            __builder.AddAttribute(60, "Password", _m4.Password);
            __builder.AddAttribute(61, "PasswordChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, v => _m4.Password = v));
            __builder.AddAttribute(62, "PasswordExpression", (Expression<Func<string>>)(() => _m4.Password));
            __builder.AddAttribute(63, "ConfirmPassword", _m4.ConfirmPassword);
            __builder.AddAttribute(64, "ConfirmPasswordChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, v => _m4.ConfirmPassword = v));
            __builder.AddAttribute(65, "ConfirmPasswordExpression", (Expression<Func<string>>)(() => _m4.ConfirmPassword));
            __builder.AddAttribute(66, "IsPasswordGenerate", true);
            // Disabled is combined with IsPasswordGenerate so that the demo shows the generate
            // button in its inert state as well as the inputs.
            __builder.AddAttribute(67, "Disabled", true);
            __builder.AddAttribute(68, "PasswordPolicyType", TalleRex.Core.WebPortal.Client.Services.PasswordPolicyType.Temporary);
            __builder.CloseComponent();
            __builder.CloseElement();
            __builder.CloseElement();
        }));
        builder.CloseComponent();
    }
}
