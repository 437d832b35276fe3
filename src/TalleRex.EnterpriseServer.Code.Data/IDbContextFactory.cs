using TalleRex.EnterpriseServer.Code.Data.Entity;

namespace TalleRex.EnterpriseServer.Code.Data;

/// <summary>
/// Hands out a new EnterpriseServerContext per call; the caller owns and disposes it.
/// </summary>
public interface IDbContextFactory
{
    EnterpriseServerContext Create();
}
