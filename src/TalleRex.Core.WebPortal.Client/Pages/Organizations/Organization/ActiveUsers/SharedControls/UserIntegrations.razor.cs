using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Connectors;
using TalleRex.Core.WebPortal.Dto.Connectors;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

/// <summary>
/// Admin tab of the user details panel: lists the licenses this account holds across every
/// connector, lets an admin assign one more and revoke one held licence. Revoke is routed through
/// the server by <c>(ConnectionId, Sku)</c> only and asks for confirmation. The tab also shows the
/// account's access groups and mailbox storage.
/// </summary>
public partial class UserIntegrations
{
    /// <summary>
    /// Injected by Blazor - the typed REST proxy to the connectors controller.
    /// </summary>
    [Inject]
    protected IConnectorsController ConnectorsController { get; set; } = null!;

    /// <summary>
    /// Injected by Blazor - the JS runtime behind the confirm dialog and the toasts.
    /// </summary>
    [Inject]
    protected IJSRuntime Js { get; set; } = null!;

    /// <summary>
    /// The account whose licences are shown.
    /// </summary>
    [Parameter]
    public int AccountId { get; set; }

    /// <summary>
    /// Organization item id the user belongs to; scopes the connector calls.
    /// </summary>
    [Parameter]
    public int OrgItemId { get; set; }

    /// <summary>
    /// Package id of the hosting service backing the account.
    /// </summary>
    [Parameter]
    public int PackageId { get; set; }

    /// <summary>
    /// The user is soft-deleted. The panel then hides the assign picker and the access groups and
    /// skips loading the assignable catalogue.
    /// </summary>
    [Parameter]
    public bool IsDeletedUser { get; set; }

    /// <summary>
    /// The held licences.
    /// </summary>
    private ConnectorUserLicenseUi[] _held = [];

    /// <summary>
    /// The assignable catalogue.
    /// </summary>
    private ConnectorLicenseUi[] _catalogue = [];

    /// <summary>
    /// The seat-picker options: every catalogue licence not already held, labelled with its connector
    /// and name. A disabled first option is the "select a license" cue.
    /// </summary>
    private DropdownItem<string>[] _assignableOptions = [];

    /// <summary>
    /// The mailbox fill metrics, one row per connector the server reports.
    /// </summary>
    private ConnectorUserStorageUi[] _storage = [];

    /// <summary>
    /// The access groups the account could be in; an empty array until loaded.
    /// </summary>
    private ConnectorUserAccessGroupStatusUi[] _accessGroups = [];

    /// <summary>
    /// The selected seat-picker option (<c>ConnectionId|Sku</c>), or null for the disabled cue.
    /// </summary>
    private string? _selectedOptionKey;

    /// <summary>
    /// An assign call is in flight (disables the picker + button while the spinner is up).
    /// </summary>
    private bool _isAssigning;

    /// <summary>
    /// The <c>ConnectionId|Sku</c> key of the licence a revoke is in flight for.
    /// </summary>
    private string? _revokingKey;

    /// <summary>
    /// The held-licences table, for the inline refresh after an assign / revoke.
    /// </summary>
    private SimpleTable<ConnectorUserLicenseUi>? _table;

    /// <summary>
    /// The access-groups table, for the inline refresh after an assign / revoke.
    /// </summary>
    private SimpleTable<ConnectorUserAccessGroupStatusUi>? _accessGroupsTable;

    /// <summary>
    /// The held-licences table row key - the <c>ConnectionId|Sku</c> pair.
    /// </summary>
    private static string RowKey(ConnectorUserLicenseUi l) => OptionKey(l.ConnectionId, l.Sku);

    /// <summary>
    /// The picker option / revoke key - the connection id and the SKU joined with a stable separator.
    /// </summary>
    private static string OptionKey(int connectionId, string sku) =>
        connectionId.ToString(CultureInfo.InvariantCulture) + "|" + sku;

