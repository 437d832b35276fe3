/*
 * Serves the portal's navigation data: the side menu, breadcrumbs, home-page icon groups and the
 * default user, package and organization selection. Each request first resolves a partial
 * selection through PrepareMenuParameters, filling missing ids from the organization, package or
 * user. GetMenuCached stores each built menu in the memory cache under a key per caller and
 * selection, and a per-key semaphore lets concurrent requests for one key build it once.
 * GetMenuInternal runs every section builder in parallel, reruns sign-in rejections once, audits
 * failures and slow builds, and reports whether the result may be cached. Every cache entry
 * carries a change token from one static CancellationTokenSource, so ResetMenuCache expires all
 * entries tied to the previous token at once.
 */
using System.Collections.Concurrent;
using System.Data;
using System.Diagnostics;
using TalleRex.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Menu;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.Providers.Base.HostedSolution;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Caching.Memory;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Server.Controllers;

[Authorize]
[ApiController]
[Route("api/[controller]/[action]")]
public class MenuController : ControllerBaseExt, IMenuController
{
    /// <summary>
    /// Holds one semaphore per cache key so that concurrent requests for the same menu build it
    /// once; GetMenuCached removes the entry after releasing it.
    /// </summary>
    private static readonly ConcurrentDictionary<string, SemaphoreSlim> MenuCachedSemaphores = new();
    /// <summary>
    /// Serializes ResetMenuCache so that only one caller swaps and cancels the shared token source
    /// at a time.
    /// </summary>
    private static readonly SemaphoreSlim ResetMenuCacheSemaphoreSlim = new(1, 1);

    /// <summary>
    /// Every cached menu is linked to this source's token, so cancelling it expires those entries;
    /// it is static and therefore shared by all users and controller instances.
    /// </summary>
    private static CancellationTokenSource resetMenuCacheToken = new();

    /// <summary>
    /// A menu timing log is written only when <see cref="GetMenuInternal"/> takes longer than
    /// this many milliseconds, so routine fast menu loads do not flood the audit log.
    /// </summary>
    private const long MenuTimingLogThresholdMs = 5000;

    /// <summary>
    /// Delay before re-running menu builders whose sign-in was rejected.
    /// </summary>
    private static readonly TimeSpan SignInRejectedRetryDelay = TimeSpan.FromSeconds(1);
    /// <summary>
    /// Section builders; GetMenuInternal calls each one, and the order of the builders array there
    /// sets the order of the sections in the menu.
    /// </summary>
    private readonly MarketplaceMenuBuilder _marketplaceMenuBuilder;
    private readonly IStringLocalizer<MenuController> _localizer;
    private readonly AccountMenuBuilder _accountMenuBuilder;
    private readonly DocumentationMenuBuilder _documentationMenuBuilder;
    private readonly MailMenuBuilder _mailMenuBuilder;
    private readonly DatabasesMenuBuilder _databasesMenuBuilder;
    private readonly WebMenuBuilder _webMenuBuilder;
    private readonly OrganizationMenuBuilder _organizationMenuBuilder;
    private readonly HypervMenuBuilder _vpsMenuBuilder;
    private readonly DashboardsMenuBuilder _dashboardsMenuBuilder;
    private readonly SettingsMenuBuilder _settingsMenuBuilder;
    private readonly VoiceMenuBuilder _voiceMenuBuilder;
    /// <summary>
    /// Used only by GetBreadcrumb, for the breadcrumb trail and the package and organization
    /// selector.
    /// </summary>
    private readonly BreadcrumbBuilder _breadcrumbBuilder;
    private readonly IMemoryCache _memoryCache;
    /// <summary>
    /// Prepared once per menu build, before any section builder starts.
    /// </summary>
    private readonly PackageContextService _packageContextService;
    private readonly IAuthController _authController;
    /// <summary>
    /// Decides whether a peer user is shown the menu of the effective user.
    /// </summary>
    private readonly PeerRoleService _peerRoleService;

