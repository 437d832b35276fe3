/*
 * Shows a red warning icon with a tooltip when a user has a pending password reset. Otherwise it
 * shows an empty fixed-width icon that takes the same space.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

using Components.FormControls.Tooltip;

public class PasswordResetIcon : ComponentBase
{
    private const ExchangeAccountStatusUi PendingUserCreationStatus = ExchangeAccountStatusUi.PendingUserCreation;

    [Inject] private IStringLocalizer<PasswordResetIcon> Localize { get; set; } = null!;

    [Parameter] public OrganizationUserUi Model { get; set; } = new();

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        // Accounts still pending creation get the empty placeholder even when a password reset is
        // pending.
        if (Model.IsPendingPassword && Model.AccountStatus != PendingUserCreationStatus)
        {
            __builder.OpenComponent<Tooltip>(0);
            __builder.AddComponentParameter(1, "Title", Localize["PendingPasswordResetRequest"]);
            __builder.AddComponentParameter(2, "Placement", TooltipPlacement.Top);
            __builder.AddAttribute(3, "ChildContent", (RenderFragment)(__builder2 => {
                __builder2.AddMarkupContent(4, "<i class='fas fa-exclamation-circle color-danger-500 fa-fw'></i>");
            }));
            __builder.CloseComponent();
        }
        else
        {
            __builder.AddMarkupContent(5, "<i class='fa fa-fw'></i>");
        }
    }
}
