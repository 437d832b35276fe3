/*
 * Lists the virtual networks of a package inside an Authorize wrapper that checks View access on
 * the virtual network control. When the wrapper renders its content, it gets a VirtualNetworksGrid
 * filtered by the query-bound PackageId. Row editing in the grid is pointed at the virtual network
 * edit control.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Settings.VirtualNetworks.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;
using AuthorizeComponent = TalleRex.Core.WebPortal.Client.Shared.Authorize;
using MainLayout = TalleRex.Core.WebPortal.Client.Shared.MainLayout;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualNetworks
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/hyper-v/virtual-networks/index")]
    public class Index : ComponentBase
    {
        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AuthorizeComponent>(0);
            builder.AddComponentParameter(1, "Control", Control.SpaceVPS2016_VdcVirtualNetwork);
            builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
            // The fragment is templated on RoleAccessTypeUi, but the grid it builds is the same
            // whatever perm value the wrapper passes.
            builder.AddComponentParameter(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content =>
            {
                content.OpenComponent<VirtualNetworksGrid>(4);
                // The nullable cast always carries a value here: a missing packageId reaches the
                // grid as 0, not null.
                content.AddComponentParameter(5, "PackageId", (int?)PackageId);
                content.AddComponentParameter(6, "EditControl", Control.SpaceVPS2016_VdcVirtualNetworkEdit);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
