/*
 * Reports a device's ring mode at each level (organization, optional device override, inherited
 * and resolved), plus the threshold band, ring size and reason.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public class DeviceProcessRingInfoUi
{
    public ProcessRingModeUi OrganizationMode { get; set; }
    public DexBandUi HealthBandThreshold { get; set; }
    public ProcessRingModeUi? DeviceOverride { get; set; }
    public ProcessRingModeUi InheritedMode { get; set; }
    public ProcessRingModeUi ResolvedMode { get; set; }
    public int RingSize { get; set; }
    public string Reason { get; set; }
}
