/*
 * Shows a spinner while the base component loads its settings, then an edit form over the loaded
 * Model with a single text box for the users home path. The box writes its string straight into
 * Model.UsersHome, so the model the base class keeps already holds the edit and nothing has to be
 * copied back before the base class reads it. Apart from reading IsLoading and Model, the
 * component hands the base class the EditForm reference it stores in Form.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

/// <summary>
/// Registered under the key "Windows2003"; its only field is the user home directory.
/// </summary>
[ServiceSettingsComponent("Windows2003")]
public class Windows2003Settings : BaseServiceSettingsComponent<Windows2003SettingsUi>
{
    /// <summary>
    /// Runs on every render; each builder call gets a fixed position number, ending at 13 here, and
    /// a new element needs its own unused number.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        // The spinner covers the form while loading, and the form is only built once Model is not
        // null.
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.SpinnerWrapper>(0);
        __builder.AddComponentParameter(1, "IsLoading", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(this.IsLoading));
        __builder.AddComponentParameter(2, "DisplayLabel", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // The lambdas capture this, not Model's current value, so the For expression and the
            // setter act on whatever Model holds when they run.
            if ((this.Model is not null))
            {
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(4);
                __builder2.AddComponentParameter(5, "Model", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Object>(this.Model));
                __builder2.AddAttribute(6, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<global::Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder3) => {
                // The home path text box binds two-way to UsersHome; there is no validation
                // summary here, unlike the Unix form.
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<string>>(7);
                __builder3.AddComponentParameter(8, "For", 
#nullable restore
#line 8 "Windows2003Settings.razor"
           (global::System.Linq.Expressions.Expression<global::System.Func<string>>)(() => Model.UsersHome)

#line default
#line hidden
#nullable disable
);
                __builder3.AddComponentParameter(9, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.TextInput.TextInput<string>>(10);
                    __builder4.AddComponentParameter(11, "Value", 
#nullable restore
#line 9 "Windows2003Settings.razor"
                Model.UsersHome

#line default
#line hidden
#nullable disable
);
                    // The setter stores the incoming string as is, null or empty included; since
                    // the callback's receiver is this, this component rerenders after it and Value
                    // hands the text box the stored string.
                    __builder4.AddComponentParameter(12, "ValueChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.String>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.String>(this, __value => Model.UsersHome = __value, Model.UsersHome)));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                }));
                // The EditForm reference is kept in Form so the base class can use this form.
                __builder2.AddComponentReferenceCapture(13, (__value) => {
#nullable restore
#line 11 "Windows2003Settings.razor"
// This runs only after the EditForm above has been rendered, which needs a non-null Model, so
// during loading this line has not set Form.
Form = (global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm)__value;

#line default
#line hidden
#nullable disable
                }
                );
                __builder2.CloseComponent();
            }
        }));
        // The spinner closes last so the whole form stays inside it.
        __builder.CloseComponent();
    }
}
