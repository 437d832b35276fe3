using TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: the DEX dashboard's filter (the portal's DEX dashboard controller fills it): the organization
/// (none: every organization that the user reaches), the score band or no score, the factors as a DexReason mask,
/// the operating systems, the connection type and the locations; paging for the device list.
/// </summary>
public class DexDashboardFilter
{
    public int? OrgItemId { get; set; }
    public int UserId { get; set; }
    public DexBand? FilterBand { get; set; }
    public bool FilterNoScore { get; set; }
    public string[] OsCaptionContainsAny { get; set; }
    public int? DexReasonsMask { get; set; }
    public NetworkAdapterConnectionTypeEnum? ConnectionType { get; set; }
    public string[] LocationNamesIn { get; set; }
    public int PageIndex { get; set; }
    public int PageSize { get; set; }
    public string OrderBy { get; set; }
}
