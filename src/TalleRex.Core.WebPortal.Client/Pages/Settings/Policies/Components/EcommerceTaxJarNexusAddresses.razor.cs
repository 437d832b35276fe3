/*
 * Lets a user add, edit and delete nexus addresses through IEcommerceController, then reloads the
 * address table after each successful change. _currentAddress is the shared edit buffer: StartEdit
 * loads a row into it, AddAddress or UpdateAddress sends it, and Reset replaces it with a blank
 * address after success. Each change shows a modal spinner, then a localized success or error
 * toast. Add and update are skipped unless a token is available, and update and delete are skipped
 * for addresses whose Id is 0. On initialization the component records whether the current user is
 * an administrator.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Ecommerce;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;

public partial class EcommerceTaxJarNexusAddresses : ComponentBase
{
    /// <summary>
    /// Table whose Reload(true) refreshes the rows after every change; the null-forgiving uses
    /// assume it is set before any add, update or delete runs.
    /// </summary>
    private ISimpleTable? _table;
    /// <summary>
    /// Address being created or edited; an Id of 0 marks a new, unsaved address.
    /// </summary>
    private IdentityAddressUi _currentAddress = new();
    /// <summary>
    /// True only when the current user's role is Administrator; false when there is no user.
    /// </summary>
    private bool _isAdmin;

    [Inject]
    protected IEcommerceController Controller { get; set; } = null!;

    [Inject]
    protected IconsService Icons { get; set; } = null!;

    [Inject]
    protected IJSRuntime JS { get; set; } = null!;

    [Inject]
    protected AuthStateProvider AuthStateProvider { get; set; } = null!;

    [Parameter]
    public string? ApiToken { get; set; }

    [Parameter]
    public int UserId { get; set; }

    [Parameter]
    public bool UseExistingApiToken { get; set; }

    /// <summary>
    /// A whitespace-only ApiToken counts as missing unless UseExistingApiToken is set. For example,
    /// ApiToken "  " with the flag false gives false.
    /// </summary>
    private bool HasToken =>
        UseExistingApiToken || !string.IsNullOrWhiteSpace(ApiToken);

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        var user = await AuthStateProvider.GetCurrentUser();
        _isAdmin = user?.Role == UserRoleUi.Administrator;
    }

    private void StartEdit(IdentityAddressUi address)
    {
        // Makes this row the address that UpdateAddress sends.
        _currentAddress = address;
    }

    private async Task AddAddress()
    {
        if (!HasToken)
        {
            return;
        }

        try
        {
            // Disposing the spinner at the end of the try block hides it before the catch shows
            // its error toast.
            await using var spinner = await JsHelper.ShowSpinner(JS, modal: true);
            // With UseExistingApiToken true and no ApiToken, an empty string is sent together with
            // the flag.
            await Controller.AddNexusAddresses(UserId, ApiToken ?? string.Empty, UseExistingApiToken, _currentAddress);
            await JsHelper.ToastSuccess(
                JS,
                LocalizationHelper.Localize<EcommerceTaxJarNexusAddresses>(this, "Message_AddressCreateSuccess"),
                timeout: 5000);

            await _table!.Reload(true);
            // Clears the form only after the save and reload succeed, so a failed save keeps the
            // user's input.
            Reset();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(
                JS,
                ex,
                LocalizationHelper.Localize<EcommerceTaxJarNexusAddresses>(this, "Message_AddressCreateFailed"),
                timeoutMs: 5000);
        }
    }

    private async Task UpdateAddress()
    {
        // An Id of 0 means the address was never saved, so there is nothing to update.
        if (!HasToken || _currentAddress.Id == 0)
        {
            return;
        }

        try
        {
            await using var spinner = await JsHelper.ShowSpinner(JS, modal: true);
            await Controller.UpdateNexusAddresses(UserId, ApiToken ?? string.Empty, UseExistingApiToken, _currentAddress);
            await JsHelper.ToastSuccess(
                JS,
                LocalizationHelper.Localize<EcommerceTaxJarNexusAddresses>(this, "Message_AddressUpdateSuccess"),
                timeout: 5000);

            await _table!.Reload(true);
            Reset();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(
                JS,
                ex,
                LocalizationHelper.Localize<EcommerceTaxJarNexusAddresses>(this, "Message_AddressUpdateFailed"),
                timeoutMs: 5000);
        }
    }

    /// <summary>
    /// Asks for confirmation first and deletes by Id only; UserId and the token are not passed.
    /// </summary>
    private async Task ConfirmDeleteAddress(IdentityAddressUi address)
    {
        // An Id of 0 means the address was never saved, so there is nothing to delete.
        if (address.Id == 0)
        {
            return;
        }

        var confirm = await JsHelper.Confirm(
            JS,
            LocalizationHelper.Localize<EcommerceTaxJarNexusAddresses>(this, "Message_ConfirmDeleteAddress"));
        // If the user declines, nothing is deleted and the table is not reloaded.
        if (confirm)
        {
            await _table!.Reload(true);
            try
            {
                await using var spinner = await JsHelper.ShowSpinner(JS, modal: true);
                await Controller.DeleteNexusAddresses(address.Id);
                await JsHelper.ToastSuccess(
                    JS,
                    LocalizationHelper.Localize<EcommerceTaxJarNexusAddresses>(this, "Message_AddressDeleteSuccess"),
                    timeout: 5000);

                await _table!.Reload(true);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(
                    JS,
                    ex,
                    LocalizationHelper.Localize<EcommerceTaxJarNexusAddresses>(this, "Message_AddressDeleteFailed"),
                    timeoutMs: 5000);
            }
        }
    }

    private void Reset()
    {
        _currentAddress = new IdentityAddressUi();
    }
}
