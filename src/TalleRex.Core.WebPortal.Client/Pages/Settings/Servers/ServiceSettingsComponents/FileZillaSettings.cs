/*
 * Builds the settings form for one service type, which is a single checkbox bound to
 * BuildUncFilesPath on the model that the base component supplies. A spinner driven by the base
 * IsLoading flag wraps everything. The form appears only once Model is non-null, and each change
 * is written straight back into Model.
 */
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

[ServiceSettingsComponent(new[] { "FileZilla" })]
public class FileZillaSettings : BaseServiceSettingsComponent<FileZillaSettingsUi>
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The number passed to each builder call is a sequence number that the renderer uses to
        // match frames between renders, so each one stays fixed and unique within this method.
        __builder.OpenComponent<SpinnerWrapper>(0);
        __builder.AddComponentParameter(1, "IsLoading", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(base.IsLoading));
        __builder.AddComponentParameter(2, "DisplayLabel", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<bool>(true));
        __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)(__builder2 =>
        {
            // Without this check the bindings below would dereference a null Model, so while it is
            // null only the spinner wrapper renders.
            if (base.Model is not null)
            {
                __builder2.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(4);
                __builder2.AddComponentParameter(5, "Model", (object)Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<object>(base.Model));
                __builder2.AddAttribute(6, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)((Microsoft.AspNetCore.Components.Forms.EditContext context) => (Microsoft.AspNetCore.Components.RenderFragment)(__builder3 =>
                {
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxFor<bool>>(7);
                    __builder3.AddComponentParameter(8, "LabelClass", "form-label");
                    __builder3.AddComponentParameter(9, "Class", "mb-0 mr-2");
                    // The For expression identifies the property to the checkbox group, and
                    // Checked supplies its current value; both refer to BuildUncFilesPath.
                    __builder3.AddComponentParameter(10, "For", (System.Linq.Expressions.Expression<System.Func<bool>>)(() => Model.BuildUncFilesPath));
                    __builder3.AddComponentParameter(11, "Checked", base.Model.BuildUncFilesPath);
                    // Each change sets Model.BuildUncFilesPath to the new value. The current value
                    // is passed only so that the callback's type can be inferred.
                    __builder3.AddComponentParameter(12, "CheckedChanged", Microsoft.AspNetCore.Components.EventCallback.Factory.Create<bool>(this, Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<bool>(this, (System.Action<bool>)((bool __value) => base.Model.BuildUncFilesPath = __value), base.Model.BuildUncFilesPath)));
                    __builder3.CloseComponent();
                })));
                // The capture stores the rendered form instance in Form, which happens only when
                // Model is non-null.
                __builder2.AddComponentReferenceCapture(13, (System.Action<object>)(__value => Form = (TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm)__value));
                __builder2.CloseComponent();
            }
        }));
        __builder.CloseComponent();
    }
}
