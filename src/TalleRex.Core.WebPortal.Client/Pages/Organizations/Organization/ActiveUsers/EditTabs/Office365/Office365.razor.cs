/*
 * Shows the Office 365 edit tab for one organization user. On initialization it asks the user
 * Office 365 controller to build an OrgUserOffice365Model from the organization item and account
 * ids in the query string, and the markup works from that Model. The exit action returns to the
 * active users list for the same package and organization.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.Office365;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/active-users/edit-tabs/office365")]
public partial class Office365 : ComponentBase
{
    private bool _isUpdating = false;

    #region Properties
    /// <summary>
    /// Nullable because it is assigned only once InitUserOffice365Model completes; renders before
    /// then see null.
    /// </summary>
    private OrgUserOffice365Model? Model { get; set; }
    #endregion

    #region Parameters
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

    /// <summary>
    /// Runs once per component instance, so changing only the query values on the same route does
    /// not reload Model.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        Model = await O365Controller.InitUserOffice365Model(OrgItemId,
            AccountId);
        await base.OnInitializedAsync();
    }

    private Task HandleSubmit()
    {
        return Task.CompletedTask;
    }

    private void ExitToActiveUsers()
    {
        // Builds the same active users URL as the Entra roles tab, from PackageId and OrgItemId
        // only; the account id is not carried back.
        var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_Users,
            null,
            PackageId,
            OrgItemId,
            null);
        NavigationManager.NavigateTo(url, forceLoad: false, replace: false);
    }

    #region Injects
    [Inject]
    private IStringLocalizer<WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.Office365.Office365> L { get; set; } = default!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;

    [Inject]
    private IUserOffice365Controller O365Controller { get; set; } = default!;
    #endregion
}
