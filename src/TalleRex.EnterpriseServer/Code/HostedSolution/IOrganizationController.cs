namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// Service handed to esPasswordFilterController; its members come with the callers that use them.
/// </summary>
public interface IOrganizationController
{
}
