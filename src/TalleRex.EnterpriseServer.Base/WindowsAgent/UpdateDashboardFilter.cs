namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: update dashboard filter.
/// </summary>
public class UpdateDashboardFilter
{
    public int? OrgItemId { get; set; }
    public int? SettingId { get; set; }
    public int? UserId { get; set; }
    public int PageIndex { get; set; }
    public int PageSize { get; set; }
    public string OrderBy { get; set; }
    public string NameSearch { get; set; }
    public int? QualityCurrentMaxDays { get; set; }
    public int? QualityExposedMaxDays { get; set; }
    public string[] OsTypes { get; set; }
    public string[] OsEditions { get; set; }
    public string[] OsDisplayVersions { get; set; }
    public string[] Locations { get; set; }
    public WindowsUpdateDashboardStatus? StatusFilter { get; set; }
}
