/*
 * Shows a read-only view of a FIDO2 method as two labelled rows, display name and model, each
 * taken from the optional Model.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.EntraAuthMethods;

public class Fido2AuthMethod : ComponentBase
{
    [Parameter] public Fido2AuthMethodUi? Model { get; set; }
    [Inject] private IStringLocalizer<Fido2AuthMethod> L { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FlexLabel>(0);
        // Value passes the plain localized text; when no resource matches, IStringLocalizer
        // returns the key itself, so "Display name" shows as written.
        builder.AddComponentParameter(1, "Label", L["Display name"].Value);
        builder.AddComponentParameter(2, "WidthClass", "w-75");
        // With a null Model, Model?.DisplayName is null and the row body renders empty rather than
        // throwing.
        builder.AddAttribute(3, "Body", (RenderFragment)(body => body.AddContent(4, Model?.DisplayName)));
        builder.CloseComponent();

        builder.AddMarkupContent(5, "\r\n");

        builder.OpenComponent<FlexLabel>(6);
        builder.AddComponentParameter(7, "Label", L["Model"].Value);
        builder.AddComponentParameter(8, "WidthClass", "w-75");
        builder.AddAttribute(9, "Body", (RenderFragment)(body => body.AddContent(10, Model?.Model)));
        builder.CloseComponent();
    }
}
