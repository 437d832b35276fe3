/*
 * Backs a Blazor page, reachable by two routes, for editing a space's package details and its
 * quota override. Initialization runs its loaders in a fixed order: it resolves the target user,
 * derives permission flags from the logged-in user, then loads the package, the plan dropdown, the
 * reseller quota-override setting and a map of active ecommerce subscriptions. Later loaders read
 * the flags and Package that earlier ones set. Saving either clears the quota override or rebuilds
 * groups and quotas from overrideQuotaModel, then sends the package and either navigates back to
 * the subscriptions list or reloads, depending on Context.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.SpaceAddons;

[Route("/account/space-addons/index")]
[Route("/account/space-statistics/edit-details")]
[Authorize]
[Layout(typeof(MainLayout))]
public partial class Index
{
    [Inject] 
    private IJSRuntime JS { get; set; }
    
    [Inject]
    private NavigationManager Nav { get; set; }
    
    [Inject]
    private MenuSingleton Menu { get; set; }

    [Inject]
    private IStringLocalizer<PackageStatusUi> locPackageAddonStatus { get; set; }
    
    [Inject] 
    private IStringLocalizer<Index> loc { get; set; }
    
    [Inject]
    private ITalleRexAccountProfilePoliciesController AccountProfileController { get; set; }
    
    [Inject]
    private IEcommerceController EcommerceController { get; set; }
    
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "context")]
    public string? Context { get; set; }
    
    [Inject]
    private IPackageController PackageController { get; set; }

    [Inject]
    private IPackageAddonsController PackageAddonsController { get; set; }
    
    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; }

    [CascadingParameter]
    private ViewMode? ViewMode { get; set; }

    private ISimpleTable? _table;

    private PageContainerExt? _container;

    private bool EditPackageAllowed { get; set; }

    private bool EditPackageAddonAllowed { get; set; }

    private bool AddPackageAddonAllowed { get; set; }
    
    private bool ViewEcSubscriptionsAllowed { get; set; }

    private bool IsLoading { get; set; } = false;

    private int SelectedQuotaComponent { get; set; }

    /// <summary>
    /// At save, a null QuotaGroups here means the package is saved without an override, and a
    /// non-null one also starts the full-quota task after a successful update.
    /// </summary>
    private HostingPlanOverrideModel overrideQuotaModel { get; set; } = new HostingPlanOverrideModel();

    private AuthUser? LoggedUser { get; set; }

    /// <summary>
    /// Rebuilt and re-localized on every read; key 0 is plan quotas and key 1 is the override,
    /// matching the values held in SelectedQuotaComponent.
    /// </summary>
    private SortedDictionary<int, string> QuotasComponents
    {
        get => new SortedDictionary<int, string>
        {
            {0, $"{loc["PlanQuotas"]}"},
            {1, $"{loc["OverridePackageQuotas"]}"}
        };
    }

    private PackageDetailsUi? Package { get; set; }

    private List<DropdownItem<int>>? PlanNameList { get; set; }

    private OverrideQuotas? _overrideQuotas;

    // subscription id per package addon (PackageAddonId)
    private Dictionary<int, int> _ecSubscriptionByAddonId = new Dictionary<int, int>();

    private bool _isQuotaOverrideHiddenForReseller;

    protected override async Task OnInitializedAsync()
    {
        // The order matters: UserId must be resolved before the permission check compares against
        // it, the flags must exist before plan names and subscriptions are loaded, and Package
        // must be loaded before GetHostingPlanNamesAsync, whose fallback branch reads it.
        await GetSelectedUserId();
        await GetLoggedUserAsync();
        await GetPackageDetailsAsync();
        await GetHostingPlanNamesAsync();
        await GetIsQuotaOverrideHiddenAsync();
        await GetEcSubscriptionsAsync();

        await base.OnInitializedAsync();
    }

    private async Task GetEcSubscriptionsAsync()
    {
        // Without view permission the map is left as it was, so lookups keep returning whatever it
        // already held, which is an empty map on first load.
        if (!ViewEcSubscriptionsAllowed)
        {
            return;
        }

        var subscriptions = await EcommerceController.GetEcSubscriptionsByUserId(UserId);
        // Keeps only subscriptions tied to a positive add-on id that are neither archived nor
        // canceled; several matches for one add-on collapse to the lowest Id, e.g. add-on 7 with
        // subscriptions 12 and 9 maps 7 to 9.
        _ecSubscriptionByAddonId = subscriptions
            .Where(x => x.PackageAddonId.HasValue && x.PackageAddonId.Value > 0
                        && !x.ArchivedAt.HasValue && !x.CanceledAt.HasValue)
            .GroupBy(x => x.PackageAddonId!.Value)
            .ToDictionary(g => g.Key, g => g.Min(x => x.Id));
    }

    private int? EcSubscriptionIdFor(PackageAddonInfoUi? addon)
    {
        // A null add-on, a null PackageAddonId or an add-on with no active subscription all yield
        // null.
        if (addon?.PackageAddonId is not { } key) return null;
        return _ecSubscriptionByAddonId.TryGetValue(key, out var id) ? id : null;
    }

    private string SubscriptionUrl(int subscriptionId) =>
        UrlInfo.BuildUrl(Consts.Control.Ecommerce_SubscriptionsEdit, UserId,
            queryParams: new QueryParams
            {
                { Consts.QueryParam.Ecommerce_All_RecordId, subscriptionId.ToString() },
            });
    
    private async Task GetSelectedUserId()
    {
        // Zero means the query string gave no userId, so the menu defaults are used; if those hold
        // no user id, UserId stays 0.
        if (UserId == 0)
        {   
            var menuDefaults = await  Menu.Defaults.Value;
            UserId = menuDefaults!.UserId.GetValueOrDefault();
        }
    }
    
    private async Task GetPackageDetailsAsync()
    { 
        Package = await PackageController.GetPackageDetails(PackageId);
        // Any OverrideQuotas value other than false opens the override component (1); only false
        // shows plan quotas (0).
        SelectedQuotaComponent = Package.OverrideQuotas != false ? 1 : 0;
    }
    private async Task GetHostingPlanNamesAsync()
    {
        // Users who may not edit the package get a one-item list holding the current plan, so the
        // dropdown cannot switch plans.
        if (EditPackageAllowed)
        {
            var hostingPlans = await PackageAddonsController.GetUserAvailableHostingPlans(UserId, 0);
            PlanNameList = hostingPlans
                .Select(p => new DropdownItem<int>(p.PlanId, p.PlanName ?? string.Empty)).ToList();
        }
        else
        {
            PlanNameList = new List<DropdownItem<int>>
            {
                new DropdownItem<int>(Package.PlanId, Package.PlanName ?? string.Empty)
            };
        }
    }

    private async Task GetLoggedUserAsync()
    {
        LoggedUser = await AuthStateProvider.GetCurrentUser();
        
        // Viewing another user's space as a non-peer grants every flag; a peer gets flags from
        // their peer permissions; viewing one's own space sets nothing here, so the flags keep
        // their earlier values, false on first load.
        if (LoggedUser.EffectiveUserId != UserId && LoggedUser.IsPeer == false)
        {
            EditPackageAllowed = true;
            EditPackageAddonAllowed = true;
            AddPackageAddonAllowed = true;
            ViewEcSubscriptionsAllowed = true;
        }
        else if (LoggedUser.EffectiveUserId != UserId && LoggedUser.IsPeer == true)
        {
            var siteAdditionalInPermissions = AuthHelper.GetPermission(LoggedUser, Base.Access.PeerPerm.SpaceHome);
            var dataBaseAdditionalInPermissions = AuthHelper.GetPermission(LoggedUser, Base.Access.PeerPerm.SpaceAddons);
            var ecommerceRolesInPermissions = AuthHelper.GetPermission(LoggedUser, Base.Access.PeerPerm.Ecommerce);

            // Each flag requires every bit of the access value to be present in the permission
            // mask, not just some of them.
            EditPackageAllowed =
                (siteAdditionalInPermissions & RoleAccessTypeUi.Edit) == RoleAccessTypeUi.Edit;
            EditPackageAddonAllowed =
                (dataBaseAdditionalInPermissions & RoleAccessTypeUi.Edit) == RoleAccessTypeUi.Edit;
            AddPackageAddonAllowed =
                (dataBaseAdditionalInPermissions & RoleAccessTypeUi.Add) == RoleAccessTypeUi.Add;
            ViewEcSubscriptionsAllowed =
                (ecommerceRolesInPermissions & RoleAccessTypeUi.View) == RoleAccessTypeUi.View;
        }
    }

    private async Task GetIsQuotaOverrideHiddenAsync()
    {
        _isQuotaOverrideHiddenForReseller = await AccountProfileController.IsSpaceAddOnsQuotaOverrideHiddenForResellers();
    }

    private async Task OnButtonSaveAsync()
    {
        IsLoading = true;
        try
        {
            // If no quota groups were loaded or plan quotas are selected, only the override flag
            // is cleared and the package's existing groups and quotas are sent unchanged.
            if (overrideQuotaModel.QuotaGroups == null || SelectedQuotaComponent == 0)
            {
                Package.OverrideQuotas = false;
            }
            else
            {
                await OverrideQuotas();
            }
            var result = await PackageController.UpdatePackageDetails(Package);
            if (!string.IsNullOrEmpty(result.ErrorName))
            {
                await JsHelper.ToastError(JS, result.ErrorName);
            }
            else
            {
                // The full-quota task runs whenever override groups were loaded, even if plan
                // quotas were chosen, and the menu is refreshed after it starts.
                if (overrideQuotaModel.QuotaGroups != null)
                {
                    await PackageAddonsController.StartSetFullQuotaTask(PackageId);
                    Menu.UpdateMenuItems();
                } 
                await JsHelper.ToastSuccess(JS, $"{loc["PackageWasSuccessfullyUpdated"]}");
            }
        }
        catch (Exception ex)
        {
            // The exception is only shown as a toast; the finally block still navigates or reloads
            // afterwards.
            await ErrorHelper.ToastError(JS, ex, $"{loc["CaughtException"]}");
        }
        finally
        {
            // Navigate back to the ecommerce subscriptions list when launched
            // from there. Otherwise reload the space add-ons page.
            if (Context.EqualsIgnoreCase(EcommerceContexts.Subscriptions.ToString()))
            {
                // The redirect and reload run after both success and failure, so the page never
                // stays on unsaved edits.
                Nav.NavigateTo(UrlInfo.BuildUrl(Consts.Control.Ecommerce_Subscriptions, UserId));
            }
            else
            {
                await ReloadAsync();
            }
            IsLoading = false;
        }
    }

    private async Task ReloadAsync()
    {
        // The child override component is refreshed first so its quota data matches the package
        // that is about to be re-fetched.
        if (_overrideQuotas is not null)
        {
            await _overrideQuotas.RefreshAsync();
        }
        
        // This reruns the whole load sequence, then navigates to edit-details with the
        // subscriptions context when Context is Subscriptions, and to the space add-ons index
        // otherwise.
        await OnInitializedAsync();

        ((Action)(Context.EqualsIgnoreCase(EcommerceContexts.Subscriptions.ToString()) ?
                () => Nav.NavigateTo(UrlInfo.BuildUrl(Consts.Control.SpaceHome_EditDetails, UserId, PackageId,
                    queryParams: new QueryParams { { QueryParam.Context, EcommerceContexts.Subscriptions.ToString() } }))
                : () => Nav.NavigateTo(UrlInfo.BuildUrl(Consts.Control.SpaceAddons_Index, UserId, PackageId))))();
    }

    private async Task OverrideQuotas()
    {
        // Both lists are replaced, so only enabled groups with a non-null Quotas list and their
        // quotas are sent; disabled groups and their quotas drop out of the package.
        Package.OverrideQuotas = true;
        Package.Groups = new List<HostingPlanGroupInfoUi>();
        Package.Quotas = new List<HostingPlanQuotaInfoUi>();
        foreach (var quotaGroup in overrideQuotaModel.QuotaGroups)
        {
            if (quotaGroup.Quotas != null)
            {
                if (quotaGroup.Enabled)
                {
                    Package.Groups.Add(
                        new HostingPlanGroupInfoUi()
                        {
                            GroupId = quotaGroup.GroupId,
                            GroupName = quotaGroup.GroupName,
                            Enabled = quotaGroup.Enabled,
                            CalculateDiskSpace = quotaGroup.CalculateDiskSpace,
                            CalculateBandwidth = quotaGroup.CalculateBandwidth
                        });

                    foreach (var quota in quotaGroup.Quotas)
                    {
                        // Each quota is saved with its allocated value from the override model as
                        // the package value.
                        Package.Quotas.Add(new HostingPlanQuotaInfoUi()
                        {
                            QuotaId = quota.QuotaId,
                            QuotaValue = quota.QuotaAllocatedValue
                        });
                    }
                }
            }
        }
        
        // When that group is present, the package's selected offers are merged in, and entries
        // already in Package.Quotas win; e.g. quotas holding ids 5 and offers holding 5 and 8 gain
        // only 8.
        if(overrideQuotaModel.QuotaGroups.Any(x => x.GroupName == "MicrosoftOnlineServices"))
        {
            var offers = await PackageController.GetSelectedPackageOffers(PackageId);
            List<HostingPlanQuotaInfoUi> offersList = new List<HostingPlanQuotaInfoUi>();
            foreach (var offer in offers)
            {
                if (Package.Quotas.Any(x => x.QuotaId == offer.QuotaId) == false)
                {
                    offersList.Add(offer);
                }
            }
            Package.Quotas.AddRange(offersList);
        }
    }
    private int _activeTab { get; set; }

    /// <summary>
    /// StateHasChanged forces a re-render so the newly selected tab shows at once.
    /// </summary>
    private void SetActiveTab(int tabIndex)
    {
        _activeTab = tabIndex;
        StateHasChanged();
    }
}
