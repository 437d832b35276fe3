/*
 * Shows a dropdown of bulk actions for the selected organization users and runs the chosen one. At
 * initialization the component loads the allowed actions from the server and preselects the first
 * enabled entry. Applying an action leads to a dialog, a browser confirmation, a redirect to
 * another page, or a direct run. Most actions end in DoAction, which gathers every child dialog's
 * current values into one options object, sends it and reports the reply through OnActionMessage.
 * Assigning and removing user roles uses its own three-step dialog that sends account ids in
 * chunks. The selected action key decides which dialog opens, which dialog shows as busy and
 * whether the parent table is refreshed afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DistributionList;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling;
using TalleRex.Core.WebPortal.Controllers.Connectors;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Dto.Connectors;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.UserRoles;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public partial class UserActions : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Whether the action menu is open; ToggleDropdown flips it, and CancelAction,
    /// ApplyActionInternal and OnClickOutside clear it.
    /// </summary>
    private bool _isOpen;
    /// <summary>
    /// JS handle returned by InitMenuClickOutside; DisposeAsync invokes its "dispose" function,
    /// then releases it.
    /// </summary>
    private IJSObjectReference? _clickOutsideHandler;
    private DotNetObjectReference<UserActions>? _dotNetRef;
    /// <summary>
    /// Set when DisposeAsync starts, or when an ObjectDisposedException reaches OnAfterRenderAsync;
    /// that method checks it both before and after its awaited JS call.
    /// </summary>
    private bool _isDisposed;

    /// <summary>
    /// Raw action list from the server; it stays null until GetActionsList receives a non-null
    /// result.
    /// </summary>
    private ListItemExt<UserActionTypes>[]? _actions;

    /// <summary>
    /// Rebuilt on every read; entries whose value is zero, the enum's default, never appear in the
    /// menu.
    /// </summary>
    private DropdownItem<UserActionTypes>[]? ActionItems => _actions?
        .Where(a => a.Value != 0)
        .Select(a => new DropdownItem<UserActionTypes>(a.Value, a.Text, a.Disabled))
        .ToArray();

    /// <summary>
    /// Filled each time the folder dialog opens; the SortedDictionary orders the quota types by
    /// enum value.
    /// </summary>
    private SortedDictionary<FolderQuotaType, string>? _folderQuoteTypes;

    private ModalDialog? _assignLicenseDialog;
    /// <summary>
    /// Key chosen in the O365 license dialog; DoAction sends it as text through ToString.
    /// </summary>
    private object? _selectedLicenseKey;
    /// <summary>
    /// Null while a fetch is pending, so the dialog never lists entries from an earlier opening.
    /// </summary>
    private KeyValuePair<object, string>[]? _licenses;

    private ModalDialog? _integrationLicenseDialog;
    /// <summary>
    /// Holds a "connectionId|sku" string built by IntegrationLicenseKey; SelectedIntegrationLicense
    /// parses it back.
    /// </summary>
    private object? _selectedIntegrationLicenseKey;
    private KeyValuePair<object, string>[]? _integrationLicenses;

    /// <summary>
    /// True while DoAction runs; during that time OnClickOutside leaves the menu open.
    /// </summary>
    private bool _isActionActive;
    private SetServiceLevelDialog? _setServiceLevelDialog;
    private SetLocationDialog? _setLocationDialog;
    private SetSignatureDialog? _setSignatureDialog;
    private ModalDialog? _folderSettingDialog;
    private string? _selectedFolderDriveLetterKey;
    private int _folderLimitSize;
    /// <summary>
    /// Per-user results from the last DoAction reply; the result dialog opens only when this has
    /// entries.
    /// </summary>
    private BulkResult[]? _actionBulkResult;
    private ActionResultDialog? _actionResultDialog;
    private FolderQuotaType _folderQuotaType = FolderQuotaType.ActiveSync;
    private SetMailboxPlanDialog? _setMailboxPlanDialog;
    private SetDisclaimerDialog? _setDisclaimerDialog;
    private AddMailboxRuleDialog? _addMailboxRuleDialog;
    private ConvertMailboxDialog? _convertMailboxDialog;
    private SetJournalingDialog? _setJournalingDialog;
    private SetProtectionReportDialog? _setProtectionReportDialog;
    private DisableUserDialog? _disableUserDialog;
    private SetRiskyUserDialog? _setRiskyUserDialog;
    private UserVerificationDialog? _usersVerificationDialog;
    private SetManagerDialog? _setManagerDialog;
    private UserRolesCheckDialog? _userRolesCheckDialog;
    private UserRolesFixDialog? _userRolesFixDialog;
    /// <summary>
    /// From the server; when true, Apply mode is disabled, RecordOnly is preselected and the remove
    /// summary uses the forget-only wording.
    /// </summary>
    private bool _userRolesReadOnlyTenant;
    private bool _userRolesNeedUsersPermission;

    /// <summary>
    /// May be null or empty; ApplyAction treats both as no selection, except for CheckUserRoles,
    /// which runs without users.
    /// </summary>
    [Parameter]
    public OrganizationUserUi[] SelectedUsers { get; set; } = null!;

    [Parameter]
    public EventCallback<OrganizationUserUi[]> SelectedUsersChanged { get; set; }

    /// <summary>
    /// Sent with every server request this component makes.
    /// </summary>
    [Parameter, EditorRequired]
    public int OrgItemId { get; set; }

    [Parameter, EditorRequired]
    public int PackageId { get; set; }

    /// <summary>
    /// Receives a Check-type message when an action starts, then the server's result message or a
    /// warning.
    /// </summary>
    [Parameter]
    public EventCallback<MessageEventArgs> OnActionMessage { get; set; }

    [Parameter]
    public EventCallback OnRefreshTableRequired { get; set; }

    /// <summary>
    /// Asks the parent to clear its row selection after an action completes.
    /// </summary>
    [Parameter]
    public EventCallback OnClearSelectedItemsRequired { get; set; }

    /// <summary>
    /// The three Show flags filter the server's action list; they are read only in GetActionsList,
    /// so later changes do not reload the menu.
    /// </summary>
    [Parameter]
    public bool ShowMailboxActions { get; set; }

    [Parameter]
    public bool ShowActiveUsersActions { get; set; }

    [Parameter]
    public bool ShowSetSignaturesActions { get; set; }

    /// <summary>
    /// Forwarded unchanged in every DoAction request.
    /// </summary>
    [Parameter]
    public bool UseExchangeSetupInstruction { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await GetActionsList();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Fetches the action list for this package and org item, stores the user-role tenant flags,
    /// then picks a starting action.
    /// </summary>
    private async Task GetActionsList()
    {
        var result = await UserActionsProxy.GetActionsList(new ActionsListOptions
        {
            PackageId = PackageId,
            OrgItemId = OrgItemId,
            ShowMailboxActions = ShowMailboxActions,
            ShowActiveUsersActions = ShowActiveUsersActions,
            ShowSetSignaturesActions = ShowSetSignaturesActions
        });

        if (result != null)
        {
            _actions = result.ActionsList;
            _userRolesReadOnlyTenant = result.UserRolesReadOnlyTenant;
            _userRolesNeedUsersPermission = result.UserRolesNeedUsersPermission;
            // Example: the entries [0, A disabled, B] give menu items [A, B], and B is
            // preselected; if every item is disabled, the key falls back to the enum default.
            _selectedActionKey = ActionItems?.FirstOrDefault(a => !a.Disabled)?.Key ?? default;
        }
    }

    /// <summary>
    /// Routes the selected action to its handler after first emitting a Check-type message.
    /// </summary>
    private async Task ApplyAction()
    {
        if (OnActionMessage.HasDelegate)
        {
            await OnActionMessage.InvokeAsync(new MessageEventArgs { Type = MessageType.Check });
        }

        // && binds tighter than ||, so this reads as (users selected) or (action is
        // CheckUserRoles).
        if (
            SelectedUsers != null
            && SelectedUsers.Any()
            || SelectedUserActionType == UserActionTypes.CheckUserRoles)
        {
            switch (SelectedUserActionType)
            {
                case UserActionTypes.CheckUserRoles:
                    await _userRolesCheckDialog!.OpenCheckDialog();
                    break;
                case UserActionTypes.FixUserRoles:
                    await _userRolesFixDialog!.OpenFixDialog();
                    break;
                // The three O365 license actions first make sure no license task is pending for
                // this org; when one exists, a warning toast is shown and the action stops.
                case UserActionTypes.ChangeLicenses:
                {
                    var limitedProcessExists = await CheckConcurrentLicenseProcessExists();
                    if (limitedProcessExists)
                    {
                        return;
                    }

                    RedirectToChangeLicensesForm();
                    break;
                }
                case UserActionTypes.ChangeServicePlan:
                {
                    var limitedProcessExists = await CheckConcurrentLicenseProcessExists();
                    if (limitedProcessExists)
                    {
                        return;
                    }

                    RedirectToChangeServicePlansForm();
                    break;
                }
                case UserActionTypes.AssignO365License:
                {
                    var limitedProcessExists = await CheckConcurrentLicenseProcessExists();
                    if (limitedProcessExists)
                    {
                        return;
                    }

                    await OpenAssignLicenseDialog();
                    break;
                }
                // Assign and revoke share one dialog; its title and OK caption depend on
                // IsRevokeIntegrationLicense.
                case UserActionTypes.IntegrationAssignLicense:
                case UserActionTypes.IntegrationRevokeLicense:
                    await OpenIntegrationLicenseDialog();
                    break;
                case UserActionTypes.AssignUserRole:
                case UserActionTypes.RemoveUserRole:
                    await OpenUserRoleDialogAsync();
                    break;
                case UserActionTypes.SetServiceLevel:
                    await _setServiceLevelDialog!.OpenSetServiceLevelDialog();
                    break;
                case UserActionTypes.SetLocation:
                    await _setLocationDialog!.OpenSetLocationDialog();
                    break;
                case UserActionTypes.Folder:
                    await OpenFolderDialog();
                    break;
                case UserActionTypes.SetSignature:
                    await _setSignatureDialog!.OpenSignatureDialog();
                    break;
                case UserActionTypes.SetJournaling:
                    await _setJournalingDialog!.OpenJournalingDialog();
                    break;
                case UserActionTypes.SetMailboxPlan:
                    await _setMailboxPlanDialog!.OpenMailboxPlanDialog();
                    break;
                case UserActionTypes.AddMailboxRule:
                    await _addMailboxRuleDialog!.OpenMailboxRuleDialog();
                    break;
                case UserActionTypes.ConvertMailboxType:
                    await _convertMailboxDialog!.OpenConvertMailboxDialog();
                    break;
                case UserActionTypes.SetDisclaimer:
                    await _setDisclaimerDialog!.OpenDisclaimerDialog();
                    break;
                case UserActionTypes.SetProtectionReport:
                    await _setProtectionReportDialog!.OpenProtectionReportFrequencyDialog();
                    break;
                case UserActionTypes.DisableSignIn:
                    await OpenDialogToDisableUsers();
                    break;
                case UserActionTypes.SetRiskyUser:
                    await _setRiskyUserDialog!.OpenRiskyUserDialog();
                    break;
                case UserActionTypes.UsersVerification:
                    await _usersVerificationDialog!.OpenUserVerificationDialog();
                    break;
                case UserActionTypes.GeneratePassword:
                case UserActionTypes.UnlockAccount:
                case UserActionTypes.ResetMfa:
                case UserActionTypes.TeamsNotification:
                case UserActionTypes.ComplianceCheck:
                case UserActionTypes.TransmissionHistory:
                case UserActionTypes.MarkUserRisk:
                case UserActionTypes.RevokeAccess:
                case UserActionTypes.SignOutSessions:
                case UserActionTypes.SendWelcomeEmail:
                case UserActionTypes.SendCredentials:
                case UserActionTypes.EnableArchive:
                case UserActionTypes.DisableArchive:
                case UserActionTypes.EnableLitigationHold:
                case UserActionTypes.DisableLitigationHold:
                case UserActionTypes.ExportMailbox:
                // The server's actions that take no input; the second half of each pair whose first opens a dialog.
                case UserActionTypes.SetVIP:
                case UserActionTypes.UnsetVIP:
                case UserActionTypes.SendBySMS:
                case UserActionTypes.SendByEmail:
                case UserActionTypes.SyncO365:
                case UserActionTypes.DeSyncO365:
                case UserActionTypes.RevokeAllSessions:
                case UserActionTypes.RemoveAllMobileDevices:
                case UserActionTypes.RemoveFromAllGroups:
                case UserActionTypes.EnableEmailSecurity:
                case UserActionTypes.DisableEmailSecurity:
                case UserActionTypes.CancelPendingPasswordResetRequest:
                case UserActionTypes.SendSetupInstructions:
                case UserActionTypes.SetUpnAsDefaultDomain:
                case UserActionTypes.DisablePersonalFolder:
                case UserActionTypes.UnsetDisclaimers:
                case UserActionTypes.DisableEmailProtectionReport:
                case UserActionTypes.UnsetRiskyUsers:
                    await DoAction();
                    break;
                // These three actions need a browser confirmation; cancelling it does nothing.
                case UserActionTypes.Enable:
                case UserActionTypes.Disable:
                case UserActionTypes.Delete:
                    var result = await JsHelper.Confirm(Js, Localize["ConfirmUserAction"]);

                    if (result)
                    {
                        await DoAction();
                    }

                    break;

                case UserActionTypes.SetManager:
                    await _setManagerDialog!.OpenSetManagerDialog();
                    break;

                // Any action without a case here reports an error through OnActionMessage instead
                // of running.
                default:
                    await OnActionMessage.InvokeAsync(new MessageEventArgs(MessageType.Error, "Action is Not implemented yet"));
                    break;
            }
        }
        else
        {
            // No users were selected and the action is not CheckUserRoles, so only a warning is
            // sent.
            if (OnActionMessage.HasDelegate)
            {
                await OnActionMessage.InvokeAsync(new MessageEventArgs
                {
                    Type = MessageType.Warning,
                    Message = Localize["NoOneUserSelected"]
                });
            }
        }
    }

    /// <summary>
    /// Returns true when a license task already exists for the org: scheduled tasks are queried
    /// first, and active tasks only if no scheduled task was found. Both queries get the same ".*"
    /// argument, and a true result also raises a warning toast.
    /// </summary>
    private async Task<bool> CheckConcurrentLicenseProcessExists()
    {
        var checkExistenceActiveScheduleTaskForProcessLicenses =
            await UserOffice365LicensesController.CheckExistenceActiveScheduleTaskForProcessLicenses(OrgItemId, ".*");

        if (!checkExistenceActiveScheduleTaskForProcessLicenses)
        {
            checkExistenceActiveScheduleTaskForProcessLicenses =
                await UserOffice365LicensesController.CheckExistenceActiveTaskForProcessLicenses(OrgItemId, ".*");
        }

        if (checkExistenceActiveScheduleTaskForProcessLicenses)
        {
            await JsHelper.ToastWarning(Js, Localize["ConcurrentProcessExists"]);
            return true;
        }

        return false;
    }


    /// <summary>
    /// Opens the dialog before the fetch, then fills the list and preselects its first license; the
    /// selection changes only when at least one license came back.
    /// </summary>
    private async Task OpenAssignLicenseDialog()
    {
        _licenses = null;

        await _assignLicenseDialog!.OpenDialog();

        var licenses = await UserActionsProxy.GetO365LicensesForAssign(OrgItemId);
        _licenses = licenses
            .Select(l => new KeyValuePair<object, string>(l.Value!, l.Text))
            .ToArray();

        if (_licenses.Any())
        {
            _selectedLicenseKey = _licenses.FirstOrDefault().Key;
        }
    }

    private bool IsRevokeIntegrationLicense => SelectedUserActionType == UserActionTypes.IntegrationRevokeLicense;

    private string IntegrationLicenseDialogTitle =>
        Localize[IsRevokeIntegrationLicense ? "RevokeIntegrationLicense" : "AssignIntegrationLicense"];

    private string IntegrationLicenseDialogOkCaption =>
        Localize[IsRevokeIntegrationLicense ? "RevokeLicense" : "AssignLicense"];

    /// <summary>
    /// Builds one option per provisionable license, keyed by connection and SKU. Example:
    /// connection 7, SKU "E3" and an empty name give key "7|E3" and a label of the connection name
    /// followed by ": E3".
    /// </summary>
    private async Task OpenIntegrationLicenseDialog()
    {
        _integrationLicenses = null;

        await _integrationLicenseDialog!.OpenDialog();

        var licenses = await ConnectorsProxy.GetLicensesForProvisioning(OrgItemId);
        _integrationLicenses = licenses
            .Select(l => new KeyValuePair<object, string>(IntegrationLicenseKey(l.ConnectionId, l.Sku),
                l.ConnectionName + ": " + (string.IsNullOrEmpty(l.Name) ? l.Sku : l.Name)))
            .ToArray();

        if (_integrationLicenses.Any())
        {
            _selectedIntegrationLicenseKey = _integrationLicenses.FirstOrDefault().Key;
        }
    }

    /// <summary>
    /// SelectedIntegrationLicense splits at the first '|', so a SKU that contains '|' is kept
    /// whole.
    /// </summary>
    private static string IntegrationLicenseKey(int connectionId, string sku) => $"{connectionId}|{sku}";

    /// <summary>
    /// RecordOnly is sent as the RecordOnly flag and turns off license inclusion; removing a role
    /// ignores the mode.
    /// </summary>
    private enum AssignMode
    {
        Apply,
        RecordOnly
    }

    /// <summary>
    /// Account ids per role request. Example: 60 users are sent as chunks of 25, 25 and 10.
    /// </summary>
    private const int UserRolesChunkSize = 25;

    /// <summary>
    /// OK moves Select to Confirm; Back moves Confirm to Select; OK on Confirm runs the bulk
    /// action, which closes the dialog when everything succeeds and otherwise shows Result.
    /// </summary>
    private enum UserRoleStep
    {
        Select,
        Confirm,
        Result
    }

    private ModalDialog? _userRoleDialog;
    private UserRoleStep _userRoleStep = UserRoleStep.Select;
    private DropdownSelectorItem<int>[] _userRoleItems = [];
    private Dictionary<AssignMode, string> _assignModes = new();
    /// <summary>
    /// Zero means no role is chosen yet; CanSubmitUserRole requires a positive id.
    /// </summary>
    private int _selectedUserRoleId;
    /// <summary>
    /// Takes effect only when assigning in Apply mode; RunUserRoleBulkAsync ignores it otherwise.
    /// </summary>
    private bool _includeLicenses;
    private bool _userRolesLoading;
    private bool _userRolesLoadFailed;
    private AssignMode _assignMode = AssignMode.Apply;
    private bool _userRoleRunning;
    private int _userRoleProgressDone;
    private int _userRoleProgressTotal;
    /// <summary>
    /// Deduplicated copy of the selection taken when the dialog opens; later changes to
    /// SelectedUsers do not affect it.
    /// </summary>
    private OrganizationUserUi[] _userRoleTargets = [];

    /// <summary>
    /// On a read-only tenant, Apply is offered but disabled, leaving only RecordOnly.
    /// </summary>
    private AssignMode[] AssignDisabledModes =>
        _userRolesReadOnlyTenant ? [AssignMode.Apply] : [];

    /// <summary>
    /// RecordOnly counts only for assignment; removal is never record-only.
    /// </summary>
    private bool IsRecordOnly => !IsRemoveUserRole && _assignMode == AssignMode.RecordOnly;

    private void OnAssignModeChanged(AssignMode mode) => _assignMode = mode;
    private UserRoleBulkUserResultUi[] _userRoleResultRows = [];
    private string _userRoleResultSummary = string.Empty;
    private bool IsRemoveUserRole => SelectedUserActionType == UserActionTypes.RemoveUserRole;

    private string UserRoleDialogTitle =>
        Localize[IsRemoveUserRole ? "RemoveUserRole" : "AssignUserRole"];

    private string? SelectedUserRoleName =>
        _userRoleItems.FirstOrDefault(i => i.Key == _selectedUserRoleId)?.Label;

    /// <summary>
    /// Shows "Review" on the Select step and the action title on later steps.
    /// </summary>
    private string UserRoleOkCaption =>
        _userRoleStep == UserRoleStep.Select
            ? Localize["Review"]
            : UserRoleDialogTitle;

    /// <summary>
    /// Only Confirm and Result get a cancel caption; Select returns null.
    /// </summary>
    private string? UserRoleCancelCaption => _userRoleStep switch
    {
        UserRoleStep.Confirm => Localize["Back"].Value,
        UserRoleStep.Result => Localize["Close"].Value,
        _ => null
    };

    /// <summary>
    /// Example: 3 targets, role 12 chosen, roles loaded and nothing running gives true; choosing no
    /// role, or a running bulk action, gives false.
    /// </summary>
    private bool CanSubmitUserRole =>
        !_userRoleRunning && _userRoleTargets.Length > 0
                          && _selectedUserRoleId > 0 && !_userRolesLoading;

    /// <summary>
    /// Example: after two of three chunks for 60 users, the "Progress" text is formatted with 50
    /// and 60.
    /// </summary>
    private string UserRoleProgressText => Fmt("Progress", _userRoleProgressDone, _userRoleProgressTotal);

    /// <summary>
    /// Picks one of six resource keys from remove/record/assign and one/many. Example: 3 targets in
    /// RecordOnly gives "Summary_Record_Many", formatted with the role name and 3.
    /// </summary>
    private string UserRoleSummaryTitle
    {
        get
        {
            var role = SelectedUserRoleName ?? string.Empty;
            var count = _userRoleTargets.Length;
            var text = IsRemoveUserRole
                ? count == 1 ? "Summary_Remove_One" : "Summary_Remove_Many"
                : IsRecordOnly
                    ? count == 1 ? "Summary_Record_One" : "Summary_Record_Many"
                    : count == 1 ? "Summary_Assign_One" : "Summary_Assign_Many";
            return Fmt(text, role, count);
        }
    }

    /// <summary>
    /// Removal on a read-only tenant uses separate forget-only wording; otherwise the key follows
    /// the action and the mode.
    /// </summary>
    private string UserRoleSummaryEffects =>
        Localize[IsRemoveUserRole
            ? _userRolesReadOnlyTenant ? "Summary_ForgetOnlyEffects" : "Summary_RemoveEffects"
            : IsRecordOnly ? "Summary_RecordEffects" : "Summary_AssignEffects"];

    /// <summary>
    /// Sorts the target labels case-insensitively and shows at most 10. Example: 13 users show the
    /// first 10 names, and "Summary_UsersMore" gets 3 as the remainder.
    /// </summary>
    private string UserRoleSummaryUsers
    {
        get
        {
            var names = _userRoleTargets.Select(UserLabel)
                .OrderBy(n => n, StringComparer.OrdinalIgnoreCase)
                .ToList();
            const int max = 10;
            var more = names.Count - max;
            var shown = string.Join(", ", names.Take(max));
            return more > 0 ? Fmt("Summary_UsersMore", shown, more) : Fmt("Summary_Users", shown);
        }
    }

    /// <summary>
    /// Uses the localized string as a composite format string, so the resource must contain
    /// placeholders that match the arguments.
    /// </summary>
    private string Fmt(string key, params object?[] args) => string.Format(Localize[key], args);

    /// <summary>
    /// Falls back from display name to UPN to account name, skipping blank values; it returns an
    /// empty string when all three are missing.
    /// </summary>
    private static string UserLabel(OrganizationUserUi user) =>
        !string.IsNullOrWhiteSpace(user.DisplayName) ? user.DisplayName
        : !string.IsNullOrWhiteSpace(user.UserPrincipalName) ? user.UserPrincipalName
        : user.AccountName ?? string.Empty;

    /// <summary>
    /// Resets every role-dialog field on each opening, so nothing carries over from a previous run,
    /// then preselects the mode allowed for the tenant.
    /// </summary>
    private async Task OpenUserRoleDialogAsync()
    {
        // Bulk over the selection (a single selected row is the one-user case). Deduplicate by account.
        _userRoleTargets = (SelectedUsers ?? [])
            .GroupBy(u => u.AccountId)
            .Select(g => g.First())
            .ToArray();

        _userRoleStep = UserRoleStep.Select;
        _selectedUserRoleId = 0;
        _includeLicenses = false;
        _userRoleResultRows = [];
        _userRoleItems = [];
        _assignMode = _userRolesReadOnlyTenant ? AssignMode.RecordOnly : AssignMode.Apply;
        _assignModes = new Dictionary<AssignMode, string>
        {
            [AssignMode.Apply] = Localize["AssignMode_Apply"],
            [AssignMode.RecordOnly] = Localize["AssignMode_RecordOnly"]
        };
        // The dialog opens before the roles load, so it renders in its loading state while the
        // fetch runs.
        await _userRoleDialog!.OpenDialog();
        await LoadUserRolesAsync();
    }

    /// <summary>
    /// Renders before and after the fetch so the loading state shows; on failure the role list
    /// stays empty, the failure flag is set and an error toast appears.
    /// </summary>
    private async Task LoadUserRolesAsync()
    {
        _userRolesLoading = true;
        _userRolesLoadFailed = false;
        StateHasChanged();
        try
        {
            var roles = await UserRolesController.GetUserRoleReferences(OrgItemId);
            // Roles are sorted case-insensitively by name; a null name becomes an empty label.
            _userRoleItems = roles
                .OrderBy(r => r.Name, StringComparer.OrdinalIgnoreCase)
                .Select(r => new DropdownSelectorItem<int>(r.Id, r.Name ?? string.Empty))
                .ToArray();
        }
        catch (Exception e)
        {
            _userRolesLoadFailed = true;
            await ErrorHelper.ToastError(Js, e, Localize["Error_LoadUserRoles"]);
        }
        finally
        {
            _userRolesLoading = false;
            StateHasChanged();
        }
    }

    private void OnUserRoleSelected(int userRoleId) => _selectedUserRoleId = userRoleId;

    /// <summary>
    /// Clears the parent's selection, then asks for a table refresh; each callback runs only if it
    /// is bound.
    /// </summary>
    private async Task OnUserRolesDialogFinishedAsync()
    {
        if (OnClearSelectedItemsRequired.HasDelegate)
            await OnClearSelectedItemsRequired.InvokeAsync();
        if (OnRefreshTableRequired.HasDelegate)
            await OnRefreshTableRequired.InvokeAsync();
    }

    /// <summary>
    /// CanSubmitUserRole blocks repeat clicks while a run is in progress; on the Result step this
    /// handler does nothing.
    /// </summary>
    private async Task UserRoleOkClickAsync()
    {
        if (!CanSubmitUserRole)
            return;
        if (_userRoleStep == UserRoleStep.Select)
        {
            _userRoleStep = UserRoleStep.Confirm;
            StateHasChanged();
        }
        else if (_userRoleStep == UserRoleStep.Confirm)
        {
            await RunUserRoleBulkAsync();
        }
    }

    /// <summary>
    /// Back works only from Confirm and not during a run; on other steps the click is ignored here.
    /// </summary>
    private void UserRoleCancelClick()
    {
        if (_userRoleStep == UserRoleStep.Confirm && !_userRoleRunning)
        {
            _userRoleStep = UserRoleStep.Select;
            StateHasChanged();
        }
    }

    /// <summary>
    /// Role id, mode, flags and targets are captured at the start, so every chunk uses these values
    /// even if dialog state changes during the awaits.
    /// </summary>
    private async Task RunUserRoleBulkAsync()
    {
        if (_userRoleRunning)
            return;

        var assign = !IsRemoveUserRole;
        var action = SelectedUserActionType;
        var userRoleId = _selectedUserRoleId;
        var recordOnly = IsRecordOnly;
        // Example: removing a role, or assigning in RecordOnly, sends false whatever the checkbox
        // says.
        var includeLicenses = assign && !recordOnly && _includeLicenses;
        var roleName = SelectedUserRoleName ?? string.Empty;
        var targets = _userRoleTargets;
        var accountIds = targets.Select(u => u.AccountId).ToArray();
        var results = new List<UserRoleBulkUserResultUi>();

        _userRoleRunning = true;
        _userRoleProgressDone = 0;
        _userRoleProgressTotal = accountIds.Length;
        _userRoleDialog?.SetInProcess(true);
        StateHasChanged();
        try
        {
            // Chunks go out one at a time, in order, each awaited before the next.
            foreach (var chunk in accountIds.Chunk(UserRolesChunkSize))
            {
                try
                {
                    var bulk = await UserActionsProxy.DoUserRoleBulkAction(new DoActionOptions
                    {
                        OrgItemId = OrgItemId,
                        PackageId = PackageId,
                        SelectedAction = action,
                        AccountIds = chunk.ToList(),
                        UserRoleId = userRoleId,
                        IncludeLicenses = includeLicenses,
                        RecordOnly = recordOnly
                    });
                    results.AddRange(bulk.Users);
                }
                catch (Exception e)
                {
                    // A failed request stops the run. Every id without a result row gets a "not
                    // processed" failure row. Example: with 60 ids, if the second chunk throws,
                    // results hold 25 server rows and 35 such rows.
                    await ErrorHelper.ToastError(Js, e, Localize["Error_BulkStopped"]);
                    var reached = results.Select(r => r.AccountId).ToHashSet();
                    results.AddRange(accountIds.Where(id => !reached.Contains(id))
                        .Select(id => new UserRoleBulkUserResultUi
                        {
                            AccountId = id,
                            Success = false,
                            Message = Localize["Result_NotProcessed"]
                        }));
                    break;
                }

                // Math.Min keeps the count at or below the total; for 60 ids it moves 25, 50, 60.
                _userRoleProgressDone = Math.Min(accountIds.Length, _userRoleProgressDone + chunk.Length);
                StateHasChanged();
            }
        }
        finally
        {
            // Runs even if an exception escapes the loop; in that case FinishUserRoleBulkAsync is
            // not reached.
            _userRoleRunning = false;
            _userRoleDialog?.SetInProcess(false);
        }

        await FinishUserRoleBulkAsync(assign, recordOnly, roleName, targets, results);
    }

    /// <summary>
    /// Fills in missing user names, counts outcomes and refreshes the parent table, then either
    /// closes with a success toast or switches to the Result step.
    /// </summary>
    private async Task FinishUserRoleBulkAsync(bool assign, bool recordOnly, string roleName,
        OrganizationUserUi[] targets, List<UserRoleBulkUserResultUi> results)
    {
        // Grouping by account id before ToDictionary prevents a duplicate key exception.
        var names = targets.GroupBy(u => u.AccountId).ToDictionary(g => g.Key, g => UserLabel(g.First()));
        // Rows without a name take the target's label; an unknown id, or an empty label, gets the
        // "Result_UnknownUser" text formatted with the id.
        foreach (var row in results.Where(r => string.IsNullOrWhiteSpace(r.UserName)))
            row.UserName = names.TryGetValue(row.AccountId, out var n) && n.Length > 0
                ? n
                : Fmt("Result_UnknownUser", row.AccountId);

        var total = results.Count;
        var failed = results.Count(r => !r.Success);
        // Counts successful users for whom the server reported skipped items.
        var leftOut = results.Count(r => r.Success && r.Skipped.Count > 0);

        if (OnClearSelectedItemsRequired.HasDelegate)
            await OnClearSelectedItemsRequired.InvokeAsync();
        if (OnRefreshTableRequired.HasDelegate)
            await OnRefreshTableRequired.InvokeAsync();

        // With no failures the dialog closes; the left-out note is added only outside RecordOnly.
        if (failed == 0)
        {
            var text = !assign ? total == 1 ? "Toast_Removed_One" : "Toast_Removed_Many"
                : recordOnly ? total == 1 ? "Toast_Recorded_One" : "Toast_Recorded_Many"
                : total == 1 ? "Toast_Assigned_One" : "Toast_Assigned_Many";
            var message = Fmt(text, roleName, total);
            if (leftOut > 0 && !recordOnly)
                message = $"{message} {Localize["Toast_LeftOut"]}";
            await _userRoleDialog!.Close();
            await JsHelper.ToastSuccess(Js, message);
        }
        else
        {
            // Only failed rows and rows with skipped items are listed; failures come first because
            // false sorts before true, then rows sort by name.
            _userRoleResultRows = results
                .Where(r => !r.Success || r.Skipped.Count > 0)
                .OrderBy(r => r.Success)
                .ThenBy(r => r.UserName, StringComparer.OrdinalIgnoreCase)
                .ToArray();
            // Example: 60 users with 35 failed format "Result_Summary" with 25, 60 and 35.
            _userRoleResultSummary = total == 1 ? Localize["Result_Summary_Single"] : Fmt("Result_Summary", total - failed, total, failed);
            _userRoleStep = UserRoleStep.Result;
            StateHasChanged();
            await JsHelper.ToastWarning(Js, total == 1 ? Localize["Toast_Failed_Single"] : Fmt("Toast_Partial", total - failed, total, failed));
        }
    }

    /// <summary>
    /// A successful row appears here only when it has skipped items; a failed row with some applied
    /// changes is shown as partly done.
    /// </summary>
    private string ResultStatusText(UserRoleBulkUserResultUi row) =>
        row.Success ? Localize["Result_LeftOut"]
        : row.Applied.Count > 0 ? Localize["Result_Partly"]
        : Localize["Result_Failed"];

    /// <summary>
    /// Uses the same three-way split as ResultStatusText, mapped to badge colours.
    /// </summary>
    private static string ResultBadgeClass(UserRoleBulkUserResultUi row) =>
        row.Success ? "badge-info"
        : row.Applied.Count > 0 ? "badge-warning"
        : "badge-danger";

    /// <summary>
    /// Example: "7|E3" gives (7, "E3"); "|E3", "x|E3", a key with no '|', or no selection all give
    /// (null, null).
    /// </summary>
    private (int? ConnectionId, string? Sku) SelectedIntegrationLicense()
    {
        var key = _selectedIntegrationLicenseKey?.ToString();
        if (string.IsNullOrEmpty(key))
            return (null, null);

        var separatorIndex = key.IndexOf('|');
        if (separatorIndex <= 0 || !int.TryParse(key[..separatorIndex], out var connectionId))
            return (null, null);

        return (connectionId, key[(separatorIndex + 1)..]);
    }

    [Inject]
    private CommonJS CommonJs { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private IUserRolesController UserRolesController { get; set; } = null!;

    [Inject]
    private IConnectorsController ConnectorsProxy { get; set; } = null!;

    /// <summary>
    /// Translates quota type names, keyed by the enum member name.
    /// </summary>
    [Inject]
    private IStringLocalizer<FolderQuotaType> FolderQuotaTypeLocalizer { get; set; } = null!;

    [Inject]
    private IUserOffice365LicensesController UserOffice365LicensesController { get; set; } = null!;

    [Inject]
    private IStringLocalizer<UserActions> Localize { get; set; } = null!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = null!;

    [Inject]
    private IUserActionsController UserActionsProxy { get; set; } = null!;

    /// <summary>
    /// Rebuilds the quota type options on every opening, then shows the folder dialog.
    /// </summary>
    private async Task OpenFolderDialog()
    {
        _folderQuoteTypes = new SortedDictionary<FolderQuotaType, string>
        {
            { FolderQuotaType.ActiveSync, FolderQuotaTypeLocalizer[FolderQuotaType.ActiveSync.ToString()] },
            { FolderQuotaType.Office365, FolderQuotaTypeLocalizer[FolderQuotaType.Office365.ToString()] }
        };
        await _folderSettingDialog!.OpenDialog();
    }

    private async Task OpenDialogToDisableUsers()
    {
        await _disableUserDialog!.OpenDisableUserDialog();
    }

    private UserActionTypes SelectedUserActionType => _selectedActionKey;

    /// <summary>
    /// Passes the selected account ids, comma-joined, to the service-plan page. Example: ids 12 and
    /// 15 give "12,15".
    /// </summary>
    private void RedirectToChangeServicePlansForm()
    {
        string accountIds =
            string.Join(",", SelectedUsers.Select(u => u.AccountId).ToArray());

        string redirectUrl = UrlInfo.BuildUrl(
            control: Control.SpaceExchangeServer_ChangeUsersServicePlans,
            packageId: PackageId,
            orgItemId: OrgItemId,
            queryParams: new QueryParams()
            {
                { QueryParam.SpaceExchangeServer_AccountIds, accountIds }
            }
        );

        NavigationManager.NavigateTo(redirectUrl);
    }

    /// <summary>
    /// Same redirect as the service-plan one, but to the license change page.
    /// </summary>
    private void RedirectToChangeLicensesForm()
    {
        string accountIds =
            string.Join(",", SelectedUsers.Select(u => u.AccountId).ToArray());

        string redirectUrl = UrlInfo.BuildUrl(
            control: Control.SpaceExchangeServer_ChangeUsersLicenses,
            packageId: PackageId,
            orgItemId: OrgItemId,
            queryParams: new QueryParams()
            {
                { QueryParam.SpaceExchangeServer_AccountIds, accountIds }
            }
        );

        NavigationManager.NavigateTo(redirectUrl);
    }

    /// <summary>
    /// Uses reflection: every private instance field whose name contains "Dialog" is checked, and
    /// its public "CloseDialog" method is invoked if the field's type has one. Null fields and
    /// types without that method are skipped. A dialog field renamed so that it no longer contains
    /// "Dialog" drops out of this sweep.
    /// </summary>
    private void CloseAllDialogs()
    {
        var dialogFields = GetType().GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
            .Where(f => f.Name.EndsWith("Dialog") || f.Name.Contains("Dialog"));

        foreach (var field in dialogFields)
        {
            var dialogRef = field.GetValue(this);
            if (dialogRef != null)
            {
                var closeMethod = dialogRef.GetType().GetMethod("CloseDialog");
                closeMethod?.Invoke(dialogRef, null);
            }
        }
    }

    /// <summary>
    /// Marks the selected action's dialog busy or idle; actions without a dialog match no case, so
    /// nothing happens.
    /// </summary>
    private void SetDialogInProcess(bool inProcess)
    {
        switch (SelectedUserActionType)
        {
            case UserActionTypes.SetServiceLevel:
                _setServiceLevelDialog?.SetInProcess(inProcess);
                break;
            case UserActionTypes.SetLocation:
                _setLocationDialog?.SetInProcess(inProcess);
                break;
            case UserActionTypes.Folder:
                _folderSettingDialog?.SetInProcess(inProcess);
                break;
            case UserActionTypes.SetSignature:
                _setSignatureDialog?.SetInProcess(inProcess);
                break;
            case UserActionTypes.SetJournaling:
                _setJournalingDialog?.SetInProcess(inProcess);
                break;
            case UserActionTypes.SetMailboxPlan:
                _setMailboxPlanDialog?.SetInProcess(inProcess);
                break;
            case UserActionTypes.AddMailboxRule:
                _addMailboxRuleDialog?.SetInProcess(inProcess);
                break;
            case UserActionTypes.ConvertMailboxType:
                _convertMailboxDialog?.SetInProcess(inProcess);
                break;
            case UserActionTypes.SetDisclaimer:
                _setDisclaimerDialog?.SetInProcess(inProcess);
                break;
            case UserActionTypes.SetProtectionReport:
                _setProtectionReportDialog?.SetInProcess(inProcess);
                break;
            case UserActionTypes.DisableSignIn:
                _disableUserDialog?.SetInProcess(inProcess);
                break;
            case UserActionTypes.SetRiskyUser:
                _setRiskyUserDialog?.SetInProcess(inProcess);
                break;
            case UserActionTypes.UsersVerification:
                _usersVerificationDialog?.SetInProcess(inProcess);
                break;
            case UserActionTypes.AssignO365License:
                _assignLicenseDialog?.SetInProcess(inProcess);
                break;
            case UserActionTypes.IntegrationAssignLicense:
            case UserActionTypes.IntegrationRevokeLicense:
                _integrationLicenseDialog?.SetInProcess(inProcess);
                break;
            case UserActionTypes.AssignUserRole:
            case UserActionTypes.RemoveUserRole:
                _userRoleDialog?.SetInProcess(inProcess);
                break;
            case UserActionTypes.SetManager:
                _setManagerDialog?.SetInProcess(inProcess);
                break;
        }
    }

    /// <summary>
    /// OK handlers for the generic modal and the disable dialog; both run DoAction.
    /// </summary>
    private async Task ModalOkClick()
    {
        await DoAction();
    }

    private async Task DisableModalOkClick()
    {
        await DoAction();
    }

    /// <summary>
    /// Runs the selected action on the server for all selected users: marks the UI busy, shows a
    /// spinner, sends the combined options and reports the reply. Whatever happens, it then resets
    /// the busy state and refreshes the table when the action calls for it.
    /// </summary>
    private async Task DoAction()
    {
        _isActionActive = true;
        SetDialogInProcess(true);
        // The spinner is disposed when the method exits, including on exceptions.
        await using var spinner =
            await JsHelper.ShowSpinner(Js, Localize["ActionInProgress"], modal: false);

        await OnActionMessageInvoke(MessageType.Check, null, null);

        MessageEventArgs response;
        // The options read every dialog whether or not it was used, so unused dialogs send nulls
        // or defaults. A missing location key sends -1, a location key that is not an integer
        // makes Int32.Parse throw, and the disable fields are filled only for DisableSignIn.
        try
        {
            // Prepare complete options object
            var doActionOptions = new DoActionOptions
            {
                OrgItemId = OrgItemId,
                PackageId = PackageId,
                SelectedAction = SelectedUserActionType,
                AccountIds = SelectedUsers.Select(u => u.AccountId).ToList(),
                NewLicenseSelectedValue = _selectedLicenseKey?.ToString(),
                NewServiceLevelName = _setServiceLevelDialog?.ServiceLevels?.FirstOrDefault(l => l.Key.ToString() == _setServiceLevelDialog.SelectedServiceLevelKey?.ToString()).Value,
                NewServiceLevelId = _setServiceLevelDialog?.SelectedServiceLevelKey?.ToString(),
                NewLocationId = _setLocationDialog?.SelectedLocationKey == null ? -1 : Int32.Parse(_setLocationDialog.SelectedLocationKey),
                FolderLimitSize = _folderLimitSize,
                FolderDriveLetter = _selectedFolderDriveLetterKey,
                FolderQuotaType = _folderQuotaType,
                UseExchangeSetupInstruction = UseExchangeSetupInstruction,
                NewSignatureId = _setSignatureDialog?.SelectedSignatureId,
                ReplySignatureId = _setSignatureDialog?.SelectedReplySignatureId,
                JournalingRuleId = _setJournalingDialog?.JournalingRuleId ?? default,
                JournalingRuleScope = _setJournalingDialog?.JournalingScope ?? default,
                DisabledTicketNumber = SelectedUserActionType == UserActionTypes.DisableSignIn ? _disableUserDialog?.GetDisableUserOptions().DisabledTicketNumber : null,
                DisabledReason = SelectedUserActionType == UserActionTypes.DisableSignIn ? _disableUserDialog?.GetDisableUserOptions().DisabledReason : null,
                DisableUserOptionsUi = SelectedUserActionType == UserActionTypes.DisableSignIn ? _disableUserDialog?.GetDisableUserOptions().DisableUserOptionsUi ?? new DisableUserOptionsUi() : new DisableUserOptionsUi(),
                SetRiskyUserOptionsUi = _setRiskyUserDialog?.GetRiskyUserOptions().SetRiskyUserOptionsUi ?? new(),
                UsersVerificationOptions = _usersVerificationDialog?.GetUsersVerificationOptions().UsersVerificationOptions ?? new(),
                MailboxPlanId = _setMailboxPlanDialog?.SelectedPlanId!,
                MailboxRuleId = _addMailboxRuleDialog?.SelectedRuleId ?? 0,
                MailboxTypeId = _convertMailboxDialog?.SelectedAccountType != null ? (int)_convertMailboxDialog.SelectedAccountType : 0,
                DisclaimerId = _setDisclaimerDialog?.DisclaimerId,
                ProtectionReportFrequencyEnum = _setProtectionReportDialog?.ProtectionReportFrequency,
                ManagerId = _setManagerDialog?.ManagerId ?? 0,
                IntegrationConnectionId = SelectedIntegrationLicense().ConnectionId,
                IntegrationSku = SelectedIntegrationLicense().Sku
            };

            response = await UserActionsProxy.DoAction(doActionOptions);
            await OnActionMessageInvoke(response.Type, response.Message, response.Exception);

            // On a Warning reply every dialog stays open; any other reply closes them all.
            if (response.Type != MessageType.Warning)
                CloseAllDialogs();

            if (OnClearSelectedItemsRequired.HasDelegate)
                await OnClearSelectedItemsRequired.InvokeAsync();
        }
        finally
        {
            // Runs even if the request throws; in that case the exception leaves DoAction before
            // the bulk result step.
            SetDialogInProcess(false);
            await RefreshTableIfRequired();
            _isActionActive = false;
        }

        // Per-user results, if the reply has any, open the result dialog.
        _actionBulkResult = response.BulkResults?.ToArray();
        if (_actionBulkResult != null && _actionBulkResult.Any())
            _actionResultDialog!.OpenDialog();
    }

    /// <summary>
    /// Asks the parent to refresh only for the listed actions, and only if the callback is bound.
    /// </summary>
    private async Task RefreshTableIfRequired()
    {
        switch (SelectedUserActionType)
        {
            case UserActionTypes.DisableSignIn:
            case UserActionTypes.UnlockAccount:
            case UserActionTypes.SetServiceLevel:
            case UserActionTypes.Enable:
            case UserActionTypes.Disable:
            case UserActionTypes.GeneratePassword:
            case UserActionTypes.ResetMfa:
            case UserActionTypes.SetMailboxPlan:
            case UserActionTypes.AssignO365License:
            case UserActionTypes.SetRiskyUser:
            case UserActionTypes.ConvertMailboxType:
            case UserActionTypes.SetDisclaimer:
            case UserActionTypes.SetSignature:
            case UserActionTypes.TeamsNotification:
            case UserActionTypes.ComplianceCheck:
            case UserActionTypes.SetJournaling:
            case UserActionTypes.SetProtectionReport:
            case UserActionTypes.TransmissionHistory:
            case UserActionTypes.Delete:
            case UserActionTypes.MarkUserRisk:
            case UserActionTypes.RevokeAccess:
            case UserActionTypes.IntegrationAssignLicense:
            case UserActionTypes.IntegrationRevokeLicense:
            case UserActionTypes.AssignUserRole:
            case UserActionTypes.RemoveUserRole:
                if (OnRefreshTableRequired.HasDelegate)
                {
                    await OnRefreshTableRequired.InvokeAsync();
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Forwards a result to the parent only when a handler is bound.
    /// </summary>
    private async Task OnActionMessageInvoke(MessageType type, string? message, Exception? exception)
    {
        if (OnActionMessage.HasDelegate)
        {
            await OnActionMessage.InvokeAsync(new MessageEventArgs
            {
                Type = type,
                Message = message,
                Exception = exception,
            });
        }
    }

    /// <summary>
    /// On first render, creates the .NET reference and installs the JS click-outside handler on the
    /// dropdown element.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        try
        {
            if (_isDisposed) return;

            if (firstRender)
            {
                _dotNetRef = DotNetObjectReference.Create(this);

                _clickOutsideHandler = await CommonJs.InitMenuClickOutside(
                    _actionsDropdown,
                    false,
                    dotNetRef: _dotNetRef
                );
                // Disposal may have run while the setup call was pending, so release the handler
                // that arrived afterwards.
                if (_isDisposed)
                {
                    await DisposeAsync();
                }
            }
        }
        catch (ObjectDisposedException)
        {
            // An ObjectDisposedException here means disposal already happened, so the component is
            // marked disposed and the base call still runs.
            _isDisposed = true;
        }
        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Called from JS on clicks outside the menu; the menu closes only if it is open and no action
    /// is running.
    /// </summary>
    [JSInvokable]
    public void OnClickOutside()
    {
        if (_isOpen && !_isActionActive)
        {
            _isOpen = false;
            StateHasChanged();
        }
    }


    /// <summary>
    /// The flag is set before any await, so a pending OnAfterRenderAsync sees it; clearing the
    /// handler field stops a second call from invoking "dispose" again.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        _isDisposed = true;

        if (_clickOutsideHandler != null)
        {
            await _clickOutsideHandler.InvokeVoidAsync("dispose");
            await _clickOutsideHandler.DisposeAsync();
            _clickOutsideHandler = null;
        }

        _dotNetRef?.Dispose();
    }

    /// <summary>
    /// Element that the JS click-outside handler watches; it is bound by the markup.
    /// </summary>
    private ElementReference _actionsDropdown;
    private UserActionTypes _selectedActionKey = default!;

    private void ToggleDropdown()
    {
        _isOpen = !_isOpen;
    }

    /// <summary>
    /// A disabled item is ignored; a key that is not in the list at all is accepted, because the
    /// lookup then yields null rather than true.
    /// </summary>
    private void SelectAction(UserActionTypes action)
    {
        if (ActionItems?.FirstOrDefault(a => a.Key == action)?.Disabled == true)
        {
            return;
        }

        _selectedActionKey = action;
    }

    private void CancelAction()
    {
        _isOpen = false;
    }

    /// <summary>
    /// Closes the menu before running, so it is already hidden while any dialog or confirmation is
    /// shown.
    /// </summary>
    private async Task ApplyActionInternal()
    {
        _isOpen = false;
        await ApplyAction();
    }
}
