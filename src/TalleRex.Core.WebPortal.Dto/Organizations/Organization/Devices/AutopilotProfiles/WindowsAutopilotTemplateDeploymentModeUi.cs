namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AutopilotProfiles;

/// <summary>
/// Starts at 1; a default 0 is neither UserDriven nor SelfDeploying.
/// </summary>
public enum WindowsAutopilotTemplateDeploymentModeUi
{
    UserDriven = 1,
    SelfDeploying,
    // The mode a new profile of the organization's profile add page starts in.
    AutopilotForExisiting,
}