    /// <summary>
    /// Stores the injected builders and services; the proxy provider and the authorized-user
    /// provider go to the base class.
    /// </summary>
    public MenuController(IStringLocalizer<MenuController> localizer, IProxyProvider proxies,
        AuthorizedUserProvider authorizedUser, MarketplaceMenuBuilder marketplaceMenuBuilder,
        AccountMenuBuilder accountMenuBuilder, DocumentationMenuBuilder documentationMenuBuilder,
        MailMenuBuilder mailMenuBuilder, DatabasesMenuBuilder databasesMenuBuilder, WebMenuBuilder webMenuBuilder,
        OrganizationMenuBuilder organizationMenuBuilder, HypervMenuBuilder vpsMenuBuilder,
        DashboardsMenuBuilder dashboardsMenuBuilder, SettingsMenuBuilder settingsMenuBuilder,
        VoiceMenuBuilder voiceMenuBuilder, BreadcrumbBuilder breadcrumbBuilder, IMemoryCache memoryCache,
        PackageContextService packageContextService, IAuthController authController, PeerRoleService peerRoleService) : base(proxies, authorizedUser)
    {
        _peerRoleService = peerRoleService;
        _marketplaceMenuBuilder = marketplaceMenuBuilder;
        _accountMenuBuilder = accountMenuBuilder;
        _documentationMenuBuilder = documentationMenuBuilder;
        _mailMenuBuilder = mailMenuBuilder;
        _databasesMenuBuilder = databasesMenuBuilder;
        _webMenuBuilder = webMenuBuilder;
        _organizationMenuBuilder = organizationMenuBuilder;
        _vpsMenuBuilder = vpsMenuBuilder;
        _dashboardsMenuBuilder = dashboardsMenuBuilder;
        _settingsMenuBuilder = settingsMenuBuilder;
        _voiceMenuBuilder = voiceMenuBuilder;
        _breadcrumbBuilder = breadcrumbBuilder;
        _memoryCache = memoryCache;
        _localizer = localizer;
        _packageContextService = packageContextService;
        _authController = authController;
    }

    /// <summary>
    /// Builds the breadcrumb trail for the parsed url and the package and organization selector for
    /// the resolved selection, and flags when the selected user is not the effective user.
    /// </summary>
    [HttpPost]
    public async Task<BreadcrumbModel> GetBreadcrumb(int? selectedUserId, int? packageId, int? orgId, string url)
    {
        try
        {
            var authorizedEffectiveUser = await AuthorizedUser.GetEffectiveUser();
            var currentUser = await AuthorizedUser.GetUser();

            // Fills in any missing user, package or organization id, with the same rules the menu
            // uses.
            var (selectedUserIdIsSet, packageIdIsSet, orgIdIsSet) =
                await PrepareMenuParameters(selectedUserId, packageId, orgId);

            // The access check runs on the resolved user id, so a selection reached only through
            // an organization or package id is still checked; no access returns null, not an
            // error.
            if (!await Proxies.Users.HasAccessToUserAsync(selectedUserIdIsSet))
            {
                return null;
            }

            var result = new BreadcrumbModel
            {
                Breadcrumbs = await _breadcrumbBuilder.GetBreadcrumbs(authorizedEffectiveUser, currentUser,
                    selectedUserIdIsSet, packageIdIsSet, orgIdIsSet, UrlInfo.Parse(url)),
                PackageOrgSelectorItems = (await _breadcrumbBuilder.GetPackageOrgSelectorItems(authorizedEffectiveUser, selectedUserIdIsSet, packageIdIsSet, orgIdIsSet))?.ToList(),
                IsSelectedUserDifferentFromAuthorized = selectedUserIdIsSet != authorizedEffectiveUser.UserId,
            };

            return result;
        }
        catch (Exception ex) when (ex.ToString().Contains(nameof(InvalidTokenException)))
        {
            // A sign-in rejection found anywhere in the exception text, inner exceptions included,
            // yields null; any other exception propagates to the caller.
            return null;
        }
    }

