namespace TalleRex.Providers.Base.HostedSolution.ACL;

/// <summary>
/// The access control list problems found on one Active Directory object (by name and OU path).
/// </summary>
public class AclTestResult
{
    public string Name { get; set; }
    public string OuPath { get; set; }
    public List<AclTestIssues> Issues { get; set; }
}
