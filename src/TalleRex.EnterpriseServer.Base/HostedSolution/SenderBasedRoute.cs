namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// The sender-based route set for a domain (GetRouteForDomain); callers only test it for null.
/// </summary>
public class SenderBasedRoute
{
}
