/*
 * A Blazor component that lists the remote AD users attached to one device and lets the viewer
 * detach them, map each one to an organization account, import more remote users and create new
 * accounts for selected users. OnInitializedAsync runs first: it builds the command dropdown from
 * the viewer's rights and loads the account list that the mapping dropdowns and display names use.
 * The table components call GetDeviceUsers and GetRemoteUsersToImport for their rows. Selection
 * state lives in the table references, which RunCommand, ImportClick and AddNewClick read. The
 * add-new flow has two steps: ShowAddNewDialog fills _model and the lookups, then AddNewClick
 * submits them.
 */
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.RemoteAd;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ADSyncUsers;

public partial class DeviceTabInfo : ComponentBase
{
    /// <summary>
    /// The dependency injection container sets these properties before initialization, so the null!
    /// initializers only silence nullable warnings.
    /// </summary>
    [Inject]
    private IDevicesController DevicesController { get; set; } = null!;
    [Inject]
    private IRemoteAdController RemoteAdController { get; set; } = null!;
    [Inject]
    private IHostedOrganizationsController HostedOrgsProxy { get; set; } = null!;
    [Inject]
    private IPackageController PackageController { get; set; } = null!;
    [Inject]
    private IOrganizationSharedController OrganizationSharedController { get; set; } = null!;
    [Inject]
    private IDomainSelectorController DomainSelectorController { get; set; } = null!;
    [Inject]
    private NavigationManager Nav { get; set; } = null!;
    [Inject]
    private IJSRuntime JS { get; set; } = null!;
    [Inject]
    private IconsService I { get; set; } = null!;

    [Parameter]
    public int PackageId { get; set; }
    [Parameter]
    public int OrgItemId { get; set; }
    /// <summary>
    /// Every backend call below reads DeviceId!.Value, so a null device id makes those calls throw
    /// InvalidOperationException.
    /// </summary>
    [Parameter]
    public int? DeviceId { get; set; }
    /// <summary>
    /// OnTableLayoutReady forwards to this callback, so the parent learns when the users table has
    /// laid out.
    /// </summary>
    [Parameter]
    public EventCallback OnTableReady { get; set; }
    /// <summary>
    /// When no authorization control cascades down, the component offers no commands and mapping
    /// edits are disabled.
    /// </summary>
    [CascadingParameter]
    public IAuthorizeControl? AuthControl { get; set; }

    /// <summary>
    /// Reload on this table refreshes the rows after detach, import and add-new, and its Selected
    /// set supplies the user ids for commands.
    /// </summary>
    private SimpleTable<RemoteAdUserUi> _tableRef = null!;
    private SimpleTable<RemoteAdUserUi> _tableImportUsersRef = null!;
    /// <summary>
    /// Holds only the commands the viewer may run, and RunCommand rejects any key that is not in
    /// this array.
    /// </summary>
    private DropdownSelectorItem<DeviceCommands?>[] _commandItems = [];
    private PackageContextUi? _packageContext = null;
    private ServiceLevelUi[]? _cachedServiceLevels = null;
    private DeviceCommands? _selectedCommand = null;
    /// <summary>
    /// Lets UpdateMappedAccount show the new account's name on the row right after a successful
    /// map, with no table reload.
    /// </summary>
    private Dictionary<int, string> _accountNames = [];
    /// <summary>
    /// Holds the ids of users whose mapping save is in flight, so each user has at most one save at
    /// a time.
    /// </summary>
    private readonly HashSet<int> _savingMappingUserIds = [];
    private ModalDialog _importRemoteUsersDialogRef = null!;
    private ModalDialog _addNewDialogRef = null!;

    private EditForm _addForm = null!;
    private DropdownSelectorItem<string>[] _domains = [];
    private DropdownSelectorItem<int>[]? _accountsList;
    /// <summary>
    /// A fresh instance replaces this on every ShowAddNewDialog, so values from an earlier dialog
    /// never carry over.
    /// </summary>
    private AddNewAccountModel _model = new();
    private DropdownSelectorItem<int?>[] _serviceLevels = [];
    private bool _serviceLevelsVisible;
    private bool _canEditMappings;
    private bool _autoMapping = true;
    /// <summary>
    /// Blocks a second command while one is still running, including while its confirm dialog is
    /// open.
    /// </summary>
    private bool _isCommandRunning = false;
    private bool _hasSelectedUsers;

