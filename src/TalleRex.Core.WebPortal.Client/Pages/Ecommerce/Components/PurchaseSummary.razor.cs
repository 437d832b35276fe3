/*
 * Builds the price summary for a pending subscription purchase, or for an add-on quantity change,
 * from a cart kept in browser local storage. OnParametersSetAsync reads that cart, loads the
 * parent subscription, hosting plan, payment profiles and user details, and copies the cart onto
 * Model. It then calls RefreshPrices, which asks the ecommerce controller for recurring and
 * one-time amounts and passes the surcharge to BindCartItems. BindCartItems rebuilds the table
 * rows and reloads the table if it is rendered. Changing the billing date writes the new date to
 * Model and runs the price refresh again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;

public partial class PurchaseSummary
{
    /// <summary>
    /// Falls back to an empty cart when storage holds none, so it is not null once a Model has been
    /// processed.
    /// </summary>
    private CartDataUi _cartData;
    /// <summary>
    /// True only when Context equals "Qty"; it selects both the storage key and the pricing path.
    /// </summary>
    private bool _isChangingQuantity;
    private PurchaseItemModel[] _purchaseItems;
    private SubscriptionUi _parentSubscription;
    /// <summary>
    /// Date shown on the plan row and on add-on rows that have no minimum billing date of their
    /// own.
    /// </summary>
    private DateTime _nextBillingAt;
    /// <summary>
    /// Tax rates are stored as multipliers of the form 1 + tax / amount, so 1 means no tax.
    /// </summary>
    private PurchasePaymentInfoModel _paymentInfo;
    private ProductEditModel _parentHostingPlan;
    /// <summary>
    /// May start with an entry whose id is 0 that stands for the credit account.
    /// </summary>
    private DropdownItem<int?>[] _paymentProfiles;
    private bool _isSettingBillingDateEnabled;
    private bool _isLoading;
    private string _email;

    [Parameter] public string Context { get; set; }

    [Parameter] public NewSubscriptionUi Model { get; set; }

    [Inject] public NavigationManager NavigationManager { get; set; }

    [Inject] protected IJSRuntime Js { get; set; }

    [Inject] protected IEcommerceController EcommerceController { get; set; }

    [Inject] protected IEcommercePoliciesController EcommercePoliciesController { get; set; }

    [Inject] public ILocalStorageService LocalStorage { get; set; }

    [Inject] protected IUsersController UsersController { get; set; }

    [Inject] protected AuthStateProvider AuthStateProvider { get; set; }

    [Inject] private IHomeController HomeController { get; set; }

    /// <summary>
    /// Null until the table is rendered, which is why BindCartItems checks it before reloading.
    /// </summary>
    private SimpleTable<PurchaseItemModel> _table;

    protected override async Task OnParametersSetAsync()
    {
        await base.OnInitializedAsync();

        if (Model is not null)
        {
            _isLoading = true;
            _isChangingQuantity = Context?.Equals("Qty", StringComparison.InvariantCulture) ?? false;
            // The key is built from the user id and the quantity flag, so the two modes read
            // separate carts.
            _cartData = await LocalStorage.GetItemAsync<CartDataUi>(EcommerceHelper.CartDataKey(Model.UserId, _isChangingQuantity)) ?? new CartDataUi();

            // A parent id of 0 or below means the cart has no parent subscription to extend.
            _parentSubscription = _cartData.ParentSubscriptionId > 0
              ? await EcommerceController.GetEcSubscription(Model.UserId, _cartData.ParentSubscriptionId)
              : null;

            // An existing subscription's date wins; otherwise the earliest Azure billing date, or
            // today, is rolled forward month by month.
            _nextBillingAt = _parentSubscription?.NextBillingAt
              ?? CalculateNextBillingDate(_cartData.MinAzureBillingDate ?? DateTime.Today);

            var x = _parentSubscription is not null
              ? await EcommerceController.GetProductPrice(_parentSubscription.PriceId)
              : null;

            // The plan comes from the parent subscription's price, else from the first hosting
            // plan key in the cart, else none.
            _parentHostingPlan = x is not null
              ? await EcommerceController.GetEcProduct(x.PlanId)
              : _cartData.HostingPlans.Count > 0
                ? await EcommerceController.GetEcProduct(_cartData.HostingPlans.Keys.First())
                : null;

            // Both tax rates start at 1 until RefreshPrices computes real rates.
            _paymentInfo = new PurchasePaymentInfoModel();
            _paymentInfo.SurchargeTaxRate = 1;
            _paymentInfo.NewPriceTaxRate = 1;
            await InitializePaymentProfiles();
            var user = await UsersController.GetUserInfo(Model.UserId);
            var editModel = await HomeController.GetEffectiveUserEditDetails();
            AuthUser currentUser = await AuthStateProvider.GetCurrentUser();
            // Attaching existing space needs an administrator role or ownership of the user, and
            // is never allowed in quantity mode; when refused, PackageId and every
            // ExistingPackageAddonId are sent as 0.
            var allowAttachSpace = (editModel.RoleId.Equals(UserRoleUi.Administrator) || user.OwnerId == currentUser.UserId) && !_isChangingQuantity;
            // Editing the start date needs the Create flag on this permission, and is offered only
            // for carts without a parent subscription.
            _isSettingBillingDateEnabled = AuthHelper.GetPermission(currentUser, PeerPerm.EcommerceTxtStartBillingAt).HasFlag(RoleAccessTypeUi.Create) && _cartData.ParentSubscriptionId == 0;
            _email = Model.Address?.Email ?? user.Email;
            Model.PlanId = _parentHostingPlan?.PlanId ?? 0;
            Model.PriceId = _cartData.HostingPlanPriceId;
            // Takes the override of the first hosting plan entry, or the default when the cart has
            // no plan.
            Model.OverriddenPrice = _cartData.HostingPlans.Select(o => o.Value.OverridenPrice).FirstOrDefault();
            Model.SubscriptionId = _cartData.ParentSubscriptionId;

            // Without a parent subscription, Model keeps whatever payment profile it already had.
            if (_cartData.ParentSubscriptionId != 0)
            {
                Model.PaymentProfileId = _parentSubscription?.PaymentProfileId ?? 0;
            }

            Model.NextBillingDateAt = _cartData.MinAzureBillingDate ?? DateTime.Today;
            Model.PackageId = allowAttachSpace ? _cartData.PackageId : 0;
            Model.Addons = _cartData.Addons.Select(x => new PurchaseProductInfoUi
            {
                PlanId = x.Key,
                Qty = x.Value.Qty,
                ExistingPackageAddonId = allowAttachSpace ? x.Value.ExistingPackageId : 0,
                Domains = x.Value.Domains,
                PriceId = x.Value.PriceId ?? 0,
                OverridenPrice = x.Value.OverridenPrice,
                MinBillingAt = x.Value.MinBillingAt
            }).ToArray();

            // Must run after the Model assignments above, because the new-purchase path prices
            // Model.ToPriceRequest().
            await RefreshPrices();
            _isLoading = false;
        }
    }

    private async Task InitializePaymentProfiles()
    {
        var profiles = await EcommerceController.GetCustomerPaymentProfiles(Model?.UserId ?? 0);
        var paymentProfiles = profiles.Select(o => new DropdownItem<int?>(o.Id, o.Name ?? string.Empty)).ToList();
        var creditPolicy = await EcommercePoliciesController.GetCreditLimitPolicySettings(Model?.UserId ?? 0);
        // The credit account goes first with id 0, ahead of the real profiles.
        if (creditPolicy.Enabled)
        {
            paymentProfiles.Insert(0, new DropdownItem<int?>(0, LocalizationHelper.Localize<PurchaseSummary>(this, "CreditAccount")));
        }

        _paymentProfiles = paymentProfiles.ToArray();
    }

    /// <summary>
    /// Quantity mode prices only the first add-on against the parent subscription's matching
    /// add-on; otherwise the controller prices the whole Model and fills value, tax and total for
    /// both amounts.
    /// </summary>
    private async Task RefreshPrices()
    {
        if (_cartData is not null && Model?.Addons is not null)
        {
            if (_isChangingQuantity)
            {
                if (Model.Addons.Any())
                {
                    var addon = Model.Addons[0];
                    var parentSubscriptionAddons = await EcommerceController.GetEcSubscriptionAddons(Model.UserId, _cartData.ParentSubscriptionId);
                    // When the parent subscription has no add-on with this price id, nothing is
                    // updated and the rows are not rebuilt.
                    var parentAddon = Array.Find(parentSubscriptionAddons, x => x.PriceId == addon.PriceId);
                    if (parentAddon is not null)
                    {
                        var price = await EcommerceController.GetProductPrice(addon.PriceId);
                        // Only the value is set here; recurring tax and totals stay as they were.
                        _paymentInfo.RecurringPaymentValue = EcommerceHelper.GetPrice(price, addon.Qty, addon.OverridenPrice
                                                           , await EcommerceController.GetPackageAddonPrivateDomainsQuantity(parentAddon.PackageAddonId ?? 0));
                        _paymentInfo.OneTimePaymentValue = addon.PriceId != 0 ? await EcommerceController.GetSubscriptionSurcharge(parentAddon, addon.Qty) : 0;

                        // Wraps the one-time amount so that BindCartItems can read it from
                        // surcharge.Amount.
                        TaxJarOrderPriceUi surcharge = new() { Amount = _paymentInfo.OneTimePaymentValue };
                        await BindCartItems(surcharge);
                    }
                }
            }
            else
            {
                var subscriptionPrice = await EcommerceController.GetNewSubscriptionPrice(Model.ToPriceRequest());
                _paymentInfo.RecurringPaymentValue = subscriptionPrice.Amount;
                _paymentInfo.RecurringPaymentTax = subscriptionPrice.TaxAmount;
                _paymentInfo.RecurringPaymentTotal = subscriptionPrice.Amount + subscriptionPrice.TaxAmount;

                var surcharge = await EcommerceController.GetNewSubscriptionSurcharge(Model.ToPriceRequest());
                // With no surcharge on an existing subscription, billing moves to the earliest
                // add-on start, else the parent's next billing date, else today; the requests
                // above were already built from the earlier date.
                if (surcharge.TotalAmount == 0 && _cartData.ParentSubscriptionId > 0)
                {
                    Model.NextBillingDateAt = EarliestBillingStart() ?? _parentSubscription?.NextBillingAt ?? DateTime.Today;
                }

                _paymentInfo.OneTimePaymentValue = surcharge.Amount;
                _paymentInfo.OneTimePaymentTax = surcharge.TaxAmount;
                _paymentInfo.OneTimePaymentTotal = surcharge.Amount + surcharge.TaxAmount;
                // For example, amount 100 with tax 8 gives 1.08; a zero amount keeps 1 instead of
                // dividing by zero.
                _paymentInfo.SurchargeTaxRate = surcharge.Amount > 0 ? surcharge.TaxAmount / surcharge.Amount + 1 : 1;
                _paymentInfo.NewPriceTaxRate = subscriptionPrice.Amount > 0 ? subscriptionPrice.TaxAmount / subscriptionPrice.Amount + 1 : 1;
                _paymentInfo.TaxAmount = surcharge.TaxAmount + subscriptionPrice.TaxAmount;
                await BindCartItems(surcharge);
            }
        }
    }

    private async Task BindCartItems(TaxJarOrderPriceUi surcharge)
    {
        if (_cartData is null)
        {
            return;
        }

        // The plan price and its name are fetched only when the cart holds a hosting plan price id.
        var planPrice = _cartData.HostingPlanPriceId > 0
          ? await EcommerceController.GetProductPrice(_cartData.HostingPlanPriceId)
          : null;
        var term = planPrice?.Name;

        var purchaseItems = new List<PurchaseItemModel>();
        // The plan row appears only for a new subscription whose plan was resolved.
        if (_cartData.ParentSubscriptionId <= 0 && _parentHostingPlan is not null)
        {
            // The plan is priced for quantity 1 with no private domains.
            var planPriceAmount = planPrice is not null
              ? EcommerceHelper.GetPrice(planPrice, 1, _cartData.HostingPlans.Select(o => o.Value.OverridenPrice).FirstOrDefault(), 0)
              : 0;

            purchaseItems.Add(new PurchaseItemModel
            {
                PlanId = _parentHostingPlan.PlanId,
                NextBillingAt = _nextBillingAt,
                Name = _parentHostingPlan.Name,
                TermValue = term,
                CurCh = surcharge.OrderItems?.Where(p => p.Id == _parentHostingPlan.PlanId.ToString()).Sum(x => x.UnitPrice) ?? 0,
                Quantity = 1,
                Price = planPriceAmount,
                Subtotal = planPriceAmount,
            });
        }

        foreach (var addon in _cartData.Addons)
        {
            // Quantity mode resolves the product through GetEcProductWitArchivedPrices instead of
            // GetEcProduct.
            var product = _isChangingQuantity
              ? await EcommerceController.GetEcProductWitArchivedPrices(addon.Key)
              : await EcommerceController.GetEcProduct(addon.Key);

            if (product is not null)
            {
                // A product with no price matching the cart's price id, or with no prices at all,
                // gives a price of 0.
                var productPrice = product.Prices?.FirstOrDefault(o => o.PriceId == addon.Value.PriceId);
                var priceAmount = productPrice is not null
                  ? EcommerceHelper.GetPrice(productPrice, addon.Value.Qty, addon.Value.OverridenPrice, addon.Value.Domains?.Count(o2 => o2.IsPrivate) ?? 0)
                  : 0;

                // Domain add-ons append their names, for example "Domains (a.com, b.com)"; Price
                // is the per-unit share, so a subtotal of 30 for quantity 3 shows 10.
                purchaseItems.Add(new PurchaseItemModel
                {
                    PlanId = product.PlanId,
                    NextBillingAt = addon.Value.MinBillingAt?.Date ?? _nextBillingAt,
                    Name =
                        $"{product.Name}{(addon.Value.IsDomain ? $" ({string.Join(", ", addon.Value.Domains?.Select(o2 => o2.Name) ?? [])})" : string.Empty)}",
                    TermValue = product.Prices?.FirstOrDefault(o => o.PriceId == addon.Value.PriceId)?.Name,
                    CurCh = _isChangingQuantity
                      ? surcharge.Amount
                      : surcharge.OrderItems?.Where(p => p.Id == product.PlanId.ToString()).Sum(x => x.UnitPrice * x.Quantity) ?? 0,
                    Quantity = addon.Value.Qty,
                    Price = priceAmount / addon.Value.Qty,
                    Subtotal = priceAmount,
                });
            }
        }

        _purchaseItems = purchaseItems.ToArray();
        if (_table is not null)
        {
            await _table.Reload(true);
        }
    }

    /// <summary>
    /// Returns null when no add-on has a minimum billing date; otherwise the smallest date, with
    /// undated add-ons counting as the subscription start.
    /// </summary>
    private DateTime? EarliestBillingStart()
    {
        if (_cartData?.Addons is null || !_cartData.Addons.Any(o => o.Value.MinBillingAt is not null))
        {
            return null;
        }

        var subscriptionStart = _parentSubscription?.NextBillingAt ?? _nextBillingAt;
        return _cartData.Addons.Select(o => o.Value.MinBillingAt?.Date ?? subscriptionStart)
          .DefaultIfEmpty(subscriptionStart).Min();
    }

    /// <summary>
    /// Dates up to today roll forward a month at a time until they pass today, and future dates
    /// return unchanged; a start on the 10th two months back, with today the 15th, steps three
    /// times and lands on the 10th of next month. AddMonths clamps to shorter months, so a start on
    /// the 31st can drift to an earlier day.
    /// </summary>
    private static DateTime CalculateNextBillingDate(DateTime startBillingAt)
    {
        DateTime next = startBillingAt;
        if (startBillingAt <= DateTime.Today)
        {
            while (next <= DateTime.Today)
            {
                next = next.AddMonths(1);
            }
        }

        return next;
    }

    /// <summary>
    /// Clearing the picker sets today; a parent subscription's date still overrides the picked date
    /// for the displayed rows.
    /// </summary>
    private async Task OnBillingDateChanged(DateTime? newVal)
    {
        if (Model == null)
        {
            return;
        }

        Model.NextBillingDateAt = newVal ?? DateTime.Today;
        _nextBillingAt = _parentSubscription?.NextBillingAt ?? CalculateNextBillingDate(Model.NextBillingDateAt);
        await RefreshPrices();
    }
}
