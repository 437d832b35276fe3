/*
 * Routable page for adding an application to an organization item. It wraps IntuneAppEdit in
 * PageContainerExt and gives the container the add-control key for both Control and AccessControl,
 * with View access. The editor receives the orgItemId from the query string and the applications
 * list key as its parent control.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared.Devices;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/applications/add")]
    public class ApplicationsAdd : ComponentBase
    {
        [Parameter][SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageContainerExt>(0);
            builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_ApplicationsAdd);
            builder.AddComponentParameter(2, "AccessControl", Control.SpaceExchangeServer_ApplicationsAdd);
            builder.AddComponentParameter(3, "Access", (AuthAccessType?)AuthAccessType.View);
            builder.AddComponentParameter(4, "ContainerClass", "container");
            // The editor is passed as a render fragment, so PageContainerExt decides when and
            // where it is built. Its sequence numbers start again at 0 because the fragment writes
            // its own frames.
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment)(content =>
            {
                content.OpenComponent<IntuneAppEdit>(0);
                content.AddComponentParameter(1, "OrgItemId", (int?)OrgItemId);
                content.AddComponentParameter(2, "ParentControl", Control.SpaceExchangeServer_Applications);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
