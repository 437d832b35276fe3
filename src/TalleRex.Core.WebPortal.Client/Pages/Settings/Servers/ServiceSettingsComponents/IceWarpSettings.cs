/*
 * Renders the IceWarp service settings panel as a Blazor render tree. A spinner wrapper reflects
 * the base class's IsLoading flag. Inside it, an edit form binds to the base class's Model once
 * Model is non-null, and the form's instance is stored in Form. The form holds an IP address
 * picker bound by int id and limited by ServerId, text inputs for the message size and two warning
 * thresholds, and four check boxes. Each field binds two ways: the model value is passed down on
 * every render, and a callback on this component writes the user's change back onto Model. The
 * sequence numbers passed to each builder call let the renderer match frames between renders, so
 * they must stay unique and unchanged for each call site.
 */
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Client.Shared.Server;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

/// <summary>
/// Registers this panel for the service key "IceWarp"; the settings host matches on this exact
/// string.
/// </summary>
[ServiceSettingsComponent(new[] { "IceWarp" })]
public class IceWarpSettings : BaseServiceSettingsComponent<IceWarpSettingsUi>
{
    // The whole tree is rebuilt from the current Model and IsLoading on each render. The nested
    // lambdas are render fragments that the child components run when they render their own
    // content, so their reads of Model happen then, not when this method is entered.
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The spinner wraps everything so the panel shows a loading state before the model
        // arrives.
        __builder.OpenComponent<SpinnerWrapper>(0);
        // IsLoading is read from the base class on every render, so the spinner follows the load
        // state with no extra wiring here.
        __builder.AddComponentParameter(1, "IsLoading", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(base.IsLoading));
        __builder.AddComponentParameter(2, "DisplayLabel", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
        // The form is given as the spinner's ChildContent rather than as a sibling, so it renders
        // nested inside the spinner's markup.
        __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            // The form appears only once the model is set, so no binding reads a null model.
            if (base.Model is not null)
            {
                // This is the project's own EditForm, as the full name shows, not the framework's
                // form. Its ChildContent is handed an EditContext named context, which this panel
                // does not use.
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(4);
                // Model is passed typed as object, so the form itself does not depend on
                // IceWarpSettingsUi; the fields below read the typed Model directly.
                __builder2.AddComponentParameter(5, "Model", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(base.Model));
                __builder2.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((Microsoft.AspNetCore.Components.Forms.EditContext context) => (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 =>
                {
                    // The server address is an int id chosen from a list, not free text, so the
                    // editor is typed as int.
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<int>>(7);
                    // The expression names Model, while the binding uses base.Model. Both refer to
                    // the same inherited property, so the label and validation follow the same
                    // field the value writes to.
                    __builder3.AddComponentParameter(8, "For", (System.Linq.Expressions.Expression<System.Func<int>>)(() => Model.ServerIpAddress));
                    __builder3.AddComponentParameter(9, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                        // The picker sits inside the labelled editor's ChildContent, so the editor
                        // draws the label and messages while the picker holds the value.
                        __builder4.OpenComponent<SelectIPAddress>(10);
                        // The server id limits the choices to addresses of the server being
                        // edited.
                        __builder4.AddComponentParameter(11, "ServerId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(base.ServerId));
                        // The Secondary style and the mt-2 class only affect how the picker looks;
                        // they do not change the bound value.
                        __builder4.AddComponentParameter(12, "Style", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Secondary));
                        __builder4.AddComponentParameter(13, "Class", (object)"mt-2");
                        // The model's current id is passed as the picker's selection on every
                        // render; together with the changed callback below, this forms the
                        // IPAdressId pair.
                        __builder4.AddComponentParameter(14, "IPAdressId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(base.Model.ServerIpAddress));
                        // The changed callback writes the chosen id back to the model; without it
                        // a selection would not be saved.
                        __builder4.AddComponentParameter(15, "IPAdressIdChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<int>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<int>((object)this, (System.Action<int>)((int __value) => base.Model.ServerIpAddress = __value), base.Model.ServerIpAddress))));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    // These markup strings are whitespace kept from the page markup; they add text
                    // between fields and have no effect on behaviour.
                    __builder3.AddMarkupContent(16, "\r\n            ");
                    // The message size is bound as a string, so any text passes through unchanged;
                    // parsing, if any, happens outside this panel.
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(17);
                    __builder3.AddComponentParameter(18, "For", (System.Linq.Expressions.Expression<System.Func<string>>)(() => Model.MaxMessageSize));
                    __builder3.AddComponentParameter(19, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                        __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(20);
                        // Typing updates Model.MaxMessageSize through the callback, and the next
                        // render passes the new text back in as Value, which keeps the input and
                        // the model equal.
                        __builder4.AddComponentParameter(21, "Value", base.Model.MaxMessageSize);
                        // The current value is given to CreateInferredEventCallback so the
                        // compiler can infer the callback's type; the lambda receives the new
                        // value and assigns it to the model.
                        __builder4.AddComponentParameter(22, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, (System.Action<string>)((string __value) => base.Model.MaxMessageSize = __value), base.Model.MaxMessageSize)));
                        __builder4.CloseComponent();
                        // The hint block is added after the input in the same ChildContent, so it
                        // renders inside the editor's content area beside the input.
                        __builder4.AddMarkupContent(23, "\r\n                ");
                        // The hint column next to the input explains the allowed values, with one
                        // localized line each for the unlimited case and for overriding the value.
                        __builder4.OpenElement(24, "div");
                        // The outer div takes the col class and each span takes row, which stacks
                        // the two hint lines in one column.
                        __builder4.AddAttribute(25, "class", "col");
                        __builder4.OpenElement(26, "span");
                        __builder4.AddAttribute(27, "class", "row");
                        // Localize is keyed by the IceWarpSettings type, so "Unlimited" and
                        // "CanBeOverridden" are looked up for this component; changing the type
                        // argument would change where the keys are found.
                        __builder4.AddContent(28, LocalizationHelper.Localize<IceWarpSettings>(this, "Unlimited"));
                        __builder4.CloseElement();
                        __builder4.AddMarkupContent(29, "\r\n                    ");
                        __builder4.OpenElement(30, "span");
                        __builder4.AddAttribute(31, "class", "row");
                        __builder4.AddContent(32, LocalizationHelper.Localize<IceWarpSettings>(this, "CanBeOverridden"));
                        __builder4.CloseElement();
                        // This CloseElement ends the outer div; the two before it closed the
                        // spans. Each OpenElement needs a matching close, or later frames nest
                        // under the wrong element.
                        __builder4.CloseElement();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(33, "\r\n            ");
                    // Each check box sits in its own FormGroup because the check box renders its
                    // own label and layout.
                    __builder3.OpenComponent<FormGroup>(34);
                    __builder3.AddAttribute(35, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxFor<bool>>(36);
                        __builder4.AddComponentParameter(37, "LabelClass", "form-label");
                        __builder4.AddComponentParameter(38, "Class", "mb-0 mr-2");
                        // The For expression gives the check box its label text and validation
                        // target; Checked and CheckedChanged below carry the value.
                        __builder4.AddComponentParameter(39, "For", (System.Linq.Expressions.Expression<System.Func<bool>>)(() => Model.UseDomainDiskQuota));
                        __builder4.AddComponentParameter(40, "Checked", base.Model.UseDomainDiskQuota);
                        // Check boxes bind through Checked and CheckedChanged instead of Value,
                        // writing the bool straight onto the matching model flag.
                        __builder4.AddComponentParameter(41, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>(this, (System.Action<bool>)((bool __value) => base.Model.UseDomainDiskQuota = __value), base.Model.UseDomainDiskQuota)));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(42, "\r\n            ");
                    __builder3.OpenComponent<FormGroup>(43);
                    __builder3.AddAttribute(44, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxFor<bool>>(45);
                        __builder4.AddComponentParameter(46, "LabelClass", "form-label");
                        __builder4.AddComponentParameter(47, "Class", "mb-0 mr-2");
                        __builder4.AddComponentParameter(48, "For", (System.Linq.Expressions.Expression<System.Func<bool>>)(() => Model.UseDomainLimits));
                        __builder4.AddComponentParameter(49, "Checked", base.Model.UseDomainLimits);
                        // Like the domain disk quota flag, this flag is set on its own; the panel
                        // applies no rule between the domain and user limit check boxes.
                        __builder4.AddComponentParameter(50, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>(this, (System.Action<bool>)((bool __value) => base.Model.UseDomainLimits = __value), base.Model.UseDomainLimits)));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(51, "\r\n            ");
                    __builder3.OpenComponent<FormGroup>(52);
                    __builder3.AddAttribute(53, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxFor<bool>>(54);
                        __builder4.AddComponentParameter(55, "LabelClass", "form-label");
                        __builder4.AddComponentParameter(56, "Class", "mb-0 mr-2");
                        __builder4.AddComponentParameter(57, "For", (System.Linq.Expressions.Expression<System.Func<bool>>)(() => Model.UseUserLimits));
                        __builder4.AddComponentParameter(58, "Checked", base.Model.UseUserLimits);
                        // The user limits flag is written back with the same callback pattern;
                        // ticking it does not change the domain flags.
                        __builder4.AddComponentParameter(59, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>(this, (System.Action<bool>)((bool __value) => base.Model.UseUserLimits = __value), base.Model.UseUserLimits)));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(60, "\r\n            ");
                    // The global override flag is a separate check box; this panel does not tie it
                    // to the domain or user limit flags.
                    __builder3.OpenComponent<FormGroup>(61);
                    __builder3.AddAttribute(62, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxFor<bool>>(63);
                        __builder4.AddComponentParameter(64, "LabelClass", "form-label");
                        __builder4.AddComponentParameter(65, "Class", "mb-0 mr-2");
                        __builder4.AddComponentParameter(66, "For", (System.Linq.Expressions.Expression<System.Func<bool>>)(() => Model.OverrideGlobal));
                        __builder4.AddComponentParameter(67, "Checked", base.Model.OverrideGlobal);
                        // The callback assigns OverrideGlobal only; the other three flags keep
                        // whatever values they had.
                        __builder4.AddComponentParameter(68, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>(this, (System.Action<bool>)((bool __value) => base.Model.OverrideGlobal = __value), base.Model.OverrideGlobal)));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(69, "\r\n            ");
                    // Warning thresholds are bound as strings like the size limit, so text passes
                    // through unchecked here.
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(70);
                    __builder3.AddComponentParameter(71, "For", (System.Linq.Expressions.Expression<System.Func<string>>)(() => Model.WarnDomainSize));
                    __builder3.AddComponentParameter(72, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                        __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(73);
                        // The threshold is shown exactly as stored in the model and written back
                        // as typed, with no conversion in this panel.
                        __builder4.AddComponentParameter(74, "Value", base.Model.WarnDomainSize);
                        __builder4.AddComponentParameter(75, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, (System.Action<string>)((string __value) => base.Model.WarnDomainSize = __value), base.Model.WarnDomainSize)));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(76, "\r\n            ");
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(77);
                    // This second threshold follows the same string pattern, and nothing here
                    // checks it against WarnDomainSize.
                    __builder3.AddComponentParameter(78, "For", (System.Linq.Expressions.Expression<System.Func<string>>)(() => Model.WarnMailboxUsage));
                    __builder3.AddComponentParameter(79, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                        __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(80);
                        __builder4.AddComponentParameter(81, "Value", base.Model.WarnMailboxUsage);
                        __builder4.AddComponentParameter(82, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, (System.Action<string>)((string __value) => base.Model.WarnMailboxUsage = __value), base.Model.WarnMailboxUsage)));
                        __builder4.CloseComponent();
                    }));
                    // Closing this editor ends the EditForm's ChildContent, so a new field must be
                    // added above this point to belong to the form and its validation.
                    __builder3.CloseComponent();
                })));
                // Keeps the rendered form in Form so code outside this render method can reach it
                // for validation or saving.
                __builder2.AddComponentReferenceCapture(83, (System.Action<object>)(__value => Form = (TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm)__value));
                // The reference capture is added before CloseComponent because it attaches to the
                // component frame still open; placed after, it would no longer refer to the
                // EditForm.
                __builder2.CloseComponent();
            }
        }));
        // This closes the SpinnerWrapper; when Model is null, this wrapper with empty child
        // content is all that renders.
        __builder.CloseComponent();
    }
}
