/*
 * Shows and edits one e-commerce subscription, or an add-on when ParentId is nonzero, and sends
 * changes back through the injected controllers. OnInitializedAsync loads the record, its price,
 * balance, revenue, quantity, product details and optional billing address. It then derives button
 * visibility from the logged user's permissions and builds the form model. Save validates that
 * model and pushes it back, while the action buttons and ChangeQuantity leave for other pages with
 * RecordId and ParentId in the query string. An Azure billing start date editor is loaded only for
 * add-ons whose hosting plan has a specific boolean quota enabled.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Blazored.LocalStorage;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.HtmlSanitizers;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using ButtonStyle = TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Subscriptions
{
    public partial class SubscriptionDetailsTab
    {
        /// <summary>
        /// Cleans the product description HTML before it is stored in _description for display.
        /// </summary>
        private readonly DefaultHtmlSanitizer _defaultHtmlSanitizer = new DefaultHtmlSanitizer();
        /// <summary>
        /// Form model that Save sends to UpdateEcSubscription; it is built only at the end of
        /// OnInitializedAsync, so until then Save returns false.
        /// </summary>
        private SubscriptionUi _model;
        private EditForm _form;

        private int _imageId;
        /// <summary>
        /// Rebuilt from an empty list on every InitializeActionButtons call, so the buttons always
        /// match the current visibility flags.
        /// </summary>
        private List<ActionButton> _actionButtons = new();
        private ProductPriceEditModel _subscriptionPrice;
        /// <summary>
        /// Server copy of the record; the form model is built from it and most permission and price
        /// checks read it.
        /// </summary>
        private SubscriptionUi _subscription;
        private string _description;
        private decimal _currentBalance;
        private decimal _totalRevenue;
        /// <summary>
        /// Revenue with the true flag, loaded only for top-level subscriptions; for add-ons it
        /// stays 0.
        /// </summary>
        private decimal _totalRevenueWhole;
        /// <summary>
        /// Always 1 for a top-level subscription; for an add-on it is the package add-on quantity,
        /// re-read after each successful save.
        /// </summary>
        private int _quantity;
        /// <summary>
        /// Prebuilt link to the cancellation summary with cancellation mode "0", followed when a
        /// pending cancellation is undone.
        /// </summary>
        private string _doNotCancelLink;
        /// <summary>
        /// Cart read from local storage during initialization; ChangeQuantity replaces it with a
        /// fresh cart before storing it again.
        /// </summary>
        private CartDataUi _cartData;
        private bool _allowChangeQuantity;
        private bool _isPriceOverrideAllowed;
        private string _term;
        /// <summary>
        /// Derived as _price / _quantity, or zero when the quantity is zero.
        /// </summary>
        private decimal _unitPrice;
        private decimal _price;
        private bool _isChangeTermAllowed;
        private bool _isPaymentButtonVisible;
        private bool _isAdjustButtonVisible;
        private bool _isRefundButtonVisible;
        private bool _isReactivateButtonVisible;
        private bool _isDoNotCancelButtonVisible;
        private bool _isCancelButtonVisible;
        private AuthUser _loggedUser;
        private SubscriptionBillingAddressUi _address;
        private bool _isLoading;
        /// <summary>
        /// Stays null unless LoadAzureBillingStartDates gets past all its checks.
        /// </summary>
        private AzureBillingStartDateUi[] _azureBillingStartDates;
        private bool _canChangeAzureBillingStartDate;
        private ModalDialog _azureBillingStartDateModal;
        /// <summary>
        /// Fresh copy made each time the editor opens; cleared after a successful save, and
        /// SaveAzureBillingStartDate does nothing while it is null.
        /// </summary>
        private AzureBillingStartDateModel _azureBillingStartDateEdit;

        /// <summary>
        /// Owner of the subscription; passed to every controller call and used in every URL built
        /// here.
        /// </summary>
        [Parameter]
        public int UserId { get; set; }

        /// <summary>
        /// Subscription or add-on to show; zero sends the user back to the list without loading
        /// anything.
        /// </summary>
        [Parameter]
        public int RecordId { get; set; }

        /// <summary>
        /// Zero for a top-level subscription; otherwise the parent subscription's id, which makes
        /// this record an add-on.
        /// </summary>
        [Parameter]
        public int ParentId { get; set; }

        [Inject]
        public NavigationManager NavigationManager { get; set; }

        [Inject]
        protected IEcommerceController EcommerceController { get; set; }

        [Inject]
        protected IPackageController PackageController { get; set; }

        [Inject]
        public ILocalStorageService LocalStorage { get; set; }

        [Inject]
        protected AuthStateProvider AuthStateProvider { get; set; }

        [Inject]
        protected IJSRuntime Js { get; set; }

        [Inject]
        public IconsService Icons { get; set; }

        /// <summary>
        /// The order of steps matters: RefreshPrice divides by _quantity, so GetQuantity must run
        /// first. InitializeButtonsMenu needs both _subscription and _loggedUser.
        /// LoadAzureBillingStartDates reads _model.PackageId, so it comes last.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            await base.OnInitializedAsync();
            if (RecordId == 0)
            {
                RedirectToList();
                return;
            }

            _doNotCancelLink = UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsCancelSummary, UserId, queryParams: new QueryParams()
            {
                {
                    QueryParam.Ecommerce_All_RecordId,
                    RecordId.ToString(CultureInfo.InvariantCulture)
                },
                {
                    QueryParam.Ecommerce_All_ParentId,
                    ParentId.ToString(CultureInfo.InvariantCulture)
                }, 
                {
                    QueryParam.Ecommerce_Subscription_CancellationMode,
                    "0"
                }
            });
            // A missing stored cart becomes an empty one, so _cartData is not null after this
            // line.
            _cartData = await LocalStorage.GetItemAsync<CartDataUi>(EcommerceHelper.CartDataKey(UserId, true)) ?? new CartDataUi();
            _subscription = await EcommerceController.GetEcSubscription(UserId, RecordId);
            // The PlanId of this price drives the product lookup, the term-change count, the Azure
            // quota check and the cart entry key.
            _subscriptionPrice = await EcommerceController.GetProductPrice(_subscription.PriceId);
            _currentBalance = await EcommerceController.GetSubscriptionBalance(UserId, RecordId);
            _totalRevenue = await EcommerceController.GetSubscriptionRevenue(UserId, RecordId, false);
            if (ParentId == 0)
            {
                _totalRevenueWhole = await EcommerceController.GetSubscriptionRevenue(UserId, RecordId, true);
            }

            // Needed before RefreshPrice, which uses the quantity both in the price calculation
            // and as the unit-price divisor.
            _quantity = await GetQuantity();
            _allowChangeQuantity = await EcommerceController.AllowChangeQuantity(_subscription.UserId, _subscription.Id);

            _loggedUser = await AuthStateProvider.GetCurrentUser();
            _isPriceOverrideAllowed = EcommerceHelper.IsPriceOverrideAllowed(_loggedUser);
            await RefreshPrice();

            var product = await EcommerceController.GetEcProduct(_subscriptionPrice.PlanId);
            _imageId = product?.ImageId ?? 0;
            _description = _defaultHtmlSanitizer.Sanitize(product?.Description);
            // Term change needs a top-level subscription, read permission for price change, and
            // more than one usable price for the plan. A price is usable if it is unarchived or is
            // the current one. Example: three prices, two archived but one of those current, gives
            // a count of 2, so the change is allowed.
            _isChangeTermAllowed = ParentId == 0 && 
                AuthHelper.GetPermission(_loggedUser, PeerPerm.EcommerceSubscriptionPriceChange).HasFlag(RoleAccessTypeUi.Read) && 
                (await EcommerceController.GetProductPrices(_subscriptionPrice.PlanId, true)).Count(o => !o.ArchivedAt.HasValue || _subscription?.PriceId == o.PriceId) > 1;
            
            // The billing address is handled only for top-level subscriptions when the tax feature
            // is enabled. When none exists, a blank one is created and given the user and
            // subscription ids so SaveAddress can create it later.
            if (ParentId == 0 && await EcommerceController.IsTaxJarEnabled())
            {
                _address = (await EcommerceController.GetEcSubscriptionBillingAddress(UserId, RecordId)) ?? new SubscriptionBillingAddressUi();
                _address.UserId = UserId;
                _address.SubscriptionId = RecordId;
            }
            
            // Permissions are evaluated now that the subscription and user are both loaded.
            InitializeButtonsMenu();
            // For an add-on, PackageId comes from the parent subscription, at the cost of one
            // extra fetch, and PackageAddonId from the add-on itself. A top-level record uses its
            // own PackageId and no add-on id. A ParentId of zero or less is stored as null, and a
            // missing payment profile becomes 0.
            _model = new SubscriptionUi
            {
                Id = RecordId,
                NextBillingAt = _subscription.NextBillingAt,
                UserId = UserId,
                ParentId = ParentId <= 0 ? null : ParentId,
                PaymentProfileId = _subscription.PaymentProfileId ?? 0,
                PackageId = ParentId > 0 ? (await EcommerceController.GetEcSubscription(UserId, ParentId)).PackageId : _subscription.PackageId,
                PackageAddonId = ParentId <= 0 ? null : _subscription.PackageAddonId,
                PriceId = _subscription.PriceId,
                CustomerPo = _subscription.CustomerPo
            };

            // Runs after _model is built because it reads _model.PackageId.
            await LoadAzureBillingStartDates();
        }

        /// <summary>
        /// Loads start dates only for an add-on with a package and a loaded price whose plan is in
        /// the quota-enabled list. Any failure is shown as a toast and leaves the previous state.
        /// It is called again after each save to refresh the dates.
        /// </summary>
        private async Task LoadAzureBillingStartDates()
        {
            if (ParentId == 0 || _model?.PackageId is not > 0 || _subscriptionPrice == null)
            {
                return;
            }

            try
            {
                var quotaPlanIds = await EcommerceController.GetHostingPlanIdsWithEnabledBooleanQuota(
                    QuotaUi.HostingPerformCustomAzureBilling);
                // A null plan list is treated the same as the plan being absent from it.
                if (quotaPlanIds == null ||
                    !quotaPlanIds.Contains(_subscriptionPrice.PlanId))
                {
                    return;
                }

                _azureBillingStartDates = await EcommerceController.GetAzureBillingStartDates(UserId,
                    _model.PackageId.Value);
                // Edit rights are computed apart from loading: the dates can be loaded while this
                // flag stays false.
                _canChangeAzureBillingStartDate =
                    EcommerceHelper.CanManageBilling(_loggedUser) &&
                    AuthHelper.GetPermission(
                        _loggedUser, PeerPerm.EcommerceSubscriptionAdjust).HasFlag(RoleAccessTypeUi.Read);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        /// <summary>
        /// With more than one entry, each label includes the organization name; with a single entry
        /// the plain label is used.
        /// </summary>
        private string AzureBillingStartDateLabel(AzureBillingStartDateUi item)
        {
            return _azureBillingStartDates?.Length > 1
                ? LocalizationHelper.LocalizeFormat<SubscriptionDetailsTab>(this, "AzureBillingStartDateFor",
                    item.OrganizationName)
                : LocalizationHelper.Localize<SubscriptionDetailsTab>(this, "AzureBillingStartDate");
        }

        private async Task OpenAzureBillingStartDateEditor(AzureBillingStartDateUi item)
        {
            // A missing start date defaults to today so the editor opens with a value.
            _azureBillingStartDateEdit = new AzureBillingStartDateModel
            {
                UserId = UserId,
                OrganizationItemId = item.OrganizationItemId,
                StartDate = item.StartDate ?? DateTime.Today
            };
            // The dialog opens only if its component reference has been bound; the edit copy is
            // prepared either way.
            if (_azureBillingStartDateModal != null)
            {
                await _azureBillingStartDateModal.OpenDialog();
            }
        }

        /// <summary>
        /// Requires both a start date and a non-blank reason. Otherwise it shows a localized error
        /// and returns without closing the dialog or calling the server.
        /// </summary>
        private async Task SaveAzureBillingStartDate()
        {
            if (_azureBillingStartDateEdit == null)
            {
                return;
            }

            if (!_azureBillingStartDateEdit.StartDate.HasValue)
            {
                await JsHelper.ToastError(Js,
                    LocalizationHelper.Localize<SubscriptionDetailsTab>(this, "AzureBillingStartDateRequired"));
                return;
            }

            if (string.IsNullOrWhiteSpace(_azureBillingStartDateEdit.Reason))
            {
                await JsHelper.ToastError(Js,
                    LocalizationHelper.Localize<SubscriptionDetailsTab>(this, "AzureBillingStartDateReasonRequired"));
                return;
            }

            try
            {
                // The spinner is disposed when the try block exits, including when an exception
                // jumps to the catch.
                await using var spinner = await JsHelper.ShowSpinner(Js);
                await EcommerceController.SetAzureBillingStartDate(_azureBillingStartDateEdit);
                if (_azureBillingStartDateModal != null)
                {
                    await _azureBillingStartDateModal.Close();
                }

                // The edit copy is cleared before reloading so the refreshed list reflects the
                // saved date.
                _azureBillingStartDateEdit = null;
                await LoadAzureBillingStartDates();
                await JsHelper.ToastSuccess(Js,
                    LocalizationHelper.Localize<SubscriptionDetailsTab>(this, "AzureBillingStartDateSaved"));
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
        }

        /// <summary>
        /// Returns without touching any flag when the subscription or user is missing. For an
        /// active subscription, CancelAtEndOfPeriod decides which one of the cancel and
        /// do-not-cancel flags may be set. Adjust, refund and payment apply only to top-level
        /// subscriptions, and a canceled subscription can only get reactivate.
        /// </summary>
        private void InitializeButtonsMenu()
        {
            if (_subscription == null || _loggedUser == null)
            {
                return;
            }

            if (!_subscription.CanceledAt.HasValue)
            {
                _isCancelButtonVisible = !_subscription.CancelAtEndOfPeriod && AuthHelper.GetPermission(_loggedUser, PeerPerm.EcommerceSubscriptionCancellation).HasFlag(RoleAccessTypeUi.Read);
                _isDoNotCancelButtonVisible = _subscription.CancelAtEndOfPeriod && AuthHelper.GetPermission(_loggedUser, PeerPerm.EcommerceSubscriptionCancellationDiscard).HasFlag(RoleAccessTypeUi.Read);
                if (ParentId == 0)
                {
                    // Adjust and refund both need billing management in addition to their own
                    // permission; offline payment needs only its permission.
                    var isBillingAllowed = EcommerceHelper.CanManageBilling(_loggedUser);
                    _isAdjustButtonVisible = isBillingAllowed && AuthHelper.GetPermission(_loggedUser, PeerPerm.EcommerceSubscriptionAdjust).HasFlag(RoleAccessTypeUi.Read);
                    _isRefundButtonVisible = isBillingAllowed && AuthHelper.GetPermission(_loggedUser, PeerPerm.EcommerceSubscriptionBalanceProcess).HasFlag(RoleAccessTypeUi.Read);
                    _isPaymentButtonVisible = AuthHelper.GetPermission(_loggedUser, PeerPerm.EcommerceOfflinePayment).HasFlag(RoleAccessTypeUi.Read);
                }
            }
            else
            {
                _isReactivateButtonVisible = AuthHelper.GetPermission(_loggedUser, PeerPerm.EcommerceSubscriptionReactivation).HasFlag(RoleAccessTypeUi.Read);
            }

            InitializeActionButtons();
        }

        /// <summary>
        /// Sends the user to the given page with the record and parent ids; the false argument asks
        /// for in-app navigation rather than a forced page reload.
        /// </summary>
        private void ManageSubscription(Control control)
        {
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(control, UserId, queryParams: new()
            {
                {QueryParam.Ecommerce_All_RecordId, RecordId.ToString(CultureInfo.InvariantCulture)},
                {QueryParam.Ecommerce_All_ParentId, ParentId.ToString(CultureInfo.InvariantCulture)},
            }), false);
        }

        private void RedirectToList()
        {
            // An add-on returns to its parent's edit page on the AddOns tab; "D" formats the tab's
            // integer value as plain decimal digits.
            if (ParentId > 0)
            {
                NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsEdit, UserId, queryParams: new QueryParams()
                {
                    {
                        QueryParam.Ecommerce_All_RecordId,
                        ParentId.ToString(CultureInfo.InvariantCulture)
                    },
                    {
                        QueryParam.Tab,
                        ((int)SubscriptionViewTab.AddOns).ToString("D")
                    }
                }), false);
            }
            else
            {
                NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Ecommerce_Subscriptions, UserId), false);
            }
        }

        /// <summary>
        /// Builds a new cart holding only this plan and stores it under the same key read during
        /// initialization. It then opens the cart page with context "Qty". ExistingPackageId is the
        /// add-on's package add-on id (0 if missing) for an add-on, or -1 for a top-level
        /// subscription.
        /// </summary>
        private async Task ChangeQuantity()
        {
            if (_cartData != null && _subscriptionPrice != null && _subscription != null)
            {
                _cartData = new CartDataUi {ParentSubscriptionId = ParentId};
                if (!_cartData.Addons.ContainsKey(_subscriptionPrice.PlanId))
                {
                    _cartData.Addons.Add(_subscriptionPrice.PlanId, new CartProductInfoUi
                    {
                        ExistingPackageId = ParentId > 0 ? _subscription.PackageAddonId ?? 0 : -1,
                        Qty = _quantity,
                        PriceId = _subscription.PriceId,
                        OverridenPrice =  await EcommerceController.GetOverriddenPrice(_subscription.UserId, _subscription.Id)
                    });
                }

                // The cart must be stored before navigating, because the cart page reads it from
                // local storage.
                await LocalStorage.SetItemAsync(EcommerceHelper.CartDataKey(UserId, true), _cartData);
                NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Ecommerce_SubscriptionsCart, UserId, queryParams: new QueryParams
                {
                    {
                        QueryParam.Context,
                        "Qty"
                    },
                    {
                        QueryParam.Ecommerce_All_ParentId,
                        ParentId.ToString(CultureInfo.InvariantCulture)
                    }
                }), false);
            }
        }

        /// <summary>
        /// Computes the total from the price record, quantity and any override. Add-ons also pass
        /// their private-domain quantity, and top-level subscriptions pass 0. Example: a total of
        /// 30 with a quantity of 3 gives a unit price of 10. The add-on test here reads
        /// _subscription.ParentId, not the ParentId parameter.
        /// </summary>
        private async Task RefreshPrice()
        {
            if (_subscription != null)
            {
                var price = await EcommerceController.GetProductPrice(_subscription.PriceId);
                var prices = await EcommerceController.GetOverriddenPrice(_subscription.UserId, _subscription.Id);
                _price = EcommerceHelper.GetPrice(price, _quantity, prices, _subscription.ParentId.HasValue ? 
                    await EcommerceController.GetPackageAddonPrivateDomainsQuantity(_subscription.PackageAddonId.GetValueOrDefault()) : 0);
                _term = price.Name;
                _unitPrice = _quantity == 0 ? decimal.Zero : _price / _quantity;
            }
        }

        /// <summary>
        /// A given price is shown at once, and a null price is passed to the controller unchanged.
        /// After saving, RefreshPrice recomputes the price from the server, replacing the value
        /// shown immediately.
        /// </summary>
        private async Task SetOverridePrice(decimal? price)
        {
            if (_subscription == null)
            {
                return;
            }

            await using var spinner = await JsHelper.ShowSpinner(Js);
            try
            {
                if (price.HasValue)
                {
                    _price = price.Value;
                }
                
                await EcommerceController.SetOverriddenPriceValue(_subscription.UserId, _subscription.Id, price, ProductPriceValueTypeUi.EnterPrice);
                await RefreshPrice();
                await JsHelper.ToastSuccess(Js);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
        }

        /// <summary>
        /// Returns true only when every step succeeds. It returns false on an invalid form, a null
        /// model, a failed address save or any exception, and _isLoading is reset in finally on
        /// every path.
        /// </summary>
        private async Task<bool> Save()
        {
            if (!await _form.Validate() || _model == null)
            {
                return false;
            }

            try
            {
                _isLoading = true;
                await using var spinner = await JsHelper.ShowSpinner(Js);
                // The address is saved before the subscription; if it fails, the subscription
                // update is skipped.
                if (ParentId == 0 && await EcommerceController.IsTaxJarEnabled() && !await SaveAddress())
                {
                    await JsHelper.ToastError(Js, LocalizationHelper.Localize<SubscriptionDetailsTab>(this, "AddressSaveError"));
                    return false;
                }
                
                await EcommerceController.UpdateEcSubscription(_model, _quantity);
                // The quantity is re-read so the page shows what the server stored.
                _quantity = await GetQuantity();
                await JsHelper.ToastSuccess(Js);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
                return false;
            }
            finally
            {
                _isLoading = false;
            }

            return true;
        }
        
        /// <summary>
        /// Fails when there is no address or verification returns null. Otherwise it asks the
        /// server whether an address already exists to choose between create and update.
        /// </summary>
        private async Task<bool> SaveAddress()
        {
            if (_address == null || await EcommerceController.VerifyTaxJarAddress(UserId, _address) == null)
            {
                return false;
            }
            
            if ((await EcommerceController.GetEcSubscriptionBillingAddress(UserId, RecordId)) == null)
            {
                await EcommerceController.CreateEcSubscriptionBillingAddress(_address);
            }
            else
            {
                await EcommerceController.UpdateEcSubscriptionBillingAddress(_address);
            }
            
            return true;
        }

        private async Task<int> GetQuantity()
        {
            // An add-on with no package add-on id looks up id 0.
            return ParentId > 0 ? (await PackageController.GetPackageAddon(_subscription?.PackageAddonId ?? 0)).Quantity : 1;
        }

        private async Task SaveAndExit()
        {
            // Leaves the page only after a successful save, so validation and server errors stay
            // visible.
            if (await Save()) 
                RedirectToList();
        }

        /// <summary>
        /// Buttons are added in this order: cancel, payment, adjust, refund, reactivate. One
        /// "Reactivate" button serves both a canceled subscription and a pending cancellation.
        /// </summary>
        private void InitializeActionButtons()
        {
            _actionButtons = [];
            if (_isCancelButtonVisible)
            {
                _actionButtons.Add(new ActionButton
                {
                    Text = LocalizationHelper.Localize<SubscriptionDetailsTab>(this, ParentId > 0 ? "CancelAddon" : "CancelSubscription"),
                    OnClick = EventCallback.Factory.Create(this, () => ManageSubscription(Control.Ecommerce_SubscriptionsCancel)),
                    Style = ButtonStyle.DangerNoani
                });
            }
            if (_isPaymentButtonVisible)
            {
                _actionButtons.Add(new ActionButton
                {
                    Text = LocalizationHelper.Localize<SubscriptionDetailsTab>(this, "MakePayment"),
                    OnClick = EventCallback.Factory.Create(this, () => ManageSubscription(Control.Ecommerce_SubscriptionsOfflinePayment)),
                    Style = ButtonStyle.Secondary
                });
            }
            if (_isAdjustButtonVisible)
            {
                _actionButtons.Add(new ActionButton
                {
                    Text = LocalizationHelper.Localize<SubscriptionDetailsTab>(this, "AdjustBalance"),
                    OnClick = EventCallback.Factory.Create(this, () => ManageSubscription(Control.Ecommerce_SubscriptionsAdjust)),
                    Style = ButtonStyle.Secondary
                });
            }
            if (_isRefundButtonVisible)
            {
                _actionButtons.Add(new ActionButton
                {
                    Text = LocalizationHelper.Localize<SubscriptionDetailsTab>(this, "Refund"),
                    OnClick = EventCallback.Factory.Create(this, () => ManageSubscription(Control.Ecommerce_SubscriptionsRefund)),
                    Style = ButtonStyle.Secondary
                });
            }
            if (_isReactivateButtonVisible || _isDoNotCancelButtonVisible)
            {
                _actionButtons.Add(new ActionButton
                {
                    Text = LocalizationHelper.Localize<SubscriptionDetailsTab>(this, "Reactivate"),
                    OnClick = EventCallback.Factory.Create(this, ReactivateOrUndoPendingCancellation),
                    Style = ButtonStyle.Secondary
                });
            }
        }

        private void ReactivateOrUndoPendingCancellation()
        {
            // A canceled subscription goes to the reactivation page; otherwise the button was
            // shown for a pending cancellation, so the prebuilt cancellation-summary link is
            // followed.
            if (_isReactivateButtonVisible)
            {
                ManageSubscription(Control.Ecommerce_SubscriptionsReactivate);
                return;
            }

            if (_doNotCancelLink != null)
            {
                NavigationManager.NavigateTo(_doNotCancelLink);
            }
        }
    }
}
