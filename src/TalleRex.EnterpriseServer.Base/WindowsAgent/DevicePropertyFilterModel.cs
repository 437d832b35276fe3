namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device property filter model.
/// </summary>
public class DevicePropertyFilterModel
{
    public string Name { get; set; }
    public DevicePropertyFilter Value { get; set; }
}
