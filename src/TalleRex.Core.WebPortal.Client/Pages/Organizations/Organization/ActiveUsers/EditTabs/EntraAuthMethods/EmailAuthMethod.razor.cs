/*
 * Renders a read-only labelled row for an email authentication method: BuildRenderTree builds a
 * FlexLabel with a localized caption, a width class and a body fragment holding the model's
 * address as text.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods;
namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.EntraAuthMethods;

public class EmailAuthMethod : ComponentBase
{
    [Parameter]
    public EmailAuthMethodUi? Model { get; set; }

    [Inject]
    private IStringLocalizer<EmailAuthMethod> L { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FlexLabel>(0);
        builder.AddComponentParameter(1, "Label", L["Email address:"].Value);
        builder.AddComponentParameter(2, "WidthClass", "w-75");
        // A null Model gives null content, so the label shows with an empty body.
        builder.AddAttribute(3, "Body", (RenderFragment)(bodyBuilder => bodyBuilder.AddContent(0, Model?.EmailAddress)));
        builder.CloseComponent();
    }
}