    /// <inheritdoc />
    protected override async Task OnInitializedAsync()
    {
        // A deleted user never gets the catalogue or access groups loaded, so the picker stays
        // empty and the access-groups panel stays hidden. Storage still loads for deleted users.
        if (!IsDeletedUser)
        {
            await LoadCatalogueAsync();
            await LoadAccessGroupsAsync();
        }

        await LoadStorageAsync();

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// Loads the account's access-group memberships, turning a failure into an empty list after
    /// an error toast.
    /// </summary>
    private async Task LoadAccessGroupsAsync()
    {
        try
        {
            _accessGroups = await ConnectorsController.GetUserAccessGroupStatus(OrgItemId, AccountId);
        }
        catch (Exception ex)
        {
            // Resetting to empty keeps the access-groups panel hidden, because the markup renders
            // it only when the array is non-empty.
            _accessGroups = [];
            await ErrorHelper.ToastError(Js,
                ex,
                LocalizationHelper.Localize<UserIntegrations>(this, "Error_AccessGroupsLoadFailed"));
        }
    }

    /// <summary>
    /// SimpleTable data source - resolves to the already loaded access-group statuses.
    /// </summary>
    private Task<ConnectorUserAccessGroupStatusUi[]> GetAccessGroupsAsync() =>
        Task.FromResult(_accessGroups);

    /// <summary>
    /// Builds the membership cell's label from the tri-state - "Member" / "Not a member" /
    /// "Unknown" — followed by the group's sync status when it is not OK.
    /// </summary>
    private string MembershipText(ConnectorUserAccessGroupStatusUi row)
    {
        // IsMember is a nullable tri-state. Null means membership could not be determined and is
        // shown as Unknown.
        string state = row.IsMember switch
        {
            true => LocalizationHelper.Localize<UserIntegrations>(this, "AccessGroup_Member"),
            false => LocalizationHelper.Localize<UserIntegrations>(this, "AccessGroup_NotMember"),
            _ => LocalizationHelper.Localize<UserIntegrations>(this, "AccessGroup_Unknown"),
        };

        // The group's sync status is appended only when it is not Ok, for example "Member — "
        // followed by the localized status.
        return row.GroupStatus == ConnectorAccessGroupStatusUi.Healthy
            ? state
            : $"{state} — {LocalizationHelper.Localize(row.GroupStatus)}";
    }

    /// <summary>
    /// Formats the row's last re-read instant, or the dash when it was never read.
    /// </summary>
    private static string AsOf(DateTimeOffset? value) =>
        value is DateTimeOffset utc ? utc.ToLocalTime().ToString("g", CultureInfo.CurrentCulture) : "—";

    /// <summary>
    /// Loads the mailbox fill metrics, swallowing failures so an unreachable connector / unowned
    /// account simply leaves the panel hidden.
    /// </summary>
    private async Task LoadStorageAsync()
    {
        try
        {
            _storage = await ConnectorsController.GetUserStorage(OrgItemId, AccountId);
        }
        catch (Exception)
        {
            // No toast is shown here. An empty array just hides the storage panel.
            _storage = [];
        }
    }

    /// <summary>
    /// SimpleTable data source - the loaded storage rows.
    /// </summary>
    private Task<ConnectorUserStorageUi[]> GetUserStorageAsync() =>
        Task.FromResult(_storage);

    /// <summary>
    /// Loads the org-wide assignable catalogue, turning failures into an empty catalogue after an
    /// error toast (the picker then shows only the disabled cue and the table still lists the held
    /// licences).
    /// </summary>
    private async Task LoadCatalogueAsync()
    {
        try
        {
            _catalogue = await ConnectorsController.GetLicensesForProvisioning(OrgItemId);
        }
        catch (Exception ex)
        {
            // With an empty catalogue the picker holds only the placeholder, but the held-licences
            // table still loads on its own.
            _catalogue = [];
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<UserIntegrations>(this, "Error_LoadFailed"));
        }

        RebuildAssignableOptions();
    }

    /// <summary>
    /// SimpleTable data source - the account's held licences. Every SimpleTable Reload (the initial
    /// one included) invokes the delegate, so rebuilding the picker here keeps it consistent with
    /// the held licences.
    /// </summary>
    private async Task<ConnectorUserLicenseUi[]> GetUserLicensesAsync()
    {
        try
        {
            _held = await ConnectorsController.GetUserLicenses(OrgItemId, AccountId);
        }
        catch (Exception ex)
        {
            // A failed load shows an empty table, and the picker is still rebuilt from the empty
            // held list.
            _held = [];
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<UserIntegrations>(this, "Error_LoadFailed"));
        }

