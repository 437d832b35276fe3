namespace TalleRex.Providers.Base.HostedSolution.ACL;

/// <summary>
/// A problem an ACL test found; the portal maps it by name onto its own AclTestIssues.
/// </summary>
public enum AclTestIssues
{
    InternalError,
}
