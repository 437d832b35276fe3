/*
 * Backs a shopping-cart view for one user: the cart state is read from browser local storage,
 * filled in with product, price and subscription data from the e-commerce controllers, and turned
 * into an array of ShoppingCartModel rows with running totals. The edit handlers for term,
 * quantity, price or setup-fee override, space or addon choice, delete and clear each change the
 * stored CartDataUi and then call InitializeCartItems. That method writes the cart back to local
 * storage and rebuilds all rows from scratch. The Context parameter switches to a quantity-change
 * mode that uses its own storage key and turns off the space, addon, billing-date and override
 * options. The navigation methods save the cart before leaving for shopping, domain purchase or
 * checkout.
 */
using System.Globalization;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions.Components;

public partial class CartVw
{
    /// <summary>
    /// Identifies whose cart is shown; it is part of every local-storage key and is passed to most
    /// controller calls here.
    /// </summary>
    [Parameter] public int UserId { get; set; }
    /// <summary>
    /// Only the exact, case-sensitive value "Qty" selects quantity-change mode; null or any other
    /// value means a normal purchase. It is also forwarded unchanged in the checkout URLs.
    /// </summary>
    [Parameter] public string Context { get; set; }
    
    [Inject] private IHomeController HomeController { get; set; }
    [Inject] protected IEcommerceController EcommerceController { get; set; } = null!;
    [Inject] protected IUsersController UsersController { get; set; } = null!;
    [Inject] protected Services.AuthStateProvider AuthStateProvider { get; set; } = null!;
    [Inject] protected IPackageController PackageController { get; set; } = null!;
    [Inject] protected IPackageQuotasController PackageQuotasController { get; set; } = null!;
    [Inject] public NavigationManager NavigationManager { get; set; } = null!;
    [Inject] protected IJSRuntime Js { get; set; } = null!;
    [Inject] public ILocalStorageService LocalStorage { get; set; } = null!;

    /// <summary>
    /// Cart state as kept in local storage; every row rebuild reads from it, so handlers must write
    /// changes here and not only into rows.
    /// </summary>
    private CartDataUi? _cartData;
    /// <summary>
    /// Price (term) chosen for the hosting plan, reloaded by UpdateCartHostingPlanPrice whenever
    /// HostingPlanPriceId changes; null when no price id is set.
    /// </summary>
    private ProductPriceEditModel? _cartHostingPlanPrice;
    /// <summary>
    /// Hosting plan that addons belong to: the parent subscription's plan, or else the first
    /// hosting plan in the cart. Addon prices are matched and addon terms filtered against its
    /// PlanId.
    /// </summary>
    private ProductEditModel? _parentHostingPlan;
    /// <summary>
    /// Rows from the last rebuild; GetSelectedMinAzureBillingDate reads them.
    /// </summary>
    private ShoppingCartModel[]? _cartItems;

    private SubscriptionUi? _parentSubscription;
    /// <summary>
    /// In quantity-change mode, the quantity of the first stored addon, captured once at init; zero
    /// otherwise. Used so that only the added units are priced.
    /// </summary>
    private int _oldQuantity;

    private bool _isChangingQuantity;
    private bool _allowAttachSpace;
    private bool _allowSelectSpaceAddon;
    private bool _allowStartBillingDate;
    /// <summary>
    /// Plan ids whose Azure boolean quota is enabled; a row shows the minimum billing date only
    /// when its plan id is in this list.
    /// </summary>
    private int[]? _azureEnabledPlansIds;
    private bool _isPriceAndSetupFeeOverrideAllowed;

    /// <summary>
    /// Sum of row subtotals, recomputed on every rebuild.
    /// </summary>
    private decimal _total;
    private decimal _setupFeeTotal;

    private bool _isPurchaseDomainButtonVisible;
    
