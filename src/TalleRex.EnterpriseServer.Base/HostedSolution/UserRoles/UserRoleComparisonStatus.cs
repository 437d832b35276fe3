namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// How a setting of an organization's role compares with its template.
/// </summary>
public enum UserRoleComparisonStatus
{
    Same,
    OnlyInTemplate,
    OnlyInOrganization,
    Different,
    NotFoundInTenant
}
