/*
 * Checks, when the component initializes, whether a BitLocker key is stored for this disk, and
 * writes the answer into Disk.IsBitLockerKeySaved. The lookup is keyed by the device GUID and the
 * disk's own DeviceId, and _isLoading marks the time it is in flight.
 */
using AntDesign;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;

public partial class LogicalDisk : ComponentBase
{
    #region Inject

    [Inject] private IDocPasswordsController DocPasswordsController { get; set; }
    [Inject] private IJSRuntime Js { get; set; }

    #endregion

    #region Property

    [Parameter] public DiskLogical Disk { get; set; }
    [Parameter] public Guid DeviceGuid { get; set; }

    private bool _isLoading;

    #endregion

    #region Life circle

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // The finally block resets this, so a failed lookup does not leave the component stuck
            // in the loading state.
            _isLoading = true;

            //Bitlocker key saved
            if (Disk.IsBitlockerEnabled && !string.IsNullOrEmpty(Disk.DeviceId))
            {
                // The lookup runs only when BitLocker is enabled and the disk has an id; otherwise
                // the flag keeps the value it arrived with.
                Disk.IsBitLockerKeySaved =
                    await DocPasswordsController.IsBitLockerKeySaved(DeviceGuid, Disk.DeviceId);
            }
        }
        catch (Exception e)
        {
            // Errors are shown as a toast rather than thrown out of the lifecycle method.
            await ErrorHelper.ToastError(Js, e);
        }
        finally
        {
            _isLoading = false;
        }
    }

    #endregion
}
