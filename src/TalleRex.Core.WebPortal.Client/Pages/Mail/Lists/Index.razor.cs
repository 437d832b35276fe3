/*
 * Renders the mail-lists page at "/mail/lists/index" for an authorized user, scoped to the package
 * named by the "packageId" query value. The component first loads the current user, then renders
 * an Authorize component for the mail-lists control with View access. Its child content is a
 * ServiceItemsTable configured for mail-list items, with an admin flag taken from the loaded
 * user's role.
 */
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Package;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Lists;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/mail/lists/index")]
public class Index : ComponentBase
{
    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; } = null!;

    /// <summary>
    /// Stays 0, the Int32 default, when the query string has no "packageId".
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public Int32 PackageId { get; set; }

    /// <summary>
    /// Null until OnInitializedAsync finishes, so earlier renders see no user.
    /// </summary>
    private AuthUser? LoggedUser { get; set; }

    protected override async Task OnInitializedAsync()
    {
        // Once this await completes, Blazor renders again, and IsAdmin is recomputed from the
        // loaded user.
        this.LoggedUser = await this.AuthStateProvider.GetCurrentUser();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so render diffing matches the same frames each time;
        // RenderServiceItems continues at 4 so the numbers never overlap.
        builder.OpenComponent<Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceMailLists_Index);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
        // The permission argument is ignored, and every access value yields the same
        // RenderServiceItems fragment.
        builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => this.RenderServiceItems));
        builder.CloseComponent();
    }

    private void RenderServiceItems(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ServiceItemsTable>(4);
        builder.AddComponentParameter(5, "PackageId", this.PackageId);
        builder.AddComponentParameter(6, "Class", "service-items-page-balanced");
        builder.AddComponentParameter(7, "Title", LocalizationHelper.Localize(this, "MailLists", null));
        builder.AddComponentParameter(8, "IconClass", IconsHelper.Class(Control.SpaceMailLists_Index.Icon));
        builder.AddComponentParameter(9, "DetachMessage", LocalizationHelper.Localize(this, "DetachMailListMessage", null));
        builder.AddComponentParameter(10, "GroupName", ResourceGroupsUi.Mail);
        // False while LoggedUser is still null, as on a render before GetCurrentUser returns.
        builder.AddComponentParameter(11, "IsAdmin", this.LoggedUser?.Role == UserRoleUi.Administrator);
        builder.AddComponentParameter(12, "Quota", QuotaUi.MailLists);
        builder.AddComponentParameter(13, "QuotaProgressPlacement", QuotaProgressPlacement.Header);
        builder.AddComponentParameter(14, "ShowCreateButton", true);
        builder.AddComponentParameter(15, "AddButtonTitle", LocalizationHelper.Localize(this, "Add", null));
        builder.AddComponentParameter(16, "AddEditControlForUrl", Control.SpaceMailLists_Edit);
        builder.AddComponentParameter(17, "EditQueryParamForUrl", QueryParam.ItemId);
        builder.AddComponentParameter(18, "ServiceProviderItemType", (ServiceProviderItemType?)ServiceProviderItemType.MailList);
        builder.AddComponentParameter(19, "EmptyTitle", LocalizationHelper.Localize(this, "NoListsFound", null));
        builder.AddComponentParameter(20, "EmptyHint", LocalizationHelper.Localize(this, "NoListsFoundHint", null));
        // Keying on PackageId makes a change, say from 3 to 7, recreate the table instead of
        // reusing the instance holding package 3's state.
        builder.SetKey(this.PackageId);
        builder.CloseComponent();
    }
}
