/*
 * Renders the MDaemon service settings as a form bound to the inherited Model. A spinner wraps
 * everything while IsLoading is true. Once Model is non-null, an EditForm shows an IP address
 * picker and a relay-aliased-mail checkbox. Both controls write straight back into Model through
 * change callbacks, so no copy step is needed before the settings are read. The rendered form is
 * stored in the inherited Form property, and the inherited ServerId is handed to the picker.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

/// <summary>
/// Tags the class with the key "MDaemon" through ServiceSettingsComponent. The class keeps no state
/// of its own and relies on the generic base for Model, IsLoading, ServerId and settings output.
/// </summary>
[ServiceSettingsComponent("MDaemon")]
public class MDaemonSettings : BaseServiceSettingsComponent<MDaemonSettingsUi>
{
    /// <summary>
    /// Builds the markup in code. The integer passed with each Open or Add call is a Blazor
    /// sequence number used to match entries between renders, so each number must stay fixed for
    /// its position in this method.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.SpinnerWrapper>(0);
        __builder.AddComponentParameter(1, "IsLoading", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(this.IsLoading));
        __builder.AddComponentParameter(2, "DisplayLabel", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // Nothing inside the spinner renders until Model is set, so neither control ever binds
            // to a null model. DisplayLabel is forced to true, so the spinner always shows its
            // label.
            if ((this.Model is not null))
            {
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(4);
                __builder2.AddComponentParameter(5, "Model", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Object>(this.Model));
                __builder2.AddAttribute(6, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<global::Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder3) => {
                // The wrapper takes its label from the For expression on the int ServerIpAddress,
                // while the control that does the editing is the SelectIPAddress child.
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<int>>(7);
                __builder3.AddComponentParameter(8, "For", 
#nullable restore
#line 8 "MDaemonSettings.razor"
           (global::System.Linq.Expressions.Expression<global::System.Func<int>>)(() => Model.ServerIpAddress)

#line default
#line hidden
#nullable disable
);
                __builder3.AddComponentParameter(9, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Client.Shared.Server.SelectIPAddress>(10);
                    __builder4.AddComponentParameter(11, "ServerId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(this.ServerId));
                    __builder4.AddComponentParameter(12, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Primary));
                    __builder4.AddComponentParameter(13, "Class", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.String>("mt-2"));
                    __builder4.AddComponentParameter(14, "IPAdressId", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Int32>(this.Model.ServerIpAddress));
                    // This is a two-way binding: the picker gets the current id through IPAdressId
                    // and reports a new choice through IPAdressIdChanged, which assigns
                    // Model.ServerIpAddress. Because the callback is created with this, the
                    // component re-renders afterwards and the new id flows back down.
                    __builder4.AddComponentParameter(15, "IPAdressIdChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Int32>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.Int32>(this, __value => Model.ServerIpAddress = __value, Model.ServerIpAddress))));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(16, "\r\n            ");
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxFor<System.Boolean>>(17);
                __builder3.AddComponentParameter(18, "LabelClass", 
#nullable restore
#line 9 "MDaemonSettings.razor"
                              "form-label"

#line default
#line hidden
#nullable disable
);
                __builder3.AddComponentParameter(19, "Class", 
#nullable restore
#line 10 "MDaemonSettings.razor"
                       "mb-0 mr-2"

#line default
#line hidden
#nullable disable
);
                // The checkbox is bound the same way: Checked reads Model.RelayAliasedMail and
                // CheckedChanged writes it. For example, ticking the box sets the field to true,
                // and the re-render passes Checked as true.
                __builder3.AddComponentParameter(20, "For", (global::System.Linq.Expressions.Expression<global::System.Func<System.Boolean>>)(() => Model.RelayAliasedMail));
                __builder3.AddComponentParameter(21, "Checked", 
#nullable restore
#line 11 "MDaemonSettings.razor"
                                              Model.RelayAliasedMail

#line default
#line hidden
#nullable disable
);
                __builder3.AddComponentParameter(22, "CheckedChanged", global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Boolean>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.Boolean>(this, __value => Model.RelayAliasedMail = __value, Model.RelayAliasedMail)));
                __builder3.CloseComponent();
                }));
                // Stores the rendered EditForm in the inherited Form property whenever the
                // reference is captured, so base-class code can reach this form. This component
                // sets Form only after a render in which Model was non-null.
                __builder2.AddComponentReferenceCapture(23, (__value) => {
#nullable restore
#line 13 "MDaemonSettings.razor"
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
