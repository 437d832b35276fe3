namespace TalleRex.EnterpriseServer.Base.WindowsAgent;

/// <summary>
/// Windows agent: windows agent intune deploy settings view.
/// </summary>
public class WindowsAgentIntuneDeploySettingsView
{
    public bool Enabled { get; set; }
    public bool AssignRequiredAllDevices { get; set; }
    public bool AssignRequiredAllUsers { get; set; }
    public bool LinkToEsp { get; set; }
}
