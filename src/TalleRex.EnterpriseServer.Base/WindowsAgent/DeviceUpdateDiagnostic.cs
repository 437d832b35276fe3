using System;

namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: one device row of the Windows update dashboard.
/// </summary>
public class DeviceUpdateDiagnostic
{
    public int DeviceId { get; set; }
    public Guid Guid { get; set; }
    public string Name { get; set; }
    public string OsCaption { get; set; }
    public string OsBuildNumber { get; set; }
    public string OsDisplayVersion { get; set; }
    public WindowsUpdateDashboardStatus? DashboardFeatureStatus { get; set; }
    public WindowsUpdateDashboardStatus? DashboardQualityStatus { get; set; }
    public DateTime? DateOfLastWindowsUpdate { get; set; }
    public string LocationName { get; set; }
    public string OrganizationName { get; set; }
    public bool Online { get; set; }
    public int OrgItemId { get; set; }
    public int PackageId { get; set; }
    public string ScreenConnectId { get; set; }
    public bool ScreenConnectIntegration { get; set; }
}
