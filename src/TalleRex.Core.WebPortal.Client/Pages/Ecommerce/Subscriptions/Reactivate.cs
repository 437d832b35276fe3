/*
 * Loads a cancelled subscription and lets the user reactivate it with a chosen billing date, term,
 * quantity and payment profile. OnInitializedAsync fetches the subscription, the optional parent,
 * the shared-billing-date setting, the allowed terms and the payment profiles, in that order,
 * because InitializeTerms filters on the parent and the setting. It then builds the
 * ReactivateModel and computes the surcharge and the price. Changing the term, date or quantity
 * writes into the model and repeats the surcharge and/or price lookups. On submit the page
 * validates, asks for confirmation, calls the reactivation endpoint under a spinner and navigates
 * back to the subscription.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;

[Route("/account/ecommerce/subscriptions/reactivate")]
[Authorize]
[Layout(typeof(MainLayout))]
public partial class Reactivate : ComponentBase
{
    /// <summary>
    /// Subscription being reactivated, loaded from RecordId; its PriceId seeds the model and
    /// decides which terms are offered.
    /// </summary>
    private SubscriptionUi? _subscription;
    /// <summary>
    /// Loaded only when ParentId &gt; 0; with shared billing dates its NextBillingAt and term
    /// interval constrain this subscription.
    /// </summary>
    private SubscriptionUi? _parentSubscription;
    private ReactivateModel? _model;
    /// <summary>
    /// Display-only cancellation time, or empty when CanceledAt is null.
    /// </summary>
    private string? _cancelledAt;
    private bool _isSameBillingDates;
    /// <summary>
    /// Term dropdown items keyed by PriceId, built by InitializeTerms.
    /// </summary>
    private DropdownItem<int>[]? _terms;
    private DropdownItem<int?>[]? _paymentProfiles;
    /// <summary>
    /// Zero when no term is selected; any non-zero value makes the surcharge row appear.
    /// </summary>
    private decimal _surcharge;
    private decimal _price;
    /// <summary>
    /// True while the reactivation call runs; it disables the form and shows the save button as
    /// loading.
    /// </summary>
    private bool _isUpdating;
    /// <summary>
    /// Captured through the render tree's reference capture; ReactivateSubscription calls Validate
    /// on it.
    /// </summary>
    private EditForm? _form;

    [SupplyParameterFromQuery(Name = "userId")]
    [Parameter]
    public int UserId { get; set; }

    [SupplyParameterFromQuery(Name = "id")]
    [Parameter]
    public int RecordId { get; set; }

    /// <summary>
    /// Zero means a standalone subscription; a positive value shows the quantity field, hides the
    /// payment profile and can tie the billing date to the parent.
    /// </summary>
    [SupplyParameterFromQuery(Name = "parentId")]
    [Parameter]
    public int ParentId { get; set; }

    [Inject] public NavigationManager NavigationManager { get; set; } = null!;
    [Inject] protected IEcommerceController EcommerceController { get; set; } = null!;
    [Inject] protected IEcommercePoliciesController EcommercePoliciesController { get; set; } = null!;
    [Inject] protected IJSRuntime Js { get; set; } = null!;
    [Inject] protected IPackageController PackageController { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        _subscription = await EcommerceController.GetEcSubscription(UserId, RecordId);
        // "G" is the culture's general date plus long time pattern.
        _cancelledAt = _subscription.CanceledAt?.ToString("G", CultureInfo.CurrentCulture) ?? string.Empty;

        if (ParentId > 0)
        {
            _parentSubscription = await EcommerceController.GetEcSubscription(UserId, ParentId);
        }
        else
        {
            _parentSubscription = null;
        }

        // Must be set before InitializeTerms, which narrows the terms by this flag.
        _isSameBillingDates = await EcommerceController.IsSameBillingDates(UserId);

        await InitializeTerms();

        var paymentProfiles = await EcommerceController.GetCustomerPaymentProfiles(UserId);
        _paymentProfiles = paymentProfiles.Select(o => new DropdownItem<int?>(o.Id, o.Name ?? string.Empty))
            .ToArray();

        // NextBillingAt copies the parent's date only when a parent exists and billing dates are
        // shared, otherwise now. Quantity stays null for a standalone subscription; for a child it
        // is the add-on's quantity, or 1 without an add-on.
        _model = new ReactivateModel
        {
            UserId = UserId,
            SubscriptionId = RecordId,
            ParentId = ParentId,
            NextBillingAt = _parentSubscription != null && _isSameBillingDates
                ? _parentSubscription.NextBillingAt
                : DateTime.Now,
            PaymentProfileId = _subscription.PaymentProfileId,
            PriceId = _subscription.PriceId,
            Quantity = ParentId != 0
                ? _subscription.PackageAddonId != null
                    ? (await PackageController.GetPackageAddon(_subscription.PackageAddonId.Value)).Quantity
                    : 1
                : null
        };

        // Both refreshes read _model, so they run only after it is assigned.
        await RefreshSurcharge();
        await RefreshPrice();
    }

    /// <summary>
    /// A PriceId of zero or less gives a price of 0 with no server calls. A null quantity counts as
    /// 1. The private-domains count is fetched only when the subscription itself has a ParentId,
    /// with a missing add-on id sent as 0.
    /// </summary>
    private async Task RefreshPrice()
    {
        if (_model == null || _subscription == null)
        {
            return;
        }

        _price = _model.PriceId > 0
            ? EcommerceHelper.GetPrice(
                await EcommerceController.GetProductPrice(_model.PriceId), _model.Quantity ?? 1, null,
                _subscription.ParentId != null
                    ? await EcommerceController.GetPackageAddonPrivateDomainsQuantity(
                        _subscription.PackageAddonId ?? 0)
                    : 0)
            : 0;
    }

    /// <summary>
    /// The surcharge comes from the server for the whole model, so both the billing date and the
    /// term affect it.
    /// </summary>
    private async Task RefreshSurcharge()
    {
        if (_model == null)
        {
            return;
        }

        _surcharge = _model.PriceId > 0 ? await EcommerceController.GetReactivationSurcharge(_model) : 0;
    }

    /// <summary>
    /// Only the surcharge is refreshed here, because RefreshPrice does not use the billing date.
    /// </summary>
    private async Task OnBillingDateChanged(DateTime? newVal)
    {
        if (_model == null)
        {
            return;
        }

        _model.NextBillingAt = newVal ?? DateTime.Now;
        await RefreshSurcharge();
    }

    /// <summary>
    /// Offers every price of the current price's plan that is not archived, plus the current price
    /// even if archived, so the selected value stays in the list. With shared billing dates and a
    /// parent, only prices whose Interval and IntervalUnit both match the parent's are kept, again
    /// plus the current one. For example, a parent with Interval 3 keeps only terms with Interval 3
    /// and the same unit.
    /// </summary>
    private async Task InitializeTerms()
    {
        if (_subscription == null)
        {
            return;
        }

        var price = await EcommerceController.GetProductPrice(_subscription.PriceId);
        var prices = await EcommerceController.GetProductPrices(price.PlanId, true)
            .Where((o) => !o.ArchivedAt.HasValue || o.PriceId == _subscription.PriceId);

        if (_isSameBillingDates && _parentSubscription != null)
        {
            var parentPrice = await EcommerceController.GetProductPrice(_parentSubscription.PriceId);
            prices = prices.Where(o =>
                (o.Interval == parentPrice.Interval && o.IntervalUnit == parentPrice.IntervalUnit) ||
                o.PriceId == _subscription.PriceId).ToArray();
        }

        _terms = prices
            .Select(x => new DropdownItem<int>(x.PriceId, x.Name ?? string.Empty))
            .ToArray();
    }

    /// <summary>
    /// The surcharge is refreshed before the price.
    /// </summary>
    private async Task OnTermChanged(int newVal)
    {
        if (_model == null)
        {
            return;
        }

        // Changing the term recalculates the surcharge and the price.
        _model.PriceId = newVal;

        await RefreshSurcharge();
        await RefreshPrice();
    }

    /// <summary>
    /// Ids are formatted with the invariant culture so the query string does not depend on the
    /// user's locale. The cancel button also uses this.
    /// </summary>
    private void RedirectToSubscription()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsEdit, UserId, null, null, new QueryParams
        {
            { QueryParam.Ecommerce_All_RecordId, RecordId.ToString(CultureInfo.InvariantCulture) },
            { QueryParam.Ecommerce_All_ParentId, ParentId.ToString(CultureInfo.InvariantCulture) }
        }));
    }

    /// <summary>
    /// Returns false when validation fails or the call throws. Declining the confirmation returns
    /// true without calling the server.
    /// </summary>
    private async Task<bool> ReactivateSubscription()
    {
        if (!await _form?.Validate() || _model == null)
        {
            return false;
        }

        try
        {
            // If the selected PriceId has no matching term, the label is empty.
            var confirmationMessage = LocalizationHelper.LocalizeFormat<Reactivate>(this, "Confirmation",
                _surcharge,
                _model.NextBillingAt,
                _terms?.FirstOrDefault(x => x.Key == _model.PriceId)?.Label ?? string.Empty,
                _price);

            if (await JsHelper.Confirm(Js, confirmationMessage))
            {
                _isUpdating = true;

                // The spinner is disposed at the end of this block, after the navigation request.
                await using var spinner = await JsHelper.ShowSpinner(Js);
                await EcommerceController.ReactivateEcSubscription(_model);

                RedirectToSubscription();
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);

            return false;
        }
        finally
        {
            // Runs on success, decline and error, so the form never stays disabled.
            _isUpdating = false;
        }

        return true;
    }
}
