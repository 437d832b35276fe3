using TalleRex.EnterpriseServer.Base.Azure;

namespace TalleRex.EnterpriseServer.Base.HostedSolution;

/// <summary>
/// Spam filtering part of an organization's Microsoft 365 security settings: whether it overrides
/// the global policy, and its anti-malware, anti-phish and anti-spam policies.
/// </summary>
public class EsEoSpamFilteringConfigs
{
    public bool OverrideGlobalPolicy { get; set; }
    public Microsoft365SecurityAntiMalwarePolicy AntiMalwarePolicy { get; set; }
    public Microsoft365SecurityAntiPhishPolicy AntiPhishPolicy { get; set; }
    public Microsoft365SecurityAntiSpamPolicy AntiSpamPolicy { get; set; }
}
