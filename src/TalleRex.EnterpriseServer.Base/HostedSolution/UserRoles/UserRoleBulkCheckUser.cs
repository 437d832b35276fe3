namespace TalleRex.EnterpriseServer.Base.HostedSolution.UserRoles;

/// <summary>
/// One user of a bulk compliance check; Error is set when the user could not be checked.
/// </summary>
public class UserRoleBulkCheckUser
{
    public int AccountId { get; set; }
    public string DisplayName { get; set; }
    public string UserPrincipalName { get; set; }
    public int IssueCount { get; set; }
    public int WarningCount { get; set; }
    public string Error { get; set; }
}
