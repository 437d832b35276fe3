/*
 * Turns the edit route into a VirtualNetworkEdit component. It binds the network id and package id
 * from the query, and passes the edit control together with the virtual network list control as
 * the redirect target.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared.VirtualNetworks;
using TalleRex.Core.WebPortal.Shared.Consts;
using MainLayout = TalleRex.Core.WebPortal.Client.Shared.MainLayout;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualNetworks
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/hyper-v/virtual-networks/edit")]
    public class Edit : ComponentBase
    {
        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int Id { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<VirtualNetworkEdit>(0);
            builder.AddComponentParameter(1, "Control", Control.SpaceVPS2016_VdcVirtualNetworkEdit);
            builder.AddComponentParameter(2, "RedirectControl", Control.SpaceVPS2016_VdcVirtualNetwork);
            // Because Id is a plain int, a query without an id arrives here as 0 and never as
            // null, even though it is boxed as int?.
            builder.AddComponentParameter(3, "Id", (int?)Id);
            builder.AddComponentParameter(4, "PackageId", PackageId);
            builder.CloseComponent();
        }
    }
}
