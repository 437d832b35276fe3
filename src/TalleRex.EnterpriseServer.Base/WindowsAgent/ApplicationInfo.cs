namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: application info.
/// </summary>
public class ApplicationInfo
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string Version { get; set; }
    public string Vendor { get; set; }
    public int DeviceCount { get; set; }
    public bool UpdatesBlocked { get; set; }
    public int? IntuneAppId { get; set; }
    public int? IntuneOrgItemId { get; set; }
    public string OwnerOrgName { get; set; }
    public string LogoUrl { get; set; }
    public string WinAgentSettingsKey { get; set; }
    /// <summary>Risk level of the app's group by number: 0 none up to 4 critical.</summary>
    public int? RiskLevel { get; set; }
    public string RiskGroupName { get; set; }
}
