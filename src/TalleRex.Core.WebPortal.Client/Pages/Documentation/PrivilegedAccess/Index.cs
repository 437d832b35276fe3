/*
 * Lets the user named by the `userId` query value request time-limited privileged access to PAM
 * shadow groups, Entra ID roles and Entra ID groups, and shows their current access, pending
 * requests and related navigation. Initialization first decides whether the signed-in user may act
 * for that user id and which history and authorizer buttons to show, and loads the user's PAM data
 * only when access is allowed. Selections from the grouped dropdown are sorted into the request
 * model by which key set they belong to. Submitting stores the model in the memory cache under a
 * fresh token and navigates to a confirmation page carrying that token. Cancel and expiry
 * callbacks reload the data, may mark the request revoked, and publish a status event on the
 * component bus.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BlazorComponentBus;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation.PamHistory;
using TalleRex.Core.WebPortal.Dto.Documentation.PrivilegedAccess;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.PrivilegedAccess;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/documentation/privileged-access-management/index")]
public partial class Index
{
    #region Properties

    /// <summary>
    /// These three strings are looked up as localization keys and, when no translation comes back,
    /// used as the dropdown group headings themselves.
    /// </summary>
    private const string EntraIdGroupsKey = "Entra ID Groups";
    private const string EntraIdRolesKey = "Entra ID Roles";
    private const string PamGroupsKey = "PAM Groups";

    private bool _canRequestAccess;
    private bool _hasAccessToPAMHistory;
    private int _pendingRequestsCount;
    private bool _hasAccessToAuthorizerSettings;
    /// <summary>
    /// Holds the token of the pending-request cancellation in progress; while it is set,
    /// CancelPendingRequest ignores further clicks, and its finally block clears it.
    /// </summary>
    private Guid? _cancelingRequest;
    /// <summary>
    /// Counts delayed-removal callbacks handled by this page instance;
    /// OnSuccessCancelAfter5MinutesRequest compares it with the user's permission total.
    /// </summary>
    private int _pendingEntraRemovalCount;

    [Inject]
    private IStringLocalizer<TimeToLiveUi> LocTimeToLive { get; set; } = null!;

    [Inject]
    private IPrivilegedAccessController PrivilegedAccessController { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    private IJSRuntime JS { get; set; } = null!;

    [Inject]
    private IMemoryCache MemoryCache { get; set; } = null!;

    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; } = null!;

    [Inject]
    private IUsersController UsersController { get; set; } = null!;

    [Inject]
    private ComponentBus Bus { get; set; } = null!;

    /// <summary>
    /// Bound from the `userId` query value; when it is absent it stays 0, which makes both
    /// button-visibility checks throw and show an error toast.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    private CreatePamRequestData Model { get; set; } = new CreatePamRequestData();

    /// <summary>
    /// Rebuilt with freshly localized labels on every read; it always holds the eight choices from
    /// one to eight hours.
    /// </summary>
    private DropdownSelectorItem<TimeToLiveUi>[] TimeToLiveList =>
    [
        new DropdownSelectorItem<TimeToLiveUi>(TimeToLiveUi.OneHour, LocTimeToLive["OneHour"], false),
        new DropdownSelectorItem<TimeToLiveUi>(TimeToLiveUi.TwoHours, LocTimeToLive["TwoHours"], false),
        new DropdownSelectorItem<TimeToLiveUi>(TimeToLiveUi.ThreeHours, LocTimeToLive["ThreeHours"], false),
        new DropdownSelectorItem<TimeToLiveUi>(TimeToLiveUi.FourHours, LocTimeToLive["FourHours"], false),
        new DropdownSelectorItem<TimeToLiveUi>(TimeToLiveUi.FiveHours, LocTimeToLive["FiveHours"], false),
        new DropdownSelectorItem<TimeToLiveUi>(TimeToLiveUi.SixHours, LocTimeToLive["SixHours"], false),
        new DropdownSelectorItem<TimeToLiveUi>(TimeToLiveUi.SevenHours, LocTimeToLive["SevenHours"], false),
        new DropdownSelectorItem<TimeToLiveUi>(TimeToLiveUi.EightHours, LocTimeToLive["EightHours"], false)
    ];

    private IReadOnlyList<DropdownSelectorGroup<string>> PrivilegeIdentities { get; set; } =
        Array.Empty<DropdownSelectorGroup<string>>();

    private PamUserData? UserData { get; set; }

    private bool _isPageLoading = true;

    /// <summary>
    /// Raw dropdown keys from the last selection change; OnPamIdentityChanged splits them into the
    /// model's three id lists.
    /// </summary>
    private string[] _selectedGroups = Array.Empty<string>();
    /// <summary>
    /// Both key sets ignore case, so a selected Entra id matches its set even when its casing
    /// differs.
    /// </summary>
    private HashSet<string> _entraRoleIds = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);
    private HashSet<string> _entraGroupIds = new HashSet<string>(StringComparer.InvariantCultureIgnoreCase);

    #endregion


    #region Methods

    /// <summary>
    /// SetCanRequestAccess must run before the data load, which is skipped for users without
    /// access. StateHasChanged renders the button flags while BindData is still awaiting. The
    /// loading flag is cleared even when access is denied or loading fails, because BindData
    /// catches its own errors.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        await SetCanRequestAccess();
        await SetAuthorizerSettingsButtonVisibility();
        await SetPAMHistoryButtonVisibility();

        StateHasChanged();

        if (_canRequestAccess)
            await BindData();

        _isPageLoading = false;

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Access is granted when the route user id matches the current user's id or effective id, or,
    /// for a peer, the owner id. With no current user, access is false.
    /// </summary>
    private async Task SetCanRequestAccess()
    {
        var currentUser = await AuthStateProvider.GetCurrentUser();
        _canRequestAccess = currentUser is not null && (UserId == currentUser.UserId || UserId == currentUser.EffectiveUserId
                                                                                      || (currentUser.IsPeer && UserId == currentUser.OwnerId));
    }

    /// <summary>
    /// A null user payload is thrown so it surfaces through the same error toast as a failed call.
    /// The default time-to-live is always fetched, because the list has eight entries. A result
    /// left in the cache under the notification key produces one success toast. The key is then
    /// removed, so the toast is not shown again on the next load.
    /// </summary>
    private async Task BindData()
    {
        try
        {
            UserData = await PrivilegedAccessController.GetPrivilegedAccessManagementUser();
            if (UserData is null)
            {
                throw new Exception("User data is null");
            }

            if (UserData.PAMService is not null)
            {
                Model.ServiceId = UserData.PAMService.ServiceId;
            }

            BindPrivilegesList();

            if (TimeToLiveList.Any())
            {
                Model.TimeToLeave = await PrivilegedAccessController.GetDefaultTimeToLiveHours();
            }

            var requestStatusToShow = MemoryCache.Get<CreatePamRequestResultUi?>("PrivilegedAccessRequest_ShowSuccessNotification");
            if (requestStatusToShow is CreatePamRequestResultUi.RequestedApprovalNotRequired)
            {
                await JsHelper.ToastSuccess(JS, this.Localize("CreateRequest") ?? "CreateRequest", timeout: 5000);
            }

            if (requestStatusToShow is CreatePamRequestResultUi.RequestedApprovalRequired)
            {
                await JsHelper.ToastSuccess(JS, this.Localize("CreateRequestForAuth") ?? "CreateRequestForAuth", timeout: 5000);
            }
            if (requestStatusToShow != null)
            {
                MemoryCache.Remove("PrivilegedAccessRequest_ShowSuccessNotification");
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, timeoutMs: 5000);
        }
    }

    /// <summary>
    /// Builds up to three dropdown groups in a fixed order: PAM groups, Entra roles, then Entra
    /// groups. A source with no usable entries adds no group.
    /// </summary>
    private void BindPrivilegesList()
    {
        if (UserData is null)
        {
            return;
        }

        var groups = new List<DropdownSelectorGroup<string>>();

        // PAM items use the numeric group id as their key, so OnPamIdentityChanged can parse them
        // back to integers. Groups without a display name are left out.
        var pamGroups = (UserData.PAMService?.ShadowGroups ?? new List<PamShadowGroup>())
            .Where(group => !string.IsNullOrEmpty(group.DisplayName))
            .Select(group => new DropdownSelectorItem<string>($"{group.Id}", group.DisplayName))
            .ToArray();
        if (pamGroups.Length > 0)
        {
            groups.Add(new DropdownSelectorGroup<string>(this.Localize(PamGroupsKey) ?? PamGroupsKey, pamGroups));
        }

        // An Entra role or group entry is kept when it has a name or an id. Its key falls back to
        // an empty string and its label to the id. For example, a role named "Reader" with no id
        // gets the key "" and the label "Reader".
        var eligibleRoles = (UserData.UserEligibleRoles ?? Array.Empty<UserPimEligibleRoleUi>())
            .Where(role => !string.IsNullOrEmpty(role.PimEntraRoleName) || !string.IsNullOrEmpty(role.PimEntraRoleId))
            .Select(role => new DropdownSelectorItem<string>(role.PimEntraRoleId ?? "", role.PimEntraRoleName ?? role.PimEntraRoleId))
            .ToArray();
        // Both key sets are rebuilt from the current items, so classifying a selection always uses
        // the options currently offered.
        _entraRoleIds = new HashSet<string>(eligibleRoles.Select(item => item.Key), StringComparer.InvariantCultureIgnoreCase);
        if (eligibleRoles.Length > 0)
        {
            groups.Add(new DropdownSelectorGroup<string>(this.Localize(EntraIdRolesKey) ?? EntraIdRolesKey, eligibleRoles));
        }

        var eligibleGroups = (UserData.UserEligibleGroups ?? Array.Empty<UserPimEligibleGroupUi>())
            .Where(group => !string.IsNullOrEmpty(group.PimEntraGroupName) || !string.IsNullOrEmpty(group.PimEntraGroupId))
            .Select(group => new DropdownSelectorItem<string>(group.PimEntraGroupId ?? "", group.PimEntraGroupName ?? group.PimEntraGroupId))
            .ToArray();
        _entraGroupIds = new HashSet<string>(eligibleGroups.Select(item => item.Key), StringComparer.InvariantCultureIgnoreCase);
        if (eligibleGroups.Length > 0)
        {
            groups.Add(new DropdownSelectorGroup<string>(this.Localize(EntraIdGroupsKey) ?? EntraIdGroupsKey, eligibleGroups));
        }

        PrivilegeIdentities = groups.ToArray();
    }

    /// <summary>
    /// The request id is read before BindData replaces UserData. If the reload shows no active
    /// groups or Entra assignments, the request is marked revoked. An id of 0 means there was no
    /// request, so the revoke call is skipped.
    /// </summary>
    private async Task OnSuccessCancelRequest()
    {
        try
        {
            var requestId = UserData?.Request?.Id ?? 0;

            await BindData();

            if (UserData is null) return;

            var hasActivePermissions = UserData?.GroupsActiveAccess?.Count > 0
                                       || UserData?.RequestEntraGroups?.Length > 0
                                       || UserData?.RequestEntraRoles?.Length > 0;

            if (requestId > 0 && !hasActivePermissions) await PrivilegedAccessController.SetPamCurrentAccessStatusRevoked(requestId, UserId);
            await JsHelper.ToastSuccess(JS, this.Localize("CancelAssignment") ?? "CancelAssignment", timeout: 5000);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, timeoutMs: 5000);
        }
    }

    /// <summary>
    /// The removal finishes later, so the reloaded data may still list the permission. The
    /// permission total is therefore taken before the reload and compared with the callback count.
    /// For example, with 2 active groups and 1 Entra role the total is 3, and the revoke call
    /// happens on the third such callback.
    /// </summary>
    private async Task OnSuccessCancelAfter5MinutesRequest()
    {
        try
        {
            var requestId = UserData?.Request?.Id ?? 0;
            _pendingEntraRemovalCount++;
            var totalPermissions = (UserData?.GroupsActiveAccess?.Count ?? 0) + (UserData?.RequestEntraGroups?.Length ?? 0) + (UserData?.RequestEntraRoles?.Length ?? 0);

            await BindData();

            if (requestId > 0 && totalPermissions <= _pendingEntraRemovalCount) await PrivilegedAccessController.SetPamCurrentAccessStatusRevoked(requestId, UserId);
            await JsHelper.ToastSuccess(JS, this.Localize("CancelAssignmentAfter5Minutes") ?? "CancelAssignmentAfter5Minutes", timeout: 5000);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, timeoutMs: 5000);
        }
    }

    private async Task OnErrorCancelRequest(Exception ex)
    {
        await ErrorHelper.ToastError(JS, ex, timeoutMs: 5000);
    }

    /// <summary>
    /// A selected key found in neither Entra set that parses as an invariant-culture integer
    /// becomes a shadow group id. Entra keys go to the role or group list whose set contains them.
    /// For example, ["12", "r1"] with "r1" in the role set gives shadow ids [12] and role ids
    /// ["r1"].
    /// </summary>
    private void OnPamIdentityChanged(IReadOnlyList<string> values)
    {
        if (Model?.PrivilegeIdentities is null)
        {
            return;
        }

        _selectedGroups = values.ToArray();
        Model.PrivilegeIdentities.ShadowGroupsIds = _selectedGroups
            .Where(id => !_entraRoleIds.Contains(id) && !_entraGroupIds.Contains(id) && int.TryParse(id, System.Globalization.CultureInfo.InvariantCulture, out _))
            .Select(id => int.Parse(id, System.Globalization.CultureInfo.InvariantCulture))
            .ToList();
        Model.PrivilegeIdentities.PimEntraRoleIds = _selectedGroups.Where(_entraRoleIds.Contains).ToArray();
        Model.PrivilegeIdentities.PimEntraGroupIds = _selectedGroups.Where(_entraGroupIds.Contains).ToArray();
    }

    /// <summary>
    /// A new token is issued on every submit. GetOrCreate therefore always stores the current model
    /// under a fresh key. The same token is sent in the query string, so the request can be found
    /// again under that key.
    /// </summary>
    private async Task HandleSubmit()
    {
        try
        {
            if (Model is null)
                throw new Exception("Model is null");

            Model.ConfirmationRequestToken = Guid.NewGuid();
            var cacheKey = $"PrivilegedAccessRequest_{Model.ConfirmationRequestToken}";

            if (MemoryCache is null)
                throw new Exception("MemoryCache is not injected");

            MemoryCache.GetOrCreate(cacheKey, _ => Model);

            var qps = new QueryParams
            {
                { QueryParam.DocumentationPrivilegedAccessManagement_RequestId, Model.ConfirmationRequestToken.ToString() }
            };

            if (NavigationManager is null)
                throw new Exception("NavigationManager is not injected");

            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DocumentationPrivilegedAccessManagement_RequestConfirm, UserId, queryParams: qps));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, timeoutMs: 5000);
        }
    }

    private void CancelClick()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.Home_Index, UserId));
    }

    /// <summary>
    /// Access counts as active when the request is Accepted or any PAM group, Entra group or Entra
    /// role assignment is present. Missing data counts as no access.
    /// </summary>
    private bool HasActivePrivilegedAccess()
    {
        return UserData?.Request?.CurrentAccessStatus == PamAccessStatusUi.Accepted
               || UserData?.GroupsActiveAccess?.Count > 0
               || UserData?.RequestEntraGroups?.Length > 0
               || UserData?.RequestEntraRoles?.Length > 0;
    }

    /// <summary>
    /// Durations of an hour or more are floored to whole hours, and shorter ones show only the
    /// minutes part. For example, 5400 s gives "1 Hours", 2700 s gives "45 Minutes", 59 s gives "0
    /// Minutes", and 0 or less gives an empty string.
    /// </summary>
    private string GetTimeToLeaveText(int seconds)
    {
        if (seconds <= 0)
        {
            return string.Empty;
        }

        var timeSpan = TimeSpan.FromSeconds(seconds);
        if (timeSpan.TotalHours >= 1)
        {
            return $"{Math.Floor(timeSpan.TotalHours)} {this.Localize("Hours")}";
        }

        return $"{timeSpan.Minutes} {this.Localize("Minutes")}";
    }

    /// <summary>
    /// The guard check runs before the confirmation dialog, so a second click during a cancellation
    /// opens no dialog. The request is evaluated as not approved, with a localized reason. After
    /// that, the entry is dropped from the local list and the bus event is published so subscribed
    /// components refresh.
    /// </summary>
    private async Task CancelPendingRequest(Guid accessTokenGuid)
    {
        if (_cancelingRequest.HasValue ||
            !await JsHelper.ConfirmYesNo(JS, this.Localize("CancelPendingRequestConfirm")))
        {
            return;
        }

        _cancelingRequest = accessTokenGuid;
        try
        {
            await PrivilegedAccessController.EvaluateUserPermissionsToPAM(accessTokenGuid, false, this.Localize("CancelledByUser"));
            await JsHelper.ToastSuccess(JS, this.Localize("RequestCancelled"), timeout: 5000);
            if (UserData?.PendingRequests is not null)
            {
                UserData.PendingRequests = UserData.PendingRequests
                    .Where(r => r.AccessTokenGuid != accessTokenGuid)
                    .ToArray();
                await Bus.Publish(new PamRequestStatusUpdatedEvent());
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex, timeoutMs: 5000);
        }
        finally
        {
            _cancelingRequest = null;
        }
    }

    private void OpenHistory()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.DocumentationPAMRequestHistory_Index, UserId));
    }

    private void OpenAuthorizerSettings()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_AuthorizerSettings, UserId));
    }

    /// <summary>
    /// The peer-access call is made only for Administrator or Freelance users. Any other role
    /// returns false without a server request.
    /// </summary>
    private async Task<bool> HasAccessToAuthorizerSettingsByRoleAsync(UserUi selectedUser)
    {
        if (selectedUser.Role is not (UserRoleUi.Administrator or UserRoleUi.Freelance))
        {
            return false;
        }

        return await UsersController.HasPeerAccessToAuthorizerSettings();
    }

    /// <summary>
    /// The button is shown only when the organization-level override flag and the role-based check
    /// both hold. Without an effective user id or a selected user, the method returns and the
    /// button stays hidden. Any exception hides the button and shows an error toast.
    /// </summary>
    private async Task SetAuthorizerSettingsButtonVisibility()
    {
        try
        {
            if (AuthStateProvider is null)
                throw new Exception("AuthStateProvider is not injected");

            if (UsersController is null)
                throw new Exception("UsersController is not injected");

            var currentUser = await AuthStateProvider.GetCurrentUser();
            if (currentUser?.EffectiveUserId is null)
            {
                return;
            }

            if (UserId <= 0)
                throw new Exception($"UserId is invalid: {UserId}");

            var selectedUser = await UsersController.GetUserInfo(UserId);
            if (selectedUser is null)
            {
                return;
            }

            var enabledAuthorizers = await UsersController.GetDocumentationEnableOverrideAuthorizerPeerForOrg(currentUser.EffectiveUserId.Value);

            if (await HasAccessToAuthorizerSettingsByRoleAsync(selectedUser) && enabledAuthorizers)
            {
                _hasAccessToAuthorizerSettings = true;
            }
        }
        catch (Exception ex)
        {
            _hasAccessToAuthorizerSettings = false;
            await ErrorHelper.ToastError(JS, ex, timeoutMs: 5000);
        }
    }

    /// <summary>
    /// SetPendingRequestsCount runs even after a failure; the flag is then false, so the count
    /// becomes 0.
    /// </summary>
    private async Task SetPAMHistoryButtonVisibility()
    {
        try
        {
            if (UsersController is null)
                throw new Exception("UsersController is not injected");

            if (UserId <= 0)
                throw new Exception($"UserId is invalid: {UserId}");

            _hasAccessToPAMHistory = await UsersController.HasUserAccessToPAMHistory(UserId);
        }
        catch (Exception ex)
        {
            _hasAccessToPAMHistory = false;
            await ErrorHelper.ToastError(JS, ex, timeoutMs: 5000);
        }

        await SetPendingRequestsCount();
    }

    /// <summary>
    /// Errors here are swallowed without a toast and leave the badge count at 0. Without history
    /// access, no request is made.
    /// </summary>
    private async Task SetPendingRequestsCount()
    {
        if (!_hasAccessToPAMHistory)
        {
            _pendingRequestsCount = 0;
            return;
        }

        try
        {
            var response = await PrivilegedAccessController.GetPamResponseData(UserId);
            _pendingRequestsCount = response.AllPendingCount;
        }
        catch (Exception)
        {
            _pendingRequestsCount = 0;
        }
    }

    /// <summary>
    /// This handler only publishes the status event, leaving any refresh to the components that
    /// subscribe to it.
    /// </summary>
    private async Task OnRequestExpired()
    {
        await Bus.Publish(new PamRequestStatusUpdatedEvent());
    }

    #endregion
}
