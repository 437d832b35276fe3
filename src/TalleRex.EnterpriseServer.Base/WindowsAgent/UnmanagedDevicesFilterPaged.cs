using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: unmanaged devices filter paged.
/// </summary>
public class UnmanagedDevicesFilterPaged
{
    public string OrderBy { get; set; }
    public int PageIndex { get; set; }
    public int PageSize { get; set; }
    public string FilterColumn { get; set; }
    public string FilterValue { get; set; }
    public string FilterType { get; set; }
    public bool OrderByAscDirection { get; set; }
    public bool AllowCalculatePages { get; set; }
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
    public UnmanagedDevicesFilter Status { get; set; }
    public bool ShowMdm { get; set; }
    public bool ShowMobile { get; set; }
}
