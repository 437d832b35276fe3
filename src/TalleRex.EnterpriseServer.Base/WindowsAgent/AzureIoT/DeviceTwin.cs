namespace TalleRex.EnterpriseServer.Base.WindowsAgent.AzureIoT;

/// <summary>
/// Windows agent: device twin of a device on the Azure IoT hub: whether it is online, and the
/// properties the agent reported and the portal desired.
/// </summary>
public class DeviceTwin
{
    public bool IsOnline { get; set; }
    public TwinProperty[] ReportedProperties { get; set; }
    public TwinProperty[] DesiredProperties { get; set; }

    /// <summary>The value of the reported property with this name, or null when there is none.</summary>
    public string GetReportedProperty(string name) => Find(ReportedProperties, name);

    /// <summary>The value of the desired property with this name, or null when there is none.</summary>
    public string GetDesiredProperty(string name) => Find(DesiredProperties, name);

    private static string Find(TwinProperty[] properties, string name) =>
        properties?.FirstOrDefault(p => p.Key == name)?.Value;
}
