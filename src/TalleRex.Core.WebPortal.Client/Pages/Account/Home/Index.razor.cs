/*
 * Picks which home page to show for the signed-in user and loads what it needs first. Each time
 * the query parameters change, the role flags are cleared, so only a spinner renders. SetParams
 * then checks authentication, resolves which user is shown, loads that user's info and sets the
 * role flags. Package and organization ids come from the query or from the menu defaults. Once
 * both flags are set, the render tree shows the admin, reseller or customer home, each given the
 * same parameters.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home;

[Authorize]
[Route("/account/home")]
[Layout(typeof(Shared.MainLayout))]
public class Index : ComponentBase
{
    [Inject] private NavigationManager NavManager { get; set; } = null!;
    [Inject] private MenuSingleton Menu { get; set; } = null!;
    [Inject] private IUsersController UsersController { get; set; } = null!;
    [Inject] private IJSRuntime Js { get; set; } = null!;
    [Inject] private AuthStateProvider AuthStateProvider { get; set; } = null!;

    // Support optional user override via query parameter
    [Parameter] [SupplyParameterFromQuery(Name = "userId")] public int? UserId { get; set; }
    [Parameter] [SupplyParameterFromQuery(Name = "packageId")] public int? PackageId { get; set; }
    [Parameter] [SupplyParameterFromQuery(Name = "orgItemId")] public int? OrgItemId { get; set; }

    /// <summary>
    /// _userId is the user whose home is shown and _effectiveUserId is the signed-in user's
    /// EffectiveUserId; both are passed unchanged to whichever home component renders.
    /// </summary>
    private int _userId;
    private int _effectiveUserId;
    private int _packageId;
    private int _orgItemId;

    /// <summary>
    /// Stay null until SetIsAdminOrReseller succeeds, and the render shows only the spinner while
    /// either is null, including on the unauthenticated and no-access paths.
    /// </summary>
    private bool? _isAdmin;
    private bool? _isReseller;

    private UserUi? _selectedUser;

    protected override async Task OnParametersSetAsync()
    {
        _isAdmin = null;
        _isReseller = null;

        await SetParams();
        StateHasChanged();

        await base.OnParametersSetAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        if (!_isAdmin.HasValue || !_isReseller.HasValue)
        {
            __builder.OpenComponent<Spinner>(0);
            __builder.CloseComponent();
            return;
        }

        // If the roles are resolved but the user id is not positive, nothing is rendered at all.
        if (_userId <= 0) return;

        // Administrator is checked before reseller, and any other role falls through to the
        // customer home. Each branch uses its own sequence numbers, so they never collide across
        // branches.
        if (_isAdmin == true)
        {
            __builder.OpenComponent<HomeAdmin>(1);
            __builder.AddComponentParameter(2, "UserId", _userId);
            __builder.AddComponentParameter(3, "EffectiveUserId", _effectiveUserId);
            __builder.AddComponentParameter(4, "PackageId", (int?)_packageId);
            __builder.AddComponentParameter(5, "OrgItemId", (int?)_orgItemId);
            __builder.AddComponentParameter(6, "SelectedUser", _selectedUser);
            __builder.CloseComponent();
            return;
        }

        if (_isReseller == true)
        {
            __builder.OpenComponent<HomeReseller>(7);
            __builder.AddComponentParameter(8, "UserId", _userId);
            __builder.AddComponentParameter(9, "EffectiveUserId", _effectiveUserId);
            __builder.AddComponentParameter(10, "PackageId", (int?)_packageId);
            __builder.AddComponentParameter(11, "OrgItemId", (int?)_orgItemId);
            __builder.AddComponentParameter(12, "SelectedUser", _selectedUser);
            __builder.CloseComponent();
            return;
        }

        __builder.OpenComponent<HomeCustomer>(13);
        __builder.AddComponentParameter(14, "UserId", _userId);
        __builder.AddComponentParameter(15, "EffectiveUserId", _effectiveUserId);
        __builder.AddComponentParameter(16, "PackageId", (int?)_packageId);
        __builder.AddComponentParameter(17, "OrgItemId", (int?)_orgItemId);
        __builder.AddComponentParameter(18, "SelectedUser", _selectedUser);
        __builder.CloseComponent();
    }

    private async Task SetParams()
    {
        AuthUser? currentUser = await AuthStateProvider.GetCurrentUser();
        if (currentUser is { IsAuthenticated: true })
        {
            var defaults = await Menu.Defaults.Value;

            await SetUserId(currentUser);
            await SetIsAdminOrReseller();

            // A query value wins over the menu default, and 0 is used when both are absent. These
            // run after the role check, even when that check has already logged out and navigated
            // away.
            _orgItemId = OrgItemId ?? defaults.OrgId ?? 0;
            _packageId = PackageId ?? defaults.PackageId ?? 0;
        }
        else
        {
            // The role flags stay null here, so the spinner remains while navigation to login
            // happens.
            NavigationManagerHelper.GoToLogin(NavManager);
        }
    }

    private async Task SetUserId(AuthUser currentUser)
    {
        // Example: with query userId=5, signed-in UserId=3 and EffectiveUserId=5, _userId starts
        // as 5. It equals the effective id, so the next line turns it back into 3.
        _userId = UserId ?? currentUser.UserId ?? 0;
        _effectiveUserId = currentUser.EffectiveUserId ?? 0;
        if (_userId == _effectiveUserId) _userId = currentUser.UserId ?? 0;
        // A null result means the user's info is not available to the caller, and the next step
        // handles that case.
        _selectedUser = await UsersController.GetUserInfoIfAvailable(_userId);
    }

    private async Task SetIsAdminOrReseller()
    {
        // If no user was resolved or their info is unavailable, an error toast is shown and the
        // session is logged out. After a 100 ms pause the page goes to login without a forced
        // reload, and the role flags stay null.
        if (_userId == 0 || _selectedUser == null)
        {
            await JsHelper.ToastError(Js, TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper.Localize<Index>(this, "HaveNoAccess"));
            
            await AuthStateProvider.Logout();

            await Task.Delay(100);

            NavManager.NavigateTo(TalleRex.Core.WebPortal.Shared.Helpers.UrlInfoAddressHelper.Login, forceLoad: false, replace: false);
            return;
        }

        // Role flags come from the selected user, not the signed-in one, so viewing another user
        // shows that user's kind of home page.
        _isAdmin = _selectedUser?.Role == UserRoleUi.Administrator;
        _isReseller = _selectedUser?.Role == UserRoleUi.Reseller;
    }
}
