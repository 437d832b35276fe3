using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Devices;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebDavPortal.Client.ApiProxies;

/// <summary>
/// Client-side proxy for device management API endpoints.
/// </summary>
public class DevicesProxy : ProxyBase<IDevicesController>, IDevicesController
{
	/// <summary>
	/// Initializes an instance of the <see cref="DevicesProxy"/> class.
	/// </summary>
	public DevicesProxy(
		IHttpClientFactory httpClientFactory,
		NavigationManager navigationManager)
		: base(httpClientFactory, navigationManager)
	{}

	/// <inheritdoc />
	public async Task<ManagedDeviceUi[]> GetMyManagedDevices()
		=> await this.Post<ManagedDeviceUi[]>("Devices/GetMyManagedDevices", new { }, default, default);

	/// <inheritdoc />
	public async Task<ManagedDeviceUi[]> GetMyManagedDevices(CancellationToken? cancellationToken, TimeSpan? timeout)
		=> await this.Post<ManagedDeviceUi[]>("Devices/GetMyManagedDevices", new { }, cancellationToken, timeout);

	/// <inheritdoc />
	public async Task<DeviceConnectInfoUi> GetConnectUrl(string? deviceId)
		=> await this.PostNullable<DeviceConnectInfoUi>("Devices/GetConnectUrl", deviceId, default, default);

	/// <inheritdoc />
	public async Task<DeviceConnectInfoUi> GetConnectUrl(string? deviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
		=> await this.PostNullable<DeviceConnectInfoUi>("Devices/GetConnectUrl", deviceId, cancellationToken, timeout);

	/// <inheritdoc />
	public async Task<MobileDeviceUi[]> GetMyMobileDevices()
		=> await this.Post<MobileDeviceUi[]>("Devices/GetMyMobileDevices", new { }, default, default);

	/// <inheritdoc />
	public async Task<MobileDeviceUi[]> GetMyMobileDevices(CancellationToken? cancellationToken, TimeSpan? timeout)
		=> await this.Post<MobileDeviceUi[]>("Devices/GetMyMobileDevices", new { }, cancellationToken, timeout);
}
