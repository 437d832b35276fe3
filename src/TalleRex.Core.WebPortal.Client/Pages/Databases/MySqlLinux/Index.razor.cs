/*
 * Index page listing MySQL Linux databases and database users for a package. It loads the
 * signed-in user once during initialization, then renders an Authorize gate for the MySQL Linux
 * index control at view access. Inside that gate, ServiceItemsDatabases receives the package and
 * service ids, localized titles, the MySQL Linux resource group, the database and user quota keys,
 * both add-edit control keys and the loaded user.
 */
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Package;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Databases.MySqlLinux;

[Authorize]
[Route("/databases/my-sql-linux/index")]
[Layout(typeof(MainLayout))]
public class Index : ComponentBase
{
    [Parameter, SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "serviceId")] public int ServiceId { get; set; }

    private AuthUser LoggedUser { get; set; }

    /// <summary>
    /// Blazor can render before this await finishes, so the first render may hand
    /// ServiceItemsDatabases a null LoggedUser. The component renders again once the user is set.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        LoggedUser = await AuthStateProvider.GetCurrentUser();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<TalleRex.Core.WebPortal.Client.Shared.Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceMySQLLinux_Index);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
        // The child content ignores the RoleAccessTypeUi value that Authorize supplies, and it
        // appears only when Authorize chooses to render it.
        builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content =>
        {
            content.OpenComponent<ServiceItemsDatabases>(4);
            content.AddComponentParameter(5, "PackageId", PackageId);
            // Titles come from the page's localizer by key and are cast to string to match the
            // string parameters.
            content.AddComponentParameter(6, "DBTitle", (string)Loc["DatabaseTitle"]);
            content.AddComponentParameter(7, "DBUsersTitle", (string)Loc["DatabaseUserTitle"]);
            content.AddComponentParameter(8, "GroupName", ResourceGroupsUi.MySQLLinux);
            content.AddComponentParameter(9, "DBQuota", QuotaUi.MySqlLinuxDatabases);
            content.AddComponentParameter(10, "DBUsersQuota", QuotaUi.MySqlLinuxUsers);
            content.AddComponentParameter(11, "ServiceId", ServiceId);
            content.AddComponentParameter(12, "AddEditDBControl", Control.SpaceMySQLLinux_AddEdit);
            content.AddComponentParameter(13, "AddEditDBUsersControl", Control.SpaceMySQLLinuxUsers_AddEdit);
            content.AddComponentParameter(14, "LoggedUser", LoggedUser);
            content.CloseComponent();
        }));
        builder.CloseComponent();
    }

    #region Inject
    [Inject] private MenuSingleton Menu { get; set; }
    [Inject] private IStringLocalizer<Index> Loc { get; set; }
    [Inject] private AuthStateProvider AuthStateProvider { get; set; }
    #endregion
}
