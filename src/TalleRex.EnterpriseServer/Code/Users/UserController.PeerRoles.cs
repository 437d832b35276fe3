using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.PeerRoles;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Users;

/// <summary>
/// Peer roles: the permission sets an account hands to its peers. An account sees its own roles, the roles its
/// owners made inheritable, and the system roles; a reseller may share an inherited role further down
/// (PeerRoleReshares).
/// </summary>
public partial class UserController
{
    private const int PeerRoleErrorNameRequired = -5319;
    private const int PeerRoleErrorInUse = -5320;

    public async Task<List<PeerRoleViewTiny>> GetPeerRolesForViewList(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var roles = PeerRolesVisibleTo(userId).Where(r => r.SystemRole == null).ToList();
        var views = new List<PeerRoleViewTiny>();
        foreach (var role in roles)
            views.Add(await PeerRoleView(role, userId));
        return views;
    }

    public List<PeerRole> GetPeerRoles(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        return PeerRolesVisibleTo(userId).Select(r => new PeerRole
        {
            Id = r.ID,
            OwnerUserId = r.OwnerUserId,
            Name = r.Name,
            Inheritable = r.Inheritable ?? false,
            SystemRole = r.SystemRole,
            PeerRoleModules = r.PeerRoleModules.Select(ToPeerRoleModule).ToArray()
        }).ToList();
    }

    public List<PeerRoleTiny> GetPeerRolesForPeerForm(int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var owners = _db.Users.AsNoTracking().Where(u => !u.IsPeer).Select(u => new { u.UserID, u.RoleID }).ToDictionary(u => u.UserID, u => u.RoleID);
        return PeerRolesVisibleTo(userId).Select(r => new PeerRoleTiny
        {
            Id = r.ID,
            Name = r.Name,
            OwnerUserId = r.OwnerUserId,
            Inheritable = r.Inheritable ?? false,
            SystemRole = r.SystemRole,
            IsServerAdminLevel = owners.TryGetValue(r.OwnerUserId, out var role) && role == (int)UserRole.Administrator,
            IsPartnerOrganizationLevel = owners.TryGetValue(r.OwnerUserId, out var role2) && role2 == (int)UserRole.Reseller
        }).ToList();
    }

    public List<PeerRoleTiny> GetSystemPeerRoles()
        => _db.PeerRoles.AsNoTracking().Where(r => r.SystemRole != null).OrderBy(r => r.SystemRole)
            .Select(r => new PeerRoleTiny { Id = r.ID, Name = r.Name, OwnerUserId = r.OwnerUserId, Inheritable = r.Inheritable ?? false, SystemRole = r.SystemRole })
            .ToList();

    /// <summary>
    /// The roles an org user turned peer may take: those of the account that owns the organization's peers.
    /// </summary>
    public List<PeerRoleTiny> GetPeerRolesForActiveUserPeerForm(int userId, int orgItemId) => GetPeerRolesForPeerForm(userId);

    public List<PeerRoleModule> GetPeerRoleModules(int peerRoleId)
        => _db.PeerRoleModules.AsNoTracking().Where(m => m.PeerRoleId == peerRoleId).OrderBy(m => m.Page).ThenBy(m => m.Control)
            .AsEnumerable().Select(ToPeerRoleModule).ToList();

    public async Task<PeerRoleViewTiny> GetPeerRole(int id, int userId)
    {
        _security.CheckUserAccess(_db, userId);
        var role = PeerRolesVisibleTo(userId).FirstOrDefault(r => r.ID == id);
        return role == null ? null : await PeerRoleView(role, userId);
    }

    public int GetPeerRoleUsers(int id) => _db.Users.Count(u => u.PeerRoleId == id);

