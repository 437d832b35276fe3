namespace TalleRex.Providers.Base.HostedSolution.ACL;

/// <summary>
/// The result of an ACL test of one directory entry (an organization's OU): its name, path and the issues found.
/// </summary>
public class AclTestResult
{
    public string Name { get; set; }
    public string OuPath { get; set; }
    public List<AclTestIssues> Issues { get; set; } = new List<AclTestIssues>();
}
