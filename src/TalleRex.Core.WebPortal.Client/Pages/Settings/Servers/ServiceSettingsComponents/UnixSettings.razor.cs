/*
 * Shows a spinner while the base component loads its settings, then an edit form over the loaded
 * Model with a validation summary and two text boxes, one for the users home path and one for the
 * log directory. Each box writes its string straight into Model, so the model the base class keeps
 * already holds the edits and nothing has to be copied back before the base class reads it. Apart
 * from reading IsLoading and Model, the component hands the base class the EditForm reference it
 * stores in Form.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

/// <summary>
/// Registered under the key "Unix"; this form edits the user home and log directory paths.
/// </summary>
[ServiceSettingsComponent("Unix")]
public class UnixSettings : BaseServiceSettingsComponent<UnixSettingsUi>
{
    /// <summary>
    /// Runs on every render; the number passed to each builder call marks a fixed position the
    /// renderer uses to match elements between renders, so the numbers stay unique and in order
    /// here, and a new element needs its own unused number.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // Nothing is editable while loading; the form itself appears only once Model is set.
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.SpinnerWrapper>(0);
        // IsLoading is read anew on each render, so the spinner shows the value as of the latest
        // render.
        __builder.AddComponentParameter(1, "IsLoading", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(this.IsLoading));
        __builder.AddComponentParameter(2, "DisplayLabel", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        // The child content is a delegate, so the Model check inside it runs each time the spinner
        // renders its content, not once when this method runs.
        __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // The lambdas below capture this rather than the current Model value, so each For
            // expression and setter reads or writes whatever Model holds at the moment it runs.
            if ((this.Model is not null))
            {
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(4);
                __builder2.AddComponentParameter(5, "Model", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Object>(this.Model));
                __builder2.AddAttribute(6, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<global::Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder3) => {
                    // The summary sits above the fields and lists validation messages for the
                    // whole Model when the form is validated.
                    __builder3.OpenComponent<TalleRex.Core.WebPortal.Components.FormControls.CustomValidationSummary>(7);
                    __builder3.CloseComponent();
                    __builder3.AddMarkupContent(8, "\r\n            ");
                    // Each path is a plain text box bound two-way to its model property; any
                    // format checks come from validation on the model, not from this form.
                    __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(9);
                    // The For argument is an expression tree naming UsersHome, not the string
                    // itself, so the field wrapper is told which property it belongs to.
                    __builder3.AddComponentParameter(10, "For", 
#nullable restore
#line 6 "UnixSettings.razor"
               (global::System.Linq.Expressions.Expression<global::System.Func<string>>)(() => Model.UsersHome)

#line default
#line hidden
#nullable disable
);
                    __builder3.AddComponentParameter(11, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(12);
                    __builder4.AddComponentParameter(13, "Value", 
#nullable restore
#line 7 "UnixSettings.razor"
                Model.UsersHome

#line default
#line hidden
#nullable disable
);
                    // The setter stores whatever string arrives, null or empty included, with no
                    // trimming; because the callback's receiver is this, this component rerenders
                    // after it runs and the text box is handed the stored value back through
                    // Value.
                    __builder4.AddComponentParameter(14, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.String>(this, __value => Model.UsersHome = __value, Model.UsersHome)));
                    __builder4.CloseComponent();
                }));
                    __builder3.CloseComponent();
                __builder3.AddMarkupContent(15, "\r\n            ");
                // The log directory follows the same pattern as the home field and writes straight
                // into Model.
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(16);
                // Its numbers run from 16 to 21, after those of the home field and the spacer at
                // 15, so no two elements share a position.
                __builder3.AddComponentParameter(17, "For", 
#nullable restore
#line 11 "UnixSettings.razor"
                (global::System.Linq.Expressions.Expression<global::System.Func<string>>)(() => Model.LogDirectory)

#line default
#line hidden
#nullable disable
);
                __builder3.AddComponentParameter(18, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(19);
                    __builder4.AddComponentParameter(20, "Value", 
#nullable restore
#line 12 "UnixSettings.razor"
                Model.LogDirectory

#line default
#line hidden
#nullable disable
);
                    __builder4.AddComponentParameter(21, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.String>(this, __value => Model.LogDirectory = __value, Model.LogDirectory)));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                }));
                // The reference is kept in Form so the base class can validate the form.
                __builder2.AddComponentReferenceCapture(22, (__value) => {
#nullable restore
#line 14 "UnixSettings.razor"
// Form is set only once the branch above has rendered the EditForm; while Model is still null no
// EditForm exists and this assignment does not run.
Form = (global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm)__value;

#line default
#line hidden
#nullable disable
                }
                );
                __builder2.CloseComponent();
            }
        }));
        __builder.CloseComponent();
    }
}
