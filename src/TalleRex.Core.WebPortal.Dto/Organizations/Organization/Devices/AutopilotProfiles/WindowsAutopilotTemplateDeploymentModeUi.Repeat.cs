/*
 * Template deployment modes; numbering starts at 1, so 0 names no member.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;

public enum WindowsAutopilotTemplateDeploymentModeUi
{
    User = 1,
    SelfDeploying = 2
}
