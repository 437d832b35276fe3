using System;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Base.Log;
using TalleRex.Core.WebDavPortal.Controllers;
using TalleRex.Core.WebDavPortal.Dto.Devices;
using TalleRex.Core.WebDavPortal.Server.Common;
using TalleRex.Core.WebDavPortal.Server.Mapper;
using TalleRex.Core.WebDavPortal.Server.Services;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;

namespace TalleRex.Core.WebDavPortal.Server.Controllers;

[ApiController]
[Authorize]
[Route("api/[controller]/[action]")]
public class DevicesController : ControllerBase, IDevicesController
{
    private readonly IProxyProvider _proxies;
    private readonly ScreenConnectManager _screenConnect;
    private readonly ApiAuthManager _auth;
    private readonly IDistributedMemoryCache _cache;

    public DevicesController(
        IProxyProvider proxies,
        ScreenConnectManager screenConnect,
        ApiAuthManager auth,
        IDistributedMemoryCache cache)
    {
        _proxies = proxies;
        _screenConnect = screenConnect;
        _auth = auth;
        _cache = cache;
    }

    /// <summary>
    /// Lists the managed devices that belong to the caller's account, skipping deleted ones.
    /// Identity comes from the authenticated user — never from a parameter.
    /// </summary>
    /// <remarks>
    /// Cached for 60s under <c>Devices:Managed:{accountId}</c>. The cache is partitioned
    /// by accountId because the set varies across accounts.
    /// </remarks>
    [HttpPost]
    public async Task<ManagedDeviceUi[]> GetMyManagedDevices()
    {
        var principal = _auth.User ?? throw new UnauthorizedAccessException();
        var accountId = principal.AccountId;
        if (accountId <= 0)
        {
            throw new ArgumentException("Authenticated principal has no valid AccountId.");
        }

        var cacheKey = $"Devices:Managed:{accountId}";
        // A cached null counts as a miss, so the list is fetched again rather than returning null.
        if (_cache.TryGetValue<ManagedDeviceUi[]>(cacheKey, out var cached) && cached != null)
        {
            return cached;
        }

        // A null reply from the agent becomes an empty list, and deleted devices are left out of
        // both the result and the cache.
        var raw = (await _proxies.WindowsAgent.GetMyManagedDevicesAsync(accountId))
            ?.Where(d => d != null && !d.Deleted)
            .ToArray()
            ?? Array.Empty<TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceInfo>();

        // Cross-join: remote access account assignments
        var remoteAccessDeviceGuids = (await _proxies.WindowsAgent.GetDevicesByRemoteAccessAccountIdAsync(accountId))
            ?.Select(d => d.Guid)
            .ToHashSet()
            ?? new System.Collections.Generic.HashSet<System.Guid>();

        // A device is flagged for remote access only when its Guid also appears in the
        // remote-access list for this account. If that lookup returns null, every device gets
        // false.
        var mapped = raw.Select(d => DevicesMapper.MapDevice(d, remoteAccessDeviceGuids.Contains(d.Guid))).ToArray();

        // Size = 1 lets the entry fit a cache that has a size limit. The entry is replaced, not
        // merged, when it expires.
        _cache.Set(cacheKey, mapped, new MemoryCacheEntryOptions
        {
            AbsoluteExpirationRelativeToNow = ListTtl,
            Size = 1,
        });

        return mapped;
    }

