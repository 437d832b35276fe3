/*
 * Renders an h1 holding an organization image span, then either a labelled spinner while
 * Organization is null or the organization's OrganizationId as text.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard.Components;

public class OrganizationTitle : ComponentBase
{
    // -----------------------------------------------------------------------------------------------------------------
    [Parameter]
    public OrgUi Organization { get; set; }

    // -----------------------------------------------------------------------------------------------------------------
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "h1");
        builder.AddAttribute(1, "class", "organization-title");
        builder.AddAttribute(2, "b-utufxy6ztm");
        builder.AddMarkupContent(3, "<span class=\"organization-image\" b-utufxy6ztm></span>");

        // The spinner stays until the parent supplies a non-null Organization and this component
        // renders again; the image span above appears in both states.
        if (Organization == null)
        {
            builder.OpenComponent<Spinner>(4);
            builder.AddComponentParameter(5, "DisplayLabel", true);
            builder.CloseComponent();
        }
        else
        {
            builder.AddContent(6, Organization?.OrganizationId);
        }

        builder.CloseElement();
    }
}