    /// <summary>
    /// With updateCache set, this caller's entry is removed and the shared token is reset, which
    /// expires every user's cached menu before this one is rebuilt.
    /// </summary>
    [HttpPost]
    public async Task<MenuModel> GetMenu(int? selectedUserId, int? packageId, int? orgId, bool updateCache = false)
    {
        var result = await GetMenuCached(selectedUserId, packageId, orgId, updateCache);
        
        return result;
    }

    /// <summary>
    /// Expires every cached menu for all users, because the reset token is shared.
    /// </summary>
    [HttpPost]
    public async Task ResetMenu()
    {
        await ResetMenuCache();
    }

    /// <summary>
    /// One group is made per HomeIconType except None and ThisMenu, titled from the localizer key
    /// "HomeIconType.{name}"; GetMenuLastNodes fills these groups in place and returns extra groups
    /// for ThisMenu parents.
    /// </summary>
    [HttpPost]
    public async Task<HomeIconGroup[]> GetHomeIcons(int? selectedUserId, int? packageId, int? orgId)
    {
        var menu = await GetMenuCached(selectedUserId, packageId, orgId);

        var customIconGroups = Enum.GetValues<HomeIconType>().Where(o => o != HomeIconType.None && o != HomeIconType.ThisMenu).ToDictionary(o => o, o => new HomeIconGroup { Title = _localizer.GetString($"HomeIconType.{o}") });

        var lastNodes = GetMenuLastNodes(menu.Items, customIconGroups);

        // The fixed groups come first, then the groups named after menu items; any group left
        // without items is dropped.
        var iconGroups = customIconGroups.Values.Union(lastNodes).Where(o => o.Items.Count > 0).ToArray();

        return iconGroups;
    }

    /// <summary>
    /// Picks the effective user, that user's default package, and that package's default
    /// organization; if the package lookup gives null, the organization is null too.
    /// </summary>
    [HttpPost]
    public async Task<MenuDefaults> GetRootDefaults()
    {
        var selectedUser = await AuthorizedUser.GetEffectiveUser();

        var packageId = await GetPackageIdByUserId(selectedUser.UserId);

        var result = new MenuDefaults
        {
            UserId = selectedUser.UserId, PackageId = packageId, OrgId = await GetOrgIdByPackageId(packageId)
        };

        return result;
    }

    /// <summary>
    /// Reads the ids embedded in the url and resolves them as the menu would, so the client can
    /// navigate to the same selection.
    /// </summary>
    public async Task<MenuDefaults> GetDefaults(string url)
    {
        var urlInfo = UrlInfo.Parse(url);
        var (selectedUserIdIsSet, packageIdIsSet, orgIdIsSet) =
            await PrepareMenuParameters(urlInfo.UserId, urlInfo.PackageId, urlInfo.OrgId);

        return new MenuDefaults
        {
            UserId = selectedUserIdIsSet, PackageId = packageIdIsSet, OrgId = orgIdIsSet
        };
    }