    /// <summary>
    /// Builds the per-session ScreenConnect URL for the user to join.
    /// Server-side authorization: only the caller's own devices can be connected
    /// to through this WebDav Portal session (defense in depth — we don't trust
    /// the client request to assert ownership).
    /// </summary>
    [HttpPost]
    public async Task<DeviceConnectInfoUi> GetConnectUrl(string deviceId)
    {
        if (!System.Guid.TryParse(deviceId, out var parsedDeviceId))
        {
            throw new ArgumentException($"'{deviceId}' is not a valid device id.", nameof(deviceId));
        }

        var principal = _auth.User ?? throw new UnauthorizedAccessException();

        // Re-use the cached list so the ownership check stays cheap (no extra round-trip).
        var managed = await GetMyManagedDevices();
        // The ownership check reads the same 60s cache, so a device added or removed from the
        // account can take up to a minute to be accepted or refused here. Ids compare
        // case-insensitively because the Guid text may differ in case.
        if (!managed.Any(d => string.Equals(d.Id, deviceId, System.StringComparison.OrdinalIgnoreCase)))
        {
            throw new UnauthorizedAccessException(
                $"Account {principal.AccountId} does not own device {deviceId}.");
        }

        // Falls back to an empty string when the connection has no remote address, such as in
        // in-process tests.
        var clientIp = HttpContext.Connection.RemoteIpAddress?.ToString() ?? "";
        var url = await _screenConnect.GetScreenConnectUrlAsync(parsedDeviceId, principal.AccountId, clientIp);

        // The UI just opens the URL once, so a "now + 15min" hint is fine.
        return new DeviceConnectInfoUi
        {
            Url = url,
            ExpiresAt = System.DateTimeOffset.UtcNow.AddMinutes(15),
        };
    }

    /// <summary>
    /// Lists mobile devices (iOS/iPadOS/Android) belonging to the caller's
    /// organization and UPN. Throws when the caller has no organization or login.
    /// </summary>
    /// <remarks>
    /// Cached for 60s under <c>Devices:Mobile:{orgItemId}:{upn}</c>. The device list
    /// is filtered by UPN and platform here.
    /// </remarks>
    [HttpPost]
    public async Task<MobileDeviceUi[]> GetMyMobileDevices()
    {
        var principal = _auth.User ?? throw new UnauthorizedAccessException();
        var orgItemId = principal.OrgItemId;
        var upn = principal.Login;
        if (orgItemId <= 0 || string.IsNullOrEmpty(upn))
        {
            throw new ArgumentException("Authenticated principal has no valid OrgItemId/Login.");
        }

        // The key includes the login as well as the organization, because users of the same
        // organization see different lists.
        var cacheKey = $"Devices:Mobile:{orgItemId}:{upn}";
        if (_cache.TryGetValue<MobileDeviceUi[]>(cacheKey, out var cached) && cached != null)
        {
            return cached;
        }

        var raw = await _proxies.WindowsAgent.GetMyMobileDevicesAsync(orgItemId);
        // The agent returns the whole organization's devices, so the filters here keep only this
        // user's phones and tablets. The login compares case-insensitively.
        var mapped = (raw ?? Array.Empty<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.ManagedDeviceInfo>())
            .Where(d => d != null)
            .Where(d => string.Equals(d.UserPrincipalName, upn, System.StringComparison.OrdinalIgnoreCase))
            .Where(d => IsMobilePlatform(d.OperatingSystem))
            .Select(DevicesMapper.MapMobileDevice)
            .ToArray();

        _cache.Set(cacheKey, mapped, new MemoryCacheEntryOptions
        {
            AbsoluteExpirationRelativeToNow = ListTtl,
            Size = 1,
        });

        return mapped;
    }

    /// <summary>
    /// Uses a substring match on the OS name, so "iOS", "iPadOS" and "Android 14" all pass. A null
    /// or empty OS name never counts as mobile.
    /// </summary>
    private static bool IsMobilePlatform(string os)
    {
        if (string.IsNullOrEmpty(os))
        {
            return false;
        }

        var lower = os.ToLowerInvariant();
        return lower.Contains("ios")
            || lower.Contains("ipad")
            || lower.Contains("iphone")
            || lower.Contains("android");
    }

    /// <summary>
    /// Shared by both device lists.
    /// </summary>
    private static readonly System.TimeSpan ListTtl = System.TimeSpan.FromSeconds(60);
}
