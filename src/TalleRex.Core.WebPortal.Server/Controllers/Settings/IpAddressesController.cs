using System.Globalization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.IpAddresses;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings;

/// <summary>
/// API controller for managing IP addresses.
/// </summary>
[ApiController]
[Route("api/Settings/[controller]/[action]")]
[Authorize]
public class IpAddressesController : ControllerBaseExt, IIpAddressesController
{
    /// <summary>
    /// Initializes a new instance of the <see cref="IpAddressesController"/> class.
    /// </summary>
    /// <param name="proxies">The proxy provider.</param>
    /// <param name="authorizedUser">The authorized user provider.</param>
    public IpAddressesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
        : base(proxies, authorizedUser)
    {
    }

    /// <summary>
    /// Gets a paged list of IP addresses based on the filter.
    /// </summary>
    /// <param name="filter">The filter criteria.</param>
    /// <returns>A list of IP addresses.</returns>
    [HttpPost]
    public async Task<TablePagedDataUi<IPAddressInfoUi>> GetIPAddressesPaged(IpAddressesTablePagedFilter filter)
    {
        // A null filter is rejected at once, since its paging fields are needed to build the
        // request.
        ArgumentNullException.ThrowIfNull(filter, "filter");
            
        // Converts the zero-based page index into a row offset, so page 2 with a page size of 25
        // starts at row 50. A missing server id is sent as 0.
        var data = await Proxies.Servers.GetIPAddressesPagedAsync(
            filter.Pool, filter.ServerId ?? 0, filter.FilterColumn, filter.FilterValue, filter.OrderBy,
            filter.PageIndex * filter.PageSize, filter.PageSize);

        // Total carries the overall match count reported by the service, not the length of this
        // page, so the client can work out how many pages there are.
        return new TablePagedDataUi<IPAddressInfoUi>
        {
            Total = data.Count,
            Data = data.Items.ToArray(WebMapper.ToIPAddressInfoUi)
        };
    }

    /// <summary>
    /// Deletes the specified IP addresses.
    /// </summary>
    /// <param name="selectedAddresses">The IDs of the addresses to delete.</param>
    [HttpPost]
    public async Task DeleteIPAddresses(int[] selectedAddresses)
    {
        await Proxies.Servers.DeleteIPAddressesAsync(selectedAddresses);
    }

    /// <summary>
    /// Generates an Excel report of the system IP addresses.
    /// </summary>
    /// <param name="serverId">The ID of the server.</param>
    /// <returns>The generated report file as a byte array.</returns>
    [HttpPost]
    public async Task<byte[]> GenerateSystemIPAddressesReportExcel(int serverId)
    {
        var file = await Proxies.Servers.GenerateSystemIPAddressesReportExcelAsync(serverId);

        return file;
    }

    /// <summary>
    /// Retrieves a list of available servers.
    /// </summary>
    /// <returns>An array of server ID and name pairs.</returns>
    [HttpPost]
    public async Task<IntKeyValueUi[]> GetServersList()
    {
        var servers = await Proxies.Servers.GetServersAsync();

        return servers.Select(x => new IntKeyValueUi
        {
            Key = x.ServerId, 
            Value = x.ServerName
        }).ToArray();
    }

    /// <summary>
    /// Gets the details of a specific IP address.
    /// </summary>
    /// <param name="id">The ID of the IP address.</param>
    /// <returns>The IP address details.</returns>
    [HttpPost]
    public async Task<IpAddressEditModel> GetIPAddress(int id)
    {
        var address = await Proxies.Servers.GetIPAddressAsync(id);

        return address.ToIpAddressEditModel();
    }

    /// <summary>
    /// Updates a specific IP address.
    /// </summary>
    /// <param name="id">The ID of the IP address.</param>
    /// <param name="model">The update model.</param>
    [HttpPost]
    public async Task UpdateIPAddress(int id, IpAddressEditModel model)
    {
        ArgumentNullException.ThrowIfNull(model, "model");

        // A null pool falls back to the internal pool, the same default used by the add and bulk
        // update actions.
        var res = await Proxies.Servers.UpdateIPAddressAsync(
            id, model.Pool ?? IpAddressPoolFilter.General, model.ServerId, model.AddressFrom, model.InternalIp, 
            model.SubnetMask, model.DefaultGateway, model.Comments);
            
        // A failed result from the service is turned into a localized API error instead of
        // returning silently.
        if (!res.IsSuccess)
        {
            throw new ApiException(LocalizationHelper.Localize<IpAddressesController>(this, "UpdateIp"));
        }
    }

    /// <summary>
    /// Updates multiple IP addresses with the same settings.
    /// </summary>
    /// <param name="addresses">A comma-separated string of IP address IDs.</param>
    /// <param name="model">The update model.</param>
    [HttpPost]
    public async Task UpdateIPAddresses(string addresses, IpAddressEditModel model)
    {
        ArgumentException.ThrowIfNullOrEmpty(addresses, "addresses");
        ArgumentNullException.ThrowIfNull(model, "model");

        // Every comma-separated item must parse as an invariant-culture integer. An empty item,
        // such as one produced by a trailing comma, or any non-numeric text makes int.Parse throw
        // before any update is sent.
        var addressIds = addresses.Split(',').Select(x => int.Parse(x, CultureInfo.InvariantCulture)).ToArray();

        // Unlike the single-address update, this call carries no address or internal IP, so only
        // the pool, server, mask, gateway and comments are applied to every listed address.
        var res = await Proxies.Servers.UpdateIPAddressesAsync(addressIds,
            model.Pool ?? IpAddressPoolFilter.General, model.ServerId, model.SubnetMask, 
            model.DefaultGateway, model.Comments);
            
        if (!res.IsSuccess)
        {
            throw new ApiException(LocalizationHelper.Localize<IpAddressesController>(this, "UpdateIpError"));
        }
    }

    /// <summary>
    /// Adds a new IP address or range of IP addresses.
    /// </summary>
    /// <param name="model">The add model.</param>
    [HttpPost]
    public async Task AddIpAddress(IpAddressEditModel model)
    {
        ArgumentNullException.ThrowIfNull(model, "model");
            
        // A range is assumed when an end address is given or the start address contains a slash,
        // which reads it as a prefix. Otherwise a single address is added.
        if (!string.IsNullOrEmpty(model.AddressTo) ||
            (!string.IsNullOrEmpty(model.AddressFrom) && model.AddressFrom.Contains('/', StringComparison.InvariantCulture)))
        {
            var res = await Proxies.Servers.AddIPAddressesRangeAsync(
                model.Pool ?? IpAddressPoolFilter.General,
                model.ServerId, model.AddressFrom, model.AddressTo, model.InternalIp,
                model.SubnetMask, model.DefaultGateway, model.Comments);

            if (!res.IsSuccess)
            {
                throw new ApiException(LocalizationHelper.Localize<IpAddressesController>(this, "AddIpRangeError"));
            }
        }
        else
        {
            var res = await Proxies.Servers.AddIPAddressAsync(
                model.Pool ?? IpAddressPoolFilter.General,
                model.ServerId, model.AddressFrom, model.InternalIp,
                model.SubnetMask, model.DefaultGateway, model.Comments);

            if (!res.IsSuccess)
            {
                throw new ApiException(LocalizationHelper.Localize<IpAddressesController>(this, "AddIpError"));
            }
        }
    }
}
