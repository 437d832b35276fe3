namespace TalleRex.EnterpriseServer.Base.WindowsAgent.AzureIoT;

/// <summary>
/// Windows agent: one named property of a device twin on the Azure IoT hub.
/// </summary>
public class TwinProperty
{
    public TwinProperty()
    {
    }

    public TwinProperty(string key, string value)
    {
        Key = key;
        Value = value;
    }

    public string Key { get; set; }
    public string Value { get; set; }
}
