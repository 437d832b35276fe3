/*
 * Handles editing the MAC address of a virtual machine's network adapters.
 * OpenUpdateMacAddressModal records the chosen adapter and copies its current MAC into
 * _macAddress, so it must run before SaveMac. SaveMac sends the update for machine Id and the
 * adapter's name, then reloads the table and shows a success toast.
 */
using System;
using System.Threading.Tasks;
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

public partial class VirtualNetwork
{
    private SimpleTable<VirtualMachineNetworkAdapterUi> _table;

    private ModalDialog _modal;

    private bool _isDynamicMAC;
    private string _macAddress;

    private VirtualMachineNetworkAdapterUi _adapter;

    [Inject] public IJSRuntime Js { get; set; }
    [Inject] public IVirtualMachinesController VirtualMachinesController { get; set; }
    [Parameter] public int Id { get; set; }

    private async Task OpenUpdateMacAddressModal(VirtualMachineNetworkAdapterUi adapter)
    {
        _adapter = adapter;

        _macAddress = adapter.MacAddress;

        await _modal?.OpenDialog();
    }

    private async Task SaveMac()
    {
        try
        {
            // Nothing is sent if no adapter was recorded or the MAC text is null, even when
            // _isDynamicMAC is set.
            if (_adapter?.Name != null && _macAddress != null)
            {
                // When _isDynamicMAC is set, null is sent in place of the typed MAC.
                await VirtualMachinesController.UpdateMacAddress(Id, _adapter.Name, _isDynamicMAC ? null : _macAddress);
                await _table?.Reload();

                await JsHelper.ToastSuccess(Js);
            }
        }
        catch (Exception e)
        {
            // A failure from the update or the reload is shown as an error toast.
            await ErrorHelper.ToastError(Js, e);
        }
    }
}