    public async Task<int> AddPeerRole(PeerRole peerRole)
    {
        ArgumentNullException.ThrowIfNull(peerRole);
        _security.CheckUserAccess(_db, peerRole.OwnerUserId);
        if (string.IsNullOrWhiteSpace(peerRole.Name))
            return PeerRoleErrorNameRequired;

        var row = new PeerRolesEntity
        {
            OwnerUserId = peerRole.OwnerUserId,
            Name = peerRole.Name.Trim(),
            Inheritable = peerRole.Inheritable,
            // Built-in roles come with the installation; a role made on the page is always the owner's own.
            SystemRole = _security.IsAdministrator ? peerRole.SystemRole : null
        };
        foreach (var module in peerRole.PeerRoleModules ?? Array.Empty<PeerRoleModule>())
            row.PeerRoleModules.Add(ToPeerRoleModuleEntity(module));
        _db.PeerRoles.Add(row);
        await _db.SaveChangesAsync();
        _taskManager.WriteInfo("PEER_ROLE", "ADD", row.Name, $"Id: {row.ID}, Owner: {row.OwnerUserId}");
        return row.ID;
    }

    public async Task UpdatePeerRole(PeerRole peerRole)
    {
        ArgumentNullException.ThrowIfNull(peerRole);
        var row = await _db.PeerRoles.Include(r => r.PeerRoleModules).FirstOrDefaultAsync(r => r.ID == peerRole.Id)
            ?? throw new KeyNotFoundException($"Peer role {peerRole.Id} not found.");
        CheckPeerRoleOwner(row);
        if (string.IsNullOrWhiteSpace(peerRole.Name))
            throw new ArgumentException("The role name is required.", nameof(peerRole));

        row.Name = peerRole.Name.Trim();
        row.Inheritable = peerRole.Inheritable;
        _db.PeerRoleModules.RemoveRange(row.PeerRoleModules);
        foreach (var module in peerRole.PeerRoleModules ?? Array.Empty<PeerRoleModule>())
            row.PeerRoleModules.Add(ToPeerRoleModuleEntity(module));
        await _db.SaveChangesAsync();
        _taskManager.WriteInfo("PEER_ROLE", "UPDATE", row.Name, $"Id: {row.ID}");
    }

    /// <summary>
    /// On the owner's own role this sets whether its customers inherit it; on a role inherited from above it
    /// shares (or stops sharing) the role with the reseller's own customers.
    /// </summary>
    public async Task SetPeerRoleInheritance(int peerRoleId, int userId, bool inheritable)
    {
        _security.CheckUserAccess(_db, userId);
        var row = await _db.PeerRoles.FirstOrDefaultAsync(r => r.ID == peerRoleId) ?? throw new KeyNotFoundException($"Peer role {peerRoleId} not found.");
        if (row.OwnerUserId == userId)
        {
            row.Inheritable = inheritable;
        }
        else
        {
            if (!PeerRolesVisibleTo(userId).Any(r => r.ID == peerRoleId))
                throw new UnauthorizedAccessException($"Peer role {peerRoleId} is not available to user {userId}.");
            var reshare = await _db.PeerRoleReshares.FirstOrDefaultAsync(r => r.PeerRoleId == peerRoleId && r.ResellerId == userId);
            if (inheritable && reshare == null)
                _db.PeerRoleReshares.Add(new PeerRoleResharesEntity { PeerRoleId = peerRoleId, ResellerId = userId });
            else if (!inheritable && reshare != null)
                _db.PeerRoleReshares.Remove(reshare);
        }
        await _db.SaveChangesAsync();
    }

    /// <summary>
    /// A role still given to a user is kept (<see cref="PeerRoleErrorInUse"/>), as are the system roles.
    /// </summary>
    public async Task<int> DeletePeerRole(int id)
    {
        var row = await _db.PeerRoles.Include(r => r.PeerRoleModules).Include(r => r.PeerRoleReshares).FirstOrDefaultAsync(r => r.ID == id)
            ?? throw new KeyNotFoundException($"Peer role {id} not found.");
        CheckPeerRoleOwner(row);
        if (row.SystemRole != null || await _db.Users.AnyAsync(u => u.PeerRoleId == id))
            return PeerRoleErrorInUse;

        _db.PeerRoleModules.RemoveRange(row.PeerRoleModules);
        _db.PeerRoleReshares.RemoveRange(row.PeerRoleReshares);
        _db.PeerRoles.Remove(row);
        await _db.SaveChangesAsync();
        _taskManager.WriteInfo("PEER_ROLE", "DELETE", row.Name, $"Id: {id}");
        return 0;
    }

