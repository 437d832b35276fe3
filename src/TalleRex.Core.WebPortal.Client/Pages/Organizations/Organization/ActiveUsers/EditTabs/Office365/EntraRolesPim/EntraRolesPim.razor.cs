/*
 * Shows one user's PIM role assignments, either eligible or active, on a user-edit page; the query
 * parameter RoleAssignmentType picks which. OnParametersSetAsync fetches the user's general
 * settings only when the org item or account id changes. It then rebuilds two navigation tabs that
 * link back to this page with the other assignment type. The render tree wraps the content in the
 * active-user layout and a page container. It shows a spinner until the user has loaded, then the
 * tab strip, the matching RoleAssignments grid and an Exit button that returns to the users list.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.EntraRolesPim;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.EditTabs.Office365.EntraRolesPim;

[Authorize]
[Route("/organizations/organization/active-users/edit-tabs/entra-roles-pim")]
[Layout(typeof(MainLayout))]
public class EntraRolesPim : ComponentBase
{
    private const string AssignTypeParameter = "RoleAssignmentType";

    [Inject]
    private IStringLocalizer<Office365> L { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Compared against the integer values of RoleAssignmentType; any other value still renders the
    /// tabs and the Exit button, but with no grid and no tab marked active.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "RoleAssignmentType")]
    public int AssignType { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { get; set; }

    [Inject]
    private IOrganizationSharedController OrganizationSharedController { get; set; }

    /// <summary>
    /// Stays null until the fetch returns a user; while null the page shows only the user tabs and
    /// a spinner.
    /// </summary>
    private OrganizationUserUi _user;
    /// <summary>
    /// Set through reference capture whenever the matching grid is rendered; only one of the two is
    /// set in a given render, depending on AssignType.
    /// </summary>
    private RoleAssignments _eligibleGrid;
    private RoleAssignments _activeGrid;
    private NavTabItem[] _navTabItems;

    /// <summary>
    /// Ids the current _user was fetched for. Switching tabs changes only AssignType, so these
    /// still match and the user is not fetched again.
    /// </summary>
    private int _loadedOrgItemId;
    private int _loadedAccountId;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ActiveUserLayout>(0);
        // The page body is passed as the layout's ChildContent, nested one level deeper inside the
        // page container.
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(layoutBuilder =>
        {
            layoutBuilder.OpenComponent<PageContainerExt>(2);
            layoutBuilder.AddComponentParameter(3, "Control", Control.SpaceExchangeServer_EditUser);
            layoutBuilder.AddAttribute(4, "ChildContent", (RenderFragment)BuildPageContent);
            layoutBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }

    private void BuildPageContent(RenderTreeBuilder content)
    {
        content.OpenComponent<UserTabs>(5);
        content.AddComponentParameter(6, "AccountId", AccountId);
        content.AddComponentParameter(7, "PackageId", PackageId);
        content.AddComponentParameter(8, "OrgItemId", OrgItemId);
        content.AddComponentParameter(9, "SelectedTabType", UserTabType.EntraRolesPim);
        content.CloseComponent();

        // Returning here keeps the nav tabs and grids from rendering, since they read
        // _user.AzureObjectId; the user tabs above render either way.
        if (_user == null)
        {
            content.OpenComponent<Spinner>(10);
            content.AddComponentParameter(11, "DisplayLabel", true);
            content.CloseComponent();
            return;
        }

        content.OpenElement(12, "div");
        content.AddAttribute(13, "class", "entra-header");
        content.OpenComponent<NavTabs>(15);
        content.AddComponentParameter(16, "Items", _navTabItems);
        content.AddComponentParameter(17, "Class", "mb-2");
        content.CloseComponent();
        content.CloseElement();
        content.AddMarkupContent(18, "\r\n        ");

        content.OpenElement(19, "div");
        content.AddAttribute(20, "class", "entra-content");

        // The two branches use different sequence numbers (22–26 and 27–31), so Blazor's diff
        // treats them as different components. Going from Eligible to Active disposes one grid and
        // creates a fresh one instead of updating its parameters.
        if (AssignType == (int)RoleAssignmentType.Eligible)
        {
            content.OpenComponent<RoleAssignments>(22);
            content.AddComponentParameter(23, "OrgItemId", OrgItemId);
            content.AddComponentParameter(24, "UserPrincipalId", _user.AzureObjectId);
            content.AddComponentParameter(25, "AssignmentType", RoleAssignmentType.Eligible);
            content.AddComponentReferenceCapture(26, grid => _eligibleGrid = (RoleAssignments)grid);
            content.CloseComponent();
        }
        else if (AssignType == (int)RoleAssignmentType.Active)
        {
            content.OpenComponent<RoleAssignments>(27);
            content.AddComponentParameter(28, "OrgItemId", OrgItemId);
            content.AddComponentParameter(29, "UserPrincipalId", _user.AzureObjectId);
            content.AddComponentParameter(30, "AssignmentType", RoleAssignmentType.Active);
            content.AddComponentReferenceCapture(31, grid => _activeGrid = (RoleAssignments)grid);
            content.CloseComponent();
        }

        content.OpenElement(32, "div");
        content.AddAttribute(33, "class", "w-card-body ml-auto mr-auto p-3");
        content.OpenComponent<Button>(35);
        content.AddComponentParameter(36, "Type", ButtonType.Button);
        content.AddComponentParameter(37, "Style", ButtonStyle.Secondary);
        // Passing this as the receiver makes the component re-render after the handler runs.
        content.AddComponentParameter(38, "OnClick", EventCallback.Factory.Create(this, ExitToActiveUsers));
        content.AddAttribute(39, "ChildContent", (RenderFragment)(buttonBuilder =>
        {
            buttonBuilder.AddContent(40, L["Exit"].Value);
        }));
        content.CloseComponent();
        content.CloseElement();

        content.CloseElement();
    }

    protected override async Task OnParametersSetAsync()
    {
        if (OrgItemId != _loadedOrgItemId ||
            AccountId != _loadedAccountId)
        {
            // If this call throws, the loaded ids below are not updated, so the next parameter set
            // tries the fetch again.
            _user = await OrganizationSharedController.GetUserGeneralSettings(OrgItemId, AccountId);

            _loadedOrgItemId = OrgItemId;
            _loadedAccountId = AccountId;
        }

        // Rebuilt on every parameter set because IsActive depends on AssignType. It is null
        // whenever _user is null, which matches the spinner branch that skips the tabs.
        _navTabItems = _user == null ? null : new[]
        {
            new NavTabItem
            {
                Text = LocalizationHelper.Localize(RoleAssignmentType.Eligible),
                Url = GetRoleAssignmentsUrl(RoleAssignmentType.Eligible),
                IsActive = AssignType == (int)RoleAssignmentType.Eligible
            },
            new NavTabItem
            {
                Text = LocalizationHelper.Localize(RoleAssignmentType.Active),
                Url = GetRoleAssignmentsUrl(RoleAssignmentType.Active),
                IsActive = AssignType == (int)RoleAssignmentType.Active
            }
        };
        await base.OnParametersSetAsync();
    }

    /// <summary>
    /// Builds a link to this same page for the given assignment type, keeping the package and org
    /// item. It reads _user.AccountId, so it is only called after _user has been checked for null.
    /// </summary>
    private string GetRoleAssignmentsUrl(RoleAssignmentType roleAssignmentType)
    {
        var queryParameters = new QueryParams
        {
            { QueryParam.SpaceExchangeServer_All_AccountId, _user.AccountId.ToString(CultureInfo.InvariantCulture) },
            { QueryParam.EntraRolesPim_AssignType, ((int)roleAssignmentType).ToString() }
        };

        return UrlInfo.BuildUrl(
            Control.SpaceExchangeServer_EntraRolesPim,
            packageId: PackageId,
            orgItemId: OrgItemId,
            queryParams: queryParameters);
    }

    /// <summary>
    /// Goes back to the users list for the same package and org item. forceLoad false keeps
    /// navigation inside the client app, and replace false adds a history entry, so Back returns to
    /// this page.
    /// </summary>
    private void ExitToActiveUsers()
    {
        var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_Users, packageId: PackageId, orgItemId: OrgItemId);
        NavigationManager.NavigateTo(url, forceLoad: false, replace: false);
    }
}
