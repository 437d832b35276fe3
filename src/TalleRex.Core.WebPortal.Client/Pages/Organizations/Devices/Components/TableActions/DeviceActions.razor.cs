/*
 * Shows a device action menu whose entries depend on the current user's permissions, and runs the
 * chosen action on every selected device. The menu is either a custom popup (header style) or a
 * dropdown with an Apply button. ApplyClick sends each choice one of two ways: straight to
 * ExecuteAction, which calls a controller method for every selected device id and reports the
 * outcome in a toast, or to an Open* method that fills the dialog fields and shows a modal whose
 * OK handler then calls ExecuteAction. GetActions must finish in OnInitializedAsync before the
 * menu has items. The dialog references exist only after the first render. In header style, a
 * JavaScript click-outside handler is registered after rendering and released in DisposeAsync.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Controllers.AssetManager;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.TableActions;

/// <summary>
/// Implements IAsyncDisposable so that the JavaScript click-outside handler and the .NET reference
/// given to it are released when the component is removed.
/// </summary>
public class DeviceActions : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Copied from UseHeaderStyle once, in OnInitializedAsync, so later changes to the parameter do
    /// not switch between popup and dropdown layout.
    /// </summary>
    private bool _useHeaderStyle;
    /// <summary>
    /// True while the header-style popup list is shown; ToggleDropdown flips it, and OnClickOutside
    /// and SelectDropdownAction clear it.
    /// </summary>
    private bool _isOpen;
    /// <summary>
    /// True while an action picked from the popup runs; the trigger button is then disabled and
    /// shows a spinner, and OnClickOutside leaves the popup state alone.
    /// </summary>
    private bool _isActionActive;
    /// <summary>
    /// Set when the measured space to the right of the trigger is under 300 pixels, which adds the
    /// align-right class to the popup.
    /// </summary>
    private bool _alignRight;
    /// <summary>
    /// Set first thing in DisposeAsync so an OnAfterRenderAsync call still waiting on JavaScript
    /// can tell the component is gone.
    /// </summary>
    private bool _isDisposed;
    /// <summary>
    /// Keeps the click-outside registration to a single run, although OnAfterRenderAsync runs after
    /// every render.
    /// </summary>
    private bool _isClickOutsideInitialized;

    /// <summary>
    /// Captured from the root div in header style and passed to JavaScript both for click-outside
    /// detection and for measuring space to the right.
    /// </summary>
    private ElementReference _actionsDropdown;
    /// <summary>
    /// Handle returned by InitMenuClickOutside; DisposeAsync asks the browser side to dispose it,
    /// then releases the reference.
    /// </summary>
    private IJSObjectReference? _clickOutsideHandler;
    /// <summary>
    /// Lets JavaScript call OnClickOutside on this instance; created together with the
    /// click-outside handler and disposed in DisposeAsync.
    /// </summary>
    private DotNetObjectReference<DeviceActions>? _dotNetRef;

    /// <summary>
    /// Action ApplyClick dispatches on; Select means no action and is restored after every dispatch
    /// so the dropdown returns to its placeholder.
    /// </summary>
    private DeviceActionTypes _deviceActionSelected;
    /// <summary>
    /// Null until GetActions completes, which is why the header popup renders its list only when
    /// this is set.
    /// </summary>
    private DropdownItem<DeviceActionTypes>[]? _deviceActionItems;
    /// <summary>
    /// Filled once by LoadLocationItems; an empty array makes the next dialog opening query the
    /// server again.
    /// </summary>
    private DropdownSelectorItem<int>[] _locationItems = [];
    /// <summary>
    /// Location id chosen in the location dialog; 0 means no location and is sent and stored as
    /// null, and a negative value makes SetOrganizationLocation do nothing.
    /// </summary>
    private int _locationDialogSelectedLocation;

    /// <summary>
    /// Template id chosen in the template dialog; OpenTemplateDialog sets -1 when no template
    /// exists, and SetTemplate returns without a call for any negative value.
    /// </summary>
    private int _templateDialogSelectedTemplate;

    private string _sendLogsDialogEmail = "";
    private string _sendLogsDialogComplaint = "";
    /// <summary>
    /// Sent with the logs only when above 0 and the profile is not AgentLogs; otherwise null is
    /// sent.
    /// </summary>
    private int? _sendLogsDialogTicketId;
    /// <summary>
    /// Server suggestion for the single selected device; its Reason is shown under the profile
    /// description when not empty.
    /// </summary>
    private DiagnosticProfileRecommendationUi? _sendLogsRecommendation;
    /// <summary>
    /// Cleared each time the Send logs dialog opens and set when the operator changes the profile,
    /// after which RecommendSendLogsProfile stops overwriting the profile.
    /// </summary>
    private bool _sendLogsProfileChosen;
    /// <summary>
    /// A null profile is read as Standard everywhere it is used; the value is kept between openings
    /// of the dialog.
    /// </summary>
    private DiagnosticCollectionProfileUi? _sendLogsDialogProfile = DiagnosticCollectionProfileUi.Standard;
    /// <summary>
    /// Null means every profile can be picked; otherwise it holds Full, which both disables that
    /// option in the dropdown and blocks it in SendLogs.
    /// </summary>
    private DiagnosticCollectionProfileUi[]? _sendLogsDisabledProfiles;
    private bool _sendLogsDialogGenerateDiagnosis;

    /// <summary>
    /// User ids chosen in the add and remove remote access dialogs; cleared when the dialog opens
    /// and again after the request.
    /// </summary>
    private int[] _remoteAccessIdsToAdd = [];
    private int[] _remoteAccessIdsToRemove = [];
    /// <summary>
    /// Dropdown entries for the organization's users, loaded once and reused by both remote access
    /// dialogs.
    /// </summary>
    private DropdownSelectorItem<int>[]? _organizationUsers;
    /// <summary>
    /// Written by GetUserId; the asset selector in the link dialog renders only once this is above
    /// 0.
    /// </summary>
    private int _userId;

    /// <summary>
    /// Asset chosen in the link dialog; while it is 0 the dialog's Link button stays disabled.
    /// </summary>
    private int _assetId;
    /// <summary>
    /// When true, LinkAssetClick adds the refill-from-device query flag to the edit URL.
    /// </summary>
    private bool _assetRefill;
    /// <summary>
    /// Asset type ids offered by the asset selector, loaded on the first link dialog opening and
    /// kept afterwards.
    /// </summary>
    private int[]? _assetTypes;

    [Inject] public NavigationManager NavManager { get; set; } = null!;

    [Inject] public IJSRuntime Js { get; set; } = null!;

    [Inject] public AuthStateProvider AuthStateProvider { get; set; } = null!;

    [Inject] public IDevicesController DevicesController { get; set; } = null!;

    [Inject] public IOrganizationController OrgController { get; set; } = null!;

    [Inject] public IOrganizationSharedController OrganizationSharedController { get; set; } = null!;

    [Inject] public IAssetManagerAssetTypesController AssetManagerAssetTypesController { get; set; } = null!;

    [Inject]
    private CommonJS CommonJs { get; set; } = null!;

    /// <summary>
    /// Organization scope; the location, template, remote access and asset actions appear only when
    /// it is above 0, and calls that need an int receive 0 when it is null.
    /// </summary>
    [Parameter] public int? OrgItemId { get; set; }

    /// <summary>
    /// Device shown on its own outside the grid; its Id joins the selection, and the location and
    /// template handlers write the new values back into it.
    /// </summary>
    [Parameter] public DeviceInfoUi? DeviceInfo { get; set; }

    [Parameter] public EventCallback<DeviceInfoUi> DeviceInfoChanged { get; set; }
    /// <summary>
    /// Raised after a location or template change, and only if the parent bound a handler.
    /// </summary>
    [Parameter] public EventCallback DeviceInfoUpdated { get; set; }
    [Parameter] public bool UseHeaderStyle { get; set; }

    [Inject] protected IRdsCollectionController RdsController { get; set; } = null!;

    [Inject] private MenuSingleton Menu { get; set; } = null!;

    /// <summary>
    /// Explicit table reference; when set, it takes priority over the cascading Table.
    /// </summary>
    [Parameter]
    public SimpleTable<DeviceRow>? TableRef { get; set; }

    /// <summary>
    /// Devices selected from the parent grid.
    /// </summary>
    [Parameter]
    public IReadOnlyList<DeviceRow> SelectedRows { get; set; } = [];

    /// <summary>
    /// Table cascaded from an enclosing grid; used only when TableRef is not given.
    /// </summary>
    [CascadingParameter]
    public SimpleTable<DeviceRow>? Table { get; set; }

    /// <summary>
    /// Table whose selection is merged into the target ids and which is reloaded after delete,
    /// template and reload-flagged actions; null skips both.
    /// </summary>
    private SimpleTable<DeviceRow>? EffectiveTable => TableRef ?? Table;

    /// <summary>
    /// When cascaded, UpdateAgents runs through it so progress and success messages come from the
    /// background action tracker.
    /// </summary>
    [CascadingParameter]
    private BackgroundActions BackgroundActions { get; set; } = null!;

    /// <summary>
    /// Rebuilt on every template dialog opening from the organization's settings sources.
    /// </summary>
    private DropdownItem<int>[]? TemplateList { get; set; }

    /// <summary>
    /// Until GetActions returns, the menu has no items, so the first render can show an empty
    /// dropdown or a trigger without a list.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _useHeaderStyle = UseHeaderStyle;
        _deviceActionItems = await GetActions();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Only the header-style popup needs click-outside handling, so the dropdown layout and an
    /// already disposed component return at once.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (_isDisposed || !_useHeaderStyle)
        {
            return;
        }

        if (!_isClickOutsideInitialized)
        {
            _dotNetRef = DotNetObjectReference.Create(this);
            _clickOutsideHandler = await CommonJs.InitMenuClickOutside(_actionsDropdown, false, _dotNetRef);
            // The component may be disposed while the interop call above was pending; DisposeAsync
            // saw no handler then, so it is called again to release the one just created.
            if (_isDisposed)
            {
                await DisposeAsync();
                return;
            }

            _isClickOutsideInitialized = true;
        }

        await base.OnAfterRenderAsync(firstRender);
    }

    /// <summary>
    /// Opening renders the popup aligned left first so it exists in the page, then measures the
    /// space to its right. For example, 250 pixels aligns it right and 400 leaves it left. The
    /// callback re-renders when this task ends, so the new alignment shows without another
    /// StateHasChanged.
    /// </summary>
    private async Task ToggleDropdown()
    {
        _isOpen = !_isOpen;

        if (_isOpen)
        {
            _alignRight = false;
            StateHasChanged();

            try
            {
                var spaceRight = await CommonJs.GetSpaceRight(_actionsDropdown);
                _alignRight = spaceRight < 300;
            }
            catch (JSException)
            {
                _alignRight = false;
            }
        }
        else
        {
            _alignRight = false;
        }
    }

    /// <summary>
    /// Called from JavaScript through _dotNetRef when the user clicks outside the root element; it
    /// is ignored while the popup is closed or an action runs.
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
    /// The popup list never offers Select, but it is ignored here too. The popup closes and the
    /// busy state is rendered before ApplyClick runs, and the finally block clears the busy state
    /// and selection even when the action throws.
    /// </summary>
    private async Task SelectDropdownAction(DeviceActionTypes action)
    {
        if (action == DeviceActionTypes.Select)
        {
            return;
        }

        _isOpen = false;
        _isActionActive = true;
        StateHasChanged();

        try
        {
            _deviceActionSelected = action;
            await ApplyClick();
        }
        finally
        {
            _isActionActive = false;
            _deviceActionSelected = DeviceActionTypes.Select;
            StateHasChanged();
        }
    }

    /// <summary>
    /// The flag is set before any await so a concurrent OnAfterRenderAsync notices the disposal.
    /// The browser handler is asked to dispose itself before the JavaScript reference is released,
    /// and a lost circuit is tolerated because nothing is left to release.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        _isDisposed = true;

        if (_clickOutsideHandler is not null)
        {
            try
            {
                await _clickOutsideHandler.InvokeVoidAsync("dispose");
                await _clickOutsideHandler.DisposeAsync();
            }
            catch (JSDisconnectedException)
            {
                // With the connection gone the browser side no longer holds the handler.
            }

            _clickOutsideHandler = null;
        }

        _dotNetRef?.Dispose();
    }

    /// <summary>
    /// Builds the menu in display order. Select always comes first as the placeholder. Each later
    /// entry needs the user's permission for that action to include the Edit flag, and the
    /// organization-scoped entries also need OrgItemId above 0. The labels come from localizing
    /// each enum value.
    /// </summary>
    private async Task<DropdownItem<DeviceActionTypes>[]> GetActions()
    {
        var user = await AuthStateProvider.GetCurrentUser();
        List<KeyValuePair<DeviceActionTypes, string>> items =
        [
            new KeyValuePair<DeviceActionTypes, string>(DeviceActionTypes.Select,
                LocalizationHelper.Localize(DeviceActionTypes.Select))
        ];

        if (AuthHelper.GetPermission(user, PeerPerm.DevicesRepairSettings).HasFlag(RoleAccessTypeUi.Edit))
        {
            items.Add(new KeyValuePair<DeviceActionTypes, string>(DeviceActionTypes.RepairSettings,
                LocalizationHelper.Localize(DeviceActionTypes.RepairSettings)));
        }

        if (AuthHelper.GetPermission(user, PeerPerm.DevicesRebootMachines).HasFlag(RoleAccessTypeUi.Edit))
        {
            items.Add(new KeyValuePair<DeviceActionTypes, string>(DeviceActionTypes.RebootDevice,
                LocalizationHelper.Localize(DeviceActionTypes.RebootDevice)));
        }

        if (AuthHelper.GetPermission(user, PeerPerm.DevicesDeleteDevice).HasFlag(RoleAccessTypeUi.Edit))
        {
            items.Add(new KeyValuePair<DeviceActionTypes, string>(DeviceActionTypes.DeleteDevice,
                LocalizationHelper.Localize(DeviceActionTypes.DeleteDevice)));
        }

        if (AuthHelper.GetPermission(user, PeerPerm.DevicesInstallWinUpdates).HasFlag(RoleAccessTypeUi.Edit))
        {
            items.Add(new KeyValuePair<DeviceActionTypes, string>(DeviceActionTypes.InstallUpdates,
                LocalizationHelper.Localize(DeviceActionTypes.InstallUpdates)));
        }

        if (AuthHelper.GetPermission(user, PeerPerm.DevicesUpdateAgent).HasFlag(RoleAccessTypeUi.Edit))
        {
            items.Add(new KeyValuePair<DeviceActionTypes, string>(DeviceActionTypes.UpdateAgent,
                LocalizationHelper.Localize(DeviceActionTypes.UpdateAgent)));
        }

        if (AuthHelper.GetPermission(user, PeerPerm.DevicesUnmap).HasFlag(RoleAccessTypeUi.Edit))
        {
            items.Add(new KeyValuePair<DeviceActionTypes, string>(DeviceActionTypes.UnmapDrives,
                LocalizationHelper.Localize(DeviceActionTypes.UnmapDrives)));
        }

        if (AuthHelper.GetPermission(user, PeerPerm.DevicesRemap).HasFlag(RoleAccessTypeUi.Edit))
        {
            items.Add(new KeyValuePair<DeviceActionTypes, string>(DeviceActionTypes.RemapDrives,
                LocalizationHelper.Localize(DeviceActionTypes.RemapDrives)));
        }

        if (AuthHelper.GetPermission(user, PeerPerm.DevicesReinstallScreenconnect).HasFlag(RoleAccessTypeUi.Edit))
        {
            items.Add(new KeyValuePair<DeviceActionTypes, string>(DeviceActionTypes.ReinstallScreenConnect,
                LocalizationHelper.Localize(DeviceActionTypes.ReinstallScreenConnect)));
        }

        if (AuthHelper.GetPermission(user, PeerPerm.DevicesSendLogs).HasFlag(RoleAccessTypeUi.Edit))
        {
            items.Add(new KeyValuePair<DeviceActionTypes, string>(DeviceActionTypes.SendLogs,
                LocalizationHelper.Localize(DeviceActionTypes.SendLogs)));
        }

        if (AuthHelper.GetPermission(user, PeerPerm.DevicesResetAipSettings).HasFlag(RoleAccessTypeUi.Edit))
        {
            items.Add(new KeyValuePair<DeviceActionTypes, string>(DeviceActionTypes.ResetAIPSettings,
                LocalizationHelper.Localize(DeviceActionTypes.ResetAIPSettings)));
        }

        // Template and location are added together and need an organization; either the
        // CustomerSupport role or the List flag on the exchange server device settings permission
        // is enough, and the Edit flag is not needed here.
        if (OrgItemId is > 0 && (user?.Role == UserRoleUi.CustomerSupport ||
                                 AuthHelper.GetPermission(user, PeerPerm.SpaceExchangeServerDevicesSettings)
                                     .HasFlag(RoleAccessTypeUi.List)))
        {
            items.Add(new KeyValuePair<DeviceActionTypes, string>(DeviceActionTypes.ApplyLocalTemplate,
                LocalizationHelper.Localize(DeviceActionTypes.ApplyLocalTemplate)));
            items.Add(new KeyValuePair<DeviceActionTypes, string>(DeviceActionTypes.OrganizationLocation,
                LocalizationHelper.Localize(DeviceActionTypes.OrganizationLocation)));
        }

        if (OrgItemId is > 0 &&
            AuthHelper.GetPermission(user, PeerPerm.DevicesAddRemoteAccessUsers).HasFlag(RoleAccessTypeUi.Edit))
        {
            items.Add(new KeyValuePair<DeviceActionTypes, string>(DeviceActionTypes.AddRemoteAccessUsers,
                LocalizationHelper.Localize(DeviceActionTypes.AddRemoteAccessUsers)));
        }

        if (OrgItemId is > 0 &&
            AuthHelper.GetPermission(user, PeerPerm.DevicesRemoveRemoteAccessUsers).HasFlag(RoleAccessTypeUi.Edit))
        {
            items.Add(new KeyValuePair<DeviceActionTypes, string>(DeviceActionTypes.RemoveRemoteAccessUsers,
                LocalizationHelper.Localize(DeviceActionTypes.RemoveRemoteAccessUsers)));
        }

        if (AuthHelper.GetPermission(user, PeerPerm.DevicesRunWindowsDiskCleanup)
            .HasFlag(RoleAccessTypeUi.Edit))
        {
            items.Add(new KeyValuePair<DeviceActionTypes, string>(DeviceActionTypes.RunWindowsDiskCleaup,
                LocalizationHelper.Localize(DeviceActionTypes.RunWindowsDiskCleaup)));
        }

        if (AuthHelper.GetPermission(user, PeerPerm.RunWingetUpdates).HasFlag(RoleAccessTypeUi.Edit))
        {
            items.Add(new KeyValuePair<DeviceActionTypes, string>(DeviceActionTypes.RunWingetUpdates,
                LocalizationHelper.Localize(DeviceActionTypes.RunWingetUpdates)));
        }

        if (OrgItemId is > 0 &&
            AuthHelper.GetPermission(user, PeerPerm.DevicesCreateAsset).HasFlag(RoleAccessTypeUi.Edit))
        {
            items.Add(new KeyValuePair<DeviceActionTypes, string>(DeviceActionTypes.CreateAsset,
                LocalizationHelper.Localize(DeviceActionTypes.CreateAsset)));
        }

        if (OrgItemId is > 0 &&
            AuthHelper.GetPermission(user, PeerPerm.DevicesLinkAsset).HasFlag(RoleAccessTypeUi.Edit))
        {
            items.Add(new KeyValuePair<DeviceActionTypes, string>(DeviceActionTypes.LinkAsset,
                LocalizationHelper.Localize(DeviceActionTypes.LinkAsset)));
        }

        // The server check runs only when OrgItemId is above 0, because && stops early, but it
        // runs before the permission test, so each initialization with an organization makes this
        // call.
        if (OrgItemId is > 0 && await DevicesController.IsOrgAzureAdMigrationEnabled(OrgItemId.Value) &&
            AuthHelper.GetPermission(user, PeerPerm.DevicesEnableAzureAdMigration).HasFlag(RoleAccessTypeUi.Edit))
        {
            items.Add(new KeyValuePair<DeviceActionTypes, string>(DeviceActionTypes.EnableAzureAdMigration,
                LocalizationHelper.Localize(DeviceActionTypes.EnableAzureAdMigration)));
        }

        // Disabling migration uses the same permission as enabling it, but needs neither an
        // organization nor the server-side migration check.
        if (AuthHelper.GetPermission(user, PeerPerm.DevicesEnableAzureAdMigration).HasFlag(RoleAccessTypeUi.Edit))
        {
            items.Add(new KeyValuePair<DeviceActionTypes, string>(DeviceActionTypes.DisableAzureAdMigration,
                LocalizationHelper.Localize(DeviceActionTypes.DisableAzureAdMigration)));
        }

        if (AuthHelper.GetPermission(user, PeerPerm.DevicesRemediateWindowsUpdate).HasFlag(RoleAccessTypeUi.Edit))
        {
            items.Add(new KeyValuePair<DeviceActionTypes, string>(DeviceActionTypes.RemediateWindowsUpdate,
                LocalizationHelper.Localize(DeviceActionTypes.RemediateWindowsUpdate)));
        }

        // Turns the key and label pairs into dropdown items, keeping the order in which they were
        // added.
        return items.ToDropDownItems();
    }

    /// <summary>
    /// Dispatches the chosen action. Direct actions call ExecuteAction, which handles an empty
    /// selection. Dialog actions open a modal whose OK button does the work later, and asset
    /// actions navigate away.
    /// </summary>
    private async Task ApplyClick()
    {
        switch (_deviceActionSelected)
        {
            case DeviceActionTypes.CreateAsset:
                await CreateAssets();
                break;
            case DeviceActionTypes.LinkAsset:
                await OpenLinkAssetDialog();
                break;
            case DeviceActionTypes.RebootDevice:
                // The confirmation shows the number of target devices. With no selection the
                // prompt is skipped and ExecuteAction then shows the device-not-selected warning.
                var selectedIds = GetSelectedDeviceIds();
                if (selectedIds.Count <= 0 ||
                    await JsHelper.Confirm(Js,
                        LocalizationHelper.LocalizeFormat<DeviceActions>(this, "Confirm_RebootDevice", selectedIds.Count)))
                {
                    await ExecuteAction(x => DevicesController.RebootDevice(x));
                }

                break;
            case DeviceActionTypes.RepairSettings:
                await ExecuteAction(x => DevicesController.RepairSettings(x));
                break;
            case DeviceActionTypes.UpdateAgent:
                await UpdateAgents();
                break;
            // The table is reloaded after deletion even if some calls failed, because
            // ExecuteAction handles errors itself and always returns.
            case DeviceActionTypes.DeleteDevice:
                if (await JsHelper.Confirm(Js, LocalizationHelper.Localize<DeviceActions>(this, "Confirm_DeleteDevice")))
                {
                    await ExecuteAction(x => DevicesController.SendDeleteDeviceCommand(x));
                    if (EffectiveTable is not null)
                    {
                        await EffectiveTable.Reload(true);
                    }
                }

                break;
            case DeviceActionTypes.InstallUpdates:
                await ExecuteAction(x => DevicesController.InstallUpdates(x));
                break;
            case DeviceActionTypes.RemapDrives:
                await ExecuteAction(x => DevicesController.RemapDrives(x));
                break;
            case DeviceActionTypes.UnmapDrives:
                await ExecuteAction(x => DevicesController.UnmapDrives(x));
                break;
            case DeviceActionTypes.ReinstallScreenConnect:
                await ExecuteAction(x => DevicesController.ReinstallScreenConnectClient(x));
                break;
            case DeviceActionTypes.SendLogs:
                await OpenSendLogsDialog();
                break;
            case DeviceActionTypes.OrganizationLocation:
                await OpenLocationDialog();
                break;
            case DeviceActionTypes.ResetAIPSettings:
                await ExecuteAction(x => DevicesController.ResetAipSettings(x));
                break;
            case DeviceActionTypes.ApplyLocalTemplate:
                await OpenTemplateDialog();
                break;
            case DeviceActionTypes.AddRemoteAccessUsers:
                await OpenAddRemoteAccesDialog();
                break;
            case DeviceActionTypes.RemoveRemoteAccessUsers:
                await OpenRemoveRemoteAccesDialog();
                break;
            case DeviceActionTypes.RunWindowsDiskCleaup:
                await ExecuteAction(x => DevicesController.RunWindowsDiskCleanup(x));
                break;
            case DeviceActionTypes.RunWingetUpdates:
                await ExecuteAction(x => DevicesController.RunWingetUpdates(x));
                break;
            // Uses the overload whose calls return a success flag, so partial failures are
            // counted, and asks it to reload the table afterwards.
            case DeviceActionTypes.EnableAzureAdMigration:
                if (await JsHelper.Confirm(Js, LocalizationHelper.Localize<DeviceActions>(this, "Confirm_EnableAzureAdMigration")))
                {
                    await ExecuteAction(x => DevicesController.EnableAzureAdMigration(x), reload: true);
                }

                break;
            case DeviceActionTypes.DisableAzureAdMigration:
                await ExecuteAction(x => DevicesController.DisableAzureAdMigration(x), reload: true);
                break;
            case DeviceActionTypes.RemediateWindowsUpdate:
                await ExecuteAction(x => DevicesController.RemediateWindowsUpdate(x));
                break;

        }

        // Keeps the dropdown layout from showing the last action as still selected after it ran.
        _deviceActionSelected = DeviceActionTypes.Select;
    }

    /// <summary>
    /// Merges ids from the SelectedRows parameter, the table's own selection and DeviceInfo into a
    /// HashSet, so a device named by more than one source is acted on once. For example, rows
    /// {3,5}, table {5,7} and DeviceInfo 3 give three ids. With no source the list is empty.
    /// </summary>
    private List<int> GetSelectedDeviceIds()
    {
        HashSet<int> ids = [];

        foreach (var row in SelectedRows)
        {
            ids.Add(row.Id);
        }

        if (EffectiveTable is not null)
        {
            foreach (var row in EffectiveTable.Selected)
            {
                ids.Add(row.Id);
            }
        }

        if (DeviceInfo is not null)
        {
            ids.Add(DeviceInfo.Id);
        }

        return ids.ToList();
    }

    /// <summary>
    /// Returns the only target id, or null after a warning toast. A different message is shown for
    /// no selection and for more than one device.
    /// </summary>
    private async Task<int?> GetSingleSelectedDeviceId()
    {
        var ids = GetSelectedDeviceIds();

        if (ids.Count == 0)
        {
            await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<DeviceActions>(this, "DeviceNotSelected"));
            return null;
        }

        if (ids.Count > 1)
        {
            await JsHelper.ToastWarning(Js,
                LocalizationHelper.Localize<DeviceActions>(this, "SelectSingleDeviceForAsset"));
            return null;
        }

        return ids[0];
    }

    /// <summary>
    /// Server validation runs under a spinner; if it throws, the catch below shows the error and no
    /// navigation happens.
    /// </summary>
    private async Task CreateAssets()
    {
        try
        {
            var deviceId = await GetSingleSelectedDeviceId();

            if (deviceId is null)
            {
                return;
            }

            await using (await JsHelper.ShowSpinner(Js))
            {
                await DevicesController.ValidateAssetCreationByDevice(deviceId.Value);
            }

            // The device id goes into the add-asset URL as an invariant-culture query value.
            var url = UrlInfo.BuildUrl(Control.DocumentationAssetManager_AssetAdd, await GetUserId(),
                null, null, new QueryParams
                {
                    {QueryParam.DocumentationAssets_DeviceId, deviceId.Value.ToString(CultureInfo.InvariantCulture)}
                });

            // The current base-relative page is escaped and appended as returnUrl with &, because
            // BuildUrl's result already carries the device id query.
            var returnUrl = NavManager.ToBaseRelativePath(NavManager.Uri);
            NavManager.NavigateTo($"{url}&returnUrl={Uri.EscapeDataString(returnUrl)}");
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Sends the chosen location for every target device, with 0 turned into null: 12 sends 12,
    /// while 0 clears the location. The same value is written into DeviceInfo so the parent sees it
    /// without reloading.
    /// </summary>
    private async Task SetOrganizationLocation()
    {
        if (_locationDialogSelectedLocation < 0)
        {
            return;
        }

        await ExecuteAction(x => DevicesController.UpdateDeviceOrgLocationById(x,
            _locationDialogSelectedLocation == 0 ? null : _locationDialogSelectedLocation, true));

        if (DeviceInfo != null)
        {
            DeviceInfo.OrganizationLocationId =
                _locationDialogSelectedLocation == 0 ? null : _locationDialogSelectedLocation;
        }

        if (DeviceInfoUpdated.HasDelegate)
        {
            await DeviceInfoUpdated.InvokeAsync();
        }
    }

    /// <summary>
    /// Applies the chosen settings template to every target device, stores its id in DeviceInfo,
    /// tells the parent, and reloads the table so the grid shows the new setting.
    /// </summary>
    private async Task SetTemplate()
    {
        if (_templateDialogSelectedTemplate < 0)
        {
            return;
        }

        await ExecuteAction(x => DevicesController.SetDeviceWinAgentSettings(x,
            _templateDialogSelectedTemplate == -1 ? null : _templateDialogSelectedTemplate));

        if (DeviceInfo != null)
        {
            DeviceInfo.SettingId = _templateDialogSelectedTemplate;
        }

        if (DeviceInfoUpdated.HasDelegate)
        {
            await DeviceInfoUpdated.InvokeAsync();
        }

        if (EffectiveTable is not null)
        {
            await EffectiveTable.Reload(false);
        }
    }

    /// <summary>
    /// Full is checked again at send time against the permission-derived list. The AgentLogs
    /// profile sends no diagnosis flag, complaint or ticket. For example, Standard with complaint "
    /// slow boot " and ticket 0 sends "slow boot" and a null ticket.
    /// </summary>
    private async Task SendLogs()
    {
        var profile = _sendLogsDialogProfile ?? DiagnosticCollectionProfileUi.Standard;
        if (profile == DiagnosticCollectionProfileUi.Full && !CanSendLogsFull())
        {
            await JsHelper.ToastError(Js,
                LocalizationHelper.Localize<DeviceActions>(this, "SendLogsFullNotAllowed"));
            return;
        }

        var diagnose = _sendLogsDialogGenerateDiagnosis && profile != DiagnosticCollectionProfileUi.AgentLogs;
        var complaint = profile != DiagnosticCollectionProfileUi.AgentLogs &&
                        !string.IsNullOrWhiteSpace(_sendLogsDialogComplaint)
            ? _sendLogsDialogComplaint.Trim()
            : null;
        var ticketId = profile != DiagnosticCollectionProfileUi.AgentLogs && _sendLogsDialogTicketId is > 0
            ? _sendLogsDialogTicketId
            : null;

        await ExecuteAction(x => DevicesController.SendLogs(_sendLogsDialogEmail, x, profile, diagnose,
            complaint, ticketId));
    }

    /// <summary>
    /// Handler bound to the diagnosis checkbox's CheckedChanged.
    /// </summary>
    private void OnGenerateDiagnosisChanged(bool value)
    {
        _sendLogsDialogGenerateDiagnosis = value;
    }

    /// <summary>
    /// False only for the AgentLogs profile; it decides whether the diagnosis, reported problem and
    /// ticket fields render at all.
    /// </summary>
    private bool CanGenerateDiagnosis =>
        (_sendLogsDialogProfile ?? DiagnosticCollectionProfileUi.Standard) != DiagnosticCollectionProfileUi.AgentLogs;

    /// <summary>
    /// Help text under the diagnosis checkbox, picked by whether the current profile allows a
    /// diagnosis.
    /// </summary>
    private string GenerateDiagnosisHelp => CanGenerateDiagnosis
        ? LocalizationHelper.Localize<DeviceActions>(this, "GenerateDiagnosisHelp")
        : LocalizationHelper.Localize<DeviceActions>(this, "GenerateDiagnosisNotAvailable");

    /// <summary>
    /// Full is allowed unless OpenSendLogsDialog recorded it as disabled for the current user.
    /// </summary>
    private bool CanSendLogsFull() => _sendLogsDisabledProfiles is null ||
                                      !_sendLogsDisabledProfiles.Contains(DiagnosticCollectionProfileUi.Full);

    /// <summary>
    /// Help text for the current profile; for Full it shows the not-allowed message instead when
    /// the user lacks the Full permission.
    /// </summary>
    private string ProfileDescription => (_sendLogsDialogProfile ?? DiagnosticCollectionProfileUi.Standard) switch
    {
        DiagnosticCollectionProfileUi.AgentLogs => LocalizationHelper.Localize<DeviceActions>(this,
            "ProfileHelpAgentLogs"),
        DiagnosticCollectionProfileUi.Full => CanSendLogsFull()
            ? LocalizationHelper.Localize<DeviceActions>(this, "ProfileHelpFull")
            : LocalizationHelper.Localize<DeviceActions>(this, "SendLogsFullNotAllowed"),
        _ => LocalizationHelper.Localize<DeviceActions>(this, "ProfileHelpStandard")
    };

    /// <summary>
    /// The spinner stays up for the whole update. With a BackgroundActions host the work runs
    /// through it with localized start and success messages; otherwise this method shows the
    /// success toast itself. Per-device errors are handled inside UpdateSelectedAgents, so only
    /// other failures reach the catch.
    /// </summary>
    private async Task UpdateAgents()
    {
        try
        {
            await using var spinner = await JsHelper.ShowSpinner(Js);

            if (BackgroundActions is not null)
            {
                await BackgroundActions.RunActionAsync(async () =>
                {
                    await UpdateSelectedAgents();
                }, LocalizationHelper.Localize<DeviceActions>(this, "Init.Update"),
                    LocalizationHelper.Localize<DeviceActions>(this, "Success.Update"),
                    "");
                return;
            }

            await UpdateSelectedAgents();
            await JsHelper.ToastSuccess(Js);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Devices are updated one after another. A failure only raises a toast for that device, and
    /// the loop goes on with the rest.
    /// </summary>
    private async Task UpdateSelectedAgents()
    {
        foreach (var id in GetSelectedDeviceIds())
        {
            try
            {
                await DevicesController.UpdateAgent(id);
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e);
            }
        }
    }

    /// <summary>
    /// Runs the call for all target ids at once and counts true results. For example, 5 devices
    /// with 3 successes show the partial warning with 3 and 5, while 0 successes show the general
    /// error. A thrown exception skips the counting and goes to the catch, and no reload happens
    /// then.
    /// </summary>
    private async Task ExecuteAction(Func<int, Task<bool>> func, bool reload)
    {
        try
        {
            await using var spinner = await JsHelper.ShowSpinner(Js);
            var ids = GetSelectedDeviceIds();

            if (ids.Count == 0)
            {
                await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<DeviceActions>(this, "DeviceNotSelected"));
                return;
            }

            // Task.WhenAll keeps the results in the same order as ids, though only the count of
            // true values is used.
            var results = await Task.WhenAll(ids.Select(func));
            var successCount = results.Where(x => x).ToList().Count;

            if (successCount == ids.Count)
            {
                await JsHelper.ToastSuccess(Js);
            }
            else if (successCount == 0)
            {
                await JsHelper.ToastError(Js, LocalizationHelper.Localize<DeviceActions>(this, "ExecuteActionError"));
            }
            else
            {
                await JsHelper.ToastError(Js,
                    LocalizationHelper.LocalizeFormat<DeviceActions>(this, "ExecuteActionWarning", successCount,
                        ids.Count));
            }

            if (reload && EffectiveTable is not null)
            {
                await EffectiveTable.Reload(false);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Overload for calls without a result. Every id is called at once, the success toast appears
    /// only after all of them finish, and the first exception that surfaces is shown instead.
    /// </summary>
    private async Task ExecuteAction(Func<int, Task> func)
    {
        try
        {
            await using var spinner = await JsHelper.ShowSpinner(Js);
            var ids = GetSelectedDeviceIds();

            if (ids.Count == 0)
            {
                await JsHelper.ToastWarning(Js, LocalizationHelper.Localize<DeviceActions>(this, "DeviceNotSelected"));
                return;
            }

            await Task.WhenAll(ids.Select(func));
            await JsHelper.ToastSuccess(Js);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Templates of the Device type are left out of the list. The preselected value is the device's
    /// current SettingId, else the first template's id, or -1 when the list is empty.
    /// </summary>
    private async Task OpenTemplateDialog()
    {
        var templateList = await DevicesController.GetWinAgentSettingsDataSource(OrgItemId.GetValueOrDefault());
        TemplateList = templateList.Where(o => o.Type != WinAgentSettingsTypeUi.Device)
            .Select(x => new KeyValuePair<int, string>(x.Id, x.Name ?? string.Empty)).ToDropDownItems();

        if (TemplateList is not null)
        {
            _templateDialogSelectedTemplate = DeviceInfo?.SettingId ?? TemplateList.Select(t => t.Key).DefaultIfEmpty(-1).First();
        }

        await _templateDialog.OpenDialog();
    }

    /// <summary>
    /// The device's current location, or 0 for none, is preselected; this overrides the first-item
    /// default that LoadLocationItems sets on its first load.
    /// </summary>
    private async Task OpenLocationDialog()
    {
        await LoadLocationItems();
        _locationDialogSelectedLocation = DeviceInfo?.OrganizationLocationId ?? 0;
        await _locationDialog.OpenDialog();
    }

    /// <summary>
    /// Each opening resets the email to the user's own address, recomputes which profiles are
    /// disabled, moves a no-longer-allowed Full choice back to Standard, and clears the other
    /// fields. The recommendation is requested after the dialog opens and shows when it returns.
    /// </summary>
    private async Task OpenSendLogsDialog()
    {
        var user = await AuthStateProvider.GetCurrentUser();
        _sendLogsDialogEmail = user.Email ?? "";
        _sendLogsDisabledProfiles = AuthHelper.GetPermission(user, PeerPerm.DevicesSendLogsFull)
            .HasFlag(RoleAccessTypeUi.Edit)
            ? null
            : [DiagnosticCollectionProfileUi.Full];
        if (_sendLogsDialogProfile == DiagnosticCollectionProfileUi.Full && !CanSendLogsFull())
        {
            _sendLogsDialogProfile = DiagnosticCollectionProfileUi.Standard;
        }

        _sendLogsDialogGenerateDiagnosis = false;
        _sendLogsDialogComplaint = "";
        _sendLogsDialogTicketId = null;
        _sendLogsRecommendation = null;
        _sendLogsProfileChosen = false;
        await _sendLogsDialog.OpenDialog();
        await RecommendSendLogsProfile();
    }

    private void OnSendLogsProfileChanged(DiagnosticCollectionProfileUi? profile)
    {
        _sendLogsDialogProfile = profile;
        // The operator picked a profile: stop auto-suggesting over their choice.
        _sendLogsProfileChosen = true;
    }

    /// <summary>
    /// A recommendation is fetched only when exactly one device is targeted, using the current
    /// complaint text. It replaces the profile unless the operator already picked one, and it never
    /// selects Full for a user who may not send it. Any failure clears the recommendation. The
    /// StateHasChanged call is needed because this also runs from dialog opening, not only from an
    /// event callback.
    /// </summary>
    private async Task RecommendSendLogsProfile()
    {
        var ids = GetSelectedDeviceIds();
        if (ids.Count != 1)
        {
            _sendLogsRecommendation = null;
            return;
        }

        try
        {
            var recommendation = await DevicesController.GetRecommendedDiagnosticProfile(ids[0],
                _sendLogsDialogComplaint ?? string.Empty);
            _sendLogsRecommendation = recommendation;

            if (recommendation is not null && !_sendLogsProfileChosen)
            {
                if (recommendation.Profile != DiagnosticCollectionProfileUi.Full || CanSendLogsFull())
                {
                    _sendLogsDialogProfile = recommendation.Profile;
                }
            }
        }
        catch (Exception)
        {
            _sendLogsRecommendation = null;
        }

        StateHasChanged();
    }

    /// <summary>
    /// Takes the user id from the menu defaults, falling back to the organization's owner id when
    /// that is null, and also stores it in _userId for the asset selector.
    /// </summary>
    private async Task<int> GetUserId()
    {
        var userId = (await Menu.Defaults.Value).UserId;

        if (userId is null)
        {
            var org = await OrgController.GetOrganizationInfo(OrgItemId.GetValueOrDefault());
            userId = org.UserId;
        }

        return _userId = userId.Value;
    }

    /// <summary>
    /// Requires exactly one device. The user id is loaded before the dialog opens because the asset
    /// selector renders only once it is set.
    /// </summary>
    private async Task OpenLinkAssetDialog()
    {
        var deviceId = await GetSingleSelectedDeviceId();

        if (deviceId is null)
        {
            return;
        }

        await GetUserId();

        if (_assetTypes == null)
        {
            var assetType = await AssetManagerAssetTypesController
                .GetAssetManagerDeviceMapping(DeviceTypeUi.Windows);
            var apkAssetType = await AssetManagerAssetTypesController
                .GetAssetManagerDeviceMapping(DeviceTypeUi.AndroidPhone);

            // Mappings that are missing or not positive are dropped, since a lifted comparison
            // with null is false. For example, Windows 4 and Android null give [4].
            _assetTypes = new[] {assetType?.AssetTypeId, apkAssetType?.AssetTypeId}
                .Where(x => x > 0).Select(x => x!.Value).ToArray();
        }

        await _linkAssetDialog.OpenDialog();
    }

    /// <summary>
    /// Loads once per component and only with an organization; each entry is labeled with the
    /// display name followed by the user principal name in parentheses.
    /// </summary>
    private async Task LoadRemoteOrgUsers()
    {
        if (_organizationUsers is null && OrgItemId is not null)
        {
            var users = await RdsController.GetOrganizationUsersSimple(OrgItemId.Value);
            _organizationUsers = users.Select(x =>
                new DropdownSelectorItem<int>(x.AccountId,
                    $"{x.DisplayName} ({x.UserPrincipalName})")).ToArray();
        }
    }

    /// <summary>
    /// Assigned by the component reference captures in BuildRenderTree, so the Open* methods work
    /// only after the first render.
    /// </summary>
    private ModalDialog _locationDialog = null!;
    private ModalDialog _templateDialog = null!;
    private ModalDialog _sendLogsDialog = null!;
    private ModalDialog _addRemoteAccessDialog = null!;

    private ModalDialog _removeRemoteAccessDialog = null!;

    private ModalDialog _linkAssetDialog = null!;

    /// <summary>
    /// Loads the organization's locations once. An empty or null answer leaves the array empty, so
    /// the next opening queries again. The first location becomes the preselected value.
    /// </summary>
    private async Task LoadLocationItems()
    {
        if (_locationItems.Length > 0 || OrgItemId == null)
        {
            return;
        }

        var locations = await OrganizationSharedController.GetOrganizationLocationsFromDb(OrgItemId.Value);
        _locationItems = locations?.Select(x => new DropdownSelectorItem<int>(x.Id, x.LocationName ?? string.Empty))
                             .ToArray()
                         ?? [];
        _locationDialogSelectedLocation = _locationItems.FirstOrDefault()?.Key ?? 0;
    }

    /// <summary>
    /// Copies the multi-select's values so the field holds its own array, which the add request
    /// then reads.
    /// </summary>
    private Task OnRemoteAccessIdsToAddChanged(IReadOnlyList<int> selectedValues)
    {
        _remoteAccessIdsToAdd = selectedValues.ToArray();
        return Task.CompletedTask;
    }

    private Task OnRemoteAccessIdsToRemoveChanged(IReadOnlyList<int> selectedValues)
    {
        _remoteAccessIdsToRemove = selectedValues.ToArray();
        return Task.CompletedTask;
    }

    /// <summary>
    /// Clears earlier choices so the dialog opens with nothing selected, then makes sure the user
    /// list is loaded.
    /// </summary>
    private async Task OpenAddRemoteAccesDialog()
    {
        _remoteAccessIdsToAdd = [];
        await LoadRemoteOrgUsers();
        await _addRemoteAccessDialog.OpenDialog();
    }

    private async Task OpenRemoveRemoteAccesDialog()
    {
        _remoteAccessIdsToRemove = [];
        await LoadRemoteOrgUsers();
        await _removeRemoteAccessDialog.OpenDialog();
    }

    /// <summary>
    /// Sends the same user ids once per target device, each call wrapping that single device id in
    /// a one-element array.
    /// </summary>
    private async Task AddRemoteAccessUsers()
    {
        await ExecuteAction(x => DevicesController.AddDeviceRemoteAccessUsers([x], _remoteAccessIdsToAdd));
        _remoteAccessIdsToAdd = [];
    }

    private async Task RemoveRemoteAccessUsers()
    {
        await ExecuteAction(x => DevicesController.RemoveDeviceRemoteAccessUsers([x], _remoteAccessIdsToRemove));
        _remoteAccessIdsToRemove = [];
    }

    /// <summary>
    /// Validates the asset and device pair under a spinner, then navigates to the asset's edit page
    /// with both ids, plus the refill flag when it was ticked. A validation error is shown as a
    /// toast and stops navigation.
    /// </summary>
    private async Task LinkAssetClick()
    {
        try
        {
            var deviceId = await GetSingleSelectedDeviceId();

            if (deviceId is null)
            {
                return;
            }

            await using (await JsHelper.ShowSpinner(Js))
            {
                await DevicesController.ValidateAssetLink(deviceId.Value, _assetId);
            }

            var extra = new QueryParams
            {
                {QueryParam.Id, _assetId.ToString(CultureInfo.InvariantCulture)},
                {QueryParam.DocumentationAssets_DeviceId, deviceId.Value.ToString(CultureInfo.InvariantCulture)}
            };

            if (_assetRefill)
            {
                extra.Add(QueryParam.DocumentationAssets_RefillFromDevice, "true");
            }

            var url = UrlInfo.BuildUrl(Control.DocumentationAssetManager_AssetEditGeneral, await GetUserId(),
                null, null, extra);

            var returnUrl = NavManager.ToBaseRelativePath(NavManager.Uri);
            NavManager.NavigateTo($"{url}&returnUrl={Uri.EscapeDataString(returnUrl)}");
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    /// <summary>
    /// Sequence numbers are fixed constants that must stay unique and unchanged for Blazor's
    /// diffing. The two menu layouts use separate ranges, 0 to 19 and 20 to 30, and the dialogs
    /// after them render in both layouts so their references are always captured.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_useHeaderStyle)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "device-actions-root");
            builder.AddElementReferenceCapture(2, element => _actionsDropdown = element);

            builder.OpenElement(3, "button");
            builder.AddAttribute(4, "type", "button");
            builder.AddAttribute(5, "class", "device-actions-trigger");
            builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleDropdown));
            builder.AddAttribute(7, "disabled", _isActionActive);
            if (_isActionActive)
            {
                builder.OpenComponent<Spinner>(8);
                builder.CloseComponent();
            }
            else
            {
                builder.AddContent(9, LocalizationHelper.Localize<DeviceActions>(this, "Actions"));
                builder.OpenElement(10, "i");
                builder.AddAttribute(11, "class", "brilalin-arrow-down " + (_isOpen ? "rotate-180" : ""));
                builder.CloseElement();
            }

            builder.CloseElement();

            if (_isOpen && _deviceActionItems != null)
            {
                builder.OpenElement(12, "div");
                builder.AddAttribute(13, "class", "device-actions-popup " + (_alignRight ? "align-right" : ""));
                builder.OpenElement(14, "div");
                builder.AddAttribute(15, "class", "device-actions-list");

                // The placeholder is skipped, and the key is copied into a loop-local variable so
                // each option's click handler receives its own action.
                foreach (var item in _deviceActionItems.Where(i => i.Key != DeviceActionTypes.Select))
                {
                    var action = item.Key;
                    builder.OpenElement(16, "div");
                    builder.AddAttribute(17, "class", "device-actions-option");
                    builder.AddAttribute(18, "onclick",
                        EventCallback.Factory.Create<MouseEventArgs>(this, () => SelectDropdownAction(action)));
                    builder.AddContent(19, item.Label);
                    builder.CloseElement();
                }

                builder.CloseElement();
                builder.CloseElement();
            }

            builder.CloseElement();
        }
        else
        {
            // In the dropdown layout, picking an entry only stores it; nothing runs until the
            // Apply button calls ApplyClick.
            builder.OpenComponent<Dropdown<DeviceActionTypes>>(20);
            builder.AddComponentParameter(21, "Class", "mr-1");
            builder.AddComponentParameter(22, "Items", _deviceActionItems);
            builder.AddComponentParameter(23, "SelectedKey", _deviceActionSelected);
            builder.AddComponentParameter(24, "SelectedKeyChanged",
                EventCallback.Factory.Create<DeviceActionTypes>(this, value => _deviceActionSelected = value));
            builder.CloseComponent();

            builder.OpenComponent<Button>(25);
            builder.AddComponentParameter(26, "Style", ButtonStyle.Primary);
            builder.AddComponentParameter(27, "OnClick", EventCallback.Factory.Create(this, ApplyClick));
            builder.AddComponentParameter(28, "Class", "mr-1");
            builder.AddComponentParameter(29, "ChildContent",
                (RenderFragment)(content => content.AddContent(30, "Apply")));
            builder.CloseComponent();
        }

        builder.OpenComponent<ModalDialog>(31);
        builder.AddComponentParameter(32, "Title", LocalizationHelper.Localize<DeviceActions>(this, "Location"));
        builder.AddComponentParameter(33, "Width", "800px");
        builder.AddComponentParameter(34, "OnOkButtonClick", EventCallback.Factory.Create(this, SetOrganizationLocation));
        builder.AddComponentParameter(35, "ChildContent", (RenderFragment)(dialogContent =>
        {
            dialogContent.OpenComponent<EditorWithLabel>(36);
            dialogContent.AddComponentParameter(37, "Label",
                LocalizationHelper.Localize<DeviceActions>(this, "DeviceLocation"));
            dialogContent.AddComponentParameter(38, "ChildContent", (RenderFragment)(fieldContent =>
            {
                fieldContent.OpenComponent<DropdownSelector<int>>(39);
                fieldContent.AddComponentParameter(40, "Items", _locationItems);
                fieldContent.AddComponentParameter(41, "ShowSearch", true);
                fieldContent.AddComponentParameter(42, "AllowClear", true);
                fieldContent.AddComponentParameter(43, "Class", "styled-as-input");
                // The selector is bound to the field that SetOrganizationLocation reads when OK is
                // pressed.
                fieldContent.AddComponentParameter(44, "SelectedValue", _locationDialogSelectedLocation);
                fieldContent.AddComponentParameter(45, "SelectedValueChanged",
                    EventCallback.Factory.Create<int>(this, value => _locationDialogSelectedLocation = value));
                fieldContent.CloseComponent();
            }));
            dialogContent.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(46, dialog => _locationDialog = (ModalDialog)dialog);
        builder.CloseComponent();

        builder.OpenComponent<ModalDialog>(47);
        builder.AddComponentParameter(48, "Title", LocalizationHelper.Localize<DeviceActions>(this, "TemplateType"));
        builder.AddComponentParameter(49, "Width", "800px");
        builder.AddComponentParameter(50, "OnOkButtonClick", EventCallback.Factory.Create(this, SetTemplate));
        builder.AddComponentParameter(51, "ChildContent", (RenderFragment)(dialogContent =>
        {
            dialogContent.OpenComponent<EditorWithLabel>(52);
            dialogContent.AddComponentParameter(53, "Label",
                LocalizationHelper.Localize<DeviceActions>(this, "DeviceTemplate"));
            dialogContent.AddComponentParameter(54, "ChildContent", (RenderFragment)(fieldContent =>
            {
                fieldContent.OpenComponent<Dropdown<int>>(55);
                fieldContent.AddComponentParameter(56, "Class", "mr-1");
                // The dropdown lists whatever OpenTemplateDialog built last and writes the choice
                // into the field that SetTemplate reads.
                fieldContent.AddComponentParameter(57, "Items", TemplateList);
                fieldContent.AddComponentParameter(58, "SelectedKey", _templateDialogSelectedTemplate);
                fieldContent.AddComponentParameter(59, "SelectedKeyChanged",
                    EventCallback.Factory.Create<int>(this, value => _templateDialogSelectedTemplate = value));
                fieldContent.CloseComponent();
            }));
            dialogContent.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(60, dialog => _templateDialog = (ModalDialog)dialog);
        builder.CloseComponent();

        // The Send logs modal sits inside a div with its own class, unlike the other dialogs,
        // which are rendered directly.
        builder.OpenElement(61, "div");
        builder.AddAttribute(62, "class", "sl-dialog");
        builder.OpenComponent<ModalDialog>(63);
        builder.AddComponentParameter(64, "Title", LocalizationHelper.Localize<DeviceActions>(this, "SendLogs"));
        builder.AddComponentParameter(65, "Width", "500px");
        builder.AddComponentParameter(66, "Centered", true);
        builder.AddComponentParameter(67, "ShowCloseButton", true);
        builder.AddComponentParameter(68, "OkButtonCaption", LocalizationHelper.Localize<DeviceActions>(this, "SendLogs"));
        builder.AddComponentParameter(69, "OnOkButtonClick", EventCallback.Factory.Create(this, SendLogs));
        builder.AddComponentParameter(70, "ChildContent", (RenderFragment)(dialogContent =>
        {
            dialogContent.OpenElement(71, "form");

            dialogContent.OpenComponent<EditorWithLabel>(72);
            dialogContent.AddComponentParameter(73, "Label",
                LocalizationHelper.Localize<DeviceActions>(this, "CollectionProfile"));
            dialogContent.AddComponentParameter(74, "ChildContent", (RenderFragment)(fieldContent =>
            {
                fieldContent.OpenComponent<DropdownEnum<DiagnosticCollectionProfileUi>>(75);
                fieldContent.AddComponentParameter(76, "Value", _sendLogsDialogProfile);
                // Profile changes go through OnSendLogsProfileChanged, which also stops later
                // recommendations from replacing the operator's pick.
                fieldContent.AddComponentParameter(77, "ValueChanged",
                    EventCallback.Factory.Create<DiagnosticCollectionProfileUi?>(this, OnSendLogsProfileChanged));
                // Passing the disabled list greys out Full in the dropdown when the user lacks
                // that permission.
                fieldContent.AddComponentParameter(78, "DisabledArray", _sendLogsDisabledProfiles);
                fieldContent.AddComponentParameter(79, "Class", "w-100");
                fieldContent.CloseComponent();
            }));
            dialogContent.CloseComponent();

            dialogContent.OpenElement(80, "div");
            dialogContent.AddAttribute(81, "class", "form-group");
            dialogContent.OpenElement(82, "small");
            dialogContent.AddAttribute(83, "class", "text-muted");
            dialogContent.AddContent(84, ProfileDescription);
            dialogContent.CloseElement();
            dialogContent.CloseElement();

            // The recommendation's reason is shown only when the server returned a non-empty one.
            if (!string.IsNullOrEmpty(_sendLogsRecommendation?.Reason))
            {
                dialogContent.OpenElement(85, "div");
                dialogContent.AddAttribute(86, "class", "form-group");
                dialogContent.OpenElement(87, "small");
                dialogContent.AddAttribute(88, "class", "text-info");
                dialogContent.AddContent(89, _sendLogsRecommendation!.Reason);
                dialogContent.CloseElement();
                dialogContent.CloseElement();
            }

            dialogContent.OpenElement(90, "div");
            dialogContent.AddAttribute(91, "class", "form-group");
            dialogContent.OpenElement(92, "label");
            dialogContent.AddAttribute(93, "class", "form-label");
            dialogContent.AddContent(94, LocalizationHelper.Localize<DeviceActions>(this, "SendToEmail"));
            dialogContent.CloseElement();
            dialogContent.OpenComponent<TextInput<string>>(95);
            dialogContent.AddComponentParameter(96, "Value", _sendLogsDialogEmail);
            dialogContent.AddComponentParameter(97, "ValueChanged",
                EventCallback.Factory.Create<string>(this, value => _sendLogsDialogEmail = value));
            dialogContent.CloseComponent();
            dialogContent.OpenElement(98, "small");
            dialogContent.AddAttribute(99, "class", "text-muted");
            dialogContent.AddContent(100, LocalizationHelper.Localize<DeviceActions>(this, "SendToEmailHelp"));
            dialogContent.CloseElement();
            dialogContent.CloseElement();

            // For the AgentLogs profile, the diagnosis, reported problem and ticket fields are not
            // rendered, matching SendLogs, which drops their values for that profile.
            if (CanGenerateDiagnosis)
            {
                dialogContent.OpenElement(101, "div");
                dialogContent.AddAttribute(102, "class", "form-group");
                dialogContent.OpenComponent<CheckBox>(103);
                dialogContent.AddComponentParameter(104, "Label",
                    LocalizationHelper.Localize<DeviceActions>(this, "GenerateDiagnosis"));
                dialogContent.AddComponentParameter(105, "Checked", _sendLogsDialogGenerateDiagnosis);
                dialogContent.AddComponentParameter(106, "CheckedChanged",
                    EventCallback.Factory.Create<bool>(this, OnGenerateDiagnosisChanged));
                dialogContent.AddComponentParameter(107, "Disabled", !CanGenerateDiagnosis);
                dialogContent.AddComponentParameter(108, "Class", "selection-control-field");
                dialogContent.CloseComponent();
                dialogContent.OpenElement(109, "div");
                dialogContent.OpenElement(110, "small");
                dialogContent.AddAttribute(111, "class", "text-muted");
                dialogContent.AddContent(112, GenerateDiagnosisHelp);
                dialogContent.CloseElement();
                dialogContent.CloseElement();
                dialogContent.CloseElement();

                dialogContent.OpenElement(113, "div");
                dialogContent.AddAttribute(114, "class", "form-group");
                dialogContent.OpenElement(115, "label");
                dialogContent.AddAttribute(116, "class", "form-label");
                dialogContent.AddContent(117, LocalizationHelper.Localize<DeviceActions>(this, "ReportedProblem"));
                dialogContent.CloseElement();
                dialogContent.OpenComponent<TextAreaInput>(118);
                // Changing the reported problem asks the server again for a profile recommendation
                // based on the new text.
                dialogContent.AddComponentParameter(119, "OnChanged",
                    EventCallback.Factory.Create(this, RecommendSendLogsProfile));
                dialogContent.AddComponentParameter(120, "Rows", (int?)3);
                dialogContent.AddComponentParameter(121, "Value", _sendLogsDialogComplaint);
                dialogContent.AddComponentParameter(122, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => _sendLogsDialogComplaint = value));
                dialogContent.CloseComponent();
                dialogContent.OpenElement(123, "small");
                dialogContent.AddAttribute(124, "class", "text-muted");
                dialogContent.AddContent(125, LocalizationHelper.Localize<DeviceActions>(this, "ReportedProblemHelp"));
                dialogContent.CloseElement();
                dialogContent.CloseElement();

                dialogContent.OpenElement(126, "div");
                dialogContent.AddAttribute(127, "class", "form-group");
                dialogContent.OpenElement(128, "label");
                dialogContent.AddAttribute(129, "class", "form-label");
                dialogContent.AddContent(130, LocalizationHelper.Localize<DeviceActions>(this, "TicketNumber"));
                dialogContent.CloseElement();
                dialogContent.OpenComponent<NumberInput<int?>>(131);
                // The input's minimum is 1, which matches SendLogs sending only ticket numbers
                // above 0.
                dialogContent.AddComponentParameter(132, "Min", (int?)1);
                dialogContent.AddComponentParameter(133, "Value", _sendLogsDialogTicketId);
                dialogContent.AddComponentParameter(134, "ValueChanged",
                    EventCallback.Factory.Create<int?>(this, value => _sendLogsDialogTicketId = value));
                dialogContent.CloseComponent();
                dialogContent.OpenElement(135, "small");
                dialogContent.AddAttribute(136, "class", "text-muted");
                dialogContent.AddContent(137, LocalizationHelper.Localize<DeviceActions>(this, "TicketNumberHelp"));
                dialogContent.CloseElement();
                dialogContent.CloseElement();
            }

            dialogContent.CloseElement();
        }));
        builder.AddComponentReferenceCapture(138, dialog => _sendLogsDialog = (ModalDialog)dialog);
        builder.CloseComponent();
        builder.CloseElement();

        builder.OpenComponent<ModalDialog>(139);
        builder.AddComponentParameter(140, "Title",
            LocalizationHelper.Localize<DeviceActions>(this, "AddRemoteAccessUsers"));
        builder.AddComponentParameter(141, "Width", "800px");
        builder.AddComponentParameter(142, "OkButtonCaption", LocalizationHelper.Localize<DeviceActions>(this, "Add"));
        builder.AddComponentParameter(143, "OnOkButtonClick", EventCallback.Factory.Create(this, AddRemoteAccessUsers));
        builder.AddComponentParameter(144, "ChildContent", (RenderFragment)(dialogContent =>
        {
            dialogContent.OpenComponent<EditorWithLabel>(145);
            dialogContent.AddComponentParameter(146, "Label",
                LocalizationHelper.Localize<DeviceActions>(this, "UsersToAdd"));
            dialogContent.AddComponentParameter(147, "ChildContent", (RenderFragment)(fieldContent =>
            {
                fieldContent.OpenComponent<DropdownSelector<int>>(148);
                // The selection is passed as IReadOnlyList so it matches the selector's parameter
                // type.
                fieldContent.AddComponentParameter(149, "SelectedValues", (IReadOnlyList<int>)_remoteAccessIdsToAdd);
                fieldContent.AddComponentParameter(150, "SelectedValuesChanged",
                    EventCallback.Factory.Create<IReadOnlyList<int>>(this, OnRemoteAccessIdsToAddChanged));
                fieldContent.AddComponentParameter(151, "Items", _organizationUsers);
                fieldContent.AddComponentParameter(152, "DefaultLabel",
                    LocalizationHelper.Localize<DeviceActions>(this, "SelectUsers"));
                fieldContent.AddComponentParameter(153, "ShowSearch", true);
                fieldContent.AddComponentParameter(154, "AllowClear", true);
                fieldContent.AddComponentParameter(155, "Multiple", true);
                fieldContent.AddComponentParameter(156, "Class", "styled-as-input w-75 flex-grow-1");
                fieldContent.CloseComponent();
            }));
            dialogContent.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(157, dialog => _addRemoteAccessDialog = (ModalDialog)dialog);
        builder.CloseComponent();

        builder.OpenComponent<ModalDialog>(158);
        builder.AddComponentParameter(159, "Title",
            LocalizationHelper.Localize<DeviceActions>(this, "RemoveRemoteAccessUsers"));
        builder.AddComponentParameter(160, "Width", "800px");
        builder.AddComponentParameter(161, "OkButtonCaption", LocalizationHelper.Localize<DeviceActions>(this, "Remove"));
        builder.AddComponentParameter(162, "OnOkButtonClick",
            EventCallback.Factory.Create(this, RemoveRemoteAccessUsers));
        builder.AddComponentParameter(163, "ChildContent", (RenderFragment)(dialogContent =>
        {
            dialogContent.OpenComponent<EditorWithLabel>(164);
            dialogContent.AddComponentParameter(165, "Label",
                LocalizationHelper.Localize<DeviceActions>(this, "UsersToRemove"));
            dialogContent.AddComponentParameter(166, "ChildContent", (RenderFragment)(fieldContent =>
            {
                fieldContent.OpenComponent<DropdownSelector<int>>(167);
                fieldContent.AddComponentParameter(168, "SelectedValues",
                    (IReadOnlyList<int>)_remoteAccessIdsToRemove);
                fieldContent.AddComponentParameter(169, "SelectedValuesChanged",
                    EventCallback.Factory.Create<IReadOnlyList<int>>(this, OnRemoteAccessIdsToRemoveChanged));
                fieldContent.AddComponentParameter(170, "Items", _organizationUsers);
                fieldContent.AddComponentParameter(171, "DefaultLabel",
                    LocalizationHelper.Localize<DeviceActions>(this, "SelectUsers"));
                fieldContent.AddComponentParameter(172, "ShowSearch", true);
                fieldContent.AddComponentParameter(173, "AllowClear", true);
                fieldContent.AddComponentParameter(174, "Multiple", true);
                fieldContent.AddComponentParameter(175, "Class", "styled-as-input w-75 flex-grow-1");
                fieldContent.CloseComponent();
            }));
            dialogContent.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(176, dialog => _removeRemoteAccessDialog = (ModalDialog)dialog);
        builder.CloseComponent();

        builder.OpenComponent<ModalDialog>(177);
        builder.AddComponentParameter(178, "Title", LocalizationHelper.Localize<DeviceActions>(this, "LinkAsset"));
        builder.AddComponentParameter(179, "Width", "800px");
        builder.AddComponentParameter(180, "OkButtonCaption", LocalizationHelper.Localize<DeviceActions>(this, "Link"));
        builder.AddComponentParameter(181, "OnOkButtonClick", EventCallback.Factory.Create(this, LinkAssetClick));
        // The Link button stays disabled until an asset has been chosen, so LinkAssetClick is
        // never started with asset id 0 from this dialog.
        builder.AddComponentParameter(182, "OkButtonDisabled", _assetId == 0);
        builder.AddComponentParameter(183, "ChildContent", (RenderFragment)(dialogContent =>
        {
            dialogContent.OpenComponent<EditorWithLabel>(184);
            dialogContent.AddComponentParameter(185, "Label", LocalizationHelper.Localize<DeviceActions>(this, "Asset"));
            dialogContent.AddComponentParameter(186, "ChildContent", (RenderFragment)(fieldContent =>
            {
                // The selector is left out until OpenLinkAssetDialog has loaded both the user id
                // and the allowed asset types.
                if (_userId > 0 && _assetTypes != null)
                {
                    fieldContent.OpenComponent<AssetsSelector>(187);
                    fieldContent.AddComponentParameter(188, "UserId", (int?)_userId);
                    fieldContent.AddComponentParameter(189, "AssetTypes", _assetTypes);
                    fieldContent.AddComponentParameter(190, "SelectedValue", _assetId);
                    fieldContent.AddComponentParameter(191, "SelectedValueChanged",
                        EventCallback.Factory.Create<int>(this, value => _assetId = value));
                    fieldContent.CloseComponent();
                }
            }));
            dialogContent.CloseComponent();

            dialogContent.OpenComponent<CheckBox>(192);
            dialogContent.AddComponentParameter(193, "Label", LocalizationHelper.Localize<DeviceActions>(this, "Refill"));
            dialogContent.AddComponentParameter(194, "Checked", _assetRefill);
            dialogContent.AddComponentParameter(195, "CheckedChanged",
                EventCallback.Factory.Create<bool>(this, value => _assetRefill = value));
            dialogContent.CloseComponent();
        }));
        builder.AddComponentReferenceCapture(196, dialog => _linkAssetDialog = (ModalDialog)dialog);
        builder.CloseComponent();
    }
}
