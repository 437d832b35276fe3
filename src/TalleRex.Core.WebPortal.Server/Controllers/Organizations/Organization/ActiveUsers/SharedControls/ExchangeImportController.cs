/*
 * Serves directory-import endpoints for an organization. It loads directory entries of one import
 * type through the Organizations proxy and keeps them in the in-memory cache under a key built
 * from the item id and type. The entries are mapped to UI models and can be narrowed to one OU
 * path. Both load methods use the same cache key, so GetADUsersForImport refreshes the entries
 * that GetADUsersForImportOrigin then reuses until the sliding expiry lapses. ImportAdUsers sends
 * the selected entries back through the proxy and reports the outcome as a localized message.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Import;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Providers.Base.HostedSolution.Import;
using DirectoryEntryForImportFilter = TalleRex.Providers.Base.HostedSolution.Import.DirectoryEntryForImportFilter;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization.ActiveUsers.SharedControls;

[Authorize]
[ApiController]
[Route("api/Organizations/Organization/ActiveUsers/SharedControls/[controller]/[action]")]
public class ExchangeImportController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser,
    IStringLocalizer<ExchangeImportController> localize, IMemoryCache memoryCache)
    : ControllerBaseExt(proxies, authorizedUser), IExchangeImportController
{
    /// <summary>
    /// Sliding expiry in seconds: each read of a cached entry within five minutes pushes its expiry
    /// out again.
    /// </summary>
    private const int UsersCacheLifeTimeSec = 300;

    [HttpPost]
    public async Task<DirectoryEntryForImportUi[]> GetADUsersForImport(int orgItemId, string ouFilter, string importType)
    {
        // Item id 0 returns an empty array without touching the directory or the cache.
        if (orgItemId == 0)
        {
            return [];
        }
        
        // Enum.Parse is case-sensitive here and throws ArgumentException when importType names no
        // DirectoryEntryForImportFilter member.
        DirectoryEntryForImportFilter type = (DirectoryEntryForImportFilter)Enum.Parse(typeof(DirectoryEntryForImportFilter), importType);
        string cacheKey = $"GetADUsersForImport_{orgItemId}_{type}";
        // Dropping the entry first makes this call always query the directory. The fresh result is
        // still stored for later calls to GetADUsersForImportOrigin.
        memoryCache.Remove(cacheKey);
        
        var directoryEntries = await memoryCache.GetOrCreate(cacheKey, async entry =>
        {
            entry.SlidingExpiration = TimeSpan.FromSeconds(UsersCacheLifeTimeSec);
            var dbAccounts = await Proxies.Organizations.GetAllDirectoryEntriesForImportAsync(orgItemId, type);
            return dbAccounts;
        });
        
        // Each entry's path is turned into a slash-separated OU path and compared exactly with
        // ouFilter. An empty filter or "All" keeps every entry, and entries with a null path are
        // dropped because their path becomes empty.
        if (!string.IsNullOrEmpty(ouFilter) && ouFilter != "All")
        {
            directoryEntries = directoryEntries
                .Where(e=> GetCorrectOuPath(e.Path) == ouFilter)
                .ToArray();
        }

        return directoryEntries.ToArray(WebMapper.ToDirectoryEntryForImportUi);
    }

    /// <summary>
    /// Converts a distinguished name into a top-down OU path. For
    /// "CN=Ann,OU=Sales,OU=Europe,DC=corp" the OU parts are Sales and Europe, and reversing them
    /// gives "Europe/Sales". The prefix match ignores case, and CN and DC parts are discarded.
    /// </summary>
    private static string GetCorrectOuPath(string incorrectPath)
    {
        if (incorrectPath == null)
        {
            return "";
        }
        
        var ouParts = incorrectPath.Split(',')
            .Where(s => s.StartsWith("OU=", StringComparison.InvariantCultureIgnoreCase))
            .Select(s => s["OU=".Length..])
            .Reverse()
            .ToArray();

        return string.Join("/", ouParts);
    }

    [HttpPost]
    public async Task<DirectoryEntryForImportUi[]> GetADUsersForImportOrigin(int orgItemId, string importType)
    {
        DirectoryEntryForImportFilter type = (DirectoryEntryForImportFilter)Enum.Parse(typeof(DirectoryEntryForImportFilter), importType);
        string cacheKey = $"GetADUsersForImport_{orgItemId}_{type}";

        // The cache stores the task itself, so a hit within the expiry returns the earlier load
        // without calling the proxy.
        var directoryEntriesTask = memoryCache.GetOrCreate(cacheKey, async entry =>
        {
            entry.SlidingExpiration = TimeSpan.FromSeconds(UsersCacheLifeTimeSec);
            var dbAccounts = await Proxies.Organizations.GetAllDirectoryEntriesForImportAsync(orgItemId, type);
            return dbAccounts;
        });
        
        try
        {
            var directoryEntries = await directoryEntriesTask;
            return directoryEntries.ToArray(WebMapper.ToDirectoryEntryForImportUi);
        }
        catch
        {
            // A failed load is not kept, so the next call queries the directory again.
            memoryCache.Remove(cacheKey);
            throw;
        }
    }

    [HttpPost]
    public async Task<MessageEventArgs> ImportAdUsers(int orgItemId, DirectoryEntryForImportUi[] accounts, int locationId, int serviceLevelId)
    {
        // An empty selection returns a warning without calling the proxy.
        if (!accounts.Any())
        {
            return await Task.FromResult(new MessageEventArgs
            {
                Message = localize["No one User was selected."],
                Type = MessageType.Warning
            });
        }

        try
        {
            int result = await Proxies.Organizations.ImportDirectoryEntriesAsync(orgItemId, accounts.ToArray(WebMapper.ToDirectoryEntryForImport), locationId, serviceLevelId);
            
            // A negative result is an error code whose magnitude picks the localized text; for
            // example, -3 looks up "Error.3".
            if (result < 0)
            {
                return await Task.FromResult(new MessageEventArgs
                {
                    Message = localize["Error." + -result],
                    Type = MessageType.Error
                });
            }
        }
        catch (Exception ex)
        {
            // An exception from the import is reported as an error message that carries the
            // exception, instead of propagating to the client.
            return await Task.FromResult(new MessageEventArgs
            {
                Message = localize["Error.ORGANIZATION_EXCHANGE_IMPORT"],
                Type = MessageType.Error,
                Exception = ex
            });
        }

        return await Task.FromResult(new MessageEventArgs
        {
            Message = localize["Success.ORGANIZATION_EXCHANGE_IMPORT"],
            Type = MessageType.Success
        });
    }
}
