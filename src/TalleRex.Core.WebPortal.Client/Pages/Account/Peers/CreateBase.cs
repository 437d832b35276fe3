/*
 * Prepares and submits a form that creates a peer account under the user given by the userId query
 * value. On initialization it fills the model from that owner's peer profile policy and default
 * organization location. It then builds the role dropdown, reads whether Microsoft external login
 * is on, preselects the first role and checks a global peer quota. Submitting posts the model and
 * navigates to the edit page of the new peer. Derived classes supply the page controls used to
 * build URLs.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Account.Peers.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Validators.Attributes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Peers;

public abstract partial class CreateBase : Microsoft.AspNetCore.Components.ComponentBase
{
    [Inject] private NavigationManager NavigationManager { get; set; }
    [Inject] private IAuthController AuthController { get; set; }
    [Inject] private AuthStateProvider AuthStateProvider { get; set; }
    [Inject] private IUsersController UsersController { get; set; }
    [Inject] private IPeersController PeersController { get; set; }
    [Inject] private IPeerRolesController PeerRolesController { get; set; }
    [Inject] private ITalleRexAccountProfilePoliciesController PoliciesController { get; set; }
    [Inject] private IOrganizationSharedController OrganizationSharedController { get; set; }
    [Inject] private IStringLocalizer<UserPeerRoleUi> LocUserPeerRole { get; set; }
    [Inject] private IJSRuntime Js { get; set; }
    [Inject] public ISystemController SystemController { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    /// <summary>
    /// Derived pages provide these route targets; only the edit control is used here, as the
    /// redirect target after a successful create.
    /// </summary>
    protected abstract Control UserPeersEditControl { get; }
    protected abstract Control UserPeersCreateControl { get; }
    protected abstract Control UserPeersIndexControl { get; }

    private UserPeerCreationModel Model { get; set; } = new();

    /// <summary>
    /// Built once per instance from the enum dropdown items, so these option lists never change
    /// after construction.
    /// </summary>
    private readonly DropdownSelectorItem<MailFormatUi>[] _mailFormatList = ToDropdownSelectorItems(EnumExtensions.GetDropdownItems<MailFormatUi>());
    private readonly DropdownSelectorItem<UserLoginStatusUi>[] _statusList = ToDropdownSelectorItems(EnumExtensions.GetDropdownItems<UserLoginStatusUi>());
    private readonly DropdownSelectorItem<TwoFactorProviderUi>[] _twoFactorProviderList = ToDropdownSelectorItems(EnumExtensions.GetDropdownItems<TwoFactorProviderUi>());

    private bool _isMsExternalLoginEnabled;
    private DropdownSelectorItem<int>[] _roleList = [];

    private bool _isLoading;
    private bool _isGlobalPeersQuotaExceeded;
    /// <summary>
    /// Starts true and is cleared in a finally block, so it drops to false even when an
    /// initialization call throws.
    /// </summary>
    private bool _isInitializing = true;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // InitializeModel must run first because InitializeRoles reads Model.Policy to decide
            // whether to hide the customer admin role.
            await InitializeModel();
            await InitializeRoles();
            _isMsExternalLoginEnabled = await AuthController.IsExternalLoginEnabled(ExternalLoginTypeUi.Microsoft);
            // Preselects the first role key; with an empty list PeerRole keeps its default.
            if (_roleList.Any()) Model.PeerRole = _roleList[0].Key;
            await IsGlobalPeersQuotaExceededInit();
        }
        finally
        {
            _isInitializing = false;
        }
        await base.OnInitializedAsync();
    }
    private async Task InitializeRoles()
    {
        // Parent user block
        var parentUser = await UsersController.GetUserInfo(UserId);

        var peerRoles = await PeerRolesController.GetPeerRolesForPeerForm(UserId);

        // The hide decision combines the owner's policy with the signed-in user.
        var hideCustomerAdminRole = PeerRoleDropdownItems.HidesCustomerAdminRole(Model.Policy, await AuthStateProvider.GetCurrentUser());
        var roleList = PeerRoleDropdownItems.Build(
            peerRoles,
            this.Localize("NameNotFound"),
            hideCustomerAdminRole,
            this.Localize("SystemRole"));

        // When no system role came back, a built-in role with key 0 is put at the top, chosen by
        // the parent's role: Administrator or Support map to the same peer role, and any other
        // role gets ReadOnly unless the customer admin role is hidden, in which case nothing is
        // added.
        if (!peerRoles.Any(role => role.IsSystem))
        {
            switch (parentUser.Role)
            {
                case UserRoleUi.Administrator:
                    roleList.Insert(
                        0,
                        new DropdownSelectorItem<int>(0, LocUserPeerRole[UserPeerRoleUi.Administrator.ToString()], false));
                    break;
                case UserRoleUi.Support:
                    roleList.Insert(
                        0,
                        new DropdownSelectorItem<int>(0, LocUserPeerRole[UserPeerRoleUi.Support.ToString()], false));
                    break;
                default:
                    if (!hideCustomerAdminRole)
                    {
                        roleList.Insert(
                            0,
                            new DropdownSelectorItem<int>(0, LocUserPeerRole[UserPeerRoleUi.ReadOnly.ToString()], false));
                    }
                    break;
            }
        }

        _roleList = roleList.ToArray();

        // Copies the parent's role and status into the model only when they are present, so a
        // missing value leaves the model default.
        if (parentUser.Role != null) Model.RoleId = parentUser.Role;

        if (parentUser.Status != null) Model.StatusId = parentUser.Status.Value;
    }
    private static DropdownSelectorItem<T>[] ToDropdownSelectorItems<T>(IEnumerable<DropdownItem<T>> items)
        => items
            .Select(item => new DropdownSelectorItem<T>(item.Key, item.Label, item.Disabled))
            .ToArray();

    private async Task InitializeModel()
    {
        Model.OwnerId = UserId;
        var policy = await PoliciesController.GetPeerAccountProfilePolicySettings(Model.OwnerId);
        Model.Policy = policy;
        var orgLocation = await OrganizationSharedController.GetDefaultOrganizationLocationByUserId(UserId);

        Model.MailFormat = Model.Policy.DefaultMailFormat;
        // The ?? keeps the model's own default login status when the policy sets none.
        Model.LoginStatus = Model.Policy.DefaultLoginStatus ?? Model.LoginStatus;
        Model.TwoFactorProvider = Model.Policy.DefaultTwoFactorProvider;
        // With a policy default country, the organization address is copied only if its country
        // matches that code ignoring case, for example "us" against "US". Otherwise only the
        // country code is set and the other address fields stay empty. Without a default country
        // the organization address is copied as is.
        if (Model.Policy.DefaultCountry != null)
        {
            if (!string.IsNullOrWhiteSpace(orgLocation.Country) && string.Equals(orgLocation.Country, Model.Policy.DefaultCountry.Code, StringComparison.InvariantCultureIgnoreCase))
            {
                SetDefaultOrganizationLocation(Model.UserAddress, orgLocation);
            }
            else
            {
                Model.UserAddress.Country = Model.Policy.DefaultCountry.Code;
            }
            return;
        }
        SetDefaultOrganizationLocation(Model.UserAddress, orgLocation);
    }

    private static void SetDefaultOrganizationLocation(AddressWithPhonesUi userAddress, OrganizationLocationUi location)
    {
        userAddress.Address = location.Address;
        userAddress.City = location.City;
        userAddress.Country = location.Country;
        userAddress.State = location.State;
        userAddress.ZipCode = location.Zip;
        // Null phone and fax values become empty strings; the other fields are copied unchanged,
        // nulls included.
        userAddress.PhoneNumber = location.PhoneNumber ?? string.Empty;
        userAddress.SecondaryPhone = location.SecondaryPhone ?? string.Empty;
        userAddress.Fax = location.Fax ?? string.Empty;
    }

    private async Task HandleSubmit()
    {
        try
        {
            _isLoading = true;
            // AddPeer returns the new peer's id, which the edit page receives along with a success
            // flag of "1".
            var id = await PeersController.AddPeer(Model);

            var queryParams = new QueryParams
            {
                {QueryParam.PeerId,id.ToString()},
                {QueryParam.Peers_Edit_SuccessMessage,"1"}
            };

            // The invitation flag is added only when the form asked to send an invitation.
            if (Model.SendIntitation)
            {
                queryParams.Add(QueryParam.Peers_Edit_InvitationMessage, "1");
            }

            // Passing false navigates inside the client app without forcing a full page reload.
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(UserPeersEditControl, UserId, queryParams: queryParams), false);
        }
        catch (Exception ex)
        {
            // Any failure is shown as a toast and the user stays on the form; the finally block
            // re-enables it.
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _isLoading = false;
        }
    }

    /// <summary>
    /// Walks up the OwnerId chain and returns the first user that has no owner. An unavailable user
    /// also counts as having none, because null maps to 0. For example, 12 owned by 5, and 5 owned
    /// by nobody, returns 5. An id of zero or less is returned unchanged.
    /// </summary>
    private async Task<int> GetMainParentUserId(int userId)
    {
        while (userId > 0)
        {
            var user = await UsersController.GetUserInfoIfAvailable(userId);
            var parentUserId = user?.OwnerId ?? 0;
            if (parentUserId == 0)
            {
                return userId;
            }
            userId = parentUserId;
        }
        return userId;
    }

    private async Task<int> GetPeersCount()
    {
        var mainParentUserId = await GetMainParentUserId(UserId);
        // Peers are counted for the top of the ownership chain, not for the direct owner.
        return await UsersController.GetPeersCount(mainParentUserId);
    }
    private async Task IsGlobalPeersQuotaExceededInit()
    {
        var user = await UsersController.GetUserInfo(UserId);
        // Only Administrator users are checked; for others the flag stays false.
        if (user is not null && user.Role == UserRoleUi.Administrator)
        {
            var systemQuotas = await SystemController.GetAccountManagementQuotas();
            // Takes the first quota whose name contains "Technicians"; quotas with a null name are
            // skipped.
            var globalQuota = systemQuotas.FirstOrDefault(x => x.QuotaName?.Contains("Technicians") == true);
            // A negative quota value skips the check. A value of 0 means the quota is exceeded
            // outright. Otherwise it is exceeded when the peer count reaches it: a quota of 5 with
            // 5 peers gives true. Because of the short-circuit, GetPeersCount runs only for a
            // nonzero quota.
            if (globalQuota is not null && globalQuota.QuotaValue >= 0)
            {
                _isGlobalPeersQuotaExceeded = (globalQuota.QuotaValue == 0)
                    || ((globalQuota.QuotaValue <= await GetPeersCount()));
            }
        }
    }
}
