/*
 * Shows a marker for users flagged as risky: a right-placed tooltip wraps a CopyToClipboard icon
 * that copies TicketId as text. Non-risky users get an empty fixed-width icon instead.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
public class RiskyUserIcon : ComponentBase
{
    [Parameter] public bool IsRiskyUser { get; set; }
    [Parameter] public int TicketId { get; set; }

    [Inject] private IStringLocalizer<RiskyUserIcon> L { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (IsRiskyUser)
        {
            builder.OpenComponent<Tooltip>(0);
            // The localized RiskyUser string is used as a format pattern, with TicketId filling
            // its first placeholder.
            builder.AddComponentParameter(1, "Title", string.Format(L["RiskyUser"], TicketId));
            builder.AddComponentParameter(2, "Placement", TooltipPlacement.Right);
            builder.AddAttribute(3, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<CopyToClipboard>(4);
                content.AddComponentParameter(5, "IconClass", "fas fa-alien-monster color-danger-500 fa-fw");
                content.AddComponentParameter(6, "TextToCopy", TicketId.ToString());
                content.CloseComponent();
            }));
            builder.CloseComponent();
            return;
        }

        // The fa-fw placeholder takes the same fixed width as the marker icon, so rows with and
        // without a marker line up.
        builder.AddMarkupContent(7, "<i class='fa fa-fw'></i>");
    }
}
