/*
 * Renders the photo gallery tab for an organization user. Before the gallery can show,
 * OnParametersSetAsync asks the package controller for the owner of PackageId and stores it in
 * _userId. Both the page container's spinner and the choice between PhotoGallery and an inner
 * Spinner depend on that value being positive. The gallery is then linked to the account as a User
 * item.
 */
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.PhotoGallery.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs;

[Authorize]
[Route("/organizations/organization/active-users/edit-tabs/gallery")]
[Layout(typeof(MainLayout))]
public class Gallery : ComponentBase
{
    /// <summary>
    /// Owner user id for PackageId as returned by GetPackageOwner. A value of 0 means not loaded
    /// yet, and any value at or below 0 keeps both spinners showing.
    /// </summary>
    private int _userId;

    [Parameter]
    [SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { set; get; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { set; get; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { set; get; }

    protected override async Task OnParametersSetAsync()
    {
        // Reset first so that, when parameters change and a new owner is fetched, the render that
        // happens while the call is pending shows the spinner instead of the previous package's
        // gallery.
        _userId = 0;
        _userId = await PackageProxy.GetPackageOwner(PackageId);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ActiveUserLayout>(0);
        builder.AddComponentParameter(1, "CssClass", "active-user-gallery");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(layout =>
        {
            layout.OpenComponent<PageContainerExt>(3);
            layout.AddComponentParameter(4, "Control", Control.SpaceExchangeServer_EditUser);
            // This flag and the check inside RenderContent both read _userId. For example, while
            // the owner lookup is pending _userId is 0, so the container spinner is on and the
            // inner Spinner is drawn; once an owner of 42 comes back, both switch over.
            layout.AddComponentParameter(5, "ShowSpinner", _userId <= 0);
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
        content.AddComponentParameter(11, "SelectedTabType", UserTabType.Gallery);
        content.CloseComponent();

        content.OpenComponent<GalleryLayout>(13);
        content.AddAttribute(14, "ChildContent", (RenderFragment)(gallery =>
        {
            if (_userId > 0)
            {
                gallery.OpenComponent<PhotoGallery>(15);
                gallery.AddComponentParameter(16, "UserId", _userId);
                // Photos are owned by the package owner given in UserId, but they are linked to
                // this account through LinkedItemId and a LinkedItemType of User.
                gallery.AddComponentParameter(17, "LinkedItemId", (int?)AccountId);
                gallery.AddComponentParameter(18, "LinkedItemType", (DocTagType?)DocTagType.User);
                // WrapInPageContainer is false since this page already supplies PageContainerExt
                // around the gallery.
                gallery.AddComponentParameter(19, "WrapInPageContainer", false);
                gallery.CloseComponent();
            }
            else
            {
                gallery.OpenComponent<Spinner>(20);
                gallery.AddComponentParameter(21, "DisplayLabel", true);
                gallery.CloseComponent();
            }
        }));
        content.CloseComponent();
    }

    [Inject]
    private IPackageController PackageProxy { set; get; }

    [Inject]
    private IActiveUserEditController ActiveUserEditProxy { set; get; }
}
