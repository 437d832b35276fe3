/*
 * Renders the integrations tab of a deleted user's pages. The accountId, orgItemId and packageId
 * query values go to the shared deleted-user layout, along with this page's control constant and
 * the Integrations tab type. They are passed again to the integrations component shown as the
 * layout's child content. That component is wrapped in a styled div and gets IsDeletedUser set to
 * true, so a view shared with the active-user pages knows it is showing a deleted account. A query
 * value that is missing leaves its id at 0.
 */
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.DeletedUsers;

[Layout(typeof(MainLayout))]
[Authorize]
[Route("/organizations/organization/deleted-users/integrations")]
public class DeletedUserIntegrations : ComponentBase
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<DeletedUserPageLayout>(0);
        builder.AddComponentParameter(1, "PageControl", Control.SpaceExchangeServer_DeletedUserIntegrations);
        builder.AddComponentParameter(2, "TabType", DeletedUserTabType.Integrations);
        builder.AddComponentParameter(3, "AccountId", AccountId);
        builder.AddComponentParameter(4, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(5, "PackageId", PackageId);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(7, "div");
            content.AddAttribute(8, "class", "deleted-user-integrations");
            content.OpenComponent<UserIntegrations>(10);
            content.AddComponentParameter(11, "AccountId", AccountId);
            content.AddComponentParameter(12, "OrgItemId", OrgItemId);
            content.AddComponentParameter(13, "PackageId", PackageId);
            content.AddComponentParameter(14, "IsDeletedUser", true);
            content.CloseComponent();
            content.CloseElement();
        }));
        builder.CloseComponent();
    }
}
