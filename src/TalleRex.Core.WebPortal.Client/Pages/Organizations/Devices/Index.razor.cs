/*
 * Routable device list page that binds orgItemId, packageId and userId from the query string and
 * renders the shared Authorize component for the SpaceExchangeServer_Devices control at View
 * access. Inside it, a fixed cascading value named SimpleTableDefaultPageSize supplies Size10 to
 * descendants, and the wrapped DeviceGrid receives the three ids.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices {
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/devices/index")]
    public class Index : ComponentBase {
        [Parameter][SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }
        [Parameter][SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
        [Parameter][SupplyParameterFromQuery(Name = "userId")] public int UserId { get; set; }

        /// <summary>
        /// Sequence numbers are constant literals so the renderer can diff the tree by position;
        /// computing them at run time would defeat that.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Authorize>(0);
            builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_Devices);
            builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
            builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content => {
                content.OpenComponent<CascadingValue<SimpleTablePageSize?>>(4);
                content.AddComponentParameter(5, "Name", "SimpleTableDefaultPageSize");
                content.AddComponentParameter(6, "Value", (SimpleTablePageSize?)SimpleTablePageSize.Size10);
                // IsFixed tells Blazor the value never changes, so descendants do not subscribe to
                // it and a later change to Value would not reach them.
                content.AddComponentParameter(7, "IsFixed", true);
                content.AddComponentParameter(8, "ChildContent", (RenderFragment)(grid => {
                    grid.OpenComponent<DeviceGrid>(9);
                    // Ids are passed as they are, so a missing query value reaches the grid as 0
                    // rather than null; UserId stays a plain int.
                    grid.AddComponentParameter(10, "PackageId", (int?)PackageId);
                    grid.AddComponentParameter(11, "OrgItemId", (int?)OrgItemId);
                    grid.AddComponentParameter(12, "UserId", UserId);
                    grid.CloseComponent();
                }));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
