using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Account;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebDavPortal.Server.Controllers;

/// <summary>
/// The signed-in user's ScreenConnect devices (the devices that the user's account may reach remotely) and the
/// session URL of one of them, for the storage page's ScreenConnect panel.
/// </summary>
[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class AccountController : ControllerBase, IAccountController
{
    private readonly IProxyProvider _proxies;
    private readonly ScreenConnectManager _screenConnect;
    private readonly ApiAuthManager _auth;

    public AccountController(IProxyProvider proxies, ScreenConnectManager screenConnect, ApiAuthManager auth)
    {
        _proxies = proxies;
        _screenConnect = screenConnect;
        _auth = auth;
    }

    [HttpPost]
    public async Task<ScreenConnectDeviceDto[]> GetScreenConnectDevices()
    {
        var principal = _auth.User ?? throw new UnauthorizedAccessException();

        var devices = await _proxies.WindowsAgent.GetDevicesByRemoteAccessAccountIdAsync(principal.AccountId);

        return (devices ?? [])
            .Select(d => new ScreenConnectDeviceDto { Id = d.Id, Guid = d.Guid, Name = d.Name ?? "" })
            .ToArray();
    }

    /// <summary>
    /// The manager checks that the device exists and that the caller's account is on its remote-access list.
    /// </summary>
    [HttpPost]
    public async Task<string?> GetScreenConnectUrl(Guid deviceGuid)
    {
        var principal = _auth.User ?? throw new UnauthorizedAccessException();

        var clientIp = HttpContext.Connection.RemoteIpAddress?.ToString() ?? "";

        return await _screenConnect.GetScreenConnectUrlAsync(deviceGuid, principal.AccountId, clientIp);
    }
}
