/*
 * Loads one device's statistics once, when the component initializes, by calling the injected
 * devices controller with the DeviceId parameter, and raises a loading flag around the call. A
 * failed call is shown as a toast through JS interop instead of being rethrown. It also maps a
 * health band to a CSS class.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;

public partial class DeviceStats : ComponentBase
{
    [Inject]
    public required IDevicesController DevicesController { get; set; }
    [Inject]
    public required IJSRuntime Js { get; set; }
    [Parameter]
    public int DeviceId { get; set; }

    /// <summary>
    /// Stays null if the call throws.
    /// </summary>
    private DeviceStatsUi? _stats;
    private bool _isLoading = false;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        _isLoading = true;

        try
        {
            _stats = await DevicesController.GetDeviceStats(DeviceId);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        // Reached after success or a caught failure.
        _isLoading = false;
    }

    /// <summary>
    /// Any other value, including undefined enum values, gets the critical class.
    /// </summary>
    private static string BandClass(DexBandUi band) => band switch
    {
        DexBandUi.Healthy => "dex-band--healthy",
        DexBandUi.Caution => "dex-band--caution",
        DexBandUi.Degraded => "dex-band--degraded",
        _ => "dex-band--critical"
    };
}
