namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// A short view of one organization user.
/// </summary>
public class OrganizationUserSummary
{
    public int AccountId { get; set; }
    public string DisplayName { get; set; }
    public string UserPrincipalName { get; set; }
}