    private async Task<MenuModel> GetMenuCached(int? selectedUserId, int? packageId, int? orgId,
        bool updateCache = false)
    {
        var currentUser = await AuthorizedUser.GetUser();

        var (selectedUserIdIsSet, packageIdIsSet, orgIdIsSet) =
            await PrepareMenuParameters(selectedUserId, packageId, orgId);

        // The key holds the caller's user and peer role ids as well as the resolved selection, so
        // peers with different roles never share a menu; a null package or organization id adds an
        // empty segment, so a selection without an organization ends in "_".
        var key = $"MenuCached_{currentUser.UserId}_{currentUser.PeerRoleId}_{selectedUserIdIsSet}_{packageIdIsSet}_{orgIdIsSet}";

        if (updateCache)
        {
            _memoryCache.Remove(key);
            await ResetMenuCache();
        }

        // Fast path without taking the lock.
        if (_memoryCache.Get<MenuModel>(key) is { } cachedMenu)
        {
            return cachedMenu;
        }

        // Requests for different keys never wait on each other; only builds of the same key are
        // serialized.
        var semaphore = MenuCachedSemaphores.GetOrAdd(key, _ => new SemaphoreSlim(1, 1));

        await semaphore.WaitAsync();

        try
        {
            // Checked again under the lock, because a request that held the semaphore before this
            // one may already have stored the menu.
            if (_memoryCache.Get<MenuModel>(key) is { } cachedMenuInLock)
            {
                return cachedMenuInLock;
            }

            // The token is captured before the build, so if a reset cancels it during the build,
            // the entry is added with an already-expired token and is not kept.
            var cancellationChangeToken = new Microsoft.Extensions.Primitives.CancellationChangeToken(resetMenuCacheToken.Token);

            var (menu, canCache) = await GetMenuInternal(currentUser, selectedUserIdIsSet, packageIdIsSet, orgIdIsSet);

            // When a sign-in rejection remained after the retry, the menu is still returned but
            // not stored, so the next request builds it again.
            if (canCache)
            {
                // An entry lives at most 60 minutes, or until the next reset cancels the token
                // captured above.
                var options = new MemoryCacheEntryOptions().SetAbsoluteExpiration(TimeSpan.FromMinutes(60)).AddExpirationToken(cancellationChangeToken);

                _memoryCache.Set(key, menu, options);
            }

            return menu;
        }
        finally
        {
            // The semaphore is released before its dictionary entry is removed, so waiters already
            // holding a reference to it can continue.
            semaphore.Release();
            MenuCachedSemaphores.TryRemove(key, out _);
        }
    }

    /// <summary>
    /// Swaps in a new token source before cancelling the old one, so menus cached after the swap
    /// use the new token and survive; cancelling fires the change tokens that evict entries tied to
    /// the old source.
    /// </summary>
    static async Task ResetMenuCache()
    {
        await ResetMenuCacheSemaphoreSlim.WaitAsync();

        try
        {
            var oldToken = resetMenuCacheToken;
            resetMenuCacheToken = new CancellationTokenSource();

            // Cancel and dispose run only on a source that is not already cancelled and whose
            // token can be cancelled.
            if (oldToken != null && !oldToken.IsCancellationRequested)
            {
                if (oldToken.Token.CanBeCanceled)
                {
                    oldToken.Cancel();
                    oldToken.Dispose();
                }
            }
        }
        finally
        {
            ResetMenuCacheSemaphoreSlim.Release();
        }
    }

    /// <summary>
    /// Gives every item in the tree a fresh id of "item" followed by 32 hex digits, with no
    /// hyphens; ids therefore change with each build but stay fixed while the menu is cached. A
    /// null child list ends that branch.
    /// </summary>
    private static void UpdateMenuId(IEnumerable<MenuItem> items)
    {
        if (items == null)
        {
            return;
        }

        foreach (var item in items)
        {
            item.Id = $"item{Guid.NewGuid():N}";

            UpdateMenuId(item.Items);
        }
    }

    /// <summary>
    /// Identifies a sign-in rejection through the serialized form of the exception.
    /// </summary>
    internal static bool IsSignInRejected(Exception ex) =>
        ex != null && ex.ToString().Contains(nameof(InvalidTokenException));

