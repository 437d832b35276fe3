namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// An organization user as exported to Power BI. No caller reads a member of it yet.
/// </summary>
public class OrganizationUserExtra
{
}
