using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;


/// <summary>
/// Device table query with status, location, setting and DEX band filters.
/// </summary>
public class DeviceTablePagedFilter : TableSearchPagedFilter
{
    public int OrgItemId { get; set; }
    public bool Deleted { get; set; }
    public int OrganizationLocationId { get; set; }
    public int? SettingId { get; set; }
    public bool WithInfo { get; set; }
    public bool IsOnlineOnly { get; set; }

    public DeviceFilterStatusUi FilterStatus { get; set; }
    /// <summary>
    /// Starts with an empty filter so callers never have to check it for null.
    /// </summary>
    public DevicePropertyFilterModelUi PropertyFilter { get; set; } = new DevicePropertyFilterModelUi();

    /// <summary>
    /// Filter devices by their DEX band. Set independently of FilterStatus
    /// </summary>
    public DexBandUi? FilterBand { get; set; }

    /// <summary>
    /// Multi-band variant of <see cref="FilterBand"/> for callers that want to match
    /// more than one band in a single query (e.g. the dashboard's 'unhealthy' card
    /// which matches any of Degraded / Poor / Critical). When non-empty, takes
    /// precedence over the scalar <see cref="FilterBand"/>.
    /// </summary>
    public DexBandUi[] FilterBands { get; set; }
}
