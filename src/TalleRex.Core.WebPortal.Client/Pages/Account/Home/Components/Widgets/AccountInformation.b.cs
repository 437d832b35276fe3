/*
 * Shows the account details of a selected user and lets the viewer activate or suspend that user,
 * with button visibility derived from the selected and logged-in users. Initialization reads the
 * visibility setting, resolves the logged-in user, refreshes the selected user, checks for a
 * pending status-change task and, when permitted, loads the organization's service level. A status
 * change sends the request, marks the task scheduled and starts a timer whose callback polls until
 * the task is no longer scheduled. When the task finishes, the callback reloads the user,
 * publishes ChangeAccountStatusEvent and shows a toast. Both paths share _statusChangeAction and
 * _isUserStatusChangeTaskScheduled.
 */
using AntDesign;
using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.Widgets;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using NodaTime;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets
{
    public partial class AccountInformation : WidgetBase
    {
        #region Widget services injection

        [Inject]
        private IUsersController UsersController { get; set; } = null!;

        [Inject]
        private IHomeController HomeController { get; set; } = null!;

        [Inject]
        private IOrganizationServiceLevelsController OrganizationServiceLevelsController { get; set; } = null!;

        [Inject]
        private AuthStateProvider AuthStateProvider { get; set; } = null!;

        #endregion

        /// <summary>
        /// True only when both users are known, the selected user is not an administrator and is
        /// not the logged-in user's effective user.
        /// </summary>
        private bool _isCreateSpaceButtonVisible => _selectedUser != null && _loggedUser != null && _selectedUser.Role != UserRoleUi.Administrator && _selectedUser.UserId != _loggedUser.EffectiveUserId;

        /// <summary>
        /// Requires both users, a selected user other than the effective logged-in user, and a
        /// logged-in role of Administrator or Manager.
        /// </summary>
        private bool _isVisibleDeleteBtn =>

            _selectedUser != null && _loggedUser != null && _loggedUser.EffectiveUserId != _selectedUser.UserId &&

            _loggedUser.Role is UserRoleUi.Administrator or UserRoleUi.Manager;

        /// <summary>
        /// Replaced from the widget settings during initialization.
        /// </summary>
        private bool _isAccountDataVisible = true;

        private AuthUser? _loggedUser;

        private ModalDialog? _confirmUserActivateModal;
        private ModalDialog? _confirmUserSuspendModal;

        private UserUi? _selectedUser;
        private bool _isUserStatusChangeTaskScheduled;
        private UserStatusUi? _statusChangeAction;

        /// <summary>
        /// Created on first use and then reused, so the Elapsed handler is attached only once.
        /// </summary>
        private System.Timers.Timer? _userStatusChangeTaskTimer;

        private OrganizationServiceLevelUi? _organizationServiceLevel;

        protected override async Task OnInitializedAsync()
        {
            // Missing settings default to showing the account data.
            _isAccountDataVisible = Settings.AccountInformationSettings?.ShowAccountData ?? true;

            _loggedUser = await AuthStateProvider.GetCurrentUser();

            // Must run after _loggedUser is assigned, because the refresh decision compares
            // against it.
            await InitSelectedUser();
            // Checked for the widget's UserId rather than _selectedUser.
            _isUserStatusChangeTaskScheduled = await UsersController.IsUserStatusChangeTaskScheduled(UserId);

            // The service level stays null unless OrgItemId is positive and the
            // ServiceLevel_Access permission includes the Self flag.
            if (OrgItemId is > 0
                && AuthHelper.GetPermission(_loggedUser, PeerPerm.ServiceLevel_Access).HasFlag(RoleAccessTypeUi.Self))
            {
                _organizationServiceLevel = await OrganizationServiceLevelsController.GetOrganizationServiceLevelByOrgId(OrgItemId.Value);
            }

            await base.OnInitializedAsync();
        }

        private async Task InitSelectedUser()
        {
            // When the selected user is the logged-in user's own id or effective id, it is
            // re-fetched for the effective id. For example, logged UserId 5 with EffectiveUserId 9
            // and SelectedUser 5 loads user 9. Otherwise SelectedUser is used as given, which may
            // be null.
            _selectedUser = SelectedUser is { } user &&

            _loggedUser is { EffectiveUserId: { } } &&

            (user.UserId == _loggedUser.UserId || user.UserId == _loggedUser.EffectiveUserId) ?
                await UsersController.GetUserInfo(_loggedUser.EffectiveUserId.Value) :
                SelectedUser;
        }

        private async Task ToggleAccountInformation()
        {
            _isAccountDataVisible = !_isAccountDataVisible;

            // Without settings the toggle still changes locally but is neither stored nor
            // reported.
            if (Settings.AccountInformationSettings != null)
            {
                Settings.AccountInformationSettings.ShowAccountData = _isAccountDataVisible;
                await OnSettingsChanged.InvokeAsync();
            }
        }

        private string GetValue(string value)
        {
            // Null and empty both display as "-".
            return !string.IsNullOrEmpty(value) ? value : "-";
        }

        private string GetFullName()
        {
            // Null names concatenate as empty, so a user with neither name yields a single space;
            // _isEmptyFullname detects that case.
            return _selectedUser?.FirstName + " " + _selectedUser?.LastName;
        }

        private bool _isEmptyFullname => string.IsNullOrEmpty(_selectedUser?.FirstName) && string.IsNullOrEmpty(_selectedUser?.LastName);

        private void ShowActivateUserModal()
        {
            // Does nothing while the modal reference is still unset.
            _confirmUserActivateModal?.OpenDialog();
        }

        private void ShowSuspendUserModal()
        {
            _confirmUserSuspendModal?.OpenDialog();
        }

        private async Task ChangeUserStatus(UserStatusUi status)
        {
            if (_selectedUser != null)
            {
                try
                {
                    // Set and rendered before the request, so the pending action is visible while
                    // it runs.
                    _statusChangeAction = status;
                    await InvokeAsync(StateHasChanged);

                    await HomeController.ChangeUserStatus(_selectedUser.UserId, status);

                    // Reached only if the request succeeds. On failure the action is cleared and
                    // the scheduled flag keeps its previous value.
                    _isUserStatusChangeTaskScheduled = true;
                    StartUserStatusChangeTaskTimer();

                    await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<AccountInformation>(this, "ChangeUserStatusTaskScheduled"));
                }
                catch (Exception ex)
                {
                    _statusChangeAction = null;
                    await ErrorHelper.ToastError(Js, ex);
                }
                finally
                {
                    // Re-renders on both success and failure.
                    await InvokeAsync(StateHasChanged);
                }
            }
        }

        private async Task ActivateUser()
        {
            await ChangeUserStatus(UserStatusUi.Active);
        }

        private async Task SuspendUser()
        {
            await ChangeUserStatus(UserStatusUi.Suspended);
        }

        private void StartUserStatusChangeTaskTimer()
        {
            if (_userStatusChangeTaskTimer == null)
            {
                // Polls every 2500 ms.
                _userStatusChangeTaskTimer = new System.Timers.Timer(2500);
                _userStatusChangeTaskTimer.Elapsed += OnTimerCallback;
            }
            _userStatusChangeTaskTimer.Start();
        }

        /// <summary>
        /// Declared async void to match the Elapsed event, so every exception is caught inside. The
        /// timer raises Elapsed off the render context, which is why state changes go through
        /// InvokeAsync.
        /// </summary>
        private async void OnTimerCallback(Object? sender, System.Timers.ElapsedEventArgs? elapsedEventArgs)
        {
            // Stopped first, so another poll happens only when the code below restarts the timer.
            _userStatusChangeTaskTimer?.Stop();

            try
            {
                // The spinner is disposed when the try block exits, including the early returns.
                await using GlobalSpinner? spinner = await JsHelper.ShowSpinner(Js);

                await InvokeAsync(StateHasChanged);

                if (_selectedUser == null)
                {
                    _isUserStatusChangeTaskScheduled = false;
                    return;
                }

                // While the task is still scheduled, the timer is restarted for another poll 2.5
                // seconds later.
                _isUserStatusChangeTaskScheduled = await UsersController.IsUserStatusChangeTaskScheduled(_selectedUser.UserId);
                if (_isUserStatusChangeTaskScheduled)
                {
                    StartUserStatusChangeTaskTimer();
                    await InvokeAsync(StateHasChanged);
                    return;
                }

                _statusChangeAction = null;
                // The user is reloaded only after the task completes, and then other components
                // are notified through the bus.
                _selectedUser = await UsersController.GetUserInfo(_selectedUser.UserId);
                await Bus.Publish(new ChangeAccountStatusEvent());

                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<AccountInformation>(this, "ChangeUserStatusTaskSuccess"));

                await InvokeAsync(StateHasChanged);
            }
            catch (Exception ex)
            {
                // Any failure ends polling, because the timer is not restarted.
                _isUserStatusChangeTaskScheduled = false;
                _statusChangeAction = null;
                try
                {
                    await ErrorHelper.ToastError(Js, ex);
                    await InvokeAsync(StateHasChanged);
                }
                catch (Exception)
                {
                    // Nothing more can be shown if the error toast itself fails.
                }
            }
        }
    }
}
