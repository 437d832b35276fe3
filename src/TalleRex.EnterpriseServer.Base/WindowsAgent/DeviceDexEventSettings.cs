namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device dex event settings.
/// </summary>
public class DeviceDexEventSettings
{
    public List<DeviceDexEventRule> Rules { get; set; }
}
