namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: device auto deep dive policy.
/// </summary>
public class DeviceAutoDeepDivePolicy
{
    public SettingsSource Source { get; set; }
    public bool OverrideEnabled { get; set; }
    public bool Enabled { get; set; }
    public bool OnCaution { get; set; }
    public bool OnDegraded { get; set; }
    public bool OnCritical { get; set; }
    public int HysteresisMinutes { get; set; }
    public int CooldownHours { get; set; }
    public int MaxPerHourPerOrganization { get; set; }
    public int MaxPerHourPlatform { get; set; }
    public int MaxConcurrentPerOrganization { get; set; }
    public int MaxConcurrentPlatform { get; set; }
    public int ReuseBundleHours { get; set; }
    public List<int> CoveredServiceLevelIds { get; set; }
    public bool? ServiceLevelCovered { get; set; }
    public string ServiceLevelName { get; set; }
}
