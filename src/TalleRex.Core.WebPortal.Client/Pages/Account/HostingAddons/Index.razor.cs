/*
 * Blazor page that lists the hosting add-ons of the user named by the userId query string, for
 * signed-in users who also meet the AccessToHostingAddOns policy. OnInitializedAsync reads the
 * signed-in user and sends reseller admins back home with an error toast. For everyone else it
 * decides, from the target user's role, a system setting and the inheritable add-ons, whether the
 * add and template-gallery buttons show. LoadData fetches the rows, and the URL builders and click
 * handlers move to the edit, add and inherited-plans pages. ShowCustomersModal records the chosen
 * plan id before it reloads the customers table and opens the dialog.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.HostingAddons;

[Authorize]
[Authorize(Policy = "AccessToHostingAddOns")]
[Layout(typeof(MainLayout))]
[Route("/account/hosting-addons/index")]
public partial class Index : ComponentBase
{
    [Inject] public IPackageController PackageController { get; set; } = default!;
    [Inject] public ISystemController SystemController { get; set; } = default!;
    [Inject] public AuthStateProvider AuthStateProvider { get; set; } = default!;
    [Inject] public IJSRuntime Js { get; set; } = default!;
    [Inject] public IUsersController UsersController { get; set; } = default!;
    [Inject] public IEcommerceController EcommerceController { get; set; } = default!;
    [Inject] public NavigationManager NavigationManager { get; set; } = default!;

    /// <summary>
    /// Bound from the userId query string; when that is missing it stays 0, and 0 is what every
    /// controller call then receives.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// Cleared only at the end of OnInitializedAsync, so it stays true when a reseller admin is
    /// redirected away.
    /// </summary>
    private bool _isInitializing = true;
    private AuthUser? _currentUser = null;
    private bool _isAddItemButtonVisible = false;
    private bool _isEcommerceOwner = false;
    private bool _isShowTemplateGalleryButtonVisible = false;

    private int _selectedPlanId;
    private ModalDialog _modal = default!;
    private SimpleTable<HostingAddOnCustomerUi> _addOnCustomersTable = default!;

    private async Task<HostingAddonInfoUi[]> LoadData()
    {
        // Rows always belong to the query-string user, not to the signed-in user.
        return await PackageController.GetHostingAddonsArray(UserId, null, false);
    }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // The null-forgiving operator below assumes a signed-in user is always returned; a null
        // here would throw at the role check.
        _currentUser = await AuthStateProvider.GetCurrentUser();

        // Reseller admin is not allowed to access this page:
        if (_currentUser!.Role == UserRoleUi.ResellerAdmin)
        {
            await JsHelper.ToastError(Js, LocalizationHelper.Localize<Index>(this, "UnauthorizedAccess")!);
            // The return after navigating skips the ecommerce, user-info and settings calls that
            // follow.
            NavigationManager.NavigateTo(UrlInfoAddressHelper.Home);

            return;
        }

        _isEcommerceOwner = await EcommerceController.IsEcommerceOwner(UserId);

        var userInfo = await UsersController.GetUserInfo(UserId);

        // This checks the role of the target user, not of the signed-in user.
        if (userInfo.Role == UserRoleUi.SuperAdmin)
        {
            // A super-admin target always gets the add button and never the template gallery
            // button.
            _isAddItemButtonVisible = true;
            _isShowTemplateGalleryButtonVisible = false;
        }
        else
        {
            // create button is visible by default, otherwise by the settings
            _isAddItemButtonVisible = await SystemController.GetIsAllowResellerToCreateCustomPlans() ?? true;

            // The gallery button shows only when the target user has inheritable add-ons to choose
            // from.
            _isShowTemplateGalleryButtonVisible = await PackageController.HasAvailableInheritableAddons(UserId);
        }

        _isInitializing = false;
    }

    private string BuildHostingAddonUrl(int planId, int userId)
    {
        return UrlInfo.BuildUrl(Control.HostingAddons_Edit, userId, queryParams: new QueryParams
        {
            { QueryParam.HostingAddons_PlanId, planId.ToString() }
        });
    }

    /// <summary>
    /// Builds the same edit URL as BuildHostingAddonUrl, with TargetAction=Copy added as an extra
    /// query parameter.
    /// </summary>
    private string BuildHostingAddonCopyUrl(int planId, int userId)
    {
        return UrlInfo.BuildUrl(Control.HostingAddons_Edit, userId, queryParams: new QueryParams
        {
            { QueryParam.HostingAddons_PlanId, planId.ToString() },
            { QueryParam.HostingAddons_TargetAction, "Copy" }
        });
    }

    private void AddItemClick()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.HostingAddons_Add, UserId));
    }

    private void ShowTemplateGalleryClick()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.HostingAddons_InheritedPlans, UserId));
    }

    private async Task ShowCustomersModal(int planId)
    {
        // Stored before the reload, so the table is refreshed while this field already holds the
        // clicked plan.
        _selectedPlanId = planId;

        await _addOnCustomersTable?.Reload(true)!;

        // The dialog opens only after the reload has finished.
        await _modal.OpenDialog();
    }
}
