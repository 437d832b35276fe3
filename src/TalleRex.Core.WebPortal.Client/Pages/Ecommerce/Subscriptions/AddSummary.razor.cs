/*
 * A Blazor checkout page that reads the subscription cart from browser local storage, shows an
 * optional billing-address step followed by a purchase summary, and submits the order.
 * OnInitializedAsync loads the cart, sends the user back to the buy page if it is empty, and
 * decides which wizard steps exist. The render tree wraps a Steps wizard in a validating EditForm;
 * the current step id chooses which FluentValidation rule sets run. Purchase runs either from the
 * final panel's BeforeStepChanged hook or, in the Vw view mode, as a callback on
 * PurchaseSummaryVw. It either changes an existing add-on's quantity or creates a new
 * subscription, then clears the stored cart and navigates away.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using FluentValidation;
using FluentValidation.Internal;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;
using TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.Steps;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using EditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions;

[Layout(typeof(MainLayout))]
[Authorize]
[Route("/account/ecommerce/subscriptions/add-summary")]
public class AddSummary : ComponentBase
{
  /// <summary>
  /// Set to true while Purchase runs; it disables the form and is passed to PurchaseSummaryVw as
  /// IsUpdating.
  /// </summary>
  private bool _isUpdating;
  /// <summary>
  /// Stays null until OnInitializedAsync finishes, and BuildPageContent shows a spinner instead of
  /// the form while it is null.
  /// </summary>
  private NewSubscriptionUi _model;
  private CartDataUi _cartData;
  /// <summary>
  /// Set only for a cart with no parent subscription when TaxJar is enabled; it controls whether
  /// the step headers and the address panel are rendered.
  /// </summary>
  private bool _isBillingAddressEnabled;
  /// <summary>
  /// Bound two-way with the Steps wizard, and also used as the name of the validation rule set for
  /// the current step.
  /// </summary>
  private string _selectedStepId;
  /// <summary>
  /// Filled by the component reference capture in BuildPageContent once the EditForm renders.
  /// </summary>
  private EditForm _form;
  /// <summary>
  /// True when the cart only changes the quantity of an existing add-on, rather than buying
  /// something new.
  /// </summary>
  private bool _isChangingQuantity;

  // ReSharper disable once UnusedAutoPropertyAccessor.Local
  [Parameter]
  [SupplyParameterFromQuery(Name = "userId")]
  public int UserId { get; set; }

  // ReSharper disable once UnusedAutoPropertyAccessor.Local
  [Parameter]
  [SupplyParameterFromQuery(Name = "context")]
  public string Context { get; set; }

  /// <summary>
  /// GetIsVw on this value switches the container class, the summary component and the final step's
  /// hook.
  /// </summary>
  [CascadingParameter]
  public ViewMode ViewMode { get; set; }

  [Inject]
  public NavigationManager NavigationManager { get; set; }

  // ReSharper disable once UnusedAutoPropertyAccessor.Local
  [Inject]
  protected IJSRuntime Js { get; set; }

  // ReSharper disable once UnusedAutoPropertyAccessor.Local
  [Inject]
  protected IEcommerceController EcommerceController { get; set; }

  [Inject]
  public ILocalStorageService LocalStorage { get; set; }

  // ReSharper disable once UnusedAutoPropertyAccessor.Local
  [Inject]
  protected IUsersController UsersController { get; set; }

  [Inject]
  protected AuthStateProvider AuthStateProvider { get; set; }

  [Inject]
  private IHomeController HomeController { get; set; }

  // ReSharper disable once UnusedAutoPropertyAccessor.Local
  [Inject]
  protected IMicrosoftOnlineSharedController MicrosoftOnlineSharedController { get; set; }

  protected override async Task OnInitializedAsync()
  {
    await base.OnInitializedAsync();

    // A null Context gives false, so only the exact text "Qty" selects quantity-change mode.
    _isChangingQuantity = Context?.Equals("Qty", StringComparison.InvariantCulture) ?? false;

    // The storage key uses both the user and the mode, so the quantity-change cart and the
    // new-purchase cart are stored apart. A missing entry becomes an empty cart, so the checks
    // below never see null.
    _cartData = await LocalStorage.GetItemAsync<CartDataUi>(EcommerceHelper.CartDataKey(UserId, _isChangingQuantity)) ?? new CartDataUi();

    // NavigateTo does not end the method, so the model and steps are still set up after the
    // redirect.
    if (!_cartData.Addons.Any() && !_cartData.HostingPlans.Any())
    {
      NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsBuy, UserId));
    }

    _model = new NewSubscriptionUi { UserId = UserId };

    // A ParentSubscriptionId of 0 marks a cart that is not tied to an existing subscription. Only
    // such carts collect a billing address, and only when the TaxJar flag is on.
    if (_cartData.ParentSubscriptionId == 0 && await EcommerceController.IsTaxJarEnabled())
    {
      _isBillingAddressEnabled = true;
      _selectedStepId = "SubscriptionBillingAddress";
      _model.Address = await EcommerceController.GetSubscriptionBillingAddress(UserId);
      // The fetched address is stamped with the page's user id before it is bound to the address
      // step.
      _model.Address.UserId = UserId;
      _isUpdating = false;
    }
    else
    {
      // Without the address step, the wizard opens directly on the summary step.
      _selectedStepId = "PurchaseSummary";
    }
  }

  /// <summary>
  /// Passed to the address panel as BeforeStepChanged, so leaving that step depends on the form
  /// validating under the address rule set.
  /// </summary>
  private async Task<bool> OnStepChange()
  {
    return await _form?.Validate();
  }

  /// <summary>
  /// For example, on "SubscriptionBillingAddress" only that rule set and the "default" rules run,
  /// so rules for other steps do not block this one.
  /// </summary>
  private void GetValidationStrategyOptions(ValidationStrategy<object> obj)
  {
    obj.IncludeRuleSets(_selectedStepId, "default");
  }

  private async Task<bool> Purchase()
  {
    // Returns false without side effects when the cart or model is missing or the form fails
    // validation.
    if (_cartData == null || !await _form?.Validate() || _model == null)
    {
      return false;
    }

    try
    {
      _isUpdating = true;

      var spinner = await JsHelper.ShowSpinner(Js);
      try
      {
        if (_isChangingQuantity)
        {
          // In quantity mode only the first add-on in the cart is used. It is matched by PriceId
          // against the add-ons already on the parent subscription.
          KeyValuePair<int, CartProductInfoUi> addon = _cartData.Addons.First();
          // Fetch addons and find the previous addon
          var prevAddon = Array.Find(await EcommerceController.GetEcSubscriptionAddons(UserId, _cartData.ParentSubscriptionId),
            x => x.PriceId == addon.Value.PriceId);

          if (prevAddon == null)
          {
            // Caught by the outer catch, which shows the message as an error toast and returns
            // false.
            throw new InvalidOperationException("The add-on to update was not found.");
          }

          await EcommerceController.UpdateEcSubscription(prevAddon, addon.Value.Qty);
        }
        else
        {
          await EcommerceController.NewSubscription(_model);
        }

        // These three lookups run only after the purchase succeeds, and they feed the check below
        // that decides whether to record the minimum Azure billing date.
        UserUi selectedUser = await UsersController.GetUserInfo(UserId);
        AuthUser loggedUser = await AuthStateProvider.GetCurrentUser();
        UserPeerEditDetailsModel effectiveUser = await HomeController.GetEffectiveUserEditDetails();

        // Quantity changes never set the Azure billing date; new purchases set it only when the
        // permission check passes and the cart carries both a package and a date.
        if (!_isChangingQuantity && EcommerceHelper.IsAttachSpaceAllowed(loggedUser, effectiveUser.RoleId, selectedUser.OwnerId))
        {
          if (_cartData.PackageId > 0 && _cartData.MinAzureBillingDate.HasValue)
          {
            await MicrosoftOnlineSharedController.SetMinAzureBillingDate(_cartData.PackageId, _cartData.MinAzureBillingDate.Value);
          }
        }

        await JsHelper.ToastSuccess(Js);

        // The cart is cleared by storing an empty CartDataUi under the same key, so a return visit
        // redirects back to the buy page.
        await LocalStorage.SetItemAsync(EcommerceHelper.CartDataKey(UserId, _isChangingQuantity), new CartDataUi());

        // A cart with a parent subscription returns to that subscription's edit page on the AddOns
        // tab, whose enum value is passed in numeric "D" form. Any other cart returns to the
        // subscriptions list.
        NavigationManager.NavigateTo(_cartData.ParentSubscriptionId != 0
          ? UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsEdit, UserId, queryParams: new QueryParams { { QueryParam.Ecommerce_All_RecordId, _cartData.ParentSubscriptionId.ToString(CultureInfo.InvariantCulture) }, { QueryParam.Tab, SubscriptionViewTab.AddOns.ToString("D") } })
          : UrlInfo.BuildUrl(Control.Ecommerce_Subscriptions, UserId));
      }
      finally
      {
        // The inner finally hides the spinner before the outer catch shows any error toast.
        if (spinner != null)
        {
          await spinner.DisposeAsync();
        }
      }
    }
    catch (System.Exception ex)
    {
      await ErrorHelper.ToastError(Js, ex);
      return false;
    }
    finally
    {
      // Runs on success and on failure, so the form is enabled again either way.
      _isUpdating = false;
    }

    return true;
  }

  private string GetCancelNavigateUrl()
  {
    // Context is passed back so that the cart reopens in the same mode, new purchase or quantity
    // change.
    return UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsCart, UserId, queryParams: new QueryParams { { QueryParam.Context, Context } });
  }

  /// <summary>
  /// The sequence numbers passed to the builder are fixed constants, and each one is used only once
  /// across all the builder methods, as Blazor's render-tree diffing requires.
  /// </summary>
  protected override void BuildRenderTree(RenderTreeBuilder builder)
  {
    builder.OpenComponent<PageContainerExt>(0);
    builder.AddComponentParameter(1, "ContainerClass", ViewModeHelper.GetIsVw(ViewMode) ? string.Empty : "container");
    builder.AddComponentParameter(2, "Control", Control.Ecommerce_SubscriptionsAddSummary);
    builder.AddComponentParameter(3, "Class", "root-panel redesigned");
    builder.AddComponentParameter(4, "ChildContent", (RenderFragment)BuildPageContent);
    builder.CloseComponent();
  }

  private void BuildPageContent(RenderTreeBuilder builder)
  {
    builder.OpenElement(5, "div");
    builder.AddAttribute(6, "class", "add-summary");

    if (_model != null)
    {
      builder.OpenComponent<EditForm>(8);
      builder.AddComponentParameter(9, "disabled", _isUpdating);
      builder.AddComponentParameter(10, "Model", _model);
      builder.AddComponentParameter(11, "ValidationStrategyOptions", new Action<ValidationStrategy<object>>(GetValidationStrategyOptions));
      // The EditContext argument is ignored; the steps read _model and the page fields directly.
      builder.AddComponentParameter(12, "ChildContent", (RenderFragment<EditContext>)(context => BuildSteps));
      builder.AddComponentReferenceCapture(50, value => _form = (EditForm)value);
      builder.CloseComponent();
    }
    else
    {
      builder.OpenComponent<Spinner>(51);
      builder.CloseComponent();
    }

    builder.CloseElement();
  }

  private void BuildSteps(RenderTreeBuilder builder)
  {
    builder.OpenComponent<Steps<string>>(13);
    builder.AddComponentParameter(14, "RenderMode", StepsRenderMode.Wizard);
    builder.AddComponentParameter(15, "IsDoneButtonVisible", true);
    builder.AddComponentParameter(16, "IsCancelButtonVisible", true);
    builder.AddComponentParameter(17, "CancelButtonNavigateUrl", GetCancelNavigateUrl());
    builder.AddComponentParameter(18, "SelectedStepId", _selectedStepId);
    // Writing the new id back to the field also changes the rule set that
    // GetValidationStrategyOptions selects.
    builder.AddComponentParameter(19, "SelectedStepIdChanged", EventCallback.Factory.Create<string>(this, value => _selectedStepId = value));
    builder.AddComponentParameter(20, "Items", (RenderFragment)BuildStepHeaders);
    builder.AddComponentParameter(30, "Content", (RenderFragment)BuildStepPanels);
    builder.CloseComponent();
  }

  private void BuildStepHeaders(RenderTreeBuilder builder)
  {
    // When there is no address step, no headers are rendered and the wizard shows only the summary
    // panel.
    if (!_isBillingAddressEnabled)
    {
      return;
    }

    builder.OpenComponent<Step<string>>(21);
    builder.AddComponentParameter(22, "StepId", "SubscriptionBillingAddress");
    builder.AddComponentParameter(23, "ChildContent", (RenderFragment)(content => content.AddContent(24, LocalizationHelper.Localize(this, "BillingAddress"))));
    builder.CloseComponent();

    builder.OpenComponent<Step<string>>(26);
    builder.AddComponentParameter(27, "StepId", "PurchaseSummary");
    builder.AddComponentParameter(28, "ChildContent", (RenderFragment)(content => content.AddContent(29, LocalizationHelper.Localize(this, "PurchaseSummary"))));
    builder.CloseComponent();
  }

  private void BuildStepPanels(RenderTreeBuilder builder)
  {
    if (_isBillingAddressEnabled)
    {
      builder.OpenComponent<StepPanel<string>>(31);
      builder.AddComponentParameter(32, "StepId", "SubscriptionBillingAddress");
      builder.AddComponentParameter(33, "BeforeStepChanged", new Func<Task<bool>>(OnStepChange));
      builder.AddComponentParameter(34, "ChildContent", (RenderFragment)(content =>
      {
        content.OpenComponent<SubscriptionBillingAddress>(35);
        content.AddComponentParameter(36, "Model", _model);
        content.CloseComponent();
      }));
      builder.CloseComponent();
    }

    builder.OpenComponent<StepPanel<string>>(37);
    builder.AddComponentParameter(38, "StepId", "PurchaseSummary");
    // In the Vw view the final panel has no hook, and the purchase runs through the callback
    // passed to PurchaseSummaryVw instead.
    builder.AddComponentParameter(39, "BeforeStepChanged", ViewModeHelper.GetIsVw(ViewMode) ? null : new Func<Task<bool>>(Purchase));
    builder.AddComponentParameter(40, "ChildContent", (RenderFragment)BuildPurchaseSummary);
    builder.CloseComponent();
  }

  private void BuildPurchaseSummary(RenderTreeBuilder builder)
  {
    if (ViewModeHelper.GetIsVw(ViewMode))
    {
      builder.OpenComponent<PurchaseSummaryVw>(41);
      builder.AddComponentParameter(42, "Model", _model);
      builder.AddComponentParameter(43, "Context", Context);
      // Purchase is wrapped as Func<Task>, so its bool result is discarded by this callback.
      builder.AddComponentParameter(44, "Purchase", EventCallback.Factory.Create(this, new Func<Task>(Purchase)));
      builder.AddComponentParameter(45, "IsUpdating", _isUpdating);
      builder.AddComponentParameter(46, "CancelNavigateUrl", GetCancelNavigateUrl());
      builder.CloseComponent();
      return;
    }

    builder.OpenComponent<PurchaseSummary>(47);
    builder.AddComponentParameter(48, "Model", _model);
    builder.AddComponentParameter(49, "Context", Context);
    builder.CloseComponent();
  }
}
