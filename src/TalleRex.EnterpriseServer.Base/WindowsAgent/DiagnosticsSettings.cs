using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: diagnostics settings.
/// </summary>
public class DiagnosticsSettings
{
    public string ProbeEndpoints { get; set; }
    public string ExpectedTlsIssuer { get; set; }
    public int ClockToleranceSeconds { get; set; }
    public int ProbeTimeoutSeconds { get; set; }
    public int BundleMaxBytes { get; set; }
    public int CollectionTimeoutSeconds { get; set; }
    public int EventLogDaysStandard { get; set; }
    public int EventLogDaysFull { get; set; }
    public ProcessRingMode? ProcessRing { get; set; }
    public DexBand ProcessRingHealthBandThreshold { get; set; }
    public bool AutoEscalateFull { get; set; }

    /// <summary>
    /// A profile's diagnostics when it sets none: nothing set, so the agent keeps its own limits and the process ring
    /// is off (as the Enterprise Server reads a profile without diagnostics).
    /// </summary>
    public static DiagnosticsSettings Default => new();
}
