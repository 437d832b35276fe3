/*
 * Page at the route shown that lists virtual machines, optionally for one package. The packageId
 * query value, or null when it is absent, is passed straight to VirtualMachinesGrid. The grid is
 * rendered only as the child content of the Shared.Authorize wrapper, which is given the
 * SpaceVPS2016_Index control and View access.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Settings.VirtualMachines.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/hyper-v/virtual-machines/index")]
public class Index : ComponentBase
{
    /// <summary>
    /// Nullable so a URL without a packageId query parameter still binds; the value is forwarded
    /// unchanged to the grid.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int? PackageId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Shared.Authorize>(0);
        __builder.AddComponentParameter(1, "Control", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::TalleRex.Core.WebPortal.Shared.Consts.Control>(Control.SpaceVPS2016_Index));
        __builder.AddComponentParameter(2, "Access", global::Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<global::System.Nullable<global::TalleRex.Core.WebPortal.Components.AuthAccessType>>(AuthAccessType.View));
        __builder.AddAttribute(3, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment<TalleRex.Core.WebPortal.Dto.Auth.RoleAccessTypeUi>)((perm) => (RenderTreeBuilder __builder2) =>
        {
            __builder2.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Settings.VirtualMachines.Components.VirtualMachinesGrid>(4);
            __builder2.AddComponentParameter(5, "PackageId", PackageId);
            __builder2.CloseComponent();
        }));
        __builder.CloseComponent();
    }
}
