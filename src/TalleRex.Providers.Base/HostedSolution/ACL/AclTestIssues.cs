namespace TalleRex.Providers.Base.HostedSolution.ACL;

/// <summary>
/// A problem found when testing the access control lists of an Active Directory object.
/// </summary>
public enum AclTestIssues
{
    InternalError
}
