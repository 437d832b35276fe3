/*
 * Serves the bandwidth dashboard page for a customer, reachable when signed in, and builds its
 * render tree by hand with no Razor markup. The outer element is an Authorize component set to the
 * BandwidthReport_Customer control with Read access. Its child content is a template that renders
 * BandwidthDashboardPanel with the query-string user id and customer scoping turned on.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;
using BandwidthDashboardPanel = TalleRex.Core.WebPortal.Client.Pages.Dashboards.BandwidthDashboard.BandwidthDashboardPanel;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Dashboards;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/dashboards/bandwidth-dashboard")]
public class BandwidthDashboard : ComponentBase
{
    /// <summary>
    /// Bound from the "userId" query-string value and null when that value is absent.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The template ignores its RoleAccessTypeUi argument. Its sequence numbers, 4 to 7, follow
        // the outer ones, 0 to 3, so every frame in this method keeps a distinct, fixed number.
        RenderFragment<RoleAccessTypeUi> content = perm => panelBuilder =>
        {
            panelBuilder.OpenComponent<BandwidthDashboardPanel>(4);
            panelBuilder.AddComponentParameter(5, "UserId", UserId);
            // PackageId is always 0 on this page.
            panelBuilder.AddComponentParameter(6, "PackageId", 0);
            panelBuilder.AddComponentParameter(7, "IsCustomerScoped", true);
            panelBuilder.CloseComponent();
        };

        builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Shared.Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.BandwidthReport_Customer);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.Read);
        // Passing the template under the name ChildContent hands it to the Authorize component as
        // its child-content parameter.
        builder.AddAttribute(3, "ChildContent", content);
        builder.CloseComponent();
    }
}
