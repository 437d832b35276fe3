/*
 * Backs a Blazor component that shows, binds, unbinds, deletes and creates the peer account linked
 * to one organization user account. Initialization runs in a fixed order: it loads the users and
 * the current link, works out the access and partner-organization flags, builds the role list used
 * for creation, and then, if permitted, builds the list of selectable peers by walking up the
 * owner chain. Bind, unbind and delete call the users controller, then publish a
 * BindPeerOrgUserEvent on the component bus. Deletion reruns the whole initialization. Creation
 * fills the reusable creation model from the active user's details, adds the peer and binds it.
 * `_selectedPeer` is the shared selection that navigation, binding and deletion act on.
 */
using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls
{
    public partial class Peer
    {
        [Parameter, EditorRequired]
        public int OrgItemId { get; set; }
        [Parameter, EditorRequired]
        public int PackageId { get; set; }
        [Parameter, EditorRequired]
        public int AccountId { get; set; }
        /// <summary>
        /// May arrive as 0. OnInitializedAsync then replaces it with the menu defaults' user id, or
        /// leaves it at 0 when that is null.
        /// </summary>
        [Parameter, EditorRequired]
        public int UserId { get; set; }
        [Inject]
        private PasswordGenerator PasswordGenerator { get; set; } = null!;
        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;
        [Inject]
        private MenuSingleton Menu { get; set; } = null!;
        [Inject]
        private IStringLocalizer<UserPeerRoleUi> LocUserPeerRole { get; set; } = null!;
        [Inject]
        private IUsersController UsersController { get; set; } = null!;
        [Inject]
        private ISystemController SystemController { get; set; } = null!;
        [Inject]
        private IPeersController PeersController { get; set; } = null!;
        [Inject]
        private IPeerRolesController PeerRolesController { get; set; } = null!;
        [Inject]
        private IOrganizationSharedController OrganizationSharedController { get; set; } = null!;
        [Inject]
        private ITalleRexAccountProfilePoliciesController PoliciesController { get; set; } = null!;
        [Inject]
        private IJSRuntime Js { get; set; } = null!;
        [Inject]
        private IActiveUserEditController ActiveUserController { get; set; } = null!;
        [Inject]
        ComponentBus Bus { get; set; } = null!;
        [Inject]
        private AuthStateProvider AuthStateProvider { get; set; } = null!;
        /// <summary>
        /// A single model reused for every creation and never reset. Fields such as PeerRole,
        /// RoleId or the secondary phone keep earlier values unless a later step overwrites them.
        /// </summary>
        private UserPeerCreationModel _creationPeer = new()
        {
            IsPeer = true,
            RequireExternalLogin = true
        };
        private bool _isLoading;
        private bool _isDataLoaded;
        private bool _isCreating;
        private bool _isDeleting;
        private bool _isSetAccesses;
        private bool _isPeerRolesLoading;
        private bool _isDisabledByAccess;
        /// <summary>
        /// `_selectedPeer` is the dropdown choice. `_boundPeer` and `_linkedPeerId` record the peer
        /// currently linked. All three are assigned together on load, bind and unbind, and 0 means
        /// no peer.
        /// </summary>
        private int _selectedPeer;
        private int _boundPeer;
        private int _linkedPeerId;
        /// <summary>
        /// Becomes true when a peer with the generated username already exists, or after a
        /// successful creation.
        /// </summary>
        private bool _hasPeerBasedOnCurrentUser;
        private bool _isAllowedParentPeers;
        /// <summary>
        /// Requires both parent-peer permission and the partner organization. It gates whether the
        /// walk in InitializePeers may reach owner id 1.
        /// </summary>
        private bool _isAllowedServerAdminLevelPeers;
        private bool _isPartnerOrganization;
        private bool _allowDelete;
        private List<DropdownSelectorGroup<int>> _peerGroups = [];
        private OrgUserEditModel? _activeUser;
        private AuthUser _currentUser = null!;
        private UserUi _selectedUser = null!;
        private ModalDialog _initiateNewPeerCreationRef = null!;
        private List<DropdownSelectorItem<string>> _roleItems = [];
        private RoleAccessTypeUi? _peerPermission;
        private string? _selectedCreationRoleValue;
        private PeerAccountProfilePolicyUi? _peerPolicy;
        /// <summary>
        /// Peer roles whose SystemRole equals this value are dropped from the creation list while
        /// HideCustomerAdminRole is true.
        /// </summary>
        private const int CustomerSystemRole = 3;
        private bool IsCreateNewPeerDisabled => _isPeerRolesLoading || _isDisabledByAccess;
        /// <summary>
        /// True only when all four ids are positive, so a UserId left at 0 makes it false.
        /// </summary>
        private bool AllParametersIsValid => UserId > 0 && AccountId > 0 && PackageId > 0 && OrgItemId > 0;
        /// <summary>
        /// Only an Administrator may unbind. A null current user yields false.
        /// </summary>
        private bool _allowUnbind => _currentUser?.Role == UserRoleUi.Administrator;
        /// <summary>
        /// Order matters. InitializeUsers sets `_currentUser`, `_selectedUser` and
        /// `_peerPermission`. AllowParentPeers reads `_currentUser` and sets the partner and
        /// allowed flags. InitializeRoles and InitializePeers then read those flags. For example, a
        /// non-peer user gets FullAccess, so peers load and delete is allowed. A peer user with
        /// SeeOnly loads peers but cannot delete.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                _isDataLoaded = false;
                if (UserId == 0)
                {
                    var menuDt = await Menu.Defaults.Value;
                    UserId = menuDt.UserId ?? 0;
                }
                await InitializeUsers();
                await AllowParentPeers();
                await InitializeRoles();
                // If InitializeUsers failed before assigning a permission, the value can still be
                // null and the peer list is skipped.
                if (_peerPermission.HasValue && _peerPermission != RoleAccessTypeUi.Denied)
                {
                    await InitializePeers();
                    _allowDelete = _peerPermission.Value == RoleAccessTypeUi.FullAccess;
                }
            }
            finally
            {
                // Set in finally, so the page leaves its loading state even if the menu lookup
                // throws. The other steps catch their own errors.
                _isDataLoaded = true;
                await base.OnInitializedAsync();
            }
        }
        /// <summary>
        /// A current user that is still null makes the role check throw. The catch turns that, like
        /// any controller failure, into an error toast and leaves the flags false.
        /// </summary>
        private async Task AllowParentPeers()
        {
            try
            {
                var partnerOrganization = await SystemController.GetPartnerOrganization();
                var org = await OrganizationSharedController.GetOrganization(OrgItemId);
                // Case-insensitive match, so a partner id "ABC" matches an organization id "abc".
                // An empty or null partner id means no organization counts as the partner.
                _isPartnerOrganization = !string.IsNullOrEmpty(partnerOrganization)
                                         && string.Equals(org.OrganizationId, partnerOrganization, StringComparison.OrdinalIgnoreCase);
                _isAllowedParentPeers = _currentUser.Role is UserRoleUi.Administrator or UserRoleUi.Reseller;
                _isAllowedServerAdminLevelPeers = _isAllowedParentPeers && _isPartnerOrganization;
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
        }
        /// <summary>
        /// Uses the selected peer id both as the route user id and as the PeerId query value.
        /// Invariant formatting keeps the number free of culture separators.
        /// </summary>
        private void NavigateToPeerEditPage()
        {
            if (_isDisabledByAccess)
                return;
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.UserPeers_Edit, userId: _selectedPeer, queryParams: new QueryParams
            {
                {
                    QueryParam.PeerId, _selectedPeer.ToString(CultureInfo.InvariantCulture)
                }
            }));
        }
        /// <summary>
        /// Same pattern as the peer edit link, but targets the user details page with a UserId
        /// query value.
        /// </summary>
        private void NavigateToUserEditPage()
        {
            if (_isDisabledByAccess)
                return;
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.UserDetailsHome_EditDetails, userId: _selectedPeer,
                queryParams: new QueryParams { { QueryParam.UserId, _selectedPeer.ToString(CultureInfo.InvariantCulture) } }));
        }
        /// <summary>
        /// For an existing peer, the record is adjusted before binding: a policy is created if
        /// missing, the secondary email requirement is turned off, external login is required, and
        /// the peer is saved. New peers skip this because the creation model already requires
        /// external login. After binding, the event is published and the peer is recorded as
        /// linked. On any failure an error toast is shown and the linked fields keep their old
        /// values, even if the edit was already saved.
        /// </summary>
        private async Task BindPeerToOrgUser(bool isNewPeer = false)
        {
            try
            {
                _isLoading = true;
                if (!isNewPeer)
                {
                    var peer = await PeersController.GetPeerById(_selectedPeer);
                    peer.Policy ??= new PeerAccountProfilePolicyUi();
                    peer.Policy.SecondaryEmailRequired = false;
                    peer.RequireExternalLogin = true;
                    await PeersController.EditPeer(_selectedPeer, peer);

                    if (_activeUser!.PrimaryEmailAddress != peer.Email)
                        await UsersController.DissociateExternalLoginForced(ExternalLoginTypeUi.Microsoft, _selectedPeer);
                }
                await UsersController.BindPeerToOrgUser(AccountId, _selectedPeer);
                await Bus.Publish(new BindPeerOrgUserEvent { PeerId = _selectedPeer });
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "PeerBoundSuccessfully"));
                _linkedPeerId = _boundPeer = _selectedPeer;
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
            finally
            {
                _isLoading = false;
            }
        }
        /// <summary>
        /// Only records the choice. Nothing is saved until BindPeer or a delete acts on it.
        /// </summary>
        private void OnPeerChanged(int value)
        {
            _selectedPeer = value;
        }
        private async Task BindPeer()
        {
            if (_isDisabledByAccess)
                return;
            await BindPeerToOrgUser();
        }
        private async Task UnbindPeer()
        {
            if (_isDisabledByAccess)
                return;
            // Passing null clears the binding. On failure an error toast is shown and the fields
            // are not reset.
            try
            {
                await UsersController.BindPeerToOrgUser(AccountId, null);
                // Published with PeerId left at its default, unlike the bind case, which carries
                // the peer id.
                await Bus.Publish(new BindPeerOrgUserEvent());
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "PeerUnboundSuccessfully"));
                // Clearing all three ids leaves the dropdown with no selection and the page
                // showing no link.
                _linkedPeerId = _selectedPeer = _boundPeer = 0;
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
        }
        /// <summary>
        /// `_isDeleting` is set before the confirmation dialog, so the busy state covers it.
        /// Cancelling does nothing else. A confirmed delete reruns the full initialization, which
        /// reloads the link, roles and peers.
        /// </summary>
        private async Task DeletePeer()
        {
            if (_isDisabledByAccess)
                return;
            try
            {
                _isDeleting = true;
                if (await JsHelper.Confirm(Js, LocalizationHelper.Localize(this, "DeletePeerConfirmMessage")))
                {
                    await UsersController.DeleteUser(new UserDeletionOptions
                    {
                        UserId = _selectedPeer
                    });
                    await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "PeerDeletedSuccessfully"));
                    await OnInitializedAsync();
                }
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
            finally
            {
                _isDeleting = false;
            }
        }
        /// <summary>
        /// `_isSetAccesses` stays false while loading and becomes true in finally, even after an
        /// error.
        /// </summary>
        private async Task InitializeUsers()
        {
            try
            {
                _isLoading = true;
                _isSetAccesses = false;
                _currentUser = await AuthStateProvider.GetCurrentUser();
                _selectedUser = await UsersController.GetUserInfo(UserId);
                // A null linked id becomes 0, and the same value seeds the selection, the bound id
                // and the linked id.
                _linkedPeerId = _selectedPeer = _boundPeer = await UsersController.GetLinkedPeerIdByOrgUserAccountId(AccountId) ?? 0;
                _activeUser = await ActiveUserController.GetActiveUser(OrgItemId, AccountId, PackageId);
                if (_currentUser.IsPeer)
                {
                    _peerPermission = AuthHelper.GetPermission(_currentUser, PeerPerm.o365Peer);
                    // Any permission ordered below SeeOnly disables the controls. If the
                    // permission is null, the lifted comparison is false and the controls stay
                    // enabled.
                    _isDisabledByAccess = _peerPermission < RoleAccessTypeUi.SeeOnly;
                }
                else
                {
                    _isDisabledByAccess = false;
                    _peerPermission = RoleAccessTypeUi.FullAccess;
                }
                // The existence check only runs when the active user has a principal name. It uses
                // the username generated from the account and org item, the same one CreatePeer
                // will use.
                if (_activeUser?.UserPrincipalName != null)
                {
                    var peerUsername = await GetUsername();
                    _hasPeerBasedOnCurrentUser = await PeersController.IsPeerExistByUserName(peerUsername);
                }
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
            finally
            {
                _isLoading = false;
                _isSetAccesses = true;
            }
        }
        /// <summary>
        /// Collects peers owned by UserId. When parent peers are allowed, it keeps climbing through
        /// each owner's OwnerId. The walk stops at owner 0, at owner 1 unless server-admin-level
        /// peers are allowed, on an access-denied or "UserPeersAdmin" error, or after the first
        /// level when parent peers are not allowed. For example, for user 50 owned by 10 owned by
        /// 1, a Reseller outside the partner organization gets peers of 50 and 10, then stops at 1.
        /// </summary>
        private async Task InitializePeers()
        {
            try
            {
                var orgUserId = UserId;
                var peers = new List<PeerRow>();
                var boundPeerIds = await UsersController.GetPeerOrgUserIds(orgUserId);
                // True only when the effective user id is 1 and server-admin-level peers are
                // allowed. It is passed to the peers controller on the first iteration only.
                var isAdmin = _currentUser.EffectiveUserId == 1 && _isAllowedServerAdminLevelPeers;
                var isFirstIteration = true;

                // get owner peers
                while (orgUserId > 0)
                {
                    if (orgUserId == 1 && !_isAllowedServerAdminLevelPeers)
                        break;

                    try
                    {
                        peers.AddRange(await PeersController.GetPeersAll(orgUserId, isAdmin && isFirstIteration));
                    }
                    catch (Exception ex)
                        when (ErrorHelper.IsAccessDenied(ex)
                           || ex.Message.Contains("UserPeersAdmin"))
                    {
                        break;
                    }

                    isFirstIteration = false;
                    if (!_isAllowedParentPeers) break;
                    // Unavailable user info yields null, and so owner 0, which ends the loop.
                    var user = await UsersController.GetUserInfoIfAvailable(orgUserId);
                    orgUserId = user?.OwnerId ?? 0;
                }

                // Drops peers already bound to some org user, but keeps the one bound here so it
                // can stay selected.
                var peerList = peers.Where(x => x.UserId == _boundPeer || !boundPeerIds.Contains(x.UserId)).ToList();
                // Groups are sorted by name. Each item is labelled "FullName (Email)" and keyed by
                // the peer's user id.
                _peerGroups = peerList
                    .GroupBy(GetGroupName)
                    .OrderBy(g => g.Key)
                    .Select(g => new DropdownSelectorGroup<int>(g.Key, [.. g.Select(p => new DropdownSelectorItem<int>(p.UserId, p.FullName + " (" + p.Email + ")"))]))
                    .ToList();
            }
            catch (Exception ex)
            {
                // Failures are only written to the console and leave an empty list, with no toast.
                Console.WriteLine("Error initializing peers: " + ex.Message);
                _peerGroups = new List<DropdownSelectorGroup<int>>();
            }
        }
        /// <summary>
        /// A custom peer role name wins. Otherwise built-in roles get localized labels, with
        /// Customer shown under the CustomerAdmin label, and any other role uses the generic role
        /// localization.
        /// </summary>
        private string GetGroupName(PeerRow peer)
        {
            if (!string.IsNullOrEmpty(peer.PeerRoleName))
                return peer.PeerRoleName;

            return peer.RoleId switch
            {
                UserRoleUi.Administrator => LocUserPeerRole[nameof(UserPeerRoleUi.Administrator)],
                UserRoleUi.Reseller => LocUserPeerRole[nameof(UserPeerRoleUi.Reseller)],
                UserRoleUi.Customer => LocUserPeerRole[nameof(UserPeerRoleUi.CustomerAdmin)],
                _ => LocalizationHelper.Localize(peer.RoleId),
            };
        }
        /// <summary>
        /// Builds the role dropdown used for creation. Roles are filtered, sorted and split by
        /// level, then added as up to three groups in a fixed order. The first item of the first
        /// non-empty group becomes the default and is parsed into the creation model. Nothing
        /// happens while `_selectedUser` is null.
        /// </summary>
        private async Task InitializeRoles()
        {
            if (_selectedUser == null) return;
            try
            {
                _isPeerRolesLoading = true;
                _peerPolicy = await PoliciesController.GetPeerAccountProfilePolicySettings(_selectedUser.UserId);

                var roleGroups = new List<DropdownSelectorGroup<string>>();
                DropdownSelectorItem<string>? firstRoleForDefault = null;

                var allPeerRoles = await PeerRolesController.GetPeerRolesForActiveUserPeerForm(_selectedUser.UserId, OrgItemId);
                // True when any returned role is a system role. In that case the built-in
                // Administrator and CustomerAdmin items are not added.
                var hasCustomRoles = allPeerRoles.Any(x => x.IsSystem);

                // A null SystemRole sorts as int.MaxValue, so roles without a system role come
                // last in their original order.
                var peerRoles = allPeerRoles
                    .Where(x => !HideCustomerAdminRole || x.SystemRole != CustomerSystemRole)
                    .OrderBy(x => x.SystemRole ?? int.MaxValue).ToArray();

                // Sytera
                var syteraRoles = peerRoles.Where(x => x.IsPartnerOrganizationLevel).ToList();
                // Serveradmin
                var serveradminRoles = peerRoles.Where(x => x.IsServerAdminLevel).ToList();
                // Customer
                var customerRoles = peerRoles.Where(x => x is { IsPartnerOrganizationLevel: false, IsServerAdminLevel: false }).ToList();

                // Sytera Roles Group
                if (_isPartnerOrganization)
                {
                    // Only partner organizations get this group. Keys look like "VPR:7".
                    var vpRoles = CreateRoleItems(syteraRoles, "VPR");

                    if (vpRoles.Length > 0)
                    {
                        roleGroups.Add(new DropdownSelectorGroup<string>(
                            LocalizationHelper.Localize(this, "SyteraRolesHeader"),
                            vpRoles));
                        firstRoleForDefault ??= vpRoles.First();
                    }
                }

                // Serveradmin Roles Group
                if (_isPartnerOrganization || IsServerAdminOrReseller(_selectedUser.Role))
                {
                    // The built-in Administrator item is appended only when the current user is an
                    // Administrator and no system role was returned.
                    var spRoles = CreateRoleItems(serveradminRoles, "SPR");
                    var builtinSpRoles = _currentUser.Role == UserRoleUi.Administrator && !hasCustomRoles
                        ? CreateBuiltinRoleItems()
                        : [];
                    var allSpRoles = spRoles.Concat(builtinSpRoles).ToArray();

                    if (allSpRoles.Length > 0)
                    {
                        roleGroups.Add(new DropdownSelectorGroup<string>(
                            LocalizationHelper.Localize(this, "ServeradminRolesHeader"),
                            allSpRoles));
                        firstRoleForDefault ??= allSpRoles.First();
                    }
                }

                // Customer Roles Group
                if (customerRoles.Count > 0)
                {
                    // The built-in CustomerAdmin item can only appear when at least one
                    // customer-level role exists, because the whole group depends on that count.
                    var cpRoles = CreateRoleItems(customerRoles, "CPR");
                    var builtinCpRoles = hasCustomRoles ? [] : CreateCustomerBuiltinRoleItems();

                    var allCpRoles = cpRoles.Concat(builtinCpRoles).ToArray();

                    if (allCpRoles.Length > 0)
                    {
                        roleGroups.Add(new DropdownSelectorGroup<string>(
                            LocalizationHelper.Localize(this, "CustomerRolesHeader"),
                            allCpRoles));
                        firstRoleForDefault ??= allCpRoles.First();
                    }
                }

                // Flattening keeps the group order, so the first item here is the first item of
                // the first added group.
                _roleItems = roleGroups.SelectMany(group => group.Items).ToList();

                if (firstRoleForDefault != null)
                {
                    SetDefaultRole(firstRoleForDefault);
                }

                // Fills the selection only when it is still empty. A value from an earlier run is
                // kept when the new list yields no default.
                if (_roleItems.Count > 0 && string.IsNullOrEmpty(_selectedCreationRoleValue))
                {
                    _selectedCreationRoleValue = _roleItems.First().Key;
                }
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
            finally
            {
                _isPeerRolesLoading = false;
            }
        }

        /// <summary>
        /// The policy flag hides the item for every current user except the one whose effective id
        /// is 1. A missing policy never hides it.
        /// </summary>
        private bool HideCustomerAdminRole
            => _peerPolicy?.HideBuildInCustomerAdminPeerRole == true
               && _currentUser?.EffectiveUserId != 1;

        /// <summary>
        /// System roles get a localized suffix in parentheses. A null name falls back to the
        /// localized NameNotFound text.
        /// </summary>
        private string RoleLabel(PeerRoleTinyUi peerRole)
        {
            var baseLabel = peerRole.Name ?? LocalizationHelper.Localize(this, "NameNotFound");
            return peerRole.IsSystem
                ? $"{baseLabel} ({LocalizationHelper.Localize(this, "SystemRole")})"
                : baseLabel;
        }

        /// <summary>
        /// Keys have the form "prefix:id", for example "SPR:12", which SetDefaultRole later splits
        /// back apart.
        /// </summary>
        private DropdownSelectorItem<string>[] CreateRoleItems(IEnumerable<PeerRoleTinyUi> roles, string prefix) =>
            [.. roles.Select(peerRole => new DropdownSelectorItem<string>(prefix + ":" + peerRole.Id.ToString(CultureInfo.InvariantCulture), RoleLabel(peerRole)))];

        /// <summary>
        /// A single item keyed "SUSR:" plus the Administrator enum's numeric value.
        /// </summary>
        private DropdownSelectorItem<string>[] CreateBuiltinRoleItems() =>
            [.. new[] { UserRoleUi.Administrator }
                .Select(r => new DropdownSelectorItem<string>("SUSR:" + ((int)r).ToString(CultureInfo.InvariantCulture), LocalizationHelper.Localize(this, r.ToString())))];

        /// <summary>
        /// Returns nothing when the policy hides the CustomerAdmin role, matching the filter
        /// applied to system roles.
        /// </summary>
        private DropdownSelectorItem<string>[] CreateCustomerBuiltinRoleItems()
        {
            if (HideCustomerAdminRole) return [];
            return [.. new[] { UserPeerRoleUi.CustomerAdmin }
                .Select(r => new DropdownSelectorItem<string>("CUSR:" + ((int)r).ToString(CultureInfo.InvariantCulture), LocUserPeerRole[r.ToString()]))];
        }

        private static bool IsServerAdminOrReseller(UserRoleUi? userRole) =>
            userRole is UserRoleUi.Administrator or UserRoleUi.Reseller;

        /// <summary>
        /// The key is always stored as the selection, even when it cannot be parsed. Only keys with
        /// exactly two parts change the model. "SPR:12" gives PeerRole 12 with RoleId
        /// Administrator. "CUSR:" and "SUSR:" set PeerRole 0. VPR and CPR copy the selected user's
        /// role unless it is the default value, in which case the earlier RoleId stays. A
        /// non-numeric id makes int.Parse throw.
        /// </summary>
        private void SetDefaultRole(DropdownSelectorItem<string> defaultRole)
        {
            _selectedCreationRoleValue = defaultRole.Key;

            var parts = defaultRole.Key?.Split(':') ?? [];
            if (parts.Length != 2) return;

            var prefix = parts[0];
            var roleIdStr = parts[1];

            switch (prefix)
            {
                case "SUSR":
                    _creationPeer.PeerRole = 0;
                    _creationPeer.RoleId = (UserRoleUi)int.Parse(roleIdStr, CultureInfo.InvariantCulture);
                    break;
                case "CUSR":
                    _creationPeer.PeerRole = 0;
                    _creationPeer.RoleId = UserRoleUi.Customer;
                    break;
                case "SPR":
                    _creationPeer.PeerRole = int.Parse(roleIdStr, CultureInfo.InvariantCulture);
                    _creationPeer.RoleId = UserRoleUi.Administrator;
                    break;
                case "VPR":
                    _creationPeer.PeerRole = int.Parse(roleIdStr, CultureInfo.InvariantCulture);
                    if (_selectedUser.Role != default)
                        _creationPeer.RoleId = _selectedUser.Role;
                    break;
                case "CPR":
                    _creationPeer.PeerRole = int.Parse(roleIdStr, CultureInfo.InvariantCulture);
                    if (_selectedUser.Role != default)
                        _creationPeer.RoleId = _selectedUser.Role;
                    break;
            }
        }

        /// <summary>
        /// Wraps the raw key in a temporary item with an empty label, so dropdown changes share the
        /// parsing used for the default. Empty values are ignored.
        /// </summary>
        private void OnPeerRoleChanged(string? value)
        {
            if (string.IsNullOrEmpty(value)) return;
            var syntheticRole = new DropdownSelectorItem<string>(value, "");
            SetDefaultRole(syntheticRole);
        }

        /// <summary>
        /// The password follows the policy fetched for UserId. The same value goes into the
        /// confirmation field so the two always match.
        /// </summary>
        private async Task FillPassword()
        {
            var policy = await UsersController.GetPasswordPolicy(UserId);
            var pass = PasswordGenerator.GeneratePassword(policy);
            _creationPeer.Password = pass;
            _creationPeer.PasswordConfirmation = pass;
        }

        private async Task<string> GetUsername()
        {
            return await UsersController.GeneratePeerUsernameForOrgUser(AccountId, OrgItemId);
        }

        /// <summary>
        /// A case-insensitive SPR or SUSR prefix makes owner id 1 the owner, and any other
        /// selection uses UserId. The username, names, email, status, phone and password are filled
        /// before AddPeer. Only a positive new id leads to selecting the peer, binding it as new
        /// and reloading peers. Because binding catches its own errors, the creation toast and
        /// reload still run if binding fails.
        /// </summary>
        private async Task CreatePeer()
        {
            try
            {
                bool isServeradminSelection = !string.IsNullOrEmpty(_selectedCreationRoleValue)
                    && (_selectedCreationRoleValue.StartsWith("SPR:", StringComparison.InvariantCultureIgnoreCase)
                        || _selectedCreationRoleValue.StartsWith("SUSR:", StringComparison.InvariantCultureIgnoreCase));

                _isCreating = true;

                _creationPeer.Username = await GetUsername();
                EnsureNames();
                _creationPeer.Email = GetPreferredEmail();
                _creationPeer.OwnerId = isServeradminSelection ? 1 : UserId;
                _creationPeer.StatusId = UserStatusUi.Active;
                _creationPeer.LoginStatus = UserLoginStatusUi.Enabled;
                _creationPeer.TwoFactorProvider = TwoFactorProviderUi.None;
                SyncMobilePhoneFromOrgUser();
                await FillPassword();
                var newPeerId = await PeersController.AddPeer(_creationPeer);
                if (newPeerId > 0)
                {
                    OnPeerChanged(newPeerId);
                    await BindPeerToOrgUser(isNewPeer: true);
                    await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize(this, "NewPeerCreatedSuccessfully"));
                    if (_peerPermission.HasValue && _peerPermission != RoleAccessTypeUi.Denied)
                        await InitializePeers();

                    _hasPeerBasedOnCurrentUser = true;
                }
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
            finally
            {
                _isCreating = false;
            }
        }

        /// <summary>
        /// Copies the org user's secondary phone only when it is non-empty. Otherwise the model
        /// keeps whatever it already held.
        /// </summary>
        private void SyncMobilePhoneFromOrgUser()
        {
            var mobile = _activeUser!.OrgUserDetail.LocationAddressModel.SecondaryPhone;
            if (!string.IsNullOrEmpty(mobile))
                _creationPeer.UserAddress.SecondaryPhone = mobile;
        }

        /// <summary>
        /// Missing names are taken from the display name. For example, "  Alpha Beta Gamma " gives
        /// first name "Alpha" and last name "Beta Gamma". A one-word display name leaves the last
        /// name as "peer", and anything still empty becomes "peer".
        /// </summary>
        private void EnsureNames()
        {
            var firstName = _activeUser!.OrgUserDetail.FirstName;
            var lastName = _activeUser!.OrgUserDetail.LastName;
            if (string.IsNullOrEmpty(firstName) || string.IsNullOrEmpty(lastName))
            {
                var displayName = _activeUser.DisplayName ?? string.Empty;
                if (!string.IsNullOrEmpty(displayName))
                {
                    var parts = displayName.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                    if (string.IsNullOrEmpty(firstName)) firstName = parts.Length > 0 ? parts[0] : "peer";
                    if (string.IsNullOrEmpty(lastName)) lastName = parts.Length > 1 ? string.Join(' ', parts.Skip(1)) : "peer";
                }
            }

            _creationPeer.FirstName = string.IsNullOrEmpty(firstName) ? "peer" : firstName;
            _creationPeer.LastName = string.IsNullOrEmpty(lastName) ? "peer" : lastName;
        }

        /// <summary>
        /// Tries the primary address, then the primary entry in the address list. Only if the
        /// result is still null does it try the alternate address, then the principal name. A
        /// candidate failing the loose shape check falls back to the generated username at
        /// example.local.
        /// </summary>
        private string GetPreferredEmail()
        {
            var email = _activeUser!.PrimaryEmailAddress;
            if (string.IsNullOrEmpty(email))
                email = _activeUser.EmailAddresses?.FirstOrDefault(e => e.IsPrimary)?.EmailAddress;
            if (email == null)
                email = _activeUser.AlternateEmailAddress ?? _activeUser.UserPrincipalName;
            if (!string.IsNullOrEmpty(email) && LooksLikeEmail(email))
                return email;
            return $"{_creationPeer.Username}@example.local";
        }

        /// <summary>
        /// A loose check: it needs an '@' that is not the last character and a '.' anywhere. So
        /// "a.b@c" passes and "ab@" fails.
        /// </summary>
        private static bool LooksLikeEmail(string value)
        {
            return value.Contains('@') && (value.IndexOf('@') < value.Length - 1) && value.Contains('.');
        }
    }
}
