/*
 * Decides what access a user has to portal pages and controls, and builds the permission groups
 * offered when editing a peer role. Access checks run from HasPerm through GetPermAccess, which
 * filters by account type, gives Full access to a few default pages and to role id 0, and
 * otherwise reads the peer role's modules from the memory cache, loading them through the proxy on
 * a miss. System peer roles are cached for 5 minutes under one key, and role modules for 30
 * minutes per role id. Group building gathers the user's package contexts, adds those of the
 * packages behind the user's organizations, and keeps only the groups and permissions whose
 * resource group, user policy and quota checks pass.
 */
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services.Account;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using TalleRex.Providers.Base.HostedSolution;
using System.Collections.Concurrent;
using System.Linq;

namespace TalleRex.Core.WebPortal.Server.Services;

public class PeerRoleService : IScopedService
{
	/// <summary>
	/// The role id is appended to this prefix, so role 7 is cached as "CachedPeerModules_7";
	/// ResetPeerRoleModulesCache must build the same key.
	/// </summary>
	private const string CachePeerRoleModulesKey = "CachedPeerModules_";
	private const string CacheSystemPeerRolesKey = "CachedSystemPeerRoles";
	/// <summary>
	/// Minutes, applied as an absolute expiration, so entries reload 30 minutes after they are
	/// created however often they are read.
	/// </summary>
	private const int CacheTimeout = 30;
	private const int SystemPeerRolesCacheTimeout = 5;

	/// <summary>
	/// Static, so the scoped instances share it; it holds one semaphore per module cache key only
	/// while a load for that key is running.
	/// </summary>
	private static readonly ConcurrentDictionary<string, SemaphoreSlim> ModulesCachedSemaphores = new();

	private readonly IProxyProvider _proxyProvider;
	private readonly IMemoryCache _memoryCache;
	private readonly UsersService _usersService;
	private readonly PackageContextService _packageContextService;
	private readonly AuthorizedUserProvider _authUserProvider;
	public PeerRoleService(
		IProxyProvider proxyProvider
        , IMemoryCache memoryCache
        , UsersService usersService
        , PackageContextService packageContextService
		, AuthorizedUserProvider authUserProvider)
    {
        _proxyProvider = proxyProvider;
        _memoryCache = memoryCache;
        _usersService = usersService;
        _packageContextService = packageContextService;
        _authUserProvider = authUserProvider;
    }

    /// <summary>
    /// After removal, the next GetPeerRoleModulesCached call for this role reloads from the proxy.
    /// </summary>
    internal void ResetPeerRoleModulesCache(int peerRoleId)
		=> _memoryCache.Remove(CachePeerRoleModulesKey + peerRoleId.ToString());

	private async Task<PeerRoleModule[]> GetPeerRoleModulesCached(int peerRoleId)
	{
		var key = CachePeerRoleModulesKey + peerRoleId.ToString();
		// Lock-free fast path for the common case where the entry is already cached.
		var peerRoleModules = _memoryCache.Get<PeerRoleModule[]>(key);
		if (peerRoleModules is not null)
		{
			return peerRoleModules;
		}

		var semaphore = ModulesCachedSemaphores.GetOrAdd(key, _ => new SemaphoreSlim(1, 1));

		await semaphore.WaitAsync();
		try
		{
			// GetOrCreateAsync checks the cache again inside the semaphore, so callers that queued
			// behind the first loader get its entry instead of calling the proxy again.
			return await _memoryCache.GetOrCreateAsync(key, async (cacheEntry) =>
					{
						cacheEntry.AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(CacheTimeout);

						var modules = await _proxyProvider.Users.GetPeerRoleModulesAsync(peerRoleId);
						// Normalize route keys (Page/Control) to avoid case-sensitive comparison issues.
						peerRoleModules = modules.Select(item => new PeerRoleModule
						{
							Id = item.Id,
							AccessType = item.AccessType,
							PeerRoleId = item.PeerRoleId,
							Page = item.Page?.ToUpperInvariant() ?? string.Empty,
							Control = item.Control?.ToUpperInvariant() ?? string.Empty,
						}).ToArray();

						return peerRoleModules;
					});
		}
		finally
		{
			semaphore.Release();
			// The semaphore is dropped once released, which limits the dictionary to keys whose
			// load is in progress.
			ModulesCachedSemaphores.TryRemove(key, out _);
		}
	}
	/// <summary>
	/// Returns the cached array directly, so callers read the shared instance rather than a copy.
	/// </summary>
	public async Task<PeerRoleTiny[]> GetSystemPeerRoles()
	{
		var peerRoles = await _memoryCache.GetOrCreateAsync(CacheSystemPeerRolesKey, async (cacheEntry) =>
		{
			cacheEntry.AbsoluteExpirationRelativeToNow = TimeSpan.FromMinutes(SystemPeerRolesCacheTimeout);

			var peerRoles = await _proxyProvider.Users.GetSystemPeerRolesAsync();

			// avoid multithread changes
			return peerRoles.ToArray();
		});

		return peerRoles;
	}

