/*
 * Client-side counterpart of the IP address settings controller: paged listing, bulk delete, Excel
 * report download, server list, and add, read and update of addresses. Each method forwards one
 * route literal and one payload to ProxyBase's Post. Calls that need several values wrap them in
 * anonymous objects keyed by parameter name. The token and timeout overloads only add those two
 * values, and results pass back untouched.
 */
namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.IpAddresses;

using BlazorComponentBus;

using Microsoft.AspNetCore.Components;


public class IpAddressesProxy : ProxyBase<IIpAddressesController>, IIpAddressesController
{
    public IpAddressesProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager) { }
    
	/// <summary>
	/// The filter object is the entire payload, and the paged result comes back exactly as Post
	/// returns it.
	/// </summary>
	public async Task<TablePagedDataUi<IPAddressInfoUi>> GetIPAddressesPaged(IpAddressesTablePagedFilter filter)
	{
		return await Post<TablePagedDataUi<IPAddressInfoUi>>("Settings/IpAddresses/GetIPAddressesPaged", filter);
	}

	public async Task<TablePagedDataUi<IPAddressInfoUi>> GetIPAddressesPaged(IpAddressesTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<TablePagedDataUi<IPAddressInfoUi>>("Settings/IpAddresses/GetIPAddressesPaged", filter, cancellationToken, timeout);
	}
	/// <summary>
	/// The array of selected address ids is posted bare rather than wrapped in an object.
	/// </summary>
	public async Task DeleteIPAddresses(int[] selectedAddresses)
	{
		await Post("Settings/IpAddresses/DeleteIPAddresses", selectedAddresses);
	}

	public async Task DeleteIPAddresses(int[] selectedAddresses, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post("Settings/IpAddresses/DeleteIPAddresses", selectedAddresses, cancellationToken, timeout);
	}
	/// <summary>
	/// The report comes back as a raw byte array; nothing here inspects or converts it.
	/// </summary>
	public async Task<byte[]> GenerateSystemIPAddressesReportExcel(int serverId)
	{
		return await Post<byte[]>("Settings/IpAddresses/GenerateSystemIPAddressesReportExcel", serverId);
	}

	public async Task<byte[]> GenerateSystemIPAddressesReportExcel(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<byte[]>("Settings/IpAddresses/GenerateSystemIPAddressesReportExcel", serverId, cancellationToken, timeout);
	}
	/// <summary>
	/// No arguments are needed, so a target-typed new() serves as the payload.
	/// </summary>
	public async Task<IntKeyValueUi[]> GetServersList()
	{
		return await Post<IntKeyValueUi[]>("Settings/IpAddresses/GetServersList", new());
	}

	public async Task<IntKeyValueUi[]> GetServersList(CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<IntKeyValueUi[]>("Settings/IpAddresses/GetServersList", new(), cancellationToken, timeout);
	}
	/// <summary>
	/// AddIpAddress and GetIPAddress share IpAddressEditModel, so the read result is the same shape
	/// that add and update send.
	/// </summary>
	public async Task AddIpAddress(IpAddressEditModel model)
	{
		await Post("Settings/IpAddresses/AddIpAddress", model);
	}

	public async Task AddIpAddress(IpAddressEditModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post("Settings/IpAddresses/AddIpAddress", model, cancellationToken, timeout);
	}
	public async Task<IpAddressEditModel> GetIPAddress(int id)
	{
		return await Post<IpAddressEditModel>("Settings/IpAddresses/GetIPAddress", id);
	}

	public async Task<IpAddressEditModel> GetIPAddress(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		return await Post<IpAddressEditModel>("Settings/IpAddresses/GetIPAddress", id, cancellationToken, timeout);
	}
	/// <summary>
	/// The id travels next to the model as a separate property, { id, model }, rather than inside
	/// the model.
	/// </summary>
	public async Task UpdateIPAddress(int id, IpAddressEditModel model)
	{
		await Post("Settings/IpAddresses/UpdateIPAddress", new { id, model });
	}

	public async Task UpdateIPAddress(int id, IpAddressEditModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post("Settings/IpAddresses/UpdateIPAddress", new { id, model }, cancellationToken, timeout);
	}
	/// <summary>
	/// Here the addresses arrive as one string, passed without parsing, alongside a single model
	/// for the endpoint to apply.
	/// </summary>
	public async Task UpdateIPAddresses(string addresses, IpAddressEditModel model)
	{
		await Post("Settings/IpAddresses/UpdateIPAddresses", new { addresses, model });
	}

	public async Task UpdateIPAddresses(string addresses, IpAddressEditModel model, CancellationToken? cancellationToken, TimeSpan? timeout)
	{
		await Post("Settings/IpAddresses/UpdateIPAddresses", new { addresses, model }, cancellationToken, timeout);
	}
}
