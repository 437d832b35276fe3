/*
 * Shows a read-only view of a phone method as three labelled rows: number, phone type and SMS
 * sign-in state. Each value comes from the optional Model and renders empty when Model is null.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.EntraAuthMethods;

public class PhoneAuthMethod : ComponentBase
{
    [Parameter] public PhoneAuthMethodUi? Model { get; set; }
    [Inject] private IStringLocalizer<PhoneAuthMethod> L { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FlexLabel>(0);
        builder.AddComponentParameter(1, "Label", L["Phone number"].Value);
        builder.AddComponentParameter(2, "WidthClass", "w-75");
        builder.AddAttribute(3, "Body", (RenderFragment)(body => body.AddContent(4, Model?.PhoneNumber)));
        builder.CloseComponent();

        builder.AddMarkupContent(5, "\r\n");

        builder.OpenComponent<FlexLabel>(6);
        builder.AddComponentParameter(7, "Label", L["Phone type"].Value);
        builder.AddComponentParameter(8, "WidthClass", "w-75");
        // The cast picks the object overload of AddContent, which renders the enum as its text; a
        // null Model or PhoneType gives an empty body.
        builder.AddAttribute(9, "Body", (RenderFragment)(body => body.AddContent(10, (object?)Model?.PhoneType)));
        builder.CloseComponent();

        builder.AddMarkupContent(11, "\r\n");

        builder.OpenComponent<FlexLabel>(12);
        // This key is used as written; with no resource for it, the label shows "SmsSignInState"
        // verbatim.
        builder.AddComponentParameter(13, "Label", L["SmsSignInState"].Value);
        builder.AddComponentParameter(14, "WidthClass", "w-75");
        builder.AddAttribute(15, "Body", (RenderFragment)(body => body.AddContent(16, Model?.SmsSignInState)));
        builder.CloseComponent();
    }
}
