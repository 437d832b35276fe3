namespace TalleRex.Providers.HostedSolution.SbrAgent;

/// <summary>
/// Log level of the SBR transport agent, written to its config as a number; ExchangeSE casts the level
/// the portal sends without naming members.
/// </summary>
public enum LogLevel
{
}
