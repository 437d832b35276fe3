using TalleRex.Core.WebDavPortal.Dto.Devices;

namespace TalleRex.Core.WebDavPortal.Client.Services.Workspace;

/// <summary>The signed-in user's managed and mobile devices, and the link to connect to one.</summary>
public interface IDevicesClient
{
    Task<IReadOnlyList<ManagedDeviceUi>> GetManagedDevicesAsync(CancellationToken ct = default);

    Task<IReadOnlyList<MobileDeviceUi>> GetMobileDevicesAsync(CancellationToken ct = default);

    Task<DeviceConnectInfoUi> GetConnectUrlAsync(string deviceId, CancellationToken ct = default);
}
