using Newtonsoft.Json;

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
    public int? PartitionCount { get; set; }

    /// <summary>
    /// Reads the value that <see cref="WinAgentSettingsKey.AzureIoTHub"/> holds (this object as JSON); null when empty.
    /// </summary>
    public static IoTConnectionString Parse(string value) =>
        string.IsNullOrEmpty(value) ? null : JsonConvert.DeserializeObject<IoTConnectionString>(value);
}
