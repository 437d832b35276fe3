namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device local group.
/// </summary>
public class DeviceLocalGroup
{
    public bool IsOnline { get; set; }
    public string LocalAccount { get; set; }
    public int OrganizationUnitId { get; set; }
    public string SID { get; set; }
    public string Domain { get; set; }
    public Guid Id { get; set; }
    public string Name { get; set; }
    public string Description { get; set; }
    public string Status { get; set; }
    public DateTime LastUpdate { get; set; }
    public int DeviceId { get; set; }
}
