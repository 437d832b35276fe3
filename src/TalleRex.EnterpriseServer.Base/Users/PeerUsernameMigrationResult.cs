namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// Outcome of moving peer accounts to their new user names (or, on a dry run, the report of what would move).
/// No caller reads its members yet.
/// </summary>
public class PeerUsernameMigrationResult
{
}
