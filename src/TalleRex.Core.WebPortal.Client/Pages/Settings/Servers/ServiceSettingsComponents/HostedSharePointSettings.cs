/*
 * Builds the settings form for another service type from the model supplied by the base component.
 * The form binds a root web application URI, an IP address picked for the current server, a local
 * hosts-file checkbox, a shared SSL root, and a backup temp folder inside a collapsible panel. A
 * spinner driven by the base IsLoading flag wraps everything, and the form renders only when Model
 * is non-null. Each input's change callback writes its value straight back into the matching Model
 * property, so Model always holds what the user last entered. The rendered form instance is kept
 * in the base Form member.
 */
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Client.Shared.Server;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

[ServiceSettingsComponent(new[] { "HostedSharePoint30" })]
public class HostedSharePointSettings : BaseServiceSettingsComponent<HostedSharePointSettingsUi>
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The number passed to each builder call is a sequence number that the renderer uses to
        // match frames between renders. The numbers rise in source order and each one stays fixed
        // and unique within this method.
        __builder.OpenComponent<SpinnerWrapper>(0);
        __builder.AddComponentParameter(1, "IsLoading", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(base.IsLoading));
        __builder.AddComponentParameter(2, "DisplayLabel", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
        __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            // Every binding below reads Model, so while it is still null only the spinner wrapper
            // renders and no inputs appear.
            if (base.Model is not null)
            {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(4);
                __builder2.AddComponentParameter(5, "Model", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(base.Model));
                __builder2.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((Microsoft.AspNetCore.Components.Forms.EditContext context) => (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(7);
                    // The For expression tells the labelled editor which property it describes.
                    // The text input inside carries the actual value and its change callback.
                    __builder3.AddComponentParameter(8, "For", (System.Linq.Expressions.Expression<System.Func<string>>)(() => Model.RootWebApplicationUri));
                    __builder3.AddComponentParameter(9, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                        __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(10);
                        __builder4.AddComponentParameter(11, "Value", base.Model.RootWebApplicationUri);
                        // Typing sets Model.RootWebApplicationUri to the new string. The current
                        // value is passed only so that the callback's type can be inferred.
                        __builder4.AddComponentParameter(12, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, (System.Action<string>)((string __value) => base.Model.RootWebApplicationUri = __value), base.Model.RootWebApplicationUri)));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    // Whitespace markup only spaces the groups apart and has no effect on the
                    // bound values.
                    __builder3.AddMarkupContent(13, "\r\n            ");
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<int>>(14);
                    // The IP address is held as an int identifier, not as address text, so the
                    // editor and the picker below both work with that number.
                    __builder3.AddComponentParameter(15, "For", (System.Linq.Expressions.Expression<System.Func<int>>)(() => Model.RootWebApplicationIpAddress));
                    __builder3.AddComponentParameter(16, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                        __builder4.OpenComponent<SelectIPAddress>(17);
                        // The picker receives the base ServerId, so the choices it offers are tied
                        // to the server whose settings are being edited.
                        __builder4.AddComponentParameter(18, "ServerId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(base.ServerId));
                        __builder4.AddComponentParameter(19, "Style", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Secondary));
                        __builder4.AddComponentParameter(20, "Class", (object)"mt-2");
                        __builder4.AddComponentParameter(21, "IPAdressId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(base.Model.RootWebApplicationIpAddress));
                        // Choosing an address stores its identifier in
                        // Model.RootWebApplicationIpAddress. The parameter names IPAdressId and
                        // IPAdressIdChanged must match the picker's own parameter names exactly,
                        // or the binding is not applied.
                        __builder4.AddComponentParameter(22, "IPAdressIdChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<int>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<int>((object)this, (System.Action<int>)((int __value) => base.Model.RootWebApplicationIpAddress = __value), base.Model.RootWebApplicationIpAddress))));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(23, "\r\n            ");
                    // The checkbox sits inside a FormGroup wrapper, while the text and IP editors
                    // use the labelled editor instead.
                    __builder3.OpenComponent<FormGroup>(24);
                    __builder3.AddAttribute(25, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxFor<bool>>(26);
                        __builder4.AddComponentParameter(27, "LabelClass", "form-label");
                        __builder4.AddComponentParameter(28, "Class", "mb-0 mr-2");
                        __builder4.AddComponentParameter(29, "For", (System.Linq.Expressions.Expression<System.Func<bool>>)(() => Model.LocalHostFile));
                        __builder4.AddComponentParameter(30, "Checked", base.Model.LocalHostFile);
                        // Each toggle sets Model.LocalHostFile to the new checked state.
                        __builder4.AddComponentParameter(31, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>(this, (System.Action<bool>)((bool __value) => base.Model.LocalHostFile = __value), base.Model.LocalHostFile)));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(32, "\r\n            ");
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(33);
                    __builder3.AddComponentParameter(34, "For", (System.Linq.Expressions.Expression<System.Func<string>>)(() => Model.SharedSslRoot));
                    __builder3.AddComponentParameter(35, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                        __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(36);
                        __builder4.AddComponentParameter(37, "Value", base.Model.SharedSslRoot);
                        // Typing sets Model.SharedSslRoot to the new string, in the same way as
                        // the URI field above.
                        __builder4.AddComponentParameter(38, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, (System.Action<string>)((string __value) => base.Model.SharedSslRoot = __value), base.Model.SharedSslRoot)));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(39, "\r\n\r\n            ");
                    // The backup settings sit in a collapsed panel. Their inputs stay bound to
                    // Model just like the visible fields, so values entered there are kept in
                    // Model the same way.
                    __builder3.OpenComponent<CollapsedPanel>(40);
                    __builder3.AddAttribute(41, "Header", (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                    {
                        // The header text comes from the localization helper under the key
                        // SharePointBackup, looked up for this component type.
                        __builder4.AddContent(42, LocalizationHelper.Localize<HostedSharePointSettings>(this, "SharePointBackup"));
                    }));
                    __builder3.AddAttribute(43, "Body", (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                    {
                        __builder4.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(44);
                        __builder4.AddComponentParameter(45, "For", (System.Linq.Expressions.Expression<System.Func<string>>)(() => Model.BackupTempFolder));
                        __builder4.AddComponentParameter(46, "ChildContent", new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder5) => {
                            __builder5.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(47);
                            __builder5.AddComponentParameter(48, "Value", base.Model.BackupTempFolder);
                            // Typing sets Model.BackupTempFolder to the new string.
                            __builder5.AddComponentParameter(49, "ValueChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>(this, (System.Action<string>)((string __value) => base.Model.BackupTempFolder = __value), base.Model.BackupTempFolder)));
                            __builder5.CloseComponent();
                        }));
                        __builder4.CloseComponent();
                        __builder4.AddMarkupContent(50, "\r\n                ");
                        __builder4.OpenComponent<FlexLabel>(51);
                        // An empty label leaves the caption area blank, so the description below
                        // lines up under the temp folder field as help text.
                        __builder4.AddComponentParameter(52, "Label", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<string>(string.Empty));
                        __builder4.AddAttribute(53, "Body", (Microsoft.AspNetCore.Components.RenderFragment)(__builder5 =>
                        {
                            __builder5.OpenElement(54, "label");
                            // The description text comes from the localization helper under the
                            // key TempFolderDescription.
                            __builder5.AddContent(55, LocalizationHelper.Localize<HostedSharePointSettings>(this, "TempFolderDescription"));
                            __builder5.CloseElement();
                        }));
                        __builder4.CloseComponent();
                    }));
                    __builder3.CloseComponent();
                })));
                // The capture stores the rendered form instance in Form, which happens only when
                // Model is non-null, so Form is not filled from this render while the model is
                // still loading.
                __builder2.AddComponentReferenceCapture(56, (System.Action<object>)(__value => Form = (TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm)__value));
                __builder2.CloseComponent();
            }
        }));
        __builder.CloseComponent();
    }
}