	/// <summary>
	/// Returns the effective PeerRole id for a user.
	///  - PeerRoleId != 0 → the user's assigned PeerRole id.
	///  - PeerRoleId == 0 → the system PeerRole matching the user's account type, or 0 if there is none.
	/// </summary>
	public async Task<int> GetEffectivePeerRoleId(UserInfo user)
	{
		ArgumentNullException.ThrowIfNull(user);

		if (user.PeerRoleId != 0)
			return user.PeerRoleId;

		var accountType = await _authUserProvider.GetAccountType(user);
		// The system role is compared as an int against SystemRole on each cached role.
		var systemRole = AccountTypes.SystemRoleOf(accountType);

		var roles = await GetSystemPeerRoles();
		// If no system role matches, this returns 0, which GetPermAccess then treats like the
		// master administrator and answers with Full.
		return roles.FirstOrDefault(r => r.SystemRole == (int)systemRole)?.Id ?? 0;
	}

	/// <summary>
	/// False for an empty/disabled role (id &lt; 0); true for non-peer users and the master Administrator (0);
	/// otherwise true if the assigned PeerRole is one of the system PeerRoles.
	/// </summary>
	public async Task<bool> HasSystemRole(UserInfo user)
	{
		ArgumentNullException.ThrowIfNull(user);

		if (user.PeerRoleId < 0)
			return false;

		if (!user.IsPeer || user.PeerRoleId == 0)
			return true;

		var roles = await GetSystemPeerRoles();
		return roles.Any(r => r.Id == user.PeerRoleId);
	}

	/// <summary>
	/// True if the user has the administrator account type and is either the master Administrator
	/// (PeerRoleId == 0) or is assigned the <see cref="SystemPeerRole.Administrator"/> system role.
	/// </summary>
	public async Task<bool> HasAdminSystemRole(UserInfo user)
	{
		ArgumentNullException.ThrowIfNull(user);

		// The account type is checked before the role id, so a non-administrator account type
		// returns false even for PeerRoleId 0.
		if (user.PeerRoleId < 0 || await _authUserProvider.GetAccountType(user) != PeerPermContext.Everywhere)
			return false;

		if (user.PeerRoleId == 0)
			return true;

		var roles = await GetSystemPeerRoles();
		return roles.Any(r => r.Id == user.PeerRoleId && r.SystemRole == (int)SystemPeerRole.Administrator);
	}

	/// <summary>
	/// HasFlag succeeds only when every bit of roleAccessType is set in the granted access;
	/// requesting None always succeeds.
	/// </summary>
	public async Task<bool> HasPerm(UserInfo loggedUser, PeerPerm peerParam, RoleAccessTypeUi roleAccessType = RoleAccessTypeUi.Read, bool logOnError = false)
	{
		var access = await GetPermAccess(loggedUser, peerParam);
		if (access.HasFlag(roleAccessType))
		{
			return true;
		}

		if (logOnError)
		{
			// The audit entry is written through the proxy and does not change the result, which
			// stays false.
			await _proxyProvider.Auth.WriteAuditLogAsync(AuditLogSeverity.Error, AuditLogSource.Portal, "HasPerm", null, $"The user does not have sufficient privileges to perform this operation ({peerParam}).");
		}

		return false;
	}

	/// <summary>
	/// Resolves the current user from the provider and never writes an audit entry.
	/// </summary>
	public async Task<bool> HasPerm(PeerPerm perm, RoleAccessTypeUi access)
	{
		var loggedUser = await _authUserProvider.GetUser();
		var hasAccess = await HasPerm(loggedUser, perm, access);
		return hasAccess;
	}

	public Task<bool> HasPerm(PeerPerm perm)
		=> HasPerm(perm, RoleAccessTypeUi.Read);

	public async Task<RoleAccessTypeUi> GetPermAccess(UserInfo loggedUser, PeerPerm perm)
	{
		// A null user skips the account-type filter, but the private overload below then returns
		// None.
		if (loggedUser is not null && perm.IsAvailableTo(await _authUserProvider.GetAccountType(loggedUser)) is false)
		{
			return RoleAccessTypeUi.None;
		}

		var attr = perm.GetAttr();
		var access = await GetPermAccess(loggedUser, attr.Page, attr.Control);
		return access;
	}

