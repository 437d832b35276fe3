/*
 * Shows a checkout summary for a user's cart and fills the bound Model with what is about to be
 * bought. OnParametersSetAsync loads the cart from local storage and resolves any parent
 * subscription and hosting plan. It copies cart data into Model, then calls RefreshPrices, which
 * asks the controllers for recurring and one-time amounts and then calls BindCartItems to build
 * the table rows. There are two modes: a new purchase or extension, and a quantity change on an
 * existing add-on (Context "Qty"). Changing the billing date runs RefreshPrices again, and the
 * results are shared with the PurchaseOverview child through _paymentInfo.
 */
using System.Linq.Expressions;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions.Components;

public class PurchaseSummaryVw : ComponentBase
{
    /// <summary>
    /// Added as a bare attribute to every element this component renders, including the
    /// hand-written markup cells, so that scoped style rules match them.
    /// </summary>
    private const string ScopeId = "b-60hxf2qyyq";

    /// <summary>
    /// Only the exact, case-sensitive value "Qty" turns on quantity-change mode; null or any other
    /// value means a new purchase.
    /// </summary>
    [Parameter]
    public string Context { get; set; }

    /// <summary>
    /// Mutated in place by this component; while it is null nothing is loaded and only the spinner
    /// renders.
    /// </summary>
    [Parameter]
    public NewSubscriptionUi Model { get; set; }

    [Parameter]
    public EventCallback Purchase { get; set; }

    [Parameter]
    public string CancelNavigateUrl { get; set; }

    [Parameter]
    public bool IsUpdating { get; set; }

    [Inject]
    public NavigationManager NavigationManager { get; set; }

    [Inject]
    protected IJSRuntime Js { get; set; }

    [Inject]
    protected IEcommerceController EcommerceController { get; set; }

    [Inject]
    protected IEcommercePoliciesController EcommercePoliciesController { get; set; }

    [Inject]
    public ILocalStorageService LocalStorage { get; set; }

    [Inject]
    protected IUsersController UsersController { get; set; }

    [Inject]
    protected Client.Services.AuthStateProvider AuthStateProvider { get; set; }

    [Inject]
    private IHomeController HomeController { get; set; }

    /// <summary>
    /// Never null once parameters were set with a Model, because a missing storage entry becomes an
    /// empty cart.
    /// </summary>
    private CartDataUi _cartData;
    private bool _isChangingQuantity;
    private PurchaseItemModel[] _purchaseItems;
    private SubscriptionUi _parentSubscription;
    /// <summary>
    /// Default next-billing date for rows whose add-on has no MinBillingAt of its own.
    /// </summary>
    private DateTime _nextBillingAt;
    /// <summary>
    /// Recreated on each parameter set and passed by reference to PurchaseOverview, so
    /// RefreshPrices' later writes reach the child on the next render.
    /// </summary>
    private PurchasePaymentInfoModel _paymentInfo;
    private ProductEditModel _parentHostingPlan;
    private string _email;
    private bool _isSettingBillingDateEnabled;
    /// <summary>
    /// Only filled when the payment profile picker is visible; otherwise it keeps its earlier value
    /// or stays null.
    /// </summary>
    private DropdownItem<int?>[] _paymentProfiles;
    private bool _isPaymentProfileVisible;

    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        if (Model is null)
        {
            return;
        }

        _isChangingQuantity = Context?.Equals("Qty", StringComparison.InvariantCulture) ?? false;

        // The storage key depends on both the user and the mode, so a quantity-change cart is read
        // separately from a new-purchase cart.
        _cartData = await LocalStorage.GetItemAsync<CartDataUi>(EcommerceHelper.CartDataKey(Model.UserId, _isChangingQuantity)) ?? new CartDataUi();
        
        // A positive ParentSubscriptionId means the cart adds to an existing subscription; the
        // else branch clears a parent left over from earlier parameters.
        if (_cartData.ParentSubscriptionId > 0)
        {
            _parentSubscription = await EcommerceController.GetEcSubscription(Model.UserId, _cartData.ParentSubscriptionId);
        }
        else
        {
            _parentSubscription = null;
        }

