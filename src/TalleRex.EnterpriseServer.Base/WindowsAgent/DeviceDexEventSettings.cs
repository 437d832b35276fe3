namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: device dex event settings.
/// </summary>
public class DeviceDexEventSettings
{
    public DeviceDexEventRule[] Rules { get; set; }

    /// <summary>
    /// The rules a profile starts from: none, as the devices service shows a profile that holds no DEX event settings.
    /// </summary>
    public static DeviceDexEventSettings Default => new() { Rules = [] };
}
