namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// Targets and exclusions of the standard preset protection policy of an organization.
/// </summary>
public class EsEoStandardProtectionPolicyConfigs
{
    public List<string> TargetedUsersToProtect { get; set; }
    public List<string> TargetedDomainsToProtect { get; set; }
    public List<string> ExcludedSenders { get; set; }
    public List<string> ExcludedDomains { get; set; }
}
