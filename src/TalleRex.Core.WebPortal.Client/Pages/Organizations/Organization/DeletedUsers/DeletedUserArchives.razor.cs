/*
 * Renders the archives tab of a deleted user's pages. The accountId, orgItemId and packageId query
 * values go to the shared deleted-user layout, along with this page's control constant and the
 * Archives tab type. The archive list sits inside ActiveUserLayout as the layout's child content.
 * A query value that is missing leaves its id at 0.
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
[Route("/organizations/organization/deleted-users/archives")]
public class DeletedUserArchives : ComponentBase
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
        // Sequence numbers continue through the nested child-content fragments. This keeps each
        // frame's number fixed from one render to the next so the renderer can diff them.
        builder.OpenComponent<DeletedUserPageLayout>(0);
        builder.AddComponentParameter(1, "PageControl", Control.SpaceExchangeServer_DeletedUserArchives);
        builder.AddComponentParameter(2, "TabType", DeletedUserTabType.Archives);
        builder.AddComponentParameter(3, "AccountId", AccountId);
        builder.AddComponentParameter(4, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(5, "PackageId", PackageId);
        builder.AddAttribute(6, "ChildContent", (RenderFragment)(layout =>
        {
            layout.OpenComponent<ActiveUserLayout>(7);
            layout.AddComponentParameter(8, "CssClass", "table-view archives");
            layout.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
            {
                // The archive list gets the same three ids as the layout. IsDeletedUser marks the
                // account as deleted for a component that is shared with the active-user pages.
                content.OpenComponent<UserArchives>(10);
                content.AddComponentParameter(11, "AccountId", AccountId);
                content.AddComponentParameter(12, "OrgItemId", OrgItemId);
                content.AddComponentParameter(13, "PackageId", PackageId);
                content.AddComponentParameter(14, "IsDeletedUser", true);
                content.CloseComponent();
            }));
            layout.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
