/*
 * Routable page that shows the applications list for one organization item. It reads orgItemId
 * from the query string and renders ApplicationsList with that id and three access-control keys,
 * one each for viewing, adding and editing applications.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared.Devices;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/organizations/applications/index")]
    public class Applications : ComponentBase
    {
        /// <summary>
        /// Bound from the orgItemId query value. Because the property is a plain int, a missing
        /// value leaves it at 0, so 0 rather than null is passed to the list.
        /// </summary>
        [Parameter][SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ApplicationsList>(0);
            builder.AddComponentParameter(1, "OrgItemId", (int?)OrgItemId);
            builder.AddComponentParameter(2, "Control", Control.SpaceExchangeServer_Applications);
            builder.AddComponentParameter(3, "CreateControl", Control.SpaceExchangeServer_ApplicationsAdd);
            builder.AddComponentParameter(4, "EditControl", Control.SpaceExchangeServer_ApplicationsEdit);
            builder.CloseComponent();
        }
    }
}
