using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device process ring info.
/// </summary>
public class DeviceProcessRingInfo
{
    public ProcessRingMode OrganizationMode { get; set; }
    public DexBand HealthBandThreshold { get; set; }
    public ProcessRingMode? DeviceOverride { get; set; }
    public ProcessRingMode InheritedMode { get; set; }
    public ProcessRingMode ResolvedMode { get; set; }
    public int RingSize { get; set; }
    public string Reason { get; set; }
}
