/*
 * Shows a read-only view of a Microsoft Authenticator method as three labelled rows: display name,
 * phone app version and device tag. All three read from the optional Model, and each row shares
 * the w-75 width class.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraAuthMethods;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.EntraAuthMethods;

public class MicrosoftAuthenticatorAuthMethod : ComponentBase
{
    [Parameter] public MicrosoftAuthenticatorAuthMethodUi? Model { get; set; }
    [Inject] private IStringLocalizer<MicrosoftAuthenticatorAuthMethod> L { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FlexLabel>(0);
        builder.AddComponentParameter(1, "Label", L["Display name"].Value);
        builder.AddComponentParameter(2, "WidthClass", "w-75");
        // Each Body fragment reads Model when it renders, so a null Model gives an empty row
        // instead of an exception.
        builder.AddAttribute(3, "Body", (RenderFragment)(body => body.AddContent(4, Model?.DisplayName)));
        builder.CloseComponent();

        // The raw newline only adds whitespace between rows; it keeps the sequence numbers in step
        // and carries no content.
        builder.AddMarkupContent(5, "\r\n");

        builder.OpenComponent<FlexLabel>(6);
        // A localized label with no resource entry falls back to its key text.
        builder.AddComponentParameter(7, "Label", L["Phone application version"].Value);
        builder.AddComponentParameter(8, "WidthClass", "w-75");
        builder.AddAttribute(9, "Body", (RenderFragment)(body => body.AddContent(10, Model?.PhoneAppVersion)));
        builder.CloseComponent();

        builder.AddMarkupContent(11, "\r\n");

        builder.OpenComponent<FlexLabel>(12);
        builder.AddComponentParameter(13, "Label", L["Device tag"].Value);
        builder.AddComponentParameter(14, "WidthClass", "w-75");
        builder.AddAttribute(15, "Body", (RenderFragment)(body => body.AddContent(16, Model?.DeviceTag)));
        builder.CloseComponent();
    }
}
