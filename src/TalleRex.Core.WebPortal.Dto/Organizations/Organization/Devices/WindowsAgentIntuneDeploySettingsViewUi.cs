/*
 * Holds four independent on/off flags for deploying the Windows agent through Intune. All of them
 * are false by default.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public class WindowsAgentIntuneDeploySettingsViewUi
{
    public bool Enabled { get; set; }
    public bool AssignRequiredAllDevices { get; set; }
    public bool AssignRequiredAllUsers { get; set; }
    public bool LinkToEsp { get; set; }
}
