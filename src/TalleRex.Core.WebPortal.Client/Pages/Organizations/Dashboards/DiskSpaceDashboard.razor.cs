/*
 * Serves the disk space dashboard page for a customer, reachable when signed in, and builds its
 * render tree in code. The outer element is an Authorize component set to the
 * DiskspaceReport_Customer control with Read access. Its child content is a template that renders
 * DiskSpaceDashboardPanel with the query-string user id, a PackageId of 0 and customer scoping
 * turned on.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;
using DiskSpaceDashboardPanel = TalleRex.Core.WebPortal.Client.Pages.Dashboards.DiskSpaceDashboard.DiskSpaceDashboardPanel;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Dashboards;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/dashboards/diskspace-dashboard")]
public class DiskSpaceDashboard : ComponentBase
{
    /// <summary>
    /// Filled from the "userId" query-string value and left null when that value is missing.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The template does not read its RoleAccessTypeUi argument. Its frame numbers, 4 to 7,
        // continue after the outer 0 to 3 so they don't collide.
        RenderFragment<RoleAccessTypeUi> content = perm => panelBuilder =>
        {
            panelBuilder.OpenComponent<DiskSpaceDashboardPanel>(4);
            panelBuilder.AddComponentParameter(5, "UserId", UserId);
            panelBuilder.AddComponentParameter(6, "PackageId", 0);
            panelBuilder.AddComponentParameter(7, "IsCustomerScoped", true);
            panelBuilder.CloseComponent();
        };

        builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Shared.Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.DiskspaceReport_Customer);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.Read);
        // The template is passed under the name ChildContent so the Authorize component takes it
        // as its child content.
        builder.AddAttribute(3, "ChildContent", content);
        builder.CloseComponent();
    }
}
