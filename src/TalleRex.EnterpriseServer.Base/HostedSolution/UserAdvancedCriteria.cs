namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// Conditions that user searches filter on: field name to the value it must match.
/// </summary>
public class UserAdvancedCriteria
{
}
