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
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The spinner wraps everything so the panel shows a loading state before the model
        // arrives.
        __builder.OpenComponent<SpinnerWrapper>(0);
        __builder.AddComponentParameter(1, "IsLoading", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(base.IsLoading));
        __builder.AddComponentParameter(2, "DisplayLabel", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
        __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            // The form appears only once the model is set, so no binding reads a null model.
            if (base.Model is not null)
            {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(4);
                __builder2.AddComponentParameter(5, "Model", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(base.Model));
                __builder2.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((Microsoft.AspNetCore.Components.Forms.EditContext context) => (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 =>
                {
                    // The server address is an int id chosen from a list, not free text, so the
                    // editor is typed as int.
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.IceWarpSettings.TypeInference.CreateEditorWithLabelFor_0<int>(__builder3, 7, 8, (System.Linq.Expressions.Expression<System.Func<int>>)(() => Model.ServerIpAddress), 9, new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                        __builder4.OpenComponent<SelectIPAddress>(10);
                        // The server id limits the choices to addresses of the server being
                        // edited.
                        __builder4.AddComponentParameter(11, "ServerId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(base.ServerId));
                        __builder4.AddComponentParameter(12, "Style", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Secondary));
                        __builder4.AddComponentParameter(13, "Class", (object)"mt-2");
                        __builder4.AddComponentParameter(14, "IPAdressId", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<int>(base.Model.ServerIpAddress));
                        // The changed callback writes the chosen id back to the model; without it
                        // a selection would not be saved.
                        __builder4.AddComponentParameter(15, "IPAdressIdChanged", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<int>>(Microsoft.AspNetCore.Components.EventCallback.Factory.Create<int>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<int>((object)this, (System.Action<int>)((int __value) => base.Model.ServerIpAddress = __value), base.Model.ServerIpAddress))));
                        __builder4.CloseComponent();
                    }));
                    __builder3.AddMarkupContent(16, "\r\n            ");
                    // The message size is bound as a string, so any text passes through unchanged;
                    // parsing, if any, happens outside this panel.
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.IceWarpSettings.TypeInference.CreateEditorWithLabelFor_1<string>(__builder3, 17, 18, (System.Linq.Expressions.Expression<System.Func<string>>)(() => Model.MaxMessageSize), 19, new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                        __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.IceWarpSettings.TypeInference.CreateTextInput_2<string>(__builder4, 20, 21, base.Model.MaxMessageSize, 22, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, (System.Action<string>)((string __value) => base.Model.MaxMessageSize = __value), base.Model.MaxMessageSize)));
                        __builder4.AddMarkupContent(23, "\r\n                ");
                        // The hint column next to the input explains the allowed values, with one
                        // localized line each for the unlimited case and for overriding the value.
                        __builder4.OpenElement(24, "div");
                        __builder4.AddAttribute(25, "class", "col");
                        __builder4.OpenElement(26, "span");
                        __builder4.AddAttribute(27, "class", "row");
                        __builder4.AddContent(28, LocalizationHelper.Localize<IceWarpSettings>(this, "Unlimited"));
                        __builder4.CloseElement();
                        __builder4.AddMarkupContent(29, "\r\n                    ");
                        __builder4.OpenElement(30, "span");
                        __builder4.AddAttribute(31, "class", "row");
                        __builder4.AddContent(32, LocalizationHelper.Localize<IceWarpSettings>(this, "CanBeOverridden"));
                        __builder4.CloseElement();
                        __builder4.CloseElement();
                    }));
                    __builder3.AddMarkupContent(33, "\r\n            ");
                    // Each check box sits in its own FormGroup because the check box renders its
                    // own label and layout.
                    __builder3.OpenComponent<FormGroup>(34);
                    __builder3.AddAttribute(35, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                    {
                        __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.IceWarpSettings.TypeInference.CreateCheckBoxFor_3<bool>(__builder4, 36, 37, "form-label", 38, "mb-0 mr-2", 39, (System.Linq.Expressions.Expression<System.Func<bool>>)(() => Model.UseDomainDiskQuota), 40, base.Model.UseDomainDiskQuota, 41, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>((object)this, (System.Action<bool>)((bool __value) => base.Model.UseDomainDiskQuota = __value), base.Model.UseDomainDiskQuota)));
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(42, "\r\n            ");
                    __builder3.OpenComponent<FormGroup>(43);
                    __builder3.AddAttribute(44, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                    {
                        __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.IceWarpSettings.TypeInference.CreateCheckBoxFor_4<bool>(__builder4, 45, 46, "form-label", 47, "mb-0 mr-2", 48, (System.Linq.Expressions.Expression<System.Func<bool>>)(() => Model.UseDomainLimits), 49, base.Model.UseDomainLimits, 50, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>((object)this, (System.Action<bool>)((bool __value) => base.Model.UseDomainLimits = __value), base.Model.UseDomainLimits)));
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(51, "\r\n            ");
                    __builder3.OpenComponent<FormGroup>(52);
                    __builder3.AddAttribute(53, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                    {
                        __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.IceWarpSettings.TypeInference.CreateCheckBoxFor_5<bool>(__builder4, 54, 55, "form-label", 56, "mb-0 mr-2", 57, (System.Linq.Expressions.Expression<System.Func<bool>>)(() => Model.UseUserLimits), 58, base.Model.UseUserLimits, 59, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>((object)this, (System.Action<bool>)((bool __value) => base.Model.UseUserLimits = __value), base.Model.UseUserLimits)));
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(60, "\r\n            ");
                    // The global override flag is a separate check box; this panel does not tie it
                    // to the domain or user limit flags.
                    __builder3.OpenComponent<FormGroup>(61);
                    __builder3.AddAttribute(62, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder4 =>
                    {
                        __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.IceWarpSettings.TypeInference.CreateCheckBoxFor_6<bool>(__builder4, 63, 64, "form-label", 65, "mb-0 mr-2", 66, (System.Linq.Expressions.Expression<System.Func<bool>>)(() => Model.OverrideGlobal), 67, base.Model.OverrideGlobal, 68, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>((object)this, (System.Action<bool>)((bool __value) => base.Model.OverrideGlobal = __value), base.Model.OverrideGlobal)));
                    }));
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(69, "\r\n            ");
                    // Warning thresholds are bound as strings like the size limit, so text passes
                    // through unchecked here.
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.IceWarpSettings.TypeInference.CreateEditorWithLabelFor_7<string>(__builder3, 70, 71, (System.Linq.Expressions.Expression<System.Func<string>>)(() => Model.WarnDomainSize), 72, new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                        __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.IceWarpSettings.TypeInference.CreateTextInput_8<string>(__builder4, 73, 74, base.Model.WarnDomainSize, 75, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, (System.Action<string>)((string __value) => base.Model.WarnDomainSize = __value), base.Model.WarnDomainSize)));
                    }));
                    __builder3.AddMarkupContent(76, "\r\n            ");
                    __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.IceWarpSettings.TypeInference.CreateEditorWithLabelFor_9<string>(__builder3, 77, 78, (System.Linq.Expressions.Expression<System.Func<string>>)(() => Model.WarnMailboxUsage), 79, new Microsoft.AspNetCore.Components.RenderFragment((Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder4) => {
                        __Blazor.TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.IceWarpSettings.TypeInference.CreateTextInput_10<string>(__builder4, 80, 81, base.Model.WarnMailboxUsage, 82, Microsoft.AspNetCore.Components.EventCallback.Factory.Create<string>((object)this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<string>((object)this, (System.Action<string>)((string __value) => base.Model.WarnMailboxUsage = __value), base.Model.WarnMailboxUsage)));
                    }));
                })));
                // Keeps the rendered form in Form so code outside this render method can reach it
                // for validation or saving.
                __builder2.AddComponentReferenceCapture(83, (System.Action<object>)(__value => Form = (TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm)__value));
                __builder2.CloseComponent();
            }
        }));
        __builder.CloseComponent();
    }
}