    protected override async Task OnInitializedAsync()
    {
        // The edit right is read once here, so later permission changes take effect only when the
        // component is created again.
        _canEditMappings = AuthControl != null && await AuthControl.HasAccess(AuthAccessType.Edit);

        var commands = new List<DropdownSelectorItem<DeviceCommands?>>();
        // Each command is added only if its matching right is granted, so a viewer with neither
        // right gets an empty dropdown.
        if (AuthControl != null && await AuthControl.HasAccess(AuthAccessType.Delete))
            commands.Add(new DropdownSelectorItem<DeviceCommands?>(DeviceCommands.Detach, LocalizationHelper.Localize<DeviceTabInfo>(this, "DetachCommand"), false, iconClass: I.Class(IconUi.DevicesMinus)));
        if (AuthControl != null && await AuthControl.HasAccess(AuthAccessType.Add))
            commands.Add(new DropdownSelectorItem<DeviceCommands?>(DeviceCommands.AddNew, LocalizationHelper.Localize<DeviceTabInfo>(this, "AddNewCommand"), false, iconClass: I.Class(IconUi.DevicesPlus)));
        _commandItems = [.. commands];

        var accounts = await RemoteAdController.GetAccounts(OrgItemId);
        // ToDictionary throws if the server returns two accounts with the same AccountId.
        _accountNames = accounts.ToDictionary(x => x.AccountId, x => x.DisplayName);
        // Key 0 is the "select account" placeholder, and UpdateMappedAccount and AllowEdit treat 0
        // as "unmapped". An account with no principal name shows as its display name followed by a
        // trailing space, for example "Ann ".
        _accountsList = [new DropdownSelectorItem<int>(0, LocalizationHelper.Localize<DeviceTabInfo>(this, "SelectAccountOption")), .. accounts.Select(x => new DropdownSelectorItem<int>(x.AccountId, $"{x.DisplayName} {(string.IsNullOrEmpty(x.UserPrincipalName) ? string.Empty : $"({x.UserPrincipalName})")}"))];

        await base.OnInitializedAsync();
    }

    private async Task<RemoteAdUserUi[]> GetDeviceUsers()
    {
        return await RemoteAdController.GetRemoteAdUsers([DeviceId!.Value]);
    }

    private Task OnTableLayoutReady() => OnTableReady.InvokeAsync();

    private async Task<RemoteAdUserUi[]> GetRemoteUsersToImport()
    {
        return await RemoteAdController.GetRemoteAdUsersToImport(DeviceId!.Value);
    }

    /// <summary>
    /// Returns false at once for null or 0, so unmapped rows never call the server. Otherwise it
    /// goes through the cancellable proxy so the caller's token can abandon the check.
    /// </summary>
    private async Task<bool> AllowEdit(int? accountId, CancellationToken token)
    {
        if (accountId == null || accountId == 0)
            return false;

        return await (RemoteAdController as ICancellableProxy<IRemoteAdController>)!.Cancellable(x => x.AllowEditMappedAccount(OrgItemId, accountId.Value), token);
    }