	private async Task<RoleAccessTypeUi> GetPermAccess(UserInfo loggedUser, string page, string control)
	{
		// Combines the names as "Page.Control", or just the page when there is no control, for the
		// default-page test.
		var pageControlName = string.IsNullOrEmpty(control) ? page : $"{page}.{control}" ;
		var isPagedAccessedByDefault = IsPageAccessedByDefault(pageControlName);
		// The null check comes after the default-page test, so a null user gets None even for the
		// default pages.
		if (loggedUser is null)
		{
			return RoleAccessTypeUi.None;
		}

		if (isPagedAccessedByDefault)
		{
			return RoleAccessTypeUi.Full;
		}

		var peerRoleId = await GetEffectivePeerRoleId(loggedUser);
		return peerRoleId switch
		{
			// A negative role is an empty/disabled role.
			< 0 => RoleAccessTypeUi.None,
			// The master administrator bypasses the system Peer Role
			0 => RoleAccessTypeUi.Full
			,
			_ => await GetPeerRoleAccess()
		};

		// Uses the peerRoleId, page and control captured from the enclosing method. Cached modules
		// hold upper-cased names, so the comparison ignores case; when several modules match, the
		// highest access type wins, e.g. values 1 and 2 give 2 before conversion.
		async Task<RoleAccessTypeUi> GetPeerRoleAccess()
		{
			var peerRoleModulesCached = await GetPeerRoleModulesCached(peerRoleId);
			var peerRoleModules = peerRoleModulesCached
				.Where(m => m.Page.EqualsIgnoreCase(page) && m.Control.EqualsIgnoreCase(control))
				.ToArray();
			return peerRoleModules.Length != 0 ? peerRoleModules.Max(m => m.AccessType).ToRoleAccessTypeUi() : RoleAccessTypeUi.None;
		}
	}

	/// <summary>
	/// Only combined names are passed in, so a page with a control never matches these plain names.
	/// </summary>
	private static bool IsPageAccessedByDefault(string page)
		=> page is "MaintenanceModePage" or "Login" or "LoggedUserDetails" or "Home" ;

	public async Task<List<PeerRoleModuleGroup>> GetPeerRoleModuleGroups(int userId)
	{
		var groups = await BuildGroups(userId);
		return groups;
	}

	/// <summary>
	/// Duplicates are detected by PageControlName ignoring case, and the first model for each name
	/// is kept.
	/// </summary>
	internal static IList<PeerRoleModuleUi> CreateModules(int peerRoleId, IEnumerable<PeerRoleModuleModelUi> moduleModels)
	{
		var modules = new List<PeerRoleModuleUi>();
		foreach (var moduleModel in moduleModels)
		{
			var pageControlName = string.IsNullOrEmpty(moduleModel.Control) ? moduleModel.Page : $"{moduleModel.Page}.{moduleModel.Control}" ;
			if (modules.Exists(r => string.Equals( r.PageControlName, pageControlName, StringComparison.InvariantCultureIgnoreCase)))
			{
				continue;
			}

			var module = new PeerRoleModuleUi
			{
				PeerRoleId = peerRoleId,
				Page = moduleModel.Page,
				Control = moduleModel.Control,
				PageControlName = pageControlName,
				AccessType = GetModuleAccessType(moduleModel),
			};
			modules.Add(module);
		}

		return modules;
	}

	/// <summary>
	/// Non-table permissions rank Edit over View; table permissions rank Delete, then Create, then
	/// Edit, then View. For example, a table model with AllowCreate and AllowView gives 22.
	/// </summary>
	private static int GetModuleAccessType(PeerRoleModuleModelUi moduleModel)
	{
		if (moduleModel.PermType is not PeerPermTypeUi.Table)
		{
			return moduleModel.AllowEdit ? 2 : moduleModel.AllowView ? 1 : 0;
		}

		return moduleModel.AllowDelete
			? 50
			: moduleModel.AllowCreate
				? 22
				: moduleModel.AllowEdit ? 2 : moduleModel.AllowView ? 1 : 0;
	}

