/*
 * Shows the mail domains of the package given by the "packageId" query value as a service-items
 * table. OnInitializedAsync loads the current user, whose role decides the table's admin flag.
 * BuildRenderTree wraps the table in an Authorize component that checks view access. The table is
 * set up for the mail resource group and the mail domains quota, with no create button. Edit links
 * point to the domain edit page with the item id in the query.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Package;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Mail.Domains;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/mail/domains/index")]
public class Index : ComponentBase
{
    #region Properties

    [Inject] private AuthStateProvider AuthStateProvider { get; set; }
    [Parameter] [SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
    /// <summary>
    /// Null until OnInitializedAsync finishes, so renders before then pass IsAdmin as false.
    /// </summary>
    private AuthUser? LoggedUser { get; set; }

    #endregion

    #region Lifecycle
    protected override async Task OnInitializedAsync()
    {
        LoggedUser = await AuthStateProvider.GetCurrentUser();
    }

    #endregion

    #region Rendering

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceMailDomains_Index);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
        // The permission argument is not used, so the same table renders for any access level that
        // Authorize lets through.
        builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => RenderServiceItemsTable));
        builder.CloseComponent();
    }

    private void RenderServiceItemsTable(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ServiceItemsTable>(4);
        builder.AddComponentParameter(5, "PackageId", PackageId);
        builder.AddComponentParameter(6, "Class", "service-items-page-balanced");
        builder.AddComponentParameter(7, "Title", LocalizationHelper.Localize(this, "MailDomains"));
        builder.AddComponentParameter(8, "IconClass", IconsHelper.Class(Control.SpaceMailDomains_Index.Icon));
        builder.AddComponentParameter(9, "DetachMessage", LocalizationHelper.Localize(this, "DetachMailDomainMessage"));
        builder.AddComponentParameter(10, "GroupName", ResourceGroupsUi.Mail);
        // With no user loaded, or any role other than Administrator, the comparison is false.
        builder.AddComponentParameter(11, "IsAdmin", LoggedUser?.Role == UserRoleUi.Administrator);
        builder.AddComponentParameter(12, "Quota", QuotaUi.MailDomains);
        builder.AddComponentParameter(13, "QuotaProgressPlacement", QuotaProgressPlacement.Header);
        builder.AddComponentParameter(14, "ShowCreateButton", false);
        builder.AddComponentParameter(15, "AddEditControlForUrl", Control.SpaceMailDomains_Edit);
        builder.AddComponentParameter(16, "EditQueryParamForUrl", QueryParam.ItemId);
        builder.AddComponentParameter(17, "EmptyTitle", LocalizationHelper.Localize(this, "NoDomainsFound"));
        builder.AddComponentParameter(18, "EmptyHint", LocalizationHelper.Localize(this, "NoDomainsFoundHint"));
        // OnInitializedAsync runs only once for this page. Keying the table on PackageId makes
        // Blazor throw away the old table and build a new one when the query's package changes,
        // rather than reuse it with new parameters.
        builder.SetKey(PackageId);
        builder.CloseComponent();
    }

    #endregion
}
