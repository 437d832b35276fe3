namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// What an archive of an account holds.
/// </summary>
public enum ExchangeAccountArchiveType
{
    EDiscoveryResult
}
