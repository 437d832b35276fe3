/*
 * Runs the authenticated page where a user picks hosting plans or add-on products for a
 * subscription, with the cart kept in browser local storage under a per-user key.
 * OnInitializedAsync loads the cart, the user's spaces and subscriptions, and the policy default
 * hosting plan. SetParentFields then resolves the parent subscription and the hosting plan it
 * uses, and Initialize decides which of two lists to show. Hosting plans are grouped by category
 * and filtered in memory, while add-ons are filtered by category, subcategory and search text,
 * paged twelve at a time and priced in GetAddons. Event handlers change the shared fields and
 * rebuild the lists, and BuildRenderTree draws a card layout or a classic layout depending on the
 * cascaded ViewMode.
 */
using System.Collections.Immutable;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Text.RegularExpressions;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Routing;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;
using TalleRex.Core.WebPortal.Components.Tabs;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions
{
    /// <summary>
    /// Requires an authorized user and reads userId, parentId and context from the query string; a
    /// missing parentId binds as 0, which the code treats as no parent subscription.
    /// </summary>
    [Authorize]
    [Route(template: "/account/ecommerce/subscriptions/buy"), Layout(typeof(MainLayout))]
    public class Buy : ComponentBase
    {
        /// <summary>
        /// Cart state read from local storage under EcommerceHelper.CartDataKey(UserId); handlers
        /// change this one instance, and Initialize and AddAddonToCart write it back after adding
        /// an item.
        /// </summary>
        CartDataUi _cartData;
        /// <summary>
        /// Set by the reference capture in RenderToolbarActions, so it is null until the first
        /// render; every use either checks it or null-propagates it.
        /// </summary>
        ShoppingCartIcon _shoppingCartIcon;
        /// <summary>
        /// Spaces that have a subscription, built by joining _spaces with _subscriptions on
        /// PackageId; a space with two subscriptions appears twice.
        /// </summary>
        PackageDetailsUi[] _spacesConnectedWithSubscriptions;
        SubscriptionUi[] _subscriptions;
        PackageDetailsUi[] _spaces;
        ProductEditModel[] _products = Array.Empty<ProductEditModel>();
        /// <summary>
        /// Options for the classic Select2 space picker, one per connected space, keyed by the
        /// package id written as an invariant-culture string.
        /// </summary>
        Select2Item[] _userSpaces;
        /// <summary>
        /// Package id shown in the space pickers; 0 stands for creating a new subscription instead
        /// of extending an existing space.
        /// </summary>
        int _selectedUserSpace;
        /// <summary>
        /// Number of add-on cards per page; GetAddons skips PageSize * _pageIndex records, and the
        /// Pager receives it to compute the page count.
        /// </summary>
        const int PageSize = 12;
        /// <summary>
        /// Attribute name added to every element this component emits so that its component-scoped
        /// styles match; the same literal is written inside the raw markup strings below, so both
        /// must change together.
        /// </summary>
        const string CssScope = "b-evmkhq7m3z";
        /// <summary>
        /// Search text shared by the hosting plan filter and the add-on filter; null or empty means
        /// no text filter.
        /// </summary>
        string _searchValue;
        /// <summary>
        /// These two flags choose the visible list and are always set as a pair, so at most one is
        /// true; RenderContent checks hosting plans first.
        /// </summary>
        bool _isHostingPlansVisible;
        bool _isAddonsVisible;
        /// <summary>
        /// Hosting plan id from the automatic signup policy, kept as text; when it is not empty it
        /// must parse as an integer, because Initialize passes it to int.Parse.
        /// </summary>
        string _defaultHostingPlan;
        readonly DefaultHtmlSanitizer _defaultHtmlSanitizer = new();
        /// <summary>
        /// Hosting plan the add-ons are offered for; while null, InitializeAddons falls back to the
        /// hosting plan list and GetProducts asks for all of the customer's add-ons.
        /// </summary>
        ProductEditModel _parentHostingPlan;
        SubscriptionUi _parentSubscription;
        /// <summary>
        /// Unfiltered hosting plan groups; _hostingPlanGroups holds what a search leaves and is
        /// reset from this array by ClearSearch.
        /// </summary>
        HostingPlanGroupUi[] _allHostingPlanGroups;
        HostingPlanGroupUi[] _hostingPlanGroups;
        AddonInfoUi[] _addons;
        /// <summary>
        /// Top-level add-on categories that contain products, with the All entry first;
        /// InitializeAddonsCategory sets it to null in the classic layout.
        /// </summary>
        ProductCategoryUi[] _addonGroups;
        /// <summary>
        /// Children of the selected category with the All entry first, or null while no category is
        /// selected.
        /// </summary>
        ProductCategoryUi[] _addonSubGroups;
        DropdownItem<int>[] _topLevelCategories;
        ProductCategoryUi _selectedAddonCategory;
        /// <summary>
        /// Sentinel category with Id 0 and a localized All name; GetAddons treats Id 0 as no
        /// category filter, and it is inserted at the head of each category list.
        /// </summary>
        ProductCategoryUi _defaultAddonCategory;
        /// <summary>
        /// Selected subcategory id, where 0 means none and the selected top-level category decides
        /// the filter.
        /// </summary>
        int _selectedAddonSubcategory;
        /// <summary>
        /// Zero-based add-on page; every search, category or subcategory change resets it to 0 so
        /// results start on the first page.
        /// </summary>
        int _pageIndex;
        /// <summary>
        /// Count of add-ons matching the filters before paging, passed to the Pager as
        /// RecordsCount.
        /// </summary>
        int _recordsCount;

        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "parentId")]
        public int ParentId { get; set; }

        [Parameter]
        [SupplyParameterFromQuery(Name = "context")]
        public string Context { get; set; }

        [Inject]
        public ILocalStorageService LocalStorage { get; set; }

        [Inject]
        protected IEcommerceController EcommerceController { get; set; }

        [Inject]
        protected IPackageController PackageController { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        protected ITalleRexPoliciesController TalleRexPoliciesController { get; set; }

        [Inject]
        protected IPackageQuotasController PackageQuotasController { get; set; }

        [Inject]
        IHomeController HomeController { get; set; }

        [Inject]
        protected IJSRuntime Js { get; set; }

        /// <summary>
        /// IsVw true selects the card layout and false the classic one; a null ViewMode draws the
        /// classic toolbar in RenderContent but neither category buttons nor pager in RenderAddons,
        /// since null == false is false.
        /// </summary>
        [CascadingParameter]
        public ViewMode ViewMode { get; set; }

        /// <summary>
        /// Loads page state in a fixed order: the cart first, because the parent subscription and
        /// space selection are written into it; then spaces and subscriptions, whose join feeds the
        /// space pickers; then the policy default plan; and last SetParentFields and Initialize,
        /// which read everything set before them.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            // The spinner stays up for the whole method and is disposed when it returns, including
            // when an exception leaves it.
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
            // A cart never saved for this user comes back null and is replaced by an empty one, so
            // _cartData is not null after this line.
            _cartData = await LocalStorage.GetItemAsync<CartDataUi>(EcommerceHelper.CartDataKey(UserId)) ?? new CartDataUi();
            // A parentId ties the page to that subscription: its package becomes both the selected
            // space and the cart package, or 0 when the subscription has no package.
            if (ParentId > 0)
            {
                _cartData.ParentSubscriptionId = ParentId;
                _cartData.SelectedSubscriptionSpaceId = _cartData.PackageId = (await EcommerceController.GetEcSubscription(UserId, _cartData.ParentSubscriptionId))
                    .PackageId ?? 0;
            }

            // Get all individual spaces
            PackageDetailsUi[] allSpaces = await PackageController.GetMyPackages(UserId);
            _spaces = allSpaces;

            // Get all subscription spaces
            SubscriptionUi[] subscriptions = await EcommerceController.GetEcSubscriptionsByUserId(UserId);
            _subscriptions = subscriptions;

            // Join keeps the order of _spaces and yields one entry per matching subscription; the
            // cast makes the key types agree with the nullable subscription PackageId, so
            // subscriptions without a package match no space.
            _spacesConnectedWithSubscriptions = _spaces
                .Join(_subscriptions,
                    space => (int?)space.PackageId,
                    subscription => subscription.PackageId,
                    (space, _) => space)
                .ToArray();
            // The third Select2Item argument is true when the cart already holds one or more
            // add-ons and false when it holds none.
            _userSpaces = _spacesConnectedWithSubscriptions
                .Select(x =>
                    new Select2Item((x.PackageId).ToString(CultureInfo.InvariantCulture),
                        x.PackageName,
                        _cartData?.Addons.Count is >= 1))
                .ToArray();
            // When any space has a subscription, the first such space becomes the selected space
            // and the cart package, replacing the value taken from parentId above.
            if (_spacesConnectedWithSubscriptions.Any())
            {
                _cartData.SelectedSubscriptionSpaceId = _cartData.PackageId =
                    _spacesConnectedWithSubscriptions[0].PackageId;
            }

            // Picks the value the space pickers show: 0 in new-subscription mode, otherwise the
            // stored space, or the first connected space when the stored id is 0 or less; for
            // example, a stored 0 with connected spaces 7 and 9 gives 7.
            _selectedUserSpace = _cartData.IsNewSubscriptionMode
                ? 0
                : _cartData.SelectedSubscriptionSpaceId <= 0
                    ? _spacesConnectedWithSubscriptions.FirstOrDefault()?.PackageId ?? 0
                    : _cartData.SelectedSubscriptionSpaceId;

            // Policy settings are read for UserId, and only DefaultHostingPlan is kept from them.
            CustomerAutomaticSignupPolicyUi customerAutomaticSignupSettings =
                await TalleRexPoliciesController.GetCustomerAutomaticSignupPolicySettings(UserId);
            _defaultHostingPlan = customerAutomaticSignupSettings.DefaultHostingPlan;
            // Paging and category selection start on the first page and the All category.
            _pageIndex = 0;
            _defaultAddonCategory = new ProductCategoryUi
            {
                Id = 0,
                Name = LocalizationHelper.Localize<Buy>(this, "All")
            };
            _selectedAddonCategory = _defaultAddonCategory;
            _selectedAddonSubcategory = 0;
            // SetParentFields must follow the cart load because it writes ParentSubscriptionId and
            // reads the cart's hosting plans, and Initialize needs the parent plan it resolves.
            await SetParentFields(ParentId);
            await Initialize();
        }

        /// <summary>
        /// Stores the id in the cart and resolves the parent subscription and the plan add-ons
        /// attach to: with an id above 0 the plan comes from the subscription's price record,
        /// otherwise from the first hosting plan key the cart yields, otherwise it is null. For
        /// example, id 0 with no hosting plans in the cart leaves both fields null, so
        /// InitializeAddons shows the hosting plan list.
        /// </summary>
        async Task SetParentFields(int parentId)
        {
            if (_cartData == null)
            {
                return;
            }

            _cartData.ParentSubscriptionId = parentId;
            _parentSubscription = parentId > 0
                ? await EcommerceController.GetEcSubscription(UserId, parentId)
                : null;
            // The plan is reached through the subscription's price: PriceId loads a price whose
            // PlanId then loads the product.
            _parentHostingPlan = _parentSubscription is not null
                ? await EcommerceController.GetEcProduct((await EcommerceController.GetProductPrice(_parentSubscription.PriceId)).PlanId)
                : _cartData.HostingPlans.Count != 0 ?
                    await EcommerceController.GetEcProduct(_cartData.HostingPlans.Keys.First()): 
                    null;
        }

        /// <summary>
        /// Handles a space picked in either toolbar. Value 0 switches to new-subscription mode once
        /// and reloads the current address without a full page load; a positive value looks up that
        /// space's subscription, makes it the parent, empties the cart's hosting plans and leaves
        /// new-subscription mode. Both paths end in Initialize, so the lists match the new
        /// selection.
        /// </summary>
        async Task SelectedUserSpaceChanged(int newVal)
        {
            if (_cartData == null)
            {
                return;
            }

            _selectedUserSpace = newVal;
            _cartData.SelectedSubscriptionSpaceId = _cartData.PackageId = newVal;
            // Because of the IsNewSubscriptionMode check, picking 0 again while already in that
            // mode skips the switch and the navigation and goes straight to Initialize.
            if (_cartData.SelectedSubscriptionSpaceId == 0 && !_cartData.IsNewSubscriptionMode)
            {
                _cartData.IsNewSubscriptionMode = true;
                // Resets the parent to the query string parentId, which is 0 when none was given.
                await SetParentFields(ParentId);
                NavigationManager.NavigateTo(NavigationManager.Uri, forceLoad: false, replace: false);
            }
            else if (_cartData.SelectedSubscriptionSpaceId > 0)
            {
                int subscriptionIdBySpaceId =
                    await EcommerceController.GetEcSubscriptionIdByPackageId(_cartData.SelectedSubscriptionSpaceId);
                await SetParentFields(subscriptionIdBySpaceId);
                // SetParentFields runs before this clear, so when the space has no subscription
                // its fallback to the cart's first hosting plan still resolves a parent plan
                // before the plans are removed.
                _cartData.HostingPlans.Clear();
                _shoppingCartIcon?.UpdateIcon();
                _cartData.IsNewSubscriptionMode = false;
            }

            await Initialize();
        }

        /// <summary>
        /// Chooses the visible list and may add the policy default plan to the cart. With no
        /// parent, an empty hosting plan cart and no default plan, the hosting plan list is shown
        /// when some space lacks a subscription or there are no spaces at all. A default plan with
        /// an empty cart is added and the user is sent to the cart page. Every other path ends in
        /// InitializeAddons, which shows hosting plans itself when no parent plan is known.
        /// </summary>
        async Task Initialize()
        {
            // Does nothing until OnInitializedAsync has loaded spaces, subscriptions and the cart.
            if (_spacesConnectedWithSubscriptions == null || _spaces == null || _cartData == null)
            {
                return;
            }

            // Example: three spaces of which two have subscriptions, no parent, no hosting plan in
            // the cart and no policy default lead to the hosting plan list.
            if (_cartData.ParentSubscriptionId == 0 && (_spacesConnectedWithSubscriptions.Length < _spaces.Length || _spaces.Length == 0))
            {
                if (!_cartData.HostingPlans.Any() && string.IsNullOrEmpty(_defaultHostingPlan))
                {
                    await InitializeHostingPlans();
                    _isHostingPlansVisible = true;
                    _isAddonsVisible = false;

                    return;
                }
            }

            if (!string.IsNullOrEmpty(_defaultHostingPlan) && !_cartData.HostingPlans.Any())
            {
                // Precondition: the policy value is an integer string; otherwise int.Parse throws
                // a FormatException and initialization fails.
                var planId = int.Parse(_defaultHostingPlan, CultureInfo.InvariantCulture);
                // TryAdd returns false when the plan is already in the cart, and then nothing is
                // saved and no navigation happens.
                if (_cartData.HostingPlans.TryAdd(planId, new CartProductInfoUi { Qty = 1 }))
                {
                    await LocalStorage.SetItemAsync(EcommerceHelper.CartDataKey(UserId), _cartData);
                    // The cart is saved before navigating, so the cart page reads the added plan
                    // from local storage.
                    await OnAddHostingPlanToCart();
                }
            }

            // Both branches call InitializeAddons; the first adds a parent lookup only when every
            // space has a subscription and the cart names a space but no parent.
            if (_spacesConnectedWithSubscriptions.Any() && _spacesConnectedWithSubscriptions.Length == _spaces.Length)
            {
                if (_cartData.ParentSubscriptionId == 0 && !_cartData.IsNewSubscriptionMode && _cartData.SelectedSubscriptionSpaceId > 0)
                {
                    // Maps the selected space to its subscription, so add-ons are filtered and
                    // priced against that subscription's plan.
                    int subscriptionIdBySpaceId =
                        await EcommerceController.GetEcSubscriptionIdByPackageId(_cartData.SelectedSubscriptionSpaceId);
                    await SetParentFields(subscriptionIdBySpaceId);
                }

                await InitializeAddons();
            }
            else
            {
                await InitializeAddons();
            }
        }

        /// <summary>
        /// Loads the user's non-add-on products that are visible in the marketplace and groups them
        /// by CategoryId, awaiting one category name lookup per group; products without a category
        /// form one group with an empty name. Both group arrays receive the same groups, so a later
        /// search starts from the full list.
        /// </summary>
        async Task InitializeHostingPlans()
        {
            List<HostingPlanGroupUi> hostingPlanGroups = [];
            ProductEditModel[] products = await EcommerceController.GetCustomerProducts(UserId, isAddon: false, visibleInMarketPlace: true);
            foreach (IGrouping<int?, ProductEditModel> group in products.GroupBy(o => o.CategoryId))
            {
                hostingPlanGroups.Add(new HostingPlanGroupUi
                {
                    CategoryId = group.Key,
                    CategoryName = group.Key == null ? string.Empty : (await EcommerceController.GetEcProductCategory(group.Key.Value)).Name,
                    ProductsCount = group.Count(),
                    Items = group.ToArray()
                });
            }

            _hostingPlanGroups = hostingPlanGroups.ToArray();
            _allHostingPlanGroups = hostingPlanGroups.ToArray();
        }

        /// <summary>
        /// Shows the add-on list for _parentHostingPlan, or the hosting plan list when there is
        /// none. It reloads products and the current add-on page, rebuilds the top-level categories
        /// from those that hold products, and clears the subcategories, so any earlier subcategory
        /// buttons disappear.
        /// </summary>
        async Task InitializeAddons()
        {
            if (_parentHostingPlan == null)
            {
                await InitializeHostingPlans();
                _isHostingPlansVisible = true;
                _isAddonsVisible = false;
                return;
            }

            // _products must be loaded first because GetAddons and ExtractProductCategories both
            // filter it.
            _products = await GetProducts();
            _addons = await GetAddons();
            ProductCategoryUi[] userProductCategories = await GetUserProductCategories();
            List<ProductCategoryUi> addonCategories = ExtractProductCategories(null, userProductCategories, _products).ToList();
            // The All sentinel goes first, so the first dropdown item and the first card clear the
            // category filter.
            addonCategories.Insert(0, _defaultAddonCategory);
            _addonGroups = addonCategories.ToArray();
            _topLevelCategories = _addonGroups.Select(x => new DropdownItem<int>(x.Id, x.Name ?? string.Empty)).ToArray();
            _isHostingPlansVisible = false;
            _isAddonsVisible = true;
            _addonSubGroups = null;
        }

        /// <summary>
        /// Selects a top-level category by id and lists its children that hold products, with All
        /// first. An id missing from the user's categories leaves every field unchanged, and
        /// SingleOrDefault throws if two categories share the id.
        /// </summary>
        async Task InitializeAddonsCategory(int categoryId)
        {
            var selectedCat = (await GetUserProductCategories()).SingleOrDefault(c => c.Id == categoryId);
            if (selectedCat == null)
            {
                return;
            }

            _selectedAddonCategory = selectedCat;
            var categories = await GetUserProductCategories();
            List<ProductCategoryUi> subCategories = ExtractProductCategories(selectedCat.Id, categories, _products).ToList();
            subCategories.Insert(0, _defaultAddonCategory);
            _addons = await GetAddons();
            // Only the classic layout drops the top-level list, so its category buttons give way
            // to subcategory buttons while the select still offers top-level categories; the card
            // layout keeps both rows.
            if (ViewMode?.IsVw == false)
            {
                _addonGroups = null;
            }
            _addonSubGroups = subCategories.ToArray();
        }

        /// <summary>
        /// Filters whichever list is visible. Hosting plans are filtered in memory by name, keeping
        /// groups that end up empty with a count of 0, while add-ons are refetched through
        /// GetAddons from the first page. When neither list is visible, the text is not stored.
        /// </summary>
        async Task OnSearch(string searchValue)
        {
            if (_allHostingPlanGroups is not null && _isHostingPlansVisible)
            {
                _searchValue = searchValue;
                // Both sides are upper-cased with the invariant culture before comparing, so "vps"
                // matches "Basic VPS"; a null name never matches, and a null search text matches
                // every name.
                _hostingPlanGroups = _allHostingPlanGroups
                    .Select(
                        group => new
                        {
                            group,
                            items =
                            (from x in @group.Items
                                where x.Name?.ToUpperInvariant().Contains((searchValue ?? string.Empty).ToUpperInvariant(), StringComparison.InvariantCulture) ?? false
                                select x).ToArray()
                        })
                    .Select(result => new HostingPlanGroupUi
                    {
                        CategoryId = result.group.CategoryId,
                        CategoryName = result.group.CategoryName,
                        ProductsCount = result.items.Length,
                        Items = result.items.ToArray()
                    })
                    .ToArray();
            }
            else if (_isAddonsVisible)
            {
                _pageIndex = 0;
                _searchValue = searchValue;
                _addons = await GetAddons();
            }
        }

        /// <summary>
        /// Clears the search text and page, restores the unfiltered hosting plan groups and
        /// refetches add-ons, whichever list is visible.
        /// </summary>
        async Task ClearSearch()
        {
            _searchValue = string.Empty;
            _pageIndex = 0;
            _hostingPlanGroups = _allHostingPlanGroups;
            _addons = await GetAddons();
        }

        /// <summary>
        /// Refreshes the cart icon, then opens the cart page and passes the current context query
        /// value along.
        /// </summary>
        async Task OnAddHostingPlanToCart()
        {
            if (_shoppingCartIcon != null)
            {
                await _shoppingCartIcon.UpdateIcon();
            }

            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsCart,
                UserId,
                queryParams: new QueryParams
                {
                    { QueryParam.Context, Context }
                }), forceLoad: false, replace: false);
        }

        /// <summary>
        /// Chooses the add-on catalog: with a parent hosting plan, the add-ons for that plan;
        /// otherwise, the user's marketplace add-ons. The package id comes from the cart when there
        /// is no parent subscription and from the parent subscription otherwise, and a quota check
        /// on it sets the flag for GetAddonProducts; a null package id makes the flag false without
        /// calling the quota service.
        /// </summary>
        async Task<ProductEditModel[]> GetProducts()
        {
            if (_cartData == null)
            {
                return Array.Empty<ProductEditModel>();
            }

            int? packageId = _cartData.ParentSubscriptionId == 0
                ? _cartData.PackageId
                : _parentSubscription?.PackageId;
            bool packageSupportsBrilalinAddons =
                packageId != null
                && await PackageQuotasController.PackageHasQuota(packageId.Value, QuotaUi.QuotasLimits__N07_SubscriptionAddons);
            ProductEditModel[] products = _parentHostingPlan != null
                ? await EcommerceController.GetAddonProducts(_parentHostingPlan.PlanId, packageSupportsBrilalinAddons, visibleInMarketPlace: true)
                : await EcommerceController.GetCustomerProducts(UserId, isAddon: true, visibleInMarketPlace: true);

            return products;
        }

        /// <summary>
        /// Loads categories for the user returned by GetEffectiveUserEditDetails, not for UserId,
        /// and cleans each name in place before returning them.
        /// </summary>
        async Task<ProductCategoryUi[]> GetUserProductCategories()
        {
            UserPeerEditDetailsModel userEffective = await HomeController.GetEffectiveUserEditDetails();
            List<ProductCategoryUi> allProductCategories =
                (await EcommerceController.GetEcProductCategories(userEffective.UserId)).ToList();
            allProductCategories.ForEach(cat =>
            {
                // Strips HTML tags and the &nbsp; entity. Runs of two or more whitespace
                // characters are then removed entirely, not collapsed, so "Web  Tools" becomes
                // "WebTools".
                string cleanName = Regex.Replace(cat.Name ?? string.Empty, @"<[^>]+>|&nbsp;", "").Trim();
                cleanName = Regex.Replace(cleanName, @"\s{2,}", "");
                cat.Name = cleanName;
            });

            return allProductCategories.ToArray();
        }

        /// <summary>
        /// Returns the direct children of parentCategoryId, where null means top level, that hold
        /// at least one product directly or in any descendant, found by recursing down the tree.
        /// Example: top-level A with child B and a product only in B gives [A] for null and [B] for
        /// A's id. The recursion assumes the ParentId links form no cycle.
        /// </summary>
        ProductCategoryUi[] ExtractProductCategories(int? parentCategoryId,
            ProductCategoryUi[] categories,
            ProductEditModel[] products)
        {
            var result = new HashSet<ProductCategoryUi>();
            foreach (ProductCategoryUi category in categories.Where(c => c.ParentId == parentCategoryId))
            {
                // A category with a product of its own qualifies at once, so the recursion below
                // runs only for categories without direct products.
                if (Array.Exists(products, p => p.CategoryId == category.Id))
                {
                    result.Add(category);
                }
                else
                {
                    ProductCategoryUi[] subcategories = ExtractProductCategories(category.Id, categories, products);
                    if (subcategories.Any())
                    {
                        result.Add(category);
                    }
                }
            }

            return result.ToArray();
        }

        /// <summary>
        /// Builds the add-on cards for the current page: it filters _products by subcategory, by
        /// top-level category or not at all, then by search text, counts the matches, takes one
        /// page and loads usable prices for each product. Cards get consecutive SortIndex values in
        /// page order.
        /// </summary>
        async Task<AddonInfoUi[]> GetAddons()
        {
            List<AddonInfoUi> addons = [];
            int sortIndex = 0;
            List<ProductEditModel> filteredProducts = new();
            // With no selected category the list stays empty and no add-ons are shown; otherwise a
            // subcategory pick wins, Id 0 means All, and any other id filters by that category.
            if (_selectedAddonCategory is not null)
            {
                if (_selectedAddonSubcategory > 0)
                {
                    // Subcategory selected
                    filteredProducts.AddRange(_products.Where(x => x.CategoryId == _selectedAddonSubcategory).ToList());
                }
                else if (_selectedAddonCategory.Id == 0)
                {
                    // "All" category
                    filteredProducts.AddRange(_products.ToList());
                }
                else
                {
                    // Specific category selected
                    filteredProducts.AddRange(_products.Where(x => x.CategoryId == _selectedAddonCategory.Id).ToList());
                    // Add products from this category AND all its subcategories
                    List<int> subcategoryIds = ExtractProductCategories(_selectedAddonCategory.Id,
                        await GetUserProductCategories(),
                        _products).Select(x => x.Id).ToList();
                    // The ids come from ExtractProductCategories, so they are children of the
                    // selected category that hold products directly or below them; their products
                    // are appended after those of the category itself, and a product without a
                    // category is compared as 0.
                    filteredProducts.AddRange(_products.Where(x => subcategoryIds.Contains(x.CategoryId ?? 0))
                        .ToList());
                }
            }

            if (!string.IsNullOrEmpty(_searchValue))
            {
                // Name, description and product info are joined with commas and upper-cased before
                // matching, and null fields join as empty text.
                filteredProducts = filteredProducts.Where(x => string.Join(",", x.Name, x.Description, x.ProductInfo)
                    .ToUpperInvariant().Contains((_searchValue ?? string.Empty).ToUpperInvariant(), StringComparison.InvariantCulture))
                    .ToList();
            }

            // Example: 30 matches on page index 2 store 30 here, then skip 24 and keep records 25
            // to 30.
            _recordsCount = filteredProducts.Count;
            filteredProducts = filteredProducts.Skip(PageSize * _pageIndex).Take(PageSize).ToList();
            foreach (ProductEditModel product in filteredProducts)
            {
                // One price request per product on the page; with a parent plan only prices whose
                // ParentPlanId equals that plan are kept, and disabled prices are always dropped.
                ProductPriceEditModel[] productPrices = (await EcommerceController.GetProductPrices(product.PlanId, includeArchivedPrices: false))
                    .Where(o1 => (_parentHostingPlan == null || o1.ParentPlanId == _parentHostingPlan.PlanId) && !o1.Disabled).ToArray();
                // A card starts on the first remaining price, or price id 0 when none remain. With
                // a cart, Enabled and IsInCart are opposites; without one both are false, since
                // null == false is false. Description and product info are sanitized here because
                // the tab panels render them as raw markup.
                addons.Add(new AddonInfoUi
                {
                    CategoryId = product.CategoryId ?? 0,
                    PlanId = product.PlanId,
                    Name = product.Name,
                    Description = _defaultHtmlSanitizer.Sanitize(product.Description),
                    Prices = productPrices,
                    ProductInfo = _defaultHtmlSanitizer.Sanitize(product.ProductInfo),
                    Popular = product.Popular,
                    ImageId = product.ImageId,
                    SelectedPriceId = productPrices.FirstOrDefault()?.PriceId ?? 0,
                    Enabled = _cartData?.Addons.ContainsKey(product.PlanId) == false,
                    IsInCart = _cartData?.Addons.ContainsKey(product.PlanId) ?? false,
                    SortIndex = sortIndex++
                });
            }

            return addons.ToArray();
        }

        /// <summary>
        /// Handles a top-level category pick from cards, dropdown, select or buttons: a positive id
        /// lists that category's children, and 0 returns to All and rebuilds the whole add-on view.
        /// The subcategory and page are reset first, so GetAddons filters on the new category
        /// alone.
        /// </summary>
        async Task SelectCategory(int categoryId)
        {
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
            _selectedAddonSubcategory = 0;
            _pageIndex = 0;
            if (categoryId > 0)
            {
                await InitializeAddonsCategory(categoryId);
            }
            else
            {
                _selectedAddonCategory = _defaultAddonCategory;
                await InitializeAddons();
            }

            // Requests a render once the new lists are in place.
            StateHasChanged();
        }

        /// <summary>
        /// Narrows the selected category's add-ons to one child category; 0, the All entry, goes
        /// back to the whole selected category.
        /// </summary>
        async Task SelectSubCategory(int subCategoryId)
        {
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
            _selectedAddonSubcategory = subCategoryId;
            _pageIndex = 0;
            _addons = await GetAddons();
        }

        /// <summary>
        /// Adds an add-on to the cart with quantity 1 and the price chosen on its card. Domain
        /// products are sent to the domain registration page instead, with the plan, parent
        /// subscription and space. A product already in the cart is not added again and nothing is
        /// saved. The add-on view is then rebuilt, so the card shows as in the cart with its button
        /// disabled.
        /// </summary>
        async Task AddAddonToCart(AddonInfoUi addon)
        {
            if (_cartData == null || addon == null)
            {
                return;
            }

            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
            if (await EcommerceController.IsDomainProduct(addon.PlanId))
            {
                // The space id prefers the parent subscription's package and falls back to the
                // cart package.
                NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DomainRegistrar_DomainsAdd,
                    UserId,
                    queryParams: new QueryParams
                    {
                        { QueryParam.Ecommerce_Subscription_PlanId, addon.PlanId.ToString(CultureInfo.InvariantCulture) },
                        { QueryParam.Ecommerce_All_SubscriptionId, _cartData.ParentSubscriptionId.ToString(CultureInfo.InvariantCulture) },
                        { QueryParam.Domains_SpaceId, (_parentSubscription?.PackageId ?? _cartData.PackageId).ToString(CultureInfo.InvariantCulture) }
                    }), forceLoad: false, replace: false);
                return;
            }

            if (_cartData.Addons.TryAdd(addon.PlanId, new CartProductInfoUi
            {
                Qty = 1,
                PriceId = addon.SelectedPriceId
            }))
            {
                await LocalStorage.SetItemAsync(EcommerceHelper.CartDataKey(UserId), _cartData);
            }

            // When a parent plan is known, this also clears the subcategory row and refetches the
            // current page with fresh cart flags.
            await InitializeAddons();
            if (_shoppingCartIcon != null)
            {
                await _shoppingCartIcon.UpdateIcon();
            }
        }

        /// <summary>
        /// Moves to the page the Pager reports and reloads it with the current filters.
        /// </summary>
        async Task OnPageIndexChanged(int index)
        {
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
            _pageIndex = index;
            _addons = await GetAddons();
        }

        /// <summary>
        /// Wraps the page in PageContainerExt, with the cart icon as a toolbar action and
        /// RenderContent as the body. Sequence numbers in this and the other render methods are
        /// fixed per call site and repeat inside loops, which matches how Blazor diffs render
        /// trees.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PageContainerExt>(0);
            builder.AddComponentParameter(1, "Control", Control.Ecommerce_SubscriptionsBuy);
            builder.AddComponentParameter(2, "Class", "root-panel redesigned");
            builder.AddAttribute(3, "ToolbarActions", (RenderFragment)RenderToolbarActions);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)RenderContent);
            builder.CloseComponent();
        }

        void RenderToolbarActions(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ShoppingCartIcon>(0);
            builder.AddComponentParameter(1, "IsAlwaysVisible", true);
            builder.AddComponentParameter(2, "UserId", UserId);
            builder.AddComponentParameter(3, "Context", Context);
            // Captures the icon instance so handlers can refresh its count after the cart changes.
            builder.AddComponentReferenceCapture(4, value => _shoppingCartIcon = (ShoppingCartIcon)value);
            builder.CloseComponent();
        }

        /// <summary>
        /// In the card layout, category cards and a divider come before the search toolbar, but
        /// only while the add-on list is visible; otherwise the classic toolbar is drawn. The
        /// hosting plan list takes precedence and returns before add-ons are considered.
        /// </summary>
        void RenderContent(RenderTreeBuilder builder)
        {
            if (ViewMode?.IsVw ?? false)
            {
                if (!_isHostingPlansVisible && _isAddonsVisible)
                {
                    if (_addonGroups != null)
                    {
                        builder.AddContent(0, (RenderFragment)RenderCategoryCards);
                    }

                    builder.AddMarkupContent(1, "<div class=\"line\" b-evmkhq7m3z></div>");
                }

                builder.AddContent(2, (RenderFragment)RenderSearchToolbar);
            }
            else
            {
                builder.AddContent(3, (RenderFragment)RenderClassicSearchToolbar);
            }

            if (_isHostingPlansVisible)
            {
                builder.AddContent(4, (RenderFragment)RenderHostingPlans);
                return;
            }

            if (_isAddonsVisible)
            {
                builder.AddContent(5, (RenderFragment)RenderAddons);
            }
        }

        /// <summary>
        /// Maps categories to dropdown entries with id, name or empty text, and image id; the last
        /// argument is always false.
        /// </summary>
        static DropdownItem<int>[] ToDropdownItems(ProductCategoryUi[] categories)
        {
            return categories.Select(p => new DropdownItem<int>(p.Id, p.Name ?? string.Empty, p.ImageId, false)).ToArray();
        }

        /// <summary>
        /// Draws the card layout's category controls: one clickable card per top-level category
        /// with the selected one marked active, a row of subcategory buttons when children are
        /// listed, and dropdown versions of both lists. It needs _addonGroups set, which
        /// RenderContent checks before adding this fragment.
        /// </summary>
        void RenderCategoryCards(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "categories-cards");
            builder.AddAttribute(2, CssScope);
            foreach (ProductCategoryUi category in _addonGroups)
            {
                builder.OpenElement(3, "div");
                builder.AddAttribute(4, "class", "category " + (_selectedAddonCategory?.Id == category.Id ? "active" : string.Empty));
                // A foreach loop variable is a fresh variable on each pass, so each card's handler
                // selects its own category.
                builder.AddAttribute(5, "onclick", (Func<Task>)(() => SelectCategory(category.Id)));
                builder.AddAttribute(6, CssScope);
                builder.OpenElement(7, "div");
                builder.AddAttribute(8, "class", "image");
                builder.AddAttribute(9, CssScope);
                // A category with image id 0 gets the generic product icon instead of an image.
                if (category.ImageId != 0)
                {
                    builder.OpenComponent<ProductImage>(10);
                    builder.AddComponentParameter(11, "ImageId", category.ImageId);
                    builder.AddComponentParameter(12, "UseDefaultImage", false);
                    builder.CloseComponent();
                }
                else
                {
                    builder.AddMarkupContent(13, "<i class=\"brilalin-products\" b-evmkhq7m3z></i>");
                }

                builder.CloseElement();
                builder.AddMarkupContent(14, "\r\n                                ");
                builder.OpenElement(15, "div");
                builder.AddAttribute(16, "class", "description");
                builder.AddAttribute(17, CssScope);
                builder.AddContent(18, category.Name);
                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();

            if (_addonSubGroups != null)
            {
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "subcategories-cards");
                builder.AddAttribute(21, CssScope);
                foreach (ProductCategoryUi addonSubGroup in _addonSubGroups)
                {
                    builder.OpenComponent<Button>(22);
                    builder.AddComponentParameter(23, "Style", ButtonStyle.Outline);
                    builder.AddComponentParameter(24, "OnClick", EventCallback.Factory.Create(this, () => SelectSubCategory(addonSubGroup.Id)));
                    builder.AddComponentParameter(25, "Class", "btn btn-outline-default waves-effect waves-themed" + (_selectedAddonSubcategory == addonSubGroup.Id ? " active" : string.Empty));
                    builder.AddAttribute(26, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(27, addonSubGroup.Name)));
                    builder.CloseComponent();
                }

                builder.CloseElement();
            }

            builder.OpenElement(28, "div");
            builder.AddAttribute(29, "class", "categories-list");
            builder.AddAttribute(30, CssScope);
            // The dropdown appears only while a category is selected, and its change goes through
            // SelectCategory just like a card click.
            if (_selectedAddonCategory != null)
            {
                builder.OpenComponent<Dropdown<int>>(31);
                builder.AddComponentParameter(32, "Items", ToDropdownItems(_addonGroups));
                builder.AddComponentParameter(33, "SelectedKey", _selectedAddonCategory.Id);
                builder.AddComponentParameter(34, "SelectedKeyChanged", EventCallback.Factory.Create<int>(this, newVal => SelectCategory(newVal)));
                builder.AddComponentParameter(35, "Style", ButtonStyle.Light);
                builder.AddComponentParameter(36, "ButtonClass", "border-0");
                builder.AddComponentParameter(37, "DropDownClass", "w-100");
                builder.AddAttribute(38, "ItemTemplate", (RenderFragment<DropdownItem<int>>)(item => itemBuilder => RenderCategoryItem(itemBuilder, item)));
                builder.CloseComponent();
            }

            builder.CloseElement();

            // The subcategory dropdown also goes through SelectSubCategory, so picking All there
            // shows the whole selected category again.
            if (_addonSubGroups != null)
            {
                builder.OpenElement(39, "div");
                builder.AddAttribute(40, "class", "subcategories-list");
                builder.AddAttribute(41, CssScope);
                builder.OpenComponent<Dropdown<int>>(42);
                builder.AddComponentParameter(43, "Items", ToDropdownItems(_addonSubGroups));
                builder.AddComponentParameter(44, "SelectedKey", _selectedAddonSubcategory);
                builder.AddComponentParameter(45, "SelectedKeyChanged", EventCallback.Factory.Create<int>(this, newVal => SelectSubCategory(newVal)));
                builder.AddComponentParameter(46, "Style", ButtonStyle.Light);
                builder.AddComponentParameter(47, "ButtonClass", "border-0");
                builder.AddComponentParameter(48, "DropDownClass", "w-100");
                builder.AddComponentParameter(49, "Class", "w-100");
                builder.CloseComponent();
                builder.CloseElement();
            }
        }

        /// <summary>
        /// Item template for the category dropdown that mirrors a category card, showing the
        /// product image for an image id other than 0 and the generic icon otherwise.
        /// </summary>
        void RenderCategoryItem(RenderTreeBuilder builder, DropdownItem<int> item)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "category");
            builder.AddAttribute(2, CssScope);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "image");
            builder.AddAttribute(5, CssScope);
            if (item.ImageId != 0)
            {
                builder.OpenComponent<ProductImage>(6);
                builder.AddComponentParameter(7, "ImageId", item.ImageId ?? 0);
                builder.AddComponentParameter(8, "UseDefaultImage", false);
                builder.CloseComponent();
            }
            else
            {
                builder.AddMarkupContent(9, "<i class=\"brilalin-products\" b-evmkhq7m3z></i>");
            }

            builder.CloseElement();
            builder.AddMarkupContent(10, "\r\n                                        ");
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "description");
            builder.AddAttribute(13, CssScope);
            builder.AddContent(14, item.Label);
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Card-layout toolbar: the search box sends each keystroke to OnSearch, and when any space
        /// has a subscription a space dropdown follows, whose items read as name/Id:number, for
        /// example Shop/Id:42.
        /// </summary>
        void RenderSearchToolbar(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-row align-items-center justify-content-between");
            builder.AddAttribute(2, CssScope);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "d-inline");
            builder.AddAttribute(5, CssScope);
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "input-with-trailing-icon");
            builder.AddAttribute(8, CssScope);
            builder.OpenComponent<TextInput<string>>(9);
            builder.AddComponentParameter(10, "Value", _searchValue);
            builder.AddComponentParameter(11, "Placeholder", LocalizationHelper.Localize<Buy>(this, "SearchFor"));
            builder.AddComponentParameter(12, "ValueChanged", EventCallback.Factory.Create<string>(this, OnSearch));
            builder.AddComponentParameter(13, "BindOnInput", true);
            builder.AddComponentParameter(14, "class", "r-14");
            builder.CloseComponent();
            builder.AddMarkupContent(15, "\r\n                        ");
            builder.AddMarkupContent(16, "<span class=\"input-trailing-icon input-trailing-icon-static\" b-evmkhq7m3z><i class=\"fal fa-search\" b-evmkhq7m3z></i></span>");
            builder.CloseElement();
            builder.CloseElement();
            if (_spacesConnectedWithSubscriptions is { Length: > 0 })
            {
                builder.OpenElement(17, "div");
                builder.AddAttribute(18, "class", "space-selector");
                builder.AddAttribute(19, CssScope);
                builder.OpenComponent<Dropdown<int>>(20);
                builder.AddComponentParameter(21, "Items", _spacesConnectedWithSubscriptions
                    .Select(x => new DropdownItem<int>(x.PackageId, $"{x.PackageName}/Id:{x.PackageId}"))
                    .ToArray());
                // OnItemSelected runs the full space change through SelectedUserSpaceChanged,
                // while SelectedKeyChanged only keeps the shown key in _selectedUserSpace.
                builder.AddComponentParameter(22, "OnItemSelected", EventCallback.Factory.Create<DropdownItem<int>>(this, selected => SelectedUserSpaceChanged(selected.Key)));
                builder.AddComponentParameter(23, "Style", ButtonStyle.Light);
                builder.AddComponentParameter(24, "ButtonClass", "border-0");
                builder.AddComponentParameter(25, "SelectedKey", _selectedUserSpace);
                builder.AddComponentParameter(26, "SelectedKeyChanged", EventCallback.Factory.Create<int>(this, value => _selectedUserSpace = value));
                builder.CloseComponent();
                builder.CloseElement();
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Classic toolbar: a Select2 space picker, shown only when a space has a subscription,
        /// whose placeholder offers a new subscription and which calls SelectedUserSpaceChanged,
        /// then a search box with a clear button that calls ClearSearch.
        /// </summary>
        void RenderClassicSearchToolbar(RenderTreeBuilder builder)
        {
            if (_spacesConnectedWithSubscriptions is { Length: > 0 })
            {
                builder.OpenComponent<Select2<Select2Item, int>>(0);
                builder.AddComponentParameter(1, "SelectedValue", _selectedUserSpace);
                builder.AddComponentParameter(2, "Items", _userSpaces);
                builder.AddComponentParameter(3, "PlaceHolder", LocalizationHelper.Localize<Buy>(this, "CreateNewSubscription"));
                builder.AddComponentParameter(4, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, SelectedUserSpaceChanged));
                builder.CloseComponent();
            }

            builder.OpenElement(5, "div");
            builder.AddAttribute(6, "class", "d-inline w-100");
            builder.AddAttribute(7, CssScope);
            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "d-flex flex-row my-2");
            builder.AddAttribute(10, CssScope);
            builder.OpenElement(11, "div");
            builder.AddAttribute(12, "class", "input-group bg-white shadow-inset-2");
            builder.AddAttribute(13, CssScope);
            builder.OpenComponent<TextInput<string>>(14);
            builder.AddComponentParameter(15, "Value", _searchValue);
            builder.AddComponentParameter(16, "Placeholder", LocalizationHelper.Localize<Buy>(this, "SearchFor"));
            builder.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<string>(this, OnSearch));
            builder.AddComponentParameter(18, "BindOnInput", true);
            builder.AddComponentParameter(19, "class", "border-right-0");
            builder.CloseComponent();
            builder.AddMarkupContent(20, "\r\n                        ");
            builder.OpenElement(21, "div");
            builder.AddAttribute(22, "class", "input-group-append");
            builder.AddAttribute(23, CssScope);
            builder.OpenElement(24, "span");
            builder.AddAttribute(25, "class", "input-group-text bg-transparent border-left-0");
            builder.AddAttribute(26, CssScope);
            builder.OpenComponent<LinkButton>(27);
            builder.AddComponentParameter(28, "Class", "mr-2");
            builder.AddComponentParameter(29, "OnClick", EventCallback.Factory.Create(this, ClearSearch));
            builder.AddComponentParameter(30, "IconClass", "fas fa-times");
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Shows a spinner until InitializeHostingPlans has run, then one titled panel per category
        /// group. Each HostingPlans child receives the shared cart object, the parent plan and
        /// OnAddHostingPlanToCart to call after it adds a plan.
        /// </summary>
        void RenderHostingPlans(RenderTreeBuilder builder)
        {
            if (_hostingPlanGroups == null)
            {
                builder.OpenComponent<Spinner>(0);
                builder.CloseComponent();
                return;
            }

            foreach (HostingPlanGroupUi group in _hostingPlanGroups)
            {
                builder.OpenComponent<Panel>(1);
                builder.AddComponentParameter(2, "Title", group.CategoryName);
                builder.AddAttribute(3, "ChildContent", (RenderFragment)(panelBuilder =>
                {
                    panelBuilder.OpenComponent<HostingPlans>(4);
                    panelBuilder.AddComponentParameter(5, "UserId", UserId);
                    panelBuilder.AddComponentParameter(6, "Group", group);
                    panelBuilder.AddComponentParameter(7, "CartData", _cartData);
                    panelBuilder.AddComponentParameter(8, "ParentPlan", _parentHostingPlan);
                    panelBuilder.AddComponentParameter(9, "OnAddHostingPlanToCart", EventCallback.Factory.Create(this, OnAddHostingPlanToCart));
                    panelBuilder.CloseComponent();
                }));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Draws the current page of add-on cards in SortIndex order. The classic layout puts
        /// category buttons before them and a Pager after; in the card layout RenderCategoryCards
        /// draws the categories and no pager appears here.
        /// </summary>
        void RenderAddons(RenderTreeBuilder builder)
        {
            if (ViewMode?.IsVw == false)
            {
                builder.AddContent(0, (RenderFragment)RenderCategoryButtons);
            }

            // Null means add-ons have not been loaded yet; GetAddons always returns an array, so
            // this holds only before the first load.
            if (_addons == null)
            {
                builder.OpenComponent<Spinner>(1);
                builder.CloseComponent();
                return;
            }

            builder.OpenElement(2, "div");
            builder.AddAttribute(3, "class", "products");
            builder.AddAttribute(4, CssScope);
            foreach (AddonInfoUi item in _addons.OrderBy(x => x.SortIndex))
            {
                builder.AddContent(5, (RenderFragment)(cardBuilder => RenderAddonCard(cardBuilder, item)));
            }

            builder.CloseElement();

            if (ViewMode?.IsVw == false)
            {
                builder.OpenComponent<Pager>(6);
                builder.AddComponentParameter(7, "PageSize", PageSize);
                builder.AddComponentParameter(8, "RecordsCount", _recordsCount);
                builder.AddComponentParameter(9, "PageIndex", _pageIndex);
                builder.AddComponentParameter(10, "PageIndexChanged", EventCallback.Factory.Create<int>(this, index => OnPageIndexChanged(index)));
                builder.CloseComponent();
            }
        }

        /// <summary>
        /// Classic category controls: a select over top-level categories plus buttons for
        /// _addonGroups and _addonSubGroups, where a null list draws no buttons. After a category
        /// is chosen _addonGroups is null, which leaves the select and the subcategory buttons.
        /// </summary>
        void RenderCategoryButtons(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "input-group mb-2");
            builder.AddAttribute(2, CssScope);
            if (_selectedAddonCategory != null)
            {
                builder.OpenComponent<SelectInput<int>>(3);
                builder.AddComponentParameter(4, "Value", _selectedAddonCategory.Id);
                builder.AddComponentParameter(5, "Items", _topLevelCategories);
                builder.AddComponentParameter(6, "class", "custom-select");
                builder.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<int>(this, newVal => SelectCategory(newVal)));
                builder.CloseComponent();
            }

            builder.OpenElement(8, "div");
            builder.AddAttribute(9, "class", "input-group-append");
            builder.AddAttribute(10, CssScope);
            if (_addonGroups != null)
            {
                foreach (ProductCategoryUi item in _addonGroups)
                {
                    builder.OpenComponent<Button>(11);
                    builder.AddComponentParameter(12, "Style", ButtonStyle.Outline);
                    builder.AddComponentParameter(13, "OnClick", EventCallback.Factory.Create(this, () => SelectCategory(item.Id)));
                    builder.AddComponentParameter(14, "Class", "btn btn-outline-default waves-effect waves-themed");
                    builder.AddAttribute(15, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.OpenElement(16, "b");
                        buttonBuilder.AddAttribute(17, CssScope);
                        buttonBuilder.AddContent(18, item.Name);
                        buttonBuilder.CloseElement();
                    }));
                    builder.CloseComponent();
                }
            }

            if (_addonSubGroups != null)
            {
                foreach (ProductCategoryUi item in _addonSubGroups)
                {
                    builder.OpenComponent<Button>(19);
                    builder.AddComponentParameter(20, "Style", ButtonStyle.Outline);
                    builder.AddComponentParameter(21, "OnClick", EventCallback.Factory.Create(this, () => SelectSubCategory(item.Id)));
                    builder.AddComponentParameter(22, "Class", "btn btn-outline-default waves-effect waves-themed");
                    builder.AddAttribute(23, "ChildContent", (RenderFragment)(buttonBuilder =>
                    {
                        buttonBuilder.OpenElement(24, "b");
                        buttonBuilder.AddAttribute(25, CssScope);
                        buttonBuilder.AddContent(26, item.Name);
                        buttonBuilder.CloseElement();
                    }));
                    builder.CloseComponent();
                }
            }

            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Draws one add-on card: image, popular badge and cart mark, name, the selected price, a
        /// price dropdown when there is more than one price, the add button, and tabs for features
        /// and details.
        /// </summary>
        void RenderAddonCard(RenderTreeBuilder builder, AddonInfoUi item)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "product-card");
            builder.AddAttribute(2, CssScope);
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "header");
            builder.AddAttribute(5, CssScope);
            builder.OpenElement(6, "div");
            builder.AddAttribute(7, "class", "icons");
            builder.AddAttribute(8, CssScope);
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "product-image");
            builder.AddAttribute(11, CssScope);
            builder.OpenComponent<ProductImage>(12);
            builder.AddComponentParameter(13, "ImageId", item.ImageId);
            builder.AddComponentParameter(14, "UseDefaultImage", true);
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(15, "\r\n                                    ");
            builder.OpenElement(16, "div");
            builder.AddAttribute(17, "class", "product-labels");
            builder.AddAttribute(18, CssScope);
            if (item.Popular)
            {
                builder.OpenElement(19, "div");
                builder.AddAttribute(20, "class", "badge badge-green rounded-pill h-33");
                builder.AddAttribute(21, CssScope);
                builder.AddContent(22, LocalizationHelper.Localize<Buy>(this, "Popular"));
                builder.CloseElement();
            }

            if (item.IsInCart)
            {
                builder.AddMarkupContent(23, "<i class=\"fal fa-shopping-cart fa-2x ml-2\" b-evmkhq7m3z></i>");
            }

            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(24, "\r\n                                ");
            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "product-name");
            builder.AddAttribute(27, CssScope);
            builder.AddContent(28, item.Name);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(29, "\r\n                            ");

            builder.OpenElement(30, "div");
            builder.AddAttribute(31, "class", "price-section");
            builder.AddAttribute(32, CssScope);
            // The shown price follows SelectedPriceId; when no price matches, the amount is empty
            // and only the slash remains.
            ProductPriceEditModel selectedPrice = item.Prices.FirstOrDefault(x => x.PriceId == item.SelectedPriceId);
            builder.OpenElement(33, "div");
            builder.AddAttribute(34, "class", "price");
            builder.AddAttribute(35, CssScope);
            builder.AddContent(36, selectedPrice != null ? selectedPrice.Price.ToUsdString() : string.Empty);
            builder.CloseElement();
            builder.AddMarkupContent(37, "\r\n                                    ");
            builder.OpenElement(38, "div");
            builder.AddAttribute(39, "class", "price-name");
            builder.AddAttribute(40, CssScope);
            builder.AddContent(41, "/");
            builder.AddContent(42, selectedPrice?.Name);
            builder.CloseElement();
            builder.CloseElement();
            builder.AddMarkupContent(43, "\r\n                            ");

            builder.OpenElement(44, "div");
            builder.AddAttribute(45, "class", "product-card-buttons");
            builder.AddAttribute(46, CssScope);
            if (item.Prices.Length > 1)
            {
                builder.OpenComponent<Dropdown<int>>(47);
                builder.AddComponentParameter(48, "Items", item.Prices
                    .Select(p => new DropdownItem<int>(p.PriceId, p.Price.ToUsdString() + "/" + p.Name))
                    .ToArray());
                builder.AddComponentParameter(49, "Style", ButtonStyle.Light);
                builder.AddComponentParameter(50, "Class", "w-100 price-selector");
                builder.AddComponentParameter(51, "SelectedKey", item.SelectedPriceId);
                // A price choice is written straight into the card's AddonInfoUi, which
                // AddAddonToCart reads; it is lost when GetAddons rebuilds the cards, because new
                // cards start on the first price.
                builder.AddComponentParameter(52, "SelectedKeyChanged", EventCallback.Factory.Create<int>(this, value => item.SelectedPriceId = value));
                builder.CloseComponent();
            }

            builder.OpenComponent<Button>(53);
            builder.AddComponentParameter(54, "Style", ButtonStyle.Primary);
            // Enabled is false for products already in the cart and when there is no cart, so the
            // button is disabled in both cases.
            builder.AddComponentParameter(55, "Disabled", !item.Enabled);
            builder.AddComponentParameter(56, "OnClick", EventCallback.Factory.Create(this, () => AddAddonToCart(item)));
            // The width class depends on whether the price dropdown shares the row with the
            // button.
            builder.AddComponentParameter(57, "Class", "add-to-cart " + (item.Prices.Length > 1 ? "text-nowrap" : "w-100"));
            builder.AddAttribute(58, "ChildContent", (RenderFragment)(buttonBuilder => buttonBuilder.AddContent(59, LocalizationHelper.Localize<Buy>(this, "Add"))));
            builder.CloseComponent();
            builder.CloseElement();
            builder.AddMarkupContent(60, "\r\n                            ");

            builder.OpenElement(61, "div");
            builder.AddAttribute(62, "class", "tabs overflow-hidden flex-1 d-flex flex-column");
            builder.AddAttribute(63, CssScope);
            builder.OpenComponent<Tabs<AddonTabs>>(64);
            // Tabs render lazily, with Features selected first.
            builder.AddComponentParameter(65, "RenderMode", TabsRenderMode.Lazy);
            builder.AddComponentParameter(66, "SelectedTabId", AddonTabs.Features);
            builder.AddComponentParameter(67, "ContentClass", "m-3 flex-1 overflow-auto");
            builder.AddComponentParameter(68, "Class", "nav-tabs nav-tabs-clean");
            builder.AddAttribute(69, "Items", (RenderFragment)RenderAddonTabHeaders);
            builder.AddAttribute(70, "Content", (RenderFragment)(panelsBuilder => RenderAddonTabPanels(panelsBuilder, item)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }

        /// <summary>
        /// Headers for the two tabs; their Id values must match the TabPanel ids in
        /// RenderAddonTabPanels.
        /// </summary>
        void RenderAddonTabHeaders(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Tab<AddonTabs>>(0);
            builder.AddComponentParameter(1, "Id", AddonTabs.Features);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(tabBuilder => tabBuilder.AddContent(3, LocalizationHelper.Localize<AddonTabs>(AddonTabs.Features))));
            builder.CloseComponent();
            builder.AddMarkupContent(4, "\r\n                                        ");
            builder.OpenComponent<Tab<AddonTabs>>(5);
            builder.AddComponentParameter(6, "Id", AddonTabs.Details);
            builder.AddAttribute(7, "ChildContent", (RenderFragment)(tabBuilder => tabBuilder.AddContent(8, LocalizationHelper.Localize<AddonTabs>(AddonTabs.Details))));
            builder.CloseComponent();
        }

        /// <summary>
        /// Panel bodies for the two tabs: features show ProductInfo and details show Description.
        /// Both are rendered as raw markup after the sanitizing done in GetAddons, and an empty
        /// value leaves its panel empty.
        /// </summary>
        void RenderAddonTabPanels(RenderTreeBuilder builder, AddonInfoUi item)
        {
            builder.OpenComponent<TabPanel<AddonTabs>>(0);
            builder.AddComponentParameter(1, "Id", AddonTabs.Features);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(panelBuilder =>
            {
                if (!string.IsNullOrEmpty(item.ProductInfo))
                {
                    panelBuilder.OpenElement(3, "div");
                    panelBuilder.AddAttribute(4, "class", "product-info");
                    panelBuilder.AddAttribute(5, CssScope);
                    panelBuilder.AddContent(6, (MarkupString)item.ProductInfo);
                    panelBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();
            builder.AddMarkupContent(7, "\r\n                                        ");
            builder.OpenComponent<TabPanel<AddonTabs>>(8);
            builder.AddComponentParameter(9, "Id", AddonTabs.Details);
            builder.AddAttribute(10, "ChildContent", (RenderFragment)(panelBuilder =>
            {
                if (!string.IsNullOrEmpty(item.Description))
                {
                    panelBuilder.OpenElement(11, "div");
                    panelBuilder.AddAttribute(12, "class", "product-info");
                    panelBuilder.AddAttribute(13, CssScope);
                    panelBuilder.AddContent(14, (MarkupString)item.Description);
                    panelBuilder.CloseElement();
                }
            }));
            builder.CloseComponent();
        }
    }
}
