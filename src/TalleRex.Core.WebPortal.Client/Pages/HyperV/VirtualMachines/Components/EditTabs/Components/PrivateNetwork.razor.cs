/*
 * Code-behind for a Blazor component that shows a virtual machine's private network adapter and
 * lets the user make a selected address primary, delete selected addresses, or add addresses
 * through a modal dialog. Details load once on initialization through GetDetails, which raises
 * _isLoading during the call and turns any exception into an error toast. Each change calls the
 * controller with the machine Id, then refetches details and reloads the table so both show server
 * state, and ends with a success toast.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components.EditTabs.Components;

public partial class PrivateNetwork
{
    [Inject]
    public IJSRuntime Js { get; set; }

    [Inject]
    public IVirtualMachinesController VirtualMachinesController { get; set; }

    [Inject]
    public NavigationManager NavigationManager { get; set; }

    [Parameter]
    public int Id { get; set; }

    [Parameter]
    public bool ManageAllowed { get; set; }

    [Parameter]
    public int PackageId { get; set; }

    /// <summary>
    /// Holds the most recently fetched adapter data; if a fetch fails, the previous value is kept.
    /// </summary>
    private NetworkAdapterDetailsUi _details;
    private SimpleTable<NetworkAdapterIPAddressUi> _table;
    private ModalDialog _modal;

    /// <summary>
    /// Bound to the add dialog and never reset here, so after a successful add the dialog reopens
    /// with the last entered values.
    /// </summary>
    PrivateNetworkEditModel _addressModel = new PrivateNetworkEditModel();
    bool _isLoading;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        await GetDetails();
    }

    private async Task GetDetails()
    {
        try
        {
            _isLoading = true;

            _details = await VirtualMachinesController.GetPrivateNetworkAdapterDetails(Id);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Clearing the flag in finally keeps the loading state from sticking after a failed
            // fetch.
            _isLoading = false;
        }
    }

    private async Task AddPrivateAddress()
    {
        await _modal?.OpenDialog();
    }

    private async Task SetPrimaryPrivate()
    {
        try
        {
            // If the table reference has not been captured yet, the action silently does nothing.
            if (_table != null)
            {
                // Only the first selected address is used; with nothing selected, First throws and
                // the catch shows the localized error toast.
                var id = _table.Selected.Select(x => x.AddressId).First();
                await VirtualMachinesController.SetVirtualMachinePrimaryPrivateIPAddress(Id, id);

                await GetDetails();
                await _table.Reload(true);

                await JsHelper.ToastSuccess(Js);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize(this, "ErrorVpsSetPrimaryIPAddress"));
        }
    }

    private async Task DeletePrivate()
    {
        // The prompt runs before the try, so a declined confirmation returns without any server
        // call.
        var confirmed = await JsHelper.Confirm(Js, LocalizationHelper.Localize(this, "DeleteMessage"));

        if (!confirmed)
            return;

        try
        {
            if (_table != null)
            {
                var ids = _table.Selected.Select(x => x.AddressId).ToArray();
                await VirtualMachinesController.DeleteVirtualMachinePrivateIPAddresses(Id, ids);

                await GetDetails();
                await _table.Reload(true);

                await JsHelper.ToastSuccess(Js);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize(this, "ErrorVpsDeleteIPAddress"));
        }
    }

    private async Task AddPrivateAddresses()
    {
        try
        {
            if (_table != null)
            {
                // A null random count is sent as 0.
                await VirtualMachinesController.AddVirtualMachinePrivateIPAddresses(Id, _addressModel.IsRandom,
                    _addressModel.RandomAddressesCount ?? 0, _addressModel.IpAddresses);

                // The dialog closes only after the server call succeeds; on an exception it stays
                // open with the entered values.
                await _modal?.Close();
                await GetDetails();
                await _table.Reload(true);

                await JsHelper.ToastSuccess(Js);
            }
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize(this, "ErrorVpsAddIPAddress"));
        }
    }
}