        // An existing subscription keeps its own next billing date; otherwise the cart's minimum
        // date, or today, is rolled forward by CalculateNextBillingDate.
        _nextBillingAt = _parentSubscription?.NextBillingAt
            ?? CalculateNextBillingDate(_cartData.MinAzureBillingDate ?? DateTime.Today);

        var hostingPlanPrice = _parentSubscription is not null
            ? await EcommerceController.GetProductPrice(_parentSubscription.PriceId)
            : null;

        // The plan comes from the parent subscription's price if there is one, else from the first
        // key of the cart's hosting plans; with neither it is null and BindCartItems adds no
        // hosting row.
        _parentHostingPlan = hostingPlanPrice is not null
            ? await EcommerceController.GetEcProduct(hostingPlanPrice.PlanId)
            : _cartData.HostingPlans.Count > 0
                ? await EcommerceController.GetEcProduct(_cartData.HostingPlans.Keys.First())
                : null;

        // Tax rates start at 1 so amounts render untaxed until RefreshPrices derives real
        // multipliers.
        _paymentInfo = new PurchasePaymentInfoModel
        {
            SurchargeTaxRate = decimal.One,
            NewPriceTaxRate = decimal.One
        };

        var owner = await UsersController.GetUserInfo(Model.UserId);

        var peer = await HomeController.GetEffectiveUserEditDetails();
        var authUser = await AuthStateProvider.GetCurrentUser();

        // Parsed as (admin || owner match) ? !_isChangingQuantity : false, so attaching to
        // existing space needs one of those two checks and also the new-purchase mode.
        var allowAttachSpace = peer.RoleId.Equals(UserRoleUi.Administrator)
            || owner.OwnerId == authUser.UserId
                ? !_isChangingQuantity
                : false;

        // The billing start date is editable only with the allow flag on this permission and only
        // for a brand-new subscription.
        _isSettingBillingDateEnabled = AuthHelper.GetPermission(authUser, PeerPerm.EcommerceTxtStartBillingAt).HasFlag(RoleAccessTypeUi.Allow)
            && _cartData.ParentSubscriptionId == 0;

        _email = Model.Address?.Email ?? owner.Email;
        // The picker is offered only for new subscriptions outside quantity mode; otherwise Model
        // reuses the parent's profile, or 0 without a parent.
        _isPaymentProfileVisible = _cartData.ParentSubscriptionId == 0 && !_isChangingQuantity;

        if (_isPaymentProfileVisible)
        {
            await InitializePaymentProfiles();
        }
        else
        {
            Model.PaymentProfileId = _parentSubscription?.PaymentProfileId ?? 0;
        }

        // Model must be fully filled before RefreshPrices, since both price requests are built
        // from Model.ToPriceRequest().
        Model.PlanId = _parentHostingPlan?.PlanId ?? 0;
        Model.PriceId = _cartData.HostingPlanPriceId;
        // Takes the first hosting plan's override, or the default when the cart has no hosting
        // plans.
        Model.OverriddenPrice = _cartData.HostingPlans.Select(o => o.Value.OverridenPrice).FirstOrDefault();
        Model.SubscriptionId = _cartData.ParentSubscriptionId;
        Model.NextBillingDateAt = _cartData.MinAzureBillingDate ?? DateTime.Today;
        // When attaching is not allowed, PackageId and every ExistingPackageAddonId are forced to
        // 0.
        Model.PackageId = allowAttachSpace ? _cartData.PackageId : 0;
        // Add-ons are keyed by plan id in the cart; a missing PriceId becomes 0.
        Model.Addons = _cartData.Addons.Select(x => new PurchaseProductInfoUi()
        {
            PlanId = x.Key,
            Qty = x.Value.Qty,
            ExistingPackageAddonId = allowAttachSpace ? x.Value.ExistingPackageId : 0,
            Domains = x.Value.Domains,
            PriceId = x.Value.PriceId.GetValueOrDefault(),
            OverridenPrice = x.Value.OverridenPrice,
            MinBillingAt = x.Value.MinBillingAt,
        }).ToArray();