    /// <summary>
    /// Loads everything once: the cart, the optional parent chain (subscription, its price, its
    /// plan), the permission flags, and then the rows. Any exception is shown as a toast instead of
    /// propagating, and fields set before the failure keep their values.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        try
        {
            // Must be set before the storage key is built, since the key depends on the mode.
            _isChangingQuantity = Context?.Equals("Qty", StringComparison.InvariantCulture) == true;
            _cartData = await LocalStorage.GetItemAsync<CartDataUi>(EcommerceHelper.CartDataKey(UserId, _isChangingQuantity));
            // A missing stored cart yields an empty one, so later steps do not see null.
            _cartData ??= new CartDataUi();

            // A zero or negative ParentSubscriptionId means no parent; the lookups below then fall
            // back to the cart's own first hosting plan.
            var parentSubscription = _cartData.ParentSubscriptionId > 0
                ? await EcommerceController.GetEcSubscription(UserId, _cartData.ParentSubscriptionId)
                : null;
            
            _parentSubscription = parentSubscription;
            
            var parentSubscriptionPlanPrice = _parentSubscription != null
                ? await EcommerceController.GetProductPrice(_parentSubscription.PriceId)
                : null;

            var parentHostingPlan = parentSubscriptionPlanPrice != null
                ? await EcommerceController.GetEcProduct(parentSubscriptionPlanPrice.PlanId)
                : _cartData.HostingPlans.Count > 0
                    ? await EcommerceController.GetEcProduct(_cartData.HostingPlans.Keys.First())
                    : null;
            
            _parentHostingPlan = parentHostingPlan;
            // Takes the Qty of whichever addon enumerates first; with no addons it is 0.
            _oldQuantity = _isChangingQuantity ? _cartData.Addons.Select(x => x.Value.Qty).FirstOrDefault() : 0;
            
            var user = await UsersController.GetUserInfo(UserId);
            var selectedUser = user;
            
            var userData = await HomeController.GetEffectiveUserEditDetails();
            var currUser = await AuthStateProvider.GetCurrentUser();
            
            // Every permission flag is forced off in quantity-change mode. Attaching a space is
            // allowed for resellers or when the current user owns the selected user.
            _allowAttachSpace = !_isChangingQuantity && (userData.RoleId.Equals(UserRoleUi.Reseller) ||
                                                              currUser.UserId == selectedUser.OwnerId);
            _allowSelectSpaceAddon = !_isChangingQuantity && EcommerceHelper.IsAttachSpaceAllowed(currUser,
                userData.RoleId, selectedUser.OwnerId);
            _allowStartBillingDate = !_isChangingQuantity && EcommerceHelper.IsStartBillingDateAllowed(currUser,
                userData.RoleId, selectedUser.OwnerId);
            _isPriceAndSetupFeeOverrideAllowed = !_isChangingQuantity && EcommerceHelper.IsPriceOverrideAllowed(currUser);

            // Package used for the domain-purchase quota check: the cart's package if positive,
            // else the parent subscription's if positive, else 0.
            var packageId = _cartData?.PackageId > 0
                ? _cartData.PackageId
                : _parentSubscription?.PackageId > 0 ? _parentSubscription.PackageId ?? 0 : 0;
            _isPurchaseDomainButtonVisible = !_isChangingQuantity && (_cartData?.ParentSubscriptionId > 0 || _cartData != null) &&
                                             await PackageQuotasController.PackageHasQuota(packageId, QuotaUi.DomainPurchase);

            var azureEnabledPlansIds = await EcommerceController.GetHostingPlanIdsWithEnabledBooleanQuota(QuotaUi.Azure);
            _azureEnabledPlansIds = azureEnabledPlansIds;
            
            // With no term chosen in the cart, the parent subscription's price is taken, so the
            // hosting plan resolves to the price already subscribed.
            if (_cartData.HostingPlanPriceId == 0 && _parentSubscription != null && _parentSubscription?.PriceId != 0)
                _cartData.HostingPlanPriceId = _parentSubscription.PriceId;
            
            // Must run before InitializeCartItems, which reads _cartHostingPlanPrice for the
            // hosting plan row and its term.
            await UpdateCartHostingPlanPrice();

            await InitializeCartItems();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Refreshes _cartHostingPlanPrice from HostingPlanPriceId; a zero or negative id sets it to
    /// null. Does nothing when there is no cart.
    /// </summary>
    private async Task UpdateCartHostingPlanPrice()
    {
        if (_cartData != null)
        {
            ProductPriceEditModel? hostingPlanPrice = null;

            if (_cartData.HostingPlanPriceId > 0)
                hostingPlanPrice = await EcommerceController.GetProductPrice(_cartData.HostingPlanPriceId);
            
            _cartHostingPlanPrice = hostingPlanPrice;
        }
    }

    /// <summary>
    /// Saves _cartData to local storage, then rebuilds _cartItems and both totals from it. Rows are
    /// created anew each time, so a value set only on an old row object, such as a billing date,
    /// does not carry over unless it was also written to _cartData.
    /// </summary>
    private async Task InitializeCartItems()
    {
        if (_cartData == null)
            return;

        await LocalStorage.SetItemAsync(EcommerceHelper.CartDataKey(UserId, _isChangingQuantity), _cartData);
        
        var cartItems = new List<ShoppingCartModel>();

        // The hosting plan gets its own read-only, undeletable row only for a new purchase; with a
        // parent subscription only addons are listed.
        if (_cartData.ParentSubscriptionId <= 0 && _parentHostingPlan != null)
        {
            var overridenPrice = _cartData.HostingPlans.Select(o => o.Value.OverridenPrice).FirstOrDefault();
            // Falls back to the plan's first price when no term has been chosen yet.
            var planPrice = _cartHostingPlanPrice ??
                             (await EcommerceController.GetProductPrices(_parentHostingPlan.PlanId)).FirstOrDefault();
            // Setup fee order: the override, then the plan's fee, then 0.
            var planSetupFee = overridenPrice?.SetupFee ?? _parentHostingPlan.SetupFee ?? 0;
            // Priced for quantity 1 with the first hosting plan's override and no private domains;
            // 0 when the plan has no price.
            var planPricea = (planPrice != null
                ? EcommerceHelper.GetPrice(planPrice, 1, _cartData.HostingPlans.Select(o => o.Value.OverridenPrice)
                    .FirstOrDefault(), 0)
                : decimal.Zero);
            cartItems.Add(new ShoppingCartModel()
            {
                PlanId = _parentHostingPlan.PlanId,
                ImageId = _parentHostingPlan.ImageId,
                Name = _parentHostingPlan.Name,
                Price = planPricea,
                OriginalPrice = planPrice?.Price,
                OverridenPrice = overridenPrice?.Price ?? planPricea,
                SetupFee = planSetupFee,
                OverridenSetupFee = planSetupFee,
                Quantity = 1,
                OldQuantity = 1,
                Subtotal = planPricea,
                ReadOnly = true,
                AllowDelete = false,
                PackageId = GetPackageId(_parentHostingPlan.PlanId),
                Term = GetTerm(_parentHostingPlan.PlanId),
                MinBillingDate = _cartData.MinAzureBillingDate ?? DateTime.Today
            });
        }

        foreach (var addon in _cartData.Addons)
        {
            var product = _isChangingQuantity
                ? await EcommerceController.GetEcProductWitArchivedPrices(addon.Key)
                : await EcommerceController.GetEcProduct(addon.Key);
            
            // Addons whose product cannot be loaded are skipped and add nothing to the totals.
            if (product == null)
                continue;
            
            // An addon without a chosen PriceId takes the first enabled price tied to the current
            // parent plan, while a chosen PriceId matches directly. Disabled prices never match,
            // and no match prices the addon at 0.
            var price = product.Prices?.Find(
                o => !o.Disabled && ((addon.Value.PriceId == null && o.ParentPlanId == _parentHostingPlan?.PlanId) ||
                                     o.PriceId == addon.Value.PriceId));

            // Units being added in quantity-change mode, for example a stored Qty of 8 against an
            // original 5 gives 3.
            var groupQty = _oldQuantity > 0 ? addon.Value.Qty - _oldQuantity : 0;

            // Setup fee order: addon override, then the product fee, else the product's transfer
            // fee once per transfer domain (two transfers at 10 give 20), or 0 with no domains.
            var addonSetupFee = addon.Value.OverridenPrice.SetupFee ?? (product.SetupFee ?? (decimal.Zero + (addon.Value.Domains?
                .Where(o2 => o2.IsTransfer)
                .Sum(_ => product.DomainTransferFee) ?? 0)));
            
            // Subtotal for the addon. In quantity-change mode only the added units are priced,
            // otherwise the full quantity; private domains are passed as a count.
            var overridenPrice = price != null
                ? EcommerceHelper.GetPrice(price, _isChangingQuantity ? groupQty : addon.Value.Qty,
                    addon.Value.OverridenPrice, addon.Value.Domains?.Count(o2 => o2.IsPrivate) ?? 0)
                : decimal.Zero;

            // Divides the subtotal by the same quantity it was priced for, for example 30 over 3
            // added units gives 10; in change mode with no old quantity the divisor is 1. A zero
            // subtotal gives 0 without dividing.
            var unitPrice = overridenPrice == decimal.Zero
                ? decimal.Zero
                : overridenPrice / (decimal)(_isChangingQuantity ? (_oldQuantity > 0 ? addon.Value.Qty - _oldQuantity : 1) : addon.Value.Qty);

            cartItems.Add(new ShoppingCartModel()
            {
                PlanId = product.PlanId,
                ImageId = product.ImageId,
                Name = product.Name + (addon.Value.IsDomain
                    ? " (" + string.Join(", ", addon.Value.Domains?.Select(o2 => o2.Name) ?? [])  + ")"
                    : string.Empty),
                SetupFee = addonSetupFee,
                OverridenSetupFee = addonSetupFee,
                Quantity = addon.Value.Qty,
                OldQuantity = _oldQuantity > 0 ? _oldQuantity : _cartData.Addons[product.PlanId].Qty,
                Price = unitPrice,
                OriginalPrice = price?.Price,
                OverridenPrice = addon.Value.OverridenPrice.Price ?? unitPrice,
                Subtotal = overridenPrice,
                ReadOnly = addon.Value.IsDomain || addon.Value.QtyReadonly,
                AllowDelete = true,
                Term = GetTerm(product.PlanId),
                PackageId = GetPackageId(product.PlanId),
                MinBillingDate = _cartData.MinAzureBillingDate ?? DateTime.Today,
                StartBillingDate = addon.Value.MinBillingAt
            });
        }

        // Totals include every row, the hosting plan row among them.
        _total = cartItems.Sum(x => x.Subtotal);
        _setupFeeTotal = cartItems.Sum(x => x.SetupFee);
        _cartItems = cartItems.ToArray();
        
        // Flags are set after the array is built; the rows are the same objects, so _cartItems
        // sees them. A start billing date is offered only on addon rows that do not show the Azure
        // minimum date, and only when allowed.
        foreach (var cartItem in cartItems)
        {
            cartItem.MinBillingDateVisible = IsMinBillingDateVisible(cartItem.PlanId);
            cartItem.StartBillingDateVisible = _allowStartBillingDate &&
                                               !cartItem.MinBillingDateVisible &&
                                               cartItem.PlanId != _parentHostingPlan?.PlanId;
        }

        // Requests a re-render, since the rows and totals were replaced.
        StateHasChanged();
    }

    /// <summary>
    /// The hosting plan row uses the cart's package, and addon rows use the package already chosen
    /// for that addon, 0 meaning none. Any other plan id must be an addon key for the indexer.
    /// </summary>
    private int GetPackageId(int planId)
    {
       return planId == _parentHostingPlan?.PlanId ? _cartData?.PackageId ?? 0 : _cartData?.Addons[planId].ExistingPackageId ?? 0;
    }
    
    /// <summary>
    /// The term is a price id: the hosting plan's chosen price or the addon's PriceId, 0 when none
    /// is chosen.
    /// </summary>
    private int GetTerm(int planId)
    {
        return planId == _parentHostingPlan?.PlanId ? _cartHostingPlanPrice?.PriceId ?? 0 : _cartData?.Addons[planId].PriceId ?? 0;
    }

    /// <summary>
    /// Options for attaching a plan to a space: the user's packages without subscriptions, plus a
    /// localized entry with value 0 that stands for a new space.
    /// </summary>
    private async Task<DropdownItem<int>[]> GetSpaces(int planId)
    {
        var packages = await EcommerceController.GetPackagesWithoutSubscriptions(UserId, planId);
        return packages
            .Select(x => new DropdownItem<int>(x.PackageId, (x.PackageName ?? string.Empty) + "/" + x.PackageComments, 
                _cartData != null && _cartData.Addons.Any(c => c.Value.IsDomain)))
            .Union([new DropdownItem<int>(0, LocalizationHelper.Localize(this, "NewSpace"))]).ToArray();
    }

    /// <summary>
    /// Source package: the cart's if positive, else the parent subscription's, else 0. The added
    /// entry with value 0 stands for a new addon.
    /// </summary>
    private async Task<DropdownItem<int>[]> GetAddons(int planId)
    {
        var packageId = _cartData?.PackageId > 0 
            ? _cartData.PackageId 
            : _parentSubscription?.PackageId ?? 0;
        var addonArray = await EcommerceController.GetPackageAddonsWithoutSubscriptions(packageId, planId);
        
        return addonArray
            .Select(x => new DropdownItem<int>(x.PackageAddonId!.Value, x.PlanName ?? string.Empty))
            .Union([new DropdownItem<int>(0, LocalizationHelper.Localize(this, "NewAddon"))]).ToArray();
    }
    
    /// <summary>
    /// Requires a positive id in the Azure-enabled list; false until that list has loaded.
    /// </summary>
    private bool IsMinBillingDateVisible(int planId)
    {
        return _azureEnabledPlansIds != null && Array.Exists(_azureEnabledPlansIds, x=> x == planId) && planId > 0;
    }

    /// <summary>
    /// Resets every addon's existing-package choice, because those were picked from the addons of
    /// the previous package that GetAddons lists.
    /// </summary>
    private async Task SelectedSpaceChanged(ShoppingCartModel model, int newPackageId)
    {
        if (_cartData == null)
            return;
        
        _cartData.PackageId = newPackageId;
        model.PackageId = newPackageId;

        foreach (var addon in _cartData.Addons)
            addon.Value.ExistingPackageId = 0;

        model.MinBillingDateVisible = IsMinBillingDateVisible(newPackageId);
        await InitializeCartItems();
    }

    /// <summary>
    /// Picking an existing package addon (positive id) copies its quantity into the cart and locks
    /// it; picking 0 unlocks the quantity but keeps its current value.
    /// </summary>
    private async Task SelectedAddonChanged(ShoppingCartModel model, int newValue)
    {
        if (_cartData == null)
            return;

        model.PackageId = newValue;
        
        if (newValue > 0)
        {
            var packageAddon = await PackageController.GetPackageAddon(newValue);
            model.Quantity = packageAddon.Quantity;
            _cartData.Addons[model.PlanId].Qty = packageAddon.Quantity;
            _cartData.Addons[model.PlanId].QtyReadonly = true;
        }
        else
        {
            _cartData.Addons[model.PlanId].QtyReadonly = false;
        }

        _cartData.Addons[model.PlanId].ExistingPackageId = newValue;
        model.MinBillingDateVisible = IsMinBillingDateVisible(newValue);
        await InitializeCartItems();
    }
    
    /// <summary>
    /// Offers enabled prices: all of them for the hosting plan, only those tied to the current
    /// parent plan for addons. When nothing is chosen yet, the first option becomes the selection
    /// and the cart is saved, so the dropdown and the stored cart agree; the rows are not rebuilt
    /// here.
    /// </summary>
    private async Task<DropdownItem<int>[]> GetTerms(int planId)
    {
        var planPrices = await EcommerceController.GetProductPrices(planId);
        var options = planPrices.Where(x => !x.Disabled
                                            && (planId == _parentHostingPlan?.PlanId
                                                ? true
                                                : x.ParentPlanId == _parentHostingPlan?.PlanId))
            .Select(o => new { Name = o.Name, Id = o.PriceId })
            .ToArray();

        if (options.Any())
        {
            if (planId == _parentHostingPlan?.PlanId)
            {
                if (_cartHostingPlanPrice?.PriceId == null)
                {
                    _cartData.HostingPlanPriceId = options[0].Id;
                    await UpdateCartHostingPlanPrice();
                }
            }
            else
            {
                // The indexer requires the plan to be an addon key.
                if (_cartData.Addons[planId].PriceId == null)
                {
                    _cartData.Addons[planId].PriceId = options[0].Id;
                }
            }
        }

        await LocalStorage.SetItemAsync(EcommerceHelper.CartDataKey(UserId, _isChangingQuantity), _cartData);

        return options
            .Select(x => new DropdownItem<int>(x.Id, x.Name ?? string.Empty))
            .ToArray();
    }
    
    /// <summary>
    /// A hosting plan term goes into HostingPlanPriceId and reloads the price object; an addon term
    /// is stored as PriceId and resolved during the rebuild.
    /// </summary>
    private async Task SelectedTermChanged(ShoppingCartModel context, int newValue)
    {
        if (_cartData == null)
            return;
        
        context.Term = newValue;
        if (context.PlanId == _parentHostingPlan?.PlanId)
        {
            _cartData.HostingPlanPriceId= newValue;
            await UpdateCartHostingPlanPrice();
        }
        else
        {
            _cartData.Addons[context.PlanId].PriceId = newValue;
        }

        await InitializeCartItems();
    }
    
    /// <summary>
    /// The id is looked up in both hosting plans and addons. Null removes the override, so the
    /// default setup fee applies again on rebuild.
    /// </summary>
    private async Task SetOverrideSetupFee(int planId, decimal? newValue)
    {
        if (_cartData == null)
            return;
        
        if (_cartData.HostingPlans.TryGetValue(planId, out var hostingPlanOvr))
            hostingPlanOvr.OverridenPrice.SetupFee = newValue;

        if (_cartData.Addons.TryGetValue(planId, out var addOnOvr))
            addOnOvr.OverridenPrice.SetupFee = newValue;

        await InitializeCartItems();
    }
    
    /// <summary>
    /// Null removes the override, so the row falls back to the computed unit price.
    /// </summary>
    private async Task SetOverridePrice(int planId, decimal? newValue)
    {
        if (_cartData == null)
            return;
        
        if (_cartData.HostingPlans.TryGetValue(planId, out var hostingPlanOvr))
            hostingPlanOvr.OverridenPrice.Price = newValue;

        if (_cartData.Addons.TryGetValue(planId, out var addOnOvr))
            addOnOvr.OverridenPrice.Price = newValue;

        await InitializeCartItems();
    }

    /// <summary>
    /// A cleared input (null) counts as quantity 1.
    /// </summary>
    private async Task OnQuantityChanged(ShoppingCartModel context, int? newValue)
    {
        if (_cartData != null)
        {
            context.Quantity = newValue ?? 1;
            _cartData.Addons[context.PlanId].Qty = newValue ?? 1;
            await InitializeCartItems();
        }
    }

    /// <summary>
    /// Only the addons collection is touched; the hosting plan row is created with AllowDelete
    /// false.
    /// </summary>
    private async Task DeleteItem(int planId)
    {
        _cartData?.Addons.Remove(planId);
        await InitializeCartItems();
    }

    /// <summary>
    /// Saves the cart first so the buy page sees the same state; the cart's package id, or 0, is
    /// passed along.
    /// </summary>
    private async Task ContinueShopping()
    {
        await LocalStorage.SetItemAsync(EcommerceHelper.CartDataKey(UserId, _isChangingQuantity), _cartData);
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsBuy, UserId, null, null,
            new QueryParams
            {
                { QueryParam.Ecommerce_All_PackageId, (_cartData?.PackageId ?? 0).ToString(CultureInfo.InvariantCulture) },
            }));
    }
    
    /// <summary>
    /// With _parentHostingPlan cleared, the rebuild adds no hosting plan row; ParentSubscriptionId
    /// and PackageId stay in the cart.
    /// </summary>
    private async Task ClearCart()
    {
        _cartData?.HostingPlans.Clear();
        _cartData?.Addons.Clear();
        _parentHostingPlan = null;
        
        await InitializeCartItems();
    }

    private async Task PurchaseDomain()
    {
        await LocalStorage.SetItemAsync(EcommerceHelper.CartDataKey(UserId, _isChangingQuantity), _cartData);
        // With a parent subscription the domain goes to that subscription's package, otherwise to
        // the cart's; a null id becomes an empty string in the query.
        var packageId = _cartData?.ParentSubscriptionId > 0 ? _parentSubscription?.PackageId : _cartData?.PackageId;
        
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DomainRegistrar_DomainsEdit, UserId, null, null,
            new QueryParams
            {
                { QueryParam.Domains_SpaceId, packageId.ToString() }
            }));
    }

    /// <summary>
    /// Captures the Azure billing date from the rows before saving. Users who are not yet
    /// e-commerce customers go to payment-profile setup with a checkout flag, and the rest go
    /// straight to the summary.
    /// </summary>
    private async Task Checkout()
    {
        if (_cartData == null)
            return;
        
        _cartData.MinAzureBillingDate = GetSelectedMinAzureBillingDate();
        await LocalStorage.SetItemAsync(EcommerceHelper.CartDataKey(UserId, _isChangingQuantity), _cartData);

        var isEcommerceCustomer = await EcommerceController.IsEcommerceCustomer(UserId);
        var url = !isEcommerceCustomer
            ? UrlInfo.BuildUrl(Control.Ecommerce_PaymentProfilesEdit, UserId, null, null,
                new QueryParams { {QueryParam.Context, Context}, { QueryParam.Ecommerce_All_Checkout, true.ToString(CultureInfo.InvariantCulture)} })
            : UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsAddSummary, UserId, null, null,
                new QueryParams { {QueryParam.Context, Context} });
        
        NavigationManager.NavigateTo(url);
    }
    
    /// <summary>
    /// Updates the row, then recomputes the cart-wide date from the rows and saves; there is no
    /// rebuild, so totals stay unchanged.
    /// </summary>
    private async Task OnBillingDateChanged(ShoppingCartModel context, DateTime? newValue)
    {
        if (_cartData != null)
        {
            context.MinBillingDate = newValue;
            _cartData.MinAzureBillingDate = GetSelectedMinAzureBillingDate();
            await LocalStorage.SetItemAsync(EcommerceHelper.CartDataKey(UserId, _isChangingQuantity), _cartData);
        }
    }

    /// <summary>
    /// Dates before today are raised to today, while null passes through because comparing null
    /// yields false. Only addon entries store the date.
    /// </summary>
    private async Task OnStartBillingDateChanged(ShoppingCartModel context, DateTime? newValue)
    {
        if (_cartData == null)
            return;

        if (newValue < DateTime.Today)
            newValue = DateTime.Today;
        
        context.StartBillingDate = newValue;
        if (_cartData.Addons.TryGetValue(context.PlanId, out var addOnOvr))
            addOnOvr.MinBillingAt = newValue;

        await LocalStorage.SetItemAsync(EcommerceHelper.CartDataKey(UserId, _isChangingQuantity), _cartData);
    }

    /// <summary>
    /// The cart holds a single Azure minimum billing date, taken from the first row that shows the
    /// field; null when no row does or no rows exist.
    /// </summary>
    private DateTime? GetSelectedMinAzureBillingDate()
    {
        if (_cartItems == null)
            return null;
        
        foreach (var cartItem in _cartItems)
        {
            if (cartItem.MinBillingDateVisible)
            {
                return cartItem.MinBillingDate;
            }
        }

        return null;
    }
}
