/*
 * Builds the account "edit details" page, which loads one user's editable profile, works out which
 * sections the viewer may see, renders the form, and saves it. OnInitializedAsync must run in a
 * fixed order: the model first, then the selected, effective and logged users, then the visibility
 * flags, then the reseller list and role choices. Those flags and lists are plain fields that the
 * render methods read directly. The render tree is written by hand, and the small Add* helpers
 * each use a fixed block of sequence numbers from a base value. SaveUserSubmit sends each section
 * to its own controller before returning to the account home page.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Pages.User.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Account;
using TalleRex.Core.WebPortal.Client.Shared.Address;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Ecommerce.ApiClients;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home;

/// <summary>
/// Page at /account/edit-details that needs an authorized user. The user being edited comes from
/// the "userId" query string value.
/// </summary>
[Microsoft.AspNetCore.Authorization.Authorize]
[Microsoft.AspNetCore.Components.Layout(typeof(Client.Shared.MainLayout))]
[Microsoft.AspNetCore.Components.Route("/account/edit-details")]
public class EditDetails : Microsoft.AspNetCore.Components.ComponentBase
{
    /// <summary>
    /// Bound from the query string. It is passed unchanged to every load, save and child component
    /// on the page.
    /// </summary>
    [Microsoft.AspNetCore.Components.Parameter]
    [Microsoft.AspNetCore.Components.SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Microsoft.AspNetCore.Components.Inject]
    private Microsoft.AspNetCore.Components.NavigationManager NavigationManager { get; set; } = null!;

    [Microsoft.AspNetCore.Components.Inject]
    private MenuSingleton Menu { get; set; } = null!;

    [Microsoft.AspNetCore.Components.Inject]
    private IUserSettingsController UserSettingsController { get; set; } = null!;

    [Microsoft.AspNetCore.Components.Inject]
    private IUsersController UsersController { get; set; } = null!;

    [Microsoft.AspNetCore.Components.Inject]
    private ISystemSettingsController SystemSettingsController { get; set; } = null!;

    [Microsoft.AspNetCore.Components.Inject]
    private IStringLocalizer<UserRoleUi> LocUserRole { get; set; } = null!;

    [Microsoft.AspNetCore.Components.Inject]
    private TalleRex.Core.WebPortal.Controllers.Packages.IPackageController PackageController { get; set; } = null!;

    [Microsoft.AspNetCore.Components.Inject]
    private TalleRex.Core.WebPortal.Controllers.Account.IPackageAddonsController PackageAddonsController { get; set; } = null!;

    [Microsoft.AspNetCore.Components.Inject]
    private ITalleRexPoliciesController BrilalinPoliciesController { get; set; } = null!;

    [Microsoft.AspNetCore.Components.Inject]
    private ITalleRexAccountProfilePoliciesController PoliciesController { get; set; } = null!;

    [Microsoft.AspNetCore.Components.Inject]
    private Microsoft.JSInterop.IJSRuntime Js { get; set; } = null!;

    [Microsoft.AspNetCore.Components.Inject]
    private IHomeController HomeController { get; set; } = null!;

    [Microsoft.AspNetCore.Components.Inject]
    private IEcommerceController EcommerceController { get; set; } = null!;

    [Microsoft.AspNetCore.Components.Inject]
    private IConnectWiseController ConnectWiseController { get; set; } = null!;

    [Microsoft.AspNetCore.Components.Inject]
    private IAuthController AuthController { get; set; } = null!;

    [Microsoft.AspNetCore.Components.Inject]
    private AuthStateProvider AuthStateProvider { get; set; } = null!;

    /// <summary>
    /// Built once from the enum when the component is created, so it does not depend on the loaded
    /// user.
    /// </summary>
    private readonly DropdownItem<MailFormatUi>[] _mailFormatList = EnumExtensions.GetDropdownItems<MailFormatUi>();
    /// <summary>
    /// Stays empty until InitializeRoles runs near the end of initialization. It is never rebuilt
    /// when the role changes.
    /// </summary>
    private DropdownItem<UserRoleUi>[] _roleList = [];
    private readonly DropdownItem<UserLoginStatusUi>[] _statusList = EnumExtensions.GetDropdownItems<UserLoginStatusUi>();

    /// <summary>
    /// Filled only when the reseller field is visible and the reseller lookup returns a list.
    /// Otherwise it stays null, and the reseller field that reads it is not rendered.
    /// </summary>
    private Select2Item[] ResellersList { get; set; } = null!;
    private IpRestrictUi IpRestrict { get; set; } = null!;

    /// <summary>
    /// The user being edited, loaded by the id from the query string.
    /// </summary>
    private UserUi SelectedUser { get; set; } = null!;

    /// <summary>
    /// Loaded from HomeController without an id. The visibility rules compare its role and id with
    /// SelectedUser.
    /// </summary>
    private UserPeerEditDetailsModel EffectiveUser { get; set; } = null!;

    /// <summary>
    /// Loaded by the GetUserInfo overload that takes no id. Only InitializeRoles uses it, to decide
    /// whether the reseller role is offered.
    /// </summary>
    private UserUi LoggedUser { get; set; } = null!;

    /// <summary>
    /// Set through the reference capture in BuildPageContent, so it stays null until the dialog has
    /// rendered once.
    /// </summary>
    private ChangeResellerModalDialog _changeResellerModalDialog = null!;
    private PackageDetailsUi[] _packageDetails = null!;
    private List<HostingPlanInfoUi> _hostingPlanInfo = null!;
    /// <summary>
    /// The reseller shown in the reseller dropdown. It starts as the selected user's owner and
    /// changes only after OnResellerChanged passes its checks.
    /// </summary>
    private int _resellerId;
    /// <summary>
    /// Guards SaveUserSubmit against re-entry and drives both the page spinner and the save
    /// button's loading state.
    /// </summary>
    private bool _isLoading;
    private bool _editAdminAccount;
    private bool _isMsExternalLoginEnabled;
    private bool _visibleReseller;
    private bool _canViewUserCustomers;
    private bool _isPeerOwner;
    private bool _customerConnectWiseSettingsVisible;
    private bool _settingsRestrictionVisible;
    private bool _customerEcommerceVisible;
    /// <summary>
    /// Kept apart from Model because the e-commerce email is saved through EcommerceController, not
    /// with the other user details.
    /// </summary>
    private string _ecommerceEmail = string.Empty;
    /// <summary>
    /// Stays null unless the viewer has the cPanel-connect view permission. Its IsEnabled flag
    /// decides whether the DNS section is both rendered and saved.
    /// </summary>
    private DnsCredentialsInfoUi? _dnsCredentials;

    /// <summary>
    /// The object the form edits and saves. While it is null, BuildPageContent renders only a
    /// spinner.
    /// </summary>
    private UserPeerEditDetailsModel Model { get; set; } = null!;

    protected override async Task OnInitializedAsync()
    {
        // Loaded first, because SetPolicy and the IP restriction lookup below both read Model.
        Model = await HomeController.GetUserEditDetails(UserId);

        var loggedUser = await AuthStateProvider.GetCurrentUser();
        // The customer-networks view permission is stored here because SetVisible needs it to
        // decide whether the reseller field appears.
        _canViewUserCustomers = AuthHelper.GetPermission(loggedUser, PeerPerm.CustomerNetworks).HasFlag(RoleAccessTypeUi.View);

        // Loads the account profile policy that fits the role in the loaded model.
        await SetPolicy();
        // Must come before SetVisible and InitializeRoles, which skip their user-based logic while
        // any of the three users is still null.
        await BindUser();
        // Must come before BindResellers, because the reseller list is fetched only when
        // _visibleReseller has been set here.
        await SetVisible();
        await BindResellers();
        InitializeRoles();
        // Loaded even when the IP restriction section will stay hidden. The IsPeer flag from the
        // model is passed along with the id.
        IpRestrict = await UserSettingsController.GetIpRestrictSettings(UserId, Model.IsPeer);

        // A separate permission from the one checked above. Without it the DNS credentials stay
        // null and that section is neither shown nor saved.
        if (AuthHelper.GetPermission(loggedUser, PeerPerm.ServerConnectToCpanel).HasFlag(RoleAccessTypeUi.View))
        {
            _dnsCredentials = await BrilalinPoliciesController.GetDnsCredentialsInfo(UserId);
        }
    }

    /// <summary>
    /// Fills the reseller dropdown and sets the starting reseller id. If the lookup returns null,
    /// ResellersList keeps its previous value, which is null on first load.
    /// </summary>
    private async Task BindResellers()
    {
        if (_visibleReseller)
        {
            var result = await UsersController.GetResellers();
            if (result != null)
            {
                var resellersList = new List<Select2Item>();
                foreach (var reseller in result)
                {
                    // Resellers with a null name are skipped. Each item's value is the reseller's
                    // user id turned into a string, with the name as its text.
                    if (reseller.ResellerName != null)
                    {
                        resellersList.Add(new Select2Item(reseller.ResellerUserID.ToString(), reseller.ResellerName));
                    }
                }

                ResellersList = resellersList.ToArray();
            }
        }

        // Runs whether or not the reseller field is visible, so _resellerId always starts from the
        // selected user's OwnerId once that user is loaded.
        if (SelectedUser != null)
        {
            _resellerId = SelectedUser.OwnerId;
        }
    }

    /// <summary>
    /// Sets the flags that show or hide the optional parts of the form. The user-based flags stay
    /// false if any of the three users failed to load. The IP filter, Microsoft login and
    /// e-commerce checks always run.
    /// </summary>
    private async Task SetVisible()
    {
        if (SelectedUser != null && EffectiveUser != null && LoggedUser != null)
        {
            // Example: an Administrator effective user with the customer-networks permission,
            // editing a Customer, sees the field. The same viewer editing a RegularReseller does
            // not.
            _visibleReseller = EffectiveUser.RoleId == UserRoleUi.Administrator &&
                               SelectedUser.Role != UserRoleUi.Administrator && SelectedUser.Role != UserRoleUi.RegularReseller &&
                               _canViewUserCustomers;
            // True only when the selected user is a peer and is the effective user.
            // BuildFormContent then hides the two-factor components.
            _isPeerOwner = SelectedUser.IsPeer && SelectedUser.UserId == EffectiveUser.UserId;
            // The pattern requires a Customer that is not a peer and whose UserId is not 1.
            // Because && stops at the first false, the two ConnectWise calls are made only when
            // the pattern matches, and the second only when the first returns true.
            _customerConnectWiseSettingsVisible =
                SelectedUser is { UserId: not 1, IsPeer: false, Role: UserRoleUi.Customer } &&
                await ConnectWiseController.UserHaveAccessToEditConnectWiseCompanyId() &&
                await ConnectWiseController.IsConnectWiseIntegrationEnabled();
            // When users edit their own account, the role selector is not rendered.
            _editAdminAccount = SelectedUser.UserId == EffectiveUser.UserId;
        }

        _settingsRestrictionVisible = await SystemSettingsController.CheckClientIpFilterSettings();

        _isMsExternalLoginEnabled = await AuthController.IsExternalLoginEnabled(ExternalLoginTypeUi.Microsoft);

        // The subscription check runs only when profile updates are allowed for this user. Both
        // must hold before the profile is fetched.
        var ecommerceAvailable =
            await EcommerceController.AllowUpdateCustomerProfile(UserId) &&
            await EcommerceController.IsEcommerceSubscriptionsAvailable();
        if (ecommerceAvailable)
        {
            var customerProfile = await EcommerceController.GetCustomerProfile(UserId);
            // If no profile comes back, the e-commerce section stays hidden and its email is never
            // saved. A null email becomes an empty string, so the text input always gets a value.
            if (customerProfile != null)
            {
                _customerEcommerceVisible = true;
                _ecommerceEmail = customerProfile.Email ?? String.Empty;
            }
        }
    }

    /// <summary>
    /// Loads the selected, effective and logged users in that order. The first result is stored
    /// with a null-forgiving operator, so a null from the lookup is not caught here; the later null
    /// checks handle it.
    /// </summary>
    private async Task BindUser()
    {
        var user = await UsersController.GetUserInfo(UserId);
        SelectedUser = user!;

        EffectiveUser = await HomeController.GetEffectiveUserEditDetails();

        user = await UsersController.GetUserInfo();
        LoggedUser = user;
    }

    /// <summary>
    /// Builds the role choices. Customer is always offered. Administrator is offered unless the
    /// selected user is a RegularReseller or Customer. RegularReseller is offered when the logged
    /// user is an Administrator or RegularReseller. Example: editing a Customer while logged in as
    /// Administrator gives Customer and RegularReseller. If either user is missing, only Customer
    /// is offered.
    /// </summary>
    private void InitializeRoles()
    {
        var tempRoleListOption = new List<DropdownItem<UserRoleUi>>
        {
            new(UserRoleUi.Customer, LocUserRole[UserRoleUi.Customer.ToString()])
        };
        if (SelectedUser != null && LoggedUser != null)
        {
            if (SelectedUser.Role is not UserRoleUi.RegularReseller
                && SelectedUser.Role is not UserRoleUi.Customer)
            {
                tempRoleListOption.Add(new DropdownItem<UserRoleUi>(UserRoleUi.Administrator,
                    LocUserRole[UserRoleUi.Administrator.ToString()]));
            }

            if (LoggedUser.Role is UserRoleUi.Administrator or UserRoleUi.RegularReseller)
            {
                tempRoleListOption.Add(new DropdownItem<UserRoleUi>(UserRoleUi.RegularReseller,
                    LocUserRole[UserRoleUi.RegularReseller.ToString()]));
            }
        }

        _roleList = tempRoleListOption.ToArray();
    }

    /// <summary>
    /// Handles a reseller choice. If the chosen reseller is the selected user's current owner,
    /// nothing happens. This compares with the loaded OwnerId, not with _resellerId.
    /// </summary>
    private async Task OnResellerChanged(int arg)
    {
        if (SelectedUser != null && SelectedUser.OwnerId == arg)
        {
            return;
        }

        // Needs at least one package and one hosting plan for the new reseller. If either list is
        // empty, an error toast is shown and both _resellerId and Model.OwnerId stay unchanged.
        _packageDetails = await PackageController.GetMyPackages(UserId);
        if (!_packageDetails.Any())
        {
            await JsHelper.ToastError(Js, LocalizationHelper.Localize(this, "CurrentSpacesDoesntExist"), null, 5000);
            return;
        }

        _hostingPlanInfo = await PackageAddonsController.GetUserAvailableHostingPlans(UserId, arg);
        if (!_hostingPlanInfo.Any())
        {
            await JsHelper.ToastError(Js, LocalizationHelper.Localize(this, "ResellerDoesntHaveAvailableHostingPlans"), null, 5000);
            return;
        }

        // The dialog gets the packages, the plans and the new reseller id. If the reference has
        // not been captured yet, the dialog is skipped, but the new reseller id is still written
        // to the field and to the model.
        _changeResellerModalDialog?.OpenDialog(_packageDetails, _hostingPlanInfo, arg);
        _resellerId = arg;
        Model.OwnerId = _resellerId;
    }

    /// <summary>
    /// Saves the page. A second submit while one is running is ignored. The IP restrictions, main
    /// details, e-commerce email and DNS credentials are saved in that order. Only after all of
    /// them succeed does it show the success toast, refresh the menu and go to the home page.
    /// </summary>
    private async Task SaveUserSubmit()
    {
        if (_isLoading)
        {
            return;
        }

        _isLoading = true;
        try
        {
            // Uses the same condition that renders the IP restriction section, plus a null check,
            // so hidden or missing settings are not sent.
            if (IpRestrict != null && !Model.IsPeer && _settingsRestrictionVisible)
            {
                await UserSettingsController.UpdateUserSettingsIPRestrictions(IpRestrict);
            }

            await HomeController.UpdateUserEditDetails(Model);

            // Update permission is checked again at save time, in addition to the visibility flag
            // set when the page loaded.
            if (await EcommerceController.AllowUpdateCustomerProfile(UserId) && _customerEcommerceVisible)
            {
                await EcommerceController.UpdateEmailForCustomerProfile(_ecommerceEmail, UserId);
            }

            if (_dnsCredentials?.IsEnabled ?? false)
            {
                // The saved result replaces the local credentials, so the form shows what the
                // server returned.
                _dnsCredentials = await BrilalinPoliciesController.SaveDnsCredentialsInfo(UserId, _dnsCredentials);
            }

            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "SaveSuccess"), null, 5000);
            Menu.UpdateMenuItems();
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Home_Index, userId: UserId));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Always cleared, so the form can be submitted again after either success or failure.
            _isLoading = false;
        }
    }

    /// <summary>
    /// Bound as the role selector's OnChange, so the policy is reloaded when a different role is
    /// picked.
    /// </summary>
    private async Task RoleChanged()
    {
        await SetPolicy();
    }

    /// <summary>
    /// Only RegularReseller and Customer have an account profile policy. For any other role,
    /// Model.Policy is set to null. Nothing happens while Model is null.
    /// </summary>
    private async Task SetPolicy()
    {
        if (Model == null)
        {
            return;
        }

        Model.Policy = Model.RoleId switch
        {
            UserRoleUi.RegularReseller => await PoliciesController.GetResellerAccountProfilePolicyHostSettings(Model.UserId),
            UserRoleUi.Customer => await PoliciesController.GetCustomerAccountProfilePolicyHostSettings(Model.UserId),
            _ => null
        };
    }

    /// <summary>
    /// Wraps the page in PageContainerExt, whose spinner follows _isLoading, and passes
    /// BuildPageContent as its content.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.UserDetailsHome_EditDetails);
        builder.AddComponentParameter(2, "ShowSpinner", _isLoading);
        builder.AddAttribute(3, "ChildContent", (RenderFragment)BuildPageContent);
        builder.CloseComponent();
    }

    /// <summary>
    /// Shows the form once Model is loaded, and a spinner before that.
    /// </summary>
    private void BuildPageContent(RenderTreeBuilder builder)
    {
        if (Model != null)
        {
            builder.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm>(4);
            builder.AddComponentParameter(5, "Model", (object)Model);
            builder.AddComponentParameter(6, "OnValidSubmit",
                EventCallback.Factory.Create<Microsoft.AspNetCore.Components.Forms.EditContext>(this, SaveUserSubmit));
            // The child content ignores the EditContext it receives and always renders
            // BuildFormContent.
            builder.AddAttribute(7, "ChildContent",
                (RenderFragment<Microsoft.AspNetCore.Components.Forms.EditContext>)(context => BuildFormContent));
            builder.CloseComponent();
        }
        else
        {
            builder.OpenComponent<Spinner>(258);
            builder.CloseComponent();
        }

        // Rendered outside the form and whether or not Model is loaded, so its reference can be
        // captured before any reseller change happens.
        builder.OpenComponent<ChangeResellerModalDialog>(259);
        builder.AddComponentParameter(260, "UserId", UserId);
        builder.AddComponentReferenceCapture(261, value => _changeResellerModalDialog = (ChangeResellerModalDialog)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders the form fields in display order. Each helper call gets a base sequence number with
    /// room for the frames it adds, and each optional section is controlled by a flag set in
    /// SetVisible or by a model value.
    /// </summary>
    private void BuildFormContent(RenderTreeBuilder builder)
    {
        builder.OpenComponent<LabelUsernameLinkedToOrgUser>(8);
        builder.AddComponentParameter(9, "User", (IUserLinkedToOrgUser)Model);
        builder.CloseComponent();

        if (!_editAdminAccount)
        {
            // The role selector writes the new role to the model and also raises RoleChanged to
            // reload the policy.
            AddEditorFor(builder, 10, () => Model.RoleId, role =>
            {
                role.OpenComponent<SelectInput<UserRoleUi>>(13);
                role.AddComponentParameter(14, "OnChange", EventCallback.Factory.Create(this, RoleChanged));
                role.AddComponentParameter(15, "Items", _roleList);
                role.AddComponentParameter(16, "Value", Model.RoleId);
                role.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<UserRoleUi>(this, value => Model.RoleId = value));
                role.CloseComponent();
            });
        }

        if (Model.NeedApproving)
        {
            // NeedApproving is passed both as EnableRejection and as SelfCreatedUser.
            builder.OpenComponent<InviteUser>(18);
            builder.AddComponentParameter(19, "UserId", UserId);
            builder.AddComponentParameter(20, "EnableRejection", Model.NeedApproving);
            builder.AddComponentParameter(21, "SelfCreatedUser", Model.NeedApproving);
            builder.CloseComponent();
        }

        // Example of the numbering: base 22 gives EditorWithLabelFor at 22, For at 23 and
        // ChildContent at 24. The text input inside uses 25, its value 26 and its change callback
        // 27, so the next field starts at 29.
        AddTextEditorFor(builder, 22, () => Model.FirstName, Model.FirstName, value => Model.FirstName = value);

        AddEditorFor(builder, 29, () => Model.PhotoFileId, photo =>
        {
            photo.OpenComponent<ImageUploadExt>(32);
            photo.AddComponentParameter(33, "IsSaveThumbnail", true);
            photo.AddComponentParameter(34, "FileId", Model.PhotoFileId);
            photo.AddComponentParameter(35, "FileIdChanged", EventCallback.Factory.Create<int>(this, value => Model.PhotoFileId = value));
            photo.AddComponentParameter(36, "ThumbnailFileId", Model.ThumbnailFileId);
            photo.AddComponentParameter(37, "ThumbnailFileIdChanged", EventCallback.Factory.Create<int?>(this, value => Model.ThumbnailFileId = value));
            photo.CloseComponent();
        });

        AddTextEditorFor(builder, 39, () => Model.LastName, Model.LastName, value => Model.LastName = value);
        AddTextEditorFor(builder, 46, () => Model.SubscriberNumber, Model.SubscriberNumber, value => Model.SubscriberNumber = value);
        AddTextEditorFor(builder, 53, () => Model.CompanyName, Model.CompanyName, value => Model.CompanyName = value);
        AddTextEditorFor(builder, 60, () => Model.Email, Model.Email, value => Model.Email = value);
        AddTextEditorFor(builder, 67, () => Model.SecondaryEmail, Model.SecondaryEmail, value => Model.SecondaryEmail = value);

        // The mail format and login status selectors use the enum lists built when the component
        // was created.
        AddEditorFor(builder, 74, () => Model.MailFormat,
            mailFormat => AddSelectInput(mailFormat, 77, _mailFormatList, Model.MailFormat, value => Model.MailFormat = value));

        AddEditorFor(builder, 82, () => Model.LoginStatus,
            status => AddSelectInput(status, 85, _statusList, Model.LoginStatus, value => Model.LoginStatus = value));

        // The selected value is _resellerId, and changes go through OnResellerChanged rather than
        // directly into the model. After a rejected change, the next render shows the previous
        // reseller again.
        if (_visibleReseller)
        {
            builder.OpenComponent<EditorWithLabel>(89);
            builder.AddComponentParameter(90, "Label", LocalizationHelper.Localize(this, "Reseller"));
            builder.AddAttribute(91, "ChildContent", (RenderFragment)(reseller =>
            {
                reseller.OpenComponent<Select2<Select2Item, int>>(92);
                reseller.AddComponentParameter(93, "Items", ResellersList);
                reseller.AddComponentParameter(94, "SelectedValue", _resellerId);
                reseller.AddComponentParameter(95, "SelectedValueChanged", EventCallback.Factory.Create<int>(this, OnResellerChanged));
                reseller.AddComponentParameter(96, "AllowClear", false);
                reseller.CloseComponent();
            }));
            builder.CloseComponent();
        }

        // Hidden when the selected user is a peer editing their own account. The QR code component
        // can change the model's OTP secret flag, which the two-factor component also reads.
        if (!_isPeerOwner)
        {
            builder.OpenComponent<TwoFactorAuth>(97);
            builder.AddComponentParameter(98, "UserId", UserId);
            builder.AddComponentParameter(99, "HasAuthOtpSecret", Model.HasAuthenticatorOtpSecret);
            builder.AddComponentParameter(100, "TwoFactor", Model.TwoFactorProvider);
            builder.AddComponentParameter(101, "TwoFactorChanged",
                EventCallback.Factory.Create<TwoFactorProviderUi?>(this, value => Model.TwoFactorProvider = value));
            builder.CloseComponent();

            builder.OpenComponent<TwoFactorQrCode>(102);
            builder.AddComponentParameter(103, "UserId", UserId);
            builder.AddComponentParameter(104, "HasAuthOtpSecret", Model.HasAuthenticatorOtpSecret);
            builder.AddComponentParameter(105, "HasAuthOtpSecretChanged",
                EventCallback.Factory.Create<bool>(this, value => Model.HasAuthenticatorOtpSecret = value));
            builder.CloseComponent();
        }

        // Shown only when Microsoft external login is enabled. It edits the model's
        // RequireExternalLogin flag.
        if (_isMsExternalLoginEnabled)
        {
            builder.OpenComponent<AccountExternalLoginComponentFor>(106);
            builder.AddComponentParameter(107, "UserId", UserId);
            builder.AddComponentParameter(108, "RequireExternalLogin", Model.RequireExternalLogin);
            builder.AddComponentParameter(109, "RequireExternalLoginChanged",
                EventCallback.Factory.Create<bool>(this, value => Model.RequireExternalLogin = value));
            builder.CloseComponent();
        }

        // The ConnectWise company id field sits in a collapsed panel and is saved with the rest of
        // the model.
        if (_customerConnectWiseSettingsVisible)
        {
            AddCollapsedPanel(builder, 110, LocalizationHelper.Localize(this, "ConnectWiseCompanyId"),
                body => AddTextEditorFor(body, 114, () => Model.ConnectWiseCompanyId, Model.ConnectWiseCompanyId,
                    value => Model.ConnectWiseCompanyId = value));
        }

        // Contact fields are built by BuildContactInformation inside a collapsed panel.
        AddCollapsedPanel(builder, 120, LocalizationHelper.Localize(this, "ContactInformation"), BuildContactInformation);

        AddCollapsedPanel(builder, 186, LocalizationHelper.Localize(this, "PasswordsSettings"),
            body => AddEditorFor(body, 190, () => Model.RequireAuthorizationForSendingPasswords,
                content => AddSwitch(content, 193, Model.RequireAuthorizationForSendingPasswords,
                    value => Model.RequireAuthorizationForSendingPasswords = value)));

        AddCollapsedPanel(builder, 197, LocalizationHelper.Localize(this, "AISettings"),
            body => AddEditorFor(body, 201, () => Model.UseDocNotesInAI,
                content => AddSwitch(content, 204, Model.UseDocNotesInAI, value => Model.UseDocNotesInAI = value)));

        // The account id label is localized once here and handed to the body builder. The panel
        // header includes the provider's display name.
        if (_dnsCredentials?.IsEnabled ?? false)
        {
            var dnsAccountIdLabel = LocalizationHelper.Localize(this, "DnsCredentials_AccountId");
            AddCollapsedPanel(builder, 207,
                LocalizationHelper.Localize(this, "DnsCredentials_Header", _dnsCredentials!.ProviderDisplayName),
                body => BuildDnsCredentials(body, dnsAccountIdLabel));
        }

        if (_customerEcommerceVisible)
        {
            // Bound to _ecommerceEmail, not to the model. SaveUserSubmit sends it with a separate
            // call.
            AddCollapsedPanel(builder, 243, LocalizationHelper.Localize(this, "Ecommerce"),
                body => AddTextInput(body, 247, _ecommerceEmail, value => _ecommerceEmail = value));
        }

        // The same peer and visibility test that SaveUserSubmit uses before saving IP
        // restrictions.
        if (!Model.IsPeer && _settingsRestrictionVisible)
        {
            builder.OpenComponent<SettingsRestriction>(250);
            builder.AddComponentParameter(251, "IpRestrict", IpRestrict);
            builder.CloseComponent();
        }

        builder.OpenComponent<SubmitButtonsPanel>(252);
        builder.AddComponentParameter(253, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(254, "ShowSaveButton", true);
        builder.AddComponentParameter(255, "IsSaveLoading", _isLoading);
        builder.AddComponentParameter(256, "ClearContainerStyle", true);
        // Cancel goes back to the account home page without saving. Save submits the form, which
        // runs SaveUserSubmit through OnValidSubmit.
        builder.AddComponentParameter(257, "OnCancelAndExitClick", EventCallback.Factory.Create(this,
            () => NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Home_Index, userId: UserId))));
        builder.CloseComponent();
    }

    /// <summary>
    /// Renders the address, city, country, state, zip and phone fields. The state list, zip mask
    /// and phone inputs all read Model.Country, so changing the country changes them on the next
    /// render.
    /// </summary>
    private void BuildContactInformation(RenderTreeBuilder builder)
    {
        AddEditorFor(builder, 124, () => Model.Address, address =>
        {
            address.OpenComponent<TextAreaInput>(127);
            address.AddComponentParameter(128, "Value", Model.Address);
            address.AddComponentParameter(129, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Address = value));
            address.CloseComponent();
        });

        AddTextEditorFor(builder, 131, () => Model.City, Model.City, value => Model.City = value);

        AddEditorFor(builder, 138, () => Model.Country, country =>
        {
            country.OpenComponent<CountrySelector>(141);
            country.AddComponentParameter(142, "Country", Model.Country);
            country.AddComponentParameter(143, "CountryChanged", EventCallback.Factory.Create<CountryUi>(this, value => Model.Country = value));
            country.CloseComponent();
        });

        AddEditorFor(builder, 145, () => Model.State, state =>
        {
            state.OpenComponent<StateSelector>(148);
            // Gets the selected country's code, or null when no country is set.
            state.AddComponentParameter(149, "CountryCode", Model.Country?.Code);
            state.AddComponentParameter(150, "SelectedValue", Model.State);
            state.AddComponentParameter(151, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, value => Model.State = value));
            state.CloseComponent();
        });

        AddEditorFor(builder, 153, () => Model.Zip, zip =>
        {
            zip.OpenComponent<global::TalleRex.Core.WebPortal.Components.FormControls.MaskedInput.MaskedInput>(156);
            // The country's postal code pattern is used as a regular expression mask. With no
            // country, the mask is null.
            zip.AddComponentParameter(157, "Mask", Model.Country?.PostalCodePattern);
            zip.AddComponentParameter(158, "IsRegEx", true);
            zip.AddComponentParameter(159, "Value", Model.Zip);
            zip.AddComponentParameter(160, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Zip = value));
            zip.CloseComponent();
        });

        AddEditorFor(builder, 162, () => Model.PrimaryPhone,
            phone => AddPhoneInput(phone, 165, Model.PrimaryPhone, value => Model.PrimaryPhone = value));
        AddEditorFor(builder, 170, () => Model.MobilePhone,
            phone => AddPhoneInput(phone, 173, Model.MobilePhone, value => Model.MobilePhone = value));
        AddEditorFor(builder, 178, () => Model.Fax,
            phone => AddPhoneInput(phone, 181, Model.Fax, value => Model.Fax = value));
    }

    /// <summary>
    /// Renders the DNS credentials body: a help box with four localized tips, a secret API token
    /// input and an account id text input. It assumes _dnsCredentials is not null, which the caller
    /// has already checked.
    /// </summary>
    private void BuildDnsCredentials(RenderTreeBuilder builder, string dnsAccountIdLabel)
    {
        builder.OpenElement(211, "div");
        builder.AddAttribute(212, "class", "alert alert-info mb-3");
        builder.OpenElement(213, "strong");
        builder.AddContent(214, LocalizationHelper.Localize(this, "DnsCredentials_HelpTitle"));
        builder.CloseElement();
        builder.OpenElement(216, "ul");
        builder.AddAttribute(217, "class", "mb-0 mt-2");
        AddListItem(builder, 218, LocalizationHelper.Localize(this, "DnsCredentials_HelpOverride"));
        AddListItem(builder, 221, LocalizationHelper.Localize(this, "DnsCredentials_HelpCloudflareToken"));
        AddListItem(builder, 224, LocalizationHelper.Localize(this, "DnsCredentials_HelpCloudflarePerms"));
        AddListItem(builder, 227, LocalizationHelper.Localize(this, "DnsCredentials_HelpAccountId"));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenComponent<SecretInputFor>(230);
        // The For expression points at the token on the credentials object, so validation and
        // labels work on that field. UseExisting is bound next to it, so a stored token can be
        // kept without entering it again.
        builder.AddComponentParameter(231, "For", (Expression<Func<string>>)(() => _dnsCredentials!.ApiToken));
        builder.AddComponentParameter(232, "Value", _dnsCredentials!.ApiToken);
        builder.AddComponentParameter(233, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _dnsCredentials!.ApiToken = value));
        builder.AddComponentParameter(234, "UseExisting", _dnsCredentials!.UseExistingApiToken);
        builder.AddComponentParameter(235, "UseExistingChanged", EventCallback.Factory.Create<bool>(this, value => _dnsCredentials!.UseExistingApiToken = value));
        builder.CloseComponent();

        builder.OpenComponent<EditorWithLabel>(237);
        builder.AddComponentParameter(238, "Label", dnsAccountIdLabel);
        builder.AddAttribute(239, "ChildContent", (RenderFragment)(accountId =>
            AddTextInput(accountId, 240, _dnsCredentials!.AccountId, value => _dnsCredentials!.AccountId = value)));
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses two sequence numbers: the list item and its text.
    /// </summary>
    private static void AddListItem(RenderTreeBuilder builder, int sequence, string text)
    {
        builder.OpenElement(sequence, "li");
        builder.AddContent(sequence + 1, text);
        builder.CloseElement();
    }

    /// <summary>
    /// Uses four sequence numbers from the base. The header text is added at base plus 2 inside its
    /// own fragment, and the body fragment is passed at base plus 3.
    /// </summary>
    private static void AddCollapsedPanel(RenderTreeBuilder builder, int sequence, string header, RenderFragment body)
    {
        builder.OpenComponent<CollapsedPanel>(sequence);
        builder.AddAttribute(sequence + 1, "Header", (RenderFragment)(headerBuilder => headerBuilder.AddContent(sequence + 2, header)));
        builder.AddAttribute(sequence + 3, "Body", body);
        builder.CloseComponent();
    }

    /// <summary>
    /// Uses three sequence numbers for the labelled wrapper, its For expression and its child
    /// content. The child fragment numbers its own frames separately.
    /// </summary>
    private static void AddEditorFor<TValue>(RenderTreeBuilder builder, int sequence, Expression<Func<TValue>> field, RenderFragment content)
    {
        builder.OpenComponent<EditorWithLabelFor<TValue>>(sequence);
        builder.AddComponentParameter(sequence + 1, "For", field);
        builder.AddAttribute(sequence + 2, "ChildContent", content);
        builder.CloseComponent();
    }

    /// <summary>
    /// The text input starts at base plus 3 inside the content fragment, so one call covers the
    /// base through base plus 5.
    /// </summary>
    private void AddTextEditorFor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string? value, Action<string> setValue)
    {
        AddEditorFor(builder, sequence, field, content => AddTextInput(content, sequence + 3, value, setValue));
    }

    /// <summary>
    /// The change callback is created with this component as receiver, so the page re-renders after
    /// a value is set.
    /// </summary>
    private void AddTextInput(RenderTreeBuilder builder, int sequence, string? value, Action<string> setValue)
    {
        builder.OpenComponent<TextInput<string>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Value", value);
        builder.AddComponentParameter(sequence + 2, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.CloseComponent();
    }

    /// <summary>
    /// Shared by the mail format and login status fields. It uses four sequence numbers, for the
    /// input, its items, its value and its change callback.
    /// </summary>
    private void AddSelectInput<TValue>(RenderTreeBuilder builder, int sequence, DropdownItem<TValue>[] items, TValue value, Action<TValue> setValue)
    {
        builder.OpenComponent<SelectInput<TValue>>(sequence);
        builder.AddComponentParameter(sequence + 1, "Items", items);
        builder.AddComponentParameter(sequence + 2, "Value", value);
        builder.AddComponentParameter(sequence + 3, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.CloseComponent();
    }

    /// <summary>
    /// Used for the password and AI settings toggles. It uses three sequence numbers from the base.
    /// </summary>
    private void AddSwitch(RenderTreeBuilder builder, int sequence, bool value, Action<bool> setValue)
    {
        builder.OpenComponent<Switch>(sequence);
        builder.AddComponentParameter(sequence + 1, "Value", value);
        builder.AddComponentParameter(sequence + 2, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.CloseComponent();
    }

    /// <summary>
    /// The selected country's code is passed to each phone input. The input uses four sequence
    /// numbers, so each phone field's base leaves room for the wrapper and the input.
    /// </summary>
    private void AddPhoneInput(RenderTreeBuilder builder, int sequence, string? value, Action<string> setValue)
    {
        builder.OpenComponent<PhoneInputExt>(sequence);
        builder.AddComponentParameter(sequence + 1, "Country", Model.Country?.Code);
        builder.AddComponentParameter(sequence + 2, "Value", value);
        builder.AddComponentParameter(sequence + 3, "ValueChanged", EventCallback.Factory.Create(this, setValue));
        builder.CloseComponent();
    }
}
