/*
 * Shows a success check icon with a tooltip telling how long ago the user was last verified, or an
 * empty fixed-width icon when LastVerificationSecondsAgo is negative. The parameter defaults to 0,
 * which takes the verified branch.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using System;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public class VerifiedUserIcon : ComponentBase
{
    [Inject]
    private IStringLocalizer<VerifiedUserIcon> L { get; set; }

    [Parameter]
    public int LastVerificationSecondsAgo { get; set; }

    [Parameter]
    public UserVerificationMethodUi? Method { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (LastVerificationSecondsAgo >= 0)
        {
            var timeSpan = TimeSpan.FromSeconds(LastVerificationSecondsAgo);
            // Hours are shown whenever days are, even at zero. For example, 90061 seconds gives "
            // 1 day(s) 1 hour(s) 01:01 minute(s)" and 86400 gives " 1 day(s) 0 hour(s) 00:00
            // minute(s)".
            var hours = timeSpan.Hours > 0 || timeSpan.Days > 0 ? $" {timeSpan.Hours} hour(s)" : "";
            var days = timeSpan.Days > 0 ? $" {timeSpan.Days} day(s)" : "";
            // Minutes and seconds are the 0–59 components, always padded to two digits.
            var minutes = $" {timeSpan.Minutes:00}:{timeSpan.Seconds:00} minute(s)";
            // The ID text is chosen only for VerifiedId; any other method, or null, uses the general
            // text.
            var title = string.Format(L[Method == UserVerificationMethodUi.VerifiedId
                ? "LastVerificationSecondAgoId"
                : "LastVerificationSecondAgo"], $"{days}{hours}{minutes}");
            __builder.OpenComponent<Tooltip>(0);
            __builder.AddComponentParameter(1, "Title", title);
            __builder.AddComponentParameter(2, "Placement", TooltipPlacement.Right);
            __builder.AddAttribute(3, "ChildContent", (RenderFragment)(__builder2 =>
            {
                __builder2.AddMarkupContent(4, "<i class=\"brilalin-check color-success-300\"></i>");
            }));
            __builder.CloseComponent();
        }
        else
        {
            // The blank fa-fw icon keeps a fixed-width slot where the check would be.
            __builder.AddMarkupContent(5, "<i class='fa fa-fw'></i>");
        }
    }
}
