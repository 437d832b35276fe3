/*
 * Serves the device-settings list page: it reads the organization item and package ids from the
 * query string and passes them to the SettingList component. That component is supplied as the
 * child content of the Authorize component, given the devices-settings control and View access.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/devices/settings")]
public class Index : ComponentBase
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_DevicesSettings);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content =>
        {
            content.OpenComponent<Components.SettingList>(4);
            // Both ids are plain ints cast to int?, so an absent query value is sent as 0, never
            // as null.
            content.AddComponentParameter(5, "PackageId", (int?)PackageId);
            content.AddComponentParameter(6, "OrgItemId", (int?)OrgItemId);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