        await RefreshPrices();
    }

    private async Task InitializePaymentProfiles()
    {
        // A null Model queries user 0.
        var data = await EcommerceController.GetCustomerPaymentProfiles(Model?.UserId ?? 0);
        var paymentProfiles = data.Select(o => new DropdownItem<int?>(o.Id, o.Name ?? string.Empty)).ToList();

        var creditPolicy = await EcommercePoliciesController.GetCreditLimitPolicySettings(Model?.UserId ?? 0);

        // When the user's credit limit policy is enabled, a credit-account entry with id 0 is put
        // first in the list.
        if (creditPolicy.Enabled)
        {
            paymentProfiles.Insert(0, new DropdownItem<int?>(0, LocalizationHelper.Localize<PurchaseSummaryVw>(this, "CreditAccount")));
        }

        _paymentProfiles = [.. paymentProfiles];
    }

    private void OnPaymentProfileChanged(int? newValue)
    {
        if (Model is not null)
        {
            Model.PaymentProfileId = newValue;
        }
    }

    /// <summary>
    /// Fills _paymentInfo and then rebuilds _purchaseItems; it returns early without touching them
    /// if the cart or the add-on array is missing.
    /// </summary>
    private async Task RefreshPrices()
    {
        if (_cartData is null || Model?.Addons is null)
        {
            return;
        }

        // Quantity mode prices only the first add-on, matched to the existing subscription's
        // add-ons by PriceId. With no match, _paymentInfo and _purchaseItems are left as they
        // were, so on first load the spinner keeps showing.
        if (_isChangingQuantity)
        {
            if (Model.Addons.Any())
            {
                var addon = Model.Addons[0];
                var peerSubscriptionAllAddons = await EcommerceController.GetEcSubscriptionAddons(Model.UserId, _cartData.ParentSubscriptionId);
                var peerSubscriptionAddon = Array.Find(peerSubscriptionAllAddons, x => x.PriceId == addon.PriceId);

                if (peerSubscriptionAddon is not null)
                {
                    var price = await EcommerceController.GetProductPrice(addon.PriceId);

                    // The recurring amount uses the new quantity, the override and the
                    // private-domain count of the existing package add-on, or package add-on 0
                    // when it has none.
                    _paymentInfo.RecurringPaymentValue = EcommerceHelper.GetPrice(
                        price, addon.Qty, addon.OverridenPrice, await EcommerceController.GetPackageAddonPrivateDomainsQuantity(peerSubscriptionAddon.PackageAddonId ?? 0));

                    // A PriceId of 0 skips the surcharge call and charges nothing today.
                    var addonsAmount = addon.PriceId == 0 ? decimal.Zero : await EcommerceController.GetSubscriptionSurcharge(peerSubscriptionAddon, addon.Qty);

                    _paymentInfo.OneTimePaymentValue = addonsAmount;

                    // Wrapping the surcharge lets BindCartItems show the same Amount as today's
                    // charge on each add-on row in quantity mode.
                    var earlierPriceInfo = new TaxJarOrderPriceUi { Amount = addonsAmount };

                    await BindCartItems(earlierPriceInfo);
                }
            }

            return;
        }

        // New-purchase path: the recurring price and the one-time surcharge are both requested for
        // the same Model snapshot.
        var initialPrice = await EcommerceController.GetNewSubscriptionPrice(Model.ToPriceRequest());

        _paymentInfo.RecurringPaymentValue = initialPrice.Amount;
        _paymentInfo.RecurringPaymentTax = initialPrice.TaxAmount;
        _paymentInfo.RecurringPaymentTotal = initialPrice.Amount + initialPrice.TaxAmount;

        var priceInfo = await EcommerceController.GetNewSubscriptionSurcharge(Model.ToPriceRequest());

        // When adding to an existing subscription costs nothing today, billing starts at the
        // earliest add-on date, else the parent's next billing, else today.
        if (priceInfo.TotalAmount == decimal.Zero && _cartData.ParentSubscriptionId > 0)
        {
            Model.NextBillingDateAt = EarliestBillingStart() ?? _parentSubscription?.NextBillingAt ?? DateTime.Today;
        }

        _paymentInfo.OneTimePaymentValue = priceInfo.Amount;
        _paymentInfo.OneTimePaymentTax = priceInfo.TaxAmount;
        _paymentInfo.OneTimePaymentTotal = priceInfo.Amount + priceInfo.TaxAmount;
        // Stored as a multiplier: an amount of 100 with tax 8 gives 8/100 + 1 = 1.08. A zero
        // amount keeps 1, which avoids dividing by zero.
        _paymentInfo.SurchargeTaxRate = priceInfo.Amount > decimal.Zero ? priceInfo.TaxAmount / priceInfo.Amount + decimal.One : decimal.One;
        _paymentInfo.NewPriceTaxRate = initialPrice.Amount > decimal.Zero ? initialPrice.TaxAmount / initialPrice.Amount + decimal.One : decimal.One;
        _paymentInfo.TaxAmount = priceInfo.TaxAmount + initialPrice.TaxAmount;

        await BindCartItems(priceInfo);
    }

    /// <summary>
    /// Rebuilds every row from the cart on each call; the surcharge only supplies the
    /// today's-charge figures.
    /// </summary>
    private async Task BindCartItems(TaxJarOrderPriceUi surcharge)
    {
        if (_cartData is null)
        {
            return;
        }

        // The hosting price's Name becomes the row's term label.
        var hostingPlan = _cartData.HostingPlanPriceId > 0
            ? await EcommerceController.GetProductPrice(_cartData.HostingPlanPriceId)
            : null;
        var hostingPlanName = hostingPlan?.Name;

        var cartItems = new List<PurchaseItemModel>();

        // The hosting row appears only for a new subscription with a resolved plan, at quantity 1.
        // Its today's charge sums the UnitPrice of surcharge items whose Id equals the plan id as
        // text.
        if (_cartData.ParentSubscriptionId <= 0 && _parentHostingPlan is not null)
        {
            var hostingPlanPrice = hostingPlan is not null 
                ? EcommerceHelper.GetPrice(hostingPlan, 1, _cartData.HostingPlans.Select(o => o.Value.OverridenPrice).FirstOrDefault(), 0)
                : decimal.Zero;

            cartItems.Add(new PurchaseItemModel
            {
                PlanId = _parentHostingPlan.PlanId,
                NextBillingAt = _nextBillingAt,
                Name = _parentHostingPlan.Name,
                TermValue = hostingPlanName,
                CurCh = surcharge.OrderItems?.Where(p => p.Id == _parentHostingPlan.PlanId.ToString()).Sum(x => x.UnitPrice) ?? decimal.Zero,
                Quantity = 1,
                Price = hostingPlanPrice,
                Subtotal = hostingPlanPrice,
                ImageId = _parentHostingPlan.ImageId,
                SetupFee = _parentHostingPlan.SetupFee.GetValueOrDefault()
            });
        }

        foreach (var addon in _cartData.Addons)
        {
            // Quantity mode looks the product up with GetEcProductWitArchivedPrices instead of
            // GetEcProduct; products not found are left out of the table.
            var product = _isChangingQuantity
                ? await EcommerceController.GetEcProductWitArchivedPrices(addon.Key)
                : await EcommerceController.GetEcProduct(addon.Key);

            if (product is not null)
            {
                // A price id missing from the product gives a price of 0 and an empty term label.
                var productPrice = product.Prices?.FirstOrDefault(o => o.PriceId == addon.Value.PriceId);
                var price = productPrice is not null
                    ? EcommerceHelper.GetPrice(
                        productPrice,
                        addon.Value.Qty,
                        addon.Value.OverridenPrice,
                        addon.Value.Domains?.Count(o2 => o2.IsPrivate) ?? 0)
                    : decimal.Zero;

                // Domain add-ons append their names, for example "Domain (a.com, b.com)". Price is
                // the per-unit share: a subtotal of 30 at quantity 3 shows 10.
                cartItems.Add(new PurchaseItemModel
                {
                    PlanId = product.PlanId,
                    NextBillingAt = addon.Value.MinBillingAt?.Date ?? _nextBillingAt,
                    Name = product.Name + (addon.Value.IsDomain ? $" ({string.Join(", ", addon.Value.Domains?.Select(o2 => o2.Name) ?? [])})" : string.Empty),
                    TermValue = product.Prices?.FirstOrDefault(o => o.PriceId == addon.Value.PriceId)?.Name,
                    CurCh = _isChangingQuantity
                        ? surcharge.Amount
                        : (surcharge.OrderItems?.Where(p => p.Id == product.PlanId.ToString()).Sum(x => x.UnitPrice * x.Quantity) ?? decimal.Zero),
                    Quantity = addon.Value.Qty,
                    Price = price / addon.Value.Qty,
                    Subtotal = price,
                    ImageId = product.ImageId
                });
            }
        }

        _purchaseItems = [.. cartItems];
    }

    /// <summary>
    /// Returns null when no add-on has a MinBillingAt. Otherwise add-ons without one count as the
    /// subscription start: dates on the 5th and 20th with a start on the 10th give the 5th.
    /// </summary>
    private DateTime? EarliestBillingStart()
    {
        if (_cartData?.Addons is null || !_cartData.Addons.Any(o => o.Value.MinBillingAt.HasValue))
        {
            return null;
        }

        var subscriptionStart = _parentSubscription?.NextBillingAt ?? _nextBillingAt;

        var dates = _cartData.Addons
            .Select(o => o.Value.MinBillingAt?.Date ?? subscriptionStart)
            .DefaultIfEmpty(subscriptionStart);

        return dates.Min();
    }

    /// <summary>
    /// Future dates are returned unchanged, while today or earlier moves forward a whole month at a
    /// time until it is after today. A start on the 10th two months back, with today the 10th,
    /// steps three times to the 10th of next month. AddMonths clamps the day, so the 31st can
    /// become the 28th and then stays there.
    /// </summary>
    private static DateTime CalculateNextBillingDate(DateTime startBillingAt)
    {
        var result = startBillingAt;

        if (startBillingAt <= DateTime.Today)
        {
            while (result <= DateTime.Today)
            {
                result = result.AddMonths(1);
            }
        }

        return result;
    }

    /// <summary>
    /// A cleared picker means today. The parent subscription's own date still wins for the display
    /// date, and prices are recalculated for the new start.
    /// </summary>
    private async Task OnBillingDateChanged(DateTime? newVal)
    {
        if (Model is null)
        {
            return;
        }

        Model.NextBillingDateAt = newVal ?? DateTime.Today;
        _nextBillingAt = _parentSubscription?.NextBillingAt ?? CalculateNextBillingDate(Model.NextBillingDateAt);

        await RefreshPrices();
    }

    /// <summary>
    /// Shows the table only once both Model and the rows exist, and the spinner until then.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        OpenScopedElement(builder, 0, "div", "content");

        if (Model is not null && _purchaseItems is not null)
        {
            OpenScopedElement(builder, 3, "div", "table-container");

            BuildTableHeader(builder);

            foreach (var item in _purchaseItems)
            {
                BuildItemGroup(builder, item);
            }

            builder.CloseElement();

            BuildPurchaseOverview(builder);
        }
        else
        {
            builder.OpenComponent<Spinner>(184);
            builder.CloseComponent();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Header labels for the seven grid columns, in the same order as the cells in BuildItemGroup.
    /// </summary>
    private void BuildTableHeader(RenderTreeBuilder builder)
    {
        OpenScopedElement(builder, 6, "div", "table-header grid-row");
        AddScopedElement(builder, 9, "div", "col-head col-head-plan", Localize("Plan"));
        AddScopedElement(builder, 14, "div", "col-head col-head-term", Localize("Term"));
        AddScopedElement(builder, 19, "div", "col-head col-head-quantity", Localize("Quantity"));
        AddScopedElement(builder, 24, "div", "col-head col-head-price", Localize("Price"));
        AddScopedElement(builder, 29, "div", "col-head col-head-total", Localize("TodayCharges"));
        AddScopedElement(builder, 34, "div", "col-head col-head-billing-date", Localize("NextBillingDate"));
        AddScopedElement(builder, 39, "div", "col-head col-head-recurring-payment", Localize("RecurringPayment"));
        builder.CloseElement();
    }

    /// <summary>
    /// Each item gets three rows: the main row, a one-time setup fee row, and a last line that
    /// repeats the recurring payment and billing date next to their labels.
    /// </summary>
    private void BuildItemGroup(RenderTreeBuilder builder, PurchaseItemModel item)
    {
        OpenScopedElement(builder, 43, "div", "item-group");

        OpenScopedElement(builder, 46, "div", "grid-row main-row");

        OpenScopedElement(builder, 49, "div", "cell-plan");
        OpenScopedElement(builder, 52, "div", "icon-box");
        builder.OpenComponent<ProductImage>(55);
        builder.AddComponentParameter(56, "ImageId", item.ImageId);
        builder.AddComponentParameter(57, "UseDefaultImage", true);
        builder.AddComponentParameter(58, "Class", "image");
        builder.CloseComponent();
        builder.CloseElement();
        AddScopedElement(builder, 60, "span", "plan-name", item.Name);
        builder.CloseElement();

        OpenScopedElement(builder, 65, "div", "cell-term");
        AddScopedElement(builder, 68, "div", "badge badge-green rounded-pill h-24", item.TermValue);
        builder.CloseElement();

        OpenScopedElement(builder, 73, "div", "cell-quantity");
        AddScopedElement(builder, 76, "span", "header-labels", Localize("Quantity"));
        builder.AddContent(80, item.Quantity);
        builder.CloseElement();

        OpenScopedElement(builder, 82, "div", "cell-price");
        AddScopedElement(builder, 85, "span", "header-labels", Localize("Price"));
        builder.AddContent(89, MoneyExtensions.ToUsdString(item.Price));
        builder.CloseElement();

        // Today's charge and the recurring payment are shown with tax through the multipliers, for
        // example 10 × 1.08 = 10.80. The setup fee below is shown as stored.
        AddScopedElement(builder, 91, "div", "cell-total", MoneyExtensions.ToUsdString(item.CurCh * _paymentInfo.SurchargeTaxRate));
        AddScopedElement(builder, 96, "div", "cell-billing-date", item.NextBillingAt.ToString("d"));
        AddScopedElement(builder, 101, "div", "cell-recurring-payment", MoneyExtensions.ToUsdString(item.Subtotal * _paymentInfo.NewPriceTaxRate));

        builder.CloseElement();

        OpenScopedElement(builder, 106, "div", "grid-row sub-row");

        AddScopedElement(builder, 109, "div", "cell-plan indented", Localize("SetupFee"));

        OpenScopedElement(builder, 114, "div", "cell-term");
        AddScopedElement(builder, 117, "div", "badge badge-yellow rounded-pill h-24", Localize("Onetime"));
        builder.CloseElement();

        OpenScopedElement(builder, 122, "div", "cell-quantity");
        AddScopedElement(builder, 125, "span", "header-labels", Localize("Quantity"));
        builder.AddContent(129, "1");
        builder.CloseElement();

        OpenScopedElement(builder, 131, "div", "cell-price");
        AddScopedElement(builder, 134, "span", "header-labels", Localize("Price"));
        builder.AddContent(138, MoneyExtensions.ToUsdString(item.SetupFee));
        builder.CloseElement();

        AddScopedElement(builder, 140, "div", "cell-total", MoneyExtensions.ToUsdString(item.SetupFee));

        // Empty cells keep the grid columns aligned. Since raw markup bypasses the helpers, the
        // scope attribute is written into it directly.
        builder.AddMarkupContent(144, $"<div class=\"cell-billing-date\" {ScopeId}></div><div class=\"cell-recurring-payment\" {ScopeId}></div>");

        builder.CloseElement();

        OpenScopedElement(builder, 146, "div", "grid-row sub-row last-line");

        OpenScopedElement(builder, 149, "div", "cell-recurring-payment-label");
        AddScopedElement(builder, 152, "span", "header-labels", Localize("RecurringPayment"));
        builder.CloseElement();

        AddScopedElement(builder, 157, "div", "cell-recurring-payment", MoneyExtensions.ToUsdString(item.Subtotal * _paymentInfo.NewPriceTaxRate));

        OpenScopedElement(builder, 162, "div", "cell-billing-date");
        AddScopedElement(builder, 165, "span", "header-labels", Localize("NextBillingDate"));
        builder.AddContent(169, item.NextBillingAt.ToString("d"));
        builder.CloseElement();

        builder.CloseElement();

        builder.CloseElement();
    }

    /// <summary>
    /// Passes state down and wires the child's changes back: date and profile changes come back
    /// through OnBillingDateChanged and OnPaymentProfileChanged.
    /// </summary>
    private void BuildPurchaseOverview(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PurchaseOverview>(170);
        builder.AddComponentParameter(171, "BillingStartDate", (DateTime?)Model.NextBillingDateAt);
        builder.AddComponentParameter(172, "BillingStartDateChanged", EventCallback.Factory.Create<DateTime?>(this, OnBillingDateChanged));
        builder.AddComponentParameter(173, "IsSettingBillingDateEnabled", _isSettingBillingDateEnabled);
        builder.AddComponentParameter(174, "IsPaymentProfileVisible", _isPaymentProfileVisible);
        builder.AddComponentParameter(175, "PaymentProfiles", _paymentProfiles);
        builder.AddComponentParameter(176, "PaymentProfileId", Model.PaymentProfileId);
        builder.AddComponentParameter(177, "PaymentProfileIdChanged", EventCallback.Factory.Create<int?>(this, OnPaymentProfileChanged));
        // An expression that names Model.PaymentProfileId is passed, not its current value.
        builder.AddComponentParameter(178, "PaymentProfileFor", (Expression<Func<int?>>)(() => Model.PaymentProfileId));
        builder.AddComponentParameter(179, "PaymentInfo", _paymentInfo);
        builder.AddComponentParameter(180, "ConfirmationEmail", _email);
        // Wraps this component's Purchase parameter so the child can invoke it.
        builder.AddComponentParameter(181, "Purchase", EventCallback.Factory.Create(this, Purchase));
        builder.AddComponentParameter(182, "IsUpdating", IsUpdating);
        builder.AddComponentParameter(183, "CancelNavigateUrl", CancelNavigateUrl);
        builder.CloseComponent();
    }

    private string Localize(string key) => LocalizationHelper.Localize<PurchaseSummaryVw>(this, key);

    /// <summary>
    /// Uses sequence numbers n to n+2, and AddScopedElement also uses n+3, so callers space their
    /// calls so the ranges never overlap. Each position keeps a fixed number so Blazor's diffing
    /// can match elements between renders.
    /// </summary>
    private static void OpenScopedElement(RenderTreeBuilder builder, int sequence, string elementName, string cssClass)
    {
        builder.OpenElement(sequence, elementName);
        builder.AddAttribute(sequence + 1, "class", cssClass);
        builder.AddAttribute(sequence + 2, ScopeId);
    }

    private static void AddScopedElement(RenderTreeBuilder builder, int sequence, string elementName, string cssClass, string text)
    {
        OpenScopedElement(builder, sequence, elementName, cssClass);
        builder.AddContent(sequence + 3, text);
        builder.CloseElement();
    }
}
