namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: io tconnection string.
/// </summary>
public class IoTConnectionString
{
    public string IotHub { get; set; }
    public string Storage { get; set; }
    public string StorageContainer { get; set; }
    public string DexEventsContainer { get; set; }
    public string DiagnosticBundlesContainer { get; set; }
    public bool UseExistingIotHub { get; set; }
    public bool UseExistingStorage { get; set; }
    public int? TelemetryBatchSize { get; set; }
}
