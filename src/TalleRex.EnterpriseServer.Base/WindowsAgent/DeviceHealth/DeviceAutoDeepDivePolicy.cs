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

    /// <summary>
    /// A copy whose hours, minutes and counts are not below zero (a negative number of them means nothing);
    /// the portal's mapper (WebMapper.AzurePolicies) stores the policy through it.
    /// </summary>
    public DeviceAutoDeepDivePolicy Clamped()
    {
        var copy = (DeviceAutoDeepDivePolicy)MemberwiseClone();
        copy.HysteresisMinutes = Math.Max(0, HysteresisMinutes);
        copy.CooldownHours = Math.Max(0, CooldownHours);
        copy.MaxPerHourPerOrganization = Math.Max(0, MaxPerHourPerOrganization);
        copy.MaxPerHourPlatform = Math.Max(0, MaxPerHourPlatform);
        copy.MaxConcurrentPerOrganization = Math.Max(0, MaxConcurrentPerOrganization);
        copy.MaxConcurrentPlatform = Math.Max(0, MaxConcurrentPlatform);
        copy.ReuseBundleHours = Math.Max(0, ReuseBundleHours);
        return copy;
    }

    /// <summary>
    /// The service level ids of the stored comma-separated list, each once, in order; parts that are not
    /// numbers are skipped and a missing list holds none.
    /// </summary>
    public static List<int> ParseServiceLevelIds(string value) =>
        (value ?? string.Empty)
            .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(part => int.TryParse(part, out var id) ? (int?)id : null)
            .Where(id => id.HasValue)
            .Select(id => id.Value)
            .Distinct()
            .ToList();
}
