/*
 * Routable page for editing an application that forwards four query values and two control keys to
 * ApplicationsEditShared and renders nothing else. orgItemId and packageId are plain ints and
 * default to 0 when missing. id and IntuneAppId are nullable and stay null when absent, so the
 * shared component can tell a missing record id from a given one.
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
    [Route("/organizations/applications/edit")]
    public class ApplicationsEdit : ComponentBase
    {
        [Parameter][SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }
        [Parameter][SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
        [Parameter][SupplyParameterFromQuery(Name = "id")] public int? Id { get; set; }
        [Parameter][SupplyParameterFromQuery(Name = "IntuneAppId")] public int? IntuneAppId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ApplicationsEditShared>(0);
            builder.AddComponentParameter(1, "OrgItemId", (int?)OrgItemId);
            // Both ints are cast to int? so the values handed down are typed as nullable, but a
            // missing query value still arrives as 0 rather than null.
            builder.AddComponentParameter(2, "PackageId", (int?)PackageId);
            builder.AddComponentParameter(3, "Id", Id);
            builder.AddComponentParameter(4, "IntuneAppId", IntuneAppId);
            builder.AddComponentParameter(5, "Control", Control.SpaceExchangeServer_ApplicationsEdit);
            builder.AddComponentParameter(6, "ParentControl", Control.SpaceExchangeServer_Applications);
            builder.CloseComponent();
        }
    }
}
