/*
 * Shows one labelled read-only row holding the SecretKey of the optional Model, at the w-75 width
 * used by the other method views.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.EntraAuthMethods;

public class SoftwareOathAuthMethod : ComponentBase
{
    [Parameter] public SoftwareOathAuthMethodUi? Model { get; set; }
    [Inject] private IStringLocalizer<SoftwareOathAuthMethod> L { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FlexLabel>(0);
        builder.AddComponentParameter(1, "Label", L["SecretKey"].Value);
        builder.AddComponentParameter(2, "WidthClass", "w-75");
        // Renders an empty body when Model or its SecretKey is null.
        builder.AddAttribute(3, "Body", (RenderFragment)(body => body.AddContent(4, Model?.SecretKey)));
        builder.CloseComponent();
    }
}
