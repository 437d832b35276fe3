/*
 * Blazor page that creates a customer administrator or reseller administrator account under the
 * owner given by the userId query value. On first render, LoadAsync fetches account summary letter
 * settings, the Microsoft login flag, ConnectWise access and integration flags, quotas and the
 * owner's name in parallel. It then applies the quota limits and copies role-specific policy
 * defaults into Model. The render tree is built by hand and shows one of three states: a spinner,
 * a load error with retry, or a header, quota alerts and an edit form whose valid submit posts
 * Model through AddCustomer. Model and the private flags are the state shared between loading,
 * event handlers and rendering, and changing the role reloads the policy defaults.
 */
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Address;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.MaskedInput;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Linq.Expressions;
using PortalEditForm = TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Customers;

/// <summary>
/// Both routes reach the same page, and UserId comes from the query string on either one.
/// </summary>
[Authorize]
[Layout(typeof(Shared.MainLayout))]
[Route("/account/customers/create")]
[Route("/account/create-customer")]
public class Create : ComponentBase
{
    [Inject] AuthStateProvider Auth { get; set; } = null!;
    [Inject] NavigationManager NavigationManager { get; set; } = null!;
    [Inject] IAuthController AuthController { get; set; } = null!;
    [Inject] IUsersController UsersController { get; set; } = null!;
    [Inject] IUserSettingsController UserSettingsController { get; set; } = null!;
    [Inject] ITalleRexAccountProfilePoliciesController PoliciesController { get; set; } = null!;
    [Inject] IStringLocalizer<UserStatusUi> LocUserStatus { get; set; } = null!;
    [Inject] IStringLocalizer<UserRoleUi> LocUserRole { get; set; } = null!;
    [Inject] IJSRuntime Js { get; set; } = null!;
    [Inject] public IConnectWiseController ConnectWiseController { get; set; } = null!;
    [Inject] public ISystemController SystemController { get; set; } = null!;

    /// <summary>
    /// When the query has no userId this stays 0, and 0 is still passed as the owner to the
    /// settings, quota-count and policy calls. Only the owner-name lookup skips values of 0 or
    /// below.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// Starts as true so the first render, which happens before OnAfterRenderAsync starts loading,
    /// shows the spinner rather than an empty form.
    /// </summary>
    private bool _isLoading = true;
    private bool _isMsExternalLoginEnabled;
    /// <summary>
    /// Set when the owner's summary letter settings have EnableLetter false. It forces
    /// SendAccountSummaryLetter to false in the policy defaults, disables that checkbox and shows
    /// the hint alert.
    /// </summary>
    private bool _accountSummaryEmailDisabled;
    private bool _loadFailed;
    private bool _isSaving;
    private bool _connectWiseSettingsVisible;
    /// <summary>
    /// Stays true unless ApplyQuotaLimits finds a reseller quota whose value is exactly 0.
    /// </summary>
    private bool _isAllowToCreateResellers = true;
    private bool _isCustomerQuotaExceeded;
    private string? _ownerName;
    /// <summary>
    /// Get-only, so the same instance lives for the whole page. It is both the EditForm model and
    /// the payload sent to AddCustomer, and every editor writes straight into it.
    /// </summary>
    private UserCreationModel Model { get; } = new();

    /// <summary>
    /// Recomputed on each access, so the labels follow the current culture. Only these two roles
    /// can be picked.
    /// </summary>
    private IReadOnlyList<DropdownSelectorItem<UserRoleUi>> RoleItems => [
        new(UserRoleUi.CustomerAdministrator, LocUserRole[nameof(UserRoleUi.CustomerAdministrator)]),
        new(UserRoleUi.ResellerAdministrator, LocUserRole[nameof(UserRoleUi.ResellerAdministrator)])];

    /// <summary>
    /// Passed as ExcludeArray to the status dropdown, so these two values can never be chosen here.
    /// </summary>
    private static readonly UserStatusUi[] SystemOnlyStatuses = [UserStatusUi.AdministratorStart, UserStatusUi.AdministratorDelete];

    /// <summary>
    /// Both alerts depend on the role selected right now, so switching the role can show or hide an
    /// alert and the save button without reloading anything. For example, with the customer quota
    /// exceeded and resellers allowed, picking ResellerAdministrator makes IsSubmitAllowed true.
    /// </summary>
    private bool IsCustomerQuotaAlertVisible => Model.Role == UserRoleUi.CustomerAdministrator && _isCustomerQuotaExceeded;
    private bool IsResellerQuotaAlertVisible => Model.Role == UserRoleUi.ResellerAdministrator && !_isAllowToCreateResellers;
    /// <summary>
    /// At most one of the two alerts can be true at a time, because each one requires a different
    /// value of Model.Role.
    /// </summary>
    private bool IsSubmitAllowed => !IsCustomerQuotaAlertVisible && !IsResellerQuotaAlertVisible;

