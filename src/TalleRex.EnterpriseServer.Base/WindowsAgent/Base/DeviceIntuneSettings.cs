namespace TalleRex.EnterpriseServer.Base.WindowsAgent.Base;

/// <summary>
/// Windows agent: device intune settings.
/// </summary>
public class DeviceIntuneSettings
{
    public bool IntuneAssignmentEnabled { get; set; }
    public bool IntuneProfileEnabled { get; set; }
    public Dictionary<string, string> TextSettings { get; set; }
    public Dictionary<string, bool> ToggleSettings { get; set; }
    public Dictionary<string, int> SelectSettings { get; set; }
}
