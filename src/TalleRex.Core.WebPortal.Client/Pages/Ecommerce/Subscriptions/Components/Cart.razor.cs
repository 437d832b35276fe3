/*
 * Drives a shopping-cart view for one user's subscription purchase or quantity change, keeping the
 * cart in browser local storage between page visits. OnInitializedAsync reads the stored cart,
 * resolves any parent subscription and its hosting plan, works out the permission and visibility
 * flags, then loads the hosting plan price and builds the table rows. InitializeCartItems turns
 * the stored cart into ShoppingCartModel rows with prices, setup fees, subtotals and billing-date
 * visibility, and stores the cart back first. The event handlers edit _cartData (space, addon,
 * term, overrides, quantity, dates) and then reload _table or store the cart again. Checkout,
 * ContinueShopping and PurchaseDomain store the cart before navigating away, so the next page
 * reads the same data.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Blazored.LocalStorage;
using Microsoft.JSInterop;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions.Components
{
    public partial class Cart
    {
        /// <summary>
        /// Cart state read from local storage; every handler edits this object and stores it back
        /// under the key from EcommerceHelper.CartDataKey.
        /// </summary>
        private CartDataUi _cartData;
        /// <summary>
        /// Selected hosting plan price, loaded from _cartData.HostingPlanPriceId by
        /// UpdateCartHostingPlanPrice; null when no price id is set.
        /// </summary>
        private ProductPriceEditModel _cartHostingPlanPrice;
        /// <summary>
        /// Hosting plan the addons hang off: the parent subscription's plan when there is one, else
        /// the first hosting plan in the cart.
        /// </summary>
        private ProductEditModel _parentHostingPlan;
        private ShoppingCartModel[] _cartItems;
        private SubscriptionUi _parentSubscription;
        /// <summary>
        /// First addon's quantity when the cart was opened to change a quantity, else 0; prices are
        /// then charged only for the difference.
        /// </summary>
        private int _oldQuantity;
        /// <summary>
        /// True when Context is exactly "Qty"; it selects a separate storage key and turns off most
        /// editing options.
        /// </summary>
        private bool _isChangingQuantity;
        private bool _allowAttachSpace;
        private bool _allowSelectSpaceAddon;
        private bool _allowStartBillingDate;

        private SimpleTable<ShoppingCartModel> _table;

        /// <summary>
        /// Plan ids with the Azure billing quota enabled; IsMinBillingDateVisible checks plan ids
        /// against this list.
        /// </summary>
        private int[] _azureEnabledPlansIds;
        private bool _isPriceAndSetupFeeOverrideAllowed;
        private ShoppingCartIcon _shoppingCartIcon;
        /// <summary>
        /// Sum of all row subtotals, set each time InitializeCartItems runs.
        /// </summary>
        private decimal _total;

        private bool _isPurchaseDomainButtonVisible;

        private bool _isMinBillingDateVisible;
        private bool _isStartBillingDateVisible;

        #region Properties

        [Parameter] public int UserId { get; set; }

        [Parameter] public string Context { get; set; }  

        #endregion Properties

        #region External Services

        [Inject]
        private IHomeController HomeController { get; set; }

        [Inject]
        protected IEcommerceController EcommerceController { get; set; }

        [Inject]
        protected IUsersController UsersController { get; set; }

        [Inject]
        protected AuthStateProvider AuthStateProvider { get; set; }

        [Inject]
        protected IPackageController PackageController { get; set; }

        [Inject]
        protected IPackageQuotasController PackageQuotasController { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        protected IJSRuntime Js { get; set; }

        [Inject]
        public ILocalStorageService LocalStorage { get; set; }

        #endregion External Services

        #region Overrides

        /// <summary>
        /// Initialization order matters: the parent subscription is needed for the parent plan and
        /// package id, and the hosting plan price must be loaded before InitializeCartItems reads
        /// it.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();

            try
            {
                // The comparison is case-sensitive, so "qty" does not switch modes; a null Context
                // gives false.
                _isChangingQuantity = Context?.Equals("Qty", StringComparison.InvariantCulture) ?? false;

                // The key depends on both UserId and the mode flag, so a quantity-change cart is
                // stored apart from a normal purchase cart; a missing entry starts an empty cart.
                _cartData = (await LocalStorage.GetItemAsync<CartDataUi>(EcommerceHelper.CartDataKey(UserId, _isChangingQuantity)))
                                  ?? new CartDataUi();

                // A ParentSubscriptionId of 0 or less means a new purchase, and then no
                // subscription is fetched.
                _parentSubscription = _cartData.ParentSubscriptionId > 0
                                    ? await EcommerceController.GetEcSubscription(UserId, _cartData.ParentSubscriptionId)
                                    : null;

                var parentPrice = _parentSubscription != null
                                ? await EcommerceController.GetProductPrice(_parentSubscription.PriceId)
                                : null;

                // With a parent subscription the plan comes from its price's PlanId; otherwise the
                // first key of HostingPlans is used, and an empty HostingPlans leaves no parent
                // plan.
                _parentHostingPlan = parentPrice != null
                                   ? await EcommerceController.GetEcProduct(parentPrice.PlanId)
                                   : (_cartData.HostingPlans.Count > 0
                                     ? await EcommerceController.GetEcProduct(_cartData.HostingPlans.First().Key)
                                     : null);

                // Only the first addon's quantity is taken, so this mode works from the first
                // entry of Addons.
                _oldQuantity = _isChangingQuantity
                                 ? _cartData.Addons
                                            .Select(x => x.Value.Qty)
                                            .FirstOrDefault()
                                 : 0;

                // Three lookups feed the permission checks: the target user's info, the effective
                // user's role and the signed-in user.
                var user = await UsersController.GetUserInfo(UserId);
                var cu = await HomeController.GetEffectiveUserEditDetails();
                var currentUser = await AuthStateProvider.GetCurrentUser();
                // Administrators and the user's owner may attach a space, but never while changing
                // a quantity; all others get false.
                _allowAttachSpace = cu.RoleId.Equals(UserRoleUi.Administrator) || user.OwnerId == currentUser.UserId
                                      ? !_isChangingQuantity
                                      : false;

                _allowSelectSpaceAddon = !_isChangingQuantity && EcommerceHelper.IsAttachSpaceAllowed(currentUser, cu.RoleId, user.OwnerId);

                _allowStartBillingDate = !_isChangingQuantity && EcommerceHelper.IsStartBillingDateAllowed(currentUser, cu.RoleId, user.OwnerId);

                _isPriceAndSetupFeeOverrideAllowed = !_isChangingQuantity && EcommerceHelper.IsPriceOverrideAllowed(currentUser);

                // Cart package id wins, then the parent subscription's package id, else 0.
                var packageId = _cartData?.PackageId > 0
                              ? _cartData.PackageId
                              : _parentSubscription?.PackageId > 0
                                ? _parentSubscription.PackageId.Value
                                : 0;
                // The quota call is awaited only when the two earlier checks pass, because &&
                // short-circuits.
                var isPurchaseDomainButtonVisible = !_isChangingQuantity
                                                  && (_cartData?.PackageId > 0 || _cartData?.ParentSubscriptionId != null)
                                                  && await PackageQuotasController.PackageHasQuota(packageId, QuotaUi.PurchaseDomains);
                _isPurchaseDomainButtonVisible = isPurchaseDomainButtonVisible;

                var azureEnabledPlansIds = await EcommerceController.GetHostingPlanIdsWithEnabledBooleanQuota(QuotaUi.AzureBilling);
                _azureEnabledPlansIds = azureEnabledPlansIds;

                // A cart without its own hosting plan price inherits the parent subscription's
                // price id, so the term dropdown and price lookup start from the existing
                // subscription's price.
                if (_cartData.HostingPlanPriceId == 0 && _parentSubscription != null)
                {
                    if (_parentSubscription?.PriceId != 0)
                    {
                        _cartData.HostingPlanPriceId = _parentSubscription.PriceId;
                    }
                }

                await UpdateCartHostingPlanPrice();

                await InitializeCartItems();
            }
            catch (Exception ex)
            {
                await TalleRex.Core.WebPortal.Client.Helpers.ErrorHelper.ToastError(Js, ex);
            }
        }

        #endregion Overrides

        #region Methods

        /// <summary>
        /// Leaves _cartHostingPlanPrice unchanged when _cartData is null; otherwise fetches the
        /// price for a positive id or sets null.
        /// </summary>
        private async Task UpdateCartHostingPlanPrice()
        {
            if (_cartData is not null)
            {
                _cartHostingPlanPrice = _cartData.HostingPlanPriceId > 0
                                      ? await EcommerceController.GetProductPrice(_cartData.HostingPlanPriceId)
                                      : null;
            }
        }

        /// <summary>
        /// Rebuilds every row from _cartData, then sets _total, _cartItems and the visibility flags
        /// and asks the component to re-render.
        /// </summary>
        private async Task<ShoppingCartModel[]> InitializeCartItems()
        {
            if (_cartData is null)
            {
                return Array.Empty<ShoppingCartModel>();
            }

            // The cart is stored before rows are built, so edits made by handlers before a reload
            // are kept even if building fails later.
            await LocalStorage.SetItemAsync(EcommerceHelper.CartDataKey(UserId, _isChangingQuantity), _cartData);

            var cartItems = new List<ShoppingCartModel>();

            // The hosting plan row appears only for a new purchase (no parent subscription) with a
            // known plan; when a subscription already exists only its addons are listed.
            if (_cartData.ParentSubscriptionId <= 0
             && _parentHostingPlan   != null)
            {
                // Only the first hosting plan entry's override is used, matching the single
                // hosting plan row added below.
                var overridenPrice = _cartData.HostingPlans
                                              .Select(o => o.Value.OverridenPrice)
                                              .FirstOrDefault();

                // Falls back to the plan's first price when no price is selected yet.
                var hostingPlanPrice = (_cartHostingPlanPrice
                                    ?? (await EcommerceController.GetProductPrices(_parentHostingPlan.PlanId)).FirstOrDefault());

                // The standard hosting price is computed for quantity 1 with the override applied
                // and 0 as the last argument; with no price it is 0.
                var priceStandard = (hostingPlanPrice == null)
                                  ? 0
                                  : EcommerceHelper.GetPrice(hostingPlanPrice,
                                                             1,
                                                             _cartData.HostingPlans
                                                                      .Select(o => o.Value.OverridenPrice)
                                                                      .FirstOrDefault(), 0);

                // Setup fee is the override if set, then the plan's own fee, else 0.
                decimal setupFeeStandard = overridenPrice?.SetupFee ?? _parentHostingPlan.SetupFee ?? 0;

                // The hosting plan row is read-only and cannot be deleted; its subtotal is price
                // plus setup fee, for example 20 + 5 = 25.
                cartItems.Add(
                    new ShoppingCartModel
                    {
                        PlanId            = _parentHostingPlan.PlanId,
                        ImageId           = _parentHostingPlan.ImageId,
                        Name              = _parentHostingPlan.Name,
                        SetupFee          = setupFeeStandard,
                        OverridenSetupFee = setupFeeStandard,
                        Quantity          = 1,
                        OldQuantity       = 1,
                        Price             = priceStandard,
                        OverridenPrice    = overridenPrice?.Price ?? priceStandard,
                        Subtotal          = priceStandard
                                          + setupFeeStandard,
                        ReadOnly          = true,
                        AllowDelete       = false,
                        PackageId         = GetPackageId(_parentHostingPlan.PlanId),
                        Term              = GetTerm(_parentHostingPlan.PlanId),
                        MinBillingDate    = _cartData.MinAzureBillingDate ?? DateTime.Today
                    }
                );
            }

            foreach (var addon in _cartData.Addons)
            {
                // In quantity-change mode archived prices are loaded too, so an existing
                // subscription whose price was archived still finds its price.
                var product = _isChangingQuantity
                            ? await EcommerceController.GetEcProductWitArchivedPrices(addon.Key)
                            : await EcommerceController.GetEcProduct(addon.Key);

                // Addons whose product can no longer be found are skipped and add nothing to the
                // total.
                if (product == null)
                {
                    continue;
                }

                // A price matches when it is enabled and either equals the addon's chosen PriceId,
                // or the addon has no PriceId and the price belongs to the parent hosting plan.
                var pp = product.Prices?.Find(o => !o.Disabled
                                                && (addon.Value.PriceId == null && o.ParentPlanId == _parentHostingPlan?.PlanId
                                               || o.PriceId == addon.Value.PriceId));

                // Extra units being bought: with Qty 5 and an old quantity of 3 this is 2; it is 0
                // when there is no old quantity.
                var add = _oldQuantity <= 0 ? 0 : addon.Value.Qty - _oldQuantity;

                // Takes the addon's override setup fee first, then the product's setup fee; the
                // domain-transfer term is reached only when both are null.
                var setupFee = addon.Value.OverridenPrice.SetupFee
                            ?? product.SetupFee
                            ?? decimal.Zero 
                                + addon.Value.Domains?.Where(o2 => o2.IsTransfer)?.Sum(_ => product.DomainTransferFee)
                                ?? 0;

                // Quantity-change mode prices only the added units, otherwise the full quantity;
                // the last argument counts private domains. No matching price gives 0.
                var newPrice = pp == null
                             ? 0
                             : EcommerceHelper.GetPrice(pp,
                                                        _isChangingQuantity
                                                            ? add
                                                            : addon.Value.Qty,
                                                        addon.Value.OverridenPrice,
                                                        addon.Value.Domains?.Count(o2 => o2.IsPrivate) ?? 0);

                // Per-unit price derived back from the total: 30 for Qty 3 in purchase mode gives
                // 10; in quantity-change mode with Qty 5 and old quantity 3, a total of 20 gives
                // 10.
                var priceOld = newPrice == decimal.Zero
                             ? decimal.Zero
                             : newPrice / (_isChangingQuantity
                                             ? _oldQuantity <= 0 ? 1 : addon.Value.Qty - _oldQuantity
                                             : addon.Value.Qty);

                // Domain addons list their domain names in brackets after the product name, and
                // their quantity cannot be edited.
                cartItems.Add(
                    new ShoppingCartModel
                    {
                        PlanId            = product.PlanId,
                        ImageId           = product.ImageId,
                        Name              = product.Name
                                          + (!addon.Value.IsDomain
                                                 ? string.Empty
                                                 : " (" + string.Join(", ", addon.Value.Domains?.Select(o2 => o2.Name) ?? Array.Empty<string>()) + ")"),
                        SetupFee          = setupFee,
                        OverridenSetupFee = setupFee,
                        Quantity          = addon.Value.Qty,
                        OldQuantity       = _oldQuantity > 0 ? _oldQuantity : _cartData.Addons[product.PlanId].Qty,                        
                        Price             = priceOld,
                        OverridenPrice    = addon.Value.OverridenPrice.Price ?? priceOld,
                        Subtotal          = newPrice
                                          + setupFee,
                        ReadOnly          = addon.Value.IsDomain
                                         || addon.Value.QtyReadonly,
                        AllowDelete       = true,
                        Term              = GetTerm(product.PlanId),
                        PackageId         = GetPackageId(product.PlanId),
                        MinBillingDate    = _cartData.MinAzureBillingDate ?? DateTime.Today,
                        StartBillingDate  = addon.Value.MinBillingAt
                    }
                );
            }

            // The total is summed before the visibility flags are set, since those flags do not
            // change subtotals.
            _total = cartItems.Sum(x => x.Subtotal);

            _cartItems = cartItems.ToArray();

            // Azure-billed rows show the minimum billing date; other addon rows may show a start
            // billing date if allowed, and the hosting plan row never does.
            foreach (var item in cartItems)
            {
                item.MinBillingDateVisible = IsMinBillingDateVisible(item.PlanId);
                item.StartBillingDateVisible = _allowStartBillingDate && !item.MinBillingDateVisible && item.PlanId != _parentHostingPlan?.PlanId;
            }

            // True only when no row shows a minimum billing date, so the page-level date shows
            // when at least one row needs it and not while changing a quantity.
            var isBillingDateVisible = cartItems.Aggregate(true, (current, item) => current && !item.MinBillingDateVisible);
            _isMinBillingDateVisible = !isBillingDateVisible && !_isChangingQuantity;

            _isStartBillingDateVisible = cartItems.Any(x => x.StartBillingDateVisible);

            StateHasChanged();

            return _cartItems;
        }

        /// <summary>
        /// The hosting plan row uses the cart's package id; addon rows use their ExistingPackageId,
        /// and a null cart gives 0.
        /// </summary>
        private int GetPackageId(int planId) => planId == _parentHostingPlan?.PlanId
                                              ? _cartData?.PackageId ?? 0
                                              : _cartData?.Addons[planId].ExistingPackageId ?? 0;

        /// <summary>
        /// Addon rows use their own PriceId as the term and the hosting plan row uses the loaded
        /// hosting price id; a missing value gives 0.
        /// </summary>
        private int GetTerm(int planId)
        {
            if (planId != _parentHostingPlan?.PlanId)
            {
                return _cartData?.Addons[planId].PriceId ?? 0;
            }

            return _cartHostingPlanPrice?.PriceId ?? 0;
        }

        /// <summary>
        /// Lists packages of this user without a subscription for the row's plan; the text is name
        /// and comments joined by "/", and the third argument is true when any cart addon is a
        /// domain.
        /// </summary>
        private async Task<Select2Item[]> GetSpaces(ShoppingCartModel context)
        {
            var spaces = (await EcommerceController.GetPackagesWithoutSubscriptions(UserId, context.PlanId))
                        .Select(x => new Select2Item(x.PackageId.ToString(CultureInfo.InvariantCulture),
                                                     (x.PackageName ?? string.Empty) + "/" + x.PackageComments,
                                                     _cartData != null && _cartData.Addons.Any(o => o.Value.IsDomain)))
                        .ToArray();

            return spaces;
        }

        /// <summary>
        /// Package id is chosen as in initialization: the cart package first, then the parent
        /// subscription's, else 0.
        /// </summary>
        private async Task<Select2Item[]> GetAddons(ShoppingCartModel context)
        {
            var packageId = _cartData?.PackageId > 0
                            ? _cartData.PackageId
                            : _parentSubscription?.PackageId ?? 0;

            var addons = (await EcommerceController.GetPackageAddonsWithoutSubscriptions(packageId, context.PlanId))
                        .Select(x => new Select2Item(x.PackageAddonId.ToString(),
                                                     x.PlanName ?? string.Empty,
                                                     false))
                        .ToArray();

            return addons;
        }

        /// <summary>
        /// A plan counts as Azure-billed only when the list is loaded, contains the id and the id
        /// is positive.
        /// </summary>
        private bool IsMinBillingDateVisible(int planId) => _azureEnabledPlansIds is not null
                                                         && Array.Exists(_azureEnabledPlansIds, x => x == planId)
                                                         && planId > 0;

        /// <summary>
        /// Choosing a new space clears every addon's ExistingPackageId, so no addon stays linked to
        /// a package addon picked under the previous space.
        /// </summary>
        private async Task SelectedSpaceChanged(ShoppingCartModel model, int newPackageId)
        {
            if (_cartData == null)
            {
                return;
            }

            _cartData.PackageId = newPackageId;
            model.PackageId = newPackageId;
            foreach (var addon in _cartData.Addons)
            {
                addon.Value.ExistingPackageId = 0;
            }
            model.MinBillingDateVisible = IsMinBillingDateVisible(newPackageId);
            await _table?.Reload(true);
        }

        /// <summary>
        /// A positive id links the row to an existing package addon: its quantity is copied into
        /// the row and the cart and the quantity is locked. 0 or less unlocks the quantity and
        /// keeps the current value.
        /// </summary>
        private async Task SelectedAddonChanged(ShoppingCartModel model, int newValue)
        {
            if (_cartData == null)
            {
                return;
            }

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
            await _table?.Reload(true);
        }

        /// <summary>
        /// Offers enabled prices of the plan itself when it is the hosting plan, or prices whose
        /// parent plan is the hosting plan for addons.
        /// </summary>
        private async Task<DropdownItem<int>[]> GetTerms(int planId)
        {
            var prices = await EcommerceController.GetProductPrices(planId);

            var options = prices.Where(o => !o.Disabled
                                         && (planId == _parentHostingPlan?.PlanId
                                             || o.ParentPlanId == _parentHostingPlan?.PlanId))
                                .Select(o => new
                                {
                                    Name = o.Name,
                                    Id   = o.PriceId
                                })
                                .ToArray();

            // When nothing is selected yet, the first option becomes the default; for the hosting
            // plan its price is also loaded so later rebuilds use it.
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
                    if (_cartData.Addons[planId].PriceId == null)
                    {
                        _cartData.Addons[planId].PriceId = options[0].Id;
                    }
                }
            }

            // The cart is stored even when no option was chosen, keeping storage in step with any
            // default just set.
            await LocalStorage.SetItemAsync(EcommerceHelper.CartDataKey(UserId, _isChangingQuantity), _cartData);

            // A null price name is shown as an empty string.
            return options
                  .Select(x => new DropdownItem<int>(x.Id, x.Name ?? string.Empty))
                  .ToArray();
        }

        /// <summary>
        /// The hosting plan term is stored as the cart's hosting price id and its price is fetched
        /// again; an addon term is stored as that addon's PriceId.
        /// </summary>
        private async Task SelectedTermChanged(ShoppingCartModel context, int newValue)
        {
            if (_cartData == null)
            {
                return;
            }

            context.Term = newValue;
            if (context.PlanId == _parentHostingPlan?.PlanId)
            {
                _cartData.HostingPlanPriceId = newValue;
                await UpdateCartHostingPlanPrice();
            }
            else
            {
                _cartData.Addons[context.PlanId].PriceId = newValue;
            }

            await _table?.Reload(true);
        }

        /// <summary>
        /// The new fee, or null to drop the override, is written to every cart entry with this plan
        /// id, hosting plan and addon alike, and the table is reloaded to recompute subtotals.
        /// </summary>
        private async Task SetOverrideSetupFee(int planId, decimal? newValue)
        {
            if (_cartData == null)
            {
                return;
            }
            if (_cartData.HostingPlans.TryGetValue(planId, out var cartHostingPlan))
            {
                cartHostingPlan.OverridenPrice.SetupFee = newValue;
            }
            if (_cartData.Addons.TryGetValue(planId, out var cartAddon))
            {
                cartAddon.OverridenPrice.SetupFee = newValue;
            }

            await _table?.Reload(true);
        }

        /// <summary>
        /// Works like SetOverrideSetupFee but for the price; null drops the override so GetPrice
        /// falls back to the standard price.
        /// </summary>
        private async Task SetOverridePrice(int planId, decimal? newValue)
        {
            if (_cartData == null)
            {
                return;
            }
            if (_cartData.HostingPlans.TryGetValue(planId, out var cartHostingPlan))
            {
                cartHostingPlan.OverridenPrice.Price = newValue;
            }
            if (_cartData.Addons.TryGetValue(planId, out var cartAddon))
            {
                cartAddon.OverridenPrice.Price = newValue;
            }

            await _table?.Reload(true);
        }

        /// <summary>
        /// A cleared quantity (null) is treated as 1 in both the row and the cart.
        /// </summary>
        private async Task OnQuantityChanged(ShoppingCartModel context, int? newValue)
        {
            if (_cartData != null)
            {
                context.Quantity = newValue ?? 1;
                _cartData.Addons[context.PlanId].Qty = newValue ?? 1;
                await _table?.Reload(true);
            }
        }

        /// <summary>
        /// Only addons are removed; the hosting plan row has AllowDelete false. The cart icon is
        /// refreshed after the table reload.
        /// </summary>
        private async Task DeleteItem(int planId)
        {
            _cartData?.Addons.Remove(planId);
            await _table?.Reload(true);
            await _shoppingCartIcon?.UpdateIcon();
        }

        /// <summary>
        /// The cart is stored before leaving so the buy page and a later return see the same items;
        /// a missing package id is sent as 0.
        /// </summary>
        private async Task ContinueShopping()
        {
            await LocalStorage.SetItemAsync(EcommerceHelper.CartDataKey(UserId, _isChangingQuantity), _cartData);

            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsBuy,
                                                          UserId,
                                                          queryParams: new QueryParams
                                                          {
                                                              { QueryParam.Ecommerce_All_PackageId, (_cartData?.PackageId ?? 0).ToString(CultureInfo.InvariantCulture) }
                                                          }));
        }

        /// <summary>
        /// Clearing the parent hosting plan stops the hosting plan row from being rebuilt on
        /// reload.
        /// </summary>
        private async Task ClearCart()
        {
            _cartData?.HostingPlans.Clear();
            _cartData?.Addons.Clear();
            _parentHostingPlan = null;
            await _table?.Reload(true);
            await _shoppingCartIcon?.UpdateIcon();
        }

        /// <summary>
        /// The space id comes from the parent subscription's package when there is a parent
        /// subscription, otherwise from the cart's package.
        /// </summary>
        private async Task PurchaseDomain()
        {
            await LocalStorage.SetItemAsync(EcommerceHelper.CartDataKey(UserId, _isChangingQuantity), _cartData);

            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DomainRegistrar_DomainsEdit,
                                                          UserId,
                                                          queryParams: new QueryParams
                                                          {
                                                              { QueryParam.Domains_SpaceId, (_cartData?.ParentSubscriptionId > 0 ? _parentSubscription?.PackageId : _cartData?.PackageId).ToString() }
                                                          }));
        }

        /// <summary>
        /// The minimum Azure billing date is copied into the cart and stored before navigating, so
        /// the next page reads it from storage.
        /// </summary>
        private async Task Checkout()
        {
            if (_cartData == null)
            {
                return;
            }

            _cartData.MinAzureBillingDate = GetSelectedMinAzureBillingDate();

            await LocalStorage.SetItemAsync(EcommerceHelper.CartDataKey(UserId, _isChangingQuantity), _cartData);

            var hasCustomerId = await EcommerceController.IsEcommerceCustomer(UserId);

            // Users who are not yet e-commerce customers go to the payment profile page with the
            // checkout flag, others straight to the summary; Context is passed on in both cases.
            NavigationManager.NavigateTo(!hasCustomerId
                                       ? UrlInfo.BuildUrl(Control.Ecommerce_PaymentProfilesEdit, UserId,
                                                          queryParams: new QueryParams
                                                          {
                                                              { QueryParam.Context, Context },
                                                              { QueryParam.Ecommerce_All_Checkout, true.ToString(CultureInfo.InvariantCulture) }
                                                          })
                                       : UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsAddSummary, UserId,
                                                          queryParams: new QueryParams
                                                          {
                                                              { QueryParam.Context, Context }
                                                          }));
        }

        /// <summary>
        /// Only the first row with a visible minimum billing date sets the stored value, so
        /// changing a later row's date leaves MinAzureBillingDate unchanged.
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

        private async Task OnStartBillingDateChanged(ShoppingCartModel context, DateTime? newValue)
        {
            if (_cartData is null)
            {
                return;
            }
            // Past dates are raised to today; a null value compares false and stays null.
            if (newValue < DateTime.Today)
            {
                newValue = DateTime.Today;
            }
            context.StartBillingDate = newValue;

            // Only addon entries store a start billing date; the hosting plan has none.
            if (_cartData.Addons.TryGetValue(context.PlanId, out var cartAddon))
            {
                cartAddon.MinBillingAt = newValue;
            }

            await LocalStorage.SetItemAsync(EcommerceHelper.CartDataKey(UserId, _isChangingQuantity), _cartData);
        }

        /// <summary>
        /// Returns the minimum billing date of the first row that shows one, or null when rows are
        /// not built yet or none shows it.
        /// </summary>
        private DateTime? GetSelectedMinAzureBillingDate()
        {
            if (_cartItems is null)
            {
                return null;
            }

            foreach (var item in _cartItems)
            {
                if (item.MinBillingDateVisible)
                {
                    return item.MinBillingDate;
                }
            }

            return null;
        }

        #endregion Methods
    }
}
