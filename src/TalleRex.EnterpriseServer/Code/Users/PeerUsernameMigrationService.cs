using System.Linq;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.EnterpriseServer.Code.Users;

/// <summary>
/// Gives every peer linked to an org user the user name that the peer form now makes for it (the org user's sign-in
/// name, see <see cref="PeerUsernames"/>). Each rename, or on a dry run each rename that would be made, is written to
/// the audit log: the result model carries no members yet.
/// </summary>
public class PeerUsernameMigrationService : IPeerUsernameMigrationService
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly ITaskManager _taskManager;

    public PeerUsernameMigrationService(EnterpriseServerContext db, SecurityContext security, ITaskManager taskManager)
    {
        _db = db;
        _security = security;
        _taskManager = taskManager;
    }

    public async Task<PeerUsernameMigrationResult> MigratePeerUsernames(bool dryRun)
    {
        if (!_security.IsAdministrator)
            throw new global::System.UnauthorizedAccessException("Only an administrator migrates peer user names.");

        var links = await _db.ExchangeAccounts.AsNoTracking().Where(a => a.PeerId != null).OrderBy(a => a.AccountID).ToListAsync();
        using (_taskManager.StartTask("USER", dryRun ? "MIGRATE_PEER_USERNAMES_DRY_RUN" : "MIGRATE_PEER_USERNAMES", null))
        {
            foreach (var account in links)
            {
                var peer = await _db.Users.FirstOrDefaultAsync(u => u.UserID == account.PeerId && u.IsPeer);
                if (peer == null)
                    continue;
                var target = PeerUsernames.Generate(_db, account, peer.UserID);
                if (string.IsNullOrEmpty(target) || string.Equals(peer.Username, target, global::System.StringComparison.OrdinalIgnoreCase))
                    continue;

                _taskManager.Write($"{peer.Username} -> {target}");
                if (!dryRun)
                {
                    peer.Username = target;
                    peer.Changed = global::System.DateTime.UtcNow;
                    // Saved one by one, so the next peer's uniqueness check sees the names already taken.
                    await _db.SaveChangesAsync();
                }
            }
        }
        return new PeerUsernameMigrationResult();
    }
}
