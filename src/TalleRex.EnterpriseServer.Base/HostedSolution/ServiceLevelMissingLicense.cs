namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// A license a service level needs that the organization lacks, with the licenses that would also do (upgrades).
/// </summary>
public class ServiceLevelMissingLicense
{
    public string DisplayName { get; set; }
    public string[] UpgradeDisplayNames { get; set; }
}
