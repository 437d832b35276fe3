/*
 * Uses the same CreateVm component as the plain create page, with the same query-bound package id.
 * The only difference is that IsCreateByTemplate is set to true, so both routes share one form.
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
    [Route("/hyper-v/virtual-machines/create-by-template")]
    public class CreateByTemplate : ComponentBase
    {
        [Parameter]
        [SupplyParameterFromQuery(Name = "packageId")]
        public int PackageId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CreateVm>(0);
            builder.AddComponentParameter(1, "PackageId", PackageId);
            builder.AddComponentParameter(2, "IsCreateByTemplate", true);
            builder.CloseComponent();
        }
    }
}
