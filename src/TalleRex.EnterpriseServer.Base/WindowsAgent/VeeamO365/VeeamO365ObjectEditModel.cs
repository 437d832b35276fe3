namespace TalleRex.EnterpriseServer.Base.WindowsAgent.VeeamO365;

/// <summary>
/// Windows agent: veeam o365 object edit model.
/// </summary>
public class VeeamO365ObjectEditModel
{
    public int DeviceId { get; set; }
    public string VeeamId { get; set; }
    public bool IsArchived { get; set; }
}
