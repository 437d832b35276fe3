/*
 * Renders the archives tab of the active-user edit page. The three query-string ids are bound to
 * properties, and the page nests the shared user layout, then a page container, then the tab strip
 * and the archive list, passing the same ids to both.
 */
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs;

[Authorize]
[Route("/organizations/organization/active-users/edit-tabs/archives")]
[Layout(typeof(MainLayout))]
public class Archives : ComponentBase
{
    /// <summary>
    /// Bound from the accountId query value. When the query omits it, the property keeps the int
    /// default 0, and that 0 is passed unchanged to both child components.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { set; get; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { set; get; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { set; get; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ActiveUserLayout>(0);
        builder.AddComponentParameter(1, "CssClass", "table-view archives");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(layout =>
        {
            layout.OpenComponent<PageContainerExt>(3);
            // The archives tab passes its own Control value, while the other tabs in this folder
            // pass SpaceExchangeServer_EditUser.
            layout.AddComponentParameter(4, "Control", Control.SpaceExchangeServer_UserArchives);
            layout.AddComponentParameter(5, "ContainerClass", "");
            layout.AddAttribute(6, "ChildContent", (RenderFragment)RenderContent);
            layout.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void RenderContent(RenderTreeBuilder content)
    {
        content.OpenComponent<UserTabs>(7);
        content.AddComponentParameter(8, "AccountId", AccountId);
        content.AddComponentParameter(9, "PackageId", PackageId);
        content.AddComponentParameter(10, "OrgItemId", OrgItemId);
        content.AddComponentParameter(11, "SelectedTabType", UserTabType.Archives);
        content.CloseComponent();

        content.OpenComponent<UserArchives>(13);
        content.AddComponentParameter(14, "AccountId", AccountId);
        content.AddComponentParameter(15, "OrgItemId", OrgItemId);
        content.AddComponentParameter(16, "PackageId", PackageId);
        // IsDeletedUser is fixed to false on this active-user route.
        content.AddComponentParameter(17, "IsDeletedUser", false);
        content.CloseComponent();
    }
}
