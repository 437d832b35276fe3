/*
 * Code-behind for a Blazor component that edits one organization user's general settings and runs
 * per-user actions. OnInitializedAsync loads the current user's permissions and the user model,
 * then fills the migration and email-address dropdowns and subscribes to peer-binding events,
 * which Dispose unsubscribes. Each action handler sets its own busy flag, calls
 * ActiveUserEditController or UserActionsController, reports the outcome with a toast, and clears
 * the flag in finally. Several handlers replace Model with the server's reply but restore the
 * typed password fields. Scheduled dates are shown in browser local time and sent back as UTC.
 */
#nullable disable

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using BlazorComponentBus;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Client.Shared.Organization.EmailAddress;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using ControlInfo = TalleRex.Core.WebPortal.Shared.Consts.Control;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public partial class GeneralSettings : IDisposable
{
	/// <summary>
	/// Started at the top of OnInitializedAsync and stopped after the email list is built, so the
	/// logged time covers the permission checks, the model load and the migration lookup.
	/// </summary>
	private readonly Stopwatch _stopwatch = new();
	[Inject] public NavigationManager NavigationManager { get; set; } = null!;
	[Inject] public IActiveUserEditController ActiveUserEditController { get; set; } = null!;
	[Inject] public IUserActionsController UserActionsController { get; set; } = null!;
	[Inject] public IStringLocalizer<GeneralSettings> L { get; set; } = null!;
	[Inject] public IJSRuntime Js { get; set; } = null!;
	[Inject] public IconsService IconsService { get; set; } = null!;
	[Inject] public ComponentBus Bus { get; set; } = null!;
	[Inject] public AuthStateProvider AuthStateProvider { get; set; } = null!;

	/// <summary>
	/// OrgItemId, AccountId and PackageId select the user passed to every controller call; UserId
	/// is used only when building the reset-password URL.
	/// </summary>
	[Parameter]
	[EditorRequired]
	public int OrgItemId { get; set; }

	[Parameter]
	[EditorRequired]
	public int PackageId { get; set; }

	[Parameter]
	[EditorRequired]
	public int AccountId { get; set; }

	[Parameter]
	[EditorRequired]
	public int UserId { get; set; }

	/// <summary>
	/// When null, both Save and Exit and Cancel and Exit leave the user on this page.
	/// </summary>
	[Parameter]
	[EditorRequired]
	public string? RedirectUrlAfterSave { get; set; }
    
	/// <summary>
	/// Provided by an ancestor component. The save runs through it inside a try block, so a missing
	/// value makes SaveOrgUserSettingsAsync return null instead of saving.
	/// </summary>
	[CascadingParameter] public BackgroundActions BackgroundActions { get; set; }

	[Parameter] public bool ShowPeers { get; set; }

	/// <summary>
	/// Null until GetActiveUser returns. Most handlers dereference it directly and so assume
	/// loading succeeded; the scheduling, disable and peer-event handlers check for null first.
	/// </summary>
	private OrgUserEditModel? Model { get; set; }
	/// <summary>
	/// Starts true so the markup can show a loading state before the first await completes.
	/// </summary>
	private bool _isLoading = true;

	/// <summary>
	/// Filled only when CanSeeMigrationOptions is true, and then entry 0 is always a localized
	/// "None" item whose value is null.
	/// </summary>
	private List<DropdownSelectorItem<int?>> _destinationOrgUsers = new();
	
    private AuthUser? CurrentUser { get; set; }
    private DisableUserDialog? _disableUserDialog;
    private bool _isMailboxExists;
    private bool _disablingInProgress;
    private bool _hasAuthOtpSecret;
    /// <summary>
    /// Chooses which renew-password success message is shown.
    /// </summary>
    private bool _hasActiveUserPasswordPeer;
    private bool _hasActiveUsersEditAccess;

    /// <summary>
    /// Busy flags, each true only while its own operation runs.
    /// </summary>
    private bool _renewingPassword;
    private bool _settingPassword;
    private bool _resetPassword;
    private bool _cancelPasswordRequestReminder;

    /// <summary>
    /// Empty by default, so the dropdown has no entries when the model carries no addresses.
    /// </summary>
    private DropdownItem<string>[] _emailAddresses = Array.Empty<DropdownItem<string>>();
   
    /// <summary>
    /// Rebuilt on every read, so it follows the current Model and throws if read while Model is
    /// null. The first message key is used when the user is not remote-AD mapped, the second when
    /// it is.
    /// </summary>
    private MessageBoxMessage[] OnPremiseSyncEnabledMessages => new[]
    {
        new MessageBoxMessage()
        {
            Message = LocalizationHelper.Localize<GeneralSettings>(this,
                !Model.IsRemoteAdMapped ? "UserOnPremiseSyncEnabledMessage1" : "UserOnPremiseSyncEnabledMessage2"),
            Type = MessageBoxType.Warning
        }
    };
    
    private MessageBoxMessage[] RemoteAdMappedMessages => new[]
    {
        new MessageBoxMessage()
        {
            Message = LocalizationHelper.Localize<GeneralSettings>(this, "UserRemoteAdMappedMessage"),
            Type = MessageBoxType.Warning
        }
    };

    /// <summary>
    /// Record which of the two submit buttons started the current save, so only that button shows a
    /// loading state.
    /// </summary>
    private bool _isSaveLoading = false;
    private bool _isSaveAndExitLoading = false;
    private SubmitButtonsPanel? _submitButtonsPanel;
    private bool _updatingUpn;
    /// <summary>
    /// Dereferenced without a null check in SaveOrgUserSettingsAsync, so it has to be set before
    /// any save runs.
    /// </summary>
    private OrgUserDetail? _orgUserDetail;

    protected override async Task OnInitializedAsync()
    {
        // profiling
        _stopwatch.Start();
        try
        {
            // Both permission flags below read CurrentUser, so this await has to finish first.
            CurrentUser = await AuthStateProvider.GetCurrentUser();
            _hasActiveUserPasswordPeer = PermissionHelper.HasConfiguredPermission(CurrentUser,
                PeerPerm.SpaceExchangeServerActiveUserPassword,
                RoleAccessTypeUi.Modify);
        
            _hasActiveUsersEditAccess = PermissionHelper.HasConfiguredPermission(CurrentUser,
                PeerPerm.UsersEditUser,
                RoleAccessTypeUi.Modify);
            
            // Everything after this line reads Model, so a failure here skips the rest of loading.
            Model = await ActiveUserEditController.GetActiveUser(OrgItemId, AccountId, PackageId);

            if (Model.ScheduledStateDate.HasValue)
            {
                // Only UTC values are converted; Local or Unspecified dates are kept as received.
                // For example, 14:00 UTC becomes 16:00 in a UTC+2 browser, and the schedule
                // handlers convert back with ToUniversalTime before sending.
                if (Model.ScheduledStateDate.Value.Kind == DateTimeKind.Utc)
                {
                    Model.ScheduledStateDate = Model.ScheduledStateDate.Value.ToLocalTime();
                }
            }

            var userOrg = Model.OrgUserDetail;

            // Fetched with a separate call and written onto the nested detail, which is assumed to
            // be non-null here.
            userOrg.ExternalEmailAddressEnabled = await ActiveUserEditController.ExternalEmailAddressEnabled(
                OrgItemId,
                Model.AccountId,
                Model.IsO365Account,
                Model.AccountType);

            _isMailboxExists = ExchangeAccountTypeExtensions.MayHaveExchangeOnlineMailbox(Model.IsO365Account, Model.AccountType);
            // OR-ed in, so an ActiveUser account counts as having a mailbox even when the first
            // check returns false.
            _isMailboxExists |= Model.AccountType == ExchangeAccountType.ActiveUser;

            // Destination users are fetched only when migration mode is on, a destination org is
            // set and the current user has the required permission.
            if (CanSeeMigrationOptions())
            {
                var users = await ActiveUserEditController.GetMigrationDestinationUsers(Model.OrgItemId);
                _destinationOrgUsers = users
                    .Select(u => new DropdownSelectorItem<int?>(u.AccountId, u.UserPrincipalName ?? "", false))
                    .ToList();

                // Inserted after the projection so "None" stays first, ahead of every destination
                // user.
                _destinationOrgUsers.Insert(0, new DropdownSelectorItem<int?>(null, LocalizationHelper.Localize<GeneralSettings>(this, "None"), false));
            }
            
            Console.WriteLine(Model.TimeProfiling);
        }
        finally
        {
            // Runs even when loading throws. The exception still propagates, so the email list,
            // the stopwatch stop and the bus subscription below are skipped in that case.
            _isLoading = false;
            
        }

        if (Model?.EmailAddresses != null)
        {
            // Blank addresses are dropped, and each remaining address serves as both the value and
            // the label.
            _emailAddresses = Model.EmailAddresses
                .Where(e => !string.IsNullOrEmpty(e.EmailAddress))
                .Select(e => new DropdownItem<string>(e.EmailAddress, e.EmailAddress))
                .ToArray();
        }
        // profiling
        _stopwatch.Stop();
        Console.WriteLine($"Time= {_stopwatch.ElapsedMilliseconds:N0}ms");
        // Subscribed only after a successful load; Dispose removes this same handler.
        Bus.Subscribe<BindPeerOrgUserEvent>(BindPeerOrgUserEventHandler);

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Returns false until Model has loaded, so no migration lookup happens without a model.
    /// </summary>
    private bool CanSeeMigrationOptions()
    {
        if (Model == null) return false;
        return Model.OrgMigrationModeEnabled &&
               Model.OrgMigrationModeDestinationOrgItemId > 0 &&
               AuthHelper.HasPermission(CurrentUser, PeerPerm.SpaceExchange_BulkExchangeSettings + 4);
    }
    
    /// <summary>
    /// Copies the event's PeerId onto the loaded user detail and re-renders. Events that arrive
    /// before the model has loaded are ignored.
    /// </summary>
    private void BindPeerOrgUserEventHandler(MessageArgs message)
    {
        var msgContent = message.GetMessage<BindPeerOrgUserEvent>();
        if (Model != null && Model.OrgUserDetail != null)
        {
            Model.OrgUserDetail.PeerId = msgContent.PeerId;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Save awaits the save and, when it returns a model, reloads the user from the server. Save
    /// and Exit starts the save without awaiting it and navigates right away, so its outcome is
    /// reported only through BackgroundActions. The spinner is disposed when the try block exits.
    /// </summary>
    private async Task HandleSubmit()
    {
        // Reads which button triggered the submit, so _submitButtonsPanel must be bound before any
        // submit.
        _isSaveLoading = _submitButtonsPanel.IsSaveSubmit;
        _isSaveAndExitLoading = _submitButtonsPanel.IsSaveAndExitSubmit;
        
        try
        {
            Console.WriteLine($"[CountryDiag][UI] HandleSubmit: AccountId={Model?.AccountId}, " +
                  $"UPN={Model?.UserPrincipalName}, " +
                  $"Country.Code={Model?.OrgUserDetail?.LocationAddressModel?.Country?.Code ?? "<null>"}, " +
                  $"OrganizationLocationId={Model?.OrgUserDetail?.OrganizationLocationId?.ToString() ?? "<null>"}");
            
            await using var spinner = await JsHelper.ShowSpinner(Js);

            if (_submitButtonsPanel.IsSaveAndExitSubmit)
            {
                // Navigation happens as soon as the save's synchronous part has started, not after
                // the server replies.
                _ = SaveOrgUserSettingsAsync(Model);
                if (RedirectUrlAfterSave != null)
                {
                    NavigationManager.NavigateTo(RedirectUrlAfterSave);
                }
            }
            else
            {
                var result = await SaveOrgUserSettingsAsync(Model);
                // A null result means the save failed, because SaveOrgUserSettingsAsync returns
                // null on any exception inside its try, so the unsaved edits stay on screen.
                if (result != null)
                {
                    // The reload replaces Model and drops the typed password fields. The date
                    // conversion matches the one in OnInitializedAsync.
                    Model = await ActiveUserEditController.GetActiveUser(OrgItemId, AccountId, PackageId);
                    if (Model.ScheduledStateDate.HasValue && Model.ScheduledStateDate.Value.Kind == DateTimeKind.Utc)
                    {
                        Model.ScheduledStateDate = Model.ScheduledStateDate.Value.ToLocalTime();
                    }
                }
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Cleared in every case so both submit buttons become usable again.
            _isSaveLoading = false;
            _isSaveAndExitLoading = false;
        }
    }

    /// <summary>
    /// Asks the server to generate a new password and passes it as the format argument of the
    /// success message, whose wording depends on the password peer permission.
    /// </summary>
    private async Task RenewPassword()
    {
        _renewingPassword = true;
        try
        {
            var password = await ActiveUserEditController.RenewPasswordForUser(AccountId, OrgItemId, PackageId);

            var successMessage = LocalizationHelper.Localize<GeneralSettings>(this,
                _hasActiveUserPasswordPeer ? "RenewPasswordResultMessageWithAccess" : "RenewPasswordResultMessage");

            await JsHelper.ToastSuccess(Js, string.Format(CultureInfo.InvariantCulture, successMessage, password));
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _renewingPassword = false;
        }
    }

    /// <summary>
    /// Sends the typed password and confirmation. On success only the password-date fields and the
    /// reminder flag are copied back, so other unsaved edits in Model are kept.
    /// </summary>
    private async Task SetPassword()
    {
        _settingPassword = true;
        try
        {
            var model = await ActiveUserEditController.SetUserPassword(new OrgUserPasswordChangeModel
            {
                OrgItemId = OrgItemId,
                AccountId = AccountId,
                Password = Model.Password,
                PasswordConfirmation = Model.PasswordConfirmation,
            });

            Model.RealPasswordExpirationDateTime = model.RealPasswordExpirationDateTime;
            Model.PasswordExpirationDateTime = model.PasswordExpirationDateTime;
            Model.PasswordSetDateTime = model.PasswordSetDateTime;
            Model.PasswordAge = model.PasswordAge;
            Model.PasswordExpirationDate = model.PasswordExpirationDate;
            Model.CancelPasswordRequestReminderVisible = model.CancelPasswordRequestReminderVisible;

            // The toast appears only when the server sent a message.
            if (!string.IsNullOrEmpty(model.Message))
            {
                await JsHelper.ToastSuccess(Js, model.Message);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _settingPassword = false;
        }
    }

    private void ResetPassword()
    {
        _resetPassword = true;
        // The reset page is addressed by user, package and org item in the path, with the account
        // id added as a query parameter.
        var url = UrlInfo.BuildUrl(ControlInfo.SpaceExchangeServer_UserResetPassword, UserId, PackageId, OrgItemId,
            new QueryParams
            {
                { QueryParam.SpaceExchangeServer_All_AccountId, $"{AccountId}" },// accountId
            });
        NavigationManager.NavigateTo(url);

        _resetPassword = false;
    }

    /// <summary>
    /// The server returns a full replacement model. The typed password and confirmation are saved
    /// first and restored afterwards, so unsaved password entries survive the call.
    /// </summary>
    private async Task CancelPasswordRequestReminder()
    {
        _cancelPasswordRequestReminder = true;
        try
        {
            var password = Model.Password;
            var confirmation = Model.PasswordConfirmation;
            
            Model = await ActiveUserEditController.CancelPasswordRequestReminder(AccountId, Model);
            
            Model.Password = password;
            Model.PasswordConfirmation = confirmation;

            if (!string.IsNullOrEmpty(Model.Message))
            {
                await JsHelper.ToastSuccess(Js, Model.Message);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _cancelPasswordRequestReminder = false;
        }
    }

    /// <summary>
    /// Uses the same save-and-restore of the password fields as CancelPasswordRequestReminder. The
    /// success toast always shows Model.Message, even when it is empty.
    /// </summary>
    private async Task SetUserPrincipalName()
    {
        _updatingUpn = true;
        try
        {
            var password = Model.Password;
            var confirmation = Model.PasswordConfirmation;
            
            Model = await ActiveUserEditController.SetUserPrincipalName(OrgItemId, AccountId, Model);
            
            Model.Password = password;
            Model.PasswordConfirmation = confirmation;

            await JsHelper.ToastSuccess(Js, Model.Message);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            _updatingUpn = false;
        }
    }

    /// <summary>
    /// Builds three messages that embed the UPN and clears the disable ticket and reason for
    /// non-admins. It fills remote AD data when that section is visible, then runs the save through
    /// BackgroundActions. Any exception inside the try returns null.
    /// </summary>
    private async Task<OrgUserEditModel?> SaveOrgUserSettingsAsync(OrgUserEditModel model)
    {
        string normalActionMessage = string.Format(CultureInfo.InvariantCulture, LocalizationHelper.Localize<GeneralSettings>(this, "SaveOrgUserSettings"), model.UserPrincipalName);
        string errorMessage = string.Format(CultureInfo.InvariantCulture, LocalizationHelper.Localize<GeneralSettings>(this, "SaveOrgUserSettingsErrorResult"), model.UserPrincipalName);
        string successMessage = string.Format(CultureInfo.InvariantCulture, LocalizationHelper.Localize<GeneralSettings>(this, "SaveOrgUserSettingsSuccessResult"), model.UserPrincipalName);

        // The model is changed in place, so these clears also show on screen.
        if (!model.IsAdmin)
        {
            model.DisabledTicketNumber = null;
            model.DisabledReason = null;
        }
        
        // These calls are outside the try, so their exceptions reach the caller; HandleSubmit's
        // catch handles them only on the awaited Save path.
        if (_orgUserDetail.IsRemoteAdSectionVisible())
        {
            _orgUserDetail.PopulateRemoteAd();
        }

        try
        {
            var result = await BackgroundActions.RunActionAsync<OrgUserEditModel?>(
                async () => await ActiveUserEditController.SaveSettings(model),
                normalActionMessage,
                successMessage,
                errorMessage);
            return result;
        }
        catch (Exception)
        {
            return null;
        }
    }

    public void Dispose()
    {
        Bus.UnSubscribe<BindPeerOrgUserEvent>(BindPeerOrgUserEventHandler);
    }

    /// <summary>
    /// The disable dialog's OK button, so disabling always takes its options from the dialog.
    /// </summary>
    private async Task DisableUserOkClick()
    {
        await DisableUser(true);
    }

    /// <summary>
    /// Enabling sends a SetAccountEnabled action; disabling takes the action and options from the
    /// dialog. Either way only this account in this org is targeted. On failure Model.Disabled is
    /// set to !disable, which returns the switch to its prior state: a failed disable leaves
    /// Disabled false.
    /// </summary>
    private async Task DisableUser(bool disable)
    {
        await using var spinner =
            await JsHelper.ShowSpinner(Js, disable ? L["DisablingUser"] : L["EnablingUser"]);
        _disablingInProgress = true;
        // Renders at once so the page shows the operation in progress before the server call.
        StateHasChanged();
        try
        {
            DoActionOptions model;
            if (!disable)
            {
                model = new DoActionOptions
                {
                    SelectedAction = UserActionTypes.SetAccountEnabled,
                };
            }
            else
            {
                model = _disableUserDialog.GetDisableUserOptions();
            }

            model.AccountIds = new List<int> { AccountId };
            model.OrgItemId = OrgItemId;

            await UserActionsController.DoAction(model);
            if (disable)
            {
                await JsHelper.ToastSuccess(Js, L["UserDisabled"]);
                await _disableUserDialog.CloseDialog();
            }
            else
            {
                await JsHelper.ToastSuccess(Js, L["UserEnabled"]);
            }
        }
        catch (Exception ex)
        {   
            await ErrorHelper.ToastError(Js, ex);
            if (Model != null)
            {
                Model.Disabled = !disable;
            }
        }
        finally
        {
            _disablingInProgress = false;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Disabling opens the dialog, which later calls DisableUserOkClick. Enabling asks for a yes/no
    /// confirmation, and a "No" answer sets Disabled back to true to undo the toggle.
    /// </summary>
    private async Task OpenDisableUserDialog(bool disable)
    {
        if (disable)
        {
            await _disableUserDialog.OpenDisableUserDialog();
        }
        else
        {
            var response = await JsHelper.ConfirmYesNo(Js, "Are you sure you want to enable this user?");
            if (response)
            {
                await DisableUser(false);
            }
            else
            {
                if (Model != null)
                {
                    Model.Disabled = true;
                }
            }
        }
    }
    
    private bool _revokeUserSessionsDisabled = false;
    private bool _removeUserMobileDevicesDisabled = false;

    /// <summary>
    /// Nothing happens if the confirmation is declined. The button is disabled and re-rendered
    /// before the spinner appears, and the spinner is disposed when the if block ends.
    /// </summary>
    private async Task RevokeUserSessions()
    {
        var decision = await JsHelper.Confirm(Js, L["Are you sure you want to revoke all sessions for this user?"]);
        
        if (decision)
        {
            _revokeUserSessionsDisabled = true;
            StateHasChanged();
            
            await using var spinner =
                await JsHelper.ShowSpinner(Js, L["RevokingUserSessions"]);
            
            try
            {
                await ActiveUserEditController.RevokeUserSessions(OrgItemId, AccountId);
                await JsHelper.ToastSuccess(Js, L["UserSessionsRevoked"]);
            }
            catch (Exception ex)
            {   
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _revokeUserSessionsDisabled = false;
                StateHasChanged();
            }
        }
    }
    
    /// <summary>
    /// Follows the same confirm, disable, spinner and toast sequence as RevokeUserSessions, but for
    /// mobile devices.
    /// </summary>
    private async Task RemoveUserMobileDevices()
    {
        var decision = await JsHelper.Confirm(Js, L["Are you sure you want to remove all mobile devices for this user?"]);
        
        if (decision)
        {
            _removeUserMobileDevicesDisabled = true;
            StateHasChanged();
            
            await using var spinner =
                await JsHelper.ShowSpinner(Js, L["RemovingMobileDevices"]);
            
            try
            {
                await ActiveUserEditController.RemoveUserMobileDevices(OrgItemId, AccountId);
                await JsHelper.ToastSuccess(Js, L["UserMobileDevicesRemoved"]);
            }
            catch (Exception ex)
            {   
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _removeUserMobileDevicesDisabled = false;
                StateHasChanged();
            }
        }
    }

    /// <summary>
    /// One switch drives both flags, so auto-renew and vault saving are always equal after this
    /// handler runs.
    /// </summary>
    private void OnAutoRenewPasswordChanged(bool savePasswordToVault)
    {
        Model.SavePasswordToVault = savePasswordToVault;
        Model.AutoRenewPassword = savePasswordToVault;
    }

    /// <summary>
    /// Does nothing when no redirect URL was supplied.
    /// </summary>
    private void OnCancelAndExit()
    {
        if (RedirectUrlAfterSave != null)
        {
            NavigationManager.NavigateTo(RedirectUrlAfterSave);
        }
    }
    
    /// <summary>
    /// Follows the same confirm, disable, spinner and toast sequence as RevokeUserSessions, but for
    /// group membership.
    /// </summary>
    private async Task RemoveUserFromAllGroups()
    {
        var decision = await JsHelper.Confirm(Js, L["Are you sure you want to remove this user from all groups?"]);
        
        if (decision)
        {
            _removeUserFromAllGroupsDisabled = true;
            StateHasChanged();
            
            await using var spinner =
                await JsHelper.ShowSpinner(Js, L["RemovingUserFromAllGroups"]);
            
            try
            {
                await ActiveUserEditController.RemoveUserFromAllGroups(OrgItemId, AccountId);
                await JsHelper.ToastSuccess(Js, L["UserRemovedFromAllGroups"]);
            }
            catch (Exception ex)
            {   
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                _removeUserFromAllGroupsDisabled = false;
                StateHasChanged();
            }
        }
    }

    private bool _removeUserFromAllGroupsDisabled = false;
    
    /// <summary>
    /// Requires a chosen date, which is sent as UTC with false meaning disable; 09:00 local in
    /// UTC+1 goes out as 08:00 UTC. ScheduledState is set locally only after the server accepts the
    /// schedule.
    /// </summary>
    private async Task ScheduleDisable()
    {
        if (Model == null || !Model.ScheduledStateDate.HasValue) return;
        
        try
        {
            await ActiveUserEditController.ScheduleOrgUserDeferredOnOff(OrgItemId, AccountId, Model.ScheduledStateDate.Value.ToUniversalTime(), false);
            Model.ScheduledState = ScheduledUserState.Disable;
            await JsHelper.ToastSuccess(Js, L["ScheduleCreated"]);
            StateHasChanged();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Resends an existing schedule with its edited date and keeps its direction: isEnable is true
    /// only when the current state is Enable. Both the date and the state must be present.
    /// </summary>
    private async Task SaveScheduledDate()
    {
        if (Model == null || !Model.ScheduledStateDate.HasValue || !Model.ScheduledState.HasValue) return;

        try
        {
            bool isEnable = Model.ScheduledState == ScheduledUserState.Enable;

            await ActiveUserEditController.ScheduleOrgUserDeferredOnOff(
                OrgItemId,
                AccountId,
                Model.ScheduledStateDate.Value.ToUniversalTime(),
                isEnable
            );

            await JsHelper.ToastSuccess(Js, L["ScheduleUpdated"]);
            StateHasChanged();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Cancels the schedule on the server first and clears both local fields only afterwards, so a
    /// failed cancel leaves the schedule shown.
    /// </summary>
    private async Task CancelScheduledAction()
    {
        if (Model == null) return;
        
        try
        {
            await ActiveUserEditController.CancelScheduledOrgUserDeferredOnOff(AccountId);

            Model.ScheduledState = null;
            Model.ScheduledStateDate = null;
            await JsHelper.ToastSuccess(Js, L["ScheduleCancelled"]);
            StateHasChanged();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

}
