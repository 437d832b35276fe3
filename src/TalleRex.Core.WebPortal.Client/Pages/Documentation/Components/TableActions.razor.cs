/*
 * Renders a bulk-action dropdown for a documentation table, an optional Apply button, and one
 * shared modal dialog whose fields change with the chosen action. On init it reads the current
 * user's permissions and defaults, then subscribes to the cascaded SimpleTable's selection event
 * so the enabled state follows the selected rows; Dispose removes that subscription. Applying an
 * action does one of three things: it raises a custom callback, deletes after a confirm, or opens
 * the dialog. The dialog's OK handler reads the values its fields wrote into private fields, calls
 * the documentation controllers, shows a toast and reloads the table. With ApplyOnSelect, picking
 * an item applies it at once, and the choice resets afterwards or when the dialog closes.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.Account;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.Select2;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Text.RegularExpressions;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;

/// <summary>
/// The IDocumentation constraint supplies the Id read from each selected row; those ids are what
/// every bulk call receives.
/// </summary>
public class TableActions<TItem> : ComponentBase, IDisposable where TItem : IDocumentation
{
    #region INJECTS

    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; } = null!;

    [Inject]
    private CommonJS CommonJS { get; set; } = null!;

    [Inject]
    private IJSRuntime Js { get; set; } = null!;

    [Inject]
    private IDocumentationPoliciesController Policies { get; set; } = null!;

    [Inject]
    private IDocPasswordsController Passwords { get; set; } = null!;

    [Inject]
    private IDocCertificatesController DocCertificates { get; set; } = null!;

    [Inject]
    private IDocController Doc { get; set; } = null!;

    #endregion

    #region PARAMETERS

    [Parameter]
    [EditorRequired]
    public UserRoleUi? UserRole { get; set; }

    [Parameter]
    [EditorRequired]
    public int? UserId { get; set; }

    [Parameter]
    [EditorRequired]
    public DocItemType DocItemType { get; set; }

    [Parameter]
    public bool ApplyDisabled { get; set; }

    [Parameter]
    public bool ApplyOnSelect { get; set; }

    [Parameter]
    public bool ShowActionIcons { get; set; }

    /// <summary>
    /// Only feeds the dialog title icon, and only when ShowActionIcons is set and the item type is
    /// not Documents; every delete-type action gets "brilalin-trash" and any other action gets
    /// "brilalin-plus".
    /// </summary>
    private static string GetActionIcon(TableActionType action) => action switch
    {
        TableActionType.Delete or TableActionType.DeletePeersTag or TableActionType.DeleteOrgUsersTag or TableActionType.DeleteLocationsTag or TableActionType.DeleteDevicesTag => "brilalin-trash",
        _ => "brilalin-plus"
    };

    /// <summary>
    /// When null, OnParametersSetAsync builds the list from permissions, role and item type.
    /// Otherwise these items are used after None and any tag action the user may not perform are
    /// dropped.
    /// </summary>
    [Parameter]
    public DropdownItem<TableActionType>[]? ActionTypes { get; set; } = null;

    /// <summary>
    /// Raised only for CustomNewFolder and CustomDelete; for those two this component makes no
    /// server call of its own.
    /// </summary>
    [Parameter]
    public EventCallback<TableActionType> OnCustomActionClick { get; set; }

    #endregion

    #region VARS. PROPERTIES

    [CascadingParameter]
    public IAuthorizeControl AuthControl { get; set; } = null!;

    [CascadingParameter]
    public SimpleTable<TItem> SimpleTable { get; set; } = null!;

    /// <summary>
    /// Filled by the component reference capture in BuildRenderTree, so ModalDialog throws if it is
    /// read before the first render.
    /// </summary>
    private ModalDialog? _modalDialog;
    private ModalDialog ModalDialog
    {
        get => _modalDialog ?? throw new NullReferenceException();
    }

    #region VARS

    /// <summary>
    /// The dropdown items; left empty when the user lacks edit access and ActionTypes is null.
    /// </summary>
    private DropdownSelectorItem<TableActionType>[] _items = [];
    /// <summary>
    /// Selections made in the dialog, one array per tag kind plus one for peers with access; the
    /// default branch of OnApplyClick empties all of them each time the dialog opens.
    /// </summary>
    private Select2Item[] _peers = [];
    private Select2Item[] _assets = [];
    private Select2Item[] _devices = [];
    private Select2Item[] _locations = [];
    private Select2Item[] _orgUsers = [];
    private Select2Item[] _peersWithAccess = [];
    private CheckBox? _ckbRequiresAuthorization;
    private CheckBox? _ckbSendPasswordsRequiresAuthorization;

    /// <summary>
    /// Working value of the access period; both fields are replaced at init with the server
    /// default, and the working value is restored from it on each dialog open.
    /// </summary>
    private DocAccessPeriod _selectedPeriod = DocAccessPeriod.Hours72;
    private DocAccessPeriod _selectedPeriodDefault = DocAccessPeriod.Hours72;
    private string _emailToSendPasswords = string.Empty;

    /// <summary>
    /// Not reset between openings; its integer value is passed as the expiration hours when
    /// passwords are sent.
    /// </summary>
    private PasswordExpirationPeriod _tokenExpirationHours = PasswordExpirationPeriod.EightHours;
    private bool _sendPasswordsRequiresAuthorization;
    /// <summary>
    /// When this is true, the send-passwords checkbox starts checked and is rendered disabled. When
    /// false, the checkbox starts unchecked.
    /// </summary>
    private bool _isSendPasswordsRequiresAuthorizationEnforced;

    private TableActionType _selectedAction = TableActionType.None;
    /// <summary>
    /// Starts true so the Apply button stays disabled until permissions are known.
    /// </summary>
    private bool _disabled = true;

    private bool _hasEditAccess;
    private bool _hasDeleteAccess;
    /// <summary>
    /// Starts true and is refreshed by a server check each time ExportFromPfx is applied, before
    /// the dialog opens.
    /// </summary>
    private bool _hasCertificatesExportAccess = true;
    private bool _exportCertificateToCrt;
    private bool _exportCertificateToKey;
    private bool _exportCertificateToPem;

    /// <summary>
    /// Set only for certificate tables. It hides the key and PEM checkboxes and is also ANDed with
    /// their values in OnDialogOk.
    /// </summary>
    private bool _canExportPrivateKeys;
    private bool _canTagOrgUsers;
    private bool _canTagLocations;
    private bool _canTagDevices;

    /// <summary>
    /// Backs the SetRequiresAuthorization checkbox and keeps its last value across dialog openings.
    /// </summary>
    private bool RequiresAuthorization { get; set; } = false;

    private readonly DropdownSelectorItem<DocAccessPeriod>[] _periods =
     EnumExtensions.GetDropdownItems<DocAccessPeriod>()
                   .Select(item => new DropdownSelectorItem<DocAccessPeriod>(item.Key, item.Label, item.Disabled))
                   .ToArray();

    private readonly DropdownSelectorItem<PasswordExpirationPeriod>[] _passwordExpirationPeriods =
     EnumExtensions.GetDropdownItems<PasswordExpirationPeriod>()
                   .Select(item => new DropdownSelectorItem<PasswordExpirationPeriod>(item.Key, item.Label, item.Disabled))
                   .ToArray();

    /// <summary>
    /// Only matters in apply-on-select mode. Example: with edit access, no rows selected and no
    /// CustomNewFolder item, the dropdown is disabled. If CustomNewFolder is in the list it stays
    /// enabled, because that action needs no selection.
    /// </summary>
    private bool IsActionSelectionDisabled => ApplyOnSelect && (!_hasEditAccess || ApplyDisabled || (SimpleTable.Selected.Count == 0 && !_items.Any(item => item.Key == TableActionType.CustomNewFolder)));

    #endregion

    #endregion

    #region LOCAL METHODS

    /// <summary>
    /// Tag actions for org users, locations and devices depend on the user's tag permissions; every
    /// other action passes.
    /// </summary>
    private bool IsActionAllowed(TableActionType action) => action switch
    {
        TableActionType.AddOrgUsersTag or TableActionType.DeleteOrgUsersTag => _canTagOrgUsers,
        TableActionType.AddLocationsTag or TableActionType.DeleteLocationsTag => _canTagLocations,
        TableActionType.AddDevicesTag or TableActionType.DeleteDevicesTag => _canTagDevices,
        _ => true
    };

    /// <summary>
    /// Permissions are read before anything else because UpdateButtonDisabled and the item list
    /// both depend on them. Blazor runs OnParametersSetAsync after this method finishes, so the
    /// default list is built with known access.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        var currentUser = await AuthStateProvider.GetCurrentUser();
        _canTagOrgUsers = DocTagPermissions.CanTagOrgUsers(currentUser);
        _canTagLocations = DocTagPermissions.CanTagLocations(currentUser);
        _canTagDevices = DocTagPermissions.CanTagDevices(currentUser);
        _hasDeleteAccess = await AuthControl.HasAccess(AuthAccessType.Delete);
        // Delete access implies edit access, so the short-circuit skips the second access query
        // when delete is granted.
        _hasEditAccess = _hasDeleteAccess || await AuthControl.HasAccess(AuthAccessType.Edit);

        if (DocItemType == DocItemType.Certificate)
            _canExportPrivateKeys = TalleRex.Core.WebPortal.Client.Helpers.DocRevealPermissions.CanShowCertificatePassword(currentUser);

        _isSendPasswordsRequiresAuthorizationEnforced = await Passwords.IsSendPasswordsRequiresAuthorizationEnforced(UserId ?? 1);
        _sendPasswordsRequiresAuthorization = _isSendPasswordsRequiresAuthorizationEnforced;

        // Paired with the unsubscribe in Dispose.
        SimpleTable.OnSelectedChangedEvent += OnSelectedChanged;
        _selectedPeriod = _selectedPeriodDefault = await Doc.GetDefaultPeerAccessHours(UserId);

        UpdateButtonDisabled();
        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Returns without touching _items when the user can't edit. Non-partner roles get peer tags.
    /// Partners get org user, location and device tags, and asset tags only when UserId is known
    /// and the assets policy is enabled. The finished list is filtered through IsActionAllowed and
    /// localized.
    /// </summary>
    private async Task InitDefaultTableActionTypesList()
    {
        if (!_hasEditAccess)
            return;

        var list = new List<TableActionType>
        {
            TableActionType.SetRequiresAuthorization,
            TableActionType.AddPeersWithAccess,
            TableActionType.DeletePeersWithAccess
        };

        if (UserRole != UserRoleUi.Partner)
        {
            list.Add(TableActionType.AddPeersTag);
            list.Add(TableActionType.DeletePeersTag);
        }
        else
        {
            if (UserId != null
                && (await Policies.GetAssetsPolicySettings(UserId.Value)).AssetsEnabled)
            {
                list.Add(TableActionType.AddAssetsTag);
                list.Add(TableActionType.DeleteAssetsTag);
            }

            list.Add(TableActionType.AddOrgUsersTag);
            list.Add(TableActionType.DeleteOrgUsersTag);
            list.Add(TableActionType.AddLocationsTag);
            list.Add(TableActionType.DeleteLocationsTag);
            list.Add(TableActionType.AddDevicesTag);
            list.Add(TableActionType.DeleteDevicesTag);
        }

        if (DocItemType == DocItemType.Password && await Doc.AllowSendPasswordsListViewEmail())
            list.Add(TableActionType.SendPassword);

        if (_hasDeleteAccess)
            list.Add(TableActionType.Delete);

        if (DocItemType == DocItemType.Certificate)
            list.Add(TableActionType.ExportFromPfx);

        _items = list
                 .Where(IsActionAllowed)
                 .Select(item => new DropdownSelectorItem<TableActionType>(item, item.Localize()))
                 .ToArray();
    }

    /// <summary>
    /// Runs on every parameter update, so the default list is rebuilt each time, with its server
    /// queries repeated. The button state is then recomputed against the new list.
    /// </summary>
    protected override async Task OnParametersSetAsync()
    {
        await base.OnParametersSetAsync();
        if (ActionTypes == null)
            await InitDefaultTableActionTypesList();
        else
            _items = ActionTypes
                .Where(item => item.Key != TableActionType.None && IsActionAllowed(item.Key))
                .Select(item => new DropdownSelectorItem<TableActionType>(item.Key, item.Label, item.Disabled))
                .ToArray();
        UpdateButtonDisabled();
    }

    /// <summary>
    /// The table raises this event outside Blazor's own event handling, so the re-render is posted
    /// through InvokeAsync onto the renderer's context.
    /// </summary>
    private void OnSelectedChanged(object? sender, EventArgs e)
    {
        UpdateButtonDisabled();
        InvokeAsync(StateHasChanged);
    }

    private async Task OnSelectedActionChanged(TableActionType action)
    {
        _selectedAction = action;
        await OnActionSelected();
    }

    /// <summary>
    /// In apply-on-select mode an action that can't run yet, such as one that needs rows while none
    /// are selected, is reset to None rather than left showing in the dropdown.
    /// </summary>
    private async Task OnActionSelected()
    {
        UpdateButtonDisabled();

        if (!ApplyOnSelect || _selectedAction == TableActionType.None)
            return;

        if (_disabled)
        {
            ResetSelectedAction();
            return;
        }

        await OnApplyClick();
    }

    private void OnDialogSelectorChanged()
    {
        ValidateModal();
    }

    /// <summary>
    /// Without edit access everything stays disabled. Otherwise an action is blocked by None, by
    /// ApplyDisabled, by an empty selection (except CustomNewFolder), or by Delete/CustomDelete
    /// without delete access. Example: edit but no delete access, Delete chosen, 3 rows selected
    /// gives disabled.
    /// </summary>
    private void UpdateButtonDisabled()
    {
        if (!_hasEditAccess)
        {
            _disabled = true;
            return;
        }

        _disabled = _selectedAction == TableActionType.None || ApplyDisabled || (SimpleTable.Selected.Count == 0 && _selectedAction is not TableActionType.CustomNewFolder) ||
                    (!_hasDeleteAccess && _selectedAction is TableActionType.Delete or TableActionType.CustomDelete);
    }

    /// <summary>
    /// Custom actions are handled before the ids are read so that CustomNewFolder works with
    /// nothing selected. The selection is taken once here; OnDialogOk reads it again when OK is
    /// pressed.
    /// </summary>
    private async Task OnApplyClick()
    {
        if (_selectedAction is TableActionType.CustomNewFolder or TableActionType.CustomDelete)
        {
            try
            {
                await OnCustomActionClick.InvokeAsync(_selectedAction);
            }
            finally
            {
                ResetSelectedActionIfImmediate();
            }
            return;
        }

        var ids = SimpleTable.Selected.Select(o => o.Id).ToArray();
        if (ids.Length == 0 || _selectedAction == TableActionType.None)
            return;

        if (_selectedAction == TableActionType.ExportFromPfx)
            _hasCertificatesExportAccess = await DocCertificates.CheckCertificatesAccess(ids);

        // When a dialog opens, the action must stay selected, because the dialog title, its fields
        // and OnDialogOk all read _selectedAction. The reset then happens in OnDialogClosed
        // instead of the finally block.
        var keepActionUntilDialogCloses = false;
        var selectedAction = _selectedAction;

        try
        {
            bool result = false;
            switch (_selectedAction)
            {
                case TableActionType.Delete:
                    result = await Delete(ids);
                    break;

                case TableActionType.ExportFromPfx:
                    if (_hasCertificatesExportAccess)
                    {
                        ValidateModal();
                        await ModalDialog!.OpenDialog();
                        keepActionUntilDialogCloses = true;
                    }
                    else
                        await Js.ToastError(LocalizationHelper.Localize<TableActions<TItem>>(this, "NoAccess")!);
                    break;

                // Clears earlier dialog choices so each opening starts empty. ValidateModal then
                // runs before the dialog opens, so OK starts disabled on empty required fields.
                default:
                    _assets = [];
                    _peers = [];
                    _devices = [];
                    _locations = [];
                    _orgUsers = [];
                    _peersWithAccess = [];
                    _selectedPeriod = _selectedPeriodDefault;
                    _emailToSendPasswords = "";
                    ValidateModal();
                    await ModalDialog!.OpenDialog();
                    keepActionUntilDialogCloses = true;
                    break;
            }

            // Only Delete can set result, so the success toast and the reload passing true happen
            // only after a confirmed delete.
            if (result)
            {
                await Js.ToastSuccess();
                await SimpleTable!.Reload(selectedAction == TableActionType.Delete);
            }
        }
        catch (Exception ex)
        {
            await Js.ToastError(ex);
        }
        finally
        {
            if (!keepActionUntilDialogCloses)
                ResetSelectedActionIfImmediate();
        }
    }

    private void OnDialogClosed()
    {
        ResetSelectedActionIfImmediate();
    }

    private void ResetSelectedActionIfImmediate()
    {
        if (ApplyOnSelect)
            ResetSelectedAction();
    }

    private void ResetSelectedAction()
    {
        _selectedAction = TableActionType.None;
        UpdateButtonDisabled();
    }

    /// <summary>
    /// Runs when OK is pressed. All field values are copied to locals before the spinner and the
    /// server call. A selection emptied while the dialog was open makes this return without doing
    /// anything.
    /// </summary>
    private async Task OnDialogOk()
    {
        var selectedAction = _selectedAction;
        var ids = SimpleTable.Selected.Select(o => o.Id).ToArray();
        if (selectedAction == TableActionType.None || ids.Length == 0)
            return;

        try
        {
            var userId = UserId;
            var itemType = DocItemType;
            var requiresAuthorization = RequiresAuthorization;
            // Tags are built only for tag actions, because GetTagSelectedItems throws for any
            // other action. Each Select2 value is parsed as the tag id; a non-numeric value throws
            // and ends in the error toast.
            var tags = selectedAction is TableActionType.AddPeersTag or TableActionType.DeletePeersTag
                                      or TableActionType.AddOrgUsersTag or TableActionType.DeleteOrgUsersTag
                                      or TableActionType.AddLocationsTag or TableActionType.DeleteLocationsTag
                                      or TableActionType.AddDevicesTag or TableActionType.DeleteDevicesTag
                                      or TableActionType.AddAssetsTag or TableActionType.DeleteAssetsTag
                ? GetTagSelectedItems().Select(item => new DocTag { Id = int.Parse(item.Value), Name = item.Text, Type = GetDocTagType() }).ToArray()
                : Array.Empty<DocTag>();

            var peersWithAccess = selectedAction is TableActionType.AddPeersWithAccess or TableActionType.DeletePeersWithAccess
                                ? _peersWithAccess.Select(item => new IntKeyValueUi { Key = int.Parse(item.Value), Value = item.Text }).ToArray()
                                : Array.Empty<IntKeyValueUi>();

            var period = _selectedPeriod;

            var email = _emailToSendPasswords;
            bool sendRequiresAuthorization = _sendPasswordsRequiresAuthorization;
            var expirationHours = (int)_tokenExpirationHours;
            var exportCrt = _exportCertificateToCrt;

            // Key and PEM export need both the checkbox and the private-key permission; the
            // checkbox state alone is not enough.
            var exportKey = _exportCertificateToKey && _canExportPrivateKeys;
            var exportPem = _exportCertificateToPem && _canExportPrivateKeys;

            // The spinner is disposed when the try block exits, including on exceptions, so it is
            // gone before the error toast appears.
            await using var spinner = await Js.ShowSpinner();
            switch (selectedAction)
            {
                case TableActionType.SetRequiresAuthorization:
                    await Doc.SetRequiresAuthorizationMultiple(itemType, ids, requiresAuthorization);
                    break;
                case TableActionType.AddPeersTag or TableActionType.AddOrgUsersTag or TableActionType.AddLocationsTag or TableActionType.AddDevicesTag or TableActionType.AddAssetsTag:
                    // AddTags needs UserId. A null UserId throws at .Value and is reported through
                    // the catch below.
                    await Doc.AddTags(userId!.Value, itemType, ids, tags);
                    break;
                case TableActionType.AddPeersWithAccess:
                    await Doc.AddPeersWidthAccess(itemType, ids, peersWithAccess, period);
                    break;
                case TableActionType.DeletePeersTag or TableActionType.DeleteOrgUsersTag or TableActionType.DeleteLocationsTag or TableActionType.DeleteDevicesTag or TableActionType.DeleteAssetsTag:
                    await Doc.DeleteTags(itemType, ids, tags);
                    break;
                case TableActionType.DeletePeersWithAccess:
                    await Doc.DeletePeersWidthAccess(itemType, ids, peersWithAccess);
                    break;
                case TableActionType.SendPassword:
                    await Doc.SendPasswordsListViewEmail(userId, email, ids, sendRequiresAuthorization, expirationHours);
                    break;
                case TableActionType.ExportFromPfx:
                    var bytes = await DocCertificates.ExportCertificates(ids, exportCrt, exportKey, exportPem);
                    await CommonJS.SaveAs(LocalizationHelper.Localize<TableActions<TItem>>(this, "CertificatesFileName"), bytes);
                    break;

            }

            await Js.ToastSuccess();
            // No reload follows sending passwords; every other action reloads the table without
            // the delete flag.
            if (selectedAction != TableActionType.SendPassword)
                await SimpleTable!.Reload(false);
        }
        catch (Exception ex)
        {
            await Js.ToastError(ex);
        }
    }

    /// <summary>
    /// Enables OK only when the current action's required input is present. It runs before each
    /// dialog opens and whenever a dialog selector, text field or checkbox changes. Actions with no
    /// checked input, such as SetRequiresAuthorization, always enable OK.
    /// </summary>
    private void ValidateModal()
    {
        switch (_selectedAction)
        {
            case TableActionType.AddAssetsTag or TableActionType.DeleteAssetsTag:
                ModalDialog!.SetOkButtonDisabled(_assets.Length == 0);
                break;
            case TableActionType.AddPeersTag or TableActionType.DeletePeersTag:
                ModalDialog!.SetOkButtonDisabled(_peers.Length == 0);
                break;
            case TableActionType.AddDevicesTag or TableActionType.DeleteDevicesTag:
                ModalDialog!.SetOkButtonDisabled(_devices.Length == 0);
                break;
            case TableActionType.AddLocationsTag or TableActionType.DeleteLocationsTag:
                ModalDialog!.SetOkButtonDisabled(_locations.Length == 0);
                break;
            case TableActionType.AddOrgUsersTag or TableActionType.DeleteOrgUsersTag:
                ModalDialog!.SetOkButtonDisabled(_orgUsers.Length == 0);
                break;
            case TableActionType.AddPeersWithAccess or TableActionType.DeletePeersWithAccess:
                ModalDialog!.SetOkButtonDisabled(_peersWithAccess.Length == 0);
                break;
            case TableActionType.SendPassword:
                // The address must be non-empty and match a simple name@domain pattern whose last
                // label is 2 to 15 letters.
                ModalDialog!.SetOkButtonDisabled(string.IsNullOrEmpty(_emailToSendPasswords) ||
                                                 !Regex.IsMatch(_emailToSendPasswords, @"^([0-9a-zA-Z]+[-._+])*[0-9a-zA-Z]+@([-0-9a-zA-Z]+[.])+[a-zA-Z]{2,15}$"));
                break;
            case TableActionType.ExportFromPfx:
                // Example: export access granted but CRT, key and PEM all unchecked gives a
                // disabled OK. Checking CRT alone is enough to enable it.
                ModalDialog!.SetOkButtonDisabled(!_hasCertificatesExportAccess || (!_exportCertificateToCrt && !_exportCertificateToKey && !_exportCertificateToPem));
                break;
            default:
                ModalDialog!.SetOkButtonDisabled(false);
                break;
        }
    }

    /// <summary>
    /// Maps a tag action to the selection array its dialog field writes into. It throws for non-tag
    /// actions, which OnDialogOk never passes.
    /// </summary>
    private Select2Item[] GetTagSelectedItems() => _selectedAction switch
    {
        TableActionType.AddAssetsTag or TableActionType.DeleteAssetsTag => _assets,
        TableActionType.AddOrgUsersTag or TableActionType.DeleteOrgUsersTag => _orgUsers,
        TableActionType.AddPeersTag or TableActionType.DeletePeersTag => _peers,
        TableActionType.AddDevicesTag or TableActionType.DeleteDevicesTag => _devices,
        TableActionType.AddLocationsTag or TableActionType.DeleteLocationsTag => _locations,
        _ => throw new IndexOutOfRangeException()
    };

    /// <summary>
    /// Uses the same action-to-kind mapping as GetTagSelectedItems, so each built DocTag carries
    /// the type matching the array it came from.
    /// </summary>
    private DocTagType GetDocTagType() => _selectedAction switch
    {
        TableActionType.AddAssetsTag or TableActionType.DeleteAssetsTag => DocTagType.Assets,
        TableActionType.AddOrgUsersTag or TableActionType.DeleteOrgUsersTag => DocTagType.OrgUser,
        TableActionType.AddPeersTag or TableActionType.DeletePeersTag => DocTagType.Peer,
        TableActionType.AddDevicesTag or TableActionType.DeleteDevicesTag => DocTagType.Device,
        TableActionType.AddLocationsTag or TableActionType.DeleteLocationsTag => DocTagType.Location,
        _ => throw new IndexOutOfRangeException()
    };

    /// <summary>
    /// The row count is formatted into the localized confirm text; for 3 selected rows the
    /// placeholder becomes 3. A cancelled confirm returns false, with no server call, toast or
    /// reload.
    /// </summary>
    private async Task<bool> Delete(int[] ids)
    {
        if (await Js.Confirm(string.Format(LocalizationHelper.Localize<TableActions<TItem>>(this, "DeleteConfirm")!, ids.Length), "brilalin-trash", true))
        {
            await using var spinner = await Js.ShowSpinner();
            await Doc.DeleteMultiple(DocItemType, UserId, ids);
            return true;
        }
        return false;
    }

    /// <summary>
    /// Removes the handler added in OnInitializedAsync so the table stops calling into this
    /// component after it is removed.
    /// </summary>
    public void Dispose()
    {
        SimpleTable.OnSelectedChangedEvent -= OnSelectedChanged;
        GC.SuppressFinalize(this);
    }

    #endregion

    #region RENDERING

    /// <summary>
    /// The dropdown and button appear only with edit access, but the dialog is always rendered so
    /// its reference capture is in place. Sequence numbers are fixed literals, as Blazor's diffing
    /// expects.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_hasEditAccess)
        {
            builder.OpenComponent<DropdownSelector<TableActionType>>(0);
            builder.AddComponentParameter(1, "Class", "table-actions-selector mr-1");
            builder.AddComponentParameter(2, "Items", _items);
            builder.AddComponentParameter(3, "Disabled", IsActionSelectionDisabled);
            builder.AddComponentParameter(4, "SelectedValue", _selectedAction);
            builder.AddComponentParameter(5, "SelectedValueChanged", EventCallback.Factory.Create<TableActionType>(this, OnSelectedActionChanged));
            builder.AddComponentParameter(6, "DefaultLabel", TableActionType.None.Localize());
            builder.AddComponentParameter(7, "HideCheckmarks", true);
            builder.CloseComponent();

            // In apply-on-select mode there is no button, because choosing in the dropdown applies
            // the action directly.
            if (!ApplyOnSelect)
            {
                builder.OpenComponent<Button>(8);
                builder.AddComponentParameter(9, "Class", "mr-1");
                builder.AddComponentParameter(10, "IconClass", "fas fa-check");
                builder.AddComponentParameter(11, "OnClick", EventCallback.Factory.Create(this, OnApplyClick));
                builder.AddComponentParameter(12, "Disabled", _disabled);
                builder.AddAttribute(13, "ChildContent", (RenderFragment)(content =>
                    content.AddContent(14, LocalizationHelper.Localize<TableActions<TItem>>(this, "Apply"))));
                builder.CloseComponent();
            }
        }

        builder.OpenComponent<ModalDialog>(15);
        builder.AddComponentParameter(16, "Title", _selectedAction.Localize());
        builder.AddComponentParameter(17, "TitleIconClass", ShowActionIcons && DocItemType != DocItemType.Documents ? GetActionIcon(_selectedAction) : null);
        builder.AddComponentParameter(18, "Width", "560px");
        builder.AddComponentParameter(19, "Centered", true);
        builder.AddComponentParameter(20, "OnOkButtonClick", EventCallback.Factory.Create(this, OnDialogOk));
        builder.AddComponentParameter(21, "CancelAccess", (AuthAccessType?)AuthAccessType.View);
        builder.AddComponentParameter(22, "OnClosed", EventCallback.Factory.Create(this, OnDialogClosed));
        builder.AddAttribute(23, "ChildContent", (RenderFragment)BuildDialogFields);
        // Sets the instance behind the ModalDialog property once the dialog has been rendered.
        builder.AddComponentReferenceCapture(152, value => _modalDialog = (ModalDialog)value);
        builder.CloseComponent();
    }

    /// <summary>
    /// Fields are chosen by _selectedAction. For None, Delete and the custom actions only the empty
    /// wrapper div is rendered.
    /// </summary>
    private void BuildDialogFields(RenderTreeBuilder builder)
    {
        builder.OpenElement(24, "div");
        builder.AddAttribute(25, "class", "table-action-dialog-fields");

        switch (_selectedAction)
        {
            case TableActionType.SetRequiresAuthorization:
                builder.OpenComponent<EditorWithLabel>(27);
                builder.AddComponentParameter(28, "Label", LocalizationHelper.Localize<TableActions<TItem>>(this, "LabelRequiresAuthorization"));
                // The checkbox id is known only after its reference is captured, so on the first
                // render ForAttr is null.
                builder.AddComponentParameter(29, "ForAttr", _ckbRequiresAuthorization?.GetId());
                builder.AddAttribute(30, "ChildContent", (RenderFragment)(field =>
                {
                    field.OpenComponent<CheckBox>(31);
                    field.AddComponentParameter(32, "Checked", RequiresAuthorization);
                    field.AddComponentParameter(33, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => RequiresAuthorization = value));
                    field.AddComponentReferenceCapture(34, value => _ckbRequiresAuthorization = (CheckBox)value);
                    field.CloseComponent();
                }));
                builder.CloseComponent();
                break;

            case TableActionType.AddPeersTag or TableActionType.DeletePeersTag:
                // Each AddSelectorField call uses sequence through sequence+10, so the starts 35,
                // 45, 55, 65, 75 and 85 keep the ranges apart. The last call ends at 95, so the
                // period editor starts at 96.
                AddSelectorField<PeersSelector>(builder, 35, "LabelPeers", _peers, value => _peers = value);
                break;

            case TableActionType.AddAssetsTag or TableActionType.DeleteAssetsTag:
                AddSelectorField<AssetsSelector>(builder, 45, "AssetsTags", _assets, value => _assets = value);
                break;

            case TableActionType.AddDevicesTag or TableActionType.DeleteDevicesTag:
                AddSelectorField<DevicesSelector>(builder, 55, "LabelDevices", _devices, value => _devices = value);
                break;

            case TableActionType.AddLocationsTag or TableActionType.DeleteLocationsTag:
                AddSelectorField<LocationsDropdownSelector>(builder, 65, "LabelLocations", _locations, value => _locations = value);
                break;

            case TableActionType.AddOrgUsersTag or TableActionType.DeleteOrgUsersTag:
                AddSelectorField<OrgUsersSelector>(builder, 75, "LabelOrgUsers", _orgUsers, value => _orgUsers = value);
                break;

            case TableActionType.AddPeersWithAccess or TableActionType.DeletePeersWithAccess:
                // Only the peers-with-access selector turns on AddParentUserPeersRecursive.
                AddSelectorField<PeersSelector>(builder, 85, "LabelPeers", _peersWithAccess, value => _peersWithAccess = value, true);

                // Only adding access takes a period; removing access sends the peers alone.
                if (_selectedAction == TableActionType.AddPeersWithAccess)
                {
                    builder.OpenComponent<EditorWithLabel>(96);
                    builder.AddComponentParameter(97, "Label", LocalizationHelper.Localize<TableActions<TItem>>(this, "LabelPeriod"));
                    builder.AddAttribute(98, "ChildContent", (RenderFragment)(field =>
                    {
                        field.OpenComponent<DropdownSelector<DocAccessPeriod>>(99);
                        field.AddComponentParameter(100, "Class", "table-action-dialog-selector dropdown-selector-field");
                        field.AddComponentParameter(101, "Items", _periods);
                        field.AddComponentParameter(102, "OnItemSelected", EventCallback.Factory.Create<DocAccessPeriod>(this, OnDialogSelectorChanged));
                        field.AddComponentParameter(103, "SelectedValue", _selectedPeriod);
                        field.AddComponentParameter(104, "SelectedValueChanged", EventCallback.Factory.Create<DocAccessPeriod>(this, value => _selectedPeriod = value));
                        field.CloseComponent();
                    }));
                    builder.CloseComponent();
                }
                break;

            case TableActionType.SendPassword:
                builder.OpenComponent<EditorWithLabel>(105);
                builder.AddComponentParameter(106, "Label", LocalizationHelper.Localize<TableActions<TItem>>(this, "LabelEmail"));
                builder.AddAttribute(107, "ChildContent", (RenderFragment)(field =>
                {
                    field.OpenComponent<TextInput<string>>(108);
                    field.AddComponentParameter(109, "Required", true);
                    // Each edit re-runs ValidateModal so OK tracks whether the email matches.
                    field.AddComponentParameter(110, "OnChanged", EventCallback.Factory.Create(this, ValidateModal));
                    field.AddComponentParameter(111, "Value", _emailToSendPasswords);
                    field.AddComponentParameter(112, "ValueChanged", EventCallback.Factory.Create<string>(this, value => _emailToSendPasswords = value));
                    field.CloseComponent();
                }));
                builder.CloseComponent();

                builder.OpenComponent<EditorWithLabel>(114);
                builder.AddComponentParameter(115, "Label", LocalizationHelper.Localize<TableActions<TItem>>(this, "LabelExpirationTime"));
                builder.AddAttribute(116, "ChildContent", (RenderFragment)(field =>
                {
                    field.OpenComponent<DropdownSelector<PasswordExpirationPeriod>>(117);
                    field.AddComponentParameter(118, "Class", "table-action-dialog-selector dropdown-selector-field");
                    field.AddComponentParameter(119, "Items", _passwordExpirationPeriods);
                    field.AddComponentParameter(120, "OnItemSelected", EventCallback.Factory.Create<PasswordExpirationPeriod>(this, OnDialogSelectorChanged));
                    field.AddComponentParameter(121, "SelectedValue", _tokenExpirationHours);
                    field.AddComponentParameter(122, "SelectedValueChanged", EventCallback.Factory.Create<PasswordExpirationPeriod>(this, value => _tokenExpirationHours = value));
                    field.CloseComponent();
                }));
                builder.CloseComponent();

                builder.OpenComponent<EditorWithLabel>(124);
                builder.AddComponentParameter(125, "Label", LocalizationHelper.Localize<TableActions<TItem>>(this, "LabelRequiresAuthorization"));
                builder.AddComponentParameter(126, "ForAttr", _ckbSendPasswordsRequiresAuthorization?.GetId());
                builder.AddAttribute(127, "ChildContent", (RenderFragment)(field =>
                {
                    field.OpenComponent<CheckBox>(128);
                    // An enforced setting locks the checkbox, so the value set at init is the one
                    // sent.
                    field.AddComponentParameter(129, "Disabled", _isSendPasswordsRequiresAuthorizationEnforced);
                    field.AddComponentParameter(130, "Checked", _sendPasswordsRequiresAuthorization);
                    field.AddComponentParameter(131, "CheckedChanged", EventCallback.Factory.Create<bool>(this, value => _sendPasswordsRequiresAuthorization = value));
                    field.AddComponentReferenceCapture(132, value => _ckbSendPasswordsRequiresAuthorization = (CheckBox)value);
                    field.CloseComponent();
                }));
                builder.CloseComponent();
                break;

            case TableActionType.ExportFromPfx:
                builder.OpenElement(133, "div");
                builder.AddAttribute(134, "class", "table-action-dialog-checkboxes");
                // Each export checkbox uses sequence through sequence+4, so 136–140, 141–145 and
                // 147–151 do not overlap.
                AddExportCheckBox(builder, 136, "ExportCrt", _exportCertificateToCrt, value => _exportCertificateToCrt = value);
                if (_canExportPrivateKeys)
                {
                    AddExportCheckBox(builder, 141, "ExportKey", _exportCertificateToKey, value => _exportCertificateToKey = value);
                    AddExportCheckBox(builder, 147, "ExportPem", _exportCertificateToPem, value => _exportCertificateToPem = value);
                }
                builder.CloseElement();
                break;
        }

        builder.CloseElement();
    }

    /// <summary>
    /// Offsets are fixed per parameter; sequence+7 is simply skipped when the flag is false, so the
    /// later parameters keep the same sequence numbers either way. Selection changes go through
    /// selectedItemsChanged, and OnChanged re-runs ValidateModal.
    /// </summary>
    private void AddSelectorField<TSelector>(RenderTreeBuilder builder, int sequence, string labelKey, Select2Item[] selectedItems,
                                             Action<Select2Item[]> selectedItemsChanged, bool addParentUserPeersRecursive = false)
        where TSelector : Microsoft.AspNetCore.Components.IComponent
    {
        builder.OpenComponent<EditorWithLabel>(sequence);
        builder.AddComponentParameter(sequence + 1, "Label", LocalizationHelper.Localize<TableActions<TItem>>(this, labelKey));
        builder.AddAttribute(sequence + 2, "ChildContent", (RenderFragment)(field =>
        {
            field.OpenComponent<TSelector>(sequence + 3);
            field.AddComponentParameter(sequence + 4, "Class", "table-action-dialog-selector");
            field.AddComponentParameter(sequence + 5, "Multiple", true);
            field.AddComponentParameter(sequence + 6, "UserId", UserId);
            if (addParentUserPeersRecursive)
                field.AddComponentParameter(sequence + 7, "AddParentUserPeersRecursive", true);
            field.AddComponentParameter(sequence + 8, "OnChanged", EventCallback.Factory.Create<int[]>(this, ValidateModal));
            field.AddComponentParameter(sequence + 9, "SelectedItems", selectedItems);
            field.AddComponentParameter(sequence + 10, "SelectedItemsChanged", EventCallback.Factory.Create<Select2Item[]>(this, selectedItemsChanged));
            field.CloseComponent();
        }));
        builder.CloseComponent();
    }

    /// <summary>
    /// The CheckBox writes its value back through checkedChanged, and OnChanged re-runs
    /// ValidateModal so the export OK button follows the checked formats.
    /// </summary>
    private void AddExportCheckBox(RenderTreeBuilder builder, int sequence, string labelKey, bool isChecked, Action<bool> checkedChanged)
    {
        builder.OpenComponent<CheckBox>(sequence);
        builder.AddComponentParameter(sequence + 1, "Label", LocalizationHelper.Localize<TableActions<TItem>>(this, labelKey));
        builder.AddComponentParameter(sequence + 2, "OnChanged", EventCallback.Factory.Create<bool>(this, ValidateModal));
        builder.AddComponentParameter(sequence + 3, "Checked", isChecked);
        builder.AddComponentParameter(sequence + 4, "CheckedChanged", EventCallback.Factory.Create<bool>(this, checkedChanged));
        builder.CloseComponent();
    }

    #endregion
}
