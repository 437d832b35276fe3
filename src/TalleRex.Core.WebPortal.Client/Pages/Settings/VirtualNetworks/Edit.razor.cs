/*
 * Routable edit page that renders the shared VirtualNetworkEdit component in place of its own
 * markup. It passes the edit control, the index control as the redirect target, and the id read
 * from the query string.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.VirtualNetworks;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.VirtualNetworks
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/settings/virtual-networks/edit")]
    public class Edit : ComponentBase
    {
        /// <summary>
        /// Null when the query string has no id. The value goes to VirtualNetworkEdit unchanged.
        /// </summary>
        [Parameter] [SupplyParameterFromQuery(Name = "id")] public int? Id { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<VirtualNetworkEdit>(0);
            builder.AddComponentParameter(1, "Control", Control.VirtualNetworks_Edit);
            builder.AddComponentParameter(2, "RedirectControl", Control.VirtualNetworks_Index);
            builder.AddComponentParameter(3, "Id", Id);
            builder.CloseComponent();
        }
    }
}
