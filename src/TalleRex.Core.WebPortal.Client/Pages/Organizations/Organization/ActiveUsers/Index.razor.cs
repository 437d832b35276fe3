/*
 * Drives the active users page of an organization. The ids and optional user role filters arrive
 * from the query string; OnInitializedAsync computes permissions and may preset the status filter,
 * and GetOrganizationUsers requests the filtered list, which also reports whether the current user
 * is an admin. Per-row icons, display names, risky tickets, verification results and service
 * levels come from lazily created BatchLoader instances that fetch for sets of users or account
 * ids and match results by AccountId. Row user role status drives badges, texts and tooltips, and
 * one row can be checked on demand. Admin and selection changes reach the parent through
 * OnHeaderStateChanged.
 */
#region Usings

using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Pages.User;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Tooltip;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.Popover;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.ExchangePolicies;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Validators.Attributes;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Authorization;
using Microsoft.Extensions.Localization;
using Newtonsoft.Json;
using static TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls.LicenseOperationIndicator;
using TalleRex.Core.WebPortal.Shared.Helpers;

#endregion

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers
{
    [Authorize]
    [Layout(typeof(TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
    [Route("/organizations/organization/active-users/index")]
    public partial class Index
    {
        private const Dto.Organizations.Organization.ExchangeAccountStatusUi PendingUserCreationStatus = Dto.Organizations.Organization.ExchangeAccountStatusUi.PendingUserCreation_Error;
        /// <summary>
        /// Stays true until OnInitializedAsync has finished, whether it succeeded or failed,
        /// because its finally block clears it.
        /// </summary>
        private bool _isInitialization = true;
        /// <summary>
        /// Status filter sent with every user list request; OnInitializedAsync replaces it with the
        /// value from GetPresetUserStatus when the query string carries a valid user role filter
        /// and the user may view user roles.
        /// </summary>
        private string _selectedUserStatus = "0";
        private CancellationTokenSource _cancellationTokenSource = new();

        /// <summary>
        /// The can-flags in this group are overwritten in OnInitializedAsync from the current
        /// user's role access and configured permissions, while _isCurrentUserAdmin is updated from
        /// each user list response.
        /// </summary>
        private bool _canEdit = true;
        private bool _canAdd = true;
        private bool _canDelete = true;
        private bool _isCurrentUserAdmin;
        private bool _canSendReport = true;
        /// <summary>
        /// Sent unchanged as the location filter of each user list request, starting at -1.
        /// </summary>
        private int LocationForFilter { get; set; } = -1;
        private bool _canViewEoMailboxes = true;
        private bool _canViewO365Licenses = true;
        private bool _canViewServiceLevels = true;
        private bool _canViewUserRoles;
        private bool _canCheckUserRoles;
        private string DepartmentFilter { get; set; } = string.Empty;
        private string JobTitleFilter { get; set; } = string.Empty;
        /// <summary>
        /// Account ids whose on-demand role check is running; HashSet.Add returning false is what
        /// stops a second check for the same account while one is in flight.
        /// </summary>
        private readonly HashSet<int> _checkingUserRoles = new();
        /// <summary>
        /// Backing fields for the loader properties below; each stays null until its property is
        /// first read.
        /// </summary>
        private BatchLoader<int, OrganizationUserUi, ActiveUsersIconResultUi> _exchangeOnlineIconBatchLoader;
        private BatchLoader<int, int, ActiveUsersIconResultUi> _exchangeOnPremiseIconBatchLoader;
        private BatchLoader<int, OrganizationUserUi, ActiveUsersOffice365LicensesResultUi> _office365LicensesBatchLoader;
        private BatchLoader<int, OrganizationUserUi, ActiveUsersIconResultUi> _oneDriveUsageIconBatchLoader;
        private BatchLoader<int, OrganizationUserUi, ActiveUsersConnectorLicensesResultUi> _connectorLicensesBatchLoader;
        private BatchLoader<int, int, ActiveUsersDisplayNameResultUi> _displayNameBatchLoader;
        private BatchLoader<int, int, ActiveUsersRiskyTicketResultUi> _riskyTicketBatchLoader;
        private BatchLoader<int, int, ActiveUsersVerificationResultUi> _verificationBatchLoader;
        private Task<Dictionary<int, ServiceLevelUi>> _serviceLevelsByIdTask;
        /// <summary>
        /// URL templates built once in OnInitializedAsync, with the literal "{0}" given as the
        /// account id query value.
        /// </summary>
        private string _userDeleteUrlTemplate = string.Empty;
        private string _userEditUrlTemplate = string.Empty;
        /// <summary>
        /// These four values are compared with each row's EffectiveUserRolesStatus and are the only
        /// userRoleStatus query values GetPresetUserStatus accepts.
        /// </summary>
        private const string StatusNotChecked = "NotChecked";
        private const string StatusUpToDate = "UpToDate";
        private const string StatusIssues = "Issues";
        private const string StatusCouldNotVerify = "CouldNotVerify";

        private LicenseOperationIndicator _licenseOperationIndicator;
        private SimpleTable<OrganizationUserUi> _dtActiveUsersSimple;
        private ExchangePolicyUi _hostedOrganizationPolicy;

        /// <summary>
        /// Both casts require the injected controller instances to also implement
        /// ICancellableProxy; if one does not, reading the property throws InvalidCastException.
        /// Cancellable runs a controller call with the given token.
        /// </summary>
        private ICancellableProxy<IActiveUsersIndexController> ActiveUsersIndexCancelProxy => (ICancellableProxy<IActiveUsersIndexController>)ActiveUsersIndexController;
        private ICancellableProxy<IActiveUserEditController> ActiveUserEditCancelProxy => (ICancellableProxy<IActiveUserEditController>)ActiveUserEditController;

        [Inject]
        private IUserRolesController UserRolesController { get; set; }

        /// <summary>
        /// Each loader is created on first use with ??= and reused afterwards. It is given how to
        /// key a request item, how to key a result (AccountId in every loader here) and a delegate
        /// that fetches results for a whole set of items with a cancellation token. Because the
        /// delegates read PackageId and OrgItemId through the component, each fetch uses the
        /// parameter values current at that moment.
        /// </summary>
        private BatchLoader<int, OrganizationUserUi, ActiveUsersIconResultUi> ExchangeOnlineIconBatchLoader => _exchangeOnlineIconBatchLoader ??= new BatchLoader<int, OrganizationUserUi, ActiveUsersIconResultUi>(
            static u => u.AccountId,
            static r => r.AccountId,
            async (users, token) => (await ActiveUsersIndexCancelProxy.Cancellable(x => x.GetExchangeOnlineIconsBatch(users), token)));

        /// <summary>
        /// This loader, like the display name, risky ticket and verification loaders, takes plain
        /// account ids instead of user objects, so its request key selector returns the id itself.
        /// </summary>
        private BatchLoader<int, int, ActiveUsersIconResultUi> ExchangeOnPremiseIconBatchLoader => _exchangeOnPremiseIconBatchLoader ??= new BatchLoader<int, int, ActiveUsersIconResultUi>(
            static id => id,
            static r => r.AccountId,
            async (accountIds, token) => await ActiveUsersIndexCancelProxy.Cancellable(x => x.GetExchangeOnPremiseIconsBatch(PackageId, OrgItemId, accountIds), token));

        private BatchLoader<int, OrganizationUserUi, ActiveUsersOffice365LicensesResultUi> Office365LicensesBatchLoader => _office365LicensesBatchLoader ??= new BatchLoader<int, OrganizationUserUi, ActiveUsersOffice365LicensesResultUi>(
            static u => u.AccountId,
            static r => r.AccountId,
            async (users, token) => await ActiveUsersIndexCancelProxy.Cancellable(x => x.GetOffice365LicensesBatch(PackageId, OrgItemId, users), token));

        private BatchLoader<int, OrganizationUserUi, ActiveUsersIconResultUi> OneDriveUsageIconBatchLoader => _oneDriveUsageIconBatchLoader ??= new BatchLoader<int, OrganizationUserUi, ActiveUsersIconResultUi>(
            static u => u.AccountId,
            static r => r.AccountId,
            async (users, token) => await ActiveUsersIndexCancelProxy.Cancellable(x => x.GetOneDriveUsageIconsBatch(OrgItemId, users), token));

        private BatchLoader<int, OrganizationUserUi, ActiveUsersConnectorLicensesResultUi> ConnectorLicensesBatchLoader => _connectorLicensesBatchLoader ??= new BatchLoader<int, OrganizationUserUi, ActiveUsersConnectorLicensesResultUi>(
            static u => u.AccountId,
            static r => r.AccountId,
            async (users, token) => await ActiveUsersIndexCancelProxy.Cancellable(x => x.GetConnectorLicenseIconsBatch(PackageId, OrgItemId, users), token));

        private BatchLoader<int, int, ActiveUsersDisplayNameResultUi> DisplayNameBatchLoader => _displayNameBatchLoader ??= new BatchLoader<int, int, ActiveUsersDisplayNameResultUi>(
            static id => id,
            static r => r.AccountId,
            async (accountIds, token) => await ActiveUsersIndexCancelProxy.Cancellable(x => x.GetDisplayNameContentBatch(PackageId, OrgItemId, accountIds), token));

        private BatchLoader<int, int, ActiveUsersRiskyTicketResultUi> RiskyTicketBatchLoader => _riskyTicketBatchLoader ??= new BatchLoader<int, int, ActiveUsersRiskyTicketResultUi>(
            static id => id,
            static r => r.AccountId,
            async (accountIds, token) => await ActiveUsersIndexCancelProxy.Cancellable(x => x.GetOrganizationUserRiskyTicketIdsBatch(OrgItemId, accountIds), token));

        /// <summary>
        /// Unlike the other loaders, verification results come from the edit controller rather than
        /// the index controller.
        /// </summary>
        private BatchLoader<int, int, ActiveUsersVerificationResultUi> VerificationBatchLoader => _verificationBatchLoader ??= new BatchLoader<int, int, ActiveUsersVerificationResultUi>(
            static id => id,
            static r => r.AccountId,
            async (accountIds, token) => await ActiveUserEditCancelProxy.Cancellable(x => x.LastVerificationSecondsAgoBatch(OrgItemId, accountIds), token));

        /// <summary>
        /// The load starts on the first read, and every later GetServiceLevel call awaits that same
        /// cached task.
        /// </summary>
        private Task<Dictionary<int, ServiceLevelUi>> ServiceLevelsByIdTask => _serviceLevelsByIdTask ??= LoadServiceLevelsByIdAsync();

        /// <summary>
        /// Builds a level-id lookup from the package's service levels; when two levels share a
        /// LevelId the first one wins, so levels with ids 3, 3 and 5 give two entries. On any error
        /// it clears the cached task field and returns an empty dictionary, so callers receive no
        /// levels instead of an exception.
        /// </summary>
        private async Task<Dictionary<int, ServiceLevelUi>> LoadServiceLevelsByIdAsync()
        {
            try
            {
                // CancellationToken.None means cancelling one row's request cannot cancel this
                // shared lookup.
                var levels = await ActiveUsersIndexCancelProxy.Cancellable(x => x.GetServiceLevels(PackageId), CancellationToken.None);
                return levels.GroupBy(l => l.LevelId).ToDictionary(g => g.Key, g => g.First());
            }
            catch
            {
                _serviceLevelsByIdTask = null;
                return new Dictionary<int, ServiceLevelUi>();
            }
        }

        /// <summary>
        ///     Event callback to notify parent about header state changes
        /// </summary>
        [Parameter]
        public EventCallback OnHeaderStateChanged { get; set; }

        /// <summary>
        ///     Public property for parent component to check current edit state
        /// </summary>
        public bool CanEdit => _canEdit;

        /// <summary>
        ///     Public property for parent component to check if current user is Admin
        /// </summary>
        public bool IsCurrentUserAdmin => _isCurrentUserAdmin;

        /// <summary>
        ///     Public property for parent component to check selected users
        /// </summary>
        public OrganizationUserUi[] SelectedUsers => GetSelectedUsers();

        /// <summary>
        /// Requests the filtered user list with the current location, status, department and job
        /// title filters plus the selected account ids. The response also carries the admin flag;
        /// the header is notified only when that flag actually changes, so repeated reloads with
        /// the same value do not raise OnHeaderStateChanged.
        /// </summary>
        private async Task<OrganizationUserUi[]> GetOrganizationUsers()
        {
            var response = await ActiveUsersIndexController.GetAllUsersWithAdditionalFilters(OrgItemId, PackageId, UserId, LocationForFilter, _selectedUserStatus,
                SelectedAccountIds, DepartmentFilter, JobTitleFilter);

            var isAdmin = response.IsAdmin;
            if (_isCurrentUserAdmin != isAdmin)
            {
                _isCurrentUserAdmin = isAdmin;
                await NotifyHeaderStateChangedAsync();
            }

            return response.Users;
        }

        /// <summary>
        ///     Gets the detail for a specific role at the given index
        /// </summary>
        private static string GetUserRoleDetail(OrganizationUserUi user, int roleIndex)
        {
            // Returns null both when the row has no details and when roleIndex is past the end,
            // for example index 2 on a two-element array.
            var details = user.UserRoleDetails;
            return details != null && roleIndex < details.Length ? details[roleIndex] : null;
        }

        private static string GetUserRolesStatus(OrganizationUserUi user)
        {
            return user.EffectiveUserRolesStatus;
        }

        /// <summary>
        ///     Gets the user role badge CSS class based on user roles status and role details.
        ///     Returns the badge class to apply for a given user role at the specified index.
        /// </summary>
        private static string GetUserRoleBadgeClass(OrganizationUserUi user, int roleIndex)
        {
            // In the Issues state each badge is judged by its own detail: an empty detail gets
            // badge-success, any other detail, including a missing one, badge-warning. Outside
            // Issues, UpToDate gives badge-success and every other status, whether NotChecked,
            // CouldNotVerify or an unknown value, gives badge-secondary.
            var status = GetUserRolesStatus(user);
            if (status == StatusIssues)
            {
                var detail = GetUserRoleDetail(user, roleIndex);
                return detail == string.Empty ? "badge-success" : "badge-warning";
            }

            return status == StatusUpToDate ? "badge-success" : "badge-secondary";
        }

        private string GetUserRoleStatusText(OrganizationUserUi user)
        {
            var status = GetUserRolesStatus(user);
            if (status == StatusIssues)
            {
                // A missing issue count becomes 0, which takes the plural text; only a count of
                // exactly 1 uses the singular text, and a count of 3 formats the plural text with
                // 3.
                int n = user.UserRolesIssueCount.GetValueOrDefault();
                return n == 1
                    ? Localize["UserRolesStatus_Issues_One"]
                    : string.Format(Localize["UserRolesStatus_Issues_Many"], n);
            }

            // Any status that is not one of the known constants, including null, is shown as not
            // checked.
            return status switch
            {
                StatusUpToDate => Localize["UserRolesStatus_UpToDate"],
                StatusCouldNotVerify => Localize["UserRolesStatus_CouldNotVerify"],
                _ => Localize["UserRolesStatus_NotChecked"]
            };
        }

        /// <summary>
        ///     Tooltip for each Office role badge: role details in Issues state
        /// </summary>
        private string GetUserRoleTitle(OrganizationUserUi user, int roleIndex)
        {
            // A per-badge title is produced only in the Issues state when a detail exists for that
            // index: an empty detail shows the up-to-date label with the checked date in local
            // short "g" format, a non-empty one shows the role name and the detail on two lines.
            // Every other case falls back to the container tooltip.
            if (GetUserRolesStatus(user) == StatusIssues)
            {
                var detail = GetUserRoleDetail(user, roleIndex);
                if (detail != null)
                {
                    return string.IsNullOrEmpty(detail)
                        ? $"{Localize["UserRoles_UpToDate"]}: {user.UserRolesCheckedDate?.ToLocalTime():g}"
                        : user.UserRoleNames?[roleIndex] + "\n" + detail;
                }
            }

            return GetUserRoleStatusTitle(user);
        }

        /// <summary>
        ///     Tooltip for the badges container: aggregate status + checked date / warnings
        /// </summary>
        private string GetUserRoleStatusTitle(OrganizationUserUi user)
        {
            // Issues joins the header text with one issue per line, CouldNotVerify appends the
            // warnings only when there are any, and the default branch appends the last checked
            // date only when one is present. Null issue or warning arrays are treated as empty.
            switch (GetUserRolesStatus(user))
            {
                case StatusUpToDate:
                    return $"{Localize["UserRoles_UpToDate"]}: {user.UserRolesCheckedDate?.ToLocalTime():g}";
                case StatusIssues:
                {
                    var header = GetUserRoleStatusText(user);
                    var lines = string.Join("\n", user.UserRolesIssues ?? Array.Empty<string>());
                    return $"{header}\n{lines}";
                }
                case StatusCouldNotVerify:
                {
                    var w = string.Join("\n", user.UserRolesWarnings ?? Array.Empty<string>());
                    return string.IsNullOrEmpty(w)
                        ? Localize["UserRoles_Unverified_Tooltip"].Value
                        : $"{Localize["UserRoles_Unverified_Tooltip"]}\n{w}";
                }
                default:
                {
                    var s = Localize["UserRoles_NotChecked_Tooltip"].Value;
                    return user.UserRolesCheckedDate is { } d
                        ? $"{s}\n{string.Format(Localize["UserRoles_LastChecked"], d.ToLocalTime().ToString("g"))}"
                        : s;
                }
            }
        }

        /// <summary>
        /// Runs a compliance check for one account through the bulk endpoint with a single id,
        /// reports the outcome as a toast and then reloads the table so the row shows the new
        /// status.
        /// </summary>
        private async Task CheckUserRolesNowAsync(OrganizationUserUi user)
        {
            // A second request for the same row while a check is running returns here without
            // doing anything.
            if (!_checkingUserRoles.Add(user.AccountId))
            {
                return;
            }

            // Re-renders at once so the row can reflect that its account is now in
            // _checkingUserRoles.
            StateHasChanged();
            try
            {
                var bulk = await UserRolesController.CheckComplianceBulk(OrgItemId, new[] { user.AccountId });
                var row = bulk.Users.FirstOrDefault(u => u.AccountId == user.AccountId);
                // No matching row, or a row with an error, gives a warning toast; otherwise issues
                // take precedence over warnings, and only a row with neither is reported as up to
                // date. For example IssueCount 2 with WarningCount 1 uses the plural issues text.
                if (row == null || !string.IsNullOrEmpty(row.Error))
                {
                    await JsHelper.ToastWarning(Js, string.Format(Localize["UserRoles_CheckNow_Failed"], user.DisplayName));
                }
                else if (row.IssueCount > 0)
                {
                    await JsHelper.ToastSuccess(Js,
                        row.IssueCount == 1
                            ? string.Format(Localize["UserRoles_CheckNow_Issues_One"], user.DisplayName)
                            : string.Format(Localize["UserRoles_CheckNow_Issues_Many"], user.DisplayName,
                                row.IssueCount),
                        null, 5000);
                }
                else if (row.WarningCount > 0)
                {
                    await JsHelper.ToastSuccess(Js, string.Format(Localize["UserRoles_CheckNow_Unverified"], user.DisplayName), null, 5000);
                }
                else
                {
                    await JsHelper.ToastSuccess(Js, string.Format(Localize["UserRoles_CheckNow_UpToDate"], user.DisplayName));
                }

                // The reload sits inside the try, so a failing reload is also reported through the
                // error toast.
                await ReloadUsersAsync();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex, Localize["UserRoles_CheckNow_Error"]);
            }
            finally
            {
                // Always removes the account from the in-progress set and re-renders, even after
                // an error, so the row can be checked again.
                _checkingUserRoles.Remove(user.AccountId);
                StateHasChanged();
            }
        }

        /// <summary>
        /// Joins the selected account ids with commas, so ids 12 and 40 become "12,40"; with no
        /// table yet or an empty selection the literal string "null" is sent instead.
        /// </summary>
        private string SelectedAccountIds => _dtActiveUsersSimple?.Selected.Any() == true
            ? string.Join(',', _dtActiveUsersSimple.Selected.Select(u => u.AccountId).ToArray())
            : "null";

        private OrganizationUserUi[] GetSelectedUsers()
        {
            // Returns an empty array rather than null while the table has not been rendered yet.
            return _dtActiveUsersSimple?.Selected.ToArray() ?? Array.Empty<OrganizationUserUi>();
        }

        [Inject]
        private AuthStateProvider Auth { get; set; }

        [Parameter] [SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }

        [Parameter] [SupplyParameterFromQuery(Name = "packageId")] public int PackageId { get; set; }

        [Parameter] [SupplyParameterFromQuery(Name = "userId")] public int UserId { get; set; }

        /// <summary>
        ///     Optional: filter users to only those assigned to this user role (from dashboard link).
        /// </summary>
        [Parameter][SupplyParameterFromQuery(Name = "userRoleId")] public int UserRoleIdFilter { get; set; }

        /// <summary>Optional: <c>NotChecked</c>, <c>UpToDate</c>, <c>Issues</c>, <c>CouldNotVerify</c></summary>
        [Parameter][SupplyParameterFromQuery(Name = "userRoleStatus")] public string UserRoleStatusFilter { get; set; }

        /// <summary>
        /// Turns the userRoleId and userRoleStatus query values into a preset status filter. The
        /// status is trimmed and accepted only when it equals one of the four status constants, so
        /// a null or unknown status is ignored. A positive role id yields a role filter with or
        /// without the status; otherwise a valid status alone yields a status filter, for example "
        /// Issues " gives ForStatus("Issues"), and with neither the method returns null so the
        /// default filter stays.
        /// </summary>
        private string GetPresetUserStatus()
        {
            var validStatus = UserRoleStatusFilter?.Trim() is StatusNotChecked or StatusUpToDate or StatusIssues or StatusCouldNotVerify;
            if (UserRoleIdFilter > 0)
            {
                return validStatus ? UserRolesListFilter.ForUserRole(UserRoleIdFilter, UserRoleStatusFilter.Trim()) : UserRolesListFilter.ForUserRole(UserRoleIdFilter);
            }

            return validStatus ? UserRolesListFilter.ForStatus(UserRoleStatusFilter.Trim()) : null;
        }

        /// <summary>
        /// Builds URL templates, loads the hosted organization policy, computes the permission
        /// flags and applies any preset user role filter, then tells the parent the initial header
        /// state. Any exception is shown as an initialization toast; the steps after the failing
        /// one are skipped and their fields keep their initial values.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            try
            {
                _userEditUrlTemplate = UrlInfo.BuildUrl(
                    Control.SpaceExchangeServer_EditUser,
                    UserId,
                    PackageId,
                    OrgItemId,
                    new QueryParams { [QueryParam.SpaceExchangeServer_All_AccountId] = "{0}" });

                _userDeleteUrlTemplate = UrlInfo.BuildUrl(
                    Control.SpaceExchangeServer_OrganizationUserDelete,
                    null,
                    PackageId,
                    OrgItemId,
                    new QueryParams { [QueryParam.SpaceExchangeServer_All_AccountId] = "{0}" });

                var menu = await Menu.Defaults.Value;
                // The policy is loaded only for a positive menu user id; a null id fails the
                // comparison, and the policy field then stays null.
                if (menu.UserId > 0)
                {
                    _hostedOrganizationPolicy = await PoliciesProxy.GetHostedOrganizationPolicy(menu.UserId.Value);
                }

                var user = await Auth.GetCurrentUser();
                var index = AuthHelper.GetPermission(user, Control.SpaceExchangeServer_Users);
                // Edit access comes either from the Edit flag on the users control or from a
                // separately configured edit permission, while add and delete rely only on the
                // control flags.
                _canEdit = index.HasFlag(RoleAccessTypeUi.Edit) ||
                    PermissionHelper.HasConfiguredPermission(user, PeerPerm.UsersEditUser, RoleAccessTypeUi.Edit);
                _canAdd = index.HasFlag(RoleAccessTypeUi.Add);
                _canDelete = index.HasFlag(RoleAccessTypeUi.Delete);
                _canSendReport = AuthHelper.HasPermission(user, PeerPerm.ReportsSendOrganizationReports, RoleAccessTypeUi.View);
                _canViewEoMailboxes = AuthHelper.HasPermission(user, PeerPerm.EoMailboxesView, RoleAccessTypeUi.View);
                _canViewO365Licenses = AuthHelper.HasPermission(user, PeerPerm.Office365ServicesView, RoleAccessTypeUi.View);
                _canViewServiceLevels = AuthHelper.HasPermission(user, PeerPerm.ServiceLevelsView, RoleAccessTypeUi.View);
                _canViewUserRoles = AuthHelper.HasPermission(user, PeerPerm.UserRolesView, RoleAccessTypeUi.View);
                // Running a role check needs view permission on user roles plus the configured
                // Edit level on the same permission.
                _canCheckUserRoles = _canViewUserRoles && PermissionHelper.HasConfiguredPermission(user, PeerPerm.UserRolesView, RoleAccessTypeUi.Edit);
                // The preset filter from the query string is applied only for users who may see
                // user roles; otherwise _selectedUserStatus keeps its default.
                if (_canViewUserRoles)
                {
                    var presetUserStatus = GetPresetUserStatus();
                    if (presetUserStatus != null)
                        _selectedUserStatus = presetUserStatus;
                }

                await NotifyHeaderStateChangedAsync(); // Notify parent about initial state
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e, Localize["InitializationError"]);
            }
            finally
            {
                _isInitialization = false;
            }
        }

        /// <summary>
        ///     Public method to reload users data - delegates to the table component
        /// </summary>
        public async Task ReloadUsersAsync()
        {
            // Does nothing until the table has been rendered and its reference assigned.
            if (_dtActiveUsersSimple != null)
                await _dtActiveUsersSimple.Reload(false);
        }

        /// <summary>
        ///     Handles action messages from UserActions component and forwards to toast
        /// </summary>
        public Task HandleUserActionsMessageAsync(MessageEventArgs arg)
        {
            return OnUserActionsMessage(arg);
        }

        #region Seperated per icon methods

        /// <summary>
        /// Users lacking either the mailbox view or the Office 365 license view permission get an
        /// empty icon, and no request is made for them.
        /// </summary>
        private async Task<IconModelUi> GetExchangeOnlineIcon(OrganizationUserUi user, CancellationToken token)
        {
            if (!_canViewEoMailboxes || !_canViewO365Licenses)
            {
                return new IconModelUi
                {
                    IsEmpty = true
                };
            }

            try
            {
                var result = await ExchangeOnlineIconBatchLoader.LoadAsync(user, token);
                return result.Icon ?? new IconModelUi { IsEmpty = true };
            }
            catch (OperationCanceledException)
            {
                // A cancelled request yields an empty icon instead of an error marker, so
                // cancellation is never shown to the user.
                return new IconModelUi
                {
                    IsEmpty = true
                };
            }
            catch (Exception ex)
            {
                // Any other failure is logged and replaced by a danger bell icon whose title
                // carries the exception message.
                return ErrorIconMessageModel(user, ex, Localize["GetExchangeOnlineIconError"]);
            }
        }

        private async Task<IconModelUi> GetExchangeOnPremiseIcon(OrganizationUserUi user, CancellationToken token)
        {
            // On-premises icons need only the mailbox view permission.
            if (!_canViewEoMailboxes)
            {
                return new IconModelUi
                {
                    IsEmpty = true
                };
            }

            try
            {
                var result = await ExchangeOnPremiseIconBatchLoader.LoadAsync(user.AccountId, token);
                // A missing result for the account is treated the same as a missing icon.
                return result?.Icon ?? new IconModelUi { IsEmpty = true };
            }
            catch (OperationCanceledException)
            {
                return new IconModelUi
                {
                    IsEmpty = true
                };
            }
            catch (Exception ex)
            {
                // The error title here comes from LocalizationHelper rather than the Localize
                // indexer used by the other icon methods.
                return ErrorIconMessageModel(user, ex, LocalizationHelper.Localize<Index>(this, "GetExchangeOnPremiseIconError"));
            }
        }

        private async Task<IconModelUi> GetOffice365Icon(OrganizationUserUi user, bool isExternal, CancellationToken token)
        {
            try
            {
                var result = await Office365LicensesBatchLoader.LoadAsync(user, token);
                // One Office 365 result carries both the internal and the external icon, and
                // isExternal picks which one this cell shows.
                var icon = isExternal ? result.ExternalIcon : result.InternalIcon;
                return icon ?? new IconModelUi { IsEmpty = true };
            }
            catch (OperationCanceledException)
            {
                return new IconModelUi
                {
                    IsEmpty = true
                };
            }
            catch (Exception ex)
            {
                return ErrorIconMessageModel(user, ex, Localize["GetOffice365IconError"]);
            }
        }

        private async Task<IconModelUi> GetOneDriveUsageIcon(OrganizationUserUi user, CancellationToken token)
        {
            try
            {
                var result = await OneDriveUsageIconBatchLoader.LoadAsync(user, token);
                var icon = result.Icon;
                return icon ?? new IconModelUi { IsEmpty = true };
            }
            catch (OperationCanceledException)
            {
                return new IconModelUi
                {
                    IsEmpty = true
                };
            }
            catch (Exception ex)
            {
                return ErrorIconMessageModel(user, ex, Localize["GetOneDriveUsageIconError"]);
            }
        }

        private async Task<IconModelUi> GetAdobeLicenseIcon(OrganizationUserUi user, CancellationToken token)
        {
            try
            {
                // The Adobe, Zoom, Google Workspace, DocuSign, Slack and Keeper icon methods all
                // read from the same connector license loader, each taking its own icon from the
                // shared result, and all report failures with the same connector license error
                // title.
                var result = await ConnectorLicensesBatchLoader.LoadAsync(user, token);
                return result.AdobeIcon ?? new IconModelUi { IsEmpty = true };
            }
            catch (OperationCanceledException)
            {
                return new IconModelUi
                {
                    IsEmpty = true
                };
            }
            catch (Exception ex)
            {
                return ErrorIconMessageModel(user, ex, Localize["GetConnectorLicenseIconError"]);
            }
        }

        private async Task<IconModelUi> GetZoomLicenseIcon(OrganizationUserUi user, CancellationToken token)
        {
            try
            {
                var result = await ConnectorLicensesBatchLoader.LoadAsync(user, token);
                return result.ZoomIcon ?? new IconModelUi { IsEmpty = true };
            }
            catch (OperationCanceledException)
            {
                return new IconModelUi
                {
                    IsEmpty = true
                };
            }
            catch (Exception ex)
            {
                return ErrorIconMessageModel(user, ex, Localize["GetConnectorLicenseIconError"]);
            }
        }

        private async Task<IconModelUi> GetGoogleWorkspaceLicenseIcon(OrganizationUserUi user, CancellationToken token)
        {
            try
            {
                var result = await ConnectorLicensesBatchLoader.LoadAsync(user, token);
                return result.GoogleWorkspaceIcon ?? new IconModelUi { IsEmpty = true };
            }
            catch (OperationCanceledException)
            {
                return new IconModelUi
                {
                    IsEmpty = true
                };
            }
            catch (Exception ex)
            {
                return ErrorIconMessageModel(user, ex, Localize["GetConnectorLicenseIconError"]);
            }
        }

        private async Task<IconModelUi> GetDocuSignLicenseIcon(OrganizationUserUi user, CancellationToken token)
        {
            try
            {
                var result = await ConnectorLicensesBatchLoader.LoadAsync(user, token);
                return result.DocuSignIcon ?? new IconModelUi { IsEmpty = true };
            }
            catch (OperationCanceledException)
            {
                return new IconModelUi
                {
                    IsEmpty = true
                };
            }
            catch (Exception ex)
            {
                return ErrorIconMessageModel(user, ex, Localize["GetConnectorLicenseIconError"]);
            }
        }

        private async Task<IconModelUi> GetSlackLicenseIcon(OrganizationUserUi user, CancellationToken token)
        {
            try
            {
                var result = await ConnectorLicensesBatchLoader.LoadAsync(user, token);
                return result.SlackIcon ?? new IconModelUi { IsEmpty = true };
            }
            catch (OperationCanceledException)
            {
                return new IconModelUi
                {
                    IsEmpty = true
                };
            }
            catch (Exception ex)
            {
                return ErrorIconMessageModel(user, ex, Localize["GetConnectorLicenseIconError"]);
            }
        }

        private async Task<IconModelUi> GetKeeperLicenseIcon(OrganizationUserUi user, CancellationToken token)
        {
            try
            {
                var result = await ConnectorLicensesBatchLoader.LoadAsync(user, token);
                return result.KeeperIcon ?? new IconModelUi { IsEmpty = true };
            }
            catch (OperationCanceledException)
            {
                return new IconModelUi
                {
                    IsEmpty = true
                };
            }
            catch (Exception ex)
            {
                return ErrorIconMessageModel(user, ex, Localize["GetConnectorLicenseIconError"]);
            }
        }

        private async Task<ActiveUsersVerificationResultUi> GetLastVerificationResult(OrganizationUserUi user, CancellationToken token)
        {
            // Unlike the icon methods, this one has no error handling, so cancellation and
            // failures reach the caller.
            return await VerificationBatchLoader.LoadAsync(user.AccountId, token);
        }

        private async Task<int> GetRiskyTicketId(OrganizationUserUi user, CancellationToken token)
        {
            // Returns 0 when there is no result for the account or the result has no ticket id.
            var result = await RiskyTicketBatchLoader.LoadAsync(user.AccountId, token);
            return result?.TicketId ?? 0;
        }

        #endregion

        private void CreateNewUser()
        {
            var uri = UrlInfo.BuildUrl(Control.SpaceExchangeServer_CreateUser, UserId, PackageId, OrgItemId);
            NavigationManager.NavigateTo(uri);
        }

        private void SendOrgUsersReport()
        {
            // The report URL is built without a user id, unlike the create user URL.
            var uri = UrlInfo.BuildUrl(Control.SpaceExchangeServer_UsersReport, default(int?), PackageId, OrgItemId);
            NavigationManager.NavigateTo(uri);
        }

        private async Task OnRunImportAadUsers(KeyValuePair<int, string> runTaskResult)
        {
            // A non-negative key counts as success and a negative one as failure, so a key of -1
            // shows the message as an error toast.
            if (runTaskResult.Key >= 0)
            {
                await JsHelper.ToastSuccess(Js, runTaskResult.Value);
            }
            else
            {
                await JsHelper.ToastError(Js, runTaskResult.Value);
            }
        }

        private async Task OnImportAdUsersFinished(MessageEventArgs message)
        {
            // Always reported as a success, after which the table is reloaded.
            await JsHelper.ToastSuccess(Js, message.Message);
            await _dtActiveUsersSimple.Reload(true);
        }


        private async Task SetByLocationFilter(int locationId)
        {
            await _dtActiveUsersSimple.Reload(true);
        }

        /// <summary>
        /// Status changes reload the table the same way as location changes.
        /// </summary>
        private async Task OnStatusChanged()
        {
            await _dtActiveUsersSimple.Reload(true);
        }

        /// <summary>
        ///     Handles action messages from UserActions component and forwards to toast
        /// </summary>
        private async Task OnUserActionsMessage(MessageEventArgs arg)
        {
            // Errors that carry an exception go through ErrorHelper with that exception, plain
            // errors use a simple error toast, and None or unknown types produce no toast.
            switch (arg.Type)
            {
                case MessageType.Error:
                {
                    if (arg.Exception != null)
                        await ErrorHelper.ToastError(Js, arg.Exception, arg.Message);
                    else
                        await JsHelper.ToastError(Js, arg.Message);
                    break;
                }
                case MessageType.Warning:
                    await JsHelper.ToastWarning(Js, arg.Message);
                    break;
                case MessageType.Info:
                    await JsHelper.ToastInfo(Js, arg.Message);
                    break;
                case MessageType.Success:
                    await JsHelper.ToastSuccess(Js, arg.Message);
                    break;
                case MessageType.None:
                default:
                    break;
            }
        }

        /// <summary>
        ///     Handles selected users changes to notify parent about state changes
        /// </summary>
        private async Task OnSelectedUsersChanged(OrganizationUserUi[] selectedUsers)
        {
            // The parent's handler runs before this component re-renders.
            await NotifyHeaderStateChangedAsync();
            StateHasChanged();
        }

        /// <summary>
        ///     Notifies the parent component about header state changes
        /// </summary>
        private async Task NotifyHeaderStateChangedAsync()
        {
            // Skips the call when the parent has not bound a handler.
            if (OnHeaderStateChanged.HasDelegate)
            {
                await OnHeaderStateChanged.InvokeAsync();
            }
        }


        /// <summary>
        ///     Cancels all pending operations
        /// </summary>
        public void CancelAll()
        {
            // The new source is stored before the old one is cancelled, so anything reading
            // _cancellationTokenSource during or after cancellation gets a fresh, uncancelled
            // token; the old source is disposed right after.
            var cts = _cancellationTokenSource;
            _cancellationTokenSource = new CancellationTokenSource();
            cts.Cancel();
            cts.Dispose();
        }

        /// <summary>
        ///     Cleanup resources when component is disposed
        /// </summary>
        public void Dispose()
        {
            // Cancels and disposes the current source without replacing it, so reading its Token
            // afterwards throws ObjectDisposedException.
            _cancellationTokenSource.Cancel();
            _cancellationTokenSource.Dispose();
        }

        private async Task<ServiceLevelUi> GetServiceLevel(int levelId, CancellationToken token)
        {
            // Without the service level permission an empty ServiceLevelUi is returned and the
            // service level list is never requested.
            if (!_canViewServiceLevels)
                return new ServiceLevelUi();

            var dict = await ServiceLevelsByIdTask;
            // An unknown level id also yields an empty ServiceLevelUi.
            return dict.TryGetValue(levelId, out var level) ? level : new ServiceLevelUi();
        }

        private async Task<OrganizationUserStateUi> GetDisplayNameContent(OrganizationUserUi user, CancellationToken token)
        {
            try
            {
                var result = await DisplayNameBatchLoader.LoadAsync(user.AccountId, token);
                // A server-side error message is wrapped in an exception so it is logged and shown
                // the same way as a thrown error.
                if (result.ErrorMessage != null)
                    return ErrorIconMessage(user, new Exception(result.ErrorMessage), Localize["DisplayNameError"]);

                return result.State ?? new OrganizationUserStateUi();
            }
            catch (OperationCanceledException)
            {
                return new OrganizationUserStateUi();
            }
            catch (Exception ex)
            {
                return ErrorIconMessage(user, ex, Localize["DisplayNameError"]);
            }
        }

        private static OrganizationUserStateUi ErrorIconMessage(OrganizationUserUi user, Exception e, string errorTitle)
        {
            // Logs to the console and the audit log, then replaces the display name with danger
            // bell markup whose title holds the exception message; apostrophes are removed because
            // that title attribute is delimited by single quotes. The user's Disabled flag is
            // carried over.
            Console.WriteLine($"{user.UserPrincipalName}. {errorTitle}: {e.Message}");
            ErrorHelper.WriteErrorToAuditLog(new InvalidOperationException($"ErrorIconMessage for {user.UserPrincipalName}", e));

            return new OrganizationUserStateUi
            {
                Disabled = user.Disabled,
                DisplayName = $"<span class='small-image color-danger-500' title='{e.Message.Replace("'", "")}'><i class='brilalin-bell-attention'></i></span>"
            };
        }

        private static IconModelUi ErrorIconMessageModel(OrganizationUserUi user, Exception e, string errorTitle)
        {
            Console.WriteLine($"{user.UserPrincipalName}. {errorTitle}: {e.Message}");
            ErrorHelper.WriteErrorToAuditLog(new InvalidOperationException($"ErrorIconMessageModel for {user.UserPrincipalName}", e));

            // The icon variant keeps markup and message apart, putting the message in Title with
            // apostrophes removed.
            return new IconModelUi
            {
                MarkupString = "<span class='small-image color-danger-500'><i class='brilalin-bell-attention'></i></span>",
                Title = e.Message.Replace("'", "")
            };
        }

        private string LocalizeOffice365Title(string title)
        {
            // Treats the title as a semicolon-separated list of localization keys: empty entries
            // are dropped, each key is trimmed and localized, and the texts are joined with "; ",
            // so "A; B;" becomes the texts for A and B separated by "; ".
            return string.Join("; ", title.Split(';', StringSplitOptions.RemoveEmptyEntries).Select(t => Localize[t.Trim()]));
        }
    }
}
