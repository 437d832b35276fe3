/*
 * Shows the Entra roles edit tab for one organization user, identified by the orgItemId, packageId
 * and accountId query values. On initialization it fetches the user's general settings through the
 * shared organization controller and keeps them in _settings, where IsO365Account reads them. The
 * exit action rebuilds the active users list URL from the same package and organization ids.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.Office365;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/active-users/edit-tabs/entra-roles")]
public partial class EntraRoles : ComponentBase
{
    private OrganizationUserUi _settings = default!;

    /// <summary>
    /// Null-safe check: _settings stays null until OnInitializedAsync finishes, so the page treats
    /// the user as a non-O365 account until the settings arrive.
    /// </summary>
    private bool IsO365Account => _settings?.IsO365Account is true;

    #region Controllers
    [Inject]
    private IOrganizationSharedController OrganizationSharedController { get; set; } = default!;
    #endregion

    #region Parameters
    /// <summary>
    /// Bound from the query string; a missing value leaves it at 0.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { get; set; }
    #endregion

    protected override async Task OnInitializedAsync()
    {
        _settings = await OrganizationSharedController.GetUserGeneralSettings(OrgItemId, AccountId);
        await base.OnInitializedAsync();
    }

    #region Navigation
    private void ExitToActiveUsers()
    {
        var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_Users,
            null,
            PackageId,
            OrgItemId,
            null);
        // replace: false adds a history entry, so the back button returns to this tab; forceLoad:
        // false keeps navigation inside the client app.
        NavigationManager.NavigateTo(url, forceLoad: false, replace: false);
    }
    #endregion

    #region Injects
    [Inject]
    private IStringLocalizer<WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.Office365.Office365> L { get; set; } = default!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;
    #endregion
}
