using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esPeerUsernameMigration: passes the call on to the migration service.
/// </summary>
public class esPeerUsernameMigrationController
{
    private readonly IPeerUsernameMigrationService _migrationService;

    public esPeerUsernameMigrationController(IPeerUsernameMigrationService migrationService)
    {
        _migrationService = migrationService;
    }

    public Task<PeerUsernameMigrationResult> MigratePeerUsernames(bool dryRun) => _migrationService.MigratePeerUsernames(dryRun);
}
