/*
 * Backs a page tab that lists the email addresses of an Exchange Online mailbox and lets the user
 * add an address, make one primary, or delete addresses. PrepareData loads the address list and
 * the account's normalized UPN. Every edit first changes the in-memory _model array, and then
 * SaveChanges sends the whole array to the server. After a successful save it reloads the data and
 * refreshes the table. If a save throws, an address added in that attempt is removed again from
 * _model.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Organization.EmailAddress;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Client.Helpers;
using Control = TalleRex.Core.WebPortal.Shared.Consts.Control;
using TalleRex.Core.WebPortal.Client.Shared.FormControls;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.Mailboxes.EditTabs;
[Authorize]
[Layout(typeof(Client.Shared.MainLayout))]
[Route("/organizations/exchange-online/mailboxes/addresses")]
public partial class Addresses : EditBase
{
	/// <summary>
	/// The full address list as last loaded or edited. It is null after a failed load, so the
	/// null-conditional edits below leave it null and SaveChanges skips the server call.
	/// </summary>
	private ExchangeOnlineEmailAddressUi[] _model = null!;
    /// <summary>
    /// The address the user is adding. AddAddress clears it only when the save succeeds, so a
    /// failed attempt keeps the typed value.
    /// </summary>
    private string _userPrincipalName = string.Empty;
    private SimpleTable<ExchangeOnlineEmailAddressUi> _table = null!;

    /// <summary>
    /// False after the last availability check reported the address as taken.
    /// </summary>
    private bool _isValid = true;
    private bool _addItemInProgress;
    /// <summary>
    /// The address appended by the current AddAddress call, kept so SaveChanges can roll it back on
    /// failure. It is reset to null after a successful save.
    /// </summary>
    private ExchangeOnlineEmailAddressUi? _newAddedAddress;
    /// <summary>
    /// The normalized UPN, or empty when the account or its UPN is missing. When empty,
    /// IsLoginAlias is always false.
    /// </summary>
    private string _mailboxUpn = string.Empty;
    private bool _isOnPremiseSyncEnabled;

	protected override Tabs? Tab => Tabs.Addresses;

    protected override async Task OnInitializedAsync()
    {
        // Read before base initialization runs.
        _isOnPremiseSyncEnabled = await ExchangeOnlineMailboxController.IsOnPremiseSyncEnabled(OrgItemId, AccountId);
        await base.OnInitializedAsync();
    }

	protected override async Task PrepareData()
	{
        try
        {
            var addr = await ExchangeOnlineMailboxController.GetMailboxEmailAddress(OrgItemId, Name ?? string.Empty);
            _model = addr;

            var account = await ExchangeOnlineMailboxController.GetAccountByIdWithOnlineTypes(OrgItemId, AccountId);
            _mailboxUpn = NormalizeAddress(account?.UserPrincipalName);
        }
        catch (Exception ex)
        {
            // Nulling the model makes later add, delete and primary actions do nothing until a
            // reload succeeds.
            _model = null!;
            await ErrorHelper.ToastError(Js, ex, timeoutMs: 5000);
        }
    }

    /// <summary>
    /// True, if this address is the mailbox's login alias (UPN);
    /// such an address cannot be deleted here.
    /// </summary>
    private bool IsLoginAlias(ExchangeOnlineEmailAddressUi address)
        => !string.IsNullOrEmpty(_mailboxUpn)
           && string.Equals(NormalizeAddress(address.EmailAddress), _mailboxUpn, StringComparison.OrdinalIgnoreCase);

	private async Task AddAddress()
	{
		_addItemInProgress = true;

        var addressIsAvailable = await ExchangeOnlineMailboxController.CheckEmailAddressesAvailability(
            OrgItemId,
            new ExchangeOnlineEmailAddressUi()
            {
                EmailAddress = _userPrincipalName
            });
        // Nothing is appended when the server reports the address as unavailable.
        _isValid = addressIsAvailable;

        if (_isValid)
        {
            _newAddedAddress = new ExchangeOnlineEmailAddressUi() { EmailAddress = _userPrincipalName, IsPrimary = false };

            // The new address is always non-primary. If _model is null it stays null and
            // SaveChanges returns false.
            _model = _model?.Append(_newAddedAddress)?.ToArray();
            if (await SaveChanges())
                _userPrincipalName = string.Empty;
        }

        _addItemInProgress = false;
    }

    private async Task SetAsPrimary()
    {
        await _table.ShowLoading(async () => 
        {
            if (_model is null)
                return;

            if (_table.Selected.Any())
            {
                // Clears the current primary flag first so only one address ends up primary. The
                // first address whose EmailAddress exactly matches the first selected row
                // (case-sensitive) then becomes primary.
                var newPrimary = _model.FirstOrDefault(x => x.IsPrimary);
                if (newPrimary is not null)
                    newPrimary.IsPrimary = false;

                var newNonPrimary = _model.FirstOrDefault(x => x.EmailAddress == _table.Selected[0].EmailAddress);
                if (newNonPrimary is not null)
                    newNonPrimary.IsPrimary = true;

                await SaveChanges();
            }
        });
    }

    private async Task DeleteAddress(ExchangeOnlineEmailAddressUi item)
	{
        // A primary address is ignored without any message.
        if (item.IsPrimary)
            return;

        if (IsLoginAlias(item))
        {
            await JsHelper.ToastError(Js, this.Localize("CannotRemoveLoginAlias"), timeout: 5000);
            return;
        }

        await _table.ShowLoading(async () =>
        {
            // Removal is by reference, so only this exact instance is dropped.
            _model = _model?.Where(x => x != item).ToArray();

            await SaveChanges();
        });
	}

    private async Task DeleteAddresses()
    {
        if (_table?.Selected is null || _table.Selected.Count == 0)
            return;

        // One login alias in the selection refuses the whole batch. Otherwise the selected rows
        // are removed by reference.
        if (_table.Selected.Any(IsLoginAlias))
        {
            await JsHelper.ToastError(Js, this.Localize("CannotRemoveLoginAlias"), timeout: 5000);
            return;
        }

        await _table.ShowLoading(async () =>
        {
            _model = _model?.Where(x => !_table.Selected.Contains(x)).ToArray();

            await SaveChanges();
        });
    }

    /// <summary>
    /// Normalizes an address for comparison: drops a prefix such as "smtp:"
    /// and returns the rest trimmed and lower-cased.
    /// </summary>
    private static string NormalizeAddress(string? address)
    {
        if (string.IsNullOrEmpty(address))
            return string.Empty;
        var trimmed = address.Trim();
        var savedPosition = trimmed.IndexOf(':');
        if (savedPosition >= 0 && savedPosition < trimmed.Length - 1)
            trimmed = trimmed.Substring(savedPosition + 1);
        return trimmed.Trim().ToLowerInvariant();
    }

	private async Task<bool> SaveChanges()
	{
        try
        {
            // The spinner is disposed when the try block exits, on success or failure.
            await using var spinner = await JsHelper.ShowSpinner(Js);
            if (_model is not null)
            {
                await ExchangeOnlineMailboxController.SaveMailBoxAddresses(OrgItemId, AccountId, Name ?? string.Empty, _model);
                await JsHelper.ToastSuccess(Js, this.Localize("SuccessfullyUpdated"), timeout: 5000);

                // Reloads from the server so that _model reflects the saved state. PrepareData
                // catches its own errors and sets _model to null, which makes the next line return
                // false.
                await PrepareData();
                _table?.Reload(true);
                _newAddedAddress = null;
                // True only when the reload produced a model.
                return _model is not null;
            }
        }
        catch (Exception ex)
        {
            // Only an added address is rolled back. Local changes from deletes or primary changes
            // stay in _model after a failed save.
            if (_newAddedAddress is not null)
            {
                // Rollback
                var newAddedAddress = _model?.FirstOrDefault(x => x.EmailAddress == _newAddedAddress.EmailAddress);
                _model = _model?.Where(x => x != newAddedAddress).ToArray();
            }

            await ErrorHelper.ToastError(Js, ex, timeoutMs: 5000);
        }

        // Reached when _model was null or the save threw.
        return false;
    }

    void RedirectBack()
    {
        // Returns to the mailbox list of the same organization and package.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Control.SpaceExchangeServer_EoMailboxes, orgItemId: OrgItemId, packageId: PackageId));
    }
}
