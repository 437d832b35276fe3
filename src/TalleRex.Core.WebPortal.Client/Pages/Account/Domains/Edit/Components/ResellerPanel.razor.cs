/*
 * Shows a collapsible group of checkboxes bound two-way to flags on the Domain parameter, so
 * ticking one changes that DomainUi object in place; nothing is saved here. Three checkboxes are
 * always shown. A fourth, for AllowHypervForAllCustomers, appears only when AllowHypervHostnames
 * is set and the user's role is not SubResellerAdmin. CreateCheckBox builds each CheckBoxFor from
 * a getter expression, a label, the current value and a callback that writes the new value back.
 */
using System.Linq.Expressions;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.CompilerServices;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Domains.Edit.Components;

public class ResellerPanel : ComponentBase
{
    [Inject]
    protected IStringLocalizer<ResellerPanel> Loc { get; set; } = null!;

    [Parameter]
    [EditorRequired]
    public DomainUi Domain { get; set; } = null!;

    /// <summary>
    /// Only Role is read, through a null-conditional access, so with a null User the role test
    /// passes and the AllowHypervForAllCustomers checkbox can appear.
    /// </summary>
    [Parameter]
    [EditorRequired]
    public AuthUser User { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<CollapsedPanel>(0);
        __builder.AddComponentParameter(1, "ThinLayout", default(bool));
        __builder.AddComponentParameter(2, "BodyClass", "de-section-body");
        __builder.AddAttribute(3, "Header", (RenderFragment)((__builder2) =>
        {
            __builder2.AddContent(4, Loc["ResellerSection"]);
        }
        ));
        __builder.AddAttribute(5, "Body", (RenderFragment)((__builder2) =>
        {
            __builder2.OpenElement(6, "div");
            __builder2.AddAttribute(7, "class", "de-checkbox-group");
            // The callback is created with this component as receiver and assigns the ticked value
            // to the Domain property; Blazor then re-renders this component, which is how the
            // conditional checkbox below appears or disappears.
            CreateCheckBox(__builder2, 8, 9, () => Domain.HostingAllowed, 10, Loc["AllowSubDomainDesc"], 11, Domain.HostingAllowed, 12,
                EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => Domain.HostingAllowed = __value, Domain.HostingAllowed)));
            __builder2.AddMarkupContent(13, "\r\n            ");
            CreateCheckBox(__builder2, 14, 15, () => Domain.AllowInstanceAliasHostnames, 16, Loc["AllowInstantAliasHostnameDesc"], 17, Domain.AllowInstanceAliasHostnames, 18,
                EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => Domain.AllowInstanceAliasHostnames = __value, Domain.AllowInstanceAliasHostnames)));
            __builder2.AddMarkupContent(19, "\r\n            ");
            CreateCheckBox(__builder2, 20, 21, () => Domain.AllowHypervHostnames, 22, Loc["AllowHypervHostnameDesc"], 23, Domain.AllowHypervHostnames, 24,
                EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => Domain.AllowHypervHostnames = __value, Domain.AllowHypervHostnames)));

            // Hiding this checkbox leaves AllowHypervForAllCustomers unchanged, so its last value
            // stays on Domain even while AllowHypervHostnames is off.
            if (Domain.AllowHypervHostnames && User?.Role != UserRoleUi.SubResellerAdmin)
            {
                CreateCheckBox(__builder2, 25, 26, () => Domain.AllowHypervForAllCustomers, 27, Loc["AllowHypervHostnameForAllCustomersDesc"], 28, Domain.AllowHypervForAllCustomers, 29,
                    EventCallback.Factory.Create<bool>(this, RuntimeHelpers.CreateInferredEventCallback(this, __value => Domain.AllowHypervForAllCustomers = __value, Domain.AllowHypervForAllCustomers)));
            }

            __builder2.CloseElement();
        }
        ));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Each call uses five sequence numbers, one for the component and one for each parameter, such
    /// as 8 to 12 for the first checkbox. Callers pass distinct ranges so Blazor's diffing can tell
    /// the checkboxes apart. The conditional fourth box uses 25 to 29, so the other boxes keep
    /// their numbers whether or not it renders.
    /// </summary>
    private static void CreateCheckBox(RenderTreeBuilder builder, int sequence, int forSequence, Expression<Func<bool>> forExpression, int textSequence, string text, int valueSequence, bool value, int valueChangedSequence, EventCallback<bool> valueChanged)
    {
        builder.OpenComponent<TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxFor<bool>>(sequence);
        builder.AddComponentParameter(forSequence, "For", forExpression);
        builder.AddComponentParameter(textSequence, "Text", text);
        builder.AddComponentParameter(valueSequence, "Value", value);
        builder.AddComponentParameter(valueChangedSequence, "ValueChanged", valueChanged);
        builder.CloseComponent();
    }
}
