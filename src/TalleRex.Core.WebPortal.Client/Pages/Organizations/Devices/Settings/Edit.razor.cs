/*
 * Routes both the add and edit URLs for a device setting to one page, which reads four integer
 * query values and hands them to the EditSettings component. That component is passed as the child
 * content of the Authorize component, which is given the devices-settings control and View access.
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
[Route("/organizations/devices/settings/add")]
[Route("/organizations/devices/settings/edit")]
public class Edit : ComponentBase
{
    /// <summary>
    /// When a query value is absent the property stays at 0, so the add route arrives with Id 0
    /// unless an id is supplied.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int Id { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "copyFromId")]
    public int CopyFromId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_DevicesSettings);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content =>
        {
            content.OpenComponent<Components.EditSettings>(4);
            content.AddComponentParameter(5, "Id", Id);
            content.AddComponentParameter(6, "PackageId", PackageId);
            content.AddComponentParameter(7, "CopyFromId", CopyFromId);
            // Only OrgItemId is cast to int?, while the property itself is a plain int, so a
            // missing query value reaches EditSettings as 0, never as null.
            content.AddComponentParameter(8, "OrgItemId", (int?)OrgItemId);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
