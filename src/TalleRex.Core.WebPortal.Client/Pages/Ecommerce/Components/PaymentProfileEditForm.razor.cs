/*
 * Edits a single customer payment profile, either a new one (RecordId 0) or an existing one loaded
 * by id, and saves it through the ecommerce controller. OnParametersSetAsync fills the shared
 * state: _model, the current _paymentType, the payment type dropdown and, for resellers who may
 * import, the list of existing customer profiles. The change handlers then rewrite _model as the
 * user picks a payment type or an imported profile. SaveProfile validates through _form, stamps
 * ProfileType from _paymentType, and creates or updates the profile. Save and SaveAndExit raise
 * their callbacks only when that save succeeds.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.Address;

using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;
using TalleRex.Core.WebPortal.Dto.Ecommerce.PaymentProfiles;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Client.Pages.Ecommerce.Components;

public partial class PaymentProfileEditForm
{
    /// <summary>
    /// Profile being edited; it stays null until parameters are processed, and SaveProfile refuses
    /// to run while it is null.
    /// </summary>
    PaymentProfileModel? _model;
    /// <summary>
    /// Importable customer profiles for the first dropdown, with an empty-key placeholder always at
    /// index 0.
    /// </summary>
    DropdownItem<string>[]? _freeCustomerProfiles;
    /// <summary>
    /// Payment profiles of the chosen customer profile, rebuilt each time
    /// FreeCustomerProfileChanged gets a non-empty key.
    /// </summary>
    DropdownItem<string>[]? _paymentProfiles;
    EditForm? _form;
    string? _selectedFreeCustomerProfile;
    string? _selectedPaymentProfile;
    bool _isLoading;
    /// <summary>
    /// True only when the import list holds at least one real profile besides the placeholder.
    /// </summary>
    bool _isImportProfileEnabled;

    /// <summary>
    /// Raw import data, which both dropdown handlers and GetSelectedCustomerPaymentProfile use to
    /// look up the selected entries.
    /// </summary>
    CustomerProfileUi[]? _profiles;

    PaymentProfileTypeUi _paymentType;
    DropdownItem<PaymentProfileTypeUi>[]? _paymentTypes;

    [Parameter]
    public int UserId { get; set; }

    [Parameter]
    public int RecordId { get; set; }

    [Parameter]
    public string Context { get; set; }

    [Parameter]
    public bool Checkout { get; set; }

    [Parameter]
    public bool SaveAndExitButtonVisible { get; set; }

    [Parameter]
    public bool CancelAndExitButtonVisible { get; set; }

    [Parameter, EditorRequired]
    public EventCallback ProfileSaved { get; set; }

    /// <summary>
    /// Is invoked when user leaves the form.
    /// </summary>
    [Parameter, EditorRequired]
    public EventCallback OnExit { get; set; }

    [Parameter]
    public string FormClass { get; set; }

    [CascadingParameter]
    public ViewMode ViewMode { get; set; }

    [Inject]
    protected IEcommerceController EcommerceController { get; set; }

    [Inject]
    protected IUsersController UsersController { get; set; }

    [Inject]
    IHomeController HomeController { get; set; }

    [Inject]
    protected AuthStateProvider AuthStateProvider { get; set; }

    [Inject]
    public NavigationManager NavigationManager { get; set; }

    [Inject]
    public ITalleRexPoliciesController TalleRexPoliciesController { get; set; }

    [Inject]
    protected IJSRuntime Js { get; set; }

    /// <summary>
    /// Runs on every parameter update and reassigns _model each time, so any unsaved edits are
    /// replaced by freshly loaded data.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();

        var effectiveUser = await HomeController.GetEffectiveUserEditDetails();
        var subscriptionPolicy = await TalleRexPoliciesController.GetSubscriptionsPolicySettings(UserId);
        // A RecordId of 0 means a new profile, which always starts with the credit card type
        // selected.
        if (RecordId == 0)
        {
            _model = await GetNewPaymentProfile();
            _paymentType = PaymentProfileTypeUi.CreditCard;

            // Import is offered only when the subscription policy allows it, the effective user is
            // a reseller and the signed-in user also has Edit rights on Ecommerce.
            if (subscriptionPolicy.AuthorizeSettings.AllowExistingProfileImport && effectiveUser.RoleId == UserRoleUi.Reseller)
            {
                var authUser = await AuthStateProvider.GetCurrentUser();
                var perm = Client.Helpers.AuthHelper.GetPermission(authUser, TalleRex.Base.Access.PeerPerm.Ecommerce);

                if (perm.HasFlag(RoleAccessTypeUi.Edit))
                {
                    _profiles = await EcommerceController.GetCustomerProfilesForImport(UserId);
                    var options = _profiles.Select(x =>
                  {
                      return new DropdownItem<string>(x.CustomerProfileId, x.Email ?? string.Empty);
                  }).ToList();
                    // The placeholder goes in after mapping, so two importable profiles give three
                    // items and turn import on, while none gives one item and leaves it off.
                    options.Insert(0, new DropdownItem<string>(string.Empty, WebPortal.Shared.Helpers.LocalizationHelper.Localize<PaymentProfileEditForm>(this, "SelectPaymentProfile", null)));
                    _freeCustomerProfiles = options.ToArray();
                    _isImportProfileEnabled = _freeCustomerProfiles.Length > 1;
                }
            }
        }
        else
        {
            _model = await EcommerceController.GetCustomerPaymentProfile(UserId, RecordId);

            // The type comes from whichever sub-object is set, checked in the order BankAccount,
            // CreditCard, ACH; when none is set it falls back to CreditAccount.
            _paymentType = _model.BankAccount is not null
                ? PaymentProfileTypeUi.BankAccount
                : _model.CreditCard is not null
                    ? PaymentProfileTypeUi.CreditCard
                    : _model.ACHBankAccount is not null
                        ? PaymentProfileTypeUi.AchBankAccount
                        : PaymentProfileTypeUi.CreditAccount;
        }

        //find payment types
        var dbProfiles = await EcommerceController.GetPaymentProfileTypes(UserId);
        // The current type is merged in so an existing profile can show its own type, but it still
        // passes the policy filter. For example, with database types [CreditCard, PayPal], a
        // current type of BankAccount and only credit cards enabled, the result is [CreditCard].
        // PayPal is always dropped, and CreditAccount is kept whenever present.
        _paymentTypes = dbProfiles
            .Union(new[] { _paymentType })
            .Where(paymentProfileType => paymentProfileType != PaymentProfileTypeUi.PayPal)
            .Where(p => p == PaymentProfileTypeUi.CreditAccount ||
                        (p == PaymentProfileTypeUi.CreditCard && subscriptionPolicy.AuthorizeSettings.CreditCardEnabled) ||
                        (p == PaymentProfileTypeUi.BankAccount && subscriptionPolicy.AuthorizeSettings.BankAccountEnabled) ||
                        (p == PaymentProfileTypeUi.AchBankAccount && subscriptionPolicy.WellsFargoGatewaySettings.WellsFargoGwEnabled)
        )
            .Distinct()
            .Select(o => new DropdownItem<PaymentProfileTypeUi>(o, WebPortal.Shared.Helpers.LocalizationHelper.Localize(o)))
            .ToArray();
    }

    /// <summary>
    /// Asks the server for the user's default payment type, then returns a blank model prepared for
    /// that type.
    /// </summary>
    async Task<PaymentProfileModel> GetNewPaymentProfile()
    {
        var paymentType = await EcommerceController.GetDefaultPaymentProfileType(UserId);
        return await EcommerceController.GetUserPaymentProfile(UserId, paymentType);
    }

    /// <summary>
    /// Return true if success
    /// </summary>
    async Task<bool> SaveProfile()
    {
#pragma warning disable S2589
        // A failed validation or a missing model returns false before the loading flag is touched.
        if (!await _form?.Validate() || _model == null) return false;

        _isLoading = true;
        try
        {
            if (RecordId == 0)
            {
                // The selected customer profile key is passed along only when import is enabled;
                // otherwise a new customer profile is implied by null.
                var customerProfileId = _isImportProfileEnabled ? _selectedFreeCustomerProfile : null;
                if (_isImportProfileEnabled && !string.IsNullOrEmpty(_selectedFreeCustomerProfile))
                {
                    var paymentProfile = GetSelectedCustomerPaymentProfile();

                    _model.CustomerPaymentProfileId = _selectedPaymentProfile;
                    if (_model.CreditCard != null)
                    {
                        if (!string.IsNullOrEmpty(paymentProfile?.CreditCard?.CardNumber))
                        {
                            // The imported card number is left-padded with X to 16 characters, so
                            // "XXXX1234" becomes "XXXXXXXXXXXX1234", and the card code is replaced
                            // with a fixed mask.
                            _model.CreditCard.CardNumber = paymentProfile.CreditCard.CardNumber.PadLeft(16, 'X');
                            _model.CreditCard.CardCode = "XXX";
                        }
                    }
                }

                // ProfileType must be set from _paymentType just before sending, because type
                // changes only swap the sub-objects.
                SetProfileType();
                await EcommerceController.CreateCustomerPaymentProfile(UserId, _model, customerProfileId);
            }
            else
            {
                SetProfileType();
                await EcommerceController.UpdateCustomerPaymentProfile(UserId, _model);
            }

            return true;
        }
        catch (Exception ex)
        {
            // Any failure from create or update is shown as a toast, and the method then falls
            // through to return false.
            await Client.Helpers.ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Clears the loading flag after success and failure alike, including the early return
            // true.
            _isLoading = false;
        }

        return false;
#pragma warning restore S2589
    }

    void SetProfileType()
    {
        if (_model != null)
        {
            // Types without a mapping, such as PayPal, throw ArgumentOutOfRangeException, which
            // SaveProfile catches and shows as a toast.
            _model.ProfileType = _paymentType switch
            {
                PaymentProfileTypeUi.BankAccount => ProfileTypeUi.Echeck,
                PaymentProfileTypeUi.CreditCard => ProfileTypeUi.Echeck,
                PaymentProfileTypeUi.AchBankAccount => ProfileTypeUi.WellsFargo,
                PaymentProfileTypeUi.CreditAccount => ProfileTypeUi.CreditAccount,
                _ => throw new ArgumentOutOfRangeException("", WebPortal.Shared.Helpers.LocalizationHelper.Localize(this, "Not supported payment type"))
            };
        }
    }

    async Task FreeCustomerProfileChanged(string newVal)
    {
        // Choosing a customer profile fills the second dropdown and preselects its first payment
        // profile but leaves _model as it is. Choosing the placeholder reloads a blank default
        // model instead.
        _selectedFreeCustomerProfile = newVal;
        if (!string.IsNullOrEmpty(newVal))
        {
            _paymentProfiles = _profiles
              ?.FirstOrDefault(p => p.CustomerProfileId == newVal)
              ?.PaymentProfiles
              ?.Select(p => new DropdownItem<string>(p.CustomerPaymentProfileId, WebPortal.Shared.Helpers.LocalizationHelper.LocalizeFormat(this, "CardNumber", p.CreditCard?.CardNumber)))
              .ToArray();

            // Key is null when the customer profile has no payment profiles.
            _selectedPaymentProfile = _paymentProfiles?.FirstOrDefault()?.Key;
        }
        else
        {
            _model = await GetNewPaymentProfile();
        }
    }

    /// <summary>
    /// Replaces _model with a new one copied from the selected imported profile. It always builds a
    /// credit card sub-object with a masked code, turns a missing phone or fax into an empty string
    /// and a missing expiry into 0, and leaves _paymentType unchanged.
    /// </summary>
    void FreeCustomerPaymentProfileChanged(string newVal)
    {
        _selectedPaymentProfile = newVal;

        var paymentProfile = GetSelectedCustomerPaymentProfile();

        _model = new PaymentProfileModel
        {
            FirstName = paymentProfile?.FirstName,
            LastName = paymentProfile?.LastName,
            Company = paymentProfile?.Company,
            PhoneNumber = paymentProfile?.Phone ?? string.Empty,
            Fax = paymentProfile?.Fax ?? string.Empty,
            Address = paymentProfile?.Address,
            City = paymentProfile?.City,
            State = paymentProfile?.State,
            ZipCode = paymentProfile?.Zip,
            Country = paymentProfile?.Country,
            CreditCard =
                new()
                {
                    CardNumber = paymentProfile?.CreditCard?.CardNumber,
                    ExpirationDateYear = paymentProfile?.CreditCard?.ExpirationDateYear ?? 0,
                    ExpirationDateMonth = paymentProfile?.CreditCard?.ExpirationDateMonth ?? 0,
                    CardCode = "XXX"
                },
        };
    }

    /// <summary>
    /// Returns null when no profiles are loaded, the customer key does not match, or no payment
    /// profile has the selected id.
    /// </summary>
    CustomerPaymentProfileUi? GetSelectedCustomerPaymentProfile()
    {
        return _profiles
           ?.FirstOrDefault(p => p.CustomerProfileId == _selectedFreeCustomerProfile)
           ?.PaymentProfiles?.FirstOrDefault(pp => pp.CustomerPaymentProfileId == _selectedPaymentProfile);
    }

    /// <summary>
    /// Keeps exactly one payment sub-object non-null, which matches the inference order used when
    /// loading. With no model, nothing changes, including _paymentType.
    /// </summary>
    void PaymentTypeChanged(PaymentProfileTypeUi newVal)
    {
        if (_model is null)
        {
            return;
        }
        switch (newVal)
        {
            case PaymentProfileTypeUi.CreditCard:
                {
                    _model.BankAccount = null;
                    _model.CreditCard = new CustomerPaymentProfileCreditCardUi();
                    _model.ACHBankAccount = null;
                    _model.CreditAccount = null;

                    break;
                }

            case PaymentProfileTypeUi.BankAccount:
                {
                    _model.BankAccount = new CustomerPaymentProfileBankAccountUi();
                    _model.CreditCard = null;
                    _model.ACHBankAccount = null;
                    _model.CreditAccount = null;

                    break;
                }

            case PaymentProfileTypeUi.AchBankAccount:
                {
                    _model.ACHBankAccount = new BankInformationUi();

                    _model.BankAccount = null;
                    _model.CreditCard = null;
                    _model.CreditAccount = null;

                    break;
                }

            case PaymentProfileTypeUi.CreditAccount:
            // Any other value, such as PayPal, also gets a credit account object, while
            // _paymentType still takes the new value.
            default:
                {
                    _model.CreditAccount = new();

                    _model.BankAccount = null;
                    _model.CreditCard = null;
                    _model.ACHBankAccount = null;

                    break;
                }
        }

        _paymentType = newVal;
    }

    /// <summary>
    /// An empty URL is ignored; navigation stays client-side because forceLoad is false.
    /// </summary>
    void OnActionSelected(string actionUrl)
    {
        if (!string.IsNullOrEmpty(actionUrl))
        {
            NavigationManager.NavigateTo(actionUrl, false);
        }
    }

    /// <summary>
    /// The form is left only after a successful save; a failed save keeps it open with the error
    /// toast showing.
    /// </summary>
    async Task SaveAndExit()
    {
        var profileUpdated = await SaveProfile();

        if (profileUpdated)
        {
            await Exit();
        }
    }

    /// <summary>
    /// ProfileSaved is raised only after a successful save, and only when a handler is attached.
    /// </summary>
    async Task Save()
    {
        var profileUpdated = await SaveProfile();

        if (profileUpdated)
        {
            if (ProfileSaved.HasDelegate)
            {
                await ProfileSaved.InvokeAsync();
            }
        }
    }

    /// <summary>
    /// Does nothing when no OnExit handler is attached.
    /// </summary>
    async Task Exit()
    {
        if (OnExit.HasDelegate)
        {
            await OnExit.InvokeAsync();
        }
    }
}
