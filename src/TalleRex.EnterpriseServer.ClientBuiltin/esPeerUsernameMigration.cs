/*
 * Gives an awaitable entry point for peer username migration by building an
 * esPeerUsernameMigrationController around the injected service and awaiting its
 * MigratePeerUsernames task directly.
 */
using Microsoft.Extensions.Logging;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esPeerUsernameMigration
    {
        private readonly esPeerUsernameMigrationController _base;

        public esPeerUsernameMigration(IPeerUsernameMigrationService migrationService)
        {
            _base = new esPeerUsernameMigrationController(migrationService);
        }

        /// <summary>
        /// dryRun defaults to false, so a call without arguments passes false to the controller.
        /// </summary>
        public async Task<PeerUsernameMigrationResult> MigratePeerUsernamesAsync(bool dryRun = false)
        {
            return await _base.MigratePeerUsernames(dryRun);
        }
    }
}
