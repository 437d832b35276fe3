/*
 * A Blazor page that moves a subscription to a different price, or term, within the same plan. On
 * load it reads the subscription and its current price and fills the term dropdown with the plan's
 * other prices. It records the current recurring and one-time amounts as a baseline, then sets
 * PriceId to 0 so that no term is selected. Choosing a term asks the controller for the new price
 * and surcharge, and the baseline is shown again when the choice goes back to 0. Purchase
 * validates the form, saves the model and returns to the subscriptions list, with _isUpdating set
 * while these calls run.
 */
using System.Globalization;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;

/// <summary>
/// Change Term page for Subscriptions.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/ecommerce/subscriptions/change-term")]
public partial class ChangeTerm
{
    private SubscriptionUi? _model;
    private ProductPriceEditModel? _subscriptionPrice;
    private EditForm? _form;
    /// <summary>
    /// Entry 0 is the placeholder with value 0; the other entries are prices from the current plan,
    /// keyed by PriceId.
    /// </summary>
    private DropdownItem<int>[] _terms;
    private bool _isUpdating;
    private decimal _oneTimePayment;
    private decimal _recurringPayment;
    /// <summary>
    /// The baseline amounts are filled once in OnInitializedAsync, and RefreshPrices falls back to
    /// them while no term is selected.
    /// </summary>
    private decimal _currentRecurringPayment;
    private decimal _currentOneTimePayment;


    /// <summary>
    /// Provides the navigation manager.
    /// </summary>
    [Inject]
    public NavigationManager NavigationManager { get; set; }

    /// <summary>
    /// Provides subcription's controller.
    /// </summary>
    [Inject]
    protected IEcommerceController EcommerceController { get; set; }

    /// <summary>
    /// Provides ecommerce policies controller.
    /// </summary>
    [Inject]
    protected IEcommercePoliciesController EcommercePoliciesController { get; set; }

    /// <summary>
    /// Get or sets subscription ID.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int RecordId { get; set; }

    /// <summary>
    /// Get or sets User ID.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// Get or sets the parent ID.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "parentId")]
    public int ParentId { get; set; }

    /// <summary>
    /// Provides <see cref="IJSRuntime"/> instance.
    /// </summary>
    [Inject]
    protected IJSRuntime Js { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        // A positive parent ID starts navigation to the subscription edit page, which gets both
        // the record ID and the parent ID.
        if (ParentId > 0)
        {
            RedirectToSubscription();
        }

        _model = await EcommerceController.GetEcSubscription(UserId, RecordId);
        // A null payment profile becomes 0 before the model is passed to the surcharge and update
        // calls.
        _model.PaymentProfileId ??= 0;
        _subscriptionPrice = await EcommerceController.GetProductPrice(_model.PriceId);

        // The current price is filtered out, so every term listed is a change.
        var terms = (await EcommerceController.GetProductPrices(_subscriptionPrice.PlanId, false))
            .Where(x => x.PriceId != _subscriptionPrice.PriceId)
            .Select(o => new DropdownItem<int>(o.PriceId, o.Name ?? string.Empty)).ToList();
        // The placeholder's value 0 is the same "nothing selected" value that PriceId is reset to
        // below.
        terms.Insert(0, new DropdownItem<int>(0, LocalizationHelper.Localize(this, "SelectTerm")));

        _terms = terms.ToArray();

        // This must run before the reset to 0. While PriceId still holds the current price, the
        // real price and surcharge are fetched, and the next lines copy them into the baseline.
        await RefreshPrices();
        _model.PriceId = 0;
        _currentRecurringPayment = _recurringPayment;
        _currentOneTimePayment = _oneTimePayment;
    }

    private void RedirectToSubscription()
        => NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsEdit, UserId, null, null,
            new()
            {
                { QueryParam.Ecommerce_All_RecordId, RecordId.ToString(CultureInfo.InvariantCulture) },
                { QueryParam.Ecommerce_All_ParentId, ParentId.ToString(CultureInfo.InvariantCulture) }
            }), replace: false);

    private async Task RefreshPrices()
    {
        if (_model == null) return;

        // For example, PriceId 0 gives back the baseline. A nonzero PriceId fetches that price,
        // and a null Price becomes 0.
        _recurringPayment = _model.PriceId == 0
            ? _currentRecurringPayment
            : (await EcommerceController.GetProductPrice(_model.PriceId)).Price ?? 0;
        // The one-time amount comes from the controller's surcharge calculation for the model,
        // which already carries the newly chosen PriceId.
        _oneTimePayment = _model.PriceId == 0
            ? _currentOneTimePayment
            : await EcommerceController.GetSubscriptionSurcharge(_model, 1);
    }

    private async Task SelectedTermChanged(int newTerm)
    {
        if (_model == null) return;

        // PriceId is set before the refresh because the surcharge call reads it from the model.
        _model.PriceId = newTerm;

        _isUpdating = true;
        GlobalSpinner spinner = await JsHelper.ShowSpinner(Js, LocalizationHelper.Localize(this, "CalculatingCharges"));
        try
        {
            await RefreshPrices();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            // The spinner is disposed in finally, so it closes whether the refresh succeeds or
            // throws.
            if (spinner != null) await spinner.DisposeAsync();
        }

        // The flag is cleared after the refresh; if RefreshPrices throws, the error is shown as a
        // toast and the form is enabled again.
        _isUpdating = false;
    }

    /// <summary>
    /// Process the submission of the purchase form.
    /// </summary>
    private async Task<bool> Purchase()
    {
        // Validation runs only when the form reference exists, and a null model also stops the
        // submit.
        if (_form == null || !await _form.Validate() || _model == null) return false;

        try
        {
            _isUpdating = true;
            GlobalSpinner spinner = await JsHelper.ShowSpinner(Js);
            try
            {
                await EcommerceController.UpdateEcSubscription(_model, null);
                // Navigation happens only after the update succeeds; if the update throws, the
                // user stays here and the error is shown as a toast.
                NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Ecommerce_Subscriptions, UserId), replace: false);
            }
            finally
            {
                if (spinner != null) await spinner.DisposeAsync();
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
            return false;
        }
        finally
        {
            // The flag is cleared on both the success path and the failure path.
            _isUpdating = false;
        }

        return true;
    }
}
