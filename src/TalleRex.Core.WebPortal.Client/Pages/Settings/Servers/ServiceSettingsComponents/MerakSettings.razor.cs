/*
 * Renders the Merak service settings as a spinner around an EditForm that, once Model is non-null,
 * offers an IP address picker and an account type dropdown. The IP picker writes straight into
 * Model.ServerIpAddress, but the dropdown edits the private nullable _accountType instead of the
 * model's int field. OnInitializedAsync seeds _accountType from Model.ServerAccountType after base
 * initialization, and GetSettingsDictionary copies it back before the base builds the dictionary.
 * The int in Model therefore matches the dropdown only at those two points.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.BaseServiceSettingsComponent;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models;
using TalleRex.Core.WebPortal.Components.FormControls.Button;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents;

/// <summary>
/// Registered under the key "Merak". Unlike a form that binds only to Model, this one keeps one
/// piece of local state between renders.
/// </summary>
[ServiceSettingsComponent("Merak")]
public class MerakSettings : BaseServiceSettingsComponent<MerakSettingsUi>
{
    /// <summary>
    /// Enum-typed mirror of Model.ServerAccountType that the dropdown binds to. While it is null,
    /// GetSettingsDictionary leaves the model's number untouched.
    /// </summary>
    private AccountType? _accountType;

    /// <summary>
    /// Uses the same layout as the MDaemon form up to the IP picker. The account type editor takes
    /// sequence numbers 17 to 23, which moves the form's reference capture to 24.
    /// </summary>
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.SpinnerWrapper>(0);
        __builder.AddComponentParameter(1, "IsLoading", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(this.IsLoading));
        __builder.AddComponentParameter(2, "DisplayLabel", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Boolean>(true));
        __builder.AddAttribute(3, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder2) => {
            // The whole form is guarded on Model, so neither editor is built before the model
            // exists.
            if ((this.Model is not null))
            {
                __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(4);
                __builder2.AddComponentParameter(5, "Model", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<System.Object>(this.Model));
                __builder2.AddAttribute(6, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment<global::Microsoft.AspNetCore.Components.Forms.EditContext>)((context) => (__builder3) => {
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<int>>(7);
                __builder3.AddComponentParameter(8, "For", 
#nullable restore
#line 9 "MerakSettings.razor"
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
                    // Picker changes assign Model.ServerIpAddress directly and re-render this
                    // component, so the new id is passed back down as IPAdressId.
                    __builder4.AddComponentParameter(15, "IPAdressIdChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<System.Int32>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<System.Int32>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<System.Int32>(this, __value => Model.ServerIpAddress = __value, Model.ServerIpAddress))));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                __builder3.AddMarkupContent(16, "\r\n            ");
                __builder3.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormGroups.EditorWithLabelFor<int>>(17);
                // The wrapper is keyed on the int ServerAccountType for its label, but the control
                // inside edits _accountType. The int is not changed until GetSettingsDictionary
                // runs.
                __builder3.AddComponentParameter(18, "For", 
#nullable restore
#line 12 "MerakSettings.razor"
                 (global::System.Linq.Expressions.Expression<global::System.Func<int>>)(() => Model.ServerAccountType)

#line default
#line hidden
#nullable disable
);
                __builder3.AddComponentParameter(19, "ChildContent", (global::Microsoft.AspNetCore.Components.RenderFragment)((__builder4) => {
                    __builder4.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownEnum<global::TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models.AccountType>>(20);
                    __builder4.AddComponentParameter(21, "Style", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle>(global::TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle.Primary));
                    __builder4.AddComponentParameter(22, "Value", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models.AccountType?>(_accountType));
                    // Picking an entry stores it in _accountType only. For example, choosing a
                    // member whose underlying value is 3 leaves Model.ServerAccountType at its old
                    // number until the next GetSettingsDictionary call sets it to 3.
                    __builder4.AddComponentParameter(23, "ValueChanged", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Microsoft.AspNetCore.Components.EventCallback<global::TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models.AccountType?>>(global::Microsoft.AspNetCore.Components.EventCallback.Factory.Create<global::TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models.AccountType?>(this, global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.CreateInferredEventCallback<global::TalleRex.Core.WebPortal.Client.Pages.Settings.Servers.ServiceSettingsComponents.Models.AccountType?>(this, __value => _accountType = __value, _accountType))));
                    __builder4.CloseComponent();
                }));
                __builder3.CloseComponent();
                }));
                // Captures the rendered EditForm into the inherited Form property, as the other
                // service forms do.
                __builder2.AddComponentReferenceCapture(24, (__value) => {
#nullable restore
#line 14 "MerakSettings.razor"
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

    /// <summary>
    /// Awaits base initialization before reading Model, so the cast uses whatever value the base
    /// left in ServerAccountType. The int is converted by a plain cast; for example, 1 becomes the
    /// AccountType member whose underlying value is 1.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        _accountType = (AccountType)Model!.ServerAccountType;
    }

    /// <summary>
    /// Writes the dropdown choice back into the model first and only then delegates, so the base
    /// builds its dictionary after Model holds the current selection. Reversing the two steps would
    /// hand the base the number from initialization. If _accountType is null, the model keeps its
    /// earlier value.
    /// </summary>
    public override async Task<Dictionary<string, string>> GetSettingsDictionary()
    {
        if (_accountType.HasValue)
        {
            Model!.ServerAccountType = (int)_accountType;
        }
        return await base.GetSettingsDictionary();
    }
}