        // The table reload fetches the held licences, so the picker is rebuilt here against the
        // fresh held list. Otherwise a just-assigned licence would stay selectable, or a
        // just-revoked one would stay hidden.
        RebuildAssignableOptions();
        return _held;
    }

    /// <summary>
    /// The SKU column shows only when some row's SKU differs from its name.
    /// </summary>
    private bool ShowSkuColumn =>
        _held.Any(l => !string.Equals(l.Sku, l.Name, StringComparison.OrdinalIgnoreCase));

    /// <summary>
    /// Rebuilds the seat-picker options from the catalogue minus the already-held licences.
    /// Dropping the selection when its option disappeared keeps the Assign button and the
    /// server-side guard honest.
    /// </summary>
    private void RebuildAssignableOptions()
    {
        // For a deleted user the picker is never rendered, so the options stay at their initial
        // empty array.
        if (IsDeletedUser)
        {
            return;
        }

        // SKUs are matched ignoring case, so a held "e3" hides a catalogue "E3" on the same
        // connection.
        HashSet<string> alreadyHeld = _held.Select(RowKey).ToHashSet(StringComparer.OrdinalIgnoreCase);

        _assignableOptions =
        [
            new DropdownItem<string>
            {
                // The null key makes the placeholder unassignable. Selecting it leaves
                // _selectedOptionKey null, which keeps Assign disabled.
                Key = null,
                Label = LocalizationHelper.Localize<UserIntegrations>(this, "Placeholder_SelectLicense"),
            },
            .. _catalogue
               .Where(l => !alreadyHeld.Contains(OptionKey(l.ConnectionId, l.Sku)))
               .OrderBy(l => l.ConnectionName)
               .ThenBy(l => l.Name)
               .Select(l => new DropdownItem<string>
               {
                   Key = OptionKey(l.ConnectionId, l.Sku),

                   // The remaining-seat count is shown only when the licence reports one.
                   Label = l.Available is null
                       ? l.ConnectionName + " — " + l.Name
                       : $"{l.ConnectionName} — {l.Name} ({LocalizationHelper.LocalizeFormat<UserIntegrations>(this, "AvailableSeats", l.Available.Value)})",
               }),
        ];

        // A selection whose option is gone, for example because the licence became held or left
        // the catalogue, is cleared. Assign then cannot send a key the picker no longer offers.
        if (_selectedOptionKey is not null && _assignableOptions.All(o => o.Key != _selectedOptionKey))
        {
            _selectedOptionKey = null;
        }
    }

    /// <summary>
    /// Assigns the picked license, toasting the connector's own result message (success or failure).
    /// </summary>
    private async Task AssignAsync()
    {
        // This repeats the button's Disabled condition, so a click that lands while another call
        // is still running does nothing.
        if (IsBusy || string.IsNullOrEmpty(_selectedOptionKey))
        {
            return;
        }

        (int connectionId, string sku) = ParseOptionKey(_selectedOptionKey);

        _isAssigning = true;
        try
        {
            // The spinner is disposed at the end of this try block, before the finally runs. This
            // happens on success, on failure and on exception alike.
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(
                Js,
                LocalizationHelper.Localize<UserIntegrations>(this, "Spinner_Assigning"),
                true);

            ConnectorActionResultUi result = await ConnectorsController.AssignUserLicense(
                OrgItemId, AccountId, connectionId, sku);

            if (result.Success)
            {
                await JsHelper.ToastSuccess(
                    Js,
                    LocalizationHelper.LocalizeFormat<UserIntegrations>(this, "Success_Assigned", sku)
                    + Note(result.Message));

                // The selection is cleared before the reload. The assigned licence's option is
                // about to disappear, and the next assignment should start from the placeholder.
                _selectedOptionKey = null;
                await ReloadAsync();
            }
            else
            {
                await JsHelper.ToastError(
                    Js,
                    LocalizationHelper.LocalizeFormat<UserIntegrations>(this, "Error_AssignFailed", result.Message));
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(
                Js,
                ex,
                LocalizationHelper.Localize<UserIntegrations>(this, "Error_AssignFailed_Generic"));
        }
        finally
        {
            // The flag is always reset, even after an exception, so the controls never stay
            // disabled.
            _isAssigning = false;
        }
    }

    /// <summary>
    /// True while this tab has an assign or revoke call in flight, so the two controls stay
    /// mutually exclusive.
    /// </summary>
    private bool IsBusy => _isAssigning || _revokingKey is not null;

    /// <summary>
    /// Revokes a held license after a confirm-dialog gate; toasts the connector's own result.
    /// </summary>
    private async Task RevokeAsync(ConnectorUserLicenseUi license)
    {
        // The first check stops a second confirm dialog from opening while a call is already
        // running.
        if (IsBusy)
        {
            return;
        }

        // Keeper licences get their own confirmation wording. Every other connector shares the
        // generic text.
        string confirmResource = license.ConnectorKey == "Keeper"
            ? "Confirm_RevokeKeeper"
            : "Confirm_Revoke";

        bool confirmed = await JsHelper.Confirm(
            Js,
            LocalizationHelper.LocalizeFormat<UserIntegrations>(this, confirmResource, license.Name, license.ConnectionName));

        // Re-check after the dialog: another control could have started a call meanwhile.
        if (!confirmed || IsBusy)
        {
            return;
        }

        // Setting the key before the first await makes IsBusy true at once, which blocks Assign
        // and other revokes. It also drives the spinner on this row only, matched through RowKey.
        _revokingKey = RowKey(license);
        try
        {
            await using GlobalSpinner spinner = await JsHelper.ShowSpinner(
                Js,
                LocalizationHelper.Localize<UserIntegrations>(this, "Spinner_Revoking"),
                true);

            ConnectorActionResultUi result = await ConnectorsController.RevokeUserLicense(
                OrgItemId, AccountId, license.ConnectionId, license.Sku);

            if (result.Success)
            {
                await JsHelper.ToastSuccess(
                    Js,
                    LocalizationHelper.LocalizeFormat<UserIntegrations>(this, "Success_Revoked", license.Name)
                    + Note(result.Message));

                await ReloadAsync();
            }
            else
            {
                await JsHelper.ToastError(
                    Js,
                    LocalizationHelper.LocalizeFormat<UserIntegrations>(this, "Error_RevokeFailed", result.Message));
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(
                Js,
                ex,
                LocalizationHelper.Localize<UserIntegrations>(this, "Error_RevokeFailed_Generic"));
        }
        finally
        {
            // The key is always reset, so IsBusy turns false again and the row spinner stops
            // whatever the outcome.
            _revokingKey = null;
        }
    }

    /// <summary>
    /// Appends the note the connector attaches on grant / revoke to the success toast, separated
    /// by a space; empty when the outcome carries no note.
    /// </summary>
    private static string Note(string? message) =>
        string.IsNullOrWhiteSpace(message) ? string.Empty : " " + message!.Trim();

    /// <summary>
    /// Reloads the held-licences table after an assignment changed it inline - the catalogue is
    /// refreshed too, which is what flips the assignable picker. For a non-deleted user the access
    /// groups are reloaded and their table refreshed as well.
    /// </summary>
    private async Task ReloadAsync()
    {
        if (!IsDeletedUser)
        {
            // The catalogue must load before the table reload. The reload calls
            // GetUserLicensesAsync, which rebuilds the picker again from the new held list and
            // this fresh catalogue, so the final picker reflects both.
            await LoadCatalogueAsync();
        }

        // The table reference is null until the table has rendered once, so the reload is skipped
        // until then.
        if (_table is not null)
        {
            await _table.Reload();
        }

        if (!IsDeletedUser)
        {
            await LoadAccessGroupsAsync();

            // The access-groups table is rendered only when groups exist, so its reference can be
            // null even for a non-deleted user.
            if (_accessGroupsTable is not null)
            {
                await _accessGroupsTable.Reload();
            }
        }
    }

    /// <summary>
    /// Splits the picker key back into the connection id and the SKU.
    /// </summary>
    private static (int connectionId, string sku) ParseOptionKey(string key)
    {
        // Splits at the first '|' only. The invariant-culture integer part never contains '|', so
        // a SKU that itself contains '|' survives intact: "12|E3|X" gives (12, "E3|X"). Keys come
        // only from OptionKey, so the separator is always present.
        int idx = key.IndexOf('|');

        return (
            int.Parse(key[..idx], CultureInfo.InvariantCulture),
            key[(idx + 1)..]);
    }

    /// <summary>
    /// Formats an assignment / revocation instant, or the dash when it was never recorded.
    /// </summary>
    private static string Date(DateTime? value) =>
        value is DateTime d ? d.ToString("d", CultureInfo.CurrentCulture) : "—";

    /// <summary>
    /// Formats a unit monthly cost in its own currency, or the dash when no cost filled it.
    /// </summary>
    private static string Money(decimal? value, string currency) =>
        value is decimal amount ? $"{amount:0.00} {currency}" : "—";

    /// <summary>
    /// Formats a storage quantity in the most human-readable unit (1024-based thresholds, up to
    /// two decimal places).
    /// </summary>
    private static string Bytes(long? value)
    {
        // A null or negative size is shown as the dash rather than as a number.
        if (value is null or < 0)
        {
            return "—";
        }

        // The thresholds run from largest to smallest, so the first one met picks the unit. 1536
        // gives "1.5 KB", 3 × 1024³ gives "3 GB", and 1023 falls through to "1023 B".
        double[] thresholds = [1024d * 1024d * 1024d * 1024d, 1024d * 1024d * 1024d, 1024d * 1024d, 1024d];
        string[] units = ["TB", "GB", "MB", "KB"];

        for (int i = 0; i < thresholds.Length; i++)
        {
            if (value.Value >= thresholds[i])
            {
                // The "0.##" format drops trailing zeros, so an exact 2 MB prints "2 MB", while
                // 1.256 MB rounds to "1.26 MB".
                return $"{value.Value / thresholds[i]:0.##} {units[i]}";
            }
        }

        return $"{value.Value} B";
    }
}
