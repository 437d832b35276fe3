/*
 * Serves /settings/applications/add to signed-in users by wrapping an IntuneAppEdit form in
 * PageContainerExt under MainLayout. The container gets the add Control for both identity and
 * access with read-write access. The form gets only the index Control as its parent. No query
 * input is read, so the form starts without an existing record.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Devices;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Organizations;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Devices;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/applications/add")]
public class ApplicationsAdd : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.DevicesApplications_Add);
        // The same add constant is both the page's Control and the one checked for access, and
        // AuthAccessType.ReadWrite is the level passed with it.
        builder.AddComponentParameter(2, "AccessControl", Control.DevicesApplications_Add);
        builder.AddComponentParameter(3, "Access", AuthAccessType.ReadWrite);
        builder.AddComponentParameter(4, "ContainerClass", "container");
        // ChildContent is a RenderFragment built on a separate child builder, and its sequence
        // numbers continue at 6 and 7 so they stay unique.
        builder.AddAttribute(5, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((childBuilder) =>
        {
            childBuilder.OpenComponent<IntuneAppEdit>(6);
            // The index Control, not the add one, is passed as ParentControl, the same value the
            // edit page sends.
            childBuilder.AddComponentParameter(7, "ParentControl", Control.DevicesApplications_Index);
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
