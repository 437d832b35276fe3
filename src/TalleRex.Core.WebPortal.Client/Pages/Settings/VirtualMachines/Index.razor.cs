/*
 * Page that shows the virtual machines grid only through the Authorize component, which is passed
 * the grid's control identifier and the View access level and receives the grid as its child
 * content.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Pages.Settings.VirtualMachines.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.VirtualMachines;

[Layout(typeof(MainLayout))]
[Microsoft.AspNetCore.Authorization.Authorize]
[Route("/settings/virtual-machines/index")]
public class Index : ComponentBase
{
  protected override void BuildRenderTree(RenderTreeBuilder __builder)
  {
    __builder.OpenComponent<Authorize>(0);
    __builder.AddComponentParameter(1, "Control", (object) Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<Control>(Control.VirtualMachinesGrid_Index));
    __builder.AddComponentParameter(2, "Access", (object) Microsoft.AspNetCore.Components.CompilerServices.RuntimeHelpers.TypeCheck<AuthAccessType?>(AuthAccessType.View));
    // The template receives a RoleAccessTypeUi value that is ignored here, so the grid gets no
    // parameters from it.
    __builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>) (perm => __builder2 =>
      {
        __builder2.OpenComponent<VirtualMachinesGrid>(4);
        __builder2.CloseComponent();
      }));
    __builder.CloseComponent();
  }
}