    private void AddNewAccount()
    {
        var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_CreateUser, null, packageId: PackageId, orgItemId: OrgItemId);
        Nav.NavigateTo(url);
    }

    /// <summary>
    /// Nothing is sent unless the user confirms. Any failure, including a failed Reload after a
    /// successful detach, ends in the error toast.
    /// </summary>
    private async Task DetachSelected(int[] userIds)
    {
        if (!await JsHelper.Confirm(JS, LocalizationHelper.Localize<DeviceTabInfo>(this, "ConfirmDetachSelected"), iconClass: I.Class(IconUi.DevicesMinus)))
            return;

        try
        {
            await RemoteAdController.DetachRemoteAdUsers(DeviceId!.Value, userIds);
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<DeviceTabInfo>(this, "Devices_Remote_Users_Detached_Success"));
            await _tableRef.Reload();
        }
        catch
        {
            await JsHelper.ToastError(JS, LocalizationHelper.Localize<DeviceTabInfo>(this, "Devices_Remote_Users_Detached_Error"));
        }
    }

    /// <summary>
    /// Detaches a single row after its own confirmation, through the same backend call as the bulk
    /// detach.
    /// </summary>
    private async Task DetachItem(int userId)
    {
        if (!await JsHelper.Confirm(JS, LocalizationHelper.Localize<DeviceTabInfo>(this, "ConfirmDetach"), iconClass: I.Class(IconUi.DevicesMinus)))
            return;

        try
        {
            await RemoteAdController.DetachRemoteAdUsers(DeviceId!.Value, [userId]);
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<DeviceTabInfo>(this, "Devices_Remote_Users_Detached_Success"));
            await _tableRef.Reload();
        }
        catch
        {
            await JsHelper.ToastError(JS, LocalizationHelper.Localize<DeviceTabInfo>(this, "Devices_Remote_Users_Detached_Error"));
        }
    }

    private async Task RunCommand(DeviceCommands? command)
    {
        // Ignores the call when a command is already running, when nothing was chosen, or when the
        // key is not an offered command.
        if (_isCommandRunning || command == null || !_commandItems.Any(item => item.Key == command))
            return;

        _selectedCommand = command;
        _isCommandRunning = true;

        try
        {
            var users = _tableRef.Selected!;
            if (users.Count == 0)
            {
                await JsHelper.ToastError(JS, LocalizationHelper.Localize<DeviceTabInfo>(this, "SelectionListEmpty"));
                return;
            }

            switch (command)
            {
                // DetachSelected catches its own errors, so the outer catch here mostly sees
                // failures from ShowAddNewDialog or the empty-selection toast.
                case DeviceCommands.Detach:
                    {
                        await DetachSelected([.. users.Select(user => user.Id)]);
                        break;
                    }
                case DeviceCommands.AddNew:
                    {
                        // This only opens the dialog. AddNewClick later reads the table selection
                        // again and submits it.
                        await ShowAddNewDialog();
                        break;
                    }
            }
        }
        catch
        {
            await JsHelper.ToastError(JS, LocalizationHelper.Localize<DeviceTabInfo>(this, "FailedToCompleteRequest"));
        }
        finally
        {
            // Runs on the empty-selection return as well, so the dropdown is always cleared and
            // ready for the next command.
            _selectedCommand = null;
            _isCommandRunning = false;
        }
    }

    private async Task UpdateMappedAccount(RemoteAdUserUi user, int accountId)
    {
        // Skips the save when the viewer lacks edit rights, when the value did not change, or when
        // a save for this user is already in progress. HashSet.Add returns false for an id that is
        // already present. For example, a second change for user 7 is dropped until the first
        // save's finally removes 7.
        if (!_canEditMappings || accountId == user.MappedAccountId || !_savingMappingUserIds.Add(user.Id))
            return;

        // Re-renders before the await so the row can show that it is saving.
        await InvokeAsync(StateHasChanged);

        try
        {
            // Choosing the placeholder (0) removes the mapping, and any other id maps the user to
            // that account.
            if (accountId == 0)
                await RemoteAdController.UnmapRemoteAdUsers(DeviceId!.Value, user.Id);
            else
                await RemoteAdController.MapRemoteAdUser(DeviceId!.Value, user.Id, accountId);

            // Updates the row object in place instead of reloading, so other rows keep their
            // current state.
            user.MappedAccountId = accountId;
            user.MappedAccount = accountId == 0 ? null : _accountNames.GetValueOrDefault(accountId);
        }
        catch
        {
            try
            {
                // After a failed save, fetches the server's current mapping so the row does not
                // show a value that was never saved. If the refresh also fails or returns null,
                // the row stays as it was.
                var refreshedUser = await RemoteAdController.GetRemoteAdUser(DeviceId!.Value, user.Id);
                if (refreshedUser != null)
                {
                    user.MappedAccountId = refreshedUser.MappedAccountId;
                    user.MappedAccount = refreshedUser.MappedAccount;
                }
            }
            catch { /* best effort to re-sync state */ }

            await JsHelper.ToastError(JS, LocalizationHelper.Localize<DeviceTabInfo>(this, "FailedToCompleteRequest"));
        }
        finally
        {
            // Always frees the user id so later edits to that row are accepted again.
            _savingMappingUserIds.Remove(user.Id);
            await InvokeAsync(StateHasChanged);
        }
    }

    private async Task ShowImportRemoteUsersDialog()
    {
        // Each time the dialog opens, auto-mapping is reset to on and the candidate list is
        // reloaded.
        _autoMapping = true;
        await _tableImportUsersRef.Reload();
        await _importRemoteUsersDialogRef.OpenDialog();
    }

    private async Task ImportClick()
    {
        if (!_tableImportUsersRef.Selected!.Any())
        {
            await JsHelper.ToastError(JS, LocalizationHelper.Localize<DeviceTabInfo>(this, "SelectionListEmpty"));
            return;
        }

        try
        {
            // Sends the selected candidate ids with the auto-mapping choice. The dialog closes
            // only after the import, the reload and the toast all succeed.
            await RemoteAdController.ImportRemoteAdUsers(DeviceId!.Value, [.. _tableImportUsersRef.Selected!.Select(x => x.Id)], _autoMapping);
            await _tableRef.Reload();
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<DeviceTabInfo>(this, "Devices_Remote_Ad_Import_Success"));
            await _importRemoteUsersDialogRef.Close();
        }
        catch
        {
            await JsHelper.ToastError(JS, LocalizationHelper.Localize<DeviceTabInfo>(this, "Devices_Remote_Ad_Import_Error"));
        }
    }

    /// <summary>
    /// Builds the service-level dropdown from the cache, and leaves the previous items in place
    /// when nothing is cached.
    /// </summary>
    private void PopulateServiceLevels()
    {
        if (_cachedServiceLevels != null)
        {
            var items = _cachedServiceLevels.Select(s => new DropdownSelectorItem<int?>(s.LevelId, s.LevelName)).ToList();
            _serviceLevels = items.ToArray();
        }
    }

    private async Task ShowAddNewDialog()
    {
        var domains = await DomainSelectorController.GetOrganizationDomains(OrgItemId, false);
        _domains = [.. domains.Select(x => new DropdownSelectorItem<string>(x.DomainName!, x.DomainName ?? ""))];
        _packageContext = await PackageController.GetPackageContext(PackageId);
        // Service levels are offered only when the package context includes the ServiceLevels
        // resource group.
        _serviceLevelsVisible = _packageContext != null && _packageContext.Groups.Contains(ResourceGroupsUi.ServiceLevels);
        if (_serviceLevelsVisible)
        {
            _cachedServiceLevels = await OrganizationSharedController.GetOrganizationServiceLevels(OrgItemId);
            PopulateServiceLevels();
        }

        // When service levels are hidden, ServiceLevel is 0 so AddNewClick's ServiceLevel!.Value
        // does not throw. When they are shown, it starts null so a value has to be chosen first.
        _model = new AddNewAccountModel { ServiceLevel = !_serviceLevelsVisible ? 0 : null };
        await _addNewDialogRef.OpenDialog();
    }

    private async Task AddNewClick()
    {
        // Form validation runs before the selection check, so an invalid form stops the submit
        // even when users are selected.
        if (!await _addForm.Validate())
            return;

        var users = _tableRef.Selected!;
        if (users.Count == 0)
        {
            await JsHelper.ToastError(JS, LocalizationHelper.Localize<DeviceTabInfo>(this, "SelectionListEmpty"));
            return;
        }

        var userIds = users.Select(i => i.Id).ToArray();

        try
        {
            // Creates accounts for every selected user with one domain and one service level. The
            // dialog stays open on failure so the input can be retried.
            await RemoteAdController.AddNewRemoteUsers(DeviceId!.Value, userIds, _model.DomainName!, _model.ServiceLevel!.Value);
            await _tableRef.Reload();
            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<DeviceTabInfo>(this, "SaveChangesSuccess"));
            await _addNewDialogRef.Close();
        }
        catch
        {
            await JsHelper.ToastError(JS, LocalizationHelper.Localize<DeviceTabInfo>(this, "FailedToCompleteRequest"));
        }
    }

    private void EditClick(int accountId)
    {
        // Opens the remote-user edit page for the chosen account, passing the account and this
        // device as query parameters.
        var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_DevicesRemoteUsersEdit, null, packageId: PackageId, orgItemId: OrgItemId, queryParams: new() { { QueryParam.AccountId, accountId.ToString() }, { QueryParam.SpaceExchangeServer_DeviceDetails_DeviceId, DeviceId.ToString()! } });
        Nav.NavigateTo(url);
    }
}
