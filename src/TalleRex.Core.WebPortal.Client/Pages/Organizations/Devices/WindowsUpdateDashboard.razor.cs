/*
 * Routable Windows update dashboard page for one organization item. It wraps
 * WindowsUpdateDashboardPanel in the portal's Authorize component, which gets the dashboard
 * control key and View access. The panel receives the orgItemId query value after it is
 * normalized.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Devices;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;
using WindowsUpdateDashboardPanel = TalleRex.Core.WebPortal.Client.Pages.Dashboards.WindowsUpdateDashboard.WindowsUpdateDashboardPanel;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/devices/windows-update-dashboard")]
    public class WindowsUpdateDashboard : ComponentBase
    {
        [Parameter][SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }
        [Parameter][SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Authorize>(0);
            builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_WindowsUpdateDashboard);
            builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
            // The child content is a template that receives a RoleAccessTypeUi value from
            // Authorize. The panel is built only when Authorize invokes the template.
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content =>
            {
                content.OpenComponent<WindowsUpdateDashboardPanel>(0);
                // Ids of zero or below become null, so a missing orgItemId, which binds as 0,
                // reaches the panel as null. For example, orgItemId=42 passes 42, while no value
                // or -1 passes null.
                content.AddComponentParameter(1, "OrgItemId", OrgItemId <= 0 ? (int?)null : OrgItemId);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