    /// <summary>
    /// Loading here rather than in OnInitializedAsync lets the spinner render first. A finished
    /// OnAfterRenderAsync does not re-render by itself, so LoadAsync calls StateHasChanged on its
    /// own.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            await LoadAsync();
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    private async Task LoadAsync()
    {
        // Resetting both flags and re-rendering matters when Retry calls this again from the error
        // state: the spinner replaces the error view while the calls run.
        _isLoading = true;
        _loadFailed = false;
        StateHasChanged();

        try
        {
            var currentUser = await Auth.GetCurrentUser();
            // Customer administrators are sent home. The return happens inside the try block, so
            // the finally block still clears _isLoading and re-renders before the navigation takes
            // effect.
            if (currentUser.Role == UserRoleUi.CustomerAdministrator)
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<Create>(this, "UnauthorizedAccess"));
                NavigationManager.NavigateTo(UrlInfoAddressHelper.Home, false);
                return;
            }

            // Must be set before LoadPolicyAndSetDefaults, which reads Model.OwnerId to choose
            // whose policy to fetch.
            Model.OwnerId = UserId;

            // All six calls start here without being awaited, so they run at the same time.
            var summaryLetterTask = UserSettingsController.GetAccountSummaryLetterSettings(UserId);
            var externalLoginTask = AuthController.IsExternalLoginEnabled(ExternalLoginTypeUi.MicrosoftAzureOAuth);
            var connectWiseAccessTask = ConnectWiseController.UserHaveAccessToEditConnectWiseCompanyId();
            var connectWiseEnabledTask = ConnectWiseController.IsConnectWiseIntegrationEnabled();
            var quotasTask = SystemController.GetAccountManagementQuotas();
            var ownerTask = LoadOwnerNameAsync();

            // If any task fails, WhenAll throws and the catch block below marks the load as
            // failed. After this line every task has finished, so the awaits that follow only read
            // results.
            await Task.WhenAll(summaryLetterTask, externalLoginTask, connectWiseAccessTask, connectWiseEnabledTask, quotasTask, ownerTask);

            var summaryLetter = await summaryLetterTask;
            // A null settings result leaves _accountSummaryEmailDisabled false, so the letter
            // option stays enabled.
            if (summaryLetter != null)
            {
                _accountSummaryEmailDisabled = !summaryLetter.EnableLetter;
            }

