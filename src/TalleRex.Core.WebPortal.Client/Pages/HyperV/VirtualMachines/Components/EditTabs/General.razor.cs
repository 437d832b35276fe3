/*
 * Shows a virtual machine's general details and keeps them current by polling. On initialization
 * it loads the VM item. If provisioning failed, it sets an error flag and stops there. Otherwise
 * it checks the management permission, loads details, thumbnail and policies, and starts a timer
 * that reloads them. The timer is switched off during each reload and back on in finally, so a
 * slow reload is not overlapped by the next tick. Disposal releases the timer and nulls it, and
 * every timer access checks for null.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualMachines;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components.Helpers;
using Timer = System.Timers.Timer;

namespace TalleRex.Core.WebPortal.Client.Pages.HyperV.VirtualMachines.Components.EditTabs;

[Authorize]
[Layout(typeof(Shared.MainLayout))]
[Route("/hyper-v/virtual-machines/general")]
public partial class General : EditBase, IDisposable
{
    /// <summary>
    /// Polling period in milliseconds, so reloads start ten seconds apart.
    /// </summary>
    private const int TimerInterval = 10000;
    private Timer? _timer = new();
    private bool _manageAllowed;
    private VirtualMachineUi? _vm;
    private byte[]? _thumbnail;
    private VirtualMachinePoliciesModel? _policies;
    private ModalDialog? _modal;
    private UpdateHostNameModel? _updateHostNameModel;

    /// <summary>
    /// Set only when provisioning failed, in which case no permission check, data load or polling
    /// happens.
    /// </summary>
    private bool _vmError;

    private ConfirmModal<VirtualMachineRequestedStateUi>? _confirmModal;

    [Inject]
    public IServerController ServerController { get; set; }

    protected override async Task BaseOnInitializedAsync()
    {
        // This first load is used to read the provisioning status; UpdateData replaces it with the
        // general details.
        _vm = await VirtualMachinesController.GetVirtualMachineItem(Id);

        if (_vm?.ProvisioningStatus == VirtualMachineProvisioningStatusUi.Failed)
        {
            _vmError = true;
        }
        else
        {
            _manageAllowed = await VirtualMachinesController.IsVirtualMachineManagementAllowed(PackageId);

            await UpdateData();

            if (_timer != null)
            {
                // The timer does not await the returned Task, but UpdateData catches its own
                // exceptions.
                _timer.Elapsed += async (_, _) => await UpdateData();
                _timer.Interval = TimerInterval;
                _timer.Enabled = true;
            }
        }
    }

    private  async Task UpdateData()
    {
        try
        {
            // Pausing here means the next interval is counted from the end of this reload rather
            // than from the previous tick.
            if (_timer != null)
            {
                _timer.Enabled = false;
            }

            _vm = await VirtualMachinesController.GetVirtualMachineGeneralDetails(Id);

            if (!_vmError)
            {
                _thumbnail = await VirtualMachinesController.GetVirtualMachineThumbnail(Id);
            }

            _policies = await VirtualMachinesController.GetVirtualMachinePolicies(PackageId);

            StateHasChanged();
        }
        catch (Exception ex)
        {
            // Errors show as a five-second toast, and polling continues because finally re-enables
            // the timer.
            await ErrorHelper.ToastError(Js, ex, null, 5000);
        }
        finally
        {
            // If Dispose ran during the awaits, the field is null and the released timer is left
            // alone.
            if (_timer != null)
            {
                _timer.Enabled = true;
            }
        }
    }

    /// <summary>
    /// Does nothing until the modal reference has been bound.
    /// </summary>
    private  async Task OpenConfirmationModal(VirtualMachineRequestedStateUi action)
    {
        if (_confirmModal != null)
        {
            await _confirmModal.OpenModal(action);
        }
    }

    private  async Task SendCommand(VirtualMachineRequestedStateUi action)
    {
        try
        {
            // The success toast follows only a completed call. The new state appears on a later
            // poll, since no reload is triggered here.
            await VirtualMachinesController.ChangeVirtualMachineState(Id, action);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<General>(this, "SuccessVpsChangeStateRunning"), null, 5000);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<General>(this, "ErrorVpsChangeStateRunning"), 5000);
        }
    }

    private async Task UpdateHostName()
    {
        // The dialog is closed before the request, so it closes even when the update fails.
        await _modal.Close();

        try
        {
            if (_updateHostNameModel != null)
            {
                await VirtualMachinesController.UpdateVirtualMachineHostName(Id, _updateHostNameModel);
            }

            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<General>(this, "SuccessVpsChangeVmHostName"), null, 5000);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex, LocalizationHelper.Localize<General>(this, "ErrorVpsChangeVmHostName"), 5000);
        }
    }

    private async Task OpenEditHostNameModal()
    {
        // The dialog opens only once the VM and its name are loaded, because the model is built
        // from that name.
        if (_vm?.Name != null)
        {
            // Splits at the first dot only: "web.example.com" gives Name "web" and Domain
            // "example.com". With no dot, parts has one element, so Name is the whole name and
            // Domain is empty.
            string[] parts = _vm.Name.Split('.', 2);

            _updateHostNameModel = new UpdateHostNameModel
            {
                HostName = new Dto.Shared.PrincipalName
                {
                    Name = parts[0],
                    Domain = parts.Length > 1 ? parts[1] : string.Empty
                }
            };

            await _modal.OpenDialog();
        }
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only the disposing path releases the timer.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (disposing)
        {
            _timer?.Dispose();
            _timer = null;
        }
    }

    private async Task<string[]> GetDomains()
    {
        // The domain list is scoped to the current PackageId.
        return await ServerController.GetHostingAllowedDomains(PackageId);
    }
}
