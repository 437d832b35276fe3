/*
 * Exposes peer role operations as POST API actions, each calling Proxies.Users and mapping results
 * into UI DTOs through WebMapper. Add and update first validate the UI model and build its module
 * list with PeerRoleService, then send a PeerRole to the proxy. Update and a successful delete
 * then clear PeerRoleService's module cache for that role id. Copy checks the caller's permission,
 * loads one of an owner's roles with its modules, strips their ids, gives the copy an unused name
 * and saves it through the same add path. Add and delete turn integer error results into
 * exceptions via ApiExceptionHelper.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.Localization;
using TalleRex.Base.Access;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Services;

namespace TalleRex.Core.WebPortal.Server.Controllers.Account;

[ApiController]
[Authorize]
[Route("api/Account/[controller]/[action]")]
public class PeerRolesController : ControllerBaseExt, IPeerRolesController
{
	private readonly IStringLocalizer<PeerRolesController> _loc;
	private readonly PeerRoleService _peerRoleService;

	public PeerRolesController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser, IStringLocalizer<PeerRolesController> loc, PeerRoleService peerRoleService)
		: base(proxies, authorizedUser)
	{
		_loc = loc;
		_peerRoleService = peerRoleService;
	}

	[HttpPost]
	public async Task<PeerRoleRow[]> GetPeerRoles(int userId)
	{
		PeerRoleViewTiny[] peerRoles = (await Proxies.Users.GetPeerRolesForViewListAsync(userId));

		return WebMapper.ToArray<PeerRoleViewTiny, PeerRoleRow>(peerRoles,
			WebMapper.ToPeerRoleRow);
	}

	[HttpPost]
	public async Task<PeerRoleTinyUi[]> GetPeerRolesForPeerForm(int userId)
	{
		PeerRoleTiny[] peerRoles = (await Proxies.Users.GetPeerRolesForPeerFormAsync(userId));

		return WebMapper.ToArray<PeerRoleTiny, PeerRoleTinyUi>(peerRoles,
			WebMapper.ToPeerRoleTinyUi);
	}

	[HttpPost]
	public async Task<PeerRoleTinyUi[]> GetPeerRolesForActiveUserPeerForm(int userId, int orgItemId = 0)
	{
		PeerRoleTiny[] peerRoles = (await Proxies.Users.GetPeerRolesForActiveUserPeerFormAsync(userId, orgItemId));

		return WebMapper.ToArray<PeerRoleTiny, PeerRoleTinyUi>(peerRoles,
			WebMapper.ToPeerRoleTinyUi);
	}

	[HttpPost]
	public async Task<PeerRoleRow> GetPeerRoleById(int peerRoleId, int userId)
	{
		PeerRoleViewTiny peerRole = (await Proxies.Users.GetPeerRoleAsync(peerRoleId, userId));

		return WebMapper.ToPeerRoleRow(peerRole);
	}

	[HttpPost]
	public Task SetInheritance(int userId, Dictionary<int, bool> objects)
	{
		// The method is not async, so a null dictionary throws at the call itself rather than
		// inside the returned task.
		ArgumentNullException.ThrowIfNull(objects);
		return SetInheritancePrivate(userId, objects);
	}

	private async Task SetInheritancePrivate(int userId, Dictionary<int, bool> objects)
	{
		// Each key is a peer role id and its value the inheritance flag; calls run one at a time,
		// so a failure stops the remaining entries.
		foreach (KeyValuePair<int, bool> item in objects)
		{
			await Proxies.Users.SetPeerRoleInheritanceAsync(item.Key, userId, item.Value);
		}
	}

	[HttpPost]
	public Task Copy(int peerRoleId, int ownerId)
	{
		return CopyAction();

		async Task CopyAction()
		{
			UserInfo authUser = await AuthorizedUser.GetUser();
			RoleAccessTypeUi accessType = await _peerRoleService.GetPermAccess(authUser, PeerPerm.Role_AssignActiveUserPeers);
			// Only Forbidden stops the copy; every other access type lets it proceed.
			if (accessType == RoleAccessTypeUi.Forbidden)
			{
				throw new ForbiddenAccessException(PeerPerm.Role_AssignActiveUserPeers);
			}

			PeerRole[] peerRoles = await Proxies.Users.GetPeerRolesAsync(ownerId);
			// First throws if the owner's roles contain no role with this id.
			PeerRole peerRole = peerRoles.First(r => r.Id == peerRoleId);
			if (peerRole.OwnerUserId != ownerId)
			{
				throw new UnauthorizedAccessException();
			}

			// Started without awaiting so the module fetch runs while the new name is worked out;
			// it is awaited below.
			Task<PeerRoleModule[]> moduleRolesTask = Proxies.Users.GetPeerRoleModulesAsync(peerRoleId);

			// The source role is also an element of peerRoles, so giving it id 0 keeps the name
			// check below from matching the copy against itself.
			peerRole.Id = 0;
			peerRole.SystemRole = null; 
			peerRole.Name = peerRole.Name?.Trim();
			// The suffix is always added at least once, and again while a stored role has the same
			// name, ignoring case and outer spaces: with suffix S, "Admin" becomes "Admin - S",
			// then "Admin - S - S" if that name is taken.
			do
			{
				peerRole.Name += $" - {_loc["CopySuffix"]}";
			}
			while (Array.Exists(peerRoles, r => r.Id != 0 && string.Equals(r.Name?.Trim(), peerRole.Name, StringComparison.InvariantCultureIgnoreCase)));

			PeerRoleModule[] peerRoleModules = await moduleRolesTask;
			foreach (PeerRoleModule roleModule in peerRoleModules)
			{
				// Zeroed so the modules are not tied to the source role's records.
				roleModule.Id = 0;
				roleModule.PeerRoleId = 0;
			}
			peerRole.PeerRoleModules = peerRoleModules;
			await AddPeerRoleAsync(peerRole);
		}
	}

	[HttpPost]
	public async Task<List<PeerRoleModuleGroup>> GetModuleGroupsList(int userId)
	{
		List<PeerRoleModuleGroup> modules = await _peerRoleService.GetPeerRoleModuleGroups(userId);

		return modules;
	}

	[HttpPost]
	public async Task<PeerRoleModuleUi[]> GetPeerRoleModules(int peerRoleId)
	{
		var modules = await Proxies.Users.GetPeerRoleModulesAsync(peerRoleId);
		// The null-forgiving operator asserts that the mapper returns a value for each module.
		return modules.Select(module => WebMapper.ToPeerRoleModuleUi(module)!).ToArray();
	}

	[HttpPost]
	public Task AddPeerRole(PeerRoleUi role)
	{
		PeerRole commandRole = ValidateAndMapPeerRole(role);
		return AddPeerRoleAsync(commandRole);
	}

	[HttpPost]
	public Task UpdatePeerRole(PeerRoleUi role)
	{
		PeerRole commandRole = ValidateAndMapPeerRole(role);
		return UpdatePeerRoleAsync(commandRole);
	}

	private PeerRole ValidateAndMapPeerRole(PeerRoleUi role)
	{
		ArgumentNullException.ThrowIfNull(role);
		// Input must have a non-blank name and at least one module, otherwise ArgumentException is
		// thrown before any mapping.
		if (string.IsNullOrWhiteSpace(role.Name)) throw new ArgumentException("Peer Role Name has been omitted.");
		if (role.PeerRoleModules == null || role.PeerRoleModules.Length == 0) throw new ArgumentException("Peer Role modules have been omitted.");

		PeerRole commandRole = WebMapper.ToPeerRole(role);
		var modules = PeerRoleService.CreateModules(role.Id, role.PeerRoleModules);
		commandRole.PeerRoleModules = modules.Select(module => WebMapper.ToPeerRoleModule(module)).ToArray();
		return commandRole;
	}

	private async Task AddPeerRoleAsync(PeerRole role)
	{
		int peerRoleId = await Proxies.Users.AddPeerRoleAsync(role);
		// The proxy returns either an error code or the new role's id; the id itself is not used
		// here.
		if (ApiExceptionHelper.IsError(peerRoleId))
		{
			throw ApiExceptionHelper.CreateApiException(peerRoleId);
		}
	}

	private async Task UpdatePeerRoleAsync(PeerRole role)
	{
		await Proxies.Users.UpdatePeerRoleAsync(role);

		// Invalidate cached modules for this peer role so the next resolution picks up the update.
		_peerRoleService.ResetPeerRoleModulesCache(role.Id);
	}

	[HttpPost]
	public async Task DeletePeerRole(int peerRoleId)
	{
		int result = await Proxies.Users.DeletePeerRoleAsync(peerRoleId);
		if (ApiExceptionHelper.IsError(result))
		{
			throw ApiExceptionHelper.CreateApiException(result);
		}
		// Reached only when the delete returned no error, so a failed delete leaves the cache as
		// it was.
		_peerRoleService.ResetPeerRoleModulesCache(peerRoleId);
	}
}
