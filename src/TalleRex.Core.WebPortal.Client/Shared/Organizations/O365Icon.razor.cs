/*
 * Renders one icon element whose class list joins the IconUi.Office365 class from IconsService,
 * the caller's Class and a colour class that GetIconColor picks from IconType.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations;

namespace TalleRex.Core.WebPortal.Client.Shared.Organizations;

using Organization = TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public class O365Icon : ComponentBase
{
    [Inject]
    private IconsService I { get; set; } = default!;

    [Parameter]
    public Organization.OrganisationIconType IconType { get; set; }

    [Parameter]
    public string? Class { get; set; }

    /// <summary>
    /// Any type other than the four listed maps to an empty string, so the icon gets no colour
    /// class.
    /// </summary>
    private string GetIconColor(Organization.OrganisationIconType iconType)
    {
        return iconType switch
        {
            Organization.OrganisationIconType.Information => "color-info-500",
            Organization.OrganisationIconType.Warning => "color-warning-500",
            Organization.OrganisationIconType.Danger => "color-danger-500",
            Organization.OrganisationIconType.Admin => "color-admin",
            _ => string.Empty,
        };
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "i");
        // A null Class leaves a double space in the list, which browsers ignore in class
        // attributes.
        builder.AddAttribute(1, "class", I.Class(IconUi.Office365) + " " + Class + " " + GetIconColor(IconType));
        builder.AddAttribute(2, "b-y0gc9515wl");
        builder.CloseElement();
    }
}
