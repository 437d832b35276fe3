namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device info lite api key.
/// </summary>
public class DeviceInfoLiteApiKey
{
    public int Id { get; set; }
    public Guid Guid { get; set; }
    public int ItemId { get; set; }
    public string ApiKey { get; set; }
}
