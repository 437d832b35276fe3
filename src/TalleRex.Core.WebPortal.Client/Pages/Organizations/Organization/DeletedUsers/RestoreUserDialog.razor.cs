/*
 * A Blazor modal restores a deleted user account and lets the user pick which licence offers to
 * reassign. OpenDialog resets all state, asks the controller whether a restore is already running,
 * and otherwise loads licence matches, preselects the matched offer ids, records their names,
 * checks whether seats must be bought and finds which selected offers are busy before showing the
 * modal. Each selection change re-queries the busy offers. ConfirmRestore sends the selection and
 * an absolute link to the account's edit page, then closes the modal, shows a success toast and
 * raises OnRestored with the account id. Each failure is shown as an error toast.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.DeletedUsers;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.DeletedUsers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.DeletedUsers;

public partial class RestoreUserDialog : ComponentBase
{
    [Inject]
    public IDeletedUsersController DeletedUsersController { get; set; } = null!;

    [Inject]
    public IJSRuntime Js { get; set; } = null!;

    [Inject]
    public IStringLocalizer<RestoreUserDialog> Localize { get; set; } = null!;

    [Inject]
    public NavigationManager NavigationManager { get; set; } = null!;

    [Parameter, EditorRequired]
    public int OrgItemId { get; set; }

    [Parameter, EditorRequired]
    public int PackageId { get; set; }

    [Parameter]
    public EventCallback<int> OnRestored { get; set; }

    private ModalDialog? _dialogRef;
    private int _accountId;
    private string? _displayName;
    private bool _loading;
    private bool _alreadyInProgress;
    private LicenseRestoreMatchUi[]? _matches;
    private string[] _selectedOfferIds = [];
    private OffersListItem[]? _loadedOffers;
    private Dictionary<string, string> _knownOfferNames = new();
    private string[] _busyOfferIds = [];
    private bool _confirmBillableSeats;
    private bool _seatPurchaseRequired;

    /// <summary>
    /// With no offers selected, no seat confirmation is needed even when a purchase is required.
    /// </summary>
    private bool RequiresBillableSeatConfirmation => _seatPurchaseRequired && _selectedOfferIds.Length > 0;

    /// <summary>
    /// Blocks confirming while loading, while a restore is already running, while any selected
    /// offer has a licence operation in progress, or while a needed seat confirmation is unchecked.
    /// </summary>
    private bool CanConfirm => !_loading
                               && !_alreadyInProgress
                               && _busyOfferIds.Length == 0
                               && (!RequiresBillableSeatConfirmation || _confirmBillableSeats);

    /// <summary>
    /// Captured licence names that found no match; this is empty before matches load or when the
    /// restore was already in progress.
    /// </summary>
    private string[] UnmatchedLicenceNames =>
        _matches?.Where(m => !m.Matched && !string.IsNullOrEmpty(m.CapturedName)).Select(m => m.CapturedName!).ToArray() ?? [];

    private OffersListItem[] SelectedLoadedOffers =>
        _loadedOffers?.Where(o => _selectedOfferIds.Contains(o.OfferId, StringComparer.OrdinalIgnoreCase)).ToArray() ?? [];

    /// <summary>
    /// Falls back to the raw id when the offer list is not loaded or the id is not in it.
    /// </summary>
    private string[] BusyOfferNames =>
        _busyOfferIds.Select(id => _loadedOffers?.FirstOrDefault(o => o.OfferId.Equals(id, StringComparison.OrdinalIgnoreCase))?.DisplayName ?? id).ToArray();

    private static int AvailableSeats(OffersListItem offer)
    {
        // An allocated value of -1 yields 0 instead of a negative count; otherwise, for example,
        // allocated 10 and used 7 gives 3.
        if (offer.QuotaAllocatedValue == -1) return 0;
        return offer.QuotaAllocatedValue - offer.QuotaUsedValue;
    }

    public async Task OpenDialog(int accountId, string displayName)
    {
        // Every field is reset so a previous opening for another account leaves nothing behind.
        _accountId = accountId;
        _displayName = displayName;
        _selectedOfferIds = [];
        _confirmBillableSeats = false;
        _seatPurchaseRequired = false;
        _busyOfferIds = [];
        _alreadyInProgress = false;
        _matches = null;
        _loadedOffers = null;
        _knownOfferNames = new Dictionary<string, string>();
        _loading = true;
        // Renders the loading state before the controller calls are awaited.
        StateHasChanged();

        try
        {
            _alreadyInProgress = await DeletedUsersController.IsRestoreInProgress(accountId);
            // When a restore is already running, matching is skipped and _matches stays null.
            if (!_alreadyInProgress)
            {
                _matches = await DeletedUsersController.MatchLicensesForRestore(OrgItemId, accountId);
                _selectedOfferIds = _matches
                    .Where(m => m.Matched && !string.IsNullOrEmpty(m.OfferId))
                    .Select(m => m.OfferId!)
                    .ToArray();
                // The case-insensitive comparer makes ids differing only in case collide, and
                // ToDictionary then throws, which lands in the catch below.
                _knownOfferNames = _matches
                    .Where(m => m.Matched && !string.IsNullOrEmpty(m.OfferId) && !string.IsNullOrEmpty(m.DisplayName))
                    .ToDictionary(m => m.OfferId!, m => m.DisplayName!, StringComparer.OrdinalIgnoreCase);

                _seatPurchaseRequired = await DeletedUsersController.IsSeatPurchaseRequired(OrgItemId);
                await RefreshBusyOffers();
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Cleared even after a failure so the dialog does not stay in its loading state.
            _loading = false;
        }

        StateHasChanged();

        // The modal opens after loading, even when loading failed and a toast was shown.
        if (_dialogRef != null)
            await _dialogRef.OpenDialog();
    }

    private void OnLoadedLicenses(OffersListItem[] items)
    {
        _loadedOffers = items;
    }

    private async Task OnSelectedOfferIdsChanged(string[] offerIds)
    {
        _selectedOfferIds = offerIds;
        // Drops a confirmation tick that no longer applies so it is not sent with the restore.
        if (!RequiresBillableSeatConfirmation)
            _confirmBillableSeats = false;

        try
        {
            await RefreshBusyOffers();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
    }

    private void OnConfirmBillableSeatsChanged(bool value)
    {
        _confirmBillableSeats = value;
    }

    private async Task RefreshBusyOffers()
    {
        // Skips the controller call when nothing is selected.
        _busyOfferIds = _selectedOfferIds.Length == 0
            ? []
            : await DeletedUsersController.GetOffersWithLicenseOperationInProgress(OrgItemId, _selectedOfferIds);
    }

    private async Task ConfirmRestore()
    {
        // Repeats the CanConfirm check so the action does nothing while the state does not allow
        // it.
        if (!CanConfirm) return;

        _dialogRef?.SetInProcess(true);
        try
        {
            await DeletedUsersController.RestoreUser(OrgItemId, _accountId, _selectedOfferIds, _confirmBillableSeats, GetRestoredAccountLink());
            // The modal closes only after the restore call succeeds; on failure it stays open with
            // an error toast.
            await _dialogRef!.Close();
            await JsHelper.ToastSuccess(Js, LocalizationHelper.LocalizeFormat<RestoreUserDialog>(this, "Success_Restored", _displayName ?? string.Empty));

            if (OnRestored.HasDelegate)
                await OnRestored.InvokeAsync(_accountId);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Resets the in-process state whether the restore succeeded or failed.
            _dialogRef?.SetInProcess(false);
        }
    }

    private string GetRestoredAccountLink()
    {
        // Builds the edit-user URL for this package and organisation, with the account id
        // formatted in the invariant culture.
        var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_EditUser, null, PackageId, OrgItemId, new QueryParams
        {
            {
                QueryParam.SpaceExchangeServer_All_AccountId,
                _accountId.ToString(System.Globalization.CultureInfo.InvariantCulture)
            }
        });

        // Resolves the URL against the app's base address to give an absolute link.
        return NavigationManager.ToAbsoluteUri(url).ToString();
    }
}
