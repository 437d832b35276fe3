/*
 * Implements IDevicesClient over the devices controller. Both list methods turn a null response
 * into an empty array, so callers always get a list they can count. GetConnectUrlAsync returns the
 * controller's task unchanged.
 */
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Devices;

namespace TalleRex.Core.WebDavPortal.Client.Services.Workspace;

/// <summary>Remote/mobile devices for the authenticated user, over the REST api.</summary>
public class HttpDevicesClient : IDevicesClient
{
    private readonly IDevicesController _api;

    public HttpDevicesClient(IDevicesController api) => _api = api;

    public async Task<IReadOnlyList<ManagedDeviceUi>> GetManagedDevicesAsync(CancellationToken ct = default)
        => await _api.GetMyManagedDevices() ?? Array.Empty<ManagedDeviceUi>();

    public async Task<IReadOnlyList<MobileDeviceUi>> GetMobileDevicesAsync(CancellationToken ct = default)
        => await _api.GetMyMobileDevices() ?? Array.Empty<MobileDeviceUi>();

    public Task<DeviceConnectInfoUi> GetConnectUrlAsync(string deviceId, CancellationToken ct = default)
        => _api.GetConnectUrl(deviceId);
}
