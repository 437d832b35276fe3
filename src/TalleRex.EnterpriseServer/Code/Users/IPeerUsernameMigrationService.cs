using TalleRex.EnterpriseServer.Base.Users;

namespace TalleRex.EnterpriseServer.Code.Users
{
    /// <summary>
    /// Moves peer accounts to their new user names; with dryRun it only reports what would change.
    /// </summary>
    public interface IPeerUsernameMigrationService
    {
        Task<PeerUsernameMigrationResult> MigratePeerUsernames(bool dryRun);
    }
}