            var isExternalLoginEnabled = await externalLoginTask;
            _isMsExternalLoginEnabled = isExternalLoginEnabled;
            var canEditConnectWiseCompanyId = await connectWiseAccessTask;
            // The ConnectWise fields appear only when both the user's edit access and the
            // integration flag are true. The && short-circuits, but the second task has already
            // finished, so skipping it only skips reading its result.
            var isConnectWiseEnabled = canEditConnectWiseCompanyId && await connectWiseEnabledTask;
            _connectWiseSettingsVisible = isConnectWiseEnabled;
            _ownerName = await ownerTask;
            var quotas = await quotasTask;
            // These run one after the other and after the flags above. LoadPolicyAndSetDefaults
            // reads _accountSummaryEmailDisabled, which must already be set at this point.
            await ApplyQuotaLimits(quotas);
            await LoadPolicyAndSetDefaults();
        }
        catch (Exception ex)
        {
            // The flag switches BuildPageContent to the error state, which offers Cancel and a
            // Retry that reruns this method.
            _loadFailed = true;
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<Create>(this, "Error_LoadFailed"));
        }
        finally
        {
            _isLoading = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Picks the customer or reseller policy endpoint from the current Model.Role, so RoleChanged
    /// must set the role before calling this. Each call overwrites the two-factor provider, mail
    /// format, status, summary letter flag and country. Anything the user chose in those five
    /// fields is lost when the role changes, while the other fields keep their values.
    /// </summary>
    private async Task LoadPolicyAndSetDefaults()
    {
        Model.Policy = Model.Role == UserRoleUi.CustomerAdministrator
            ? await PoliciesController.GetCustomerAccountProfilePolicySettings(Model.OwnerId)
            : await PoliciesController.GetResellerAccountProfilePolicySettings(Model.OwnerId);

        Model.TwoFactorProvider = Model.Policy.DefaultTwoFactorProvider;
        Model.MailFormat = Model.Policy.DefaultMailFormat;
        Model.Status = Model.Policy.DefaultStatus;
        // The policy default only takes effect when the letter is enabled. For example, a policy
        // default of true with the letter disabled in settings gives false.
        Model.SendAccountSummaryLetter = !_accountSummaryEmailDisabled && Model.Policy.DefaultSendAccountSummaryLetter;
        Model.Country = Model.Policy.DefaultCountry;
    }

    /// <summary>
    /// Returns null when UserId is 0 or negative, and the header then omits the owner badge.
    /// Otherwise it uses the owner's company name, falling back to the user name when the company
    /// name is blank.
    /// </summary>
    private async Task<string?> LoadOwnerNameAsync()
    {
        if (UserId <= 0)
        {
            return null;
        }

        var owner = await UsersController.GetUserInfo(UserId);
        return string.IsNullOrWhiteSpace(owner.CompanyName) ? owner.UserName : owner.CompanyName;
    }

    /// <summary>
    /// Each quota is matched by whether its QuotaName contains the role's enum name, and only the
    /// first match counts. A null QuotaName counts as no match.
    /// </summary>
    private async Task ApplyQuotaLimits(LicenseFileQuotaUi[] quotas)
    {
        var customerQuota = quotas.FirstOrDefault(x => x.QuotaName?.Contains(nameof(UserRoleUi.CustomerAdministrator)) ?? false);
        var resellerQuota = quotas.FirstOrDefault(x => x.QuotaName?.Contains(nameof(UserRoleUi.ResellerAdministrator)) ?? false);

        // A missing quota, a null value or a negative value leaves _isCustomerQuotaExceeded false.
        // A value of 0 marks the quota exceeded without calling GetUsersCount, because the ||
        // short-circuits. Any positive value is compared with the owner's current customer count:
        // with a quota of 5, a count of 5 is exceeded and a count of 4 is not.
        if (customerQuota != null && customerQuota.QuotaValue is >= 0)
        {
            _isCustomerQuotaExceeded = customerQuota.QuotaValue is 0
                                       || customerQuota.QuotaValue <= await UsersController.GetUsersCount(UserId, UserRoleUi.CustomerAdministrator);
        }

        // Only an exact 0 blocks resellers. Any other value, including a positive limit, leaves
        // resellers allowed, and no count is fetched for them.
        if (resellerQuota != null && resellerQuota.QuotaValue is 0)
        {
            _isAllowToCreateResellers = false;
        }
    }

    /// <summary>
    /// Called only through the EditForm's OnValidSubmit, so validation has already passed. Setting
    /// _isSaving before the first await lets the save button show its loading state while
    /// AddCustomer runs. On failure the error is reported and the form stays open with Model
    /// unchanged. The finally block then clears the loading state.
    /// </summary>
    private async Task HandleSubmit()
    {
        try
        {
            _isSaving = true;
            var userId = await UsersController.AddCustomer(Model);
            // The success message names the new account with the same fallback chain the header
            // uses.
            await JsHelper.ToastSuccess(Js, LocalizationHelper.LocalizeFormat<Create>(this, "Success_Created", GetHeaderTitle()));
            // Goes to the home page for the id that AddCustomer returned for the new account.
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Home_Index, userId));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isSaving = false;
        }
    }

    /// <summary>
    /// Sets the role first because LoadPolicyAndSetDefaults reads it. Exceptions from the policy
    /// call are not caught here.
    /// </summary>
    private async Task RoleChanged(UserRoleUi role)
    {
        Model.Role = role;
        await LoadPolicyAndSetDefaults();
    }

    /// <summary>
    /// A null from the dropdown keeps the current status, so Model.Status is never cleared. The two
    /// handlers below apply the same rule.
    /// </summary>
    private void StatusChanged(UserStatusUi? status)
    {
        Model.Status = status ?? Model.Status;
    }

    private void MailFormatChanged(MailFormatUi? mailFormat)
    {
        Model.MailFormat = mailFormat ?? Model.MailFormat;
    }

    private void TwoFactorProviderChanged(TwoFactorProviderUi? provider)
    {
        Model.TwoFactorProvider = provider ?? Model.TwoFactorProvider;
    }

    /// <summary>
    /// The controlTitle argument is ignored. Any role other than ResellerAdministrator gets the
    /// customer title.
    /// </summary>
    private string GetPageTitle(string controlTitle)
    {
        return Model.Role != UserRoleUi.ResellerAdministrator
            ? LocalizationHelper.Localize<Create>(this, "PageTitleCustomer")
            : LocalizationHelper.Localize<Create>(this, "PageTitleReseller");
    }

    /// <summary>
    /// Each step falls back to the next when blank. For example, FirstName "A" and LastName " "
    /// give "A"; blank names with a company name give the company name; then the username is tried;
    /// and with all of these blank, a localized new-customer or new-reseller title is used.
    /// </summary>
    private string GetHeaderTitle()
    {
        var fullName = string.Join(" ", new[] { Model.FirstName, Model.LastName }.Where(x => !string.IsNullOrWhiteSpace(x)));
        if (!string.IsNullOrWhiteSpace(fullName))
        {
            return fullName;
        }

        if (!string.IsNullOrWhiteSpace(Model.CompanyName))
        {
            return Model.CompanyName;
        }

        if (!string.IsNullOrWhiteSpace(Model.Username))
        {
            return Model.Username;
        }

        return Model.Role != UserRoleUi.ResellerAdministrator
            ? LocalizationHelper.Localize<Create>(this, "HeaderTitleNewCustomer")
            : LocalizationHelper.Localize<Create>(this, "HeaderTitleNewReseller");
    }

    /// <summary>
    /// As with the titles, every role except ResellerAdministrator gets the customer wording.
    /// </summary>
    private string GetSubmitButtonText()
    {
        return Model.Role != UserRoleUi.ResellerAdministrator
            ? LocalizationHelper.Localize<Create>(this, "btnCreateCustomer")
            : LocalizationHelper.Localize<Create>(this, "btnCreateReseller");
    }

    /// <summary>
    /// Returns to the customer list of the owner given by UserId. Used by both Cancel buttons.
    /// </summary>
    private void NavigateToCustomers()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.UserCustomers_Index, UserId));
    }

    private string Localize(string key) => LocalizationHelper.Localize<Create>(this, key);

    /// <summary>
    /// The render tree is written by hand, so each sequence number is a fixed constant per call
    /// site and must not be computed or reused inside one method, or Blazor's diffing will
    /// misalign. The page container performs the access check for the customers list with Write
    /// access and hosts BuildPageContent as its child content.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "customer-create");
        builder.OpenComponent<PageContainerExt>(2);
        builder.AddComponentParameter(3, "Control", Control.UserCustomers_Create);
        builder.AddComponentParameter(4, "GetTitle", new Func<string, string>(GetPageTitle));
        builder.AddComponentParameter(5, "CustomIconClass", "brilalin-user-plus");
        builder.AddComponentParameter(6, "ShowSpinner", false);
        builder.AddComponentParameter(7, "Class", "cc-page-container");
        builder.AddComponentParameter(8, "ContainerClass", "");
        builder.AddComponentParameter(9, "BodyClass", "customer-create-body");
        builder.AddComponentParameter(10, "AccessControl", Control.UserCustomers_Index);
        builder.AddComponentParameter(11, "Access", (AuthAccessType?)AuthAccessType.Write);
        builder.AddAttribute(12, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// The loading, error and form states are separate because of the early returns. Each state
    /// uses its own sequence range (0–5, 10–17 and 20 onward), so switching state replaces the
    /// markup instead of patching it.
    /// </summary>
    private void BuildPageContent(RenderTreeBuilder builder)
    {
        if (_isLoading)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "cc-loading");
            builder.AddAttribute(2, "role", "status");
            builder.AddAttribute(3, "aria-live", "polite");
            builder.OpenComponent<Spinner>(4);
            builder.AddComponentParameter(5, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
            return;
        }

        if (_loadFailed)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "cc-error-state");
            builder.AddAttribute(12, "role", "alert");
            BuildAlert(builder, 13, AlertStyle.Danger, "cc-error", "Error_LoadFailed");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "cc-error-actions");
            // Cancel leaves for the customer list, while Retry reruns LoadAsync on the same page
            // instance.
            BuildButton(builder, 16, ButtonStyle.Secondary, null, EventCallback.Factory.Create(this, NavigateToCustomers), "Cancel");
            BuildButton(builder, 17, ButtonStyle.Primary, "brilalin-refresh", EventCallback.Factory.Create(this, LoadAsync), "Retry");
            builder.CloseElement();
            builder.CloseElement();
            return;
        }

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "cc-header");
        // A fixed icon added as raw markup, hidden from screen readers.
        builder.AddMarkupContent(22, "<span class=\"cc-header-icon\" aria-hidden=\"true\"><i class=\"brilalin-user-plus\"></i></span>");
        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "cc-header-text");
        builder.OpenElement(25, "h3");
        builder.AddAttribute(26, "class", "cc-header-title");
        builder.AddContent(27, GetHeaderTitle());
        builder.CloseElement();
        builder.OpenElement(28, "div");
        builder.AddAttribute(29, "class", "cc-header-badges");
        builder.OpenElement(30, "span");
        builder.AddAttribute(31, "class", "cc-badge cc-badge--accent");
        // The role and status badges look up the localizer by enum name, so they follow dropdown
        // changes on the next render.
        builder.AddContent(32, LocUserRole[Model.Role.ToString()].Value);
        builder.CloseElement();
        builder.OpenElement(33, "span");
        builder.AddAttribute(34, "class", "cc-badge");
        builder.AddContent(35, LocUserStatus[Model.Status.ToString()].Value);
        builder.CloseElement();
        if (!string.IsNullOrWhiteSpace(_ownerName))
        {
            builder.OpenElement(36, "span");
            builder.AddAttribute(37, "class", "cc-badge");
            builder.AddMarkupContent(38, "<i class=\"brilalin-user\" aria-hidden=\"true\"></i>");
            builder.AddContent(39, _ownerName);
            builder.CloseElement();
        }
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();

        // The wrapper appears only when an alert is visible, and by the role checks above it holds
        // exactly one alert.
        if (IsCustomerQuotaAlertVisible || IsResellerQuotaAlertVisible)
        {
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "cc-form-error");
            builder.AddAttribute(42, "role", "alert");
            if (IsCustomerQuotaAlertVisible)
            {
                BuildAlert(builder, 43, AlertStyle.Danger, "cc-error", "CustomerQuotaExceeded");
            }
            if (IsResellerQuotaAlertVisible)
            {
                BuildAlert(builder, 44, AlertStyle.Danger, "cc-error", "ResellerQuotaDisabled");
            }
            builder.CloseElement();
        }

        // The child content ignores the EditContext argument and always renders BuildFormContent
        // against Model.
        builder.OpenComponent<PortalEditForm>(50);
        builder.AddComponentParameter(51, "Model", Model);
        builder.AddComponentParameter(52, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
        builder.AddAttribute(53, "ChildContent", (RenderFragment<EditContext>)(_ => BuildFormContent));
        builder.CloseComponent();
    }

    /// <summary>
    /// The general section is laid out inline, the remaining sections are collapsible panels, and
    /// the ConnectWise panel is added only when LoadAsync found both access and integration
    /// enabled. The action bar comes after all sections.
    /// </summary>
    private void BuildFormContent(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "cc-form-content");

        builder.OpenElement(2, "section");
        builder.AddAttribute(3, "class", "cc-section");
        builder.AddAttribute(4, "aria-labelledby", "customer-general");
        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "cc-section-heading");
        builder.OpenElement(7, "h3");
        builder.AddAttribute(8, "id", "customer-general");
        builder.AddContent(9, Localize("Section_General"));
        builder.CloseElement();
        builder.OpenElement(10, "p");
        builder.AddContent(11, Localize("Section_GeneralDescription"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "cc-fields-grid");
        // The role dropdown goes through RoleChanged, which refetches the policy and resets the
        // defaulted fields, unlike the plain setters used by the other editors.
        BuildField(builder, 14, "cc-field", () => Model.Role, editor =>
        {
            editor.OpenComponent<DropdownSelector<UserRoleUi>>(0);
            editor.AddComponentParameter(1, "Class", "styled-as-input");
            editor.AddComponentParameter(2, "Items", RoleItems);
            editor.AddComponentParameter(3, "SelectedValue", Model.Role);
            editor.AddComponentParameter(4, "SelectedValueChanged", EventCallback.Factory.Create<UserRoleUi>(this, RoleChanged));
            editor.CloseComponent();
        });
        BuildField(builder, 15, "cc-field", () => Model.Status, editor =>
        {
            editor.OpenComponent<EnumDropdownSelector<UserStatusUi>>(0);
            editor.AddComponentParameter(1, "Class", "styled-as-input");
            editor.AddComponentParameter(2, "Value", (UserStatusUi?)Model.Status);
            editor.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<UserStatusUi?>(this, StatusChanged));
            editor.AddComponentParameter(4, "ExcludeArray", SystemOnlyStatuses);
            editor.CloseComponent();
        });
        BuildTextField(builder, 16, "cc-field", () => Model.Username, Model.Username, value => Model.Username = value);
        BuildTextField(builder, 17, "cc-field", () => Model.SubscriberNumber, Model.SubscriberNumber, value => Model.SubscriberNumber = value);
        BuildTextField(builder, 18, "cc-field", () => Model.FirstName, Model.FirstName, value => Model.FirstName = value);
        BuildTextField(builder, 19, "cc-field", () => Model.LastName, Model.LastName, value => Model.LastName = value);
        BuildTextField(builder, 20, "cc-field-wide", () => Model.CompanyName, Model.CompanyName, value => Model.CompanyName = value);
        // The upload editor reports two ids, and both are written to Model: the photo and its
        // thumbnail.
        BuildField(builder, 21, "cc-field-wide cc-photo-field", () => Model.PhotoFileId, editor =>
        {
            editor.OpenComponent<ImageUploadExt>(0);
            editor.AddComponentParameter(1, "IsSaveThumbnail", true);
            editor.AddComponentParameter(2, "FileId", Model.PhotoFileId);
            editor.AddComponentParameter(3, "FileIdChanged", EventCallback.Factory.Create<int>(this, value => Model.PhotoFileId = value));
            editor.AddComponentParameter(4, "ThumbnailFileId", Model.ThumbnailFileId);
            editor.AddComponentParameter(5, "ThumbnailFileIdChanged", EventCallback.Factory.Create<int?>(this, value => Model.ThumbnailFileId = value));
            editor.CloseComponent();
        });
        builder.CloseElement();
        builder.CloseElement();

        // Each panel call gets its own outer sequence number, and BuildPanel opens a region so the
        // panels' inner numbers do not collide.
        BuildPanel(builder, 22, "Section_Security", "Section_SecurityDescription", BuildSecurityFields);
        BuildPanel(builder, 23, "Section_Mail", "Section_MailDescription", BuildMailFields);
        BuildPanel(builder, 24, "ContactInformation", "Section_ContactDescription", BuildContactFields);
        if (_connectWiseSettingsVisible)
        {
            BuildPanel(builder, 25, "ConnectWiseSettings", "Section_ConnectWiseDescription", BuildConnectWiseFields);
        }
        builder.CloseElement();

        builder.OpenElement(26, "div");
        builder.AddAttribute(27, "class", "cc-actions");
        builder.OpenComponent<SubmitButtonsPanel>(28);
        builder.AddComponentParameter(29, "ClearContainerStyle", true);
        builder.AddComponentParameter(30, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(31, "CancelAndExitButtonText", Localize("Cancel"));
        builder.AddComponentParameter(32, "OnCancelAndExitClick", EventCallback.Factory.Create(this, NavigateToCustomers));
        // The save button is hidden whenever a quota alert is visible, so a blocked role cannot be
        // submitted. Cancel is always shown.
        builder.AddComponentParameter(33, "ShowSaveButton", IsSubmitAllowed);
        builder.AddComponentParameter(34, "SaveButtonText", GetSubmitButtonText());
        builder.AddComponentParameter(35, "CompactSaveButtonText", Localize("btnCreateCompact"));
        builder.AddComponentParameter(36, "IsSaveLoading", _isSaving);
        builder.AddComponentParameter(37, "SaveAccess", (AuthAccessType?)AuthAccessType.Write);
        builder.CloseComponent();
        builder.CloseElement();
    }

    /// <summary>
    /// The password component receives the owner's UserId and both values with their expressions,
    /// so validation messages bind to Model.Password and Model.PasswordConfirmation.
    /// </summary>
    private void BuildSecurityFields(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "cc-field-wide cc-password");
        builder.OpenComponent<PasswordComponentFor>(2);
        builder.AddComponentParameter(3, "UserId", (int?)UserId);
        builder.AddComponentParameter(4, "PasswordPolicyType", PasswordPolicyType.Default);
        builder.AddComponentParameter(5, "GeneratePasswordButtonStyle", ButtonStyle.Secondary);
        builder.AddComponentParameter(6, "GeneratePasswordIconClass", "brilalin-refresh");
        builder.AddComponentParameter(7, "IsPasswordGenerate", true);
        builder.AddComponentParameter(8, "Password", Model.Password);
        builder.AddComponentParameter(9, "PasswordChanged", EventCallback.Factory.Create<string>(this, value => Model.Password = value));
        builder.AddComponentParameter(10, "PasswordExpression", (Expression<Func<string>>)(() => Model.Password));
        builder.AddComponentParameter(11, "ConfirmPassword", Model.PasswordConfirmation);
        builder.AddComponentParameter(12, "ConfirmPasswordChanged", EventCallback.Factory.Create<string>(this, value => Model.PasswordConfirmation = value));
        builder.AddComponentParameter(13, "ConfirmPasswordExpression", (Expression<Func<string>>)(() => Model.PasswordConfirmation));
        builder.CloseComponent();
        builder.CloseElement();

        BuildField(builder, 14, "cc-field-wide", () => Model.TwoFactorProvider, editor =>
        {
            editor.OpenComponent<EnumDropdownSelector<TwoFactorProviderUi>>(0);
            editor.AddComponentParameter(1, "Class", "styled-as-input");
            editor.AddComponentParameter(2, "Value", (TwoFactorProviderUi?)Model.TwoFactorProvider);
            editor.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<TwoFactorProviderUi?>(this, TwoFactorProviderChanged));
            editor.CloseComponent();
        });

        // The checkbox appears only when Microsoft external login is enabled. Otherwise
        // RequireExternalLogin keeps whatever value Model already holds.
        if (_isMsExternalLoginEnabled)
        {
            builder.OpenElement(15, "div");
            builder.AddAttribute(16, "class", "cc-field-wide cc-checkbox-field");
            builder.OpenComponent<CheckBoxWithValidatorFor<bool>>(17);
            builder.AddComponentParameter(18, "For", (Expression<Func<bool>>)(() => Model.RequireExternalLogin));
            builder.AddComponentParameter(19, "Checked", Model.RequireExternalLogin);
            builder.AddComponentParameter(20, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Model.RequireExternalLogin = value));
            builder.CloseComponent();
            builder.CloseElement();
        }
    }

    private void BuildMailFields(RenderTreeBuilder builder)
    {
        BuildTextField(builder, 0, "cc-field", () => Model.Email, Model.Email, value => Model.Email = value);
        BuildTextField(builder, 1, "cc-field", () => Model.SecondaryEmail, Model.SecondaryEmail, value => Model.SecondaryEmail = value);
        BuildField(builder, 2, "cc-field-wide", () => Model.MailFormat, editor =>
        {
            editor.OpenComponent<EnumDropdownSelector<MailFormatUi>>(0);
            editor.AddComponentParameter(1, "Class", "styled-as-input");
            editor.AddComponentParameter(2, "Value", (MailFormatUi?)Model.MailFormat);
            editor.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<MailFormatUi?>(this, MailFormatChanged));
            editor.CloseComponent();
        });

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "cc-field-wide cc-checkbox-field");
        builder.OpenComponent<CheckBoxWithValidatorFor<bool>>(5);
        // When the letter is disabled in settings, the checkbox is locked and its value was
        // already forced to false by LoadPolicyAndSetDefaults.
        builder.AddComponentParameter(6, "Disabled", _accountSummaryEmailDisabled);
        builder.AddComponentParameter(7, "For", (Expression<Func<bool>>)(() => Model.SendAccountSummaryLetter));
        builder.AddComponentParameter(8, "Checked", Model.SendAccountSummaryLetter);
        builder.AddComponentParameter(9, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => Model.SendAccountSummaryLetter = value));
        builder.CloseComponent();
        builder.CloseElement();

        if (_accountSummaryEmailDisabled)
        {
            builder.OpenElement(10, "div");
            builder.AddAttribute(11, "class", "cc-field-wide");
            BuildAlert(builder, 12, AlertStyle.Info, "cc-hint-alert", "EnableAccountSummaryLetter");
            builder.CloseElement();
        }
    }

    /// <summary>
    /// Model.Country drives the state list, the zip mask and the phone inputs. When no country is
    /// set, each of them receives null through the ?. operator.
    /// </summary>
    private void BuildContactFields(RenderTreeBuilder builder)
    {
        BuildField(builder, 0, "cc-field-wide", () => Model.Address, editor =>
        {
            editor.OpenComponent<TextAreaInput>(0);
            editor.AddComponentParameter(1, "Value", Model.Address);
            editor.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Address = value));
            editor.CloseComponent();
        });
        BuildTextField(builder, 1, "cc-field", () => Model.City, Model.City, value => Model.City = value);
        BuildField(builder, 2, "cc-field", () => Model.Country, editor =>
        {
            editor.OpenComponent<CountrySelector>(0);
            editor.AddComponentParameter(1, "HideCheckmarks", false);
            editor.AddComponentParameter(2, "Country", Model.Country);
            editor.AddComponentParameter(3, "CountryChanged", EventCallback.Factory.Create<CountryUi>(this, value => Model.Country = value));
            editor.CloseComponent();
        });
        BuildField(builder, 3, "cc-field", () => Model.State, editor =>
        {
            editor.OpenComponent<StateSelector>(0);
            editor.AddComponentParameter(1, "CountryCode", Model.Country?.Code);
            editor.AddComponentParameter(2, "HideCheckmarks", false);
            editor.AddComponentParameter(3, "SelectedValue", Model.State);
            editor.AddComponentParameter(4, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => Model.State = value));
            editor.CloseComponent();
        });
        BuildField(builder, 4, "cc-field", () => Model.Zip, editor =>
        {
            editor.OpenComponent<MaskedInput>(0);
            // The selected country's postal pattern is used as a regular expression mask, so
            // changing the country changes what the zip field accepts.
            editor.AddComponentParameter(1, "Mask", Model.Country?.PostalCodePattern);
            editor.AddComponentParameter(2, "IsRegEx", true);
            editor.AddComponentParameter(3, "Value", Model.Zip);
            editor.AddComponentParameter(4, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Zip = value));
            editor.CloseComponent();
        });
        BuildPhoneField(builder, 5, "cc-field", () => Model.PrimaryPhone, Model.PrimaryPhone, value => Model.PrimaryPhone = value);
        BuildPhoneField(builder, 6, "cc-field", () => Model.MobilePhone, Model.MobilePhone, value => Model.MobilePhone = value);
        BuildPhoneField(builder, 7, "cc-field-wide", () => Model.Fax, Model.Fax, value => Model.Fax = value);
    }

    private void BuildConnectWiseFields(RenderTreeBuilder builder)
    {
        BuildTextField(builder, 0, "cc-field-wide", () => Model.ConnectWiseCompanyId, Model.ConnectWiseCompanyId, value => Model.ConnectWiseCompanyId = value);
    }

    /// <summary>
    /// OpenRegion gives the panel's inner sequence numbers their own scope, so this helper can
    /// restart at 0 and still be called several times from one parent. The caller's fields fragment
    /// is placed inside the grid under the localized description.
    /// </summary>
    private void BuildPanel(RenderTreeBuilder builder, int sequence, string headerKey, string descriptionKey, RenderFragment fields)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<CollapsedPanel>(0);
        builder.AddComponentParameter(1, "ThinLayout", false);
        builder.AddComponentParameter(2, "Bordered", false);
        builder.AddComponentParameter(3, "Class", "cc-panel");
        builder.AddComponentParameter(4, "BodyClass", "cc-panel-body");
        builder.AddAttribute(5, "Header", (RenderFragment)(header => header.AddContent(0, Localize(headerKey))));
        builder.AddAttribute(6, "Body", (RenderFragment)(body =>
        {
            body.OpenElement(0, "p");
            body.AddAttribute(1, "class", "cc-section-description");
            body.AddContent(2, Localize(descriptionKey));
            body.CloseElement();
            body.OpenElement(3, "div");
            body.AddAttribute(4, "class", "cc-fields-grid");
            body.AddContent(5, fields);
            body.CloseElement();
        }));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    /// <summary>
    /// Wraps any editor in a labeled container bound to the field expression, which the label and
    /// validation use to find the Model property. The region scopes sequence numbers the same way
    /// as in BuildPanel.
    /// </summary>
    private void BuildField<T>(RenderTreeBuilder builder, int sequence, string cssClass, Expression<Func<T>> field, RenderFragment editor)
    {
        builder.OpenRegion(sequence);
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", cssClass);
        builder.OpenComponent<EditorWithLabelFor<T>>(2);
        builder.AddComponentParameter(3, "For", field);
        builder.AddAttribute(4, "ChildContent", editor);
        builder.CloseComponent();
        builder.CloseElement();
        builder.CloseRegion();
    }

    /// <summary>
    /// The value is captured when this fragment is built and refreshed on every render. Changes
    /// flow back only through valueChanged.
    /// </summary>
    private void BuildTextField(RenderTreeBuilder builder, int sequence, string cssClass, Expression<Func<string>> field, string value, Action<string> valueChanged)
    {
        BuildField(builder, sequence, cssClass, field, editor =>
        {
            editor.OpenComponent<TextInput<string>>(0);
            editor.AddComponentParameter(1, "Value", value);
            editor.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
            editor.CloseComponent();
        });
    }

    /// <summary>
    /// Like BuildTextField, but the phone input also receives the current country code, which is
    /// null when no country is set.
    /// </summary>
    private void BuildPhoneField(RenderTreeBuilder builder, int sequence, string cssClass, Expression<Func<string>> field, string value, Action<string> valueChanged)
    {
        BuildField(builder, sequence, cssClass, field, editor =>
        {
            editor.OpenComponent<PhoneInputExt>(0);
            editor.AddComponentParameter(1, "Country", Model.Country?.Code);
            editor.AddComponentParameter(2, "Value", value);
            editor.AddComponentParameter(3, "ValueChanged", EventCallback.Factory.Create<string>(this, valueChanged));
            editor.CloseComponent();
        });
    }

    /// <summary>
    /// The text is looked up by key when the alert renders.
    /// </summary>
    private void BuildAlert(RenderTreeBuilder builder, int sequence, AlertStyle style, string cssClass, string textKey)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Alert>(0);
        builder.AddComponentParameter(1, "Style", style);
        builder.AddComponentParameter(2, "Class", cssClass);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)(content => content.AddContent(0, Localize(textKey))));
        builder.CloseComponent();
        builder.CloseRegion();
    }

    private void BuildButton(RenderTreeBuilder builder, int sequence, ButtonStyle style, string? iconClass, EventCallback onClick, string textKey)
    {
        builder.OpenRegion(sequence);
        builder.OpenComponent<Button>(0);
        builder.AddComponentParameter(1, "Type", ButtonType.Button);
        builder.AddComponentParameter(2, "Style", style);
        // When iconClass is null the parameter is left out rather than passed as null, so the
        // Button keeps its own default for IconClass.
        if (iconClass != null)
        {
            builder.AddComponentParameter(3, "IconClass", iconClass);
        }
        builder.AddComponentParameter(4, "OnClick", onClick);
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(0, Localize(textKey))));
        builder.CloseComponent();
        builder.CloseRegion();
    }
}