	private async Task<List<PeerRoleModuleGroup>> BuildGroups(int userId)
	{
		var groups = new List<PeerRoleModuleGroup>();
		var packageIds = await _usersService.GetPackageIdsNoRecurse(userId);
		var packageContexts = await GetPackagesContexts(packageIds);
		var orgsPackageContexts = await GetOrganizationPackageContexts(packageIds);
		if (orgsPackageContexts is not null)
		{
			// The list is created here only when organization contexts exist and the user's own
			// packages gave none.
			packageContexts ??= [];
			packageContexts.AddRange(orgsPackageContexts);
		}

		var peerPermGroups = Enum.GetValues<PeerPermGroup>();

		var perPermGroupsByKey = peerPermGroups.ToDictionary(x => x, x => x.GetAttr());
		var accountType = await GetAccountType(userId);
		var peerParamsByKey = GetPermsAvailableTo(accountType);
		foreach (var (groupKey, value) in perPermGroupsByKey)
		{
			// A hidden group, or one failing its own visibility checks, is skipped before any of
			// its permissions are examined.
			if (value.Visible is false || (await IsVisibleItems(userId, packageContexts, value.ResourceGroup, value.UserSettings, value.Quota)) is false)
			{
				continue;
			}

			var group = new PeerRoleModuleGroup
			{
				DisplayName = groupKey.Localize(), // enum value
				Modules = [],
			};
			// Only permissions available to the user's account type and belonging to this group
			// are considered.
			foreach (var (key, permAttribute) in peerParamsByKey.Where(x => x.Value.Group == groupKey))
			{
				if (!await IsVisibleItems(userId, packageContexts, permAttribute.ResourceGroup, permAttribute.UserSettings, permAttribute.Quota))
				{
					continue;
				}

				group.Modules.Add(new PeerRoleModuleModelUi
				{
					DisplayName = key.Localize(),
					Page = permAttribute.Page,
					Control = permAttribute.Control,
					PageControlName = string.IsNullOrEmpty(permAttribute.Control)
						? permAttribute.Page
						: $"{permAttribute.Page}.{permAttribute.Control}",
					PermType = (PeerPermTypeUi)permAttribute.Type,
				});
			}

			// Groups left with no visible modules are not returned.
			if (group.Modules?.Count > 0)
			{
				groups.Add(group);
			}
		}

		return groups;
	}

	/// <summary>
	/// Each check applies only when its value is not None. With a null context list, the resource
	/// group and quota checks pass, but the policy check still calls the proxy.
	/// </summary>
	private async Task<bool> IsVisibleItems(int userId, List<PackageContext>? packageContexts, ResourceGroup resourceGroup, UserSettingProp userSetting, Quota quota)
	{
		if (resourceGroup != ResourceGroup.None && !GroupsContains(packageContexts, resourceGroup.GetName()))
		{
			return false;
		}

		if (userSetting != UserSettingProp.None)
		{
			var prop = userSetting.GetAttr();
			var isPolicyEnabled = await _proxyProvider.Users.IsPolicyEnabledAsync(userId, prop.SettingName, prop.PropertyName);
			if (isPolicyEnabled is false)
			{
				return false;
			}
		}

		if (quota != Quota.None && !CheckQuota(packageContexts, quota.GetName()))
		{
			return false;
		}

		return true;
	}

	private async Task<List<PackageContext>?> GetOrganizationPackageContexts(int[] packages)
	{
		if (packages.Length == 0)
		{
			return null;
		}

		var orgPackageIds = new List<int>();
		foreach (var packageId in packages)
		{
			// Makes one proxy call per package; recursive lookup includes organizations found
			// below each package.
			var orgs = await _proxyProvider.Organizations.GetOrganizationsAsync(packageId, recursive: true);
			if (orgs is not null)
			{
				foreach (var org in orgs)
				{
					orgPackageIds.Add(org.PackageId);
				}
			}
		}

		return orgPackageIds.Count == 0
			? null
			: await GetPackagesContexts(orgPackageIds.Distinct().ToArray());
	}

	private async Task<List<PackageContext>?> GetPackagesContexts(int[] packages)
	{
		// An empty input returns null rather than an empty list; CheckQuota and GroupsContains
		// treat null as passing but an empty list as failing.
		List<PackageContext> packageContexts = null;
		if (packages.Length == 0)
		{
			return packageContexts;
		}

		packageContexts = [];
		foreach (var packageId in packages)
		{
			var packageContext = await _packageContextService.GetCachedPackageContext(packageId);
			packageContexts.Add(packageContext);
		}

		return packageContexts;
	}

	private static bool CheckQuota(List<PackageContext>? packageContexts, string quota)
		=> packageContexts?.Exists(c => c.CheckQuota(quota)) != false;

	private static bool GroupsContains(List<PackageContext>? packageContexts, string resourceGroup)
		=> packageContexts?.Exists(c => c.Groups is not null && c.Groups.ContainsKey(resourceGroup)) != false;

	/// <summary>
	/// Maps every available PeerPerm to its attribute, keyed by permission for grouping in
	/// BuildGroups.
	/// </summary>
	internal static Dictionary<PeerPerm, PeerPermAttribute> GetPermsAvailableTo(PeerPermContext accountType)
		=> Enum.GetValues<PeerPerm>()
			.Where(perm => perm.IsAvailableTo(accountType))
			.ToDictionary(perm => perm, perm => perm.GetAttr());

	private async Task<PeerPermContext> GetAccountType(int userId)
	{
		var peerRole = await _proxyProvider.Users.GetUserByIdAsync(userId);
		// An unknown user id is treated as the User account type.
		return peerRole is null ? PeerPermContext.User : AccountTypes.Of(peerRole.Role);
	}
}
