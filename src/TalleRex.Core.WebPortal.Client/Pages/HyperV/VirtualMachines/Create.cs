/*
 * Maps the create-VM route onto the shared CreateVm component and passes along the package id read
 * from the query string. If the query has no packageId, 0 is passed, because the bound property is
 * a plain int.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components;
using MainLayout = TalleRex.Core.WebPortal.Client.Shared.MainLayout;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/hyper-v/virtual-machines/create")]
    public class Create : ComponentBase
    {
        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CreateVm>(0);
            builder.AddComponentParameter(1, "PackageId", PackageId);
            builder.CloseComponent();
        }
    }
}