    private void CheckPeerRoleOwner(PeerRolesEntity row)
    {
        if (row.SystemRole != null ? !_security.IsAdministrator : !_security.CanAccessUser(_db, row.OwnerUserId))
            throw new UnauthorizedAccessException($"The signed-in user may not change peer role {row.ID}.");
    }

    /// <summary>
    /// The account's own roles, the system roles, and the roles of its owners that reach it: made inheritable by
    /// their owner, or reshared by a reseller between that owner and the account.
    /// </summary>
    private List<PeerRolesEntity> PeerRolesVisibleTo(int userId)
    {
        var chain = PeerOwnerChain(userId);
        var ancestors = chain.Skip(1).ToList();
        var roles = _db.PeerRoles.AsNoTracking().Include(r => r.PeerRoleModules).Include(r => r.PeerRoleReshares)
            .Where(r => r.SystemRole != null || r.OwnerUserId == userId || ancestors.Contains(r.OwnerUserId))
            .OrderBy(r => r.Name).ToList();

        return roles.Where(r =>
        {
            if (r.SystemRole != null || r.OwnerUserId == userId)
                return true;
            // The role must be passed on at every step from its owner down to the account's direct owner.
            var ownerIndex = chain.IndexOf(r.OwnerUserId);
            if (r.Inheritable != true)
                return false;
            for (var i = ownerIndex - 1; i >= 1; i--)
            {
                if (!r.PeerRoleReshares.Any(s => s.ResellerId == chain[i]))
                    return false;
            }
            return true;
        }).ToList();
    }

    /// <summary>The account followed by its owners up to the top of the tree.</summary>
    private List<int> PeerOwnerChain(int userId) => UserSettingsStore.OwnerChain(_db, userId);

    private async Task<PeerRoleViewTiny> PeerRoleView(PeerRolesEntity role, int userId)
    {
        var customers = await _db.Users.AsNoTracking().Where(u => !u.IsPeer && u.OwnerID == role.OwnerUserId).Select(u => new { u.UserID, u.RoleID }).ToListAsync();
        var customerIds = customers.Select(c => c.UserID).ToList();
        var myCustomerIds = await _db.Users.Where(u => !u.IsPeer && u.OwnerID == userId).Select(u => u.UserID).ToListAsync();
        var resharers = role.PeerRoleReshares.Select(r => r.ResellerId).ToList();

        return new PeerRoleViewTiny
        {
            Id = role.ID,
            OwnerUserId = role.OwnerUserId,
            Name = role.Name,
            Inheritable = role.Inheritable ?? false,
            SystemRole = role.SystemRole,
            PeersCount = await _db.Users.CountAsync(u => u.IsPeer && u.PeerRoleId == role.ID && (u.OwnerID == userId || (u.Owner != null && u.Owner.OwnerID == userId))),
            IsUsedByOwnerDirectCustomers = await _db.Users.AnyAsync(u => u.IsPeer && u.PeerRoleId == role.ID && u.OwnerID != null && customerIds.Contains(u.OwnerID.Value)),
            IsResharedByMe = resharers.Contains(userId),
            IsUsedByMyResharedCustomers = resharers.Contains(userId)
                && await _db.Users.AnyAsync(u => u.IsPeer && u.PeerRoleId == role.ID && u.OwnerID != null && myCustomerIds.Contains(u.OwnerID.Value)),
            IsResharedByDescendantResellers = resharers.Any(r => r != userId && PeerOwnerChain(r).Contains(userId))
        };
    }

    /// <summary>
    /// A module without a control is a grant over the whole page; the catalogue (PeerPerm) and the column both
    /// write that as an empty control, never null.
    /// </summary>
    private static PeerRoleModulesEntity ToPeerRoleModuleEntity(PeerRoleModule module)
        => new() { Page = module.Page, Control = module.Control ?? string.Empty, AccessType = module.AccessType };

    private static PeerRoleModule ToPeerRoleModule(PeerRoleModulesEntity m)
        => new() { Id = m.ID, PeerRoleId = m.PeerRoleId, Page = m.Page, Control = m.Control, AccessType = m.AccessType };
}
