/*
 * Implements IAccountController on the client by sending each call as a JSON POST to an Account/
 * route through ProxyBase. Each method has a second overload ending in CancellationToken? and
 * TimeSpan?, which ProxyBase's Cancellable and WithTimeout find by reflection, so those parameter
 * types and their order must match exactly.
 */
using Microsoft.AspNetCore.Components;

using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Account;

using System.Linq.Expressions;

namespace TalleRex.Core.WebDavPortal.Client.ApiProxies;

public class AccountProxy(
	IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
	: ProxyBase<IAccountController>(httpClientFactory, navigationManager), IAccountController
{
	/// <summary>
	/// Uses PostNullable, so a 204 No Content reply returns null instead of throwing.
	/// </summary>
	public async Task<string?> GetScreenConnectUrl(Guid deviceGuid)
	=> await this.PostNullable<string>("Account/GetScreenConnectUrl", deviceGuid);

	public async Task<string?> GetScreenConnectUrl(Guid deviceGuid, CancellationToken? cancellationToken, TimeSpan? timeout)
	=> await this.PostNullable<string>("Account/GetScreenConnectUrl", deviceGuid, cancellationToken, timeout);

	/// <summary>
	/// The empty anonymous object serializes to {}, and Post throws if the reply is empty or null.
	/// </summary>
	public async Task<ScreenConnectDeviceDto[]> GetScreenConnectDevices()
	=> await this.Post<ScreenConnectDeviceDto[]>("Account/GetScreenConnectDevices", new {});

	public async Task<ScreenConnectDeviceDto[]> GetScreenConnectDevices(CancellationToken? cancellationToken, TimeSpan? timeout)
	=> await this.Post<ScreenConnectDeviceDto[]>("Account/GetScreenConnectDevices", new {}, cancellationToken, timeout);
}
