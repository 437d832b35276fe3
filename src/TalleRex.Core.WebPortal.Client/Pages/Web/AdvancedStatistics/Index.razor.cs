/*
 * Serves a routed page, open only to signed-in users, that lists statistics items for one package.
 * The current user is loaded once at initialization. Rendering wraps a ServiceItemsTable in an
 * Authorize component that checks the index control for view access, so the table is built only as
 * that component's child content. The table receives the package id from the query string, an
 * admin flag derived from the loaded user, and the localized texts, quota and add/edit link
 * settings it shows.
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
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.AdvancedStatistics;

[Route("/web/advanced-statistics/index")]
[Authorize]
[Layout(typeof(MainLayout))]
public class Index : ComponentBase {
    /// <summary>
    /// Bound from the "packageId" query string value; when that value is absent the int keeps its
    /// default of 0.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; }


    private AuthUser LoggedUser { get; set; }

    /// <summary>
    /// Blazor can render before this await completes, so LoggedUser may still be null during the
    /// first render.
    /// </summary>
    protected override async Task OnInitializedAsync() {
        LoggedUser = await AuthStateProvider.GetCurrentUser();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder) {
        // The permission argument that Authorize passes in is ignored, so every access level it
        // allows gets the same table fragment.
        RenderFragment<RoleAccessTypeUi> content = perm => RenderServiceItemsTable;

        // Sequence numbers are fixed literals so the render diff can match frames between renders.
        builder.OpenComponent<Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceAdvancedStatistics_Index);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddAttribute(3, "ChildContent", content);
        builder.CloseComponent();
    }

    private void RenderServiceItemsTable(RenderTreeBuilder builder) {
        // The null-conditional access turns a not-yet-loaded user into false. After initialization
        // finishes, the next render makes the real role check.
        var isAdmin = LoggedUser?.Role == UserRoleUi.Administrator;

        builder.OpenComponent<ServiceItemsTable>(4);
        builder.AddComponentParameter(5, "PackageId", PackageId);
        builder.AddComponentParameter(6, "Class", "service-items-page-balanced service-items-page-statistics");
        builder.AddComponentParameter(7, "Title", Control.SpaceAdvancedStatistics_Index.Title);
        builder.AddComponentParameter(8, "IconClass", IconsHelper.Class(Control.SpaceAdvancedStatistics_Index.Icon));
        builder.AddComponentParameter(9, "DetachMessage", LocalizationHelper.Localize(this, "DetachStatisticsMessage", null));
        builder.AddComponentParameter(10, "GroupName", ResourceGroupsUi.Statistics);
        builder.AddComponentParameter(11, "IsAdmin", isAdmin);
        builder.AddComponentParameter(12, "Quota", QuotaUi.StatsSites);
        builder.AddComponentParameter(13, "QuotaProgressPlacement", QuotaProgressPlacement.Header);
        builder.AddComponentParameter(14, "AddEditControlForUrl", Control.SpaceAdvancedStatistics_AddEdit);
        builder.AddComponentParameter(15, "EditQueryParamForUrl", QueryParam.ItemId);
        builder.AddComponentParameter(16, "EmptyTitle", LocalizationHelper.Localize(this, "NoStatisticsFound", null));
        builder.AddComponentParameter(17, "EmptyHint", LocalizationHelper.Localize(this, "NoStatisticsFoundHint", null));
        builder.AddComponentParameter(18, "AddButtonTitle", LocalizationHelper.Localize(this, "Add", null));
        // Keying on PackageId makes Blazor discard and recreate the table when the package
        // changes, instead of reusing its old state. For example, navigating from packageId=3 to
        // packageId=5 produces a new table instance.
        builder.SetKey(PackageId);
        builder.CloseComponent();
    }
}
