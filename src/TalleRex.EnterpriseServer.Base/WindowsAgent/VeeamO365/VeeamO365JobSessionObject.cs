namespace TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;

/// <summary>
/// Windows agent: veeam o365 job session object.
/// </summary>
public class VeeamO365JobSessionObject
{
    public string VeeamObjectId { get; set; }
    public VeeamO365JobSessionObjectStatus Status { get; set; }
    public VeeamO365ObjectType ObjectType { get; set; }
    public string ObjectName { get; set; }
}
