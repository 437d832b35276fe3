/*
 * Routable settings page that shows VirtualNetworksGrid only inside the Authorize component, gated
 * on Read access to the virtual networks index control. The grid is given the edit control to use
 * for its edit links.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Pages.Settings.VirtualNetworks.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.VirtualNetworks
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/settings/virtual-networks/index")]
    public class Index : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Authorize>(0);
            builder.AddComponentParameter(1, "Control", Control.VirtualNetworks_Index);
            builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.Read);
            // The child fragment gets the caller's role access but builds the same grid whatever
            // its value.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => gridBuilder =>
            {
                gridBuilder.OpenComponent<VirtualNetworksGrid>(4);
                // The same control the Edit page passes to VirtualNetworkEdit.
                gridBuilder.AddComponentParameter(5, "EditControl", Control.VirtualNetworks_Edit);
                gridBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