    /// <summary>
    /// Builds the whole menu for one resolved selection and returns it with a flag that says
    /// whether it may be cached; failing sections are left out instead of failing the request.
    /// </summary>
    private async Task<(MenuModel Menu, bool CanCache)> GetMenuInternal(UserInfo currentUser,
        int selectedUserId, int? packageId, int? orgId)
    {
        var totalSw = Stopwatch.StartNew();
        var stepSw = Stopwatch.StartNew();

        // A peer with a system role gets the effective user's menu, but with the lesser of the two
        // roles and with the peer's role id kept, so the peer's rights are never raised.
        if (currentUser.IsPeer && await _peerRoleService.HasSystemRole(currentUser))
        {
            var peer = currentUser;
            var effective = await AuthorizedUser.GetEffectiveUser();
            currentUser = new UserInfo(effective) { Role = AccountTypes.LesserRole(peer.Role, effective.Role), PeerRoleId = peer.PeerRoleId };
        }

        // These step timings appear only in the slow-build audit entry.
        var getEffectiveUserMs = stepSw.ElapsedMilliseconds;
        stepSw.Restart();

        var selectedUser = await GetSelectedTinyUserAsync(selectedUserId, currentUser);

        var getSelectedTinyUserMs = stepSw.ElapsedMilliseconds;

        // When the selected user cannot be found, an error is audited and an empty menu with zero
        // ids is returned with the cache flag set, so that empty menu is cached under this key.
        if (selectedUser == null)
        {
            var message =
                $"Can't find SelectedUser by {nameof(selectedUserId)} = {selectedUserId}, {nameof(packageId)} = {packageId}, {nameof(orgId)} = {orgId}";

            await Proxies.Auth.WriteAuditLogAsync(
                EnterpriseServer.Base.Tasks.AuditLogSeverity.Error,
                EnterpriseServer.Base.Tasks.AuditLogSource.PortalServer, nameof(GetPackageIdByUserId), itemName: null,
                message: message);

            return (new MenuModel
            {
                UserId = 0, PackageId = 0, OrgId = 0, Items = Array.Empty<MenuItem>()
            }, true);
        }

        stepSw.Restart();
        // Fetched once and shared by the Dashboards and Settings builders.
        var supportedProviders = await Proxies.Servers.GetSupportedProvidersAsync();
        var getSupportedProvidersMs = stepSw.ElapsedMilliseconds;

        stepSw.Restart();
        // Awaited before the builders start; a missing package is passed as 0.
        await _packageContextService.CreateCachedPackageContext(packageId ?? 0, true);
        var createCachedPackageContextMs = stepSw.ElapsedMilliseconds;

        var builders = new (string Name, Func<Task<MenuItem>> Build)[]
        {
            ("Marketplace", () => _marketplaceMenuBuilder.Build(currentUser, selectedUser)),
            ("Account", () => _accountMenuBuilder.Build(currentUser, selectedUser, packageId, orgId)),
            ("Documentation", () => _documentationMenuBuilder.Build(currentUser, selectedUser, packageId)),
            ("Mail", () => _mailMenuBuilder.Build(currentUser, selectedUser, packageId)),
            ("Databases", () => _databasesMenuBuilder.Build(currentUser, selectedUser, packageId)),
            ("Web", () => _webMenuBuilder.Build(currentUser, selectedUser, packageId)),
            ("Organization", () => _organizationMenuBuilder.Build(currentUser, selectedUser, packageId, orgId)),
            ("Voice", () => _voiceMenuBuilder.Build(currentUser, selectedUser, packageId)),
            ("Vps", () => _vpsMenuBuilder.Build(currentUser, selectedUser, packageId)),
            ("Dashboards", () => _dashboardsMenuBuilder.Build(currentUser, selectedUser, packageId, orgId, supportedProviders)),
            ("Settings", () => _settingsMenuBuilder.Build(currentUser, selectedUser, packageId, supportedProviders)),
        };

        // All builders run at the same time; WithTiming turns each exception into a result, so
        // WhenAll never throws and one failing section cannot drop the others.
        var timedResults = await Task.WhenAll(builders.Select(b => WithTiming(b.Name, b.Build)));

        // Re-run the builders whose sign-in was rejected once, after a short delay,
        // before anything is cached.
        var rejected = Enumerable.Range(0, builders.Length)
            .Where(i => IsSignInRejected(timedResults[i].Error))
            .ToArray();
        // Only the rejected slots are rerun, once, after the delay. For example, if Mail and Web
        // (indices 3 and 5) were rejected, only those two are rebuilt, and their results are
        // written back to slots 3 and 5 so the section order holds.
        if (rejected.Length > 0)
        {
            await Task.Delay(SignInRejectedRetryDelay);
            var retried = await Task.WhenAll(
                rejected.Select(i => WithTiming(builders[i].Name, builders[i].Build)));
            for (var k = 0; k < rejected.Length; k++)
            {
                timedResults[rejected[k]] = retried[k];
            }

            try
            {
                // The warning lists the rejected sections and, from the updated results, whether
                // each rerun succeeded.
                await Proxies.Auth.WriteAuditLogAsync(
                    EnterpriseServer.Base.Tasks.AuditLogSeverity.Warning,
                    EnterpriseServer.Base.Tasks.AuditLogSource.PortalServer, nameof(GetMenuInternal),
                    itemName: $"user={currentUser.UserId},pkg={packageId},org={orgId}",
                    message: $"Sign-in rejected while building menu sections {
                        string.Join(", ", rejected.Select(i => builders[i].Name))}; " +
                        $"built again: {string.Join(", ", rejected.Select(i =>
                            $"{builders[i].Name}={(timedResults[i].Error == null ? "ok" : "failed")}"))}");
            }
            catch
            {
                // Never let a failed audit write break the menu build.
            }
        }

        // A sign-in rejection must never bake a degraded menu into the long-lived
        // memory cache; such a menu stays out of the cache until the next request.
        var canCache = !timedResults.Any(r => IsSignInRejected(r.Error));

        // Sections whose builder failed or returned null are dropped; the rest keep the builders
        // array order.
        var filteredMenuItems = timedResults.Select(r => r.Item).Where(o => o != null).Cast<MenuItem>().ToArray();

        UpdateMenuId(filteredMenuItems);

        // Each builder still failing after the retry gets its own error entry, including any
        // sign-in rejections that remained.
        foreach (var failed in timedResults.Where(r => r.Error != null))
        {
            try
            {
                await Proxies.Auth.WriteAuditLogAsync(
                    EnterpriseServer.Base.Tasks.AuditLogSeverity.Error,
                    EnterpriseServer.Base.Tasks.AuditLogSource.PortalServer, nameof(GetMenuInternal),
                    itemName: $"user={currentUser.UserId},pkg={packageId},org={orgId},builder={failed.Name}",
                    message: $"Menu builder '{failed.Name}' failed and its section was omitted: {failed.Error}");
            }
            catch
            {
                // Never let a failed audit write break the menu build.
            }
        }

        totalSw.Stop();

        // For example, a total of 6200 ms passes the 5000 ms threshold, and the entry lists the
        // four preparation timings and then the builders from slowest to fastest.
        if (totalSw.ElapsedMilliseconds > MenuTimingLogThresholdMs)
        {
            try
            {
                var pre = $"GetEffectiveUser={getEffectiveUserMs}ms, " +
                          $"GetSelectedTinyUser={getSelectedTinyUserMs}ms, " +
                          $"GetSupportedProviders={getSupportedProvidersMs}ms, " +
                          $"CreateCachedPackageContext={createCachedPackageContextMs}ms";
                var builderTimings = string.Join(", ",
                    timedResults.OrderByDescending(r => r.ElapsedMs).Select(r => $"{r.Name}={r.ElapsedMs}ms"));
                await Proxies.Auth.WriteAuditLogAsync(
                    EnterpriseServer.Base.Tasks.AuditLogSeverity.SlowCall,
                    EnterpriseServer.Base.Tasks.AuditLogSource.PortalServer, nameof(GetMenuInternal),
                    itemName: $"user={currentUser.UserId},pkg={packageId},org={orgId},total={totalSw.ElapsedMilliseconds}ms",
                    message: "Pre: " + pre + "; Builders: " + builderTimings);
            }
            catch
            {
                // Never let a failed audit write break the menu build.
            }
        }

        // The result carries the resolved ids, so the client learns which user, package and
        // organization the menu is for.
        var result = new MenuModel
        {
            UserId = selectedUserId, PackageId = packageId, OrgId = orgId, Items = filteredMenuItems
        };

        return (result, canCache);
    }

    /// <summary>
    /// Runs one builder and measures its time on both the success and failure paths; on failure the
    /// item is null and the exception is returned, not thrown.
    /// </summary>
    private static async Task<(string Name, long ElapsedMs, MenuItem Item, Exception Error)> WithTiming(
        string name, Func<Task<MenuItem>> taskFactory)
    {
        var sw = Stopwatch.StartNew();

        try
        {
            var item = await taskFactory();
            sw.Stop();
            return (name, sw.ElapsedMilliseconds, item, null);
        }
        catch (Exception ex)
        {
            sw.Stop();
            return (name, sw.ElapsedMilliseconds, null, ex);
        }
    }

    /// <summary>
    /// Avoids a proxy call when the selected user is the current or the effective user; otherwise
    /// the user is fetched, and the caller treats a null result as not found.
    /// </summary>
    private async Task<ITinyUser> GetSelectedTinyUserAsync(int selectedUserId, UserInfo currentUser)
    {
        if (selectedUserId == currentUser.UserId)
        {
            return currentUser;
        }

        if (selectedUserId == UserInfoHelper.EffectiveUserId(currentUser))
        {
            return await AuthorizedUser.GetEffectiveUser();
        }

        return await Proxies.Users.GetTinyUserAsync(selectedUserId);
    }

    /// <summary>
    /// Zero counts as unset. An organization id wins over a package id, which wins over a user id,
    /// and with none of them the effective user is used. For example, (0, 0, 42) takes the package
    /// of organization 42 and then that package's owner. Every branch sets the user id, so the
    /// final cast holds.
    /// </summary>
    private async Task<(int selectedUserId, int? packageId, int? orgId)> PrepareMenuParameters(int? selectedUserId,
        int? packageId, int? orgId)
    {
        if (selectedUserId == 0)
        {
            selectedUserId = null;
        }

        if (packageId == 0)
        {
            packageId = null;
        }

        if (orgId == 0)
        {
            orgId = null;
        }

        // When orgId changed
        if (orgId != null)
        {
            //STEP 1: Set requested organization
            if (packageId == null)
            {
                // A package id passed with the organization id is kept as given, not replaced by
                // the organization's package.
                packageId = (await Proxies.Organizations.GetOrganizationAsync((int)orgId)).PackageId;
            }

            if (selectedUserId == null)
            {
                selectedUserId = (await Proxies.Packages.GetPackageAsync((int)packageId)).UserId;
            }
        }
        // When PackageId changed
        else if (packageId != null)
        {
            //STEP 1: Set requested package
            orgId = await GetOrgIdByPackageId(packageId);

            if (selectedUserId == null)
            {
                selectedUserId = (await Proxies.Packages.GetPackageAsync((int)packageId)).UserId;
            }
        }
        else if (selectedUserId != null)
        {
            //STEP 2: Set requested user
            packageId = await GetPackageIdByUserId(selectedUserId);

            orgId = await GetOrgIdByPackageId(packageId);
        }
        else
        {
            var effectiveUser = await AuthorizedUser.GetEffectiveUser();
            selectedUserId = effectiveUser.UserId;

            packageId = await GetPackageIdByUserId(selectedUserId);

            orgId = await GetOrgIdByPackageId(packageId);
        }

        return ((int)selectedUserId, packageId, orgId);
    }

    /// <summary>
    /// Returns null for a null user or a user the caller cannot access; otherwise it takes the
    /// first package flagged DefaultTopPackage, then the first package listed, and null when the
    /// user has no packages.
    /// </summary>
    public async Task<int?> GetPackageIdByUserId(int? selectedUserId)
    {
        if (selectedUserId == null)
        {
            return null;
        }

        if (!await Proxies.Users.HasAccessToUserAsync((int)selectedUserId))
        {
            return null;
        }

        var ds = await Proxies.Packages.GetRawMyPackagesAsync((int)selectedUserId);

        var rows = ds.Tables[0].Rows.Cast<DataRow>().ToArray();

        var pkgId = rows.Where(row => row.Field<bool>("DefaultTopPackage")).Select(row => (int?)row["PackageID"]).FirstOrDefault();

        if (pkgId == null)
        {
            pkgId = rows.Select(row => (int?)row["PackageID"]).FirstOrDefault();
        }

        return pkgId;
    }

    private async Task<int?> GetOrgIdByPackageId(int? packageId)
    {
        if (packageId == null)
        {
            return null;
        }

        // Requests every organization of the package: a "%" filter and int.MaxValue as the row
        // count.
        var ds = await Proxies.Organizations.GetRawOrganizationsPagedAsync((int)packageId, false, "ItemName", "%",
            "ItemName", -1, int.MaxValue);
        var rows = ds.Tables[1].Rows.Cast<DataRow>();

        // The stable OrderBy puts the rows flagged IsDefault first and keeps the query order
        // otherwise, so the first default organization wins, then the first listed; with no rows
        // the result is null.
        int? orgId = rows.OrderBy(row => row["IsDefault"] is true ? 0 : 1)
            .Select(row => (int?)row["ItemID"])
            .FirstOrDefault();

        return orgId;
    }

    /// <summary>
    /// Walks the menu tree depth first and sorts items into icon groups. Children of an item whose
    /// HomeIcon is None are never visited. A parent's children that have a url and are marked
    /// ThisMenu are grouped together, under the parent's title when the parent is also ThisMenu,
    /// otherwise in the parent's fixed group.
    /// </summary>
    private static IEnumerable<HomeIconGroup> GetMenuLastNodes(IEnumerable<MenuItem> menuItems,
        Dictionary<HomeIconType, HomeIconGroup> customGroups)
    {
        var result = new List<HomeIconGroup>();

        foreach (var menuItem in menuItems.Where(o => o.HomeIcon != HomeIconType.None))
        {
            if (menuItem.Items.Count > 0)
            {
                var groupedItems = menuItem.Items.Where(o =>
                    !string.IsNullOrEmpty(o.Url) && o.HomeIcon == HomeIconType.ThisMenu).ToList();

                if (groupedItems.Count > 0)
                {
                    if (menuItem.HomeIcon == HomeIconType.ThisMenu)
                    {
                        result.Add(new HomeIconGroup { Title = menuItem.Title, Items = groupedItems });
                    }
                    else
                    {
                        // The lookup always succeeds: the dictionary holds every HomeIconType
                        // except None and ThisMenu, and both are excluded here.
                        customGroups[menuItem.HomeIcon].Items.AddRange(groupedItems);
                    }
                }

                // Groups found deeper in the tree are added after the current item's own group.
                result.AddRange(GetMenuLastNodes(menuItem.Items, customGroups));

                continue;
            }

            // A childless ThisMenu item is shown only through its parent's group, so it is skipped
            // here.
            if (menuItem.HomeIcon == HomeIconType.ThisMenu)
            {
                continue;
            }

            if (menuItem.HomeIcon == HomeIconType.None)
            {
                continue;
            }

            // A childless item with any other icon type goes into that type's fixed group, even if
            // it has no url.
            customGroups[menuItem.HomeIcon].Items.Add(menuItem);
        }

        return result;
    }
}
