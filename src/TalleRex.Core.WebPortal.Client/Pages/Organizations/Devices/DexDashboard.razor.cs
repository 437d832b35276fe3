/*
 * Routable page that puts the Dex dashboard behind a permission check. It reads orgItemId and
 * packageId from the query string and renders the shared Authorize component for the
 * SpaceExchangeServer_DexDashboard control at View access. The child content of that component is
 * a DexDashboardPanel that receives those ids.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Dashboards.DexDashboard;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices {
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/devices/dex-dashboard")]
    public class DexDashboard : ComponentBase {
        /// <summary>
        /// Bound from the query string; when the value is absent the int keeps its default of 0.
        /// </summary>
        [Parameter][SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }
        [Parameter][SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Authorize>(0);
            builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_DexDashboard);
            builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
            builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content => {
                content.OpenComponent<DexDashboardPanel>(4);
                // Zero or negative ids become null, so ?orgItemId=0 passes null while ?orgItemId=7
                // passes 7; PackageId below gets no such mapping and passes 0 when absent.
                content.AddComponentParameter(5, "OrgItemId", OrgItemId > 0 ? OrgItemId : (int?)null);
                content.AddComponentParameter(6, "PackageId", (int?)PackageId);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
