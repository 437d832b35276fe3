using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: the filter of a device query, without its paging.
/// </summary>
public class DevicesFilter
{
    public string FilterColumn { get; set; }
    public string FilterValue { get; set; }
    public string FilterType { get; set; }
    public int OrgItemId { get; set; }
    public bool Deleted { get; set; }
    public int OrganizationLocationId { get; set; }
    public int? SettingId { get; set; }
    public bool WithInfo { get; set; }
    public bool IsOnlineOnly { get; set; }
    public DeviceFilterStatus FilterStatus { get; set; }
    public DevicePropertyFilterModel PropertyFilter { get; set; }
    public DexBand? FilterBand { get; set; }
    public DexBand[] FilterBands { get; set; }
}
