namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DeviceHealth;

/// <summary>
/// Windows agent: device stats meta.
/// </summary>
public class DeviceStatsMeta
{
    public int SchemaVersion { get; set; }
    public Guid DeviceGuid { get; set; }
    public string IoTDeviceId { get; set; }
    public string DeviceName { get; set; }
    public DateTime WindowStartUtc { get; set; }
    public DateTime WindowEndUtc { get; set; }
    public DateTime GeneratedAtUtc { get; set; }
    public int TaskVersion { get; set; }
}
