namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// For each requested facet, the count of users per value.
/// </summary>
public class OrganizationUserFacets
{
}
