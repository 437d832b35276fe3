namespace TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;

/// <summary>
/// Windows agent: veeam o365 report object row.
/// </summary>
public class VeeamO365ReportObjectRow
{
    public int Id { get; set; }
    public int OrgItemId { get; set; }
    public string UserName { get; set; }
    public DateTime LastHeartbeat { get; set; }
    public int DeviceId { get; set; }
    public Guid DeviceGuid { get; set; }
    public int PackageId { get; set; }
    public string DeviceName { get; set; }
    public bool ScreenConnectIntegrationEnabled { get; set; }
    public string ScreenConnectId { get; set; }
    public DeviceConnectStatus DeviceConnectStatus { get; set; }
    public VeeamO365ObjectType ObjectType { get; set; }
    public string ObjectName { get; set; }
    public string VeeamObjectId { get; set; }
    public DateTime? LastSeenDate { get; set; }
    public BackupReportObjectCategory Category { get; set; }
    public BackupReportObjectResult Result { get; set; }
    public int MaxLastSeenDaysCount { get; set; }
    public string CategoryStr { get; set; }
    public string ResultStr { get; set; }
    public string LastSeenDaysCountStr { get; set; }
}
